/*
 * Resume button handler: tells the runner to resume, then hides every menu screen.
 */
using UnityEngine;

public class ResumeScreen : MenuObj {

    public Runner runner;

    public void OnResume()
    {
        runner.ResumeGameDialog();
        MenuManager.HideAllMenuScreens();
    }
}

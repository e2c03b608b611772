/*
 * End-of-run menu screen: SetData fills its three labels with the given strings, and
 * GoToStartScreen switches the menus to the start screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndScreen : MenuObj
{
    public Text highScore;
    public Text score;
    public Text points;

    public void SetData(string highScore, string score, string points)
    {
        this.highScore.text = highScore;
        this.score.text = score;
        this.points.text = points;
    }

    public void GoToStartScreen()
    {
        MenuManager.ShowStartScreen();
    }
}

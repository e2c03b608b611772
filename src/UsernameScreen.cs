/*
 * Collects a player name, turns on the confirm button only for valid input, and stores the name in
 * PlayerPrefs under Username.
 */
using UnityEngine;
using UnityEngine.UI;

public class UsernameScreen : MenuObj
{
    public InputField usernameInput;
    public Button isValid;
    public void SetUsername()
    {
        PlayerPrefs.SetString("Username", usernameInput.text);
    }

    public override void Init()
    {
        base.Init();
        usernameInput.text = string.Empty;
        isValid.interactable = false;
    }

    public void CheckValidUsername()
    {
        // A valid name has 1 to 15 characters and none of *, /, \ or |, so "ab/c" or a
        // 16-character name keeps the button off.
        if (usernameInput.text.Length < 1 || usernameInput.text.Contains("*") || usernameInput.text.Contains("/") || usernameInput.text.Contains("\\") || usernameInput.text.Contains("|") || usernameInput.text.Length > 15)
        {
            isValid.interactable = false;
        }
        else
        {
            isValid.interactable = true;
        }
    }

    public void IsDone()
    {
        PlayerPrefs.SetString("Username", usernameInput.text);
        usernameInput.text = string.Empty;
        MenuManager.ShowStartScreen();
    }
}

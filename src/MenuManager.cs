/*
 * Central menu switcher. Awake copies the inspector-assigned screens into static fields, so any
 * class can call the static Show methods, and picks the first screen from a PlayerPrefs flag.
 * Every Show method deactivates the first child of each of the seven screens and then activates
 * one, so a screen's visible content must sit in its first child. Most Show methods then call that
 * screen's Init; the resume and info screens skip it. isStartScreen gates quitting with Escape.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{

	/// <summary>
	/// Static mirrors of the inspector fields below. They are null until Awake runs, so the static
	/// methods depend on Awake having run first.
	/// </summary>
	public static MenuObj startScreen;
	public static MenuObj endScreen;
	public static MenuObj choiceScreen;
	public static MenuObj resumeDialog;
	public static MenuObj infoScreen;
	public static MenuObj leaderBoardScreen;
	public static MenuObj usernameScreen;

	/// <summary>
	/// Inspector slots for the seven screens. A new screen needs a field here, a static mirror, a
	/// copy in Awake and a line in every Show and hide method, or it stays open when other screens
	/// are shown.
	/// </summary>
	public MenuObj _startScreen;
	public MenuObj _endScreen;
	public MenuObj _choiceScreen;
	public MenuObj _resumeDialog;
	public MenuObj _infoScreen;
	public MenuObj _leaderBoardScreen;
	public MenuObj _usernameScreen;

	/// <summary>
	/// True only while the start screen is showing. ShowStartScreen sets it, and every other Show
	/// method and HideAllMenuScreens clear it.
	/// </summary>
	public static bool isStartScreen;

	public void Awake()
	{
		startScreen = _startScreen;
		endScreen = _endScreen;
		choiceScreen = _choiceScreen;
		resumeDialog = _resumeDialog;
		infoScreen = _infoScreen;
		leaderBoardScreen = _leaderBoardScreen;
		usernameScreen = _usernameScreen;

		// A missing FirstTime key marks the first launch, which shows the info screen instead of
		// the start screen. The key is written right after, so later launches go straight to the
		// start screen. Only the key's presence is checked, never its value.
		if (!PlayerPrefs.HasKey("FirstTime"))
		{
			ShowInfoScreen();
			PlayerPrefs.SetString("FirstTime", "false");
		}
		else
		{
			ShowStartScreen();
		}
    }

    public void Update()
	{
		// Escape quits only from the start screen; on any other screen this check ignores the key.
		if (Input.GetKeyDown(KeyCode.Escape) && isStartScreen)
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Hides the content of all seven screens and shows none, leaving no menu up; ResumeScreen
	/// calls this when play resumes.
	/// </summary>
	public static void HideAllMenuScreens()
	{
		endScreen.transform.GetChild(0).gameObject.SetActive(false);
		choiceScreen.transform.GetChild(0).gameObject.SetActive(false);
		resumeDialog.transform.GetChild(0).gameObject.SetActive(false);
		startScreen.transform.GetChild(0).gameObject.SetActive(false);
		infoScreen.transform.GetChild(0).gameObject.SetActive(false);
		leaderBoardScreen.transform.GetChild(0).gameObject.SetActive(false);
		usernameScreen.transform.GetChild(0).gameObject.SetActive(false);
        isStartScreen = false;
	}

	public static void ShowStartScreen()
	{
		endScreen.transform.GetChild(0).gameObject.SetActive(false);
		choiceScreen.transform.GetChild(0).gameObject.SetActive(false);
		resumeDialog.transform.GetChild(0).gameObject.SetActive(false);
		infoScreen.transform.GetChild(0).gameObject.SetActive(false);
        startScreen.transform.GetChild(0).gameObject.SetActive(true);
		leaderBoardScreen.transform.GetChild(0).gameObject.SetActive(false);
		usernameScreen.transform.GetChild(0).gameObject.SetActive(false);
		// Init runs after the screen's content has been activated, so it works on visible content.
		startScreen.Init();
		isStartScreen = true;
	}

	public static void ShowEndScreen()
	{
		choiceScreen.transform.GetChild(0).gameObject.SetActive(false);
		resumeDialog.transform.GetChild(0).gameObject.SetActive(false);
		startScreen.transform.GetChild(0).gameObject.SetActive(false);
		infoScreen.transform.GetChild(0).gameObject.SetActive(false);
		endScreen.transform.GetChild(0).gameObject.SetActive(true);
		leaderBoardScreen.transform.GetChild(0).gameObject.SetActive(false);
		usernameScreen.transform.GetChild(0).gameObject.SetActive(false);
		endScreen.Init();
		isStartScreen = false;
	}

	public static void ShowChoiceScreen()
	{
		resumeDialog.transform.GetChild(0).gameObject.SetActive(false);
		startScreen.transform.GetChild(0).gameObject.SetActive(false);
		endScreen.transform.GetChild(0).gameObject.SetActive(false);
		infoScreen.transform.GetChild(0).gameObject.SetActive(false);
		choiceScreen.transform.GetChild(0).gameObject.SetActive(true);
		leaderBoardScreen.transform.GetChild(0).gameObject.SetActive(false);
		usernameScreen.transform.GetChild(0).gameObject.SetActive(false);
		choiceScreen.Init();
		isStartScreen = false;
    }

    /// <summary>
    /// Unlike most Show methods this one calls no Init, so the resume screen keeps whatever state
    /// it already holds.
    /// </summary>
    public static void ShowResumeScreen()
	{
		startScreen.transform.GetChild(0).gameObject.SetActive(false);
		endScreen.transform.GetChild(0).gameObject.SetActive(false);
		choiceScreen.transform.GetChild(0).gameObject.SetActive(false);
		infoScreen.transform.GetChild(0).gameObject.SetActive(false);
		resumeDialog.transform.GetChild(0).gameObject.SetActive(true);
		leaderBoardScreen.transform.GetChild(0).gameObject.SetActive(false);
		usernameScreen.transform.GetChild(0).gameObject.SetActive(false);
		isStartScreen = false;
    }

    public static void ShowLeaderBoardScreen()
	{
		startScreen.transform.GetChild(0).gameObject.SetActive(false);
		endScreen.transform.GetChild(0).gameObject.SetActive(false);
		choiceScreen.transform.GetChild(0).gameObject.SetActive(false);
		infoScreen.transform.GetChild(0).gameObject.SetActive(false);
		resumeDialog.transform.GetChild(0).gameObject.SetActive(false);
		leaderBoardScreen.transform.GetChild(0).gameObject.SetActive(true);
		usernameScreen.transform.GetChild(0).gameObject.SetActive(false);
		leaderBoardScreen.Init();
		isStartScreen = false;
	}

    /// <summary>
    /// Also skips Init. This is the screen Awake shows on the first launch.
    /// </summary>
    public static void ShowInfoScreen()
    {
        startScreen.transform.GetChild(0).gameObject.SetActive(false);
        endScreen.transform.GetChild(0).gameObject.SetActive(false);
        choiceScreen.transform.GetChild(0).gameObject.SetActive(false);
        resumeDialog.transform.GetChild(0).gameObject.SetActive(false);
        infoScreen.transform.GetChild(0).gameObject.SetActive(true);
        leaderBoardScreen.transform.GetChild(0).gameObject.SetActive(false);
        usernameScreen.transform.GetChild(0).gameObject.SetActive(false);
        isStartScreen = false;
    }

    public static void ShowUsernameScreen()
    {
        startScreen.transform.GetChild(0).gameObject.SetActive(false);
        endScreen.transform.GetChild(0).gameObject.SetActive(false);
        choiceScreen.transform.GetChild(0).gameObject.SetActive(false);
        resumeDialog.transform.GetChild(0).gameObject.SetActive(false);
        infoScreen.transform.GetChild(0).gameObject.SetActive(false);
        leaderBoardScreen.transform.GetChild(0).gameObject.SetActive(false);
        usernameScreen.transform.GetChild(0).gameObject.SetActive(true);
        usernameScreen.Init();
        isStartScreen = false;
    }

}

/*
 * Drives the title menu. It switches between the menu and game cameras, shows the saved high score
 * and points, and toggles background music. It starts a run by raising the game-start event and
 * then hiding all menus. On a launch with no stored username it opens the username screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartScreen : MenuObj
{
    public Sprite bgMusicOn;
    public Sprite bgMusicOff;
    public Image bgButton;
    public AudioClip startScreenFX;
    public Text highScore;
    public Text points;
    public Camera gameCamera;
    public Camera startScreenCamera;
    public string androidGameUrl;
    public UIManager uiManager;

    void Start()
    {
        BackGroundMusicManager.PlayBackGroundMusic(startScreenFX, true);
        gameCamera.enabled = false;
        AnalyticsScript.SendEvent("StartScreen", "GameStarted");
        if(!PlayerPrefs.HasKey("Username"))
        {
            MenuManager.ShowUsernameScreen();
        }
    }

    public void SetGameData(int highScore, int points)
    {
        this.highScore.text = "HighScore : " + highScore;
        this.points.text = "Points : " + points;
    }

    public override void Init()
    {
        gameCamera.enabled = false;
        startScreenCamera.enabled = true;
        BackGroundMusicManager.PlayBackGroundMusic(startScreenFX, true);
        // Reads both values through UIManager, so a missing or negative saved number shows as 0.
        SetGameData(uiManager.GetPositiveValue("HighScore"), uiManager.GetPositiveValue("Points"));
    }

    public void OnPlay()
    {
        gameCamera.enabled = true;
        startScreenCamera.enabled = false;
        // Listeners such as SpawnChance and UIManager reset their run state on this event.
        GameEventManager.TriggerGameStart();
        MenuManager.HideAllMenuScreens();
    }

    public void OnLeaderBoard()
    {
        MenuManager.ShowLeaderBoardScreen();
    }

    public void OnQuit()
    {
        Application.Quit();
    }

    public void ToInfoScreen()
    {
        MenuManager.ShowInfoScreen();
    }

    public void ToggleBGMusic()
    {
        // The current sprite is the only record of the music state; a sprite that matches neither
        // one leaves everything unchanged.
        if(bgButton.sprite == bgMusicOn)
        {
            bgButton.sprite = bgMusicOff;
            BackGroundMusicManager.ToogleMute(true);
            BackGroundMusicManager.StopBackGroundMusic();
        }
        else if(bgButton.sprite == bgMusicOff)
        {
            bgButton.sprite = bgMusicOn;
            BackGroundMusicManager.ToogleMute(false);
            BackGroundMusicManager.PlayBackGroundMusic(startScreenFX, true);
        }
    }

    public void GoToLink()
    {
        AnalyticsScript.SendEvent("Main Screen", "RateUs");
        Application.OpenURL(androidGameUrl);
    }
}

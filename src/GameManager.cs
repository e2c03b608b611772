using UnityEngine;

/// <summary>
/// Offers the other chance once per run, when a reward video is ready or the points cover
/// continuePrice, and holds the choice screen's buttons. Shows the end screen on GameOver.
/// </summary>
public class GameManager : MonoBehaviour
{
    public RewardVideoManager rewardVideoManager;
    public UIManager uiManager;
    public int continuePrice;
    bool chanceGiven;

    void Start()
    {
        GameEventManager.GameStart += GameStart;
        GameEventManager.GameOver += GameOver;
    }

    void OnDestroy()
    {
        GameEventManager.GameStart -= GameStart;
        GameEventManager.GameOver -= GameOver;
    }

    void GameStart()
    {
        chanceGiven = false;
    }

    void GameOver()
    {
        MenuManager.ShowEndScreen();
    }

    public bool ShallGiveAnotherChance()
    {
        return !chanceGiven && (rewardVideoManager.IsRewardVideoReady() || uiManager.GetPoints() >= continuePrice);
    }

    public void InitiateChoice()
    {
        chanceGiven = true;
        MenuManager.ShowChoiceScreen();
    }

    public void OnWatchVideo()
    {
        rewardVideoManager.ShowRewardVideo();
    }

    public void OnPayPoints()
    {
        if (uiManager.GetPoints() >= continuePrice)
        {
            uiManager.ReducePoints(continuePrice);
            MenuManager.ShowResumeScreen();
        }
    }

    public void OnGiveUp()
    {
        GameEventManager.TriggerGameOver();
    }
}

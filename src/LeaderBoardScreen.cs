/*
 * A menu screen whose Init shows a loading image and the locally saved high score, then fetches
 * the online scores. Those scores are written into the row widgets in highScores. UploadScore
 * sends a score under the name stored in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardScreen : MenuObj
{

    public dreamloLeaderBoard dl;
    public dreamloPromoCode pc;
    public Image loadingImage;
    public Text localHighScore;
    public Text localName;
    public UIManager uiManager;

    public List<ScoreList> highScores = new List<ScoreList>();

    private void Start()
    {
        // These scene lookups happen in Start, and LoadingList reads dl after the fetch.
        dl = dreamloLeaderBoard.GetSceneDreamloLeaderboard();
        pc = dreamloPromoCode.GetSceneDreamloPromoCode();
    }

    public override void Init()
    {
        loadingImage.enabled = true;
        localHighScore.text = uiManager.savedHighScore.ToString();
        StartCoroutine(LoadingList());
    }

    public void GoToStartScreen()
    {
        MenuManager.ShowStartScreen();
    }

    public IEnumerator LoadingList()
    {
        yield return StartCoroutine(dreamloLeaderBoard.GetScores());
        List<dreamloLeaderBoard.Score> scoreList = dl.ToListHighToLow();

        // On a null list the method exits with the loading image still showing.
        if (scoreList == null)
        {
            yield break;
        }
        loadingImage.enabled = false;
        int count = 0;

        foreach (dreamloLeaderBoard.Score currentScore in scoreList)
        {
            // Ranks start at 1. With ten scores and five rows, the rows show #1 to #5 and then the
            // loop stops.
            highScores[count].SetScore((count + 1).ToString(), currentScore.playerName.ToString(), currentScore.score.ToString());

            count++;
            if (count >= highScores.Count)
            {
                break;
            }
        }
    }

    public void UploadScore (string username, int score)
    {
        dl.AddScore(PlayerPrefs.GetString("Username"), score);
    }



}

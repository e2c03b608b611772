// Replaces the dreamlo leaderboard client and its web server, which can't be had here: the board is
// kept in memory in place of the server, one entry per name with its best score.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class dreamloLeaderBoard : MonoBehaviour
{
    public struct Score
    {
        public string playerName;
        public int score;
    }

    static List<Score> board = new List<Score>();
    static List<Score> loaded;

    public static dreamloLeaderBoard GetSceneDreamloLeaderboard()
    {
        return FindObjectOfType<dreamloLeaderBoard>();
    }

    public void AddScore(string playerName, int totalScore)
    {
        int i = board.FindIndex(s => s.playerName == playerName);
        if (i < 0)
        {
            board.Add(new Score { playerName = playerName, score = totalScore });
        }
        else if (totalScore > board[i].score)
        {
            board[i] = new Score { playerName = playerName, score = totalScore };
        }
    }

    /// <summary>
    /// Loads the board, a frame later as a download would.
    /// </summary>
    public static IEnumerator GetScores()
    {
        yield return null;
        loaded = new List<Score>(board);
    }

    public List<Score> ToListHighToLow()
    {
        if (loaded == null)
        {
            return null;
        }
        List<Score> scores = new List<Score>(loaded);
        scores.Sort((a, b) => b.score.CompareTo(a.score));
        return scores;
    }
}

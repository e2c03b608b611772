// Replaces the dreamlo leaderboard client and its web server, which can't be had here: the board is
// kept in a plain text file in place of the server, one line per name with its best score.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class dreamloLeaderBoard : MonoBehaviour
{
    public struct Score
    {
        public string playerName;
        public int score;
    }

    /// <summary>The board's file; the host sets it when it builds the scene.</summary>
    public static string filePath = "leaderboard.txt";
    static List<Score> loaded;

    public static dreamloLeaderBoard GetSceneDreamloLeaderboard()
    {
        return FindObjectOfType<dreamloLeaderBoard>();
    }

    public void AddScore(string playerName, int totalScore)
    {
        List<Score> board = ReadBoard();
        int i = board.FindIndex(s => s.playerName == playerName);
        if (i < 0)
        {
            board.Add(new Score { playerName = playerName, score = totalScore });
        }
        else if (totalScore > board[i].score)
        {
            board[i] = new Score { playerName = playerName, score = totalScore };
        }
        File.WriteAllLines(filePath, board.Select(s => s.playerName + "|" + s.score));
    }

    /// <summary>
    /// Loads the board, a frame later as a download would.
    /// </summary>
    public static IEnumerator GetScores()
    {
        yield return null;
        loaded = ReadBoard();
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

    /// <summary>Each line is a name, "|" and its best score; usernames may not hold "|".</summary>
    static List<Score> ReadBoard()
    {
        if (!File.Exists(filePath))
        {
            return new List<Score>();
        }
        return File.ReadAllLines(filePath).Select(l => l.Split('|'))
            .Select(p => new Score { playerName = p[0], score = int.Parse(p[1]) }).ToList();
    }
}

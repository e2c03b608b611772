/*
 * One leaderboard row whose SetScore fills its texts and prefixes the rank with "#", so "3" shows
 * as "#3".
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreList : MonoBehaviour
{

    public Text score;
    public Text name;
    public Text num;

    public void SetScore(string num, string name, string score)
    {
        this.num.text = "#" + num;
        this.score.text = score;
        this.name.text = name;
    }
}

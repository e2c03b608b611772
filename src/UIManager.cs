/*
 * Runs the in-game HUD and the saved score data. Start hides the HUD and loads the high score and
 * points from PlayerPrefs. GameStart shows the HUD and resets the run score, and gameplay code
 * then calls SetScore, SetPoints, DecreaseHp and the power setters. GameOver reports the run,
 * raises the stored high score, uploads it if a username exists, saves, and hides the HUD. A
 * damage overlay flashes on each hit and fades back in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public ChangeBattery hp;
    public Image magnet;
    public GameObject powers;
    public GameObject score;
    public GameObject points;
    public Animator pointsAnim;
    public Animator hpAnim;
    public int currentScore;
    public int totalPoints;
    public int savedHighScore;
    public EndScreen endScreen;
    public Image damageSprite;
    public Color normalColor;
    public float speed, alphaAdder;
    public AudioClip gameMusic;
    public Runner runner;
    public LeaderBoardScreen leaderBoardScreen;

    public void Start()
    {   
        magnet.gameObject.SetActive(false);
        hp.gameObject.SetActive(false);
        score.gameObject.SetActive(false);
        points.gameObject.SetActive(false);
        powers.SetActive(false);
        GameEventManager.GameStart += GameStart;
        GameEventManager.GameOver += GameOver;
       
        LoadData();
    }

    void OnDestroy()
    {
        GameEventManager.GameStart -= GameStart;
        GameEventManager.GameOver -= GameOver;
    }

    void GameStart()
    {
        magnet.fillAmount = 0f;
        magnet.gameObject.SetActive(false);
        hp.gameObject.SetActive(true);
        hp.ChangeBatteryImage(PlayerProperties.maxHP);
        currentScore = 0;
        powers.SetActive(true);
        SetPoints(true);
        SetScore(true);
        points.GetComponentInChildren<Text>().text = "x " + totalPoints;
        score.GetComponentInChildren<Text>().text = "0";
        BackGroundMusicManager.PlayBackGroundMusic(gameMusic, true);
        LoadData();

    }

    void LoadData()
    {
        savedHighScore = GetPositiveValue("HighScore");
        totalPoints = GetPositiveValue("Points");
    }

    /// <summary>
    /// Returns 0 when the key is missing or the stored value is negative, so a saved -5 reads as 0.
    /// </summary>
    public int GetPositiveValue(string key)
    {
        int returnVal =  PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : 0;
        return (returnVal >= 0) ? returnVal : 0;
    }


    void GameOver()
    {
        // Sends "HighScore" as the label when the run meets or beats the saved best, and otherwise
        // sends the saved best; the end screen also shows the best from before this run.
        AnalyticsScript.SendEvent("End Screen", currentScore.ToString(), (currentScore >= savedHighScore) ? "HighScore" : savedHighScore.ToString());
        endScreen.SetData("HighScore : " + savedHighScore.ToString(), "Your Score : " + currentScore, totalPoints.ToString());
        
        //if there is a high score
        if(DistanceCalc.distanceTravelled > savedHighScore)
            savedHighScore = DistanceCalc.distanceTravelled;

        if (PlayerPrefs.HasKey("Username"))
        {
            // Uploads the stored best rather than this run's score, so a weaker run still sends
            // the old best.
            leaderBoardScreen.UploadScore(PlayerPrefs.GetString("Username"), savedHighScore);
        }

        SaveData(savedHighScore, totalPoints);
        powers.SetActive(false);
        hp.gameObject.SetActive(false);
        score.gameObject.SetActive(false);
        points.gameObject.SetActive(false);
        damageSprite.color = new Color(1, 1, 1, 0);
    }

    public void ShowDamage()
    {
        // alphaAdder is in 0–255 units: a value of 51 raises the overlay's alpha by 0.2, and hits
        // that come close together add up.
        damageSprite.color = new Color(1, 1, 1, damageSprite.color.a + alphaAdder/255);
    }


    public void SetPower(PowerType power, float val)
    {
        if (power == PowerType.Magnet)
        {
            // Fill is the ratio of val to the magnet duration, so val 3 with magnetDuration 6
            // gives 0.5.
            magnet.fillAmount = val / PlayerProperties.magnetDuration;
        }
    }

    public void SetPower(PowerType power, bool isTrue)
    {
        if (power == PowerType.Magnet)
        {
            magnet.gameObject.SetActive(isTrue);
            magnet.fillAmount = 1f;
        }
     
    }

    public void Update()
    {
        if (damageSprite.color.a > 0)
        {
            // Each frame moves the colour deltaTime * speed of the way toward normalColor. With
            // speed 5 at 60 fps that is about 8% per frame, so the fade slows as it nears the
            // target.
            damageSprite.color = Color.Lerp(damageSprite.color, normalColor, Time.deltaTime * speed);
        }
    }

    public void DecreaseHp(int val)
    {
        hpAnim.SetTrigger("Decrease");
        ShowDamage();
        hp.ChangeBatteryImage(val);
    }

    public void IncreaseHp(int val)
    {
        hpAnim.SetTrigger("Increase");
        hp.ChangeBatteryImage(val);
    }

    public void SetHP(bool isTrue)
    {
        hp.gameObject.SetActive(isTrue);
    }



    public int GetPoints()
    {
        return totalPoints;
    }

    public void ReducePoints(int val)
    {
        totalPoints -= val;
    }

    void SaveData(int highScore, int points)
    {
        PlayerPrefs.SetInt("HighScore", highScore);
        PlayerPrefs.SetInt("Points", points);
        PlayerPrefs.Save();
    }

    public void SetPoints(int num)
    {
        // Adds to the running total and plays the scale-up animation; the total is written to
        // PlayerPrefs only in GameOver.
        totalPoints += num;
        points.GetComponentInChildren<Text>().text = "x " + totalPoints;
        pointsAnim.SetTrigger("ScaleUp");
    }

    public void SetPoints(bool isTrue)
    {
        points.SetActive(isTrue);
        points.GetComponentInChildren<Text>().text = "x " + totalPoints;
    }

    

    public void SetScore(int num)
    {
        currentScore = num;
        score.GetComponentInChildren<Text>().text = num.ToString();
    }

    public void SetScore(bool isTrue)
    {
        score.SetActive(isTrue);
    }
}

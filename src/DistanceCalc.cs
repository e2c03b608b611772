using UnityEngine;

/// <summary>
/// The runner's x in whole units while a run goes; it is the score.
/// </summary>
public class DistanceCalc : MonoBehaviour
{
    public static int distanceTravelled;
    public Transform runner;
    public UIManager manager;

    void Start()
    {
        GameEventManager.GameStart += GameStart;
        GameEventManager.GameOver += GameOver;
        enabled = false;
    }

    void OnDestroy()
    {
        GameEventManager.GameStart -= GameStart;
        GameEventManager.GameOver -= GameOver;
    }

    void GameStart()
    {
        distanceTravelled = 0;
        enabled = true;
    }

    void GameOver()
    {
        enabled = false;
    }

    void FixedUpdate()
    {
        distanceTravelled = (int)runner.position.x;
        manager.SetScore(distanceTravelled);
    }
}

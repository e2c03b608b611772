/// <summary>
/// Static game start and game over events; each trigger checks for null first, because invoking an
/// event with no subscribers would throw.
/// </summary>
public static class GameEventManager
{
    public delegate void GameEvent();

    public static event GameEvent GameStart, GameOver;

    public static void TriggerGameStart()
    {
        if (GameStart != null)
        {
            GameStart();
        }
    }

    public static void TriggerGameOver()
    {
        if (GameOver != null)
        {
            GameOver();
        }
    }
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene with a fixed seed, a player-prefs file of the test's own and a
/// leaderboard file of its own unless the test hands one in.
/// </summary>
static class Scenes
{
    public static GameScene Load(bool firstLaunch = false, int highScore = 0, int points = 0, string username = "Tester", string board = null)
    {
        PlayerPrefs.filePath = TempFile("prefs");
        if (!firstLaunch)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("FirstTime", "false");
            PlayerPrefs.SetString("Username", username);
            PlayerPrefs.SetInt("HighScore", highScore);
            PlayerPrefs.SetInt("Points", points);
            PlayerPrefs.Save();
        }
        return GameScene.Load(PlayerPrefs.filePath, board ?? TempFile("board"));
    }

    public static string TempFile(string ending) => Path.Combine(Path.GetTempPath(), "runner-test-" + Guid.NewGuid() + "." + ending);

    /// <summary>A later launch, Play pressed, and the runner standing on the first block.</summary>
    public static GameScene Started(string username = "Tester", string board = null)
    {
        GameScene scene = Load(username: username, board: board);
        Engine.Frame();
        scene.startScreen.OnPlay();
        Until(() => scene.runner.isTouchingPlatform && scene.runner.GetComponent<Rigidbody>().velocity.y == 0);
        return scene;
    }

    public static void Until(Func<bool> done, int maxFrames = 500)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
            Engine.Frame();
        Assert.True(done(), "the awaited state never came");
    }

    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>Puts a pooled obstacle or pickup where the runner is, as the course would.</summary>
    public static Transform AtRunner(GameScene scene, Transform t)
    {
        t.position = scene.runner.transform.position + new Vector3(0, 1, 0);
        return t;
    }
}

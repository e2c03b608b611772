using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's scene with a fixed seed and a player-prefs file of the test's own.</summary>
static class Scenes
{
    public static GameScene Load(bool firstLaunch = false, int highScore = 0, int points = 0)
    {
        PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), "runner-test-" + Guid.NewGuid() + ".prefs");
        if (!firstLaunch)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("FirstTime", "false");
            PlayerPrefs.SetString("Username", "Tester");
            PlayerPrefs.SetInt("HighScore", highScore);
            PlayerPrefs.SetInt("Points", points);
            PlayerPrefs.Save();
        }
        return GameScene.Load(PlayerPrefs.filePath);
    }

    /// <summary>A later launch, Play pressed, and the runner standing on the first block.</summary>
    public static GameScene Started()
    {
        GameScene scene = Load();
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

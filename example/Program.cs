/*
 * Plays one scripted session against the built scene and prints what a player would see after each
 * step. Main loads the scene with prefs and leaderboard files next to the executable, fills in the
 * username screen if it shows, starts a run and drives it with Play. If the choice screen appears,
 * it takes the video option and resumes. It then ends the run, opens the leaderboard, and loads
 * the scene a second time with the same files. The shared scene field links Main, Play, WouldJump
 * and Show.
 */
using System;
using System.IO;
using System.Linq;
using TalleVel;
using UnityEngine;

/// <summary>
/// Does the engine's part of starting the game: loads the scene, drives the frames and presses the
/// keys and buttons as a player would, and prints what the player sees.
/// </summary>
public static class Program
{
    /// <summary>
    /// Replaced by the second Load, so later calls read the new scene.
    /// </summary>
    static GameScene scene;

    /// <summary>The one argument, if given, is the name typed on a first launch.</summary>
    public static void Main(string[] args)
    {
        // A default name is used when no argument is given.
        string name = args.Length > 0 ? args[0] : "Runner1";
        string prefs = Path.Combine(AppContext.BaseDirectory, "player.prefs");
        string board = Path.Combine(AppContext.BaseDirectory, "leaderboard.txt");
        Console.WriteLine("== Launch (player prefs: " + prefs + ", leaderboard: " + board + ")");
        scene = GameScene.Load(prefs, board);
        Show();
        Engine.Frame();
        Show();

        if (scene.IsShown(scene.usernameScreen))
        {
            Console.WriteLine("== Username");
            // The name is typed first with a "|" added and then bare, and the confirm state is
            // printed after each; only the last check decides whether the session goes on.
            foreach (string typed in new[] { name + "|", name })
            {
                scene.usernameScreen.usernameInput.text = typed;
                scene.usernameScreen.CheckValidUsername();
                Console.WriteLine("typed \"" + typed + "\": confirm enabled = " + scene.usernameScreen.isValid.interactable);
            }
            if (!scene.usernameScreen.isValid.interactable)
            {
                Console.WriteLine("the name \"" + name + "\" was refused: the session ends here");
                return;
            }
            scene.usernameScreen.IsDone();
            Show();
        }

        Console.WriteLine("== Play");
        scene.startScreen.OnPlay();
        Engine.Frame();
        Show();
        Play(30);

        if (scene.IsShown(scene.choiceScreen))
        {
            Console.WriteLine("== Another chance: watching the reward video");
            scene.gameManager.OnWatchVideo();
            Show();
            scene.resumeScreen.OnResume();
            // Frames run until Runner.isPhased clears, with no cap on the number of frames.
            while (Runner.isPhased)
                Engine.Frame();
            Console.WriteLine("resumed above block " + scene.runner.lastPlatform.name + " with HP " + scene.runner.currentHP + ", shield " + scene.runner.shield.isShieldOn);
            Play(15);
        }

        // Play(0) never presses Space, so the run ends by falling or after 30 seconds of game
        // time.
        if (!scene.IsShown(scene.endScreen))
            Play(0);
        Console.WriteLine("== Game over");
        Show();

        Console.WriteLine("== Leaderboard");
        scene.endScreen.GoToStartScreen();
        scene.startScreen.OnLeaderBoard();
        Engine.Frames(2);
        Show();

        Console.WriteLine("== Another launch");
        // A second load with the same files shows what the first session saved.
        scene = GameScene.Load(prefs, board);
        Engine.Frame();
        Show();
    }

    /// <summary>
    /// Runs until the choice or end screen shows. For the first seconds the player jumps near the
    /// end of each block; after that the player stops pressing and the runner falls.
    /// </summary>
    static void Play(float jumpSeconds)
    {
        // The loop ends when a choice or end screen shows, or 30 seconds after jumping stops; with
        // jumpSeconds 30 starting at t=10, jumps go on until t=40 and the loop gives up at t=70.
        Runner runner = scene.runner;
        float until = Time.time + jumpSeconds, nextReport = 0;
        int hp = runner.currentHP, points = scene.uiManager.totalPoints;
        string powers = "";
        while (!scene.IsShown(scene.choiceScreen) && !scene.IsShown(scene.endScreen) && Time.time < until + 30)
        {
            if (Time.time < until && WouldJump(runner))
                Engine.PressKey(KeyCode.Space);
            Engine.Frame();

            string nowPowers = string.Join(" ", runner.powers.Keys) + (runner.shield.isShieldOn ? " Shield" : "") + (Runner.isSprinting ? " Sprinting" : "");
            // A line is printed when HP or powers change, when 3 seconds have passed, or when
            // points rise by 10 or more; nextReport starts at 0, so the first frame always prints.
            if (runner.currentHP != hp || nowPowers != powers || Time.time >= nextReport || scene.uiManager.totalPoints >= points + 10)
            {
                hp = runner.currentHP;
                powers = nowPowers;
                points = scene.uiManager.totalPoints;
                nextReport = Time.time + 3;
                Console.WriteLine($"t={Time.time,5:F1}s  score {Text(scene.uiManager.score)}  points {Text(scene.uiManager.points)}  HP {hp} ({scene.uiManager.hp.batteryImage.sprite.name})  powers [{powers.Trim()}]  level {scene.spawnChance.currentLevel}");
            }
        }
    }

    /// <summary>Near the end of the block, or falling with no block below and a jump left.</summary>
    static bool WouldJump(Runner runner)
    {
        Vector3 pos = runner.transform.position;
        if (runner.isTouchingPlatform)
            return runner.lastPlatform && pos.x > runner.lastPlatform.GetBounds().max.x - 1;
        return runner.GetComponent<Rigidbody>().velocity.y < 0 && runner.jumpCounter < PlayerProperties.maxPlayerJumps
            && !Physics.Linecast(pos, new Vector3(pos.x + 3, PlayerProperties.gameOverY, 0), out RaycastHit hit, runner.platformMask);
    }

    /// <summary>
    /// Returns the first Text under the holder, including inactive ones; with none, indexing the
    /// empty array throws.
    /// </summary>
    static string Text(GameObject holder) => holder.GetComponentsInChildren<UnityEngine.UI.Text>(true)[0].text;

    /// <summary>
    /// Prints the shown screen's name and then, for the start, end or leaderboard screen, the
    /// values on it.
    /// </summary>
    static void Show()
    {
        string screen = scene.ShownScreen();
        Console.WriteLine("screen: " + screen);
        if (screen == "StartScreen")
            Console.WriteLine("  " + scene.startScreen.highScore.text + ", " + scene.startScreen.points.text + ", music " + (scene.musicSound.audioSource.isPlaying ? "playing " + scene.musicSound.audioSource.clip.name : "off"));
        else if (screen == "EndScreen")
            Console.WriteLine("  " + scene.endScreen.highScore.text + ", " + scene.endScreen.score.text + ", points " + scene.endScreen.points.text);
        else if (screen == "LeaderBoardScreen")
        {
            Console.WriteLine("  local high score " + scene.leaderBoardScreen.localHighScore.text + ", loading image " + (scene.leaderBoardScreen.loadingImage.enabled ? "shown" : "hidden"));
            // Rows whose number label is empty are skipped.
            foreach (ScoreList row in scene.leaderBoardScreen.highScores.Where(r => r.num.text != ""))
                Console.WriteLine("  " + row.num.text + " " + row.name.text + " " + row.score.text);
        }
    }
}

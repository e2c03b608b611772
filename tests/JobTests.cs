/*
 * Plays each job of the game through the scene that the Scenes helper loads, moving time on with
 * Engine.Frame or Engine.Frames and giving input with Engine.PressKey or Input.Touch. After each
 * step it checks the shown screen, component state and saved values. Most tests start from
 * Scenes.Started: a later launch under the name Tester, with Play pressed and the runner at rest
 * on the first block. Several checks read static state such as DistanceCalc.distanceTravelled,
 * Runner.isSprinting, Time.timeScale and Engine.quitRequested. For that reason the assembly
 * setting in Scenes turns off parallel runs.
 */
using System.Linq;
using TalleVel;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, played through the example's scene.</summary>
public class JobTests
{
    [Fact]
    public void LaunchShowsInfoThenUsernameFirstAndTheSavedScoresLater()
    {
        // With firstLaunch set, the helper writes no prefs into the new temp file. The scene
        // therefore finds no FirstTime key and shows the info screen at once, then the username
        // screen after one frame.
        GameScene scene = Scenes.Load(firstLaunch: true);
        Assert.Equal("InfoScreen", scene.ShownScreen());
        Engine.Frame();
        Assert.Equal("UsernameScreen", scene.ShownScreen());
        Assert.True(scene.musicSound.audioSource.isPlaying);
        Assert.Equal("StartScreenMusic", scene.musicSound.audioSource.clip.name);

        // Confirming a name and then quitting must leave both files written, so that the next load
        // acts as a second launch.
        scene.usernameScreen.usernameInput.text = "Quitter";
        scene.usernameScreen.IsDone();
        scene.startScreen.OnQuit();

        // PlayerPrefs.filePath and dreamloLeaderBoard.filePath still hold the paths from the first
        // load. Reloading from them skips the info and username screens, and both scores read zero
        // because no run was played.
        scene = GameScene.Load(PlayerPrefs.filePath, dreamloLeaderBoard.filePath);
        Engine.Frame();
        Assert.Equal("StartScreen", scene.ShownScreen());
        Assert.Equal("HighScore : 0", scene.startScreen.highScore.text);
        Assert.Equal("Points : 0", scene.startScreen.points.text);
    }

    [Fact]
    public void ConfirmingAUsernameStoresItAndShowsTheStartScreen()
    {
        GameScene scene = Scenes.Load(firstLaunch: true);
        Engine.Frame();
        scene.usernameScreen.usernameInput.text = "Ann";
        // CheckValidUsername only sets the confirm button's interactable flag. A three-letter name
        // with no forbidden character enables it.
        scene.usernameScreen.CheckValidUsername();
        Assert.True(scene.usernameScreen.isValid.interactable);
        scene.usernameScreen.IsDone();

        Assert.Equal("Ann", PlayerPrefs.GetString("Username"));
        Assert.Equal("StartScreen", scene.ShownScreen());
    }

    [Fact]
    public void StartScreenButtonsWork()
    {
        GameScene scene = Scenes.Load();
        Engine.Frame();
        AudioSource music = scene.musicSound.audioSource;

        // Turning the music off must hold while the player moves between screens. Going to the
        // info screen and coming back through GoToStartScreen leaves it silent, and only the
        // second toggle plays it again.
        scene.startScreen.ToggleBGMusic();
        Assert.False(music.isPlaying);
        scene.startScreen.ToInfoScreen();
        Assert.Equal("InfoScreen", scene.ShownScreen());
        scene.endScreen.GoToStartScreen();
        Assert.False(music.isPlaying);
        scene.startScreen.ToggleBGMusic();
        Assert.True(music.isPlaying);

        // Output swaps Console.Out for a StringWriter while GoToLink runs and puts it back in a
        // finally block, so the analytics line and the store link written to the console can be
        // checked.
        string output = Scenes.Output(scene.startScreen.GoToLink);
        Assert.Contains("Analytics: Main Screen {action: RateUs}", output);
        Assert.Contains(scene.startScreen.androidGameUrl, output);

        scene.startScreen.OnLeaderBoard();
        Assert.Equal("LeaderBoardScreen", scene.ShownScreen());
        // OnQuit only sets Engine.quitRequested, so the test process keeps running and can load
        // another scene.
        scene.startScreen.OnQuit();
        Assert.True(Engine.quitRequested);

        Scenes.Load();
        Engine.Frame();
        // The key press is read on the next frame, so Escape on the start screen also asks to
        // quit.
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void PlayLaysTheCourseAndTheRunnerRunsWithTheScore()
    {
        GameScene scene = Scenes.Started();
        Runner runner = scene.runner;
        Assert.True(scene.gameCamera.enabled);
        Assert.False(scene.startScreenCamera.enabled);
        // "none" means that no UI screen is up while the run is playing. The first block laid is
        // named "0".
        Assert.Equal("none", scene.ShownScreen());
        Assert.Equal("0", runner.lastPlatform.name);

        float startX = runner.transform.position.x;
        Color startColor = scene.background.renderers[0].material.color;
        // After 40 frames the runner has moved more than 15 units. The score text equals
        // distanceTravelled, which trails the runner's x by at most 2 units, and the game camera
        // trails it by at most 5.
        Engine.Frames(40);
        Assert.True(runner.transform.position.x > startX + 15);
        Assert.Equal(DistanceCalc.distanceTravelled.ToString(), scene.uiManager.score.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.InRange(DistanceCalc.distanceTravelled, runner.transform.position.x - 2, runner.transform.position.x);
        Assert.InRange(scene.gameCamera.transform.position.x, runner.transform.position.x - 5, runner.transform.position.x);
        // While the run goes on, the background scrolls its texture offset and changes its
        // material color.
        Assert.True(scene.background.renderers[0].material.mainTextureOffset.x > 0);
        Assert.True(scene.background.renderers[0].material.color != startColor);

        float lastSkyCoin = scene.skyCoins.parentObj.Cast<Transform>().Max(t => t.position.x);
        // Moving the runner to x 210 makes the course lay blocks up to the one named "12" and
        // remove block "0". The top speed rises above PlayerProperties.maxVelocity, and sky coins
        // are placed further ahead than the last one.
        runner.transform.position = new Vector3(210, 30, 0);
        Engine.Frames(10);
        Assert.True(runner.maxVelocityX > PlayerProperties.maxVelocity);
        Assert.NotNull(scene.platformManager.parentObj.FindChild("12"));
        Assert.Null(scene.platformManager.parentObj.FindChild("0"));
        Assert.True(scene.skyCoins.parentObj.Cast<Transform>().Max(t => t.position.x) > lastSkyCoin);
    }

    [Fact]
    public void JumpTwiceInTheAirThenNoMoreUntilLanding()
    {
        GameScene scene = Scenes.Started();
        Runner runner = scene.runner;
        // The ground height is taken once Started has waited for zero vertical velocity, so the
        // later landing can be compared with it.
        float groundY = runner.transform.position.y;

        Engine.PressKey(KeyCode.Space);
        Engine.Frames(3);
        Assert.Equal(1, runner.jumpCounter);
        Assert.True(runner.transform.position.y > groundY);
        // Of the two presses made in the air, only one counts: the second jump is allowed, the
        // third is not, and the counter stays at 2.
        Engine.PressKey(KeyCode.Space);
        Engine.Frame();
        Engine.PressKey(KeyCode.Space);
        Engine.Frame();
        Assert.Equal(2, runner.jumpCounter);

        // Landing sets the counter back to 0 and the runner back to ground height, to two
        // decimals.
        Scenes.Until(() => runner.isTouchingPlatform);
        Assert.Equal(0, runner.jumpCounter);
        Assert.Equal(groundY, runner.transform.position.y, 2);

        // Runner.isTouchInput is static. With it on, Input.Touch counts as a jump press.
        Runner.isTouchInput = true;
        Input.Touch();
        Engine.Frame();
        Assert.Equal(1, runner.jumpCounter);
    }

    [Fact]
    public void CoinsAddPointsAndTheMagnetPullsThemIn()
    {
        GameScene scene = Scenes.Started();
        int points = scene.uiManager.totalPoints;
        // AtRunner places the pooled coin 1 unit above the runner, so it is collected on the next
        // frame.
        Coins coin = Scenes.AtRunner(scene, scene.coins.GetObject()).GetComponent<Coins>();
        Engine.Frame();
        // The points label reads "x " followed by the new total. The coin is switched off, its
        // sound is the effects source's last one-shot, and the collect effect plays.
        Assert.Equal("x " + (points + 1), scene.uiManager.points.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.False(coin.isActive);
        Assert.Same(scene.runner.coinCollect, scene.effectsSound.audioSource.lastOneShot);
        Assert.True(scene.runner.onCoinCollect.isPlaying);

        // With the magnet on, a coin 4 units ahead and 4 above starts chasing within two frames.
        // It is collected within 30 frames and adds the second point.
        scene.runner.SetPower(PowerType.Magnet);
        coin = scene.coins.GetObject().GetComponent<Coins>();
        coin.transform.position = scene.runner.transform.position + new Vector3(4, 4, 0);
        Engine.Frames(2);
        Assert.True(coin.chasePlayer);
        Scenes.Until(() => !coin.isActive, 30);
        Assert.Equal(points + 2, scene.uiManager.totalPoints);
    }

    [Fact]
    public void PowerUpsGiveMagnetEnergyAndSprint()
    {
        GameScene scene = Scenes.Started();
        Runner runner = scene.runner;
        Scenes.AtRunner(scene, scene.powerUpManager.GetObject(PowerType.Magnet));
        Engine.Frames(10);
        Assert.True(runner.canAttractCoins);
        Assert.True(scene.uiManager.magnet.gameObject.activeSelf);
        // The magnet bar starts full and has begun to drain after ten frames, so it lies between
        // 0.9 and 0.999.
        Assert.InRange(scene.uiManager.magnet.fillAmount, 0.9f, 0.999f);

        // One unshielded hit first lowers HP, so that the energy pickup's refill to maxHP and the
        // Battery5 sprite can be seen.
        runner.InflictDamage(false, false);
        Scenes.AtRunner(scene, scene.powerUpManager.GetObject(PowerType.Energy));
        Engine.Frame();
        Assert.Equal(PlayerProperties.maxHP, runner.currentHP);
        Assert.Equal("Battery5", scene.uiManager.hp.batteryImage.sprite.name);

        Transform block = runner.lastPlatform;
        // The end point is worked out before the sprint pickup, from the block under the runner
        // and blocksToSprint blocks ahead. The sprint must stop no more than 2 units past its x.
        Vector3 end = scene.platformManager.SprintEndLocationAfterBlocks(block, PlayerProperties.blocksToSprint);
        Scenes.AtRunner(scene, scene.powerUpManager.GetObject(PowerType.Sprint));
        Engine.Frames(2);
        Assert.True(Runner.isSprinting);
        Assert.True(runner.rocketFlare.activeSelf);
        // The shield is on during the sprint and still on after it ends.
        Assert.True(runner.shield.isShieldOn);
        Scenes.Until(() => !Runner.isSprinting);
        Assert.InRange(runner.transform.position.x, end.x, end.x + 2);
        Assert.True(runner.shield.isShieldOn);
    }

    [Fact]
    public void EachObstacleCostsOneHPAndHPZeroKills()
    {
        GameScene scene = Scenes.Started();
        Runner runner = scene.runner;
        Scenes.AtRunner(scene, scene.spikes.GetObject());
        Engine.Frame();
        // One spike hit takes HP to 4, swaps the battery sprite to match and makes the red damage
        // overlay visible.
        Assert.Equal(4, runner.currentHP);
        Assert.Equal("Battery4", scene.uiManager.hp.batteryImage.sprite.name);
        Assert.True(scene.uiManager.damageSprite.color.a > 0);

        // A saw and then a walking alien each cost one more point, which leaves 2.
        Scenes.AtRunner(scene, scene.saws.GetObject());
        Engine.Frame();
        Scenes.AtRunner(scene, scene.walkingAliens.GetObject());
        Engine.Frame();
        Assert.Equal(2, runner.currentHP);

        // A missile set to chase may need many frames to reach the runner, so the wait allows up
        // to 200.
        scene.missiles.GetObject().GetComponent<Missile>().InitiateChase();
        Scenes.Until(() => runner.currentHP == 1, 200);

        // The flame thrower is placed 1 unit ahead of the runner and 8 below. Losing the last HP
        // shows the choice screen rather than the end screen.
        scene.flames.GetObject().GetComponent<Flamethrower>().EnableThrower(runner.transform.position + new Vector3(1, -8, 0));
        Engine.Frame();
        Assert.Equal(0, runner.currentHP);
        Assert.Equal("ChoiceScreen", scene.ShownScreen());
    }

    [Fact]
    public void LevelsUnlockBlocksPowersAndObstacles()
    {
        SpawnChance chance = Scenes.Started().spawnChance;
        // Game over puts SpawnChance back to its start: normal blocks only, with no powers or
        // obstacles.
        GameEventManager.TriggerGameOver();
        Assert.Equal(new[] { BlockType.Normal }, chance.availableBlocks);
        Assert.Empty(chance.availablePowers);
        Assert.Empty(chance.availableObstacles);

        // Placing PlatformManager.nextPos at each threshold in levels and calling CheckLevel
        // unlocks the next set. levels[0] adds floating blocks, magnet, energy and four obstacle
        // types; levels[1] adds melting blocks and flames.
        int[] levels = chance.levels;
        PlatformManager.nextPos = new Vector3(levels[0], 0, 0);
        chance.CheckLevel();
        Assert.Equal(new[] { BlockType.Normal, BlockType.Floating }, chance.availableBlocks);
        Assert.Equal(new[] { PowerType.Magnet, PowerType.Energy }, chance.availablePowers);
        Assert.Equal(4, chance.availableObstacles.Count);
        PlatformManager.nextPos = new Vector3(levels[1], 0, 0);
        chance.CheckLevel();
        Assert.Contains(BlockType.Melting, chance.availableBlocks);
        Assert.Contains(ObstacleType.Flame, chance.availableObstacles);
        // At x 10000, five more calls leave currentLevel at 4, so the level stops rising there.
        // Sprint is then unlocked, and the floating and melting ranges are 66 and 33.
        PlatformManager.nextPos = new Vector3(10000, 0, 0);
        for (int i = 0; i < 5; i++)
            chance.CheckLevel();
        Assert.Equal(4, chance.currentLevel);
        Assert.Contains(PowerType.Sprint, chance.availablePowers);
        Assert.Equal((66, 33), (chance.floatingRange, chance.meltingRange));
    }

    [Fact]
    public void FloatingBlockMovesUntilTheRunnerLandsOnIt()
    {
        GameScene scene = Scenes.Started();
        Transform block = scene.runner.lastPlatform;
        FloatingBlock floating = block.GetComponent<FloatingBlock>();
        // Swapping the first block's NormalBlock for its FloatingBlock, set up from its local
        // position, makes the block under the runner start moving.
        block.GetComponent<NormalBlock>().enabled = false;
        floating.enabled = true;
        floating.Initialize(block.localPosition);
        Vector3 start = block.position;
        Engine.Frame();
        Assert.True(block.position != start);

        // Within 20 frames the block stops moving and the runner records yellow as the landed
        // block's color. The block then stays where it stopped.
        Scenes.Until(() => !floating.shouldMove, 20);
        Assert.Equal(Color.yellow, scene.runner.lastPlatformColor);
        Vector3 stopped = block.position;
        Engine.Frames(10);
        Assert.True(block.position == stopped);
    }

    [Fact]
    public void AnotherChanceByRewardVideoRevivesAboveTheLastBlock()
    {
        GameScene scene = Scenes.Started();
        Runner runner = scene.runner;
        // A fatal hit that goes through the shield brings up the choice screen and puts the runner
        // into the phased state.
        runner.InflictDamage(true, true);
        Assert.Equal("ChoiceScreen", scene.ShownScreen());
        Assert.True(Runner.isPhased);

        // Watching the video leads to the resume screen with the game paused at time scale 0.
        scene.gameManager.OnWatchVideo();
        Assert.Equal("ResumeScreen", scene.ShownScreen());
        Assert.Equal(0, Time.timeScale);
        scene.resumeScreen.OnResume();
        Assert.Equal("none", scene.ShownScreen());
        Scenes.Until(() => !Runner.isPhased);

        // The revive gives half of maxHP, a shield and time scale 1. It places the runner exactly
        // 5 units above the last block's top, worked out as center plus half its height plus 5.
        Assert.Equal(PlayerProperties.maxHP / 2, runner.currentHP);
        Assert.True(runner.shield.isShieldOn);
        Assert.Equal(1, Time.timeScale);
        Vector3 above = runner.lastPlatform.position + new Vector3(0, runner.lastPlatform.GetBounds().size.y / 2 + 5, 0);
        Assert.True(runner.transform.position == above);
    }

    [Fact]
    public void GameOverShowsAndSavesTheScoresAndEscapeReturnsToStart()
    {
        GameScene scene = Scenes.Started();
        // With an empty ad list there is no video to offer, so falling below gameOverY ends the
        // run on the end screen.
        scene.rewardVideoManager.rewardAds = new RewardVideoAds[0];
        Engine.Frames(20);
        int score = DistanceCalc.distanceTravelled;
        scene.runner.transform.position = new Vector3(scene.runner.transform.position.x, PlayerProperties.gameOverY - 1, 0);
        string output = Scenes.Output(() => Engine.Frame());

        Assert.Equal("EndScreen", scene.ShownScreen());
        // The end screen still shows the old high score of 0, while the new score has already been
        // saved under HighScore.
        Assert.Equal("HighScore : 0", scene.endScreen.highScore.text);
        Assert.Equal("Your Score : " + score, scene.endScreen.score.text);
        Assert.Equal(scene.uiManager.totalPoints.ToString(), scene.endScreen.points.text);
        Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));
        Assert.Contains("Analytics: End Screen {action: " + score + ", label: HighScore}", output);
        scene.endScreen.GoToStartScreen();
        scene.startScreen.OnLeaderBoard();
        // The leaderboard needs two frames to load. Its first row is the Tester run just uploaded.
        Engine.Frames(2);
        Assert.Equal("#1 Tester " + score, scene.leaderBoardScreen.highScores.Select(r => r.num.text + " " + r.name.text + " " + r.score.text).First());

        // Escape during a run goes back to the start screen instead of quitting.
        scene.startScreen.OnPlay();
        Engine.Frames(5);
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal("StartScreen", scene.ShownScreen());
        Assert.False(Engine.quitRequested);
    }

    [Fact]
    public void LeaderBoardFillsItsRowsBestFirstWithTheScoresUploadedAtGameOver()
    {
        // Both runs share one leaderboard file, while each Started call gets a new prefs file, so
        // both uploads land on the same board.
        string board = Scenes.TempFile("board");
        GameScene scene = null;
        int[] scores = new int[2];
        // Ann runs for 10 frames and Bob for 60, so Bob covers the larger distance and should rank
        // first.
        foreach ((string name, int frames, int i) in new[] { ("Ann", 10, 0), ("Bob", 60, 1) })
        {
            scene = Scenes.Started(name, board);
            scene.rewardVideoManager.rewardAds = new RewardVideoAds[0];
            Engine.Frames(frames);
            scores[i] = DistanceCalc.distanceTravelled;
            scene.runner.transform.position = new Vector3(scene.runner.transform.position.x, PlayerProperties.gameOverY - 1, 0);
            Engine.Frame();
        }

        scene.endScreen.GoToStartScreen();
        scene.startScreen.OnLeaderBoard();
        // While the rows load, the loading image shows along with the local high score from Bob's
        // prefs. Two frames later the rows are filled.
        Assert.True(scene.leaderBoardScreen.loadingImage.enabled);
        Assert.Equal(scores[1].ToString(), scene.leaderBoardScreen.localHighScore.text);
        Engine.Frames(2);
        Assert.False(scene.leaderBoardScreen.loadingImage.enabled);
        Assert.True(scores[1] > scores[0]);
        // A row with no entry joins three empty texts with spaces, which gives two spaces.
        Assert.Equal(new[] { "#1 Bob " + scores[1], "#2 Ann " + scores[0], "  " },
            scene.leaderBoardScreen.highScores.Take(3).Select(r => r.num.text + " " + r.name.text + " " + r.score.text));

        scene.leaderBoardScreen.GoToStartScreen();
        Assert.Equal("StartScreen", scene.ShownScreen());
    }

    [Fact]
    public void MeshToolsMergeTheRunnersMeshesIntoOneAtlasAndShareOneMaterial()
    {
        GameScene scene = Scenes.Started();
        SkinnedMeshRenderer merged = scene.runner.meshRenderer.GetComponent<SkinnedMeshRenderer>();
        // After the merge the runner's mesh object has no child parts left. It holds one mesh of 8
        // vertices and one 128-wide atlas, and the u values 0 to 0.5 and 0.5 to 1 put each half of
        // the vertices in its own half of the atlas.
        Assert.Equal(0, scene.runner.meshRenderer.transform.childCount);
        Assert.Equal(8, merged.sharedMesh.vertexCount);
        Assert.Equal(128, merged.sharedMaterial.mainTexture.width);
        Assert.Equal(new[] { 0f, 0.5f, 0f, 0.5f, 0.5f, 1f, 0.5f, 1f }, merged.sharedMesh.uv.Select(uv => uv.x));

        // A combiner on a new object merges two child parts after one frame, one with a 64 by 64
        // texture and one with none. Their u values come out as 0 to 0.9412 and 0.9412 to 1.
        GameObject untextured = new GameObject("Untextured");
        untextured.AddComponent<SkinnedMeshCombiner>();
        foreach (Texture2D texture in new[] { new Texture2D(64, 64), null })
        {
            SkinnedMeshRenderer part = new GameObject("Part").AddComponent<SkinnedMeshRenderer>();
            part.transform.parent = untextured.transform;
            part.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.one }, uv = new[] { new Vector2(0, 0), new Vector2(1, 1) } };
            part.sharedMaterial = new Material(Shader.Find("Diffuse")) { mainTexture = texture };
        }
        Engine.Frame();
        Assert.Equal(new[] { 0, 0.9412, 0.9412, 1 }, untextured.GetComponent<SkinnedMeshRenderer>().sharedMesh.uv.Select(uv => System.Math.Round(uv.x, 4)));

        // Every renderer of a pooled alien uses the one material made by its
        // CombineMeshesAndTextures.
        GameObject alien = scene.walkingAliens.maxObjects[0].gameObject;
        Material shared = alien.GetComponent<CombineMeshesAndTextures>().mat;
        Assert.All(alien.GetComponentsInChildren<Renderer>(), r => Assert.Same(shared, r.sharedMaterial));
    }

    [Fact]
    public void SoundPlaysLoopsStopsPausesAndMuteBlocksPlayAndResume()
    {
        GameScene scene = Scenes.Load();
        Engine.Frame();
        AudioSource music = scene.musicSound.audioSource;
        AudioClip clip = new AudioClip { name = "Song" };

        scene.effectsSound.PlayOneShot(clip);
        Assert.Same(clip, scene.effectsSound.audioSource.lastOneShot);
        // The background music loops the clip it is given. Pause stops playback, and resume starts
        // it again.
        BackGroundMusicManager.PlayBackGroundMusic(clip, true);
        Assert.True(music.isPlaying && music.loop);
        Assert.Same(clip, music.clip);
        BackGroundMusicManager.PauseBackGroundMusic();
        Assert.False(music.isPlaying);
        BackGroundMusicManager.ResumeBackGroundMusic();
        Assert.True(music.isPlaying);

        // While muted, resume does not play, and a new clip is not swapped in, so the earlier clip
        // stays.
        BackGroundMusicManager.PauseBackGroundMusic();
        BackGroundMusicManager.ToogleMute(true);
        BackGroundMusicManager.ResumeBackGroundMusic();
        Assert.False(music.isPlaying);
        BackGroundMusicManager.PlayBackGroundMusic(new AudioClip { name = "Other" }, false);
        Assert.Same(clip, music.clip);
        BackGroundMusicManager.StopBackGroundMusic();
        Assert.False(music.isPlaying);
    }
}

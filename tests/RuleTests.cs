/*
 * Checks the rules that the jobs rest on: username limits, the shield, the grace window for being
 * grounded, pool limits and event unsubscription, reading saved values, magnet expiry, the
 * conditions for another chance, melting blocks, flying aliens and the gaps between blocks. Each
 * test loads its own scene through Scenes and moves it on frame by frame.
 */
using System.Linq;
using System.Reflection;
using TalleVel;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void UsernameNeedsOneToFifteenCharactersWithoutForbiddenOnes()
    {
        GameScene scene = Scenes.Load(firstLaunch: true);
        Engine.Frame();
        // Empty names, names with *, /, \ or | and names of 16 characters leave the confirm button
        // disabled. A name of exactly 15 characters enables it.
        foreach ((string name, bool valid) in new[] { ("", false), ("a*b", false), ("a/b", false), ("a\\b", false), ("a|b", false), (new string('x', 16), false), (new string('x', 15), true) })
        {
            scene.usernameScreen.usernameInput.text = name;
            scene.usernameScreen.CheckValidUsername();
            Assert.Equal(valid, scene.usernameScreen.isValid.interactable);
        }
    }

    [Fact]
    public void ShieldBlocksHitsButNotAFallThatKillsThroughIt()
    {
        GameScene scene = Scenes.Started();
        Runner runner = scene.runner;
        // With the shield on, both a plain hit and a hit with only the first flag set leave HP at
        // maxHP, and no screen opens.
        runner.shield.EnableShield();
        runner.InflictDamage(false, false);
        runner.InflictDamage(true, false);
        Assert.Equal(PlayerProperties.maxHP, runner.currentHP);
        Assert.Equal("none", scene.ShownScreen());

        // A hit with both flags kills through the shield and turns it off. A second such hit keeps
        // the same choice screen.
        runner.InflictDamage(true, true);
        Assert.Equal(0, runner.currentHP);
        Assert.False(runner.shield.isShieldOn);
        Assert.Equal("ChoiceScreen", scene.ShownScreen());
        runner.InflictDamage(true, true);
        Assert.Equal("ChoiceScreen", scene.ShownScreen());
    }

    [Fact]
    public void GroundedStaysTrueForTheGraceWindowAfterLeavingTheBlock()
    {
        GameScene scene = Scenes.Started();
        Runner runner = scene.runner;
        // With the block's collider off, the runner still counts as grounded after 5 frames but no
        // longer after 12, which bounds the grace window.
        runner.lastPlatform.GetComponentInChildren<Collider>().enabled = false;
        Engine.Frames(5);
        Assert.True(runner.isTouchingPlatform);
        Engine.Frames(7);
        Assert.False(runner.isTouchingPlatform);
    }

    [Fact]
    public void PoolWithEveryObjectTakenReturnsNullAndADestroyedPoolLeavesTheGameEvents()
    {
        GameScene scene = Scenes.Load();
        Engine.Frame();
        // The spike pool hands out maxObjects.Length objects and then returns null.
        for (int i = 0; i < scene.spikes.maxObjects.Length; i++)
            Assert.NotNull(scene.spikes.GetObject());
        Assert.Null(scene.spikes.GetObject());
        // Energy pickups are limited by powerUps[1].reoccurability, but another power type can
        // still be taken from the same manager.
        for (int i = 0; i < scene.powerUpManager.powerUps[1].reoccurability; i++)
            Assert.NotNull(scene.powerUpManager.GetObject(PowerType.Energy));
        Assert.Null(scene.powerUpManager.GetObject(PowerType.Energy));
        Assert.NotNull(scene.powerUpManager.GetObject(PowerType.Magnet));

        // The GameOver event is a private static field, so its handler list is read through
        // reflection.
        System.Func<System.Delegate[]> gameOverHandlers = () =>
            ((System.Delegate)typeof(GameEventManager).GetField("GameOver", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).GetInvocationList();
        Assert.Contains(gameOverHandlers(), d => d.Target == (object)scene.spikes);
        // Object.Destroy takes effect on the next frame, after which the spike pool's handler is
        // gone from GameOver.
        Object.Destroy(scene.spikes.gameObject);
        Engine.Frame();
        Assert.DoesNotContain(gameOverHandlers(), d => d.Target == (object)scene.spikes);
    }

    [Fact]
    public void NegativeOrMissingSavedValuesReadAsZero()
    {
        // A saved high score of -5 and a key that is missing both read as 0.
        GameScene scene = Scenes.Load(highScore: -5);
        Engine.Frame();
        Assert.Equal(0, scene.uiManager.GetPositiveValue("HighScore"));
        Assert.Equal(0, scene.uiManager.GetPositiveValue("NoSuchKey"));
        Assert.Equal("HighScore : 0", scene.startScreen.highScore.text);
    }

    [Fact]
    public void MagnetRunningOutRemovesIt()
    {
        GameScene scene = Scenes.Started();
        Runner runner = scene.runner;
        runner.SetPower(PowerType.Magnet);
        // Setting the magnet's time left to 0.05 makes it run out within four frames. That removes
        // the power, the catcher object and the UI icon.
        runner.powers[PowerType.Magnet] = 0.05f;
        Engine.Frames(4);
        Assert.False(runner.powers.ContainsKey(PowerType.Magnet));
        Assert.False(runner.canAttractCoins);
        Assert.False(runner.magnetCatcher.activeSelf);
        Assert.False(scene.uiManager.magnet.gameObject.activeSelf);
    }

    [Fact]
    public void AnotherChanceOnlyOncePerRunAndOnlyWithAVideoOrEnoughPoints()
    {
        GameScene scene = Scenes.Started();
        GameManager manager = scene.gameManager;
        // With ads present, one point short of continuePrice still earns a chance. Once
        // InitiateChoice runs, no further chance is given in that run.
        scene.uiManager.totalPoints = manager.continuePrice - 1;
        Assert.True(manager.ShallGiveAnotherChance());
        manager.InitiateChoice();
        Assert.False(manager.ShallGiveAnotherChance());

        manager.OnGiveUp();
        Assert.Equal("EndScreen", scene.ShownScreen());
        scene.startScreen.OnPlay();
        // In a new run with no ads, zero points give no chance, and setting the points to 1 is
        // enough for one.
        scene.rewardVideoManager.rewardAds = new RewardVideoAds[0];
        Assert.False(manager.ShallGiveAnotherChance());
        scene.uiManager.SetPoints(1);
        Assert.True(manager.ShallGiveAnotherChance());

        scene.runner.InflictDamage(true, true);
        // Paying spends the points down to 0 and goes to the resume screen.
        manager.OnPayPoints();
        Assert.Equal(0, scene.uiManager.GetPoints());
        Assert.Equal("ResumeScreen", scene.ShownScreen());
    }

    [Fact]
    public void MeltingBlockLetsTheRunnerThroughAfterItsTime()
    {
        GameScene scene = Scenes.Started();
        Transform block = scene.runner.lastPlatform;
        MeltingBlock melting = block.GetComponent<MeltingBlock>();
        // Swapping in the first block's MeltingBlock with the shared meltingMat makes the runner's
        // own block melt.
        block.GetComponent<NormalBlock>().enabled = false;
        melting.enabled = true;
        block.GetComponentInChildren<Renderer>().material = scene.platformManager.meltingMat;
        float top = block.GetBounds().max.y;

        Scenes.Until(() => melting.startTimer, 20);
        Engine.Frames(25);
        // The fading applies to the renderer's own material copy, so the shared meltingMat stays
        // opaque.
        Assert.True(melting.rend.sharedMaterial.color.a < 1);
        Assert.Equal(1, scene.platformManager.meltingMat.color.a);
        Assert.True(block.GetComponentInChildren<Collider>().enabled);
        // After its time runs out the collider turns off, and the runner drops more than 1 unit
        // below the block's top.
        Scenes.Until(() => scene.runner.transform.position.y < top - 1, 60);
        Assert.False(block.GetComponentInChildren<Collider>().enabled);

        melting.ResetStatus();
        Assert.True(block.GetComponentInChildren<Collider>().enabled);
        Assert.Equal(1, melting.rend.sharedMaterial.color.a);
    }

    [Fact]
    public void FlyingAlienStartsItsPatrolFiveUnitsAboveTheBlock()
    {
        GameScene scene = Scenes.Started();
        Transform block = scene.runner.lastPlatform;
        WalkingAlien alien = scene.walkingAliens.GetObject().GetComponent<WalkingAlien>();
        // Whether an alien flies is chosen in Initialize, so it is called again until a flying one
        // comes up.
        do
            alien.Initialize(block);
        while (!alien.isFlying);

        float top = block.GetBounds().max.y;
        // A flying alien starts 5 units above the block's top, and its patrol target has that same
        // height.
        Assert.Equal(top + 5, alien.transform.position.y, 3);
        Assert.Equal(top + 5, alien.destination.y, 3);
        Assert.True(alien.anim.IsPlaying("Fly"));
    }

    [Fact]
    public void BlocksAreLaidWithAGapOfAtLeastOneUnit()
    {
        GameScene scene = Scenes.Load();
        // Gaps of 0 to 0.9 are set before the frame, yet every laid gap measures 1. This shows a
        // lower bound of one unit.
        scene.platformManager.minGap = new Vector2(0, 0);
        scene.platformManager.maxGap = new Vector2(0.9f, 0);
        Engine.Frame();
        scene.startScreen.OnPlay();

        // Sorting by center x puts neighbouring blocks next to each other, so each gap is measured
        // between the blocks on either side of it.
        Bounds[] blocks = scene.platformManager.parentObj.Cast<Transform>().Select(t => t.GetBounds()).OrderBy(b => b.center.x).ToArray();
        for (int i = 1; i < blocks.Length; i++)
            Assert.Equal(1, blocks[i].min.x - blocks[i - 1].max.x, 3);
    }
}

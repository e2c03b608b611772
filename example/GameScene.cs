/*
 * Builds the game's whole Unity object graph by hand and keeps handles to the parts a host reads
 * or presses. Load points PlayerPrefs at a file, seeds Random, then hands Build to
 * Engine.LoadScene. Build creates sound, cameras and spawn settings, then calls BuildRunner,
 * BuildUI, BuildCourse and BuildMenus in an order that matters: each later builder wires
 * references into objects that earlier builders stored in this class's fields. IsShown and
 * ShownScreen read a menu's visibility from the active flag of its first child, the content object
 * that Screen creates.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built as a Unity scene load would: every object the scripts expect, with the
/// inspector values that a run plays with. Art, sounds and animations are blank placeholders with
/// a name. The fields keep what a host or a test looks at or presses.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Layer of every block's collider child; the runner's platformMask is built from it, so 1
    /// &lt;&lt; 8 gives a mask of 256 that matches only this layer.
    /// </summary>
    public const int PlatformLayer = 8;

    public Runner runner;
    public PlatformManager platformManager;
    public SpawnChance spawnChance;
    public PowerUpManager powerUpManager;
    public Pool coins, walkingAliens, flames, missiles, saws, spikes;
    public UIManager uiManager;
    public GameManager gameManager;
    public RewardVideoManager rewardVideoManager;
    public StartScreen startScreen;
    public EndScreen endScreen;
    public MenuObj choiceScreen, infoScreen;
    public ResumeScreen resumeScreen;
    public LeaderBoardScreen leaderBoardScreen;
    public UsernameScreen usernameScreen;
    public SoundManager musicSound, effectsSound;
    public Camera gameCamera, startScreenCamera;
    public MoveBackground background;
    public SkyCoinsManager skyCoins;

    /// <summary>
    /// Set by Load before Build runs, because Build copies it into dreamloLeaderBoard.filePath.
    /// </summary>
    string boardPath;

    /// <summary>Loads the scene with a fixed random seed, the player prefs kept in prefsPath and the leaderboard in boardPath.</summary>
    public static GameScene Load(string prefsPath, string boardPath, int seed = 1)
    {
        // Set before the scene is built, so the prefs file is already in place while the scene is
        // being built.
        PlayerPrefs.filePath = prefsPath;
        // A fixed seed makes Random's draws repeat from one launch to the next, as long as the
        // calls come in the same order.
        Random.InitState(seed);
        GameScene scene = new GameScene { boardPath = boardPath };
        Engine.LoadScene(typeof(Runner).Assembly, scene.Build);
        return scene;
    }

    /// <summary>
    /// The screen's root stays active, so visibility is its first child's own active flag; this
    /// works only for screens made through Screen, and a screen with no child would throw.
    /// </summary>
    public bool IsShown(MenuObj screen) => screen.transform.GetChild(0).gameObject.activeSelf;

    /// <summary>
    /// Checks the screens in this list order and returns the name of the first one shown, so if
    /// both the start and end screens were shown it would return "StartScreen"; it returns "none"
    /// when no screen is shown.
    /// </summary>
    public string ShownScreen() =>
        new MenuObj[] { startScreen, endScreen, choiceScreen, resumeScreen, infoScreen, leaderBoardScreen, usernameScreen }
            .Where(IsShown).Select(s => s.name).FirstOrDefault() ?? "none";

    /// <summary>
    /// The parent is set before localPosition, so the position is relative to the parent; with no
    /// parent it is the world position.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Each component gets its own new object with this name.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new() => Obj(name, parent).AddComponent<T>();

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

    /// <summary>
    /// Solid boxes are used for the runner and the blocks; trigger boxes are used for coins,
    /// hazards and power-ups.
    /// </summary>
    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool isTrigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = isTrigger;
        return box;
    }

    static Text Label(string name, Transform parent) => Add<Text>(name, parent);

    /// <summary>A menu screen: its behaviour on the root and its content as first child.</summary>
    static T Screen<T>(string name, out Transform content) where T : MenuObj, new()
    {
        T screen = Add<T>(name);
        // This child is what IsShown tests, so content placed under it shows and hides with the
        // screen.
        content = Obj("Content", screen.transform).transform;
        return screen;
    }

    /// <summary>
    /// The order below matters: the follow camera, DistanceCalc and the menus all need the runner
    /// and uiManager to exist already.
    /// </summary>
    void Build()
    {
        // Background music gets its own SoundManager and AudioSource, separate from the effects
        // source that hazards and the runner share.
        GameObject music = Obj("BackGroundMusic");
        musicSound = music.AddComponent<SoundManager>();
        musicSound.audioSource = music.AddComponent<AudioSource>();
        music.AddComponent<BackGroundMusicManager>();

        MenuManager menus = Add<MenuManager>("MenuManager");

        GameObject effects = Obj("SoundEffects");
        effectsSound = effects.AddComponent<SoundManager>();
        effectsSound.audioSource = effects.AddComponent<AudioSource>();

        gameCamera = Add<Camera>("Main Camera");
        gameCamera.tag = "MainCamera";
        startScreenCamera = Add<Camera>("Start Screen Camera");

        spawnChance = Add<SpawnChance>("SpawnChance");
        // These lists start empty, and this builder adds nothing to them.
        spawnChance.availablePowers = new List<PowerType>();
        spawnChance.availableObstacles = new List<ObstacleType>();
        spawnChance.availableBlocks = new List<BlockType>();
        spawnChance.spawnCoinChance = 30;
        spawnChance.spawnAlienChance = 60;
        spawnChance.spawnFlameChance = 70;
        spawnChance.spawnMissileChance = 70;
        spawnChance.spawnSawChance = 60;
        spawnChance.spawnSpikeChance = 50;
        spawnChance.levels = new[] { 150, 400, 700, 1000 };
        spawnChance.powerOccurancy = 3;
        spawnChance.floatingRange = 80;
        spawnChance.meltingRange = 60;
        spawnChance.missileOccurancy = 7;

        // The runner must exist before the UI is built, because BuildUI links uiManager and the
        // shield to it. The course comes last because the platforms and missiles reference the
        // runner and the hazards use effectsSound.
        BuildRunner();
        BuildUI();
        BuildCourse();

        // Added after BuildRunner, because its target is the runner's object.
        CameraSmoothFollow follow = gameCamera.gameObject.AddComponent<CameraSmoothFollow>();
        follow.cameraTarget = runner.gameObject;
        follow.constantYPos = 10;

        background = Add<MoveBackground>("Background");
        background.speed = 0.05f;
        background.colorChangeSpeed = 1;
        Add<MeshRenderer>("BackgroundNear", background.transform).sharedMaterial = Mat("BackgroundNear");
        Add<MeshRenderer>("BackgroundFar", background.transform).sharedMaterial = Mat("BackgroundFar");

        skyCoins = Add<SkyCoinsManager>("SkyCoins");
        skyCoins.prefab = Engine.Prefab(Add<MeshRenderer>("SkyCoin").transform);
        skyCoins.numberOfObjects = 8;
        skyCoins.startPos = new Vector3(0, 30, 10);
        skyCoins.distance = 15;
        skyCoins.recycleOffset = 20;
        skyCoins.parentObj = Obj("SkyCoinParent").transform;

        // Built after the UI, because the end and leaderboard screens are stored on uiManager, and
        // after the cameras, because the start screen switches between them.
        BuildMenus(menus);

        DistanceCalc distance = Add<DistanceCalc>("DistanceCalc");
        distance.runner = runner.transform;
        distance.manager = uiManager;

        GameObject dreamlo = Obj("dreamlo");
        // This static path is set before the component is added, so the component already has it
        // when it is created.
        dreamloLeaderBoard.filePath = boardPath;
        dreamlo.AddComponent<dreamloLeaderBoard>();
        dreamlo.AddComponent<dreamloPromoCode>();

        LogToGUI log = Add<LogToGUI>("DebugLog");
        log.output = Label("DebugText", log.transform);
    }

    /// <summary>
    /// The runner is placed on layer 9, not PlatformLayer, so a cast using platformMask never hits
    /// the runner's own collider.
    /// </summary>
    void BuildRunner()
    {
        GameObject go = Obj("Runner", null, new Vector3(5, 12, 0));
        go.layer = 9;
        runner = go.AddComponent<Runner>();
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        Box(go, new Vector3(0, 1, 0), new Vector3(1, 2, 1), false);
        go.AddComponent<TrailRenderer>();
        go.AddComponent<Animation>();

        runner.meshRenderer = Obj("Mesh", go.transform).gameObject;
        runner.meshRenderer.AddComponent<SkinnedMeshCombiner>();
        // Two skinned parts, each with a four-vertex mesh, its own material and a 64 by 64
        // texture, sit under the Mesh object that holds the SkinnedMeshCombiner.
        foreach (string part in new[] { "Body", "Jetpack" })
        {
            SkinnedMeshRenderer skin = Add<SkinnedMeshRenderer>(part, runner.meshRenderer.transform);
            skin.sharedMesh = new Mesh
            {
                name = part,
                vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.one },
                uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) }
            };
            skin.sharedMaterial = Mat(part);
            skin.sharedMaterial.mainTexture = new Texture2D(64, 64) { name = part };
        }
        // Two ray origins, 0.4 units ahead of and 0.4 units behind the runner's centre, both 0.1
        // units above its feet.
        runner.raycasters = new[]
        {
            Obj("RaycasterFront", go.transform, new Vector3(0.4f, 0.1f, 0)).transform,
            Obj("RaycasterBack", go.transform, new Vector3(-0.4f, 0.1f, 0)).transform
        };
        // This matches the object's spawn point above.
        runner.startPos = new Vector3(5, 12, 0);
        runner.platformMask = 1 << PlatformLayer;
        runner.maxExtraTime = 0.2f;
        runner.trailEffectafterEveryFiUpdate = 4;

        runner.shield = Add<ShieldUtility>("Shield", go.transform);
        runner.shield.effectParent = Obj("ShieldEffect", runner.shield.transform).gameObject;
        runner.shield.effectParent.AddComponent<ParticleSystem>();
        runner.magnetCatcher = Obj("MagnetCatcher", go.transform).gameObject;
        runner.rocketFlare = Obj("RocketFlare", go.transform).gameObject;
        runner.hit = Add<ParticleSystem>("Hit", go.transform);
        runner.onCoinCollect = Add<ParticleSystem>("CoinCollect", go.transform);
        runner.explosion = Engine.Prefab(Add<ParticleSystem>("Explosion"));
        runner.trail = Engine.Prefab(Obj("CloudPuff"));
        runner.trail.AddComponent<ParticleSystem>();
        runner.cloudTrailParentObj = Obj("CloudTrail").transform;

        runner.coinCollect = Clip("CoinCollect");
        runner.powerCollect_Magnet = Clip("PowerMagnet");
        runner.powerCollect_Sprint = Clip("PowerSprint");
        runner.powerCollect_Battery = Clip("PowerBattery");
        runner.fallingDown = Clip("FallingDown");
        // The runner plays its pickup and falling clips through the shared effects source.
        runner.soundManager = effectsSound;
    }

    void BuildUI()
    {
        // The UI is built after the runner, because it links both ways with the runner and the
        // shield.
        uiManager = Add<UIManager>("UI");
        Transform ui = uiManager.transform;
        uiManager.hp = Add<ChangeBattery>("Battery", ui);
        uiManager.hp.batteryImage = uiManager.hp.gameObject.AddComponent<Image>();
        // There is one sprite for each HP value from 0 to maxHP, so ChangeBatteryImage(hp) stays
        // in range; if maxHP were 3, this would make four sprites, Battery0 to Battery3.
        uiManager.hp.batterySprites = Enumerable.Range(0, PlayerProperties.maxHP + 1).Select(i => new Sprite { name = "Battery" + i }).ToArray();
        uiManager.magnet = Add<Image>("MagnetBar", ui);
        uiManager.powers = Obj("Powers", ui);
        uiManager.score = Obj("Score", ui);
        Label("ScoreText", uiManager.score.transform);
        uiManager.points = Obj("Points", ui);
        Label("PointsText", uiManager.points.transform);
        uiManager.pointsAnim = uiManager.points.AddComponent<Animator>();
        uiManager.hpAnim = uiManager.hp.gameObject.AddComponent<Animator>();
        uiManager.damageSprite = Add<Image>("Damage", ui);
        // The damage overlay starts fully transparent, the same as normalColor.
        uiManager.damageSprite.color = new Color(1, 1, 1, 0);
        uiManager.normalColor = new Color(1, 1, 1, 0);
        uiManager.speed = 3;
        uiManager.alphaAdder = 51;
        uiManager.gameMusic = Clip("GameMusic");
        uiManager.runner = runner;

        runner.manager = uiManager;
        runner.shield.manager = uiManager;
    }

    /// <summary>
    /// One block prefab serves every platform; the pools and the power-up manager are attached to
    /// the PlatformManager, and each pool is also kept in a field here.
    /// </summary>
    void BuildCourse()
    {
        platformManager = Add<PlatformManager>("PlatformManager");
        platformManager.prefab = Engine.Prefab(BlockPrefab());
        platformManager.numberOfObjects = 12;
        platformManager.recycleOffset = 60;
        platformManager.minSize = new Vector2(10, 4);
        platformManager.maxSize = new Vector2(40, 8);
        platformManager.minGap = new Vector2(3, -3);
        platformManager.maxGap = new Vector2(9, 3);
        platformManager.minY = 0;
        platformManager.maxY = 12;
        platformManager.floatingMat = Mat("Floating");
        platformManager.meltingMat = Mat("Melting");
        platformManager.normalMat = Mat("Normal");
        platformManager.runner = runner;
        platformManager.parentObj = Obj("Course").transform;
        platformManager.spawnChance = spawnChance;
        runner.platformManager = platformManager;

        // Coins use a ready-made pool, so they are not built with MakePool.
        ReadyMadePool coinPool = Add<ReadyMadePool>("Coins");
        GameObject coin = Engine.Prefab(Obj("Coin"));
        coin.tag = "Coins";
        Coins coinScript = coin.AddComponent<Coins>();
        coinScript.speed = 40;
        coinScript.recycleOffset = 20;
        Box(coin, Vector3.zero, Vector3.one, true);
        coin.AddComponent<MeshRenderer>();
        // Enumerable.Repeat fills all 40 slots with the same prefab component.
        coinPool.readyMadeObjects = Enumerable.Repeat<Reusable>(coinScript, 40).ToArray();
        coinPool.sharedMat = Mat("Coin");
        // The chained assignment gives this class and the PlatformManager the same pool.
        coins = platformManager.coins = coinPool;

        // Each hazard pool builds its objects with a factory lambda: three aliens, flamethrowers,
        // saws and spikes, but two missiles.
        walkingAliens = platformManager.walkingAliens = MakePool("WalkingAliens", 3, go =>
        {
            WalkingAlien alien = go.AddComponent<WalkingAlien>();
            alien.anim = go.AddComponent<Animation>();
            go.AddComponent<CombineMeshesAndTextures>().mat = Mat("Alien");
            Add<MeshRenderer>("Body", go.transform);
            Add<MeshRenderer>("Head", go.transform);
            alien.nearToPos = 0.5f;
            alien.minSpeed = 3;
            alien.maxSpeed = 6;
            alien.soundManager = effectsSound;
            alien.collideFX = Clip("AlienHit");
            Box(go, new Vector3(0, 1, 0), new Vector3(1, 2, 1), true);
            return alien;
        });
        flames = platformManager.flame = MakePool("Flames", 3, go =>
        {
            Flamethrower thrower = go.AddComponent<Flamethrower>();
            thrower.flames = Add<ParticleSystem>("Flames", go.transform);
            thrower.flames.startSpeed = 10;
            thrower.flames.startLifetime = 1.5f;
            return thrower;
        });
        missiles = platformManager.missile = MakePool("Missiles", 2, go =>
        {
            Missile missile = go.AddComponent<Missile>();
            // The missile is given the runner's transform, so it has the runner to follow.
            missile.runner = runner.transform;
            missile.spawnDistance = 60;
            missile.speed = 20;
            missile.followSpeed = 2;
            Box(go, Vector3.zero, new Vector3(2, 1, 1), true);
            return missile;
        });
        saws = platformManager.saw = MakePool("Saws", 3, go =>
        {
            MovingSaw saw = go.AddComponent<MovingSaw>();
            saw.rotateSpeed = 180;
            saw.nearToPos = 0.5f;
            saw.minSpeed = 3;
            saw.maxSpeed = 6;
            saw.soundManager = effectsSound;
            saw.collideFX = Clip("SawHit");
            saw.soundFX = Clip("SawMoving");
            saw.rend = Add<MeshRenderer>("SawMesh", go.transform).transform;
            saw.ps = Add<ParticleSystem>("Sparks", go.transform);
            Box(go, Vector3.zero, new Vector3(1.5f, 1.5f, 1), true);
            return saw;
        });
        spikes = platformManager.spikes = MakePool("Spikes", 3, go =>
        {
            Spikes spike = go.AddComponent<Spikes>();
            spike.soundManager = effectsSound;
            spike.collideFX = Clip("SpikeHit");
            Box(go, new Vector3(0, 0.5f, 0), new Vector3(2, 1, 1), true);
            return spike;
        });

        // The manager's own transform is the parent for the power-ups; there is one prefab for
        // each of the three power types.
        powerUpManager = Add<PowerUpManager>("PowerUps");
        powerUpManager.parentObj = powerUpManager.transform;
        powerUpManager.powerUps = new[] { PowerType.Magnet, PowerType.Energy, PowerType.Sprint }.Select(PowerUpPrefab).ToArray();
        platformManager.powers = powerUpManager;
    }

    /// <summary>
    /// One prefab carries all three block behaviours. Its Rigidbody is kinematic, so scripts move
    /// it and physics does not. Its box sits on a Colliders child on PlatformLayer, so platformMask
    /// finds it.
    /// </summary>
    static Transform BlockPrefab()
    {
        GameObject block = Engine.Prefab(Obj("Block"));
        block.AddComponent<NormalBlock>();
        FloatingBlock floating = block.AddComponent<FloatingBlock>();
        floating.moveDistance = 2;
        floating.moveSpeed = 2;
        block.AddComponent<MeltingBlock>().meltTime = 1;
        block.AddComponent<Rigidbody>().isKinematic = true;
        Add<MeshRenderer>("Renderer", block.transform);
        GameObject colliders = Obj("Colliders", block.transform);
        colliders.AddComponent<ColliderParent>();
        colliders.layer = PlatformLayer;
        Box(colliders, Vector3.zero, Vector3.one, false);
        return block.transform;
    }

    static PowerUp PowerUpPrefab(PowerType type)
    {
        // The enum name sets the object name, for example "MagnetPowerUp".
        GameObject go = Engine.Prefab(Obj(type + "PowerUp"));
        PowerUp power = go.AddComponent<PowerUp>();
        power.type = type;
        power.reoccurability = 4;
        power.rotationalVelocityY = 90;
        power.recycleOffset = 20;
        power.rend = Add<MeshRenderer>("Renderer", go.transform).transform;
        power.particleEffect = Obj("Effect", go.transform);
        Box(go, Vector3.zero, Vector3.one, true);
        return power;
    }

    /// <summary>A pool of count scene objects, each a root object so that hits find it through the root.</summary>
    static Pool MakePool(string name, int count, System.Func<GameObject, Reusable> make)
    {
        Pool pool = Add<Pool>(name);
        // Each object is named after the pool with its index, for example Saws0 to Saws2.
        pool.maxObjects = Enumerable.Range(0, count).Select(i => make(Obj(name + i))).ToArray();
        // Set after the factory runs, so this value of 20 applies to every pooled object whatever
        // the factory set.
        foreach (Reusable r in pool.maxObjects)
            r.recycleOffset = 20;
        return pool;
    }

    /// <summary>
    /// Must run after BuildUI and after the cameras are created, since the screens and the
    /// GameManager reference them.
    /// </summary>
    void BuildMenus(MenuManager menus)
    {
        startScreen = Screen<StartScreen>("StartScreen", out Transform start);
        startScreen.bgMusicOn = new Sprite { name = "MusicOn" };
        startScreen.bgMusicOff = new Sprite { name = "MusicOff" };
        startScreen.bgButton = Add<Image>("MusicButton", start);
        startScreen.bgButton.sprite = startScreen.bgMusicOn;
        startScreen.startScreenFX = Clip("StartScreenMusic");
        startScreen.highScore = Label("HighScore", start);
        startScreen.points = Label("Points", start);
        startScreen.gameCamera = gameCamera;
        startScreen.startScreenCamera = startScreenCamera;
        startScreen.androidGameUrl = "market://details?id=com.example.runner";
        startScreen.uiManager = uiManager;

        endScreen = uiManager.endScreen = Screen<EndScreen>("EndScreen", out Transform end);
        endScreen.highScore = Label("HighScore", end);
        endScreen.score = Label("Score", end);
        endScreen.points = Label("Points", end);

        choiceScreen = Screen<MenuObj>("ChoiceScreen", out _);
        resumeScreen = Screen<ResumeScreen>("ResumeScreen", out _);
        resumeScreen.runner = runner;
        infoScreen = Screen<MenuObj>("InfoScreen", out _);

        leaderBoardScreen = uiManager.leaderBoardScreen = Screen<LeaderBoardScreen>("LeaderBoardScreen", out Transform board);
        leaderBoardScreen.loadingImage = Add<Image>("Loading", board);
        leaderBoardScreen.localHighScore = Label("LocalHighScore", board);
        leaderBoardScreen.localName = Label("LocalName", board);
        leaderBoardScreen.uiManager = uiManager;
        // Five leaderboard rows, Row0 to Row4, each with number, name and score labels, are
        // appended to highScores in order.
        for (int i = 0; i < 5; i++)
        {
            ScoreList row = Add<ScoreList>("Row" + i, board);
            row.num = Label("Num", row.transform);
            row.name = Label("Name", row.transform);
            row.score = Label("Score", row.transform);
            leaderBoardScreen.highScores.Add(row);
        }

        usernameScreen = Screen<UsernameScreen>("UsernameScreen", out Transform username);
        usernameScreen.usernameInput = Add<InputField>("Input", username);
        usernameScreen.isValid = Add<Button>("Confirm", username);

        // The MenuManager gets every screen, so its static Show methods can switch between them.
        menus._startScreen = startScreen;
        menus._endScreen = endScreen;
        menus._choiceScreen = choiceScreen;
        menus._resumeDialog = resumeScreen;
        menus._infoScreen = infoScreen;
        menus._leaderBoardScreen = leaderBoardScreen;
        menus._usernameScreen = usernameScreen;

        rewardVideoManager = Add<RewardVideoManager>("RewardVideoManager");
        rewardVideoManager.rewardAds = new RewardVideoAds[] { rewardVideoManager.gameObject.AddComponent<UnityRewardVideoAds>() };

        gameManager = Add<GameManager>("GameManager");
        gameManager.rewardVideoManager = rewardVideoManager;
        gameManager.uiManager = uiManager;
        // GameManager compares the player's points with this price when it offers and sells a
        // continue.
        gameManager.continuePrice = 20;
        runner.gameManager = gameManager;
    }
}

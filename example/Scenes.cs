// The host's scene setup, in the engine's place: it builds MenuScene, PlayScene and the prefabs
// (twelve towers, a ball for each BallType) with the objects, tags, layers and field values that
// the scripts look up, and gives the animation clips' events. Art and sound are blank placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Setup runs once and fills the shared prefab arrays; Build then runs for each scene load and
/// hands those same prefabs to the new scene's objects.
/// </summary>
public static class Scenes
{
    const int UILayer = GameConstants.IDX_LAYER_UI;
    /// <summary>
    /// Position i names the ball built for (BallType)i; the same index later picks that ball's
    /// spawn, prefab and throw option, so the order must stay in step with BallType.
    /// </summary>
    static readonly string[] ballNames = { "DefaultBall", "HeavyBall", "ExplosiveBall" };

    /// <summary>
    /// Each clip's length is how long an AudioSource playing it reports isPlaying; the same clip
    /// objects are shared by every scene.
    /// </summary>
    static readonly AudioClip clickClip = new AudioClip("Click", 0.2f), stepsClip = new AudioClip("Steps", 1f),
        scoreClip = new AudioClip("IncreaseScore", 0.5f), blockDestroyClip = new AudioClip("BlockDestroy", 0.8f),
        explosiveDestroyClip = new AudioClip("ExplosiveDestroy", 1.2f), glassDestroyClip = new AudioClip("GlassDestroy", 1f),
        blockHitClip = new AudioClip("BlockHit", 0.3f), explosionClip = new AudioClip("Explosion", 1.5f),
        catapultClip = new AudioClip("CatapultRelease", 0.5f), bucketClip = new AudioClip("BucketGrab", 0.5f),
        movingClip = new AudioClip("CatapultMoving", 2f), windClip = new AudioClip("Wind", 2f), winClip = new AudioClip("WinMusic", 10f);
    /// <summary>
    /// These are shared, but Renderer.material hands each renderer its own copy at the first read,
    /// so changing one block's material leaves blockMaterial and the other blocks as they are.
    /// </summary>
    static readonly Material blockMaterial = new Material("Block"), blockFadeMaterial = new Material("BlockFade"),
        explosiveFadeMaterial = new Material("ExplosiveFade"), ballMaterial = new Material("Ball");
    static readonly Sprite lockImage = new Sprite("LockImage");

    /// <summary>
    /// Filled by Setup: Build reads towers and PlayScene reads balls, so a scene built before Setup
    /// would get null arrays.
    /// </summary>
    static GameObject[] towers, balls;

    /// <summary>Gives the clip events and builds the prefabs; scenes are built as they load.</summary>
    public static void Setup()
    {
        // Host.Start calls Setup before LoadScene, so the builder is in place before the first
        // scene loads.
        Engine.SceneSetup = Build;
        // Each pair is seconds after Play and the method then sent to the animated object's
        // scripts: a click sends OnButtonDown at once and Action 0.3 s later. Play clears any
        // pending events, so replaying a clip restarts them.
        Engine.AddClip(GameConstants.ANIM_UI_BUTTON_CLICK, (0f, "OnButtonDown"), (0.3f, "Action"));
        Engine.AddClip(GameConstants.ANIM_FIRE_BUTTON, (0f, "OnButtonDown"), (0.3f, "Action"));
        Engine.AddClip(GameConstants.ANIM_TOGGLE_DOWN, (0f, "OnButtonDown"), (0.5f, "InvokeToggleAction"));
        Engine.AddClip(GameConstants.ANIM_TOGGLE_UP, (0f, "OnButtonDown"), (0.5f, "InvokeToggleAction"));
        // SwapSet falls at half the animation time, so the sets change midway through the swap.
        Engine.AddClip(GameConstants.ANIM_LEVEL_SET_SWAP, (GameConstants.TIME_ANIM_LEVEL_SET / 2, "SwapSet"));
        Engine.AddClip(GameConstants.ANIM_ARROW_DISABLE, (GameConstants.TIME_ANIM_LEVEL_SET, "Action"));
        // The bucket takes the ball at 0.3 s and throws it at 0.6 s after the fire animation
        // starts.
        Engine.AddClip(GameConstants.ANIM_CATAPULT_FIRE, (0.3f, "GrabBall"), (0.6f, "ThrowBall"));
        // Ball prefabs first, one per ballNames entry, then one tower per level, built from
        // Tower(0) up but named from Tower1.
        balls = Enumerable.Range(0, ballNames.Length).Select(i => Engine.BuildPrefab(() => Ball((BallType)i))).ToArray();
        towers = Enumerable.Range(0, GameConstants.LEVELS_COUNT).Select(i => Engine.BuildPrefab(() => Tower(i))).ToArray();
    }

    /// <summary>
    /// worldPositionStays is false, so x, y and z are local to the parent; with no parent the node
    /// is a scene root.
    /// </summary>
    static GameObject Node(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged", int layer = 0)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Every button gets a collider for the pointer, an Animator to play its click clip, the UI
    /// button tag and the UI layer; a button given no action keeps ButtonAction.NONE.
    /// </summary>
    static T Button<T>(string name, Transform parent, float x, float y, float z, ButtonAction action = ButtonAction.NONE) where T : UIButton
    {
        GameObject go = Node(name, parent, x, y, z, GameConstants.TAG_UI_BUTTON, UILayer);
        go.AddComponent<Collider>();
        go.AddComponent<Animator>();
        go.AddComponent<InteractionTarget>();
        var button = go.AddComponent<T>();
        button.action = action;
        button.clickClip = clickClip;
        return button;
    }

    /// <summary>
    /// A child node holding one component of type T, for texts, images, particles, animators and
    /// colliders that only need a place.
    /// </summary>
    static T Label<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
    {
        return Node(name, parent, x, y).AddComponent<T>();
    }

    static GameObject Ball(BallType type)
    {
        GameObject ball = Node(ballNames[(int)type], null, 0, 0, 0, GameConstants.TAG_BALL);
        ball.transform.localScale = Vector3.one * 0.3f;
        // A stub AddForce divides by mass, so the same wind force changes a heavy ball's velocity
        // a third as much as a default ball's.
        ball.AddComponent<Rigidbody>().mass = type == BallType.HEAVY ? 3 : 1;
        ball.AddComponent<Collider>();
        ball.AddComponent<MeshRenderer>().material = ballMaterial;
        ball.AddComponent<Animator>();
        ball.AddComponent<InteractionTarget>();
        // Default and heavy balls get BallBehaviour; only the explosive ball gets particles, the
        // explosion sound and ExplosiveBall.
        if (type != BallType.EXPLOSIVE)
        {
            ball.AddComponent<BallBehaviour>().type = type;
            return ball;
        }
        ball.AddComponent<ParticleSystem>();
        ball.AddComponent<AudioSource>().clip = explosionClip;
        var explosive = ball.AddComponent<ExplosiveBall>();
        explosive.type = type;
        // With the stub's linear falloff, a body 1.5 away from this ball is pushed with 600 × (1 −
        // 1.5/3) = 300, and nothing beyond 3.
        explosive.explosionForce = 600;
        explosive.explosionRadius = 3;
        return ball;
    }

    /// <summary>Three blocks stacked, two explosive ones beside them and a glass slab on top.</summary>
    static GameObject Tower(int level)
    {
        // Every tower stands at z 20, in front of the player at the origin.
        GameObject tower = Node("Tower" + (level + 1), null, 0, 0, 20);
        var controller = tower.AddComponent<TowerController>();
        controller.levelImage = new Sprite("Level" + (level + 1) + "Image");
        controller.defaultBallsCount = 5;
        controller.heavyBallsCount = 3;
        controller.explosiveBallsCount = 2;
        // The wind range grows by 0.5 a level: Tower(0) gets 0 to 1, Tower(3) gets 1.5 to 2.5.
        controller.minWindForce = 0.5f * level;
        controller.maxWindForce = 1 + 0.5f * level;
        controller.maxWindChangeAngle = 30;
        // Default blocks at x 0 and heights 0.5, 1.5 and 2.5; explosive ones at x 1 and heights
        // 0.5 and 1.5.
        for (int i = 0; i < 3; i++) Block<DefaultBlock>(tower, "Block" + (i + 1), 0, 0.5f + i);
        for (int i = 0; i < 2; i++) Block<ExplosiveBlock>(tower, "Explosive" + (i + 1), 1, 0.5f + i);
        // Scaled to 2 wide and 0.5 high at x 0.5, the slab spans both columns at height 3.25.
        Block<GlassBlock>(tower, "Glass1", 0.5f, 3.25f).transform.localScale = new Vector3(2, 0.5f, 1);
        return tower;
    }

    /// <summary>
    /// The DefaultBlock constraint lets ExplosiveBlock and GlassBlock be built here too; every
    /// block gets the same renderer, hit sound, body, collider and particles.
    /// </summary>
    static T Block<T>(GameObject tower, string name, float x, float y) where T : DefaultBlock
    {
        GameObject block = Node(name, tower.transform, x, y, 0, GameConstants.TAG_BLOCK);
        block.AddComponent<MeshRenderer>().material = blockMaterial;
        block.AddComponent<AudioSource>().clip = blockHitClip;
        block.AddComponent<Rigidbody>();
        block.AddComponent<Collider>();
        block.AddComponent<ParticleSystem>();
        var script = block.AddComponent<T>();
        // Default and glass blocks are worth 10 points; explosive ones 20 and an explosion of
        // force 500 and radius 1.5.
        script.points = 10;
        if (script is ExplosiveBlock explosive)
        {
            explosive.points = 20;
            explosive.explosionForce = 500;
            explosive.explosionRadius = 1.5f;
        }
        return script;
    }

    static void Build(string scene)
    {
        // Any scene but SCENE_PLAY is built as the menu.
        bool play = scene == GameConstants.SCENE_PLAY;
        // The container, data manager, flow controller, interaction controller, player and
        // windmill are built in both scenes; only the rest differs.
        var container = Node("ObjectsContainer").AddComponent<ObjectsContainer>();
        // The container gets the same tower prefabs in both scenes.
        container.towers = towers;
        container.levelLockedImage = lockImage;
        container.blockFadeMaterial = blockFadeMaterial;
        container.explosiveFadeMaterial = explosiveFadeMaterial;
        container.increaseScoreClip = scoreClip;
        container.defaultBlockDestroyClip = blockDestroyClip;
        container.explosiveBlockDestroyClip = explosiveDestroyClip;
        container.glassBlockDestroyClip = glassDestroyClip;
        Node("DataManager").AddComponent<DataManager>();
        Node("GameFlowController").AddComponent<GameFlowController>().showFadeAnimation = true;
        Node("InteractionController").AddComponent<InteractionController>();
        Player(play);
        if (play) PlayScene(container);
        else MenuScene();
        var windmill = Node("Windmill", null, 6, 3, 12).AddComponent<TransformRotator>();
        windmill.speed = 5;
        windmill.axis = 'y';
    }

    static void Player(bool play)
    {
        // The player stands at height 1, so the head at 0.7 above it puts the eyes at 1.7, the
        // height the menu is built at.
        GameObject player = Node("Player", null, 0, 1, 0, GameConstants.TAG_PLAYER);
        player.AddComponent<Collider>();
        player.AddComponent<AudioSource>();
        GameObject compass = Node("Compass", player.transform);
        compass.AddComponent<AudioSource>().clip = stepsClip;
        var controller = player.AddComponent<PlayerController>();
        controller.playerCompass = compass;
        controller.playerSpeed = 3;
        // Tagged MainCamera and holding a Camera, the head is what Camera.main returns.
        GameObject head = Node("Head", player.transform, 0, 0.7f, 0, "MainCamera");
        head.AddComponent<Camera>();
        // BallBehaviour.Grab takes a holder equal to the camera's first child as the player's
        // hand, so Hand must stay the head's first child, created before SceneFade and Reticle.
        Node("Hand", head.transform, 0.3f, -0.3f, 0.6f);
        GameObject fade = Node("SceneFade", head.transform, 0, 0, 0.3f);
        fade.AddComponent<Animator>();
        // The logo and its subtitle exist only in the menu.
        if (!play)
        {
            Label<TextMesh>("Logo", fade.transform, 0, 0.2f);
            Label<TextMesh>("LogoSubtitle", fade.transform);
        }
        var reticle = Node("Reticle", head.transform, 0, 0, 1).AddComponent<GvrReticlePointer>();
        reticle.reticleGrowthSpeed = 8;
        // The reticle grows only while the pointed object is within 20 of the camera.
        reticle.maxReticleDistance = 20;
    }

    static void MenuScene()
    {
        Transform menu = Node("Menu", null, 0, 1.7f, 3).transform;
        Button<UIButton>("StartButton", menu, 0, -0.5f, 0, ButtonAction.START);
        Button<UIButton>("ExitButton", menu, 1, -0.5f, 0, ButtonAction.EXIT);
        Button<UIButton>("InfoButton", menu, -1, -0.5f, 0, ButtonAction.INFO);
        // InfoPanel sits on the same object as the Animator made by Label.
        Label<Animator>("InfoPanel", menu, -2, 0.5f).gameObject.AddComponent<InfoPanel>();

        // The unmuted picture first, which shows at first, the muted one second.
        Transform pictures = Node("Pictures", Button<MuteButton>("MuteButton", menu, 2, -0.5f, 0).transform).transform;
        Label<Image>("UnmutedPicture", pictures).color = new Color(1, 1, 1, 0.56f);
        Label<Image>("MutedPicture", pictures).color = new Color(1, 1, 1, 0);

        // The pointer hits the knob; the toggle above it takes the gaze, the holder plays its clips.
        GameObject holder = Node("ControlToggle", menu, -2, -0.5f);
        holder.AddComponent<ToggleInvoker>();
        holder.AddComponent<Animator>();
        // The toggle has no collider of its own; the knob below it is what the pointer hits.
        GameObject toggle = Node("Toggle", holder.transform, 0, 0, 0, GameConstants.TAG_TOGGLE, UILayer);
        toggle.AddComponent<InteractionTarget>();
        toggle.AddComponent<ToggleButton>().clickClip = clickClip;
        Node("ToggleKnob", toggle.transform, 0, 0, 0, GameConstants.TAG_UI_BUTTON, UILayer).AddComponent<Collider>();

        GameObject levels = Node("LevelSetHolder", menu, 0, 0.5f);
        levels.AddComponent<Animator>();
        Node("AnimatedSet", levels.transform);
        // Integer division: levels past the last full set get no button. If LEVELS_PER_SET were 4,
        // set index 1 would hold Level5 to Level8.
        for (int set = 0; set < GameConstants.LEVELS_COUNT / GameConstants.LEVELS_PER_SET; set++)
        {
            Transform buttons = Node("Set" + (set + 1), levels.transform).transform;
            // Every set starts at zero scale, hidden until scaled up.
            buttons.localScale = Vector3.zero;
            for (int i = 0; i < GameConstants.LEVELS_PER_SET; i++)
            {
                string name = "Level" + (set * GameConstants.LEVELS_PER_SET + i + 1);
                // Each level button gets a label child with a Text and an Image.
                GameObject label = Node(name + "Label", Button<LevelButton>(name, buttons, i - 1.5f, 0, 0).transform);
                label.AddComponent<Text>();
                label.AddComponent<Image>();
            }
        }
        // LevelSetHolder is added only once the sets and their buttons exist.
        levels.AddComponent<LevelSetHolder>();
        // Only the right-hand arrow sets next; the left one keeps the default.
        Button<ArrowButton>("NextArrow", menu, 2.5f, 0.5f, 0).next = true;
        Button<ArrowButton>("PrevArrow", menu, -2.5f, 0.5f, 0);
    }

    static void PlayScene(ObjectsContainer container)
    {
        // The box of position and scale runs from y −1 to 0, so the floor's top is at height 0.
        Node("Floor", null, 0, -0.5f, 0, GameConstants.TAG_FLOOR).AddComponent<Collider>().transform.localScale = new Vector3(60, 1, 60);
        // A much wider box ten units down, under the floor.
        GameObject bottom = Node("Bottom", null, 0, -10, 0, GameConstants.TAG_BOTTOM);
        bottom.AddComponent<Collider>().transform.localScale = new Vector3(200, 1, 200);
        bottom.AddComponent<BottomScript>();
        Label<Collider>("SlowZone", null, -3).gameObject.AddComponent<CommonCollision>().customSlowCoeff = 0.5f;
        // The mud has no coefficient of its own and slows by the default.
        Label<Collider>("Mud", null, 3).gameObject.AddComponent<CommonCollision>();

        // Spawns go at x −1, 0 and 1 in ballNames order; the heavy one stands 0.5 further back.
        for (int i = 0; i < balls.Length; i++)
        {
            string kind = ballNames[i].Replace("Ball", "");
            GameObject spawnObject = Node(kind + "Spawn", null, i - 1, 1, 2 + (i == 1 ? 0.5f : 0));
            spawnObject.AddComponent<Animator>();
            // The holder half a unit up is the child the spawn places its ball in.
            Node(kind + "Holder", spawnObject.transform, 0, 0.5f);
            var spawn = spawnObject.AddComponent<BallSpawn>();
            spawn.ballPrefab = balls[i];
            spawn.limitText = Label<Text>(kind + "Limit", spawnObject.transform, 0, -0.5f);
        }

        GameObject catapult = Node("Catapult", null, 0, 0, 6);
        catapult.AddComponent<AudioSource>();
        GameObject engineObject = Node("Engine", catapult.transform, 0, 0.5f);
        engineObject.AddComponent<AudioSource>();
        engineObject.AddComponent<Animator>();
        var engine = engineObject.AddComponent<CatapultEngine>();
        engine.firstClip = catapultClip;
        engine.secondClip = bucketClip;
        engine.colliderObject = Node("Bucket", engineObject.transform, 0, 1, 0.5f).transform;
        engine.throwOptions = new ThrowOptions
        {
            options = Enumerable.Range(0, ballNames.Length).Select(i => new ThrowOption
            {
                ballType = (BallType)i,
                direction = Node(ballNames[i].Replace("Ball", "Direction"), engineObject.transform).transform,
                throwForce = 1000 + 250 * i
            }).ToArray()
        };
        foreach (ThrowOption option in engine.throwOptions.options)
            option.direction.localEulerAngles = new Vector3(-30 - 5 * (int)option.ballType, 0, 0);
        Button<FireButton>("FireButton", Node("Controls", catapult.transform).transform, -1.5f, 1, -1);
        Transform center = Node("Center", catapult.transform).transform;
        Transform triggers = Node("Triggers", Node("Platform", catapult.transform).transform).transform;
        // side −1 gives RotateLeft at x −2 turning at −20; side 1 gives RotateRight at x 2 turning
        // at 20.
        for (int side = -1; side <= 1; side += 2)
        {
            var rotation = Node(side < 0 ? "RotateLeft" : "RotateRight", triggers, 2 * side, 0, -1).AddComponent<CatapultRotation>();
            rotation.gameObject.AddComponent<Collider>();
            rotation.movingClip = movingClip;
            rotation.audioVolume = 0.5f;
            rotation.movingSpeed = 20 * side;
        }
        // A 6 by 6 area centred on the catapult's position, given to the move handle below as its
        // catapultArea.
        GameObject area = new GameObject("CatapultArea", typeof(RectTransform));
        area.transform.position = catapult.transform.position;
        area.transform.eulerAngles = new Vector3(270, 0, 0);
        ((RectTransform)area.transform).rect = new Rect(-3, -3, 6, 6);
        var movement = Node("MoveHandle", triggers, 0, 0, -1.5f).AddComponent<CatapultMovement>();
        movement.gameObject.AddComponent<Collider>();
        movement.movingClip = movingClip;
        movement.audioVolume = 0.5f;
        movement.movingSpeed = 0.5f;
        movement.catapultArea = area;
        movement.catapultCenter = center;

        Transform board = Node("Board", null, 0, 3, 10).transform;
        GameObject score = Node("ScoreCounter", board);
        container.scoreCounter = score.AddComponent<ScoreCounter>();
        container.scoreCounter.levelText = Label<Text>("LevelText", score.transform);
        container.scoreCounter.scoreText = Label<Text>("ScoreText", score.transform, 0, -0.3f);
        container.scoreCounter.shotsText = Label<Text>("ShotsText", score.transform, 0, -0.6f);
        container.scoreCounter.destroyedText = Label<Text>("DestroyedText", score.transform, 0, -0.9f);
        container.scoreCounter.completedText = Label<Animator>("CompletedText", score.transform, 0, 0.5f).gameObject;
        Transform highScores = Node("HighScores", board, 2).transform;
        // High score lines stack 0.3 apart downward, one for each of HIGHSCORES_COUNT.
        for (int i = 0; i < GameConstants.HIGHSCORES_COUNT; i++) Label<Text>("HighScore" + (i + 1), highScores, 0, -0.3f * i);
        // The controller is added after the lines it shows exist.
        highScores.gameObject.AddComponent<HighScoresController>();
        GameObject win = Node("WinEvent", board, 0, 2);
        win.AddComponent<AudioSource>().clip = winClip;
        Label<ParticleSystem>("Fireworks1", win.transform, -2);
        Label<ParticleSystem>("Fireworks2", win.transform, 2);
        win.AddComponent<WinEvent>();
        // The next-level and game-over buttons share one spot and both start inactive, so
        // whichever is later shown takes that place alone.
        container.nextLevelButton = Button<NextLevelButton>("NextButton", board, -1, -1.5f, 0, ButtonAction.NEXT_LEVEL);
        container.gameOverButton = Button<NextLevelButton>("GameOverButton", board, -1, -1.5f, 0, ButtonAction.GAME_OVER);
        container.nextLevelButton.gameObject.SetActive(false);
        container.gameOverButton.gameObject.SetActive(false);
        Button<UIButton>("MenuButton", board, 0, -1.5f, 0, ButtonAction.MENU);
        // Restart uses the START action, the same as the menu's start button.
        Button<UIButton>("RestartButton", board, 1, -1.5f, 0, ButtonAction.START);

        GameObject vane = Node("WindVane", null, -4, 4, 10);
        vane.AddComponent<AudioSource>().clip = windClip;
        container.windVane = vane.AddComponent<WindVane>();
        // The direction and speed children are what WindVane is given to show the wind.
        container.windVane.windDirectionObject = Node("WindDirection", vane.transform).transform;
        container.windVane.windSpeedObject = Node("WindSpeed", vane.transform, 0, 1).transform;

        GameObject hints = Node("HintBoard", null, -2, 2, 4);
        Label<Text>("HintText", hints.transform);
        hints.AddComponent<TextUpdater>();
    }
}

// The match: the stage scenes ("Standard", "Tilt") and the parts the tutorial, challenge and party lobby
// scenes reuse: the player, ball and flag prefabs, the arena, goals, camera, match texts and pause canvas.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Physics layers: Ground is what players stand on (whatIsGround); balls raycast against all but BallLayer.
    public const int GroundLayer = 8, PlayerLayer = 9, BallLayer = 10;

    /// <summary>
    /// Holds the stage pieces that ArenaObjects builds. StageScene passes the floor, ceiling, walls
    /// and sudden-death walls on to Game, and passes the stage root to TiltStage.
    /// </summary>
    public sealed class Arena
    {
        /// <summary>
        /// stage is the "Stage" root that every arena Solid is parented under. The other four are
        /// the transforms of those Solids.
        /// </summary>
        public Transform stage, floor, ceiling, wallLeft, wallRight;
        /// <summary>
        /// Holds one SpriteRenderer per side wall, left first and then right, in the order
        /// ArenaObjects adds them.
        /// </summary>
        public List<SpriteRenderer> suddenDeathWalls;
    }

    /// <summary>
    /// Builds the versus stage with tilt off, so the goals stay still and there are no blocks, no
    /// jump pad and no TiltStage.
    /// </summary>
    static void StandardScene() { StageScene(false); }

    /// <summary>
    /// Builds the same stage with tilt on: moving goals with blocks, a centre jump pad and a
    /// TiltStage on the manager.
    /// </summary>
    static void TiltScene() { StageScene(true); }

    /// <summary>A versus stage: "Tilt" rocks the stage, moves the goals and adds a jump pad and blocks.</summary>
    static void StageScene(bool tilt)
    {
        // Uses the default centerWall, so the versus stages get the "Center Wall" and its
        // CenterWall component.
        Arena arena = ArenaObjects();
        // The goals at x ±75 sit inside the walls' inner faces at ±80. The tilt flag doubles as
        // withBlocks, so only Tilt gets blocks. For the left goal, inward is +1, which puts its
        // shield at -72 and its backboard at -78.
        Goal left = GoalObject("Goal Left", -75f, tilt), right = GoalObject("Goal Right", 75f, tilt);
        if (tilt)
        {
            // The movers go on the goal roots that GoalObject returns. Those roots have no parent,
            // so the movers do not depend on the Stage transform.
            left.gameObject.Add<MoveGoalUpAndDown>();
            right.gameObject.Add<MoveGoalUpAndDown>();
            // The pad is 1 tall and centred at y -33.5, so its bottom is at -34. That is the
            // floor's top (centre -40, height 12). As a child of Stage it moves with the stage.
            JumpPadObject(arena.stage, 0f, -33.5f);
        }
        GameCameraObject();
        MatchCanvas();
        // Keeps the world canvas so TiltStage can be given it later.
        GameObject world = PostersCanvas();
        PauseCanvas();
        EventSystemObject();
        // A single object holds Team, Scoreboard, TimeScale, the AudioSource and Game.
        GameObject manager = Obj("Game Manager");
        Transform spawns = Obj("Spawn Points").transform;
        // Left spawns land at x -25, -42.5 and -60, and right spawns at the mirror positions. All
        // are children of the "Spawn Points" root.
        manager.Add<Team>(t => { t.leftTeamSpawnPoints = SpawnPoints(spawns, "Left", -1f); t.rightTeamSpawnPoints = SpawnPoints(spawns, "Right", 1f); });
        manager.Add<Scoreboard>();
        manager.Add<TimeScale>();
        manager.Add<AudioSource>();
        // The prefab fields come from Prefab, which caches by name in a static dictionary.
        // Building this scene again reuses the same flag, player and ball assets instead of making
        // new ones.
        manager.Add<Game>(g =>
        {
            g.floor = arena.floor; g.ceiling = arena.ceiling; g.wallLeft = arena.wallLeft; g.wallRight = arena.wallRight;
            g.suddenDeathWalls = arena.suddenDeathWalls;
            g.flagPrefab = FlagPrefab();
            g.playerPrefab = PlayerPrefab();
            // Each Clip call makes a new silent clip, one second long by default (stereo, 44100
            // Hz). Clips are not cached, unlike prefabs.
            g.goal = Clip("Goal"); g.ballExplosion = Clip("Ball Explosion"); g.countdown321 = Clip("Countdown 321");
            g.countdown0 = Clip("Countdown 0"); g.countdownGo = Clip("Countdown Go"); g.enterTeam = Clip("Enter Team");
            g.leaveTeam = Clip("Leave Team"); g.join = Clip("Join"); g.shieldRegenerate = Clip("Shield Regenerate");
            // Each ball type is cached separately, because the prefab name is "Ball " plus the
            // enum name, such as "Ball Normal".
            g.normalBall = BallPrefab(BallController.BallType.Normal); g.block = BallPrefab(BallController.BallType.Block);
            g.rugby = BallPrefab(BallController.BallType.Rugby); g.superStar = BallPrefab(BallController.BallType.SuperStar);
            g.spike = BallPrefab(BallController.BallType.Spike); g.wobble = BallPrefab(BallController.BallType.Wobble);
            g.magnet = BallPrefab(BallController.BallType.Magnet);
        });
        // Added last and only on Tilt. It gets the Stage root that every arena piece hangs under,
        // plus the poster canvas.
        if (tilt) manager.Add<TiltStage>(t => { t.stage = arena.stage.gameObject; t.worldCanvas = world; });
    }

    /// <summary>Team spawn points at the players' standing height, 17.5 apart from 25 out (Team's spacing).</summary>
    static List<Transform> SpawnPoints(Transform parent, string side, float sign)
    {
        // The player's collider has a world radius of 2.5. At y -31.25 the bottom of that circle
        // is at -33.75, which is 0.25 above the floor's top at -34.
        List<Transform> points = new List<Transform>();
        // Index 0 is nearest the centre. Each further point steps 17.5 outward, in the direction
        // set by sign.
        for (int i = 0; i < 3; i++) points.Add(Obj(side + " " + (i + 1), parent, sign * (25f + 17.5f * i), -31.25f).transform);
        return points;
    }

    /// <summary>A solid box (floor, wall, block...) with that tag, on the ground layer.</summary>
    static BoxCollider2D Solid(string name, Transform parent, string tag, float x, float y, float width, float height)
    {
        // The box is centred on (x, y), so width and height extend equally on both sides of that
        // point.
        GameObject go = Obj(name, parent, x, y);
        go.tag = tag;
        // Every Solid is on GroundLayer, so walls, ceiling, blocks and the jump pad all fall
        // within the player's whatIsGround mask (1 << GroundLayer). They are also within the
        // balls' everything-but-BallLayer mask.
        go.layer = GroundLayer;
        return go.Add<BoxCollider2D>(c => c.size = new Vector2(width, height));
    }

    /// <summary>"Stage" with the floor (top at y -34), ceiling, walls (inner faces at x ±80) and "Center Wall" (CenterWall
    /// reads the match's Game, so the tutorial has none).</summary>
    static Arena ArenaObjects(bool centerWall = true)
    {
        Transform stage = Obj("Stage").transform;
        Arena a = new Arena { stage = stage };
        // The floor spans y -46 to -34 and x -100 to 100, which reaches past the walls' outer
        // faces at ±90.
        a.floor = Solid("Floor", stage, "Floor", 0f, -40f, 200f, 12f).transform;
        // The ceiling is centred at 50 and 10 tall, so its underside is at 45.
        a.ceiling = Solid("Ceiling", stage, "Ceiling", 0f, 50f, 200f, 10f).transform;
        // The walls are centred at ±85 and 10 wide, giving inner faces at ±80. At 100 tall they
        // cover y -50 to 50, the camera's full height.
        a.wallLeft = Solid("Wall Left", stage, "Wall", -85f, 0f, 10f, 100f).transform;
        a.wallRight = Solid("Wall Right", stage, "Wall", 85f, 0f, 10f, 100f).transform;
        a.suddenDeathWalls = new List<SpriteRenderer>();
        // Each wall gets a "Sudden Death" child with a fully transparent colour and no sprite, so
        // it shows nothing until its colour is changed.
        foreach (Transform wall in new[] { a.wallLeft, a.wallRight })
            a.suddenDeathWalls.Add(Obj("Sudden Death", wall).Add<SpriteRenderer>(s => s.color = Color.clear));
        // The tutorial passes false and gets only the floor, ceiling and walls.
        if (!centerWall) return a;
        GameObject center = Obj("Center Wall", stage);
        GameObject normal = Obj("Normal", center.transform);
        // "Normal" only draws the centre line and has no collider, so it never blocks anything.
        normal.Add<SpriteRenderer>(s => s.sprite = Art("Center Line"));
        // This wall is 78 tall and centred at y 5, so it spans -34 to 44. That runs from the
        // floor's top to 1 below the ceiling's underside.
        BoxCollider2D confined = Solid("Confined", center.transform, "Wall", 0f, 5f, 1f, 78f);
        confined.gameObject.Add<SpriteRenderer>(s => s.sprite = Art("Center Wall"));
        // CenterWall receives both children: the line-only "Normal" and the solid "Confined".
        center.Add<CenterWall>(w => { w.normal = normal; w.confined = confined.gameObject; });
        return a;
    }

    /// <summary>A vertical goal at x: a "Shield" toward the centre and a "Backboard" trigger behind it.</summary>
    static Goal GoalObject(string name, float x, bool withBlocks)
    {
        // x -75 gives +1 and x 75 gives -1, so "inward" always points toward x 0.
        float inward = -Mathf.Sign(x);
        // Passing no parent makes the goal a root object, so its local x is its world x.
        GameObject go = Obj(name, null, x, 0f);
        SpriteRenderer sprite = Obj("Sprite", go.transform).Add<SpriteRenderer>(s => s.sprite = Art("Goal"));
        SpriteRenderer background = Obj("Background", go.transform).Add<SpriteRenderer>(s => s.sprite = Art("Goal Background"));
        // The shield sits 3 toward the centre. Its 1 by 16 collider is solid, not a trigger, so it
        // blocks the goal mouth from y -8 to 8.
        GameObject shieldObject = Obj("Shield", go.transform, 3f * inward, 0f);
        shieldObject.tag = "Shield";
        shieldObject.Add<SpriteRenderer>(s => s.sprite = Art("Shield"));
        shieldObject.Add<BoxCollider2D>(c => c.size = new Vector2(1f, 16f));
        SpriteRenderer gleam = Obj("Gleam", shieldObject.transform).Add<SpriteRenderer>(s => s.sprite = Art("Shield Gleam"));
        Shield shield = shieldObject.Add<Shield>(s => { s.isVertical = true; s.gleam = gleam; });
        // The backboard sits 3 away from the centre. Being 2 wide it spans 77 to 79 on the right
        // side, just short of the wall face at 80.
        GameObject backboard = Obj("Backboard", go.transform, -3f * inward, 0f);
        backboard.tag = "Backboard";
        backboard.Add<BoxCollider2D>(c => { c.size = new Vector2(2f, 16f); c.isTrigger = true; });
        // Without blocks the field stays null.
        GameObject blocks = withBlocks ? BlocksObject(go.transform, inward) : null;
        return go.Add<Goal>(g =>
        {
            g.shield = shield; g.sprite = sprite; g.background = background; g.playWithShield = true;
            // The background is half-transparent black, and playWithShield is always set for these
            // goals.
            g.backgroundColor = new Color(0f, 0f, 0f, 0.5f); g.blocks = blocks;
        });
    }

    /// <summary>Goal.blocks: children 0 and 1 each hold a Block, above and below the goal mouth.</summary>
    static GameObject BlocksObject(Transform goal, float inward)
    {
        GameObject blocks = Obj("Blocks", goal);
        // Upper is built first and Lower second, which gives the child order 0 and 1 named above.
        foreach (float y in new[] { 12f, -12f })
        {
            Transform side = Obj(y > 0f ? "Upper" : "Lower", blocks.transform).transform;
            // Each block is a 4 by 4 Solid, 8 in from the goal centre and at y ±12. For the right
            // goal that is x 67, y 10 to 14, just beyond the shield's span of -8 to 8.
            GameObject block = Solid("Block", side, "Block", 8f * inward, y, 4f, 4f).gameObject;
            GameObject sprites = Obj("Sprites", block.transform);
            SpriteRenderer inside = Obj("Inside", sprites.transform).Add<SpriteRenderer>(s => s.sprite = Art("Block"));
            // The Block gets the "Sprites" holder and its "Inside" renderer.
            block.Add<Block>(b => { b.sprites = sprites; b.insideSprite = inside; });
        }
        return blocks;
    }

    static JumpPad JumpPadObject(Transform parent, float x, float y)
    {
        // This Solid is on GroundLayer like the arena, so players can stand on it. Only its "Jump
        // Pad" tag sets it apart.
        GameObject pad = Solid("Jump Pad", parent, "Jump Pad", x, y, 8f, 1f).gameObject;
        SpriteRenderer sprite = Obj("Sprite", pad.transform).Add<SpriteRenderer>(s => s.sprite = Art("Jump Pad"));
        // JumpPad only gets the sprite child. The collider is on the pad object itself.
        return pad.Add<JumpPad>(j => j.sprite = sprite);
    }

    static GameCamera GameCameraObject()
    {
        GameObject go = Obj("Game Camera");
        // z -10 keeps the camera in front of the 2D objects, which sit at z 0.
        go.transform.localPosition = new Vector3(0f, 0f, -10f);
        // An orthographicSize of 50 is half the view height, matching the walls' 100 height and
        // the ±50 view noted for the match texts.
        go.Add<Camera>(c => c.orthographicSize = 50f);
        return go.Add<GameCamera>();
    }

    /// <summary>The match texts Game, Scoreboard and GameTimer find: "Countdown", "Join Leave" (with "Instructions"),
    /// "Choose Side", "Game Timer", "Player 1 Score" and "Player 2 Score". In world units: Game slides the join
    /// and choose-side panels out to y ±200, beyond the camera's view (±50).</summary>
    static GameObject MatchCanvas()
    {
        GameObject canvas = Ui("Canvas");
        canvas.Add<Canvas>(k => k.renderMode = RenderMode.WorldSpace);
        Transform c = canvas.transform;
        // Starts with empty text, filled in later by whatever finds "Countdown".
        Layers("Countdown", c, "", 0f, 10f);
        Text join = Label("Join Leave", c, "JOIN TO PLAY - EXIT TO LEAVE", 0f, 28f);
        // RotateBy swings one way from the start, so a prompt tilted by half the swing rocks evenly about level.
        Text instructions = Label("Instructions", join.transform, "READY UP TO START", 0f, -5f);
        instructions.transform.localRotation = Quaternion.Euler(0f, 0f, -3.6f);
        instructions.gameObject.Add<RotateBackAndForth>(r => r.rotateDelta = 0.02f);
        // Game.Restart tweens it back to x -5; MoveLeftRight then rocks it between -5 and 5.
        Label("Choose Side", c, "< CHOOSE A SIDE >", -5f, -15f).gameObject.Add<MoveLeftRight>(m => m.moveDistance = 10f);
        // The timer sits on the same y 42 row as the two scores at x ±20.
        GameObject timer = Ui("Game Timer", c, 0f, 42f);
        timer.Add<GameTimer>(t =>
        {
            // The timer, "OVERTIME" and "LAST CHANCE" all sit at the timer's origin and overlap,
            // so which one shows depends on which is active.
            t.timer = Layers("Timer", timer.transform).gameObject;
            t.overtime = Label("Overtime", timer.transform, "OVERTIME").gameObject;
            t.lastChance = Label("Last Chance", timer.transform, "LAST CHANCE").gameObject;
        });
        Layers("Player 1 Score", c, "0", -20f, 42f);
        Layers("Player 2 Score", c, "0", 20f, 42f);
        return canvas;
    }

    /// <summary>The world-space canvas that tilts with the stage, with "Posters" and its "Change Color" poster.</summary>
    static GameObject PostersCanvas()
    {
        GameObject world = Ui("World Canvas");
        world.Add<Canvas>(c => c.renderMode = RenderMode.WorldSpace);
        // The CanvasGroup gives one alpha for the whole poster subtree, including both posters.
        GameObject posters = Ui("Posters", world.transform, 0f, 20f);
        posters.Add<CanvasGroup>();
        Label("Text", Ui("Change Color", posters.transform, -40f, 0f).transform, "COLOR LEFT / COLOR RIGHT");
        Image controls = Picture("Controls", posters.transform, 40f, 0f);
        controls.sprite = Art("Controls 1");
        // Ping-pongs between two frames. The first frame reuses the "Controls 1" sprite already
        // set on the image.
        controls.gameObject.Add<ImageAnimator>(a =>
        {
            a.animationType = ImageAnimator.AnimationType.PingPong;
            a.frames = new List<ImageAnimator.Frame> { new ImageAnimator.Frame { image = controls.sprite }, new ImageAnimator.Frame { image = Art("Controls 2") } };
        });
        posters.Add<PosterAnimator>();
        return world;
    }

    /// <summary>A menu row (Row), as the Selectable that Vertical chains.</summary>
    static Selectable PauseRow(string name, Transform parent, string label, float y, string action, bool isScene = false)
    {
        // Returns the Button on the row that Row builds, typed as a Selectable so Vertical can
        // chain it.
        return Row(name, parent, label, y, action, isScene).GetComponent<Button>();
    }

    /// <summary>"Pause Canvas": the pause menu (RESUME over the setup or in-progress options), the controls screen,
    /// the win screen and the scene's "Transition Fade" on top. The tutorial's leaves for the main menu, and its win
    /// options are the tutorial-complete menu (PauseMenu.OpenTutorialCompleted) with its tutorialHeader.</summary>
    static PauseMenu PauseCanvas(bool tutorial = false)
    {
        // Only the label changes with tutorial. Both rows still run the "Main Menu" scene action.
        string leave = tutorial ? "MAIN MENU" : "STAGE SELECT";
        GameObject go = Ui("Pause Canvas");
        // The canvas keeps its default render mode, unlike the world-space match canvases.
        go.Add<Canvas>();
        // The component is added first, and its fields are then filled one by one as each child is
        // built.
        PauseMenu pause = go.Add<PauseMenu>();
        Transform t = go.transform;
        pause.background = Picture("Background", t).gameObject;
        pause.pauseMenuBackground = Ui("Pause Menu Background", t);
        Transform panels = pause.pauseMenuBackground.transform;
        // The two panels sit at x ±300, and the title bar sits above them at y 280.
        Image rightPanel = Picture("Right Panel", panels, 300f, 0f), leftPanel = Picture("Left Panel", panels, -300f, 0f);
        Image titleBar = Picture("Title Bar", panels, 0f, 280f);
        pause.pauseHeader = Label("Pause Header", titleBar.transform, "PAUSED", 0f, 20f).gameObject;
        pause.stageAndMode = Layers("Stage And Mode", titleBar.transform, "", 0f, -30f).gameObject;

        // The option column sits at x -300, over the left panel.
        pause.menuOptions = Ui("Menu Options", t, -300f, 0f);
        Transform menu = pause.menuOptions.transform;
        // RESUME sits directly under "Menu Options" at y 100, above both option sets. The setup
        // rows and the in-progress rows take the same y 50, 0 and -50 spots and overlap.
        Selectable resume = PauseRow("Resume Option", menu, "RESUME", 100f, "RESUME");
        pause.resumeOption = resume.gameObject;
        pause.setupOptions = Ui("Setup Options", menu);
        pause.inProgressOptions = Ui("In Progress Options", menu);
        Transform setup = pause.setupOptions.transform, play = pause.inProgressOptions.transform;
        // One chain: moving past the hidden set skips to the shown one.
        Vertical(new[] { resume,
            PauseRow("Controls Option", setup, "CONTROLS", 50f, "CONTROLS"), PauseRow("Drop Players Option", setup, "DROP PLAYERS", 0f, "DROP PLAYERS"),
            PauseRow("Stage Select Option", setup, leave, -50f, "Main Menu", true),
            PauseRow("Restart Option", play, "RESTART", 50f, "RESTART"), PauseRow("Controls Option", play, "CONTROLS", 0f, "CONTROLS"),
            PauseRow("Stage Select Option", play, leave, -50f, "Main Menu", true) });

        pause.controlsOptions = Ui("Controls Options", t);
        Transform controls = pause.controlsOptions.transform;
        pause.controlsBackground = Picture("Controls Background", controls).gameObject;
        pause.controlsHeader = Label("Controls Header", controls, "CONTROLS", 0f, 300f).gameObject;
        pause.kickImage = Picture("Kick", controls, 200f, 100f); pause.superKickImage = Picture("Super Kick", controls, 300f, 100f);
        pause.tetherImage = Picture("Tether", controls, -200f, 100f); pause.superTetherImage = Picture("Super Tether", controls, -300f, 100f);
        pause.chargeImage = Picture("Charge", controls, 0f, 100f);
        pause.leftArrowImage = Picture("Left Arrow", controls, -250f, 100f); pause.rightArrowImage = Picture("Right Arrow", controls, 250f, 100f);
        // The controls screen has its own two-row chain, separate from the main column.
        Selectable controlsResume = PauseRow("Controls Resume Option", controls, "RESUME", -150f, "RESUME");
        Selectable controlsBack = PauseRow("Controls Back Option", controls, "BACK", -200f, "BACK");
        Vertical(new[] { controlsResume, controlsBack });
        pause.controlsResumeOption = controlsResume.gameObject;
        pause.controlsBackOption = controlsBack.gameObject;

        // The out arguments write straight into the pause fields. tutorialHeader is only set on
        // the tutorial branch. WinOptions is given the PauseMenu so WinScreen can refer back to
        // it.
        pause.winOptions = tutorial ? TutorialComplete(t, out pause.completeOptions, out pause.tutorialHeader) : WinOptions(t, pause, out pause.completeOptions);
        // This is created after the other children, so it is last in hierarchy order and draws
        // over everything else on this canvas.
        pause.transitionFadeImage = TransitionFade(t);
        pause.pauseSound = Clip("Pause");
        pause.fanfare = Clip("Fanfare");
        // Wraps an object in an AnimationInfo with only its gameObject set.
        PauseMenuAnimation.AnimationInfo Info(GameObject o) { return new PauseMenuAnimation.AnimationInfo { gameObject = o }; }
        go.Add<PauseMenuAnimation>(a =>
        {
            // The title bar animates from the top, the right panel from the bottom, and the left
            // panel, option column and controls screen from the left.
            a.top = new List<PauseMenuAnimation.AnimationInfo> { Info(titleBar.gameObject) };
            a.bottom = new List<PauseMenuAnimation.AnimationInfo> { Info(rightPanel.gameObject) };
            a.left = new List<PauseMenuAnimation.AnimationInfo> { Info(leftPanel.gameObject), Info(pause.menuOptions), Info(pause.controlsOptions) };
        });
        // This AudioSource is added last, after pauseSound and fanfare have been assigned.
        go.Add<AudioSource>();
        return pause;
    }

    /// <summary>The tutorial-complete menu: its header and RESTART over the way back to the main menu (REMATCH needs a Game).</summary>
    static GameObject TutorialComplete(Transform parent, out GameObject completeOptions, out GameObject header)
    {
        GameObject win = Ui("Win Options", parent);
        // The header goes at y 300. The options go at -100, so RESTART ends up at -100 and MAIN
        // MENU at -150.
        header = Label("Tutorial Header", win.transform, "TUTORIAL COMPLETE!", 0f, 300f).gameObject;
        completeOptions = Ui("Complete Options", win.transform, 0f, -100f);
        Vertical(new[] { PauseRow("Restart Option", completeOptions.transform, "RESTART", 0f, "RESTART"),
            PauseRow("Main Menu Option", completeOptions.transform, "MAIN MENU", -50f, "Main Menu", true) });
        // Returns the menu's root, which becomes pause.winOptions.
        return win;
    }

    /// <summary>The win screen (WinScreen): the two flags with name, score and crown, the time, each side's stats
    /// panel and the complete options (REMATCH first).</summary>
    static GameObject WinOptions(Transform parent, PauseMenu pause, out GameObject completeOptions)
    {
        GameObject win = Ui("Win Options", parent);
        Transform w = win.transform;
        // One object serves as both the out value (pause.completeOptions) and WinScreen's
        // completeOptions, so both point to the same rows.
        GameObject complete = completeOptions = Ui("Complete Options", w, 0f, -400f);
        // REMATCH, RESTART and STAGE SELECT sit at y -400, -450 and -500, chained top to bottom.
        Vertical(new[] { PauseRow("Rematch Option", complete.transform, "REMATCH", 0f, "REMATCH"),
            PauseRow("Restart Option", complete.transform, "RESTART", -50f, "RESTART"),
            PauseRow("Stage Select Option", complete.transform, "STAGE SELECT", -100f, "Main Menu", true) });
        // Each flag has its name at y 40, its score at -20 and its crown at 120. "Pole" and
        // "Color" are built but not kept; WinScreen only receives the flag root.
        GameObject Flag(string name, float x, out Text teamName, out Text score, out Image crown)
        {
            GameObject flag = Ui(name, w, x, 0f);
            Picture("Pole", flag.transform);
            Picture("Color", flag.transform);
            teamName = Label("Name", flag.transform, "", 0f, 40f);
            score = Label("Score", flag.transform, "0", 0f, -20f);
            crown = Picture("Crown", flag.transform, 0f, 120f);
            return flag;
        }
        win.Add<WinScreen>(s =>
        {
            s.leftFlag = Flag("Left Flag", -300f, out s.leftTeamName, out s.leftTeamMenuScore, out s.leftCrown);
            s.rightFlag = Flag("Right Flag", 300f, out s.rightTeamName, out s.rightTeamMenuScore, out s.rightCrown);
            // The centre score label starts as "-".
            s.score = Label("Score", w, "-").gameObject;
            s.timeExpired = Layers("Time Expired", w, "", 0f, -150f).gameObject;
            // The stats panels sit at x ±400, and StatsPanel places them at y -100.
            s.leftTeamStats = StatsPanel("Left Stats", w, Game.Side.Left, -400f);
            s.rightTeamStats = StatsPanel("Right Stats", w, Game.Side.Right, 400f);
            s.completeOptions = complete;
            s.pauseMenu = pause;
        });
        return win;
    }

    /// <summary>A side's stats panel: one, two and three player layouts of cards.</summary>
    static StatsDisplay StatsPanel(string name, Transform parent, Game.Side side, float x)
    {
        GameObject go = Ui(name, parent, x, -100f);
        // Cards are spaced 180 apart around the layout's centre. Three cards land at -180, 0 and
        // 180, two at -90 and 90, and one at 0.
        StatsGroup Group(string layout, int count)
        {
            GameObject g = Ui(layout, go.transform);
            PlayerStatsDisplay[] cards = new PlayerStatsDisplay[count];
            for (int i = 0; i < count; i++) cards[i] = StatsCard("Card " + (i + 1), g.transform, (i - (count - 1) / 2f) * 180f);
            return g.Add<StatsGroup>(s => s.statsGroup = cards);
        }
        // All three layouts are built and overlap at the same origin.
        return go.Add<StatsDisplay>(s => { s.side = side; s.onePlayer = Group("One Player", 1); s.twoPlayer = Group("Two Players", 2); s.threePlayer = Group("Three Players", 3); });
    }

    static PlayerStatsDisplay StatsCard(string name, Transform parent, float x)
    {
        GameObject go = Ui(name, parent, x, 0f);
        return go.Add<PlayerStatsDisplay>(p =>
        {
            p.outer = Picture("Outer", go.transform);
            p.playerName = Label("Player Name", go.transform, "", 0f, 120f);
            p.mainStats = Layers("Main Stats", go.transform, "", 0f, 60f);
            p.extraStats = Layers("Extra Stats", go.transform, "", 0f, -60f);
            // "READY" and "HOLD READY UP" share the y -160 spot.
            p.ready = Label("Ready", go.transform, "READY", 0f, -160f).gameObject;
            p.notReady = Label("Not Ready", go.transform, "HOLD READY UP", 0f, -160f).gameObject;
        });
    }

    /// <summary>A particle effect (ParticleSortLayer needs a renderer); one with a life removes itself after it, as a
    /// system whose stop action destroys it.</summary>
    static GameObject EffectPrefab(string name, float life = 0f)
    {
        // Prefab caches by name, so a second call with the same name gets the first build,
        // whatever life that call passes.
        return Prefab(name, () =>
        {
            GameObject go = Obj(name);
            go.Add<ParticleSystem>();
            go.Add<Renderer>();
            go.Add<ParticleSortLayer>();
            // Without a positive life there is no HitEffect, so "Grinding" stays until something
            // else removes it.
            if (life > 0f) go.Add<HitEffect>(h => h.duration = life);
            return go;
        });
    }

    /// <summary>The flag overlays (FlagAnimation): each has a left banner (child 0), a right banner (child 1) whose
    /// child 1 is the tinted Image (goal banners: child 2 the score), and a badge (child 2: Image shadow, Text).</summary>
    static GameObject FlagPrefab()
    {
        return Prefab("Flag", () =>
        {
            GameObject go = Ui("Flag");
            go.Add<Canvas>(c => c.renderMode = RenderMode.ScreenSpaceCamera);
            Transform t = go.transform;
            // Each banner's children are Label (0), Color (1) and, when scores is true, Score (2).
            // The badge becomes the overlay's third child only when badge is not null.
            GameObject Overlay(string name, string left, string right, string badge, bool scores = false)
            {
                GameObject o = Ui(name, t);
                // Left is built before Right, so the banners take child indexes 0 and 1.
                foreach (var (side, x, label) in new[] { ("Left", -200f, left), ("Right", 200f, right) })
                {
                    GameObject banner = Ui(side, o.transform, x, 0f);
                    Label("Label", banner.transform, label);
                    Picture("Color", banner.transform);
                    if (scores) Label("Score", banner.transform, "0");
                }
                if (badge != null)
                {
                    GameObject b = Ui("Badge", o.transform);
                    Picture("Shadow", b.transform);
                    // Only the badge text gets font size 60. The banner labels keep the default
                    // size.
                    Label("Text", b.transform, badge).fontSize = 60;
                }
                return o;
            }
            go.Add<FlagAnimation>(f =>
            {
                f.countdown = Overlay("Countdown Flag", "", "", "");
                f.goal = Overlay("Goal Flag", "", "", "GOAL!", true);
                f.game = Overlay("Game Flag", "", "", "GAME!");
                // "Match Point Flag" and "Rematch Flag" have no badge, so each has only its two
                // banners.
                f.matchPoint = Overlay("Match Point Flag", "MATCH", "POINT", null);
                f.rematch = Overlay("Rematch Flag", "RE", "MATCH", null);
                f.overtime = Overlay("Overtime Flag", "", "", "OVERTIME");
                f.lastChance = Overlay("Last Chance Flag", "", "", "LAST CHANCE");
                f.tutorialStep = Overlay("Tutorial Step Flag", "", "", "");
                f.fade = Picture("Fade", t).gameObject;
                // The fade image is black at alpha 0, so it starts invisible.
                f.fade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            });
            return go;
        });
    }

    /// <summary>A ball of that type (BallController, BallStats), tag "Game Ball" on BallLayer.</summary>
    static GameObject BallPrefab(BallController.BallType type)
    {
        return Prefab("Ball " + type, () =>
        {
            // Every type's object is named "Ball", whatever its prefab name.
            GameObject go = Obj("Ball");
            go.tag = "Game Ball";
            go.layer = BallLayer;
            // A super tether's pull (3700/4 or 3700/3.5 impulse) must stay under the ball's 300 speed cap to differ.
            Rigidbody2D body = go.Add<Rigidbody2D>(b => b.mass = 10f);
            // The ball has no scale, so its radius is 2.5 in world units, the same as the player
            // collider's world radius.
            go.Add<CircleCollider2D>(c => c.radius = 2.5f);
            // The trail is 2 wide at the ball (its diameter is 5), tapers to 0, and lasts 0.3
            // seconds.
            go.Add<TrailRenderer>(r => { r.time = 0.3f; r.startWidth = 2f; r.endWidth = 0f; });
            go.Add<AudioSource>();
            SpriteRenderer Layer(string name, string art) { return Obj(name, go.transform).Add<SpriteRenderer>(s => s.sprite = Art(art)); }
            go.Add<BallController>(b =>
            {
                b.body = body;
                // The sprite names follow the type, such as "Ball Normal" and "Ball Normal
                // Inside". The shadow sprite is shared by all types.
                b.sprite = Layer("Sprite", "Ball " + type);
                b.insideSprite = Layer("Inside", "Ball " + type + " Inside");
                b.shadowSprite = Layer("Shadow", "Ball Shadow");
                b.heldColor = new Color(0.5f, 0.5f, 0.5f);
                // The name "Hit Effect" is the same for every type, so the first ball built
                // creates it and all others share it.
                b.hitEffect = Prefab("Hit Effect", () => { GameObject e = Obj("Hit Effect"); e.Add<SpriteRenderer>(s => s.sprite = Art("Hit Effect")); e.Add<HitEffect>(); return e; });
                b.sparkEffect = EffectPrefab("Shield Spark", 1f);
                b.touch = Clip("Ball Touch"); b.bounce = Clip("Ball Bounce"); b.shield = Clip("Ball Shield"); b.hit = Clip("Ball Hit"); b.jumpPadHit = Clip("Ball Jump Pad");
            });
            // This mask covers every layer except BallLayer (10).
            go.Add<BallStats>(s => s.whatIsNotBall = ~(1 << BallLayer));
            return go;
        });
    }

    /// <summary>
    /// Local offsets below are divided by this so they come out in world units. For example, -3 /
    /// 1.5 = -2 locally, which is -3 in the world.
    /// </summary>
    const float NormalScale = 1.5f;

    /// <summary>The player: child 0 "Body" (the visual root Game scales in on join), a "Ground Check" below the feet,
    /// the kick ring ("Poof"), "Ready Up", "Player Number", the tether lines, trail and commentary bubbles.</summary>
    static GameObject PlayerPrefab()
    {
        return Prefab("Player", () =>
        {
            GameObject go = Obj("Player");
            go.tag = "Player";
            go.layer = PlayerLayer;
            // A Normal player is drawn at 1.5 (SetSize: Small 1.2, Large 1.9); offsets and radius are given in world units.
            go.transform.localScale = Vector3.one * NormalScale;
            // At mass 1 the ground run impulse (130 a step) would pass the 115 speed cap and be undone every step.
            go.Add<Rigidbody2D>(b => b.mass = 10f);
            // 2.5 / 1.5 locally gives a world radius of 2.5 once scaled.
            go.Add<CircleCollider2D>(c => c.radius = 2.5f / NormalScale);
            go.Add<AudioSource>();
            Transform t = go.transform;
            PlayerController p = go.Add<PlayerController>();
            go.Add<PlayerStats>();
            // "Body" is the first child created under the player, which makes it child 0. Adding
            // any child before it would change that index.
            Transform body = Obj("Body", t).transform;
            p.sprite = Obj("Sprite", body).Add<SpriteRenderer>(s => s.sprite = Art("Player"));
            p.outlineSprite = Obj("Outline", body).Add<SpriteRenderer>(s => s.sprite = Art("Player Outline"));
            // Within checkRadius (2) of the floor top when standing at a spawn point (y -31.25).
            p.groundCheck = Obj("Ground Check", t, 0f, -3f / NormalScale).transform;
            // Every Solid is on GroundLayer, so this mask makes all of them count as ground.
            p.whatIsGround = 1 << GroundLayer;
            p.whatIsPlayer = 1 << PlayerLayer;
            p.energyBar = Obj("Energy Bar", t, 0f, -4f / NormalScale);
            // The bar sits 4 world units below the centre and starts at alpha 0.
            p.energyBar.Add<SpriteRenderer>(s => { s.sprite = Art("Energy Bar"); s.color = new Color(1f, 1f, 1f, 0f); });
            GameObject poof = Obj("Poof", t);
            poof.Add<SpriteRenderer>(s => s.sprite = Art("Poof"));
            GameObject inside = Obj("Inside Circle", poof.transform);
            inside.Add<SpriteRenderer>(s => { s.sprite = Art("Poof Inside"); s.color = new Color(1f, 1f, 1f, 0.25f); });
            p.poof = poof.Add<Poof>(f => { f.insideCircle = inside; f.originalScale = Vector2.one; });
            // The ready prompt sits 5 world units above the player's centre.
            GameObject readyUp = Obj("Ready Up", t, 0f, 5f / NormalScale);
            // Only the front button image gets a sprite. The background image is left without one.
            Image button = Picture("Button Y", readyUp.transform), buttonBack = Picture("Button Y Background", readyUp.transform);
            button.sprite = Art("Button Y");
            GameObject ready = Ui("Ready", readyUp.transform);
            Picture("Check", ready.transform);
            Label("Text", ready.transform, "READY");
            p.readyUp = readyUp.Add<ReadyUp>(r => { r.buttonYImage = button; r.buttonYBackground = buttonBack; r.ready = ready; r.colorReady = Color.white; r.punched = Art("Button Y Punched"); r.playerController = p; });
            p.playerNumber = Layers("Player Number", t, "", 0f, 0f).gameObject;
            // This is the AudioSource added to the player root earlier, not a new one.
            p.audioSource = go.GetComponent<AudioSource>();
            // The tether sound plays on its own child source with a looping 2-second clip, so it
            // can loop while the main source plays other clips.
            p.audioSourceTether = Obj("Tether Audio", t).Add<AudioSource>(a => { a.clip = Clip("Tether", 2f); a.loop = true; });
            p.firstJump = Clip("First Jump"); p.secondJump = Clip("Second Jump"); p.ballKick = Clip("Ball Kick"); p.superKick = Clip("Super Kick");
            p.counterKick = Clip("Counter Kick"); p.superAttract = Clip("Super Attract"); p.fall = Clip("Fall"); p.hit = Clip("Hit");
            p.hitPlayer = Clip("Hit Player"); p.whiff = Clip("Whiff"); p.ready = Clip("Ready"); p.unready = Clip("Unready");
            p.jumpPadHit = Clip("Jump Pad Hit"); p.ballClash = Clip("Ball Clash");
            p.fastFallTrail = Obj("Fast Fall Trail", t).Add<TrailRenderer>(r => { r.time = 0.2f; r.startWidth = 2f; r.endWidth = 0f; });
            LineRenderer Tether(string name) { return Obj(name, t).Add<LineRenderer>(l => { l.startWidth = 1f; l.endWidth = 0.5f; }); }
            // The three tether lines share a width of 1 at the start and 0.5 at the end.
            p.lineRenderer1 = Tether("Tether 1"); p.lineRenderer2 = Tether("Tether 2"); p.lineRenderer3 = Tether("Tether 3");
            p.ring = Prefab("Ring", () => { GameObject r = Obj("Ring"); r.Add<SpriteRenderer>(s => s.sprite = Art("Ring")); return r; });
            // "Kick Spark" and "Clash Spark" remove themselves after 1 second.
            p.sparkEffect = EffectPrefab("Kick Spark", 1f);
            p.clashEffect = EffectPrefab("Clash Spark", 1f);
            p.grindingEffect = EffectPrefab("Grinding");
            // The commentary root sits 7 world units above the centre.
            p.commentary = Obj("Commentary", t, 0f, 7f / NormalScale);
            // Each bubble is a UI object with a "Bubble" image and an empty "Text" label.
            GameObject Bubble(string name)
            {
                GameObject b = Ui(name, p.commentary.transform);
                Picture("Bubble", b.transform);
                Label("Text", b.transform);
                return b;
            }
            // The three bubble sizes are siblings under "Commentary".
            p.commentaryShort = Bubble("Short"); p.commentaryMedium = Bubble("Medium"); p.commentaryLong = Bubble("Long");
            return go;
        });
    }
}

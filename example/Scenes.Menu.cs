// The "Loader" scene (the managers that outlive scenes) and the "Main Menu" scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using R = RulesManager;

public static partial class Scenes
{
    /// <summary>
    /// Builds the Loader scene's objects: menu sounds, default settings, the rule lists and
    /// presets, the scene transition, a layered music player, challenge stats, a hidden debug
    /// canvas and the scrolling background.
    /// </summary>
    static void LoaderScene()
    {
        Obj("Menu Manager").Add<AudioSource>().gameObject.Add<Menu>(m =>
        {
            // The second argument of Clip is a length in seconds, the same value Layered passes on
            // as its seconds parameter.
            m.switchMenuOption = Clip("Switch", 0.2f);
            m.defaultConfirmMenuOption = Clip("Confirm", 0.3f);
            m.intro = Clip("Intro", 1.5f);
            m.back = Clip("Back", 0.3f);
            m.selectionColor = Color.white;
        });
        // Both volumes start at 8 on the 0 to 10 scale that the settings panel offers.
        Obj("Settings Manager").Add<OptionsManager>(o => { o.musicVolume = 8; o.sfxVolume = 8; o.vibration = true; o.screenShake = true; o.fullscreen = true; });
        // RuleLists fills every rule list and the presets that the menu panels later read through
        // R.instance.
        Obj("Rules Manager").Add<RulesManager>(RuleLists);
        Obj("Scene Transition").Add<SceneTransition>();

        GameObject music = Obj("Music Player");
        // Creates as many AudioSources as Layered makes layers, one list shared with the
        // MusicPlayer.
        List<AudioSource> sources = Enumerable.Range(0, 3).Select(i => music.Add<AudioSource>()).ToList();
        music.Add<MusicPlayer>(p =>
        {
            p.audioSources = sources;
            // Menu layers run 64 seconds, match intros 8 and match loops 32; every layer of a
            // track has the same length.
            p.mainMenuTracks = Layered("Menu", 64f);
            p.inGame1FirstTime = Layered("Match 1 Intro", 8f);
            p.inGame1Loop = Layered("Match 1 Loop", 32f);
            p.inGame2FirstTime = Layered("Match 2 Intro", 8f);
            p.inGame2Loop = Layered("Match 2 Loop", 32f);
            p.endGameFanfare = Clip("Fanfare", 4f);
            p.statsMusicFirstTime = Clip("Stats Intro", 4f);
            p.statsMusicLoop = Clip("Stats Loop", 16f);
        });
        Obj("Challenge Stats Manager").Add<ChallengeStatsManager>();

        GameObject debug = Obj("Debug Settings");
        // The debug canvas's buttons are built and linked while it is active. It is hidden
        // afterwards, and DebugSettings keeps the reference.
        GameObject canvas = Ui("Debug Canvas", debug.transform);
        canvas.Add<Canvas>();
        Button clear = Labelled("Clear Debug Log", canvas.transform, 0f, 40f).Add<Button>();
        Button add = Labelled("Add Player", canvas.transform, 0f, 0f).Add<Button>();
        Toggle demo = Labelled("Joy-Con Demo", canvas.transform, 0f, -40f).Add<Toggle>();
        // Navigation order follows the layout from top to bottom, at y 40, 0 and -40.
        Vertical(new Selectable[] { clear, add, demo });
        canvas.SetActive(false);
        DebugSettings settings = debug.Add<DebugSettings>(d =>
        {
            d.version = "v0.9.0";
            d.showQuit = true;
            d.debugCanvas = canvas;
            d.clearDebugLog = clear;
            d.addPlayer = add;
            d.androidJoyConDemo = demo;
        });
        // Listeners are added only after DebugSettings exists, since they call its methods; the
        // Joy-Con toggle gets no listener here.
        clear.onClick.AddListener(settings.ClearDebugLog);
        add.onClick.AddListener(settings.AddPlayer);

        // Its children are moved as RectTransforms, and the CanvasScaler sets the scroll speed's scale.
        GameObject background = Ui("Background Animator");
        background.Add<Canvas>();
        background.Add<CanvasScaler>(s => s.referenceResolution = new Vector2(1920, 1080));
        // The image is built once as a prefab from the "background stripe" sprite and handed to
        // BackgroundAnimator.
        background.Add<BackgroundAnimator>(b => b.image = Prefab("Background Image", () =>
        {
            Image image = Picture("Background Image", null);
            image.sprite = Art("background stripe");
            return image.gameObject;
        }));
    }

    static List<AudioClip> Layered(string name, float seconds)
    {
        // Makes three clips of equal length named by layer: Layered("Menu", 64) gives "Menu Bed",
        // "Menu Drums" and "Menu Lead", 64 seconds each.
        return new[] { "Bed", "Drums", "Lead" }.Select(layer => Clip(name + " " + layer, seconds)).ToList();
    }

    /// <summary>A UI object with its caption in a child Text.</summary>
    static GameObject Labelled(string name, Transform parent, float x, float y, string text = null)
    {
        GameObject go = Ui(name, parent, x, y);
        // Without a caption the name is shown in capitals, so "Add Player" shows "ADD PLAYER".
        Label("Text", go.transform, text ?? name.ToUpper());
        return go;
    }

    static List<R.RuleInt> Ints(params (string name, int value)[] rules)
    {
        // List order is the order in which a rule's options appear, since RulesPanel lists them by
        // name in this order.
        return rules.Select(r => new R.RuleInt { name = r.name, value = r.value }).ToList();
    }

    static List<R.RuleFloat> Floats(params (string name, float value)[] rules)
    {
        return rules.Select(r => new R.RuleFloat { name = r.name, value = r.value }).ToList();
    }

    static List<R.RuleBool> OnOff()
    {
        // OFF comes first with its value left false, and ON second with value true.
        return new List<R.RuleBool> { new R.RuleBool { name = "OFF" }, new R.RuleBool { name = "ON", value = true } };
    }

    // Values as Game.cs casts them (Game.Gravity, PlayerController.Size/Ability/Speed, BallController.BallType are
    // 0-based enums), -1 for no time and no shields, 0 for no goal limit; the standard values sit where
    // Rules.GetDifferencesToStandard's thresholds tell the others apart (shields 6, ball size under 1.35, time 1).
    static void RuleLists(R r)
    {
        r.winScore = Ints(("NONE", 0), ("1", 1), ("3", 3), ("5", 5), ("7", 7), ("10", 10));
        // Game time values are seconds, so "2:00" is 120.
        r.gameTime = Floats(("NONE", -1f), ("0:30", 30f), ("1:00", 60f), ("2:00", 120f), ("3:00", 180f), ("5:00", 300f));
        r.gravity = Ints(("LOW", 0), ("NORMAL", 1), ("HIGH", 2));
        r.shields = Floats(("OFF", -1f), ("SHORT", 3f), ("NORMAL", 6f), ("LONG", 10f));
        r.confined = OnOff();
        r.playerSize = Ints(("SMALL", 0), ("NORMAL", 1), ("LARGE", 2));
        r.ballSize = Floats(("SMALL", 0.75f), ("NORMAL", 1f), ("LARGE", 1.5f));
        // Kick and tether use the same three steps, from fully on to off.
        r.kick = Ints(("ON", 0), ("NO SUPER", 1), ("OFF", 2));
        r.tether = Ints(("ON", 0), ("NO SUPER", 1), ("OFF", 2));
        r.winBy2 = OnOff();
        r.ballSpeed = Ints(("SLOW", 0), ("NORMAL", 1), ("FAST", 2));
        r.playerSpeed = Ints(("SLOW", 0), ("NORMAL", 1), ("FAST", 2));
        r.ballType = Ints(("NORMAL", 0), ("BLOCK", 1), ("RUGBY", 2), ("STAR", 3), ("SPIKE", 4), ("WOBBLE", 5), ("MAGNET", 6));
        r.timeSpeed = Floats(("SLOW", 0.75f), ("NORMAL", 1f), ("FAST", 1.25f));
        r.ballCount = Ints(("1", 1), ("2", 2), ("3", 3));
        // Camera angles are degrees in quarter turns.
        r.cameraAngle = Floats(("0°", 0f), ("90°", 90f), ("180°", 180f), ("270°", 270f));
        r.anonMode = OnOff();

        // Presets name options by their display name, not their value: winScore "5" picks the
        // winScore entry named "5". Every name must match one in the lists above.
        R.Preset standard = new R.Preset
        {
            name = "Standard", winScore = "5", gameTime = "NONE", gravity = "NORMAL", shields = "NORMAL", confined = "OFF",
            playerSize = "NORMAL", ballSize = "NORMAL", kick = "ON", tether = "ON", winBy2 = "OFF", ballSpeed = "NORMAL",
            playerSpeed = "NORMAL", ballType = "NORMAL", timeSpeed = "NORMAL", ballCount = "1", cameraAngle = "0°", anonMode = "OFF"
        };
        R.Preset Variant(string name, System.Action<R.Preset> change)
        {
            // A JSON round trip gives a separate copy, so a variant's changes never touch
            // standard, and fields it does not change keep the standard choice. Classic, for
            // instance, differs only in win score, win by 2, shields, kick and tether.
            R.Preset preset = JsonUtility.FromJson<R.Preset>(JsonUtility.ToJson(standard));
            preset.name = name;
            change(preset);
            return preset;
        }
        // Single words: the mode option's "<Preset> Mode" is split on ' '.
        r.presets = new List<R.Preset>
        {
            standard,
            Variant("Classic", p => { p.winScore = "7"; p.winBy2 = "ON"; p.shields = "OFF"; p.kick = "NO SUPER"; p.tether = "NO SUPER"; }),
            Variant("Chaos", p => { p.ballCount = "3"; p.ballSpeed = "FAST"; p.playerSpeed = "FAST"; p.gravity = "LOW"; p.timeSpeed = "FAST"; p.shields = "SHORT"; }),
            Variant("Blitz", p => { p.winScore = "NONE"; p.gameTime = "1:00"; p.playerSize = "SMALL"; p.ballSize = "LARGE"; p.confined = "ON"; }),
        };
    }

    static void MainMenuScene()
    {
        GameObject camera = Obj("Main Camera");
        // Tagged "MainCamera", the tag Unity's Camera.main looks up.
        camera.tag = "MainCamera";
        camera.Add<Camera>();
        Transform canvas = Ui("Canvas").transform;
        canvas.gameObject.Add<Canvas>();
        // The canvas scales from a 1920x1080 reference, the same screen size OnScreen checks
        // against.
        canvas.gameObject.Add<CanvasScaler>(s => s.referenceResolution = new Vector2(1920, 1080));
        Ui("Rotation", canvas);

        GameObject art = Ui("Background Art", canvas);
        // The two halves sit 480 left and right of centre, each with its own "Art" child, and
        // become the animation's left and right.
        GameObject lower = Picture("Lower", art.transform, -480f).gameObject, upper = Picture("Upper", art.transform, 480f).gameObject;
        Picture("Art", lower.transform);
        Picture("Art", upper.transform);
        BackgroundArtAnimation artAnimation = art.Add<BackgroundArtAnimation>(b => { b.left = lower; b.right = upper; });

        // All panels are built under one canvas. Stage select, settings and rules start at x
        // -2000, outside the range OnScreen counts as visible.
        MainMenuPanel(canvas, artAnimation);
        StageSelectPanel(canvas);
        SettingsPanel(canvas);
        RulesPanel(canvas);
        Ui("Options Popup", canvas);
        Label("Version", canvas, "", 850f, -500f);
        // The stripe waits at x 2900, off screen to the right.
        Ui("Transition Stripe", canvas, 2900f);
        TransitionFade(canvas);
        EventSystemObject();
    }

    static void MainMenuPanel(Transform canvas, BackgroundArtAnimation art)
    {
        GameObject menu = Ui("Main Menu", canvas);
        GameObject logo = Ui("Logo", menu.transform, 0f, 250f);
        // The two logo words sit 150 either side of centre and are given to LogoAnimation as match
        // and point.
        GameObject first = Picture("First Word", logo.transform, -150f).gameObject, second = Picture("Second Word", logo.transform, 150f).gameObject;
        LogoAnimation intro = logo.Add<LogoAnimation>(l => { l.match = first; l.point = second; });

        // Children in the order MainMenu reads them (0 play, 1 tutorial, 3 quit); on screen and in navigation the
        // challenge and the party lobby come after "play a match".
        GameObject options = Ui("Main Menu Options", menu.transform, 0f, -100f);
        // Creation order fixes the child indices: play 0, tutorial 1, settings 2, quit 3,
        // challenge 4, party 5. The y values set the screen order, 60 apart from 0 down to -300.
        GameObject play = Row("Play Option", options.transform, "PLAY A MATCH", 0f, "Stage Select");
        GameObject tutorial = Row("Tutorial Option", options.transform, "TUTORIAL", -180f, "Tutorial", true);
        GameObject settings = Row("Settings Option", options.transform, "SETTINGS", -240f, "Settings");
        GameObject quit = Row("Quit Option", options.transform, "QUIT", -300f, "Quit");
        // Its name and action are "Challenge 1", the scene that Scenes.Challenge.cs builds;
        // isScene marks it as a scene action, as it does for tutorial and party.
        GameObject challenge = Row("Challenge 1", options.transform, "CHALLENGE", -60f, "Challenge 1", true);
        GameObject party = Row("Party Option", options.transform, "PARTY", -120f, "Party", true);
        // Navigation follows the screen order, not the child order.
        Vertical(new[] { play, challenge, party, tutorial, settings, quit }.Select(o => (Selectable)o.GetComponent<Button>()).ToList());
        Layers("Challenge Best Time", menu.transform, "", 400f, -160f).gameObject.Add<ChallengeStatsDisplayer>();

        menu.Add<MainMenu>(m =>
        {
            m.backgroundArt = art;
            m.introAnimation = intro;
            m.logo = logo;
            m.options = options;
            m.leftObjects = new List<GameObject> { options };
            m.rightObjects = new List<GameObject> { logo };
            // Seven colours each for the lower and upper art.
            m.lowerYellow = Art("lower yellow"); m.lowerOrange = Art("lower orange"); m.lowerBlue = Art("lower blue"); m.lowerGreen = Art("lower green");
            m.lowerPink = Art("lower pink"); m.lowerPurple = Art("lower purple"); m.lowerRed = Art("lower red");
            m.upperYellow = Art("upper yellow"); m.upperOrange = Art("upper orange"); m.upperBlue = Art("upper blue"); m.upperGreen = Art("upper green");
            m.upperPink = Art("upper pink"); m.upperPurple = Art("upper purple"); m.upperRed = Art("upper red");
        });
    }

    /// <summary>A menu row: a Button with its ButtonController and MenuSelector (child 0 the selector bar, child 1 the text).</summary>
    static GameObject Row(string name, Transform parent, string text, float y, string action, bool isScene = false)
    {
        // The bar is created before the text, so the bar is child 0 and the text child 1.
        GameObject row = Ui(name, parent, 0f, y);
        Image bar = Picture("Selector Bar", row.transform);
        Label("Text", row.transform, text);
        row.Add<Button>();
        // isScene is set where nextAction names a scene rather than a panel.
        row.Add<ButtonController>(b => { b.nextAction = action; b.isScene = isScene; });
        row.Add<MenuSelector>(s => { s.selectorBar = bar; s.textSelectionColor = Color.black; s.selectedSizeIncrease = 0.1f; });
        return row;
    }

    /// <summary>A left/right option: a Slider stepping through the items, its OptionController and OptionSelector.</summary>
    static Slider Option(string name, Transform parent, string caption, IEnumerable<string> items, float y)
    {
        GameObject row = Ui(name, parent, 0f, y);
        GameObject label = Labelled("Label", row.transform, -300f, 0f, caption);
        TextController value = Layers("Value", row.transform, "", 200f);
        // The label sits at x -300 and the value at 200, between the arrows at 50 and 350.
        GameObject left = Labelled("Left Arrow", row.transform, 50f, 0f, "<"), right = Labelled("Right Arrow", row.transform, 350f, 0f, ">");
        List<string> list = items.ToList();
        // The slider steps one item at a time: the eleven volume items give values 0 to 10, and an
        // OFF/ON pair gives 0 to 1.
        Slider slider = row.Add<Slider>(s => { s.wholeNumbers = true; s.maxValue = list.Count - 1; });
        Vertical(new Selectable[] { slider });
        row.Add<OptionSelector>(s => { s.label = label; s.selectionColor = Color.white; s.selectedSizeIncrease = 0.1f; });
        row.Add<OptionController>(c => { c.optionText = value; c.items = list; c.leftArrow = left; c.rightArrow = right; });
        return slider;
    }

    static void StageSelectPanel(Transform canvas)
    {
        GameObject panel = Ui("Stage Select", canvas, -2000f);
        Image left = Picture("Background Left", panel.transform, -480f), right = Picture("Background Right", panel.transform, 480f);
        Image previewBackground = Picture("Preview Background", panel.transform, 400f, 100f);
        Image fade = Picture("Background Fade", panel.transform);
        fade.gameObject.SetActive(false);

        GameObject options = Ui("Stage Options", panel.transform, -500f, 200f);
        GameObject standard = Row("Standard", options.transform, "STANDARD", 0f, "Standard", true);
        // Each stage row names its scene and carries a Stage whose preview prefab is built by
        // StandardPreview or TiltPreview.
        standard.Add<Stage>(s => s.stageSprite = Prefab("Standard Preview", () => StandardPreview("Standard Preview", null)));
        GameObject tilt = Row("Tilt", options.transform, "TILT", -100f, "Tilt", true);
        tilt.Add<Stage>(s => s.stageSprite = Prefab("Tilt Preview", TiltPreview));
        Button a = standard.GetComponent<Button>(), b = tilt.GetComponent<Button>();
        Vertical(new Selectable[] { a, b });
        // Navigation is a struct, so it is copied, changed and assigned back; changing the copy
        // alone would not reach the button. This adds Standard-right-to-Tilt and
        // Tilt-left-to-Standard on top of whatever Vertical set.
        Navigation n = a.navigation;
        n.selectOnRight = b;
        a.navigation = n;
        n = b.navigation;
        n.selectOnLeft = a;
        b.navigation = n;

        GameObject modeAndButtons = Ui("Mode And Buttons", panel.transform, 0f, -400f);
        Image modeBackground = Picture("Mode Background", modeAndButtons.transform);
        // Items read "Standard Mode", "Classic Mode", "Chaos Mode" and "Blitz Mode", in preset
        // order, from the presets RuleLists sets.
        GameObject mode = Option("Mode Option", modeAndButtons.transform, "MODE", R.instance.presets.Select(p => p.name + " Mode"), 0f).gameObject;
        GameObject modePrompt = Labelled("Mode Prompt", modeAndButtons.transform, -300f, -80f, "CHANGE MODE");
        modePrompt.Add<MoveUpAndDown>();
        Image icon = Picture("Icon", modePrompt.transform, -150f);
        // The button icon flips between up and down.
        icon.sprite = Art("button up");
        icon.gameObject.Add<ImageAnimator>(f =>
        {
            f.frames = new List<ImageAnimator.Frame> { new ImageAnimator.Frame { image = icon.sprite }, new ImageAnimator.Frame { image = Art("button down") } };
            f.secondsPerFrame = 0.5f;
        });
        // The customize prompt shares the mode prompt's spot and starts hidden; StageSelect holds
        // both.
        GameObject customize = Labelled("Customize Prompt", modeAndButtons.transform, -300f, -80f, "CUSTOMIZE");
        customize.SetActive(false);
        GameObject play = Labelled("Play Button", modeAndButtons.transform, 200f, -80f, "PLAY"), back = Labelled("Back Button", modeAndButtons.transform, 400f, -80f, "BACK");

        GameObject preview = Ui("Stage Preview", panel.transform, 400f, 100f);
        Ui("Stage Preview Position", preview.transform, 0f, 20f);
        // The visible preview sits at local (0, 20), the same offset as "Stage Preview Position".
        StandardPreview("Standard Stage", preview.transform).transform.localPosition = new Vector3(0f, 20f);

        panel.Add<StageSelect>(s =>
        {
            s.backgroundFade = fade;
            s.modeButton = modePrompt;
            s.customizeButton = customize;
            s.playButton = play;
            s.backButton = back;
            s.modeAndButtons = modeAndButtons;
            s.backgroundLeftColor = left;
            s.backgroundRightColor = right;
            s.backgroundStagePreview = previewBackground;
            s.backgroundMode = modeBackground;
            s.options = options;
            s.modeOption = mode;
            s.leftObjects = new List<GameObject> { options, modeAndButtons };
            s.rightObjects = new List<GameObject> { preview };
        });
    }

    /// <summary>A stage preview: its two halves, which StageSelect tints with the team colours.</summary>
    static GameObject StandardPreview(string name, Transform parent)
    {
        // With a null parent the preview stands alone as a prefab; with a parent it is the stage
        // select's visible preview.
        GameObject root = Ui(name, parent);
        Picture("Left Half", root.transform, -100f);
        Picture("Right Half", root.transform, 100f);
        return root;
    }

    /// <summary>The tilt stage's preview rocks, and its goals move up and down.</summary>
    static GameObject TiltPreview()
    {
        GameObject root = Ui("Tilt Preview");
        // The halves and goals hang under "Pitch" while both animations sit on the root, so the
        // goals move inside the pitch.
        GameObject pitch = Ui("Pitch", root.transform);
        Picture("Left Half", pitch.transform, -100f);
        Picture("Right Half", pitch.transform, 100f);
        GameObject goals = Picture("Goals", pitch.transform).gameObject;
        root.Add<PreviewTiltAnimation>();
        root.Add<PreviewShiftAnimation>(s => s.goals = goals);
        return root;
    }

    static void SettingsPanel(Transform canvas)
    {
        GameObject panel = Ui("Options", canvas, -2000f);
        Image left = Picture("Background Left", panel.transform, -480f), right = Picture("Background Right", panel.transform, 480f);
        Image background = Picture("Options Background", panel.transform);
        // Child 0 is the title; Menu selects child 1 first.
        GameObject list = Ui("Options Options", panel.transform, 0f, 300f);
        Label("Settings Title", list.transform, "SETTINGS");
        // Volume options run from "0" to "10", eleven steps.
        string[] volume = Enumerable.Range(0, 11).Select(i => i.ToString()).ToArray(), onOff = { "OFF", "ON" };
        (string name, string caption, IEnumerable<string> items)[] rows =
        {
            ("Music Volume Option", "MUSIC VOLUME", volume), ("SFX Volume Option", "SFX VOLUME", volume),
            ("Vibration Option", "VIBRATION", onOff), ("Static Camera Option", "STATIC CAMERA", onOff),
            ("Screen Shake Option", "SCREEN SHAKE", onOff), ("Fullscreen Option", "FULLSCREEN", onOff),
            ("Resolution Option", "RESOLUTION", Screen.resolutions.Select(r => r.width + "x" + r.height)),
            ("Color Blind Option", "COLOR BLIND", onOff),
        };
        // Row i sits at y -80 × (i + 1) below the title at 0, so music volume is at -80 and color
        // blind at -640, and Vertical receives the rows in the same order. Resolution items come
        // from Screen.resolutions as "widthxheight", such as "1920x1080".
        Vertical(rows.Select((r, i) => (Selectable)Option(r.name, list.transform, r.caption, r.items, -80f * (i + 1))).ToList());
        panel.Add<Options>(o =>
        {
            o.backgroundLeftColor = left;
            o.backgroundRightColor = right;
            o.backgroundOptions = background;
            o.options = list;
            o.leftObjects = new List<GameObject> { list };
            o.rightObjects = new List<GameObject> { right.gameObject };
        });
    }

    static void RulesPanel(Transform canvas)
    {
        GameObject panel = Ui("Rules", canvas, -2000f);
        Image left = Picture("Background Left", panel.transform, -480f), right = Picture("Background Right", panel.transform, 480f);
        Image presetBackground = Picture("Preset Background", panel.transform, -300f, 300f);
        Image rulesBackground = Picture("Rules Background", panel.transform, -300f, -100f);
        // The header sits above the preset row, at y 420.
        GameObject header = Layers("Rule Options Header", panel.transform, "", -300f, 420f).gameObject;
        header.Add<GameOptionsDisplayer>();

        // The Scroll sits in a column that slides, so the slide and the scrolling move different objects.
        GameObject column = Ui("Rule Options", panel.transform, -300f, 300f);
        Scroll scroll = Ui("Rule List", column.transform).Add<Scroll>();
        R r = R.instance;
        (string name, string caption, IEnumerable<R.Rule> list)[] rules =
        {
            ("Win Score Option", "WIN SCORE", r.winScore), ("Game Time Option", "GAME TIME", r.gameTime),
            ("Gravity Option", "GRAVITY", r.gravity), ("Shield Option", "SHIELDS", r.shields),
            ("Confined Option", "CONFINED", r.confined), ("Player Size Option", "PLAYER SIZE", r.playerSize),
            ("Ball Size Option", "BALL SIZE", r.ballSize), ("Kick Option", "KICK", r.kick), ("Tether Option", "TETHER", r.tether),
            ("Win By 2 Option", "WIN BY 2", r.winBy2), ("Ball Speed Option", "BALL SPEED", r.ballSpeed),
            ("Player Speed Option", "PLAYER SPEED", r.playerSpeed), ("Ball Type Option", "BALL TYPE", r.ballType),
            ("Time Speed Option", "TIME SPEED", r.timeSpeed), ("Ball Count Option", "BALL COUNT", r.ballCount),
            ("Camera Angle Option", "CAMERA ANGLE", r.cameraAngle), ("Anon Mode Option", "ANON MODE", r.anonMode),
        };
        // The preset row comes first at y 0, then the seventeen rules every 80 below it, reaching
        // -1360 for anon mode, far past the screen's lower edge. Each row lists its options by
        // name, so WIN SCORE shows NONE, 1, 3, 5, 7, 10.
        List<Selectable> rows = new List<Selectable> { Option("Preset Option", scroll.transform, "PRESET", r.presets.Select(p => p.name), 0f) };
        rows.AddRange(rules.Select((rule, i) => Option(rule.name, scroll.transform, rule.caption, rule.list.Select(v => v.name), -80f * (i + 1))));
        Vertical(rows);

        // The tool tip sits at x 500, right of the rules column, and its summary text is a layered
        // TextController.
        GameObject tip = Ui("Tool Tip", panel.transform, 500f);
        TextController summary = Layers("Summary", tip.transform);
        tip.Add<ToolTip>(t => t.summaryText = summary);

        panel.Add<Rules>(s =>
        {
            s.rulesScroll = scroll;
            s.backgroundLeftColor = left;
            s.backgroundRightColor = right;
            s.backgroundPreset = presetBackground;
            s.backgroundRules = rulesBackground;
            // The column and header slide together on the left, while the scrolled list moves only
            // inside the column.
            s.leftObjects = new List<GameObject> { column, header };
            s.rightObjects = new List<GameObject> { tip };
        });
    }
}

// The "Tutorial" scene: one player, one ball and the two shielded goals; the lesson panel (TutorialInstructions)
// with each lesson's object under "Steps" (TutorialSteps), the progress bar, checkmark and helper text.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using State = TutorialSteps.InstructionState;

public static partial class Scenes
{
    static void TutorialScene()
    {
        // Both goals get the same false flag as ArenaObjects; they mirror each other at x = -75
        // and x = 75.
        ArenaObjects(false);
        GoalObject("Goal Left", -75f, false);
        GoalObject("Goal Right", 75f, false);
        GameObject ball = Object.Instantiate(BallPrefab(BallController.BallType.Normal));
        ball.name = "Ball";
        // The ball starts at y = 20 above x = 0, halfway between the two goals.
        ball.transform.position = new Vector3(0f, 20f);
        GameCameraObject();
        PauseCanvas(true);
        EventSystemObject();
        // The spawn point sits left of centre at (-25, -31.25). Only its Transform is kept, and
        // Tutorial receives it as spawn below.
        Transform spawn = Obj("Spawn", null, -25f, -31.25f).transform;

        GameObject canvas = Ui("Canvas");
        // World-space render mode places this canvas and all its children in the scene rather than
        // over the screen.
        canvas.Add<Canvas>(k => k.renderMode = RenderMode.WorldSpace);
        Transform c = canvas.transform;
        GameObject join = Ui("Join and Ready Up", c, 0f, 28f);
        // This label is kept so that it can be handed to Tutorial as joinText.
        GameObject joinText = Label("Join Text", join.transform, "PRESS JOIN").gameObject;
        Label("Choose Side", c, "< CHOOSE A SIDE >", -5f, -15f).gameObject.Add<MoveLeftRight>(m => m.moveDistance = 10f);
        TextController next = Layers("Next Step", c, "", 0f, 10f);
        // NextStepAnimation is pointed at the same TextController whose object it is added to.
        next.gameObject.Add<NextStepAnimation>(n => n.textController = next);

        // On the right: TutorialInstructions moves it to the left when the player walks past it.
        GameObject panel = Ui("Tutorial Instructions", c, 45f, 25f);
        Transform p = panel.transform;
        GameObject circle = Picture("Progress Circle", p, 0f, -8f).gameObject;
        // There are eleven frames, "Progress 0" to "Progress 10", in that order:
        // Enumerable.Range(0, 11) gives i = 0..10, so frames[3] is "Progress 3".
        Progress progress = circle.Add<Progress>(g => g.frames = Enumerable.Range(0, 11).Select(i => Art("Progress " + i)).ToList());
        // The checkmark is parented to the circle with no offsets given, so it moves with the
        // circle.
        Checkmark checkmark = Picture("Checkmark", circle.transform).gameObject.Add<Checkmark>();
        TextController helper = Layers("Helper Text", p, "", 0f, -16f);
        // This is the container for every lesson object built in the loop below. TutorialSteps
        // also receives the whole container as tutorialObject.
        Transform steps = Ui("Steps", p, 0f, 4f).transform;
        panel.Add<TutorialInstructions>(t =>
        {
            // Step name and step count share the row at y = 10, with the count 12 units to the
            // right. Both start with empty text.
            t.nameOfStep = Label("Step Name", p, "", 0f, 10f).gameObject;
            t.tutorialProgress = Label("Step Count", p, "", 12f, 10f).gameObject;
            t.progressCircle = circle;
        });

        // Shield before Goal: a goal blows the ball up, and only Restart brings it back.
        (State state, string name, float value, string[] text)[] lessons =
        {
            (State.ReadyUp, "READY UP", 1f, new[] { "PRESS READY UP" }),
            (State.Move, "MOVE", 2f, new[] { "HOLD LEFT OR RIGHT TO MOVE" }),
            (State.Jump, "JUMP", 2f, new[] { "PRESS JUMP" }),
            (State.DoubleJump, "DOUBLE JUMP", 2f, new[] { "PRESS JUMP AGAIN IN THE AIR" }),
            (State.Kick, "KICK", 2f, new[] { "TAP KICK NEAR THE BALL" }),
            (State.Tether, "TETHER", 2f, new[] { "HOLD TETHER TO PULL THE BALL" }),
            (State.SuperKick, "SUPER KICK", 1f, new[] { "HOLD KICK TO CHARGE", "LET GO NEAR THE BALL" }),
            (State.SuperTether, "SUPER TETHER", 1f, new[] { "HOLD KICK TO CHARGE", "PRESS TETHER WHILE CHARGING" }),
            (State.Shield, "SHIELD", 1f, new[] { "HIT A SHIELD WITH THE BALL" }),
            (State.Goal, "GOAL", 1f, new[] { "SCORE A GOAL" }),
        };
        // The list is filled in the order of lessons, so it runs from READY UP through to GOAL.
        List<TutorialSteps.Instruction> instructions = new List<TutorialSteps.Instruction>();
        foreach (var (state, name, value, text) in lessons)
        {
            GameObject step = Ui(name, steps);
            // A lesson with one line of text gets a plain label, and one with two lines gets two
            // SubStep rows. The loop reads exactly two texts, which matches every multi-line
            // lesson above.
            if (text.Length == 1) Label("Text", step.transform, text[0]);
            else
                for (int i = 0; i < 2; i++)
                {
                    // The second row sits 5 below the first: i = 0 gives y = 0 and i = 1 gives y =
                    // -5.
                    Image background = Picture("Step " + (i + 1), step.transform, 0f, -5f * i);
                    background.sprite = Art("Sub Step");
                    Label("Text", background.transform, text[i]);
                    // Each background already shows "Sub Step" from the line above; the unselected
                    // sprite is handed to its own SubStep separately.
                    background.gameObject.Add<SubStep>(s => { s.background = background; s.unselectedBackground = Art("Sub Step Unselected"); });
                }
            // hasSteps is true only for SUPER KICK and SUPER TETHER, the two lessons with two
            // lines.
            instructions.Add(new TutorialSteps.Instruction { state = state, gameObject = step, value = value, hasSteps = text.Length > 1 });
        }

        GameObject manager = Obj("Game Manager");
        manager.Add<Tutorial>(t =>
        {
            t.playerPrefab = PlayerPrefab();
            t.flagPrefab = FlagPrefab();
            // Each team colour is the first entry of its PlayerColor set.
            t.leftTeamColor = PlayerColor.Yellow[0];
            t.rightTeamColor = PlayerColor.Orange[0];
            t.spawn = spawn;
            t.joinText = joinText;
            t.join = Clip("Join"); t.goal = Clip("Goal"); t.ballExplosion = Clip("Ball Explosion"); t.shieldRegenerate = Clip("Shield Regenerate");
        });
        // TutorialSteps sits on the same Game Manager object as Tutorial. It gets the lesson list
        // plus the progress, checkmark and helper objects built above.
        manager.Add<TutorialSteps>(s =>
        {
            s.tutorialInstructions = instructions;
            s.tutorialObject = steps.gameObject;
            s.progress = progress;
            s.checkmark = checkmark;
            s.helperText = helper;
        });
        manager.Add<TimeScale>();
        manager.Add<AudioSource>();
    }
}

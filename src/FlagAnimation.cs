/*
 * Plays short UI banner animations over a match: a countdown, a goal score reveal, a game-end
 * banner, match point, rematch, overtime, last chance and tutorial steps. Awake records each
 * banner's pieces and their resting local positions, then hides every banner. Each public entry
 * point first hides all banners through Clear, shows its own banner, moves the pieces off their
 * resting spots, and uses iTween to slide, scale and fade them back. The longer sequences run as
 * coroutines so that waits can separate their steps. The two side colors are shared state:
 * CountdownOpen and the tutorial step store them, and the goal, game, overtime and last-chance
 * banners reuse whatever was stored last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The public panel fields must be assigned before Awake runs, because Awake reads their children
/// right away. The fade overlay's alpha is driven only through UpdateColor.
/// </summary>
public class FlagAnimation : MonoBehaviour
{
    /// <summary>
    /// Banner roots. Each one must hold its children in the order left, right, middle; match point
    /// and rematch have only left and right. The methods address pieces by these indices and by
    /// fixed grandchild indices, such as child 1 for an Image or Text, so reordering the hierarchy
    /// breaks them.
    /// </summary>
    public GameObject countdown;
    public GameObject goal;
    public GameObject game;
    public GameObject matchPoint;
    public GameObject rematch;
    public GameObject overtime;
    public GameObject lastChance;
    public GameObject tutorialStep;
    /// <summary>
    /// Overlay whose Image alpha is tweened between 0 and 0.5 by the game, match point and rematch
    /// banners. Clear never touches it, so its alpha goes back to 0 only when a fade-out tween
    /// finishes.
    /// </summary>
    public GameObject fade;

    /// <summary>
    /// Side colors kept between calls. Only CountdownOpen and TutorialStepOpenHack write them,
    /// while GoalOpen, GameOpen, OvertimeOpen and LastChanceOpen read them. Until one of the
    /// writers has run, they hold the default Color value.
    /// </summary>
    private Color colorLeft;
    private Color colorRight;
    /// <summary>
    /// Resting local positions captured once in Awake. Every slide computes its offscreen start and
    /// its end from these, so repeated or interrupted plays return to the same spots instead of
    /// drifting.
    /// </summary>
    private List<SharedLogic.ObjectOriginalPosition> countdownOriginalPositions;
    private List<SharedLogic.ObjectOriginalPosition> goalOriginalPositions;
    private List<SharedLogic.ObjectOriginalPosition> gameOriginalPositions;
    private List<SharedLogic.ObjectOriginalPosition> matchPointOriginalPositions;
    private List<SharedLogic.ObjectOriginalPosition> rematchOriginalPositions;
    private List<SharedLogic.ObjectOriginalPosition> overtimeOriginalPositions;
    private List<SharedLogic.ObjectOriginalPosition> lastChanceOriginalPositions;
    private List<SharedLogic.ObjectOriginalPosition> tutorialStepOriginalPositions;
    /// <summary>
    /// Countdown text size as authored. CountdownClose shrinks the text to 35, and CountdownOpen
    /// restores this value.
    /// </summary>
    private int originalCountdownFontSize;

    /// <summary>
    /// Builds the position lists for every banner, then hides them all. Each panel needs at least
    /// three children (two for match point and rematch), or GetChild throws and nothing after it
    /// runs.
    /// </summary>
    private void Awake()
    {
        // countdownOriginalPositions
        countdownOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>()
        {
            new SharedLogic.ObjectOriginalPosition(countdown.transform.GetChild(0).gameObject, countdown.transform.GetChild(0).transform.localPosition),
            new SharedLogic.ObjectOriginalPosition(countdown.transform.GetChild(1).gameObject, countdown.transform.GetChild(1).transform.localPosition),
            new SharedLogic.ObjectOriginalPosition(countdown.transform.GetChild(2).gameObject, countdown.transform.GetChild(2).transform.localPosition),
        };

        // Read from the middle piece's second child, which the countdown methods also treat as its
        // Text.
        originalCountdownFontSize = countdownOriginalPositions[2].GameObject.transform.GetChild(1).GetComponent<Text>().fontSize;

        // goalOriginalPositions
        goalOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>()
        {
            new SharedLogic.ObjectOriginalPosition(goal.transform.GetChild(0).gameObject, goal.transform.GetChild(0).transform.localPosition),
            new SharedLogic.ObjectOriginalPosition(goal.transform.GetChild(1).gameObject, goal.transform.GetChild(1).transform.localPosition),
            new SharedLogic.ObjectOriginalPosition(goal.transform.GetChild(2).gameObject, goal.transform.GetChild(2).transform.localPosition),
        };

        // gameOriginalPositions
        gameOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>()
        {
            new SharedLogic.ObjectOriginalPosition(game.transform.GetChild(0).gameObject, game.transform.GetChild(0).transform.localPosition),
            new SharedLogic.ObjectOriginalPosition(game.transform.GetChild(1).gameObject, game.transform.GetChild(1).transform.localPosition),
            new SharedLogic.ObjectOriginalPosition(game.transform.GetChild(2).gameObject, game.transform.GetChild(2).transform.localPosition),
        };

        // matchPointOriginalPositions
        matchPointOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>()
        {
            new SharedLogic.ObjectOriginalPosition(matchPoint.transform.GetChild(0).gameObject, matchPoint.transform.GetChild(0).transform.localPosition),
            new SharedLogic.ObjectOriginalPosition(matchPoint.transform.GetChild(1).gameObject, matchPoint.transform.GetChild(1).transform.localPosition),
        };

        // rematchOriginalPositions
        rematchOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>()
        {
            new SharedLogic.ObjectOriginalPosition(rematch.transform.GetChild(0).gameObject, rematch.transform.GetChild(0).transform.localPosition),
            new SharedLogic.ObjectOriginalPosition(rematch.transform.GetChild(1).gameObject, rematch.transform.GetChild(1).transform.localPosition),
        };

        // overTimeOriginalPositions
        overtimeOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>()
        {
            new SharedLogic.ObjectOriginalPosition(overtime.transform.GetChild(0).gameObject, overtime.transform.GetChild(0).transform.localPosition),
            new SharedLogic.ObjectOriginalPosition(overtime.transform.GetChild(1).gameObject, overtime.transform.GetChild(1).transform.localPosition),
            new SharedLogic.ObjectOriginalPosition(overtime.transform.GetChild(2).gameObject, overtime.transform.GetChild(2).transform.localPosition),
        };

        // lastChanceOriginalPositions
        lastChanceOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>()
        {
            new SharedLogic.ObjectOriginalPosition(lastChance.transform.GetChild(0).gameObject, lastChance.transform.GetChild(0).transform.localPosition),
            new SharedLogic.ObjectOriginalPosition(lastChance.transform.GetChild(1).gameObject, lastChance.transform.GetChild(1).transform.localPosition),
            new SharedLogic.ObjectOriginalPosition(lastChance.transform.GetChild(2).gameObject, lastChance.transform.GetChild(2).transform.localPosition),
        };

        // tutorialStepOriginalPositions
        tutorialStepOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>()
        {
            new SharedLogic.ObjectOriginalPosition(tutorialStep.transform.GetChild(0).gameObject, tutorialStep.transform.GetChild(0).transform.localPosition),
            new SharedLogic.ObjectOriginalPosition(tutorialStep.transform.GetChild(1).gameObject, tutorialStep.transform.GetChild(1).transform.localPosition),
            new SharedLogic.ObjectOriginalPosition(tutorialStep.transform.GetChild(2).gameObject, tutorialStep.transform.GetChild(2).transform.localPosition),
        };

        // Runs after every layout has been recorded, so all banners start hidden.
        Clear();
    }

    /// <summary>
    /// Hides all eight banners. It only changes visibility: it stops no coroutine started here, and
    /// it leaves the fade overlay as it is.
    /// </summary>
    public void Clear()
    {
        countdown.SetActive(false);
        goal.SetActive(false);
        game.SetActive(false);
        matchPoint.SetActive(false);
        rematch.SetActive(false);
        overtime.SetActive(false);
        lastChance.SetActive(false);
        tutorialStep.SetActive(false);
    }

    /// <summary>
    /// Starts the countdown banner and stores the two side colors for the later banners. The text
    /// is shown at its authored size, the sides start 500 units off their resting x and slide in
    /// over 0.5 s, and the middle grows from zero.
    /// </summary>
    public void CountdownOpen(string text, Color colorLeft, Color colorRight)
    {
        // Clearing first leaves the countdown as the only visible banner.
        Clear();
        this.colorLeft = colorLeft;
        this.colorRight = colorRight;
        countdown.SetActive(true);

        SharedLogic.ObjectOriginalPosition left = countdownOriginalPositions[0];
        // Indices 0, 1 and 2 are left, right and middle, as recorded in Awake.
        SharedLogic.ObjectOriginalPosition right = countdownOriginalPositions[1];
        SharedLogic.ObjectOriginalPosition middle = countdownOriginalPositions[2];

        // Update Text + Colors.
        middle.GameObject.transform.GetChild(1).GetComponent<Text>().text = text;
        middle.GameObject.transform.GetChild(0).GetComponent<Image>().color = colorLeft; // Middle Left Shadow.
        // Undoes the size of 35 set by an earlier CountdownClose.
        middle.GameObject.transform.GetChild(1).GetComponent<Text>().fontSize = originalCountdownFontSize;
        left.GameObject.transform.GetChild(1).GetComponent<Image>().color = colorLeft; // Left Image.
        right.GameObject.transform.GetChild(1).GetComponent<Image>().color = colorRight; // Right Image.

        // Start offscreen.
        left.GameObject.transform.localPosition = new Vector3(left.OriginalPosition.x - 500, left.OriginalPosition.y);
        right.GameObject.transform.localPosition = new Vector3(right.OriginalPosition.x + 500, left.OriginalPosition.y);

        // Slide in from the left and right.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", left.OriginalPosition, "time", 0.5f, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", right.OriginalPosition, "time", 0.5f, "islocal", true));

        // Scale up the middle.
        middle.GameObject.transform.localScale = Vector3.zero;
        // Two queued tweens make an overshoot. The first scales up to 1.25 in 0.5 s; the second
        // waits 0.5 s so the first can finish, then scales back to 1 in 0.35 s, so the pop ends
        // 0.85 s after the call.
        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.one * 1.25f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuint));
        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.one * 1f, "time", 0.35f, "delay", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInQuint));
    }

    /// <summary>
    /// Changes the countdown text and pops the middle to 1.25 and back to 1, taking 0.7 s in total.
    /// CountdownOpen must already have shown the panel, because this method neither activates it
    /// nor resets any position.
    /// </summary>
    public void CountdownPulse(string text)
    {
        countdownOriginalPositions[2].GameObject.transform.GetChild(1).GetComponent<Text>().text = text; // Update Text.
        // The second tween's 0.35 s delay equals the first tween's duration, so the shrink starts
        // only once the grow has ended.
        iTween.ScaleTo(countdownOriginalPositions[2].GameObject, iTween.Hash("scale", Vector3.one * 1.25f, "time", 0.35f, "islocal", true, "easetype", iTween.EaseType.easeOutQuint));
        iTween.ScaleTo(countdownOriginalPositions[2].GameObject, iTween.Hash("scale", Vector3.one * 1f, "time", 0.35f, "delay", 0.35f, "islocal", true, "easetype", iTween.EaseType.easeInQuint));
    }

    /// <summary>
    /// Ends the countdown. It shows the final text at size 35 and sends the sides 500 units back
    /// out over 0.5 s. The middle bursts to 1.75 in 0.25 s, then shrinks to zero between 0.45 s and
    /// 0.85 s. The panel stays active afterwards, with every piece off screen or at zero scale.
    /// </summary>
    public void CountdownClose(string text)
    {
        SharedLogic.ObjectOriginalPosition left = countdownOriginalPositions[0];
        SharedLogic.ObjectOriginalPosition right = countdownOriginalPositions[1];
        SharedLogic.ObjectOriginalPosition middle = countdownOriginalPositions[2];

        // Update Text.
        middle.GameObject.transform.GetChild(1).GetComponent<Text>().text = text;
        // A fixed size here; CountdownOpen puts back the stored size.
        middle.GameObject.transform.GetChild(1).GetComponent<Text>().fontSize = 35;

        iTween.MoveTo(left.GameObject, iTween.Hash("position", new Vector3(left.OriginalPosition.x - 500, left.OriginalPosition.y), "time", 0.5f, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", new Vector3(right.OriginalPosition.x + 500, left.OriginalPosition.y), "time", 0.5f, "islocal", true));
        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.one * 1.75f, "time", 0.25f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
        // The 0.45 s delay leaves a 0.2 s hold at 1.75 after the first tween's 0.25 s.
        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.zero, "time", 0.4f, "delay", 0.45f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
    }

    /// <summary>
    /// Shows the goal banner. The sequence runs as a coroutine so it can wait between steps, and it
    /// lasts about 2.3 s until the slide-out ends. The side colors come from the stored fields, not
    /// from the arguments.
    /// </summary>
    public void GoalOpen(int leftScore, int rightScore, Game.Side winner)
    {
        Clear();
        StartCoroutine(GoalOpenHack(leftScore, rightScore, winner));
    }

    /// <summary>
    /// Timeline: setup while hidden, a 0.3 s wait, then the slide-in with the middle popping to
    /// 1.25. The middle settles to 1 from 0.6 s, the winner's number ticks up at 0.8 s, and the
    /// slide-out starts at 1.8 s.
    /// </summary>
    private IEnumerator GoalOpenHack(int leftScore, int rightScore, Game.Side winner)
    {
        goal.SetActive(true);

        SharedLogic.ObjectOriginalPosition left = goalOriginalPositions[0];
        SharedLogic.ObjectOriginalPosition right = goalOriginalPositions[1];
        SharedLogic.ObjectOriginalPosition middle = goalOriginalPositions[2];

        // Update Colors.
        middle.GameObject.transform.GetChild(0).GetComponent<Image>().color = colorLeft; // Middle Left Shadow.
        // Keeps the middle hidden until the pop in the second step.
        middle.GameObject.transform.localScale = Vector3.zero;
        left.GameObject.transform.GetChild(1).GetComponent<Image>().color = colorLeft; // Left Image.
        right.GameObject.transform.GetChild(1).GetComponent<Image>().color = colorRight; // Right Image.

        // Start offscreen.
        left.GameObject.transform.localPosition = new Vector3(left.OriginalPosition.x - 500, left.OriginalPosition.y);
        right.GameObject.transform.localPosition = new Vector3(right.OriginalPosition.x + 500, left.OriginalPosition.y);

        // Update Score.
        left.GameObject.transform.GetChild(2).transform.localScale = Vector3.one;
        right.GameObject.transform.GetChild(2).transform.localScale = Vector3.one;
        // The scores arrive already counting this goal, so the winning side first shows one less
        // and ticks up later. Example: leftScore 3, rightScore 1 and winner Left show 2 and 1,
        // then 3 and 1. Any winner other than Left takes the right branch.
        if (winner == Game.Side.Left)
        {
            left.GameObject.transform.GetChild(2).GetComponent<Text>().text = (leftScore - 1).ToString();
            right.GameObject.transform.GetChild(2).GetComponent<Text>().text = rightScore.ToString();
        }
        else
        {
            left.GameObject.transform.GetChild(2).GetComponent<Text>().text = leftScore.ToString();
            right.GameObject.transform.GetChild(2).GetComponent<Text>().text = (rightScore - 1).ToString();
        }

        // Holds the setup state briefly before anything moves.
        yield return new WaitForSeconds(0.3f);

        // Slide in.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", left.OriginalPosition, "time", 0.5f, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", right.OriginalPosition, "time", 0.5f, "islocal", true));
        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.one * 1.25f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutQuint));

        // This wait equals the 0.3 s pop, so the settle starts right as the pop ends.
        yield return new WaitForSeconds(0.3f);

        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.one * 1f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInQuint));

        // The number changes 0.2 s into the settle, at the same moment the sides finish sliding
        // (0.3 + 0.5 s).
        yield return new WaitForSeconds(0.2f);

        // Update the score.
        if (winner == Game.Side.Left)
        {
            left.GameObject.transform.GetChild(2).GetComponent<Text>().text = leftScore.ToString(); // Left Number.
            left.GameObject.transform.GetChild(2).transform.localScale = Vector3.one;
        }
        else
        {
            right.GameObject.transform.GetChild(2).GetComponent<Text>().text = rightScore.ToString(); // Right Number.
            right.GameObject.transform.GetChild(2).transform.localScale = Vector3.one;
        }

        // Leaves the final score on screen for 1 s.
        yield return new WaitForSeconds(1f);

        // Slide out.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", new Vector3(left.OriginalPosition.x - 500, left.OriginalPosition.y), "time", 0.5f, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", new Vector3(right.OriginalPosition.x + 500, left.OriginalPosition.y), "time", 0.5f, "islocal", true));
        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.zero, "time", 0.35f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
    }

    /// <summary>
    /// Shows the game-end banner with a dimming overlay. Every tween and wait in it uses unscaled
    /// time, so it plays at normal speed even when Time.timeScale is slowed or zero.
    /// </summary>
    public void GameOpen()
    {
        Clear();
        StartCoroutine(GameOpenHack());
    }

    /// <summary>
    /// Timeline: the sides slide in and the overlay dims to alpha 0.5 over 0.5 s. The middle then
    /// settles from 1.15 to 1 and holds for 2 s. Finally the sides slide out, the middle shrinks
    /// and the overlay fades back to 0 over 0.5 s, about 3 s in all.
    /// </summary>
    private IEnumerator GameOpenHack()
    {
        game.SetActive(true);

        SharedLogic.ObjectOriginalPosition left = gameOriginalPositions[0];
        SharedLogic.ObjectOriginalPosition right = gameOriginalPositions[1];
        SharedLogic.ObjectOriginalPosition middle = gameOriginalPositions[2];

        // Update Colors.
        middle.GameObject.transform.GetChild(0).GetComponent<Image>().color = colorLeft; // Middle Left Shadow.
        left.GameObject.transform.GetChild(1).GetComponent<Image>().color = colorLeft; // Left Image.
        right.GameObject.transform.GetChild(1).GetComponent<Image>().color = colorRight; // Right Image.

        // Move offscreen.
        left.GameObject.transform.localPosition = new Vector3(left.OriginalPosition.x - 500, left.OriginalPosition.y);
        right.GameObject.transform.localPosition = new Vector3(right.OriginalPosition.x + 500, left.OriginalPosition.y);

        // Slide in.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", left.OriginalPosition, "time", 0.5f, "islocal", true, "ignoretimescale", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", right.OriginalPosition, "time", 0.5f, "islocal", true, "ignoretimescale", true));
        // The middle grows from whatever scale it currently has, because this sequence does not
        // set it to zero first.
        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.one * 1.15f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuint, "ignoretimescale", true));

        // Fade to black.
        iTween.ValueTo(gameObject, iTween.Hash("from", new Color(fade.GetComponent<Image>().color.r, fade.GetComponent<Image>().color.g, fade.GetComponent<Image>().color.b, 0f), "to", new Color(fade.GetComponent<Image>().color.r, fade.GetComponent<Image>().color.g, fade.GetComponent<Image>().color.b, 0.5f), "time", 0.5f, "onUpdate", "UpdateColor", "ignoretimescale", true));

        // A realtime wait to match the unscaled tweens, since WaitForSeconds would never finish
        // while time is stopped.
        yield return new WaitForSecondsRealtime(0.5f);

        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.one * 1f, "time", 0.35f, "islocal", true, "easetype", iTween.EaseType.easeInQuint, "ignoretimescale", true));

        yield return new WaitForSecondsRealtime(2f);

        // Slide out.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", new Vector3(left.OriginalPosition.x - 500, left.OriginalPosition.y), "time", 0.5f, "islocal", true, "ignoretimescale", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", new Vector3(right.OriginalPosition.x + 500, left.OriginalPosition.y), "time", 0.5f, "islocal", true, "ignoretimescale", true));
        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInBack, "ignoretimescale", true));

        // Fade to transparent.
        iTween.ValueTo(gameObject, iTween.Hash("from", new Color(fade.GetComponent<Image>().color.r, fade.GetComponent<Image>().color.g, fade.GetComponent<Image>().color.b, 0.5f), "to", new Color(fade.GetComponent<Image>().color.r, fade.GetComponent<Image>().color.g, fade.GetComponent<Image>().color.b, 0f), "time", 0.5f, "onUpdate", "UpdateColor", "ignoretimescale", true));
    }

    /// <summary>
    /// Plays the match point banner with the given colors; these colors are not stored in the
    /// fields. Every step is scheduled at once with iTween delays instead of a coroutine. The
    /// overlay dims and the pieces slide in over 0.5 s, then drift for 1 s. From 1.5 s the overlay
    /// fades out over 0.5 s while the pieces leave in 0.3 s.
    /// </summary>
    public void MatchPointPlay(Color leftColor, Color rightColor)
    {
        Clear();
        matchPoint.SetActive(true);

        SharedLogic.ObjectOriginalPosition left = matchPointOriginalPositions[0];
        SharedLogic.ObjectOriginalPosition right = matchPointOriginalPositions[1];

        left.GameObject.transform.GetChild(1).GetComponent<Image>().color = leftColor;
        right.GameObject.transform.GetChild(1).GetComponent<Image>().color = rightColor;

        // Every position goes through Rotate2D with this same value, so the pieces travel along
        // one tilted axis. The ±10 y offsets keep the two pieces on separate rows.
        float rot = 8;
        // These are fixed coordinates, not the recorded resting positions. The left piece starts
        // at x 200 and ends at -200, and the right piece does the opposite, so each one crosses
        // the whole banner.
        left.GameObject.transform.localPosition = new Vector3(200, 10).Rotate2D(rot);
        right.GameObject.transform.localPosition = new Vector3(-200, -10).Rotate2D(rot);

        // Fade to black.
        iTween.ValueTo(gameObject, iTween.Hash("from", new Color(fade.GetComponent<Image>().color.r, fade.GetComponent<Image>().color.g, fade.GetComponent<Image>().color.b, 0f), "to", new Color(fade.GetComponent<Image>().color.r, fade.GetComponent<Image>().color.g, fade.GetComponent<Image>().color.b, 0.5f), "time", 0.5f, "onUpdate", "UpdateColor"));

        // Slide in.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", new Vector3(2, 10).Rotate2D(rot), "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", new Vector3(-2, -10).Rotate2D(rot), "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));

        // Pull back.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", new Vector3(-2, 10).Rotate2D(rot), "time", 1f, "easetype", iTween.EaseType.linear, "delay", 0.5f, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", new Vector3(2, -10).Rotate2D(rot), "time", 1f, "easetype", iTween.EaseType.linear, "delay", 0.5f, "islocal", true));

        // Fade to transparent.
        iTween.ValueTo(gameObject, iTween.Hash("from", new Color(fade.GetComponent<Image>().color.r, fade.GetComponent<Image>().color.g, fade.GetComponent<Image>().color.b, 0.5f), "to", new Color(fade.GetComponent<Image>().color.r, fade.GetComponent<Image>().color.g, fade.GetComponent<Image>().color.b, 0f), "time", 0.5f, "delay", 1.5f, "onUpdate", "UpdateColor"));

        // Slide out.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", new Vector3(-200, 10).Rotate2D(rot), "time", 0.3f, "easetype", iTween.EaseType.linear, "delay", 1.5f, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", new Vector3(200, -10).Rotate2D(rot), "time", 0.3f, "easetype", iTween.EaseType.linear, "delay", 1.5f, "islocal", true));
    }

    /// <summary>
    /// Rematch banner using the caller's colors. The sides start 200 units from their resting x,
    /// then slide in while the overlay dims over 0.5 s. They hold until 1.5 s, then slide out in
    /// 0.3 s while the overlay fades back over 0.5 s. Like MatchPointPlay, it schedules everything
    /// by delay, so nothing waits in a coroutine.
    /// </summary>
    public void RematchPlay(Color leftColor, Color rightColor)
    {
        Clear();
        rematch.SetActive(true);

        SharedLogic.ObjectOriginalPosition left = rematchOriginalPositions[0];
        SharedLogic.ObjectOriginalPosition right = rematchOriginalPositions[1];

        left.GameObject.transform.GetChild(1).GetComponent<Image>().color = leftColor;
        right.GameObject.transform.GetChild(1).GetComponent<Image>().color = rightColor;

        // Start left/right.
        left.GameObject.transform.localPosition = new Vector3(left.OriginalPosition.x - 200, left.OriginalPosition.y);
        // Uses a 200-unit offset instead of the 500 used by the other banners.
        right.GameObject.transform.localPosition = new Vector3(right.OriginalPosition.x + 200, right.OriginalPosition.y);

        // Fade to black.
        iTween.ValueTo(gameObject, iTween.Hash("from", new Color(fade.GetComponent<Image>().color.r, fade.GetComponent<Image>().color.g, fade.GetComponent<Image>().color.b, 0f), "to", new Color(fade.GetComponent<Image>().color.r, fade.GetComponent<Image>().color.g, fade.GetComponent<Image>().color.b, 0.5f), "time", 0.5f, "onUpdate", "UpdateColor"));

        // Slide in.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", left.OriginalPosition, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", right.OriginalPosition, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));

        // Fade to transparent.
        iTween.ValueTo(gameObject, iTween.Hash("from", new Color(fade.GetComponent<Image>().color.r, fade.GetComponent<Image>().color.g, fade.GetComponent<Image>().color.b, 0.5f), "to", new Color(fade.GetComponent<Image>().color.r, fade.GetComponent<Image>().color.g, fade.GetComponent<Image>().color.b, 0f), "time", 0.5f, "delay", 1.5f, "onUpdate", "UpdateColor"));

        // Slide out.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", new Vector3(left.OriginalPosition.x - 200, left.OriginalPosition.y), "time", 0.3f, "easetype", iTween.EaseType.linear, "delay", 1.5f, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", new Vector3(right.OriginalPosition.x + 200, right.OriginalPosition.y), "time", 0.3f, "easetype", iTween.EaseType.linear, "delay", 1.5f, "islocal", true));
    }

    /// <summary>
    /// Shows the overtime banner with the stored side colors. No text is set here, so the middle
    /// shows whatever it already holds.
    /// </summary>
    public void OvertimeOpen()
    {
        Clear();
        StartCoroutine(OvertimeOpenHack());
    }

    /// <summary>
    /// Same timeline as the goal banner without the score. It waits 0.3 s, slides in while popping
    /// to 1.25, settles to 1, holds, and slides out at 1.8 s.
    /// </summary>
    private IEnumerator OvertimeOpenHack()
    {
        overtime.SetActive(true);

        SharedLogic.ObjectOriginalPosition left = overtimeOriginalPositions[0];
        SharedLogic.ObjectOriginalPosition right = overtimeOriginalPositions[1];
        SharedLogic.ObjectOriginalPosition middle = overtimeOriginalPositions[2];

        // Update Colors.
        middle.GameObject.transform.GetChild(0).GetComponent<Image>().color = colorLeft; // Middle Left Shadow.
        middle.GameObject.transform.localScale = Vector3.zero;
        left.GameObject.transform.GetChild(1).GetComponent<Image>().color = colorLeft; // Left Image.
        right.GameObject.transform.GetChild(1).GetComponent<Image>().color = colorRight; // Right Image.

        // Start offscreen.
        left.GameObject.transform.localPosition = new Vector3(left.OriginalPosition.x - 500, left.OriginalPosition.y);
        right.GameObject.transform.localPosition = new Vector3(right.OriginalPosition.x + 500, left.OriginalPosition.y);

        yield return new WaitForSeconds(0.3f);

        // Slide in.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", left.OriginalPosition, "time", 0.5f, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", right.OriginalPosition, "time", 0.5f, "islocal", true));
        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.one * 1.25f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutQuint));

        yield return new WaitForSeconds(0.3f);

        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.one * 1f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInQuint));

        // With the next wait, this holds the banner until 1.8 s after the call, the same moment
        // the goal banner slides out.
        yield return new WaitForSeconds(0.2f);

        yield return new WaitForSeconds(1f);

        // Slide out.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", new Vector3(left.OriginalPosition.x - 500, left.OriginalPosition.y), "time", 0.5f, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", new Vector3(right.OriginalPosition.x + 500, left.OriginalPosition.y), "time", 0.5f, "islocal", true));
        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.zero, "time", 0.35f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
    }

    /// <summary>
    /// Last-chance banner. It runs the same sequence and timing as OvertimeOpen on its own panel
    /// and reads the stored side colors.
    /// </summary>
    public void LastChanceOpen()
    {
        Clear();
        StartCoroutine(LastChanceOpenHack());
    }

    private IEnumerator LastChanceOpenHack()
    {
        lastChance.SetActive(true);

        SharedLogic.ObjectOriginalPosition left = lastChanceOriginalPositions[0];
        SharedLogic.ObjectOriginalPosition right = lastChanceOriginalPositions[1];
        SharedLogic.ObjectOriginalPosition middle = lastChanceOriginalPositions[2];

        // Update Colors.
        middle.GameObject.transform.GetChild(0).GetComponent<Image>().color = colorLeft; // Middle Left Shadow.
        middle.GameObject.transform.localScale = Vector3.zero;
        left.GameObject.transform.GetChild(1).GetComponent<Image>().color = colorLeft; // Left Image.
        right.GameObject.transform.GetChild(1).GetComponent<Image>().color = colorRight; // Right Image.

        // Start offscreen.
        left.GameObject.transform.localPosition = new Vector3(left.OriginalPosition.x - 500, left.OriginalPosition.y);
        right.GameObject.transform.localPosition = new Vector3(right.OriginalPosition.x + 500, left.OriginalPosition.y);

        yield return new WaitForSeconds(0.3f);

        // Slide in.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", left.OriginalPosition, "time", 0.5f, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", right.OriginalPosition, "time", 0.5f, "islocal", true));
        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.one * 1.25f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutQuint));

        yield return new WaitForSeconds(0.3f);

        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.one * 1f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInQuint));

        yield return new WaitForSeconds(0.2f);

        yield return new WaitForSeconds(1f);

        // Slide out.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", new Vector3(left.OriginalPosition.x - 500, left.OriginalPosition.y), "time", 0.5f, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", new Vector3(right.OriginalPosition.x + 500, left.OriginalPosition.y), "time", 0.5f, "islocal", true));
        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.zero, "time", 0.35f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
    }

    /// <summary>
    /// Shows a tutorial step with the given text and colors. The colors are written into the shared
    /// fields, so later goal, game, overtime and last-chance banners reuse them.
    /// </summary>
    public void TutorialStepOpen(string text, Color colorLeft, Color colorRight)
    {
        Clear();
        StartCoroutine(TutorialStepOpenHack(text, colorLeft, colorRight));
    }

    private IEnumerator TutorialStepOpenHack(string text, Color colorLeft, Color colorRight)
    {
        // StartCoroutine runs a coroutine immediately up to its first yield, so these fields are
        // updated before TutorialStepOpen returns.
        this.colorLeft = colorLeft;
        this.colorRight = colorRight;

        tutorialStep.SetActive(true);

        SharedLogic.ObjectOriginalPosition left = tutorialStepOriginalPositions[0];
        SharedLogic.ObjectOriginalPosition right = tutorialStepOriginalPositions[1];
        SharedLogic.ObjectOriginalPosition middle = tutorialStepOriginalPositions[2];

        // Update Colors.
        middle.GameObject.transform.GetChild(0).GetComponent<Image>().color = colorLeft; // Middle Left Shadow.
        middle.GameObject.transform.localScale = Vector3.zero;
        // The text goes on the middle's child 1, the same slot the countdown uses.
        middle.GameObject.transform.GetChild(1).GetComponent<Text>().text = text;
        left.GameObject.transform.GetChild(1).GetComponent<Image>().color = colorLeft; // Left Image.
        right.GameObject.transform.GetChild(1).GetComponent<Image>().color = colorRight; // Right Image.

        // Start offscreen.
        left.GameObject.transform.localPosition = new Vector3(left.OriginalPosition.x - 500, left.OriginalPosition.y);
        right.GameObject.transform.localPosition = new Vector3(right.OriginalPosition.x + 500, left.OriginalPosition.y);

        // The remaining timing matches the overtime banner: the slide-out begins 1.8 s after the
        // call.
        yield return new WaitForSeconds(0.3f);

        // Slide in.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", left.OriginalPosition, "time", 0.5f, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", right.OriginalPosition, "time", 0.5f, "islocal", true));
        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.one * 1.25f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutQuint));

        yield return new WaitForSeconds(0.3f);

        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.one * 1f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInQuint));

        yield return new WaitForSeconds(0.2f);

        yield return new WaitForSeconds(1f);

        // Slide out.
        iTween.MoveTo(left.GameObject, iTween.Hash("position", new Vector3(left.OriginalPosition.x - 500, left.OriginalPosition.y), "time", 0.5f, "islocal", true));
        iTween.MoveTo(right.GameObject, iTween.Hash("position", new Vector3(right.OriginalPosition.x + 500, left.OriginalPosition.y), "time", 0.5f, "islocal", true));
        iTween.ScaleTo(middle.GameObject, iTween.Hash("scale", Vector3.zero, "time", 0.35f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
    }

    /// <summary>
    /// Target of the fade tweens' onUpdate callback, which iTween.Hash names as a string, so
    /// renaming this method breaks every fade. It writes the whole color, so any other change to
    /// the overlay's color during a tween is overwritten at the next step.
    /// </summary>
    private void UpdateColor(Color newColor)
    {
        fade.GetComponent<Image>().color = newColor;
    }
}

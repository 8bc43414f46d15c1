// The target challenge and its best time (issue 19).
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ChallengeTests
{
    static readonly string[] HitEveryTarget = { "touch Ball \"Target 1\"", "touch Ball \"Target 2\"", "touch Ball \"Target 3\"" };

    /// <summary>
    /// Reads the best-time label on the challenge menu through its TextController, not through the
    /// Text component.
    /// </summary>
    static string BestTime() { return Play.Get<TextController>("Challenge Best Time").String; }

    /// <summary>From the title to the highlighted challenge option, then into the challenge.</summary>
    static void ToChallenge()
    {
        // Submits past the title, then pulses the vertical axis down and back to 0. That moves the
        // selection exactly one option, onto Challenge 1, as the next assert checks.
        Play.Do("press 0 UISubmit", "wait 2", "axis 0 -1 UIVertical", "wait 0.05", "axis 0 0 UIVertical", "wait 0.2");
        Assert.Equal("Challenge 1", EventSystem.current.currentSelectedGameObject.name);
        // Before any run has finished, the label shows the empty placeholder rather than a time.
        Assert.Equal("-:--:---", BestTime());
        Play.Do("press 0 UISubmit", "wait 2");
    }

    /// <summary>Joins, waits the given time after GO! and hits every target; returns the completion text.</summary>
    static string Run(float seconds)
    {
        // The 3-second wait covers the countdown, so the extra wait starts at GO!. Run(0f)
        // therefore touches the targets right at GO!.
        Play.Do("press 0 Join", "wait 3", "wait " + seconds);
        Play.Do(HitEveryTarget);
        Play.Do("wait 1");
        return Play.Get<TextController>("Complete").String;
    }

    [Fact]
    public void EveryTargetHitSetsTheRecordAndTheMenuShowsIt()
    {
        Play.Start();
        ToChallenge();
        Assert.Equal("Challenge 1", SceneManager.GetActiveScene().name);
        // A first completion is always a new record. The stored value must be the timer's own time
        // and must also appear on the timer face.
        Assert.Equal("NEW RECORD", Run(0f));
        float record = Persistent<ChallengeStatsManager>.instance.recordTable["Challenge 1"];
        Assert.Equal(Play.Get<ChallengeTimer>("Timer").time, record);
        Assert.True(record > 1f && record < 3f, record.ToString());
        Assert.Equal(Play.Get<Text>("Timer/Face").text, BestTimeText(record));

        // Six seconds after completion the game is back on the main menu, with the challenge
        // option selected again and its label showing the new record.
        Play.Do("wait 6");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(Menu.MenuState.MainMenu, Persistent<Menu>.instance.State);
        Assert.Equal("Challenge 1", EventSystem.current.currentSelectedGameObject.name);
        Assert.Equal(BestTimeText(record), BestTime());

        // Run(2f) waits two seconds more than the first run, so it is slower. It reports COMPLETE,
        // and the stored record must not change.
        Play.Do("press 0 UISubmit", "wait 2");
        Assert.Equal("COMPLETE", Run(2f));
        Assert.Equal(record, Persistent<ChallengeStatsManager>.instance.recordTable["Challenge 1"]);
        Play.Do("wait 6");
        Assert.Equal(BestTimeText(record), BestTime());
        Play.NoErrors();
    }

    /// <summary>
    /// Formats minutes, seconds and milliseconds from truncated values. For example, 75.25 gives 75
    /// / 60 = 1, 75 % 60 = 15 and 75250 % 1000 = 250, so "1:15:250".
    /// </summary>
    static string BestTimeText(float time) { return string.Format("{0}:{1:00}:{2:000}", (int)time / 60, (int)time % 60, (int)(time * 1000) % 1000); }

    [Fact]
    public void RestartFromPauseBringsBackTheJoinPanelTargetsAndTimer()
    {
        Play.Start();
        ToChallenge();
        ChallengeManager challenge = Play.Get<ChallengeManager>("Game Manager");
        // Joins, touches Target 1 after the countdown, then pauses. The assertions that follow
        // show the target gone and the timer already running when the restart happens.
        Play.Do("press 0 Join", "wait 3", "touch Ball \"Target 1\"", "wait 1", "press 0 Start", "wait 1");
        Assert.True(challenge.StateIsPaused());
        Assert.False(Play.Find("Target 1").activeSelf);
        Assert.True(Play.Get<ChallengeTimer>("Timer").time > 0f);
        Play.Do("axis 0 -1 UIVertical", "wait 0.05", "axis 0 0 UIVertical", "wait 0.2");
        Assert.Equal("Restart Option", EventSystem.current.currentSelectedGameObject.name);
        Play.Do("press 0 UISubmit", "wait 1.5");
        Assert.True(challenge.StateIsSetup());
        // The restart removes every joined player as well as putting the targets and the timer
        // back.
        Assert.Empty(challenge.Players());
        // Back to full height; Bump then pulses it above.
        Assert.True(Play.Find("Join Leave").transform.localScale.y >= 1f);
        Assert.All(Play.Find("Targets").transform.Cast<Transform>(), t => Assert.True(t.gameObject.activeSelf));
        Assert.Equal("0:00:000", Play.Get<Text>("Timer/Face").text);
        // The restart swallows the next join (it may be the same button); the one after joins.
        Play.Do("press 0 Join", "wait 0.1", "press 0 Join", "wait 3");
        Assert.True(challenge.StateIsInProgress());
        Play.NoErrors();
    }
}

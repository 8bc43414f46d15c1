// The tutorial (issue 18): chosen on the title's menu, one player joins, readies up and learns lesson by lesson.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

public class TutorialTests
{

    /// <summary>From the title to the tutorial option, then join, stand on the floor and ready up.</summary>
    static Tutorial JoinAndReadyUp(string wait = "wait 2")
    {
        Play.Start();
        Play.Do("press 0 UISubmit", "wait 2");
        Play.Do(Down); Play.Do(Down); Play.Do(Down);
        Play.Do("press 0 UISubmit", "wait 2");
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        Assert.Equal("1/10", Count());
        Play.Do("press 0 Join", "wait 1", "place Player(Clone) -25 -31.25", "wait 0.2", "press 0 Ready Up", wait);
        return Play.Get<Tutorial>("Game Manager");
    }

    static string Count() { return Play.Get<Text>("Step Count").text; }

    static void PauseAndRestart()
    {
        Play.Do("press 0 Start", "wait 0.4");
        Play.Do(Down);
        Play.Do("press 0 UISubmit", "wait 0.1");
    }

    [Fact]
    public void LessonsAdvanceByInputAndRestartStartsOver()
    {
        Tutorial tutorial = JoinAndReadyUp();
        Assert.Equal("2/10", Count());
        Assert.Equal("MOVE", Play.Get<Text>("Step Name").text);
        Play.Do("axis 0 1 Move Horizontal", "wait 1");
        Assert.Equal("Progress 5", Play.Get<Image>("Progress Circle").sprite.name);
        Play.Do("wait 1.2", "axis 0 0 Move Horizontal", "wait 1.5");
        Assert.Equal("3/10", Count());
        Play.Do("press 0 Jump", "wait 0.3", "press 0 Jump", "wait 1.5");
        Assert.Equal("4/10", Count());
        Assert.Equal("STEP 4", Play.Get<Text>("Tutorial Step Flag/Badge/Text").text);

        // A fall out of the stage respawns the player at the spawn point.
        Play.Do("place Player(Clone) -25 -60", "wait 1");
        Assert.Equal(new Vector3(-25f, -31.25f), tutorial.Players()[0].transform.position);

        PauseAndRestart();
        Play.Do("wait 2");
        Assert.Empty(tutorial.Players());
        Assert.Equal("1/10", Count());
        Assert.True(Play.Find("Join Text").activeInHierarchy);
        Play.NoErrors();
    }

    [Fact]
    public void RestartDuringAStepTransitionKeepsTheFirstStep()
    {
        JoinAndReadyUp();
        Play.Do("axis 0 1 Move Horizontal", "wait 2.1", "axis 0 0 Move Horizontal");
        PauseAndRestart();
        Play.Do("press 0 Join", "wait 0.2");
        Assert.Equal("1/10", Count());
        Assert.Equal("READY UP", Play.Get<Text>("Step Name").text);
        // Readying up while the step from before the restart is still pending moves on one step only.
        Play.Do("press 0 Ready Up", "wait 2");
        Assert.Equal("2/10", Count());
        Play.NoErrors();
    }

    [Fact]
    public void PlayersDroppedJustBeforeTheStartLeaveTheTutorialOpenToJoin()
    {
        Tutorial tutorial = JoinAndReadyUp("wait 0.7");
        Play.Do("press 0 Start", "wait 0.4");
        Play.Do(Down); Play.Do(Down);
        Play.Do("press 0 UISubmit", "wait 2", "press 0 Join", "wait 0.2", "press 0 Join", "wait 0.5");
        Assert.True(tutorial.StateIsSetup());
        Assert.Single(tutorial.Players());
        Play.NoErrors();
    }
}

// Issue 17: the stage's slow motion and camera, in the "Tilt" stage reached through the menus as a player would.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageTests
{
    /// <summary>
    /// Move tilts UIVertical by way for 0.05 s, centres it and waits 0.2 s, so each call moves the
    /// menu selection one step in that direction.
    /// </summary>
    static string[] Move(float way) { return new[] { "axis 0 " + way + " UIVertical", "wait 0.05", "axis 0 0 UIVertical", "wait 0.2" }; }

    [Fact]
    public void GoalSlowsTimeThatComesBackToTheRuleSpeedWhileTheStaticCameraStaysCentred()
    {
        Play.Start();
        Play.Do("press 0 Jump", "wait 2");
        for (int i = 0; i < 4; i++) Play.Do(Move(-1));
        // Four steps then submit open the options, where three steps and a horizontal press switch
        // Static Camera on before cancelling back.
        Play.Do("press 0 UISubmit", "wait 1");
        for (int i = 0; i < 3; i++) Play.Do(Move(-1));
        Play.Do("press 0 UIHorizontal", "wait 0.3", "press 0 UICancel", "wait 1");
        Assert.Equal("ON", Play.Get<OptionController>("Static Camera Option").GetItem());
        // Four steps the other way return the selection to the entry that opens stage select.
        for (int i = 0; i < 4; i++) Play.Do(Move(1));
        // Stage select: Chaos mode (time speed FAST, 1.25), then the Tilt stage.
        Play.Do("press 0 UISubmit", "wait 1", "press 0 UIMode", "wait 0.3", "press 0 UIHorizontal", "wait 0.3",
            "press 0 UIHorizontal", "wait 0.3", "press 0 UISubmit", "wait 0.5");
        Play.Do(Move(-1));
        Play.Do("press 0 UISubmit", "wait 4");
        Assert.Equal("Tilt", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        Game game = Play.Get<Game>("Game Manager");
        Camera camera = Play.Get<Camera>("Game Camera");
        Play.Do("press 0 Join", "press 1 Join", "wait 0.5");
        // Before ready-up the camera is checked with player 0 at two different x positions, and
        // both times it keeps size 47.5 and stays at (0, 0, -10).
        foreach (float x in new[] { -70f, -5f })
        {
            game.Players()[0].transform.position = new Vector3(x, -31f);
            Play.Do("wait 1");
            Assert.Equal(47.5f, camera.orthographicSize, 2);
            Assert.True(Vector3.Distance(new Vector3(0f, 0f, -10f), camera.transform.position) < 0.01f);
        }
        Play.Do("press 0 Ready Up", "press 1 Ready Up", "wait 6");
        Assert.Equal(Game.GameState.InProgress, game.State);
        // 1.25 is the FAST time speed chosen for Chaos mode.
        Assert.Equal(1.25f, Time.timeScale);

        // The ball is placed at x -74 and touches the left goal's backboard, which scores for
        // player 2.
        Play.Do("place Ball -74 0", "touch Ball \"Goal Left/Backboard\"", "wait 0.1");
        Assert.True(Time.timeScale < 0.05f, "time scale " + Time.timeScale);
        // During the goal's slow motion the camera leaves y 0 even with Static Camera on, and
        // returns to it once time is back to normal.
        Assert.NotEqual(0f, camera.transform.position.y);
        Play.Do("wait 3");
        // Time returns to the mode's 1.25, not to 1.
        Assert.Equal(1.25f, Time.timeScale);
        Assert.Equal("1", Play.Get<TextController>("Player 2 Score").String);
        Assert.Equal(47.5f, camera.orthographicSize, 2);
        Assert.Equal(0f, camera.transform.position.y, 1);
        Play.NoErrors();
    }
}

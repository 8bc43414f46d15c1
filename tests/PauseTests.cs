// The pause menu and the win screen (issue 14): pausing and resuming, the pause options, the win screen,
// rematch and restart.
using System.Linq;
using Rewired;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

public class PauseTests
{
    static readonly string[] Down = { "axis 0 -1 UIVertical", "wait 0.05", "axis 0 0 UIVertical", "wait 0.3" };
    static readonly string[] Up = { "axis 0 1 UIVertical", "wait 0.05", "axis 0 0 UIVertical", "wait 0.3" };
    static readonly string[] Left = { "axis 0 -1 UIHorizontal", "wait 0.05", "axis 0 0 UIHorizontal", "wait 0.3" };
    static readonly string[] Right = { "press 0 UIHorizontal", "wait 0.3" };
    // Stage select's rules screen: win score 3, game time 0:30, and back.
    static readonly string[] ShortMatch = new[] { "press 0 UIMode", "wait 0.3", "press 0 UIOptions", "wait 1" }
        .Concat(Down).Concat(Left).Concat(Down).Concat(Right).Append("press 0 UICancel").Append("wait 1").ToArray();
    static readonly string[] Goal = { "place Ball -70 0", "touch Ball \"Goal Left/Backboard\"" };


    static bool Active(string path) { return Play.Find(path).activeInHierarchy; }

    static float Rumble(int player) { return ReInput.players.GetPlayer(player).controllers.Joysticks[0].vibrationLeftMotor; }

    /// <summary>From the main menu with "play a match" selected: stage select, the mode or rules there, the Standard
    /// stage, two players joined (0 on the left, 1 on the right) and, when ready, readied until play runs.</summary>
    static Game Match(string[] stageSelect, bool ready = true)
    {
        Play.Do("press 0 UISubmit", "wait 1");
        Play.Do(stageSelect);
        Play.Do("press 0 UISubmit", "wait 3", "press 0 Join", "press 1 Join", "wait 1");
        if (ready) Play.Do("press 0 Ready Up", "press 1 Ready Up", "wait 6");
        return Play.Get<Game>("Game Manager");
    }

    [Fact]
    public void PauseByOnePlayerThenWinScreenShowsTheWinnerAndRematch()
    {
        Play.Start();
        Play.Do("press 0 Jump", "wait 2");
        Game game = Match(ShortMatch);
        Assert.Equal(Game.GameState.InProgress, game.State);

        // The second press comes while the menu still slides in, and is ignored.
        Play.Do("press 0 Start", "press 0 Start", "wait 0.5");
        Assert.Equal(Game.GameState.Paused, game.State);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Resume Option", Selected());
        Assert.True(Active("In Progress Options/Restart Option"));
        Assert.Equal("Standard STAGE - Custom MODE", Shown("Stage And Mode"));
        Assert.Equal(game.Team.ColorLeftMain, Play.Get<TextController>("Stage And Mode").texts[2].color);
        Assert.Equal(new[] { 0 }, EventSystem.current.GetComponent<RewiredStandaloneInputModule>().RewiredPlayerIds);
        Play.Do("press 1 Start", "wait 0.5", "press 1 UISubmit", "wait 0.5");
        Assert.Equal(Game.GameState.Paused, game.State);
        Play.Do("press 0 Start", "wait 0.5");
        Assert.Equal(Game.GameState.InProgress, game.State);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("Menu Options"));
        // Paused again while the panels still slide out: the menu stays open.
        Play.Do("press 0 Start", "wait 0.5", "press 0 Start", "wait 0.2", "press 0 Start", "wait 0.5");
        Assert.True(Active("Menu Options"));
        Assert.Equal("Resume Option", Selected());
        Play.Do("press 0 Start", "wait 0.5");

        // The right team scores three and wins; the win screen opens 2 s after the banner.
        for (int i = 0; i < 3; i++) Play.Do(Goal.Append("wait 10").ToArray());
        Assert.Equal(Game.GameState.Paused, game.State);
        Assert.Equal(Game.GameState.Player2Wins, game.UnpauseState);
        Assert.Equal(1f, Rumble(1));
        Assert.Equal(0f, Rumble(0));
        Assert.Equal("Yellow", Play.Get<Text>("Left Flag/Name").text);
        Assert.Equal("Orange", Play.Get<Text>("Right Flag/Name").text);
        Assert.Equal("0", Play.Get<Text>("Left Flag/Score").text);
        Assert.Equal("3", Play.Get<Text>("Right Flag/Score").text);
        Assert.Matches(@"^00:\d\d LEFT$", Shown("Time Expired"));
        Assert.True(Active("Right Flag/Crown"));
        Assert.False(Active("Left Flag/Crown"));
        Assert.Equal("PLAYER 1", Play.Get<Text>("Left Stats/One Player/Card 1/Player Name").text);
        Assert.Equal("PLAYER 2", Play.Get<Text>("Right Stats/One Player/Card 1/Player Name").text);
        Assert.Equal("0 GOALS\n0 SAVES", Shown("Right Stats/One Player/Card 1/Main Stats"));
        Assert.True(Active("Right Stats/One Player/Card 1/Not Ready"));

        // Each player's Ready Up readies their own card; with both ready the options rise for everyone.
        Play.Do("press 0 Ready Up", "wait 0.5");
        Assert.True(Active("Left Stats/One Player/Card 1/Ready"));
        Assert.False(Active("Right Stats/One Player/Card 1/Ready"));
        Assert.False(Active("Complete Options"));
        Play.Do("press 1 Ready Up", "wait 1");
        Assert.True(Active("Complete Options"));
        Assert.Equal("Rematch Option", Selected());
        Assert.Equal(10, EventSystem.current.GetComponent<RewiredStandaloneInputModule>().RewiredPlayerIds.Length);

        // REMATCH: the same teams, scores 0, the rematch banner, then 3, 2, 1 from the 6 s countdown.
        PlayerController left = game.Players()[0];
        Play.Do("press 1 UISubmit", "wait 1.5");
        Assert.Equal(Game.GameState.FirstCountdown, game.State);
        Assert.Equal("0", Shown("Player 2 Score"));
        Assert.Equal(Game.Side.Left, left.Team());
        Assert.True(Active("Rematch Flag"));
        Assert.False(Active("Win Options"));
        Play.Do("wait 2.2");
        Assert.Equal("3", Play.Get<Text>("Countdown Flag/Badge/Text").text);
        Play.Do("wait 3.5");
        Assert.Equal(Game.GameState.InProgress, game.State);
        Play.NoErrors();
    }

    [Fact]
    public void RestartFromPauseAndFromTheWinScreenGoesBackToSetup()
    {
        Play.Start();
        // Vibration off in the settings, back up to "play a match".
        Play.Do("press 0 Jump", "wait 2");
        for (int i = 0; i < 4; i++) Play.Do(Down);
        Play.Do("press 0 UISubmit", "wait 1");
        Play.Do(Down);
        Play.Do(Down);
        Play.Do(Left);
        Assert.Equal("Vibration Option", Selected());
        Play.Do("press 0 UICancel", "wait 1");
        for (int i = 0; i < 4; i++) Play.Do(Up);
        Assert.Equal("Play Option", Selected());
        Game game = Match(ShortMatch);

        // RESTART from the pause menu, mid-match after a goal.
        Play.Do(Goal);
        Play.Do("wait 8", "press 0 Start", "wait 0.5");
        Play.Do(Down);
        Assert.Equal("Restart Option", Selected());
        Play.Do("press 0 UISubmit", "wait 1");
        Assert.Equal(Game.GameState.Setup, game.State);
        Assert.Equal("0", Shown("Player 2 Score"));
        Assert.Equal("00:30", Shown("Game Timer/Timer"));
        Assert.All(game.Players(), p => Assert.False(p.ReadiedUp));

        // Play again: the right team scores three and wins, with no rumble for the winner (vibration off).
        Play.Do("press 0 Ready Up", "press 1 Ready Up", "wait 6");
        for (int i = 0; i < 3; i++) Play.Do(Goal.Append("wait 10").ToArray());
        Assert.Equal(Game.GameState.Player2Wins, game.UnpauseState);
        Assert.Equal(0f, Rumble(1));

        // Holding Ready Up 1.5 s readies every card; RESTART closes the win screen and clears the match.
        Play.Do("hold 0 Ready Up", "wait 1.6", "release 0 Ready Up", "wait 1");
        Assert.True(Active("Right Stats/One Player/Card 1/Ready"));
        Assert.Equal("Rematch Option", Selected());
        Play.Do(Down);
        Play.Do("press 0 UISubmit", "wait 1");
        Assert.Equal(Game.GameState.Setup, game.State);
        Assert.False(Active("Win Options"));
        Assert.True(Active("Game Timer/Timer"));
        Assert.Equal("00:30", Shown("Game Timer/Timer"));
        Assert.Equal("0", Shown("Player 2 Score"));
        Play.NoErrors();
    }

    [Fact]
    public void ControlsBackDropPlayersAndStageSelect()
    {
        Play.Start();
        Play.Do("press 0 Jump", "wait 2");
        // Classic mode: kick and tether without their super moves.
        Game game = Match(new[] { "press 0 UIMode", "wait 0.3", "press 0 UIHorizontal", "wait 0.3", "press 0 UISubmit", "wait 0.5" }, ready: false);
        Play.Do("press 0 Start", "wait 0.5");
        Assert.True(Active("Setup Options/Drop Players Option"));
        Assert.False(Active("In Progress Options"));

        Play.Do(Down);
        Play.Do("press 0 UISubmit", "wait 0.5");
        Assert.Equal("Controls Resume Option", Selected());
        Assert.True(Active("Controls Header"));
        Assert.Equal(Color.white, Play.Get<Image>("Controls Options/Kick").color);
        Assert.Equal(Color.white, Play.Get<Image>("Controls Options/Tether").color);
        foreach (string grey in new[] { "Super Kick", "Super Tether", "Charge", "Left Arrow", "Right Arrow" })
            Assert.Equal(Color.gray, Play.Get<Image>("Controls Options/" + grey).color);
        Play.Do(Down);
        Play.Do("press 0 UISubmit", "wait 0.5");
        Assert.Equal("Resume Option", Selected());
        Assert.False(Active("Controls Options"));

        Play.Do(Down);
        Play.Do(Down);
        Play.Do("press 0 UISubmit", "wait 1");
        Assert.Empty(game.Players());
        Assert.Equal(Game.GameState.Setup, game.State);
        Assert.False(Active("Menu Options"));

        Play.Do("press 0 Start", "wait 0.5");
        for (int i = 0; i < 3; i++) Play.Do(Down);
        Assert.Equal("Stage Select Option", Selected());
        Play.Do("press 0 UISubmit", "wait 3");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(Menu.MenuState.StageSelect, Menu.instance.State);
        Assert.Equal("Standard", Selected());
        Play.NoErrors();
    }

    [Fact]
    public void PlayersDroppedWhileTheStartIsPendingLeaveTheMatchOpenToJoin()
    {
        Play.Start();
        Play.Do("press 0 Jump", "wait 2");
        Game game = Match(new string[0], ready: false);
        Play.Do("press 0 Ready Up", "press 1 Ready Up", "wait 0.1", "press 0 Start", "wait 0.5");
        Play.Do(Down);
        Play.Do(Down);
        Play.Do("press 0 UISubmit", "wait 3", "press 0 Join", "wait 0.2", "press 0 Join", "wait 0.5");
        Assert.Equal(Game.GameState.Setup, game.State);
        Assert.Single(game.Players());
        Play.NoErrors();
    }
}

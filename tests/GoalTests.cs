// Goals, shields, win conditions and the match clock (issue 13).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class GoalTests
{

    /// <summary>From the title to stage select, the menu steps given (mode changer, rules screen), then two players
    /// join "Standard", ready up and play.</summary>
    internal static Game Match(params string[] menu)
    {
        Play.Start();
        Play.Do("press 0 Jump", "wait 2", "press 0 UISubmit", "wait 1");
        Play.Do(menu);
        Play.Do("press 0 UISubmit", "wait 3", "press 0 Join", "press 1 Join", "wait 1", "press 0 Ready Up", "press 1 Ready Up");
        Game game = Play.Get<Game>("Game Manager");
        Until(game.StateIsInProgress);
        return game;
    }

    /// <summary>Runs frames until the condition holds.</summary>
    internal static void Until(Func<bool> done, float seconds = 20f)
    {
        for (float t = 0f; !done(); t += 0.1f)
        {
            Assert.True(t < seconds, "timed out");
            Play.Do("wait 0.1");
        }
    }

    /// <summary>The ball goes into a goal's backboard: into the right goal for the left team, and the other way.</summary>
    internal static void Score(Game.Side team)
    {
        Play.Do(team == Game.Side.Left ? "place Ball 74 0" : "place Ball -74 0", "touch Ball \"" + (team == Game.Side.Left ? "Goal Right" : "Goal Left") + "/Backboard\"");
    }


    static string Text(string path) { return Play.Get<Text>(path).text; }

    static bool Active(string path) { return Play.Find(path).activeInHierarchy; }

    internal static string[] Steps(params object[] steps)
    {
        return steps.SelectMany(s => s as string[] ?? new[] { (string)s }).ToArray();
    }

    /// <summary>Both players ready up on the win screen, then REMATCH.</summary>
    static void Rematch(Game game)
    {
        Until(game.StateIsPaused);
        Play.Do("wait 4", "press 0 Ready Up", "press 1 Ready Up", "wait 1", "press 0 UISubmit");
        Until(game.StateIsInProgress);
    }

    [Fact]
    public void GoalsUpToTheWinScoreEndTheMatchWithTheRightWinner()
    {
        Game game = Match();
        BallController ball = game.Balls()[0];

        // Player 2 kicks the ball into the left shield: it breaks, and regrows after the shields rule's 6 s.
        Play.Do("place Ball 20 -29.25", "press 1 Kick", "place Ball -50 -10", "touch Ball \"Goal Left/Shield\"");
        BoxCollider2D shield = Play.Get<BoxCollider2D>("Goal Left/Shield");
        AudioSource sound = Play.Get<AudioSource>("Game Manager");
        Assert.False(shield.enabled);
        Play.Do("wait 5.5");
        Assert.False(shield.enabled);
        Play.Do("wait 1");
        Assert.True(shield.enabled);
        Assert.Equal("Shield Regenerate", sound.lastPlayed.name);

        // A ball in the left goal scores for the right team; the scoreboard follows 0.8 s of game time later.
        Score(Game.Side.Right);
        Assert.False(ball.gameObject.activeSelf);
        Assert.Equal("0", Shown("Player 2 Score"));
        Until(() => Shown("Player 2 Score") == "1", 5f);
        Until(() => Text("Goal Flag/Right/Score") == "1", 5f);
        Assert.Equal("0", Text("Goal Flag/Left/Score"));
        Until(game.StateIsCountdown, 5f);
        Until(game.StateIsInProgress);

        for (int goals = 1; goals <= 4; goals++)
        {
            Score(Game.Side.Left);
            Until(game.StateIsCountdown, 5f);
            if (goals == 4) Until(() => Active("Match Point Flag"), 3f);
            Until(game.StateIsInProgress);
        }
        Assert.Equal("4", Shown("Player 1 Score"));

        Score(Game.Side.Left);
        Play.Do("wait 0.1");
        Assert.Equal(Game.GameState.Player1Wins, game.State);
        Until(() => Active("Game Flag"), 1f);
        Until(game.StateIsPaused, 10f);
        Play.Do("wait 4");
        Assert.Equal("5", Text("Left Flag/Score"));
        Assert.Equal("1", Text("Right Flag/Score"));
        Assert.True(Active("Left Flag/Crown"));
        Assert.False(Active("Right Flag/Crown"));
        Play.NoErrors();
    }

    [Fact]
    public void WinRules()
    {
        // Win score 1 with win by 2 and shields off (rules screen): 1-0 plays on, 2-0 wins, and no shield stands.
        Game game = Match(Steps("press 0 UIMode", "wait 0.3", "press 0 UIOptions", "wait 1", Down, Left, Left, Down, Down, Down, Left, Left,
            Down, Down, Down, Down, Down, Down, "press 0 UIHorizontal", "wait 0.3", "press 0 UICancel", "wait 1"));
        Assert.False(Play.Get<BoxCollider2D>("Goal Left/Shield").enabled);
        Assert.Equal(Color.clear, Play.Get<SpriteRenderer>("Goal Left/Shield").color);
        Score(Game.Side.Left);
        Until(game.StateIsCountdown, 5f);
        Until(game.StateIsInProgress);
        Score(Game.Side.Left);
        Play.Do("wait 0.1");
        Assert.Equal(Game.GameState.Player1Wins, game.State);
        Play.NoErrors();

        // Blitz (no goal limit) cut to 0:30 on the rules screen.
        game = Match(Steps("press 0 UIMode", "wait 0.3", "press 0 UIHorizontal", "wait 0.3", "press 0 UIHorizontal", "wait 0.3", "press 0 UIHorizontal",
            "wait 0.3", "press 0 UIOptions", "wait 1", Down, Down, Left, "press 0 UICancel", "wait 1"));
        Score(Game.Side.Left);
        string clock = Shown("Game Timer/Timer");
        Play.Do("wait 2");
        Assert.Equal(clock, Shown("Game Timer/Timer"));
        Until(game.StateIsCountdown, 5f);
        Until(game.StateIsInProgress);
        Play.Do("wait 2");
        Assert.NotEqual(clock, Shown("Game Timer/Timer"));
        // Time out with the left team ahead: last chance, and the ball touching the floor ends it for them.
        Until(() => game.LastChance, 40f);
        Assert.True(Active("Game Timer/Last Chance"));
        Assert.True(Active("Last Chance Flag"));
        Play.Do("touch Ball Floor", "wait 0.1");
        Assert.Equal(Game.GameState.Player1Wins, game.State);

        // The rematch starts over: 2-0 doesn't end it early; at time out the goal that tops the lead does.
        Rematch(game);
        Assert.True(game.GameTime > 29f);
        for (int goals = 0; goals < 2; goals++)
        {
            Score(Game.Side.Left);
            Until(game.StateIsCountdown, 5f);
            Until(game.StateIsInProgress);
        }
        Until(() => game.LastChance, 40f);
        Score(Game.Side.Left);
        Play.Do("wait 0.1");
        Assert.Equal(Game.GameState.Player1Wins, game.State);

        // A tie at time out: overtime, where the floor ends nothing and the next goal wins.
        Rematch(game);
        Until(() => Active("Game Timer/Overtime"), 40f);
        Assert.True(Active("Overtime Flag"));
        Play.Do("touch Ball Floor", "wait 0.5");
        Assert.True(game.StateIsInProgress());
        Score(Game.Side.Right);
        Play.Do("wait 0.1");
        Assert.Equal(Game.GameState.Player2Wins, game.State);
        Play.NoErrors();
    }
}

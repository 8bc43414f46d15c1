// Player stats and commentary (issue 15): what players do is counted, said in bubbles and shown on the win screen.
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class StatsTests
{
    static readonly string[] Right = { "press 0 UIHorizontal", "wait 0.3" };

    /// <summary>Whether the player's bubble (Short, Medium or Long) shows that text.</summary>
    static bool Says(PlayerController player, string bubble, string text)
    {
        Transform b = player.transform.Find("Commentary/" + bubble);
        return b.gameObject.activeInHierarchy && b.Find("Text").GetComponent<Text>().text == text;
    }

    static string Card(string side, string stats) { return Play.Get<TextController>(side + " Stats/One Player/Card 1/" + stats).String; }

    [Fact]
    public void GoalsAndSavesAreCreditedOnTheCards()
    {
        // Win score 3 on the rules screen.
        Game game = GoalTests.Match(GoalTests.Steps("press 0 UIMode", "wait 0.3", "press 0 UIOptions", "wait 1", Down, Left, "press 0 UICancel", "wait 1"));
        PlayerController first = game.Players()[0], second = game.Players()[1];

        // Player 2 kicks the ball toward the left goal through its shield; player 1, on their own half, kicks it away.
        Play.Do("place Ball 20 -29.25", "press 1 Kick", "place Ball -50 -10", "touch Ball \"Goal Left/Shield\"", "wait 0.2",
            "place Player(Clone) -53 -16", "press 0 Kick");
        GoalTests.Until(() => Says(first, "Medium", "SAVE!"), 2f);

        // Player 2's kick into the left goal is their goal.
        Play.Do("wait 1", "place Player(Clone) -25 -31.25", "place Ball 20 -29.25", "press 1 Kick");
        GoalTests.Score(Game.Side.Right);
        GoalTests.Until(() => Says(second, "Medium", "GOAL!"), 3f);
        GoalTests.Until(game.StateIsCountdown, 5f);
        GoalTests.Until(game.StateIsInProgress);

        // A goal straight after their own shield break is a sandwich.
        Play.Do("place Ball 20 -29.25", "press 1 Kick", "place Ball -74 0", "touch Ball \"Goal Left/Shield\"", "touch Ball \"Goal Left/Backboard\"");
        GoalTests.Until(() => Says(second, "Long", "SANDWICH!"), 3f);
        GoalTests.Until(game.StateIsCountdown, 5f);
        GoalTests.Until(game.StateIsInProgress);

        Play.Do("place Ball 20 -29.25", "press 1 Kick");
        GoalTests.Score(Game.Side.Right);
        GoalTests.Until(game.StateIsPaused, 10f);
        Play.Do("wait 4");
        Assert.Equal("PLAYER 1", Play.Get<Text>("Left Stats/One Player/Card 1/Player Name").text);
        Assert.Equal("0 GOALS\n1 SAVE", Card("Left", "Main Stats"));
        Assert.StartsWith("1 KICK\n0 SUPER KICKS\n0 COUNTERS\n", Card("Left", "Extra Stats"));
        Assert.Equal("PLAYER 2", Play.Get<Text>("Right Stats/One Player/Card 1/Player Name").text);
        Assert.Equal("3 GOALS\n0 SAVES", Card("Right", "Main Stats"));
        Assert.Contains("4 KICKS\n", Card("Right", "Extra Stats"));
        Assert.Contains("2 SHIELD BREAKS\n1 SANDWICH\n", Card("Right", "Extra Stats"));
        Play.NoErrors();
    }

    [Fact]
    public void CardsListOnlyTheAbilitiesInPlay()
    {
        // Rules screen: win score 1, shields off, kick off, tether without super.
        Game game = GoalTests.Match(GoalTests.Steps("press 0 UIMode", "wait 0.3", "press 0 UIOptions", "wait 1", Down, Left, Left, Down, Down, Down, Left, Left,
            Down, Down, Down, Down, Right, Right, Down, Right, "press 0 UICancel", "wait 1"));
        GoalTests.Score(Game.Side.Left);
        GoalTests.Until(game.StateIsPaused, 10f);
        Play.Do("wait 4");
        Assert.Equal("0:00 TETHER TIME\n0 SANDWICHES\n0 BALL CLASHES\n0:00 AIR TIME\n0:00 WALL TIME\n", Card("Left", "Extra Stats"));
        Play.NoErrors();
    }
}

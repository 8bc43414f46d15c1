// Match setup (issue 11): players join, take sides, ready up and the first countdown starts play.
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
    /// <summary>
    /// Every test starts a fresh game and jumps straight to the Standard stage, skipping the menus.
    /// It returns that stage's Game component.
    /// </summary>
    static Game Stage()
    {
        Play.Start();
        Play.Do("scene Standard", "wait 0.5");
        return Play.Get<Game>("Game Manager");
    }

    [Fact]
    public void TwoPlayersJoinReadyUpAndPlayStarts()
    {
        Game game = Stage();
        Play.Do("press 0 Join", "press 1 Join", "wait 1");
        // Jersey numbers follow join order. The first player to join is placed on the left, the
        // second on the right.
        Assert.Equal(new[] { 1, 2 }, game.Players().Select(p => p.JerseyNumber));
        Assert.Equal(new[] { Game.Side.Left, Game.Side.Right }, game.Players().Select(p => p.Team().Value));
        Play.Do("press 0 Ready Up", "press 1 Ready Up", "wait 1.5");
        Assert.Equal(Game.GameState.FirstCountdown, game.State);
        // During the countdown the flag shows one of 3, 2 or 1. Four seconds later play has begun
        // and it shows GO!.
        Assert.Contains(Play.Get<Text>("Countdown Flag/Badge/Text").text, new[] { "3", "2", "1" });
        Play.Do("wait 4");
        Assert.Equal(Game.GameState.InProgress, game.State);
        Assert.Equal("GO!", Play.Get<Text>("Countdown Flag/Badge/Text").text);
        Play.NoErrors();
    }

    [Fact]
    public void ReadyingWithOneTeamStartsNothing()
    {
        Game game = Stage();
        Play.Do("press 0 Join", "press 1 Join", "wait 0.5");
        // Moves the second player to x = -10 before anyone readies. The next assert, two players
        // on the left team, shows this puts it on the left.
        game.Players()[1].transform.position = new Vector3(-10f, 4f);
        Play.Do("wait 0.5", "press 0 Ready Up", "press 1 Ready Up", "wait 2");
        Assert.Equal(2, game.Team.LeftTeam.Count);
        Assert.Equal(Game.GameState.Setup, game.State);
        Play.NoErrors();
    }

    [Fact]
    public void ColorRightCyclesTheTeamColour()
    {
        Game game = Stage();
        Play.Do("press 0 Join", "press 1 Join", "wait 0.5");
        Color left = game.Team.ColorLeftMain, right = game.Team.ColorRightMain;
        Play.Do("press 0 Color Right", "wait 0.1");
        Assert.NotEqual(left, game.Team.ColorLeftMain);
        // The new left colour must differ from both earlier main colours, and the left goal must
        // take it too.
        Assert.NotEqual(right, game.Team.ColorLeftMain);
        Assert.Equal(game.Team.ColorLeftMain, Play.Get<Goal>("Goal Left").Color);
        Play.NoErrors();
    }

    [Fact]
    public void UnreadyPlayerLeavesAndGivesBackItsNumber()
    {
        Game game = Stage();
        Play.Do("press 0 Join", "press 1 Join", "wait 1");
        PlayerController second = game.Players()[1];
        Play.Do("press 1 Exit", "wait 1");
        // Unity's == reports a destroyed object as null, so this shows the leaving player's object
        // was destroyed.
        Assert.True(second == null);
        Assert.Single(game.Players());
        Assert.Empty(game.Team.RightTeam);
        // Jersey 2 is back at the front of the queue of free numbers, and the Rewired player no
        // longer has an entry. Player 2 therefore joins with jersey 2.
        Assert.Equal(2, Menu.instance.AvailablePlayerIds.Peek());
        Assert.False(Menu.instance.Players.ContainsKey(ReInput.players.GetPlayer(1)));
        Play.Do("press 2 Join", "wait 0.5");
        Assert.Equal(2, game.Players()[1].JerseyNumber);
        // Unplugging player 2's controller removes that player, just as Exit does.
        Play.Do("unplug 2", "wait 1");
        Assert.Single(game.Players());
        Play.NoErrors();
    }
}

// The party lobby (issue 20): controllers join freely, DROP PLAYERS and Exit remove them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class PartyTests
{

    /// <summary>From the title through the party option into the lobby.</summary>
    static PartySetup ToParty()
    {
        Play.Start();
        // Submits past the title, then two steps down reach the party option.
        Play.Do("press 0 UISubmit", "wait 2");
        Play.Do(Down);
        Play.Do(Down);
        Assert.Equal("Party Option", EventSystem.current.currentSelectedGameObject.name);
        Play.Do("press 0 UISubmit", "wait 2");
        Assert.Equal("Party", SceneManager.GetActiveScene().name);
        return Play.Get<PartySetup>("Game Manager");
    }


    [Fact]
    public void ThreeJoinInDistinctColoursAndDropPlayersRemovesThem()
    {
        PartySetup party = ToParty();
        Play.Do("press 0 Join", "press 1 Join", "press 2 Join", "wait 1");
        List<PlayerController> players = party.Players();
        // Ids follow join order, and each player takes the next colour in PlayerColor's list.
        Assert.Equal(new[] { 0, 1, 2 }, players.Select(p => p.PlayerId()));
        Assert.Equal(PlayerColor.GetColorList().Take(3), players.Select(p => p.PlayerColor()));
        // One sound plays on the game manager per join.
        Assert.Equal(3, Play.Get<AudioSource>("Game Manager").oneShots.Count);

        Play.Do("press 0 Start", "wait 1");
        Assert.True(party.StateIsPaused());
        // From the pause menu, two steps down reach DROP PLAYERS.
        Play.Do(Down);
        Play.Do(Down);
        Assert.Equal("Drop Players Option", Selected());
        Play.Do("press 0 UISubmit", "wait 1");
        Assert.Empty(party.Players());
        // Dropping destroys every player object as well as emptying the list, and the lobby
        // returns to setup.
        Assert.DoesNotContain(Engine.SceneObjects, go => go.name == "Player(Clone)");
        Assert.True(party.StateIsSetup());
        Play.NoErrors();
    }

    [Fact]
    public void FourAtMostExitLeavesAndStageSelectGoesToTheMainMenu()
    {
        PartySetup party = ToParty();
        // Five controllers press Join but only four players are added, each in a different colour.
        Play.Do("press 0 Join", "press 1 Join", "press 2 Join", "press 3 Join", "press 4 Join", "wait 1");
        Assert.Equal(4, party.Players().Count);
        Assert.Equal(4, party.Players().Select(p => p.PlayerColor()).Distinct().Count());
        // A fifth pad plugged in: the four paddles stay lit.
        Play.Do("plug 4 00000000-0000-0000-0000-000000000001", "wait 0.1");
        Assert.True(Play.Get<UnityEngine.UI.Image>("Paddle 4").enabled);

        // RESUME while the menu still slides in is refused, and the players stay paused with it.
        Play.Do("press 0 Start", "wait 0.05", "press 0 UISubmit", "wait 0.5");
        Assert.True(party.StateIsPaused());
        Assert.Equal("Resume Option", Selected());
        // Submitting once the menu has settled resumes, and the lobby returns to setup.
        Play.Do("press 0 UISubmit", "wait 0.5");
        Assert.True(party.StateIsSetup());

        PlayerController second = party.Players()[1];
        Play.Do("press 1 Exit", "wait 1");
        Assert.True(second == null);
        // The remaining players keep their own ids. Nothing is renumbered after player 1 leaves.
        Assert.Equal(new[] { 0, 2, 3 }, party.Players().Select(p => p.PlayerId()));

        Play.Do("press 0 Start", "wait 1");
        // Three steps down in the pause menu reach the stage select option, which goes back to the
        // main menu with the play option selected.
        Play.Do(Down); Play.Do(Down); Play.Do(Down);
        Assert.Equal("Stage Select Option", Selected());
        Play.Do("press 0 UISubmit", "wait 3");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(Menu.MenuState.MainMenu, Persistent<Menu>.instance.State);
        Assert.Equal("Play Option", Selected());
        Play.NoErrors();
    }
}

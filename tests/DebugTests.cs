// The debug menu (issue 21): a long press of Debug opens it and stops time, "add player" adds a player without a
// controller, a short press closes it; the Joy-Con demo toggle.
using System.Linq;
using Rewired;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Play;

public class DebugTests
{
    /// <summary>
    /// A one-step downward pulse on the given player's UI axis. It waits 0.3 seconds afterwards so
    /// the selection has settled before the next assert.
    /// </summary>
    static string[] Down(int player)
    {
        return new[] { "axis " + player + " -1 UIVertical", "wait 0.05", "axis " + player + " 0 UIVertical", "wait 0.3" };
    }

    static bool Open() { return Play.Find("Debug Canvas").activeInHierarchy; }

    /// <summary>
    /// Returns the ids of every Rewired player whose controller list holds the joystick. A
    /// one-element result means exactly one player owns it.
    /// </summary>
    static int[] Owners(Joystick joystick)
    {
        return ReInput.players.Players.Where(p => p.controllers.Controllers.Contains(joystick)).Select(p => p.id).ToArray();
    }

    [Fact]
    public void LongPressOpensAddPlayerJoinsWithoutControllerShortPressCloses()
    {
        Play.Start();
        Play.Do("press 0 UISubmit", "wait 2", "scene Standard", "wait 0.5", "press 0 Join", "wait 1");
        Game game = Play.Get<Game>("Game Manager");
        // Holding Debug for 1.1 seconds counts as the long press that opens the menu. The single
        // "press" at the end of the test is the short press that closes it.
        Play.Do("hold 0 Debug", "wait 1.1", "release 0 Debug", "wait 0.1");
        Assert.True(Open());
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Clear Debug Log", Selected());
        // Only player 0, who opened the menu, drives the UI module. That is why player 1's Down
        // just below leaves the selection where it was.
        Assert.Equal(new[] { 0 }, EventSystem.current.GetComponent<RewiredStandaloneInputModule>().RewiredPlayerIds);
        Play.Do(Down(1));
        Assert.Equal("Clear Debug Log", Selected());

        Play.Do(Down(0));
        Assert.Equal("Add Player", Selected());
        Play.Do("press 0 UISubmit", "wait 0.1");
        Assert.Equal(2, game.Players().Count);
        PlayerController dummy = game.Players()[1];
        // The added player owns no controllers, yet it still gets the next free jersey number, 2.
        Assert.Empty(dummy.Player.controllers.Controllers);
        Assert.Equal(2, dummy.JerseyNumber);

        Play.Do("press 0 Debug", "wait 1");
        Assert.False(Open());
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Selected());
        // After the menu closes, the added player stands on the right side.
        Assert.Equal(Game.Side.Right, dummy.Team());
        // A real controller still joins.
        Play.Do("press 1 Join", "wait 1");
        // Players are listed in join order, so the controller-less player's id sits between player
        // 0 and player 1, who joined after it.
        Assert.Equal(new[] { 0, dummy.PlayerId(), 1 }, game.Players().Select(p => p.PlayerId()));
        Play.NoErrors();
    }

    [Fact]
    public void MainMenuOffersNoAddPlayerAndJoyConDemoTakesBothJoyCons()
    {
        Play.Start();
        Play.Do("press 0 Jump", "wait 2");
        Assert.Equal("Play Option", Selected());
        // Player 2 opens the debug menu from the main menu. Its inputs drive the menu for the rest
        // of the test.
        Play.Do("hold 2 Debug", "wait 1.1", "release 2 Debug", "wait 0.1");
        Assert.True(Open());
        // The console is forced visible first, so that the following submit on the first option,
        // Clear Debug Log, can be seen to hide it.
        Debug.developerConsoleVisible = true;
        Play.Do("press 2 UISubmit", "wait 0.1");
        Assert.False(Debug.developerConsoleVisible);

        // Neither "add player" nor the demo toggle (no Joy-Cons yet) can be chosen.
        Toggle demo = Play.Get<Toggle>("Joy-Con Demo");
        Assert.False(Play.Get<Button>("Add Player").interactable);
        Assert.False(demo.interactable);
        Play.Do(Down(2));
        Assert.Equal("Clear Debug Log", Selected());
        // Plugs two controllers into slots 4 and 5. The last two joysticks in Rewired's list are
        // taken as the ones just plugged, left then right.
        Play.Do("plug 4 3eb01142-da0e-4a86-8ae8-a15c2b1f2a04", "plug 5 605dc720-1b38-473d-a459-67d5857aa6ea", "wait 0.1");
        Joystick left = ReInput.controllers.Joysticks[^2], right = ReInput.controllers.Joysticks[^1];
        Play.Do(Down(2));
        Assert.Equal("Joy-Con Demo", Selected());
        Assert.True(demo.interactable);
        Play.Do("press 2 UISubmit", "wait 0.1");
        Assert.True(demo.isOn);
        // With the demo on, player 9 owns both joysticks and no other player owns either.
        Assert.Equal(new[] { 9 }, Owners(left));
        Assert.Equal(new[] { 9 }, Owners(right));
        Play.Do("press 2 UISubmit", "wait 0.1");
        Assert.False(demo.isOn);
        // Each is handed on through every player without a controller and stays with the last: left 8, right 9.
        Assert.Equal(new[] { 8 }, Owners(left));
        Assert.Equal(new[] { 9 }, Owners(right));

        Play.Do("press 2 Debug", "wait 0.5");
        Assert.False(Open());
        // Closing the menu restores the selection it had before it opened.
        Assert.Equal("Play Option", Selected());
        Play.NoErrors();
    }
}

// The menu jobs: title screen, stage select's mode changer, the rules screen and custom preset, the settings.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests
{
    /// <summary>
    /// Passes the title with Jump and submits the selected option, which leads to stage select.
    /// </summary>
    static void ToStageSelect() { Play.Do("press 0 Jump", "wait 2", "press 0 UISubmit", "wait 1"); }

    [Fact]
    public void TitleThenPlayOptionThenTitleAgain()
    {
        Play.Start();
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Null(Selected());
        Assert.Equal("v0.9.0", Play.Get<Text>("Version").text);
        Play.Do("press 0 Jump", "wait 2");
        GameObject play = EventSystem.current.currentSelectedGameObject;
        Assert.Equal("Play Option", play.name);
        // Cancelling from the play option goes back to the title. The selected option's object is
        // destroyed, which Unity's == reports as null, while the scene stays Main Menu.
        Play.Do("press 0 UICancel", "wait 4");
        Assert.True(play == null);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Null(Selected());
        Play.NoErrors();
    }

    [Fact]
    public void ModeChangerCancelPutsTheModeBackAndAcceptOpensTheStageInThatMode()
    {
        Play.Start();
        ToStageSelect();
        Assert.Equal("Standard", Selected());
        Assert.NotNull(Play.Find("Stage Preview/Standard Preview(Clone)"));
        // Opens the mode changer and steps right twice, from Standard to Chaos. While the changer
        // is open, the play button reads ACCEPT and the rules already hold the Chaos preset with 3
        // balls.
        Play.Do("press 0 UIMode", "wait 0.3", "press 0 UIHorizontal", "wait 0.3", "press 0 UIHorizontal", "wait 0.3");
        Assert.Equal("ACCEPT", Play.Get<Text>("Play Button/Text").text);
        Assert.Equal("Chaos Mode", Shown("Mode Option/Value"));
        Assert.Equal("Chaos", RulesManager.instance.CurrentRules.presetName);
        Assert.Equal(3, RulesManager.instance.CurrentRules.ballCount);
        // Cancelling puts the preset back to Standard and the button back to PLAY.
        Play.Do("press 0 UICancel", "wait 0.5");
        Assert.Equal("Standard", RulesManager.instance.CurrentRules.presetName);
        Assert.Equal("PLAY", Play.Get<Text>("Play Button/Text").text);
        Assert.Equal("Standard", Selected());
        // The same steps, then accept. Chaos stays chosen, and no scene transition has started
        // yet.
        Play.Do("press 0 UIMode", "wait 0.3", "press 0 UIHorizontal", "wait 0.3", "press 0 UIHorizontal", "wait 0.3", "press 0 UISubmit", "wait 0.5");
        Assert.Equal("Chaos", RulesManager.instance.CurrentRules.presetName);
        Assert.Equal("PLAY", Play.Get<Text>("Play Button/Text").text);
        Assert.Equal(SceneTransition.SceneTransitionState.Idle, SceneTransition.State);
        // Submits to play, joins and pauses. The pause menu then shows both the stage and the
        // mode.
        Play.Do("press 0 UISubmit", "wait 2", "press 0 Join", "wait 0.5", "press 0 Start", "wait 0.5");
        Assert.Equal("Standard", SceneManager.GetActiveScene().name);
        Assert.Equal("Chaos", RulesManager.instance.CurrentRules.presetName);
        Assert.Equal("Standard STAGE - Chaos MODE", Shown("Stage And Mode"));
        Play.NoErrors();
    }

    [Fact]
    public void ChangedRuleBecomesCustomPresetSavedAndRestored()
    {
        Play.Start();
        ToStageSelect();
        // Opens the mode changer, then the rules screen, where the preset option is selected.
        Play.Do("press 0 UIMode", "wait 0.3", "press 0 UIOptions", "wait 1");
        Assert.Equal("Preset Option", Selected());
        Play.Do(Down);
        // The tool tip asserted below shows the win-score rule is selected. One horizontal press
        // sets it to 7, and the preset becomes Custom.
        Play.Do("press 0 UIHorizontal", "wait 0.3");
        Assert.Equal("Set the number of goals needed to win.", Shown("Tool Tip/Summary"));
        Assert.Equal("Custom", Shown("Preset Option/Value"));
        Assert.Equal(7, RulesManager.instance.CurrentRules.winScore);
        Play.Do("press 0 UICancel", "wait 1");
        Assert.Equal("Standard", Selected());
        // The custom preset file stores winScore as the string "7".
        Assert.Contains("\"winScore\":\"7\"", File.ReadAllText(Path.Combine(Play.DataFolder, "customPreset.dat")));
        // Leaving the main menu reloads it; the reloaded preset option shows Custom from its first frame.
        GameObject option = Play.Find("Preset Option");
        // Steps single frames until a different Preset Option object exists. The checks below then
        // run on the reloaded option's first frame.
        Play.Do("press 0 UICancel", "wait 1", "press 0 UICancel");
        while (Play.Find("Preset Option") == option) Engine.Frame();
        Assert.Equal("Custom", Play.Get<OptionController>("Preset Option").GetItem());
        Assert.Equal("Custom Mode", Play.Get<OptionController>("Mode Option").GetItem());
        Play.NoErrors();

        // Restarts the game while keeping the saved files, so the custom preset must load from
        // disk.
        Play.Start(keepData: true);
        ToStageSelect();
        Play.Do("press 0 UIMode", "wait 0.3");
        // One step left from Standard reaches Custom Mode, with the saved win score of 7.
        Play.Do(Left);
        Assert.Equal("Custom Mode", Shown("Mode Option/Value"));
        Assert.Equal("Custom", RulesManager.instance.CurrentRules.presetName);
        Assert.Equal(7, RulesManager.instance.CurrentRules.winScore);
        Play.NoErrors();
    }

    [Fact]
    public void SettingsApplyAtOnceAreSavedAndComeBack()
    {
        Play.Start();
        Play.Do("press 0 Jump", "wait 2");
        // Four steps down from the play option reach the option that opens the settings, where
        // Music Volume is selected.
        for (int i = 0; i < 4; i++) Play.Do(Down);
        Play.Do("press 0 UISubmit", "wait 1");
        Assert.Equal("Music Volume Option", Selected());
        Play.Do(Left);
        Play.Do(Left);
        // After two steps left, the saved level is 6. Every music source plays at 0.6 within three
        // decimals.
        Assert.All(Play.Find("Music Player").GetComponents<AudioSource>(), a => Assert.Equal(0.6f, a.volume, 3));
        // Seven more steps reach Color Blind, and one horizontal press turns it on. The stage
        // select background then takes PlayerColor.Red[0].
        for (int i = 0; i < 7; i++) Play.Do(Down);
        Play.Do("press 0 UIHorizontal", "wait 0.3");
        Assert.Equal("Color Blind Option", Selected());
        Assert.Equal(PlayerColor.Red[0], Play.Get<Image>("Stage Select/Background Left").color);
        Play.Do("press 0 UICancel", "wait 1");
        string saved = File.ReadAllText(Path.Combine(Play.DataFolder, "options.dat"));
        // Unlike winScore in the preset file, the options file stores musicVolume as a number and
        // colorBlind as a boolean.
        Assert.Contains("\"musicVolume\":6", saved);
        Assert.Contains("\"colorBlind\":true", saved);
        Play.NoErrors();

        Play.Start(keepData: true);
        // After the restart with kept data, both the options screen and OptionsManager show the
        // saved values.
        Assert.Equal("6", Play.Get<OptionController>("Music Volume Option").GetItem());
        Assert.Equal("ON", Play.Get<OptionController>("Color Blind Option").GetItem());
        Assert.Equal(6, OptionsManager.instance.musicVolume);
        Assert.True(OptionsManager.instance.colorBlind);
        Play.Do("press 0 Jump", "wait 2");
        // Five steps down from the play option reach the option that asks the engine to quit.
        for (int i = 0; i < 5; i++) Play.Do(Down);
        Play.Do("press 0 UISubmit", "wait 0.1");
        Assert.True(Engine.QuitRequested);
        Play.NoErrors();
    }
}

// Issue 23: every scene the host registers runs with no error, and the parts that only a scene sets going
// (bobbing, rocking, sliding, tilting prompts and stage pieces) move there.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests
{
    static readonly Dictionary<string, string[]> movingParts = new Dictionary<string, string[]>
    {
        ["Main Menu"] = new[] { "Mode Prompt", "Mode Prompt/Icon" },
        ["Standard"] = new[] { "Choose Side", "Instructions", "Posters/Change Color" },
        ["Tilt"] = new[] { "Stage", "World Canvas", "Goal Left", "Goal Right" },
        ["Challenge 1"] = new[] { "Join Leave" },
    };

    static string Pose(string path)
    {
        GameObject go = Play.Find(path);
        Transform t = go.transform;
        Image image = go.GetComponent<Image>();
        return string.Format(CultureInfo.InvariantCulture, "{0:0.00} {1:0.00} {2:0.00} {3:0.00} {4}",
            t.localPosition.x, t.localPosition.y, t.localEulerAngles.z, t.localScale.y, image == null ? "" : image.sprite.name);
    }

    [Fact]
    public void EverySceneRunsFiveSecondsWithItsMovingPartsAndNoError()
    {
        // The Loader runs once, at boot, as in the game; it hands over to the main menu.
        Play.Start();
        Play.Do("wait 3");
        Assert.Equal("Standard MODE", Play.Get<TextController>("Rule Options Header").String);
        foreach (string scene in Engine.SceneNames.Where(s => s != "Loader"))
        {
            Play.Do("scene " + scene, "wait 0.3");
            string[] parts = movingParts.TryGetValue(scene, out string[] p) ? p : new string[0];
            string[] before = parts.Select(Pose).ToArray();
            Play.Do("wait 4.7");
            for (int i = 0; i < parts.Length; i++) Assert.True(before[i] != Pose(parts[i]), scene + ": " + parts[i] + " did not move");
        }
        // The party lobby's paddles show one per connected controller.
        Play.Do("scene Party", "wait 0.2", "unplug 3", "wait 0.1");
        Assert.Equal(3, Play.Find("Player Select").GetComponentsInChildren<Image>().Count(i => i.enabled));
        Play.NoErrors();
    }
}

// The music job (issue 22): the menu tracks, and in a match the setup bed, the intro after GO, the loop after it,
// the pause duck and the win fanfare and stats music.
using System.Linq;
using UnityEngine;
using Xunit;

public class MusicTests
{
    /// <summary>
    /// Returns only the music sources playing at that moment, in component order. Heard compares
    /// clip names in that order and each volume to two decimals.
    /// </summary>
    static AudioSource[] Playing() { return Play.Find("Music Player").GetComponents<AudioSource>().Where(a => a.isPlaying).ToArray(); }

    static void Heard(params (string clip, float volume)[] expected)
    {
        AudioSource[] playing = Playing();
        Assert.Equal(expected.Select(e => e.clip), playing.Select(a => a.clip.name));
        for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i].volume, playing[i].volume, 2);
    }

    [Fact]
    public void MenuTracksAtTheMusicVolumeAndInAMatchTheIntroAfterGo()
    {
        Play.Start();
        Heard(("Menu Bed", 0.8f), ("Menu Drums", 0.8f), ("Menu Lead", 0.8f));
        Play.Do("scene Standard", "wait 0.5", "press 0 Join", "press 1 Join", "wait 1");
        // During setup only the loop's bed plays at full volume, while its drums and lead run
        // silent at 0.
        Heard(("Match 1 Loop Bed", 0.8f), ("Match 1 Loop Drums", 0f), ("Match 1 Loop Lead", 0f));
        // Six seconds covers readying, the countdown and GO!, after which the intro tracks play at
        // full volume.
        Play.Do("press 0 Ready Up", "press 1 Ready Up", "wait 6");
        Heard(("Match 1 Intro Bed", 0.8f), ("Match 1 Intro Drums", 0.8f), ("Match 1 Intro Lead", 0.8f));
        Play.Do("wait 8");
        Heard(("Match 1 Loop Bed", 0.8f), ("Match 1 Loop Drums", 0.8f), ("Match 1 Loop Lead", 0.8f));

        // Pausing ducks the first music source to 0.12, and pausing again brings it back.
        Play.Do("press 0 Start", "wait 3");
        Assert.Equal(0.12f, Playing()[0].volume, 2);
        Play.Do("press 0 Start", "wait 2");
        // Touches the right goal's backboard five times, six seconds apart. The assertions that
        // follow show the match has then ended.
        for (int goal = 0; goal < 5; goal++) Play.Do("touch Ball \"Goal Right/Backboard\"", "wait 6");
        // The fanfare must be the only one-shot recorded on the music source. The stats intro and
        // then the stats loop follow it.
        Assert.Equal("Fanfare", Play.Get<AudioSource>("Music Player").oneShots.Single().name);
        Heard(("Stats Intro", 0.8f));
        Play.Do("wait 4");
        Heard(("Stats Loop", 0.8f));
        Play.NoErrors();
    }
}

/*
 * Plays layered background music that survives scene changes: several AudioSources each carry one
 * layer of a song, are started together, and are mixed by easing each toward its own target in
 * desiredVolumes. OnSceneLoaded picks the clips for the new scene and caches its Game or Tutorial.
 * Update then runs a three-state machine. Stopped waits for a match state that should start music.
 * Playing eases volumes and reacts to game, tutorial or menu state. Fading lerps toward silence
 * and then stops. In-game songs play first-time layers, then switch to looping layers once
 * timeSinceStartOfMusic reaches the first clip's length.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Persistent supplies the static instance and the sceneLoaded hook, so one player lives across
/// scenes.
/// </summary>
public class MusicPlayer : Persistent<MusicPlayer> {
    public enum MusicPlayerState {
        Playing, Stopped, Fading
    }

    /// <summary>
    /// AssignTracks with play set moves this to Playing; StopTracks and a finished fade return it
    /// to Stopped.
    /// </summary>
    private MusicPlayerState state = MusicPlayerState.Stopped;
    private string currentSceneName;
    /// <summary>
    /// Used as a per-second rate: Lerp's t is volumeLerp * unscaledDeltaTime, so at 3.0 and 60 fps
    /// about 5% of the remaining gap closes each frame.
    /// </summary>
    private float volumeLerp = 1.0f;
    private float fadeLerp;
    private float goToSceneFadeSpeed = 4.0f;
    private float countdownFadeSpeed = 1.5f;
    private float pauseMenuVolumeSpeed = 3.0f;
    /// <summary>
    /// With an options music volume of 0.8, the pause volume is 0.15 * 0.8 = 0.12.
    /// </summary>
    private float pauseMenuVolumePercentage = 0.15f;
    /// <summary>
    /// Indexed like audioSources; in Playing each source eases toward its entry every frame.
    /// </summary>
    private float[] desiredVolumes;
    private float normalVolume;
    private float pauseMenuVolume;
    /// <summary>
    /// Reset by PlayAllTracks and advanced by unscaled time in every Update, including in the
    /// Loader scene and while paused.
    /// </summary>
    private float timeSinceStartOfMusic;

    //controlling what tracks to play
    private List<List<List<AudioClip>>> inGameTracks;
    /// <summary>
    /// Set together with lengthOfFirstTrack whenever a first-time set starts, and assigned once
    /// that much time has passed.
    /// </summary>
    private List<AudioClip> tracksToLoop;
    private bool unfinishedFeatures;

    //managing tracks to play
    private int inGameTrackNumber;
    private int coroutineVerifier;
    private float lengthOfFirstTrack;
    /// <summary>
    /// Set once the loop set has been assigned, so the switch happens only once per first-time
    /// start.
    /// </summary>
    private bool firstTimeTrackToLoopTrack;
    /// <summary>
    /// Keeps the setup loop from being reassigned, and so restarted, on every frame of setup.
    /// </summary>
    private bool setupTrackPlayed;

    //Game object references
    private Game game;
    private Tutorial tutorial;

    //inspector variables
    public List<AudioSource> audioSources;
    public List<AudioClip> mainMenuTracks;

    /// <summary>
    /// List index i of each layer set goes to audioSources[i]; sources beyond a list's length get
    /// no clip.
    /// </summary>
    public List<AudioClip> inGame1Loop;
    public List<AudioClip> inGame1FirstTime;
    public List<AudioClip> inGame2Loop;
    public List<AudioClip> inGame2FirstTime;
    public AudioClip endGameFanfare;
    public AudioClip statsMusicLoop;
    public AudioClip statsMusicFirstTime;

    /// <summary>
    /// desiredVolumes is sized from audioSources here, so the inspector list must be filled before
    /// Start.
    /// </summary>
    void Start() {
        normalVolume = Persistent<OptionsManager>.instance.GetMusicVolume();
        pauseMenuVolume = pauseMenuVolumePercentage * normalVolume;

        // [n][0] is song n's first-time layers and [n][1] its loop layers, indexed elsewhere by
        // inGameTrackNumber.
        inGameTracks = new List<List<List<AudioClip>>>() {
            new List<List<AudioClip>>() {
                inGame1FirstTime,
                inGame1Loop
            },

            new List<List<AudioClip>>() {
                inGame2FirstTime,
                inGame2Loop
            }
        };

        desiredVolumes = new float[audioSources.Count];

        for (int ii = 0; ii < desiredVolumes.Length; ii++) {
            desiredVolumes[ii] = normalVolume;
        }

        //make sure all audio sources start playing at the right volume
        foreach (AudioSource source in audioSources) {
            // ignoreListenerPause keeps the music audible while AudioListener.pause is set.
            source.ignoreListenerPause = true;
            source.volume = normalVolume;
        }
    }

    void Update() {
        // Re-read every frame so an options change takes effect at once, and the pause volume
        // follows it.
        normalVolume = Persistent<OptionsManager>.instance.GetMusicVolume();
        pauseMenuVolume = pauseMenuVolumePercentage * normalVolume;

        // Nothing is driven in the Loader scene; only the clock at the end still advances.
        if (currentSceneName != "Loader") {

            switch (state) {

                //fading into stopped state
                case (MusicPlayerState.Fading):

                    foreach (AudioSource source in audioSources) {
                        // Each frame removes fadeLerp * dt of the remaining volume (at 1.5 and 60
                        // fps, 2.5%), so it never reaches zero exactly and the 0.01 test on
                        // audioSources[0] ends the fade.
                        source.volume = Mathf.Lerp(source.volume, 0.0f, fadeLerp * Time.unscaledDeltaTime);

                        if (audioSources[0].volume <= 0.01) {
                            source.Stop();
                            state = MusicPlayerState.Stopped;
                        }
                    }
                    break;

                //waiting for music to start
                case (MusicPlayerState.Stopped):

                    // Music starts here only in a match scene with a Game, and only after every
                    // source has stopped.
                    if (game != null && currentSceneName != "Main Menu" && currentSceneName != "Tutorial" && !AreTracksPlaying()) {

                        // In progress, or paused from in progress with no scene change pending:
                        // start the current song's first-time layers without looping and queue its
                        // loop layers.
                        if (game.StateIsInProgress() || (game.State == Game.GameState.Paused && game.UnpauseState == Game.GameState.InProgress && !game.GoToSceneFromPause())) {
                            coroutineVerifier++;
                            AssignTracks(inGameTracks[inGameTrackNumber][0], true, false);
                            // Only layer 0's clip length times the switch to the loop set.
                            lengthOfFirstTrack = inGameTracks[inGameTrackNumber][0][0].length;
                            firstTimeTrackToLoopTrack = false;
                            tracksToLoop = inGameTracks[inGameTrackNumber][1];
                            // Comes after the lines above because they all read the current index;
                            // it wraps, so songs alternate.
                            IncrementTrackNumber();
                        }

                        // The second argument uses UnityEngine.Object's implicit bool conversion,
                        // so the stats intro plays only if that clip is assigned. The single-clip
                        // overload leaves every other source without a clip.
                        if (game.StateIsPaused() && game.UnpausedStateIsComplete() && !game.GoToSceneFromPause()) {
                            AssignTracks(statsMusicFirstTime, statsMusicFirstTime, true);
                            lengthOfFirstTrack = statsMusicFirstTime.length;
                            firstTimeTrackToLoopTrack = false;
                            setupTrackPlayed = false;
                            tracksToLoop = new List<AudioClip>() {
                                statsMusicLoop
                            };
                        }

                        // setupTrackPlayed stops the Playing branch from assigning the loop layers
                        // again.
                        if (game.StateIsSetup()) {
                            AssignTracks(inGameTracks[inGameTrackNumber][1], true, true);
                            setupTrackPlayed = true;
                        }
                    }
                    break;

                //volume updating based on state changes
                case (MusicPlayerState.Playing):
                    // The branches below mostly change targets; this loop moves the actual volumes
                    // toward them.
                    for (int ii = 0; ii < audioSources.Count; ii++) {
                        audioSources[ii].volume = Mathf.Lerp(audioSources[ii].volume, desiredVolumes[ii], volumeLerp * Time.unscaledDeltaTime);
                    }

                    if (game != null && currentSceneName != "Main Menu" && currentSceneName != "Tutorial") {

                        //countdown
                        if (game.State == Game.GameState.FirstCountdown) {
                            // Once the fade reaches Stopped, the Stopped branch starts the next
                            // song when play is in progress.
                            FadeToStopped(countdownFadeSpeed);
                        }

                        //waiting to do a stats display
                        if (game.UnpausedStateIsSetup() && game.StateIsPaused()) {
                            ChangeVolumeOfOneTrack(0, pauseMenuVolume, pauseMenuVolumeSpeed);
                        }
                        //updating stats display time
                        else if (game.UnpauseState != Game.GameState.FirstCountdown && !game.UnpausedStateIsComplete() && game.StateIsPaused()) {
                            // Paused mid-match: fade every layer but 0 and duck layer 0 to the
                            // pause volume. The second call overrides track 0's target, and both
                            // calls set the same volumeLerp.
                            FadeAllTracksExceptOne(0, pauseMenuVolumeSpeed);
                            ChangeVolumeOfOneTrack(0, pauseMenuVolume, pauseMenuVolumeSpeed);
                        }
                        //normal pause menu or in game
                        else if (game.StateIsInProgress() || game.StateIsSetup() || game.StateIsComplete() || (game.StateIsPaused() && game.UnpausedStateIsComplete())) {
                            // This also brings layers faded by the pause branch back to the
                            // options volume.
                            ChangeVolume(normalVolume, pauseMenuVolumeSpeed);
                        }

                        // StopTracks sets Stopped, so this branch and the fanfare run only on the
                        // first Complete frame.
                        if (game.StateIsComplete()) {
                            StopTracks();
                            setupTrackPlayed = false;
                            audioSources[0].PlayOneShot(endGameFanfare);
                        }

                        // This runs after ChangeVolume in the same frame, so in setup its zero
                        // targets win and only layer 0 is heard.
                        if (game.StateIsSetup()) {
                            MuteAllTracksExceptOne(0);

                            if (!setupTrackPlayed) {
                                AssignTracks(inGameTracks[inGameTrackNumber][1], true, true);
                                setupTrackPlayed = true;
                            }
                        }

                        // the track has been played once already, we are ready to move to the looping track
                        bool isInProgress = game.StateIsInProgress() || (game.State == Game.GameState.Paused && game.UnpauseState == Game.GameState.InProgress);
                        bool isPausedAndComplete = game.StateIsPaused() && game.UnpausedStateIsComplete();
                        if (isInProgress || isPausedAndComplete) {
                            // With a 90 s first clip, the loop set is assigned on the first frame
                            // at or after 90 s of real time, restarting every source.
                            if (timeSinceStartOfMusic >= lengthOfFirstTrack && !firstTimeTrackToLoopTrack) {
                                AssignTracks(tracksToLoop, true, true);
                                firstTimeTrackToLoopTrack = true;
                            }
                        }

                    } else if (currentSceneName == "Tutorial") {
                        //in-progress or setup or complete
                        if (tutorial.StateIsInProgress() || tutorial.StateIsSetup() || tutorial.StateIsComplete()) {
                            // Only layer 0 is raised in the tutorial; the other layers keep the
                            // zero targets set on scene load.
                            ChangeVolumeOfOneTrack(0, normalVolume, pauseMenuVolumeSpeed);
                        }
                        //pause
                        if (tutorial.StateIsPaused()) {
                            ChangeVolumeOfOneTrack(0, pauseMenuVolume, pauseMenuVolumeSpeed);
                        }
                    } else if (currentSceneName == "Main Menu") {
                        // On the Rules screen every layer but 0 eases to silence, and layer 0's
                        // target is left as it was.
                        if (Persistent<Menu>.instance.State == Menu.MenuState.Rules) {
                            for (int ii = 1; ii < desiredVolumes.Length; ii++) {
                                desiredVolumes[ii] = 0f;
                            }
                        }

                        else if (Persistent<Menu>.instance.State == Menu.MenuState.Settings) {
                            // On Settings, volumes jump straight to the options value instead of
                            // easing, and the targets are left unchanged.
                            for (int ii = 0; ii < audioSources.Count; ii++) {
                                audioSources[ii].volume = normalVolume;
                            }
                        }

                        else {
                            for (int ii = 0; ii < desiredVolumes.Length; ii++) {
                                desiredVolumes[ii] = normalVolume;
                            }
                        }
                    }

                    break;
            }
        }

        timeSinceStartOfMusic += Time.unscaledDeltaTime;
    }

    /// <summary>
    /// Called through Persistent's sceneLoaded subscription; the Game reference is cleared on every
    /// load.
    /// </summary>
    public override void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        game = null;
        currentSceneName = scene.name;
        if (scene.name != "Loader") {
            if (scene.name == "Main Menu") {
                AssignTracks(mainMenuTracks, true, true);
            }

            else if (scene.name != "Main Menu" && scene.name != "Tutorial") {
                // Every scene other than the loader, menu and tutorial has a "Game Manager"; only a
                // match's carries a Game, and without one the setup bed just keeps playing.
                if (game == null) {
                    game = GameObject.Find("Game Manager").GetComponent<Game>();
                }

                //setup track because we may have switched in a different point in time
                // Starts on the looping layer with only track 0 audible, a neutral setup bed
                // wherever the match is picked up.
                AssignTracks(inGameTracks[inGameTrackNumber][1], true, true);
                // Marking the track as played keeps the Playing branch's setup check from
                // restarting it.
                setupTrackPlayed = true;
                MuteAllTracksExceptOne(0);

            }

            else if (scene.name == "Tutorial") {
                if (tutorial == null) {
                    // Unity's == treats a destroyed component as null, so returning to the
                    // tutorial after it was unloaded looks it up again.
                    tutorial = GameObject.Find("Game Manager").GetComponent<Tutorial>();
                }

                //setup track because we may have switched in a different point in time
                AssignTracks(inGame1Loop, true, true);
                MuteAllTracksExceptOne(0);
            }

            else {
                StopTracks();
            }

        }
    }

    /// <summary>
    /// With the two songs built in Start, this cycles 0, 1, 0, ...
    /// </summary>
    private void IncrementTrackNumber() {
        inGameTrackNumber++;

        if (inGameTrackNumber == inGameTracks.Count) {
            inGameTrackNumber = 0;
        }
    }

    /// <summary>
    /// This only sets the state and the rate; the Fading branch of Update does the fading.
    /// </summary>
    private void FadeToStopped(float speed) {
        state = MusicPlayerState.Fading;
        fadeLerp = speed;
    }

    //faster fade for time to go to next scene
    public void FadeGoToScene() {
        // At speed 4 and 60 fps, each frame removes about 6.7% of the remaining volume.
        FadeToStopped(goToSceneFadeSpeed);
    }

    /// <summary>
    /// Stops everything first, then maps tracks[i] to audioSources[i]. Extra sources get a null
    /// clip, and loop is set only on sources that received a clip.
    /// </summary>
    private void AssignTracks(List<AudioClip> tracks, bool play, bool loop = true) {
        StopTracks();
        for (int ii = 0; ii < audioSources.Count; ii++) {
            if (ii < tracks.Count) {
                audioSources[ii].clip = tracks[ii];
                audioSources[ii].loop = loop;
            }
            else {
                audioSources[ii].clip = null;
            }
        }

        // PlayAllTracks resets the music clock and every target to the options volume.
        if (play) {
            PlayAllTracks();
        }
    }

    private void AssignTracks(AudioClip track, bool play, bool loop = true) {
        List<AudioClip> tracks = new List<AudioClip>();
        tracks.Add(track);
        AssignTracks(tracks, play, loop);
    }

    /// <summary>
    /// Setting Stopped lets Update's Stopped branch start music again.
    /// </summary>
    private void StopTracks() {
        state = MusicPlayerState.Stopped;
        foreach (AudioSource source in audioSources) {
            source.Stop();
        }
    }

    /// <summary>
    /// Starting every source at full volume undoes any muting, so callers mute again afterward.
    /// </summary>
    private void PlayAllTracks() {
        state = MusicPlayerState.Playing;
        timeSinceStartOfMusic = 0f;
        foreach (AudioSource source in audioSources) {
            source.Play();
            source.volume = normalVolume;
        }
        SetDesiredVolume(normalVolume);
    }

    /// <summary>
    /// Returns true if any source is playing.
    /// </summary>
    private bool AreTracksPlaying() {
        bool tracksPlaying = false;

        foreach (AudioSource source in audioSources) {
            if (source.isPlaying) {
                tracksPlaying = true;
            }
        }

        return tracksPlaying;
    }

    //change volume
    private void ChangeVolume(float volume, float speed) {
        SetDesiredVolume(volume);
        volumeLerp = speed;
    }

    private void ChangeVolumeOfOneTrack(int track, float volume, float speed) {
        desiredVolumes[track] = volume;
        volumeLerp = speed;
    }

    private void SetDesiredVolume(float volume) {
        for (int ii = 0; ii < desiredVolumes.Length; ii++) {
            desiredVolumes[ii] = volume;
        }
    }

    /// <summary>
    /// Other sources drop to zero at once, both volume and target. The kept source is reset to full
    /// only if it is not playing; otherwise it keeps its current values.
    /// </summary>
    private void MuteAllTracksExceptOne(int track) {
        for (int ii = 0; ii < audioSources.Count; ii++) {
            if (ii != track) {
                audioSources[ii].volume = 0f;
                desiredVolumes[ii] = 0f;
            }
            else {
                if(!audioSources[ii].isPlaying) {
                    audioSources[ii].volume = normalVolume;
                    desiredVolumes[ii] = normalVolume;
                }
            }
        }
    }

    /// <summary>
    /// Unlike MuteAllTracksExceptOne, this only lowers targets, so the Playing lerp fades the other
    /// sources out at the given speed.
    /// </summary>
    private void FadeAllTracksExceptOne(int track, float speed) {
        for (int ii = 0; ii < audioSources.Count; ii++) {
            if (ii != track) {
                desiredVolumes[ii] = 0f;
            }
            else {
                if (!audioSources[ii].isPlaying) {
                    audioSources[ii].volume = normalVolume;
                    desiredVolumes[ii] = normalVolume;
                }
            }
        }

        volumeLerp = speed;
    }

    /// <summary>
    /// Puts every volume and target at the options volume immediately, with no easing.
    /// </summary>
    private void UnmuteAllTracks() {
        for (int ii = 0; ii < audioSources.Count; ii++) {
            audioSources[ii].volume = normalVolume;
            desiredVolumes[ii] = normalVolume;
        }
    }
}

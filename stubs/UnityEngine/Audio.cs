// Stand-in for Unity's audio (AudioClip, AudioSource, AudioListener): it keeps settings and what was played; no sound.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        AudioClip() { }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public class AudioSource : Behaviour
    {
        float sourceVolume = 1f;
        public AudioClip clip;
        public bool loop, ignoreListenerPause;
        public float volume { get { return sourceVolume; } set { sourceVolume = Mathf.Clamp01(value); } }
        [field: NonSerialized] public bool isPlaying { get; private set; }
        // What this source last played (Play or PlayOneShot), and every PlayOneShot clip in order; for the host and tests.
        [NonSerialized] public AudioClip lastPlayed;
        [NonSerialized] public List<AudioClip> oneShots = new List<AudioClip>();

        public void Play()
        {
            isPlaying = clip != null;
            if (clip != null) lastPlayed = clip;
        }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            lastPlayed = clip;
            oneShots.Add(clip);
        }
    }

    public static class AudioListener
    {
        static AudioListener() { Engine.Resetting += () => { pause = false; }; }
        public static bool pause;
    }
}

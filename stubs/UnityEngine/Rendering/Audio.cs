// Stand-in for the Unity engine's AudioSource, AudioClip and AudioLowPassFilter. Nothing is
// heard, loaded or mixed: a source keeps its settings (clip, volume, pitch, panStereo,
// playOnAwake) and a playing state that the code reads back. Play starts the clip from the
// beginning (or resumes it after Pause); the stand-in's frame loop runs the play position on by
// the frame's unscaled time times |pitch| (audio ignores Time.timeScale, as in Unity), and the
// source stops by itself at the end of its clip. Pause/UnPause hold and resume it; Stop ends it.
// Unity's enable rules are kept: a disabled source or one on an inactive object does not play
// and stops when it is disabled; a source with playOnAwake and a clip starts when it is enabled
// (at a scene load, an Instantiate or on re-activation) — a clip given after that moment, as
// after AddComponent, does not start it. There is no looping, 3D attenuation or time/sample API.
// An AudioClip is a name and a length; AudioClip.Create makes one for the host (Unity's clips
// come from assets). AudioLowPassFilter keeps its cutoff frequency only.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float lengthValue;

        AudioClip() { }

        /// <summary>Makes a silent clip of the given length in seconds (the host's stand-in for an audio asset).</summary>
        public static AudioClip Create(string name, float length)
        {
            return new AudioClip { name = name, lengthValue = Math.Max(0f, length) };
        }

        public float length { get { return lengthValue; } }
    }

    public sealed class AudioSource : Behaviour, IEngineTick
    {
        AudioClip clipValue;
        bool playOnAwakeValue = true;
        bool playing, paused;
        float position;        // seconds into the clip
        bool seenEnabled;      // whether the engine's OnEnable for this source had run when last looked at

        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }

        public bool playOnAwake
        {
            get { return playOnAwakeValue; }
            set { Observe(); playOnAwakeValue = value; }
        }

        public AudioClip clip
        {
            get { return clipValue; }
            set
            {
                Observe();
                if (ReferenceEquals(value, clipValue)) return;
                clipValue = value;
                Halt();   // a new clip stops what was playing
            }
        }

        public bool isPlaying { get { Observe(); return playing && !paused; } }

        public void Play()
        {
            Observe();
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (playing && paused) { paused = false; return; }
            Begin();
        }

        public void Pause() { Observe(); if (playing) paused = true; }
        public void UnPause() { Observe(); paused = false; }
        public void Stop() { Observe(); Halt(); }

        void Begin()
        {
            if (clipValue == null) return;
            playing = true;
            paused = false;
            position = 0f;
        }

        void Halt() { playing = false; paused = false; position = 0f; }

        // Catches up with the engine's enable/disable of this behaviour (Behaviour.enabledCalled
        // is set by the frame loop when OnEnable would run and cleared when OnDisable would).
        void Observe()
        {
            bool on = enabledCalled && !destroyed;
            if (on == seenEnabled) return;
            seenEnabled = on;
            if (on) { if (playOnAwakeValue && clipValue != null) Begin(); }
            else Halt();
        }

        void IEngineTick.EngineTick(float dt)
        {
            Observe();
            if (!playing || paused) return;
            position += Time.unscaledDeltaTime * Math.Abs(pitch);
            if (clipValue == null || position >= clipValue.length) Halt();
        }

        // A copy made by Instantiate starts silent; it plays on enable if playOnAwake says so.
        internal override void OnCloned()
        {
            playing = false;
            paused = false;
            position = 0f;
            seenEnabled = false;
        }
    }

    public sealed class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
    }
}

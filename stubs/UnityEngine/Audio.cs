// Stand-in for Unity's AudioSource, AudioClip and Animator: they keep what is set and give it back; nothing is heard or animated.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        double startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        // Playing from Play until Stop; a clip with a known length ends by itself unless it loops.
        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null) return false;
                if (loop || clip.length <= 0f) return true;
                return (Time.timeD - startTime) * Math.Abs(pitch) < clip.length;
            }
        }

        public void Play() { playing = true; startTime = Time.timeD; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { }

        internal override void EngineActivated() { if (playOnAwake && clip != null && enabled) Play(); }
        internal override void EngineDeactivated() { playing = false; }
    }

    public class Animator : Behaviour
    {
        string state = "";

        public void Play(string stateName, int layer, float normalizedTime) { state = stateName ?? ""; }
        public void Rebind() { state = ""; }
    }
}

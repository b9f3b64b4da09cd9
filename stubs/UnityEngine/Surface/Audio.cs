// Stands in for the Unity engine: audio. No sound is made; AudioSource keeps time from Time.time so
// isPlaying ends when the clip's length has run (unless looping).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// Seconds; settable so scene builders can give clips their real lengths.
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 2;
        public int frequency { get; set; } = 44100;
    }

    public class AudioSource : Behaviour
    {
        bool _playing;
        float _startTime;   // Time.time at which the clip position was _offset
        float _offset;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!_playing) return false;
                if (clip == null || !isActiveAndEnabled) { _playing = false; return false; }
                if (loop || pitch == 0f) return true;
                if (Time.time < _startTime + (clip.length - _offset) / Math.Abs(pitch)) return true;
                _playing = false;
                _offset = 0f;
                return false;
            }
        }

        /// Playback position in seconds.
        public float time
        {
            get
            {
                if (!isPlaying) return _offset;
                float t = _offset + Math.Max(0f, Time.time - _startTime) * Math.Abs(pitch);
                return clip.length > 0f && loop ? t % clip.length : Math.Min(t, clip.length);
            }
            set
            {
                _offset = value;
                if (_playing) _startTime = Math.Max(_startTime, Time.time);
            }
        }

        public void Play() { PlayDelayed(0f); }
        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }

        public void PlayDelayed(float delay)
        {
            if (clip == null || !isActiveAndEnabled) return;
            if (isPlaying) _offset = 0f;   // restarts a playing clip
            _playing = true;
            _startTime = Time.time + delay;
        }

        /// <summary>
        /// Nothing plays here, so isPlaying and time are unchanged, whereas Unity plays the clip
        /// once over the source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop()
        {
            _playing = false;
            _offset = 0f;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            _offset = time;
            _playing = false;
        }

        public void UnPause()
        {
            if (_playing || clip == null) return;
            _playing = true;
            _startTime = Time.time;
        }

        /// <summary>
        /// Nothing is created here, whereas Unity plays the clip from a temporary source at the
        /// position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// Stores the exposed parameter.
        public bool SetFloat(string name, float value)
        {
            // Any name gives true here, whereas Unity returns false for a parameter that is not
            // exposed.
            _floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return _floats.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return _floats.Remove(name); }

        /// The snapshot most recently transitioned to.
        internal AudioMixerSnapshot currentSnapshot;

        /// <summary>
        /// Weights and timeToReach are ignored and the first snapshot becomes current at once,
        /// whereas Unity blends the snapshots over time.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            if (snapshots != null && snapshots.Length > 0) currentSnapshot = snapshots[0];
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; set; }

        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null) audioMixer.currentSnapshot = this;
        }
    }
}

// Stand-in for the game engine: an audio source that plays nothing but records what it would play.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's AudioSource, no sound is ever output; playback exists only as flags, an
    /// unscaled start time and the recorded clip lists.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> playing = new List<AudioSource>();

        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private float m_Volume = 1f;
        [SerializeField]
        private float m_Pitch = 1f;
        [SerializeField]
        private bool m_Loop;
        [SerializeField]

        private bool isPlayingFlag;
        private bool paused;
        // Unscaled time at which the clip's position 0 plays (audio runs in real time).
        private double startAt;
        private float pausedTime;

        // Every clip passed to PlayOneShot, in order (for tests).
        [NonSerialized]
        public List<AudioClip> playedOneShots = new List<AudioClip>();
        // The volume of each one-shot: volume * volumeScale, parallel to playedOneShots.
        [NonSerialized]
        public List<float> playedOneShotVolumes = new List<float>();
        // Every clip started with Play or PlayDelayed, in order (for tests).
        [NonSerialized]
        public List<AudioClip> playedClips = new List<AudioClip>();

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool isPlaying
        {
            get { return isPlayingFlag && !paused; }
        }

        // Play position in seconds.
        public float time
        {
            get
            {
                if (!isPlayingFlag)
                {
                    return 0f;
                }
                if (paused)
                {
                    return pausedTime;
                }
                double t = (Time.unscaledTimeD - startAt) * m_Pitch;
                if (t < 0)
                {
                    return 0f;
                }
                float len = m_Clip != null ? m_Clip.length : 0f;
                if (m_Loop && len > 0f)
                {
                    t %= len;
                }
                return (float)t;
            }
            set
            {
                if (paused)
                {
                    pausedTime = value;
                }
                else
                {
                    startAt = Time.unscaledTimeD - value / (m_Pitch != 0f ? m_Pitch : 1f);
                }
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            if (m_Clip == null || !isActiveAndEnabled)
            {
                return;
            }
            isPlayingFlag = true;
            paused = false;
            startAt = Time.unscaledTimeD + delay;
            playedClips.Add(m_Clip);
            if (!playing.Contains(this))
            {
                playing.Add(this);
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled)
            {
                // A disabled source plays nothing.
                return;
            }
            playedOneShots.Add(clip);
            playedOneShotVolumes.Add(m_Volume * volumeScale);
        }

        public void Stop()
        {
            isPlayingFlag = false;
            paused = false;
            playing.Remove(this);
        }

        public void Pause()
        {
            if (isPlayingFlag && !paused)
            {
                pausedTime = time;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (isPlayingFlag && paused)
            {
                paused = false;
                time = pausedTime;
            }
        }

        internal override void EngineDisable(bool objectDeactivated)
        {
            Stop();
        }

        // Called once a frame: a non-looping clip ends after its length.
        internal static void StepAll()
        {
            foreach (AudioSource s in playing.ToArray())
            {
                if (s.isDestroyed)
                {
                    playing.Remove(s);
                    continue;
                }
                if (s.paused || s.m_Loop)
                {
                    continue;
                }
                float len = s.m_Clip != null ? s.m_Clip.length : 0f;
                // Pitch at or below zero is taken as 1 here, so the clip still ends after its
                // length; in Unity a pitch of 0 halts playback.
                double pitch = s.m_Pitch > 0f ? s.m_Pitch : 1.0;
                if ((Time.unscaledTimeD - s.startAt) * pitch >= len - 1e-6)
                {
                    s.Stop();
                }
            }
        }

        internal static void ResetAll()
        {
            playing.Clear();
        }
    }
}

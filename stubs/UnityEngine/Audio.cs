// Stand-in for the Unity engine's sound: a source plays its clip for the clip's length in
// simulated unscaled time (sound does not slow with timeScale). Nothing is heard.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public sealed class AudioSource : Behaviour, IPlaying
    {
        AudioClip m_clip;
        float m_volume = 1, m_pitch = 1;
        bool m_loop, m_mute;
        [NonSerialized] bool m_playing, m_paused;
        [NonSerialized] float m_time;

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_pitch; } set { m_pitch = value; } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }
        public bool mute { get { return m_mute; } set { m_mute = value; } }
        public bool isPlaying { get { return m_playing; } }
        public float time { get { return m_time; } }

        /// <summary>Starts the clip from the beginning, or resumes it where it was paused.</summary>
        public void Play()
        {
            if (m_clip == null) return;
            if (!m_paused) m_time = 0;
            m_paused = false;
            m_playing = true;
        }

        public void Pause()
        {
            if (!m_playing) return;
            m_playing = false;
            m_paused = true;
        }

        public void Stop()
        {
            m_playing = m_paused = false;
            m_time = 0;
        }

        void IPlaying.Advance(float deltaTime)
        {
            if (!m_playing || !enabled) return;
            m_time += Time.unscaledDeltaTime * m_pitch;
            if (m_time < m_clip.length) return;
            if (m_loop && m_clip.length > 0) m_time %= m_clip.length;
            else Stop();
        }
    }
}

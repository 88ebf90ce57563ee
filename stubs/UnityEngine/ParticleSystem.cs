// Stand-in for the Unity engine's particle system: it plays for its duration in simulated
// (scaled) time. No particle is made.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component, IPlaying
    {
        /// <summary>Seconds one play lasts (set by the host).</summary>
        public float duration = 1;
        [NonSerialized] bool m_playing;
        [NonSerialized] float m_time;

        public bool isPlaying { get { return m_playing; } }

        public void Play()
        {
            if (!m_playing) m_time = 0;
            m_playing = true;
        }

        public void Stop() { m_playing = false; }

        void IPlaying.Advance(float deltaTime)
        {
            if (!m_playing) return;
            m_time += deltaTime;
            if (m_time >= duration) m_playing = false;
        }
    }
}

// Stand-in for the Unity engine's animation: named clips play for their length in simulated
// (scaled) time. Clips hold no curves, so nothing moves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        internal float length;

        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public enum WrapMode
    {
        Once = 1,
        Loop = 2
    }

    public sealed class AnimationState
    {
        internal string name;
        internal bool m_enabled;
        float m_time;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            speed = 1;
        }

        public AnimationClip clip { get; private set; }
        public float time { get { return m_time; } set { m_time = value; } }
        public float speed { get; internal set; }
        public float length { get { return clip.length; } }
        /// <summary>An enabled state plays: its time moves on each frame.</summary>
        public bool enabled { internal get { return m_enabled; } set { m_enabled = value; } }
    }

    public sealed class Animation : Behaviour, IPlaying
    {
        AnimationClip m_clip;
        List<AnimationClip> m_clips = new List<AnimationClip>();
        List<string> m_names = new List<string>();
        WrapMode m_wrapMode;
        [NonSerialized] Dictionary<string, AnimationState> m_states;

        /// <summary>The default clip, played by Play().</summary>
        public AnimationClip clip { get { return m_clip; } set { m_clip = value; m_states = null; } }
        public WrapMode wrapMode { set { m_wrapMode = value; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_clips.Add(clip);
            m_names.Add(newName);
            m_states = null;
        }

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (m_states == null)
                {
                    m_states = new Dictionary<string, AnimationState>();
                    for (int i = 0; i < m_clips.Count; i++) m_states[m_names[i]] = new AnimationState(m_clips[i], m_names[i]);
                    if (m_clip != null && !m_states.ContainsKey(m_clip.name)) m_states[m_clip.name] = new AnimationState(m_clip, m_clip.name);
                }
                return m_states;
            }
        }

        /// <summary>The state of the named clip, or null.</summary>
        public AnimationState this[string name]
        {
            get { AnimationState state; return States.TryGetValue(name, out state) ? state : null; }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in States.Values) if (state.m_enabled) return true;
                return false;
            }
        }

        public bool Play() { return m_clip != null && Play(m_clip.name); }

        /// <summary>Plays the named clip from where it is and stops the others; false if there is no such clip.</summary>
        public bool Play(string animation)
        {
            AnimationState played = this[animation];
            if (played == null) return false;
            foreach (AnimationState state in States.Values)
                if (state != played && state.m_enabled) { state.m_enabled = false; state.time = 0; }
            played.m_enabled = true;
            return true;
        }

        void IPlaying.Advance(float deltaTime)
        {
            if (!enabled) return;
            foreach (AnimationState state in States.Values)
            {
                if (!state.m_enabled) continue;
                state.time += deltaTime * state.speed;
                if (state.time >= state.length && m_wrapMode != WrapMode.Loop)
                {
                    state.m_enabled = false;
                    state.time = 0;
                }
            }
        }
    }
}

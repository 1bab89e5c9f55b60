// Stand-in for Unity's legacy Animation: named clips with a length, states whose time advances by speed x deltaTime.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        float m_Time;

        internal AnimationState(AnimationClip clip)
        {
            this.clip = clip;
            wrapMode = clip.wrapMode;
        }

        public AnimationClip clip { get; }
        public string name { get { return clip.name; } set { clip.name = value; } }
        public float length { get { return clip.length; } }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        /// <summary>time / length; not wrapped, so a looping clip keeps counting past 1.</summary>
        public float normalizedTime
        {
            get { return length > 0f ? m_Time / length : 0f; }
            set { m_Time = value * length; }
        }
    }

    public class Animation : Behaviour
    {
        /// <summary>One clip as the prefab description gives it.</summary>
        [Serializable]
        public class Clip
        {
            public string name;
            public float length;
            public WrapMode wrapMode;
        }

        /// <summary>The clips, in order; the first is the default clip.</summary>
        public List<Clip> clips = new List<Clip>();

        public WrapMode wrapMode { get; set; }

        // Built from `clips` on first use, kept outside the component so a copy made by
        // Instantiate builds its own fresh states.
        static readonly ConditionalWeakTable<Animation, List<AnimationState>> s_States =
            new ConditionalWeakTable<Animation, List<AnimationState>>();

        List<AnimationState> States
        {
            get
            {
                if (!s_States.TryGetValue(this, out List<AnimationState> states))
                {
                    states = new List<AnimationState>();
                    if (clips != null)
                    {
                        foreach (Clip entry in clips)
                        {
                            if (entry == null) continue;
                            var clip = new AnimationClip { name = entry.name ?? "", length = entry.length, wrapMode = entry.wrapMode };
                            states.Add(new AnimationState(clip));
                        }
                    }
                    s_States.Add(this, states);
                }
                return states;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState state in States)
                    if (state.name == name) return state;
                return null;
            }
        }

        public AnimationClip clip
        {
            get { return States.Count > 0 ? States[0].clip : null; }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state != null ? state.clip : null;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in States)
                    if (state.enabled) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.enabled;
        }

        public bool Play()
        {
            AnimationClip first = clip;
            return first != null && Play(first.name);
        }

        /// <summary>Enables and rewinds the named clip; every other clip stops and rewinds.</summary>
        public bool Play(string name)
        {
            AnimationState target = this[name];
            if (target == null) return false;
            foreach (AnimationState state in States)
            {
                state.enabled = false;
                state.weight = 0f;
                state.time = 0f;
            }
            target.enabled = true;
            target.weight = 1f;
            return true;
        }

        /// <summary>No blending here: the same as Play.</summary>
        public void CrossFade(string name)
        {
            Play(name);
        }

        public void CrossFade(string name, float fadeLength)
        {
            Play(name);
        }

        public void Stop()
        {
            foreach (AnimationState state in States)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state == null) return;
            state.enabled = false;
            state.time = 0f;
        }

        WrapMode EffectiveWrapMode(AnimationState state)
        {
            if (state.wrapMode != WrapMode.Default) return state.wrapMode;
            if (wrapMode != WrapMode.Default) return wrapMode;
            return WrapMode.Once;
        }

        /// <summary>Advances every enabled state of every enabled Animation on an active object.
        /// A Once clip that has reached its end stays there (normalizedTime >= 1) for one frame
        /// and stops (disabled, rewound to 0) on the next advance.</summary>
        internal static void InternalAdvanceAll(float deltaTime)
        {
            foreach (Object found in Object.FindObjectsOfType(typeof(Animation)))
            {
                Animation animation = found as Animation;
                if (animation == null || !animation.enabled) continue;
                foreach (AnimationState state in animation.States)
                {
                    if (!state.enabled) continue;
                    WrapMode mode = animation.EffectiveWrapMode(state);
                    bool stopsAtEnd = mode == WrapMode.Once;
                    if (stopsAtEnd && state.time >= state.length)
                    {
                        state.enabled = false;
                        state.time = 0f;
                        continue;
                    }
                    state.time += state.speed * deltaTime;
                }
            }
        }
    }
}

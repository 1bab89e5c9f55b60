// Stand-in for Unity's legacy Animation: named clips with a length, states whose time advances by speed x deltaTime.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>What a state does when its time reaches the clip's end.</summary>
    public enum WrapMode
    {
        Once = 1,
        Loop = 2
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        float m_Time;

        internal AnimationState(AnimationClip clip)
        {
            this.clip = clip;
        }

        public AnimationClip clip { get; }
        public string name { get { return clip.name; } }
        public float length { get { return clip.length; } }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; } = WrapMode.Once;

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        /// <summary>time / length.</summary>
        public float normalizedTime
        {
            get { return length > 0f ? m_Time / length : 0f; }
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
        }

        /// <summary>The clips, in order.</summary>
        public List<Clip> clips = new List<Clip>();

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
                            var clip = new AnimationClip { name = entry.name ?? "", length = entry.length };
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

        /// <summary>No blending here: enables the named clip (a clip already playing goes on, one
        /// not playing starts from 0); every other clip stops and rewinds.</summary>
        public void CrossFade(string name, float fadeLength)
        {
            AnimationState target = this[name];
            if (target == null) return;
            foreach (AnimationState state in States)
            {
                if (state == target) continue;
                state.enabled = false;
                state.time = 0f;
            }
            if (!target.enabled) target.time = 0f;
            target.enabled = true;
        }

        /// <summary>Advances every enabled state of every Animation on an active object.
        /// A looping state runs on past its end (normalizedTime above 1). Any other state plays
        /// once: having reached its end it stays there (normalizedTime >= 1) for one frame and
        /// stops (disabled, rewound to 0) on the next advance.</summary>
        internal static void InternalAdvanceAll(float deltaTime)
        {
            foreach (Object found in Object.FindObjectsOfType(typeof(Animation)))
            {
                Animation animation = found as Animation;
                if (animation == null) continue;
                foreach (AnimationState state in animation.States)
                {
                    if (!state.enabled) continue;
                    if (state.wrapMode != WrapMode.Loop && state.time >= state.length)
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

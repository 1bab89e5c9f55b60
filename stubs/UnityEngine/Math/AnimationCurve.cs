// Stand-in for Unity's AnimationCurve: keys sorted by time, evaluated by cubic Hermite interpolation of their tangents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys)
        {
            if (keys != null)
                SetKeys(keys);
        }

        /// <summary>A copy of the keys; setting replaces them all (sorted by time).</summary>
        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set => SetKeys(value ?? new Keyframe[0]);
        }

        public int length => m_Keys.Count;

        public Keyframe this[int index] => m_Keys[index];

        private void SetKeys(Keyframe[] keys)
        {
            m_Keys.Clear();
            m_Keys.AddRange(keys);
            SortKeys();
        }

        private void SortKeys()
        {
            // Stable sort by time.
            var indexed = new List<KeyValuePair<int, Keyframe>>();
            for (int i = 0; i < m_Keys.Count; i++)
                indexed.Add(new KeyValuePair<int, Keyframe>(i, m_Keys[i]));
            indexed.Sort((a, b) =>
            {
                int c = a.Value.time.CompareTo(b.Value.time);
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            m_Keys.Clear();
            foreach (var kv in indexed)
                m_Keys.Add(kv.Value);
        }

        /// <summary>Adds a key with smooth tangents; returns its index, or -1 when a key already has that time.</summary>
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index >= 0)
            {
                float tangent = 0f;
                bool hasPrev = index > 0;
                bool hasNext = index < m_Keys.Count - 1;
                if (hasPrev && hasNext)
                {
                    Keyframe p = m_Keys[index - 1], n = m_Keys[index + 1];
                    tangent = (n.value - p.value) / (n.time - p.time);
                }
                else if (hasPrev)
                {
                    Keyframe p = m_Keys[index - 1];
                    tangent = (value - p.value) / (time - p.time);
                }
                else if (hasNext)
                {
                    Keyframe n = m_Keys[index + 1];
                    tangent = (n.value - value) / (n.time - time);
                }
                m_Keys[index] = new Keyframe(time, value, tangent, tangent);
            }
            return index;
        }

        /// <summary>Adds the key as given; returns its index, or -1 when a key already has that time.</summary>
        public int AddKey(Keyframe key)
        {
            for (int i = 0; i < m_Keys.Count; i++)
                if (m_Keys[i].time == key.time)
                    return -1;
            int index = 0;
            while (index < m_Keys.Count && m_Keys[index].time < key.time)
                index++;
            m_Keys.Insert(index, key);
            return index;
        }

        /// <summary>Replaces the key at index; returns its new index (or the old one if another key has that time).</summary>
        public int MoveKey(int index, Keyframe key)
        {
            for (int i = 0; i < m_Keys.Count; i++)
                if (i != index && m_Keys[i].time == key.time)
                    return index;
            m_Keys.RemoveAt(index);
            return AddKey(key);
        }

        public void RemoveKey(int index) { m_Keys.RemoveAt(index); }

        /// <summary>
        /// Value at time: clamped to the first/last key outside the keys' range, Hermite between keys
        /// (a key pair with an infinite tangent steps: it holds the first key's value).
        /// </summary>
        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0)
                return 0f;
            if (count == 1 || time <= m_Keys[0].time)
                return m_Keys[0].value;
            if (time >= m_Keys[count - 1].time)
                return m_Keys[count - 1].value;

            int i = 0;
            while (i < count - 2 && time >= m_Keys[i + 1].time)
                i++;
            Keyframe k0 = m_Keys[i];
            Keyframe k1 = m_Keys[i + 1];

            float dt = k1.time - k0.time;
            if (dt <= 0f)
                return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
                return k0.value;

            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * m0 + h01 * k1.value + h11 * m1;
        }

        /// <summary>Ease in and out from (timeStart, valueStart) to (timeEnd, valueEnd): flat tangents.</summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));

        /// <summary>Straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
    }
}

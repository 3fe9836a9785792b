// Stand-in for the Unity engine types UnityEngine.AnimationCurve and UnityEngine.Keyframe:
// a list of keys sorted by time, evaluated as cubic Hermite segments (left key's outTangent,
// right key's inTangent, both scaled by the time gap), held at the first/last value outside
// the key range, 0 with no keys, stepped when a tangent is infinite. AddKey(time, value)
// gives the new key smooth tangents from its neighbours, as Unity does. It does not provide
// wrap modes other than clamping, weighted tangents, MoveKey/RemoveKey or tangent modes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        // A copy of the keys; assigning replaces them (sorted by time).
        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set
            {
                var sorted = new List<Keyframe>();
                foreach (var k in value ?? Array.Empty<Keyframe>()) sorted.Insert(UpperBound(sorted, k.time), k);
                m_Keys = sorted;
            }
        }

        public int length => m_Keys.Count;

        private static int UpperBound(List<Keyframe> list, float time)
        {
            int i = list.Count;
            while (i > 0 && list[i - 1].time > time) i--;
            return i;
        }

        // Inserts the key in time order and returns its index; -1 (nothing added) when a key
        // already sits at that time.
        public int AddKey(Keyframe key)
        {
            foreach (var k in m_Keys)
                if (k.time == key.time) return -1;
            int index = UpperBound(m_Keys, key.time);
            m_Keys.Insert(index, key);
            return index;
        }

        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index < 0) return index;
            // Smooth tangent for the new key: mean of the slopes to its neighbours
            // (one slope at an end, flat when it is the only key).
            Keyframe k = m_Keys[index];
            bool hasPrev = index > 0, hasNext = index < m_Keys.Count - 1;
            float slopePrev = hasPrev ? Slope(m_Keys[index - 1], k) : 0f;
            float slopeNext = hasNext ? Slope(k, m_Keys[index + 1]) : 0f;
            float t = hasPrev && hasNext ? 0.5f * (slopePrev + slopeNext) : hasPrev ? slopePrev : slopeNext;
            k.inTangent = t;
            k.outTangent = t;
            m_Keys[index] = k;
            return index;
        }

        private static float Slope(Keyframe a, Keyframe b)
        {
            float dt = b.time - a.time;
            return dt != 0f ? (b.value - a.value) / dt : 0f;
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;

            int i = 0;
            while (m_Keys[i + 1].time <= time) i++;
            Keyframe a = m_Keys[i], b = m_Keys[i + 1];
            float dt = b.time - a.time;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;

            float s = (time - a.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * a.value + h10 * a.outTangent * dt + h01 * b.value + h11 * b.inTangent * dt;
        }
    }
}

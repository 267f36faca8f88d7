// Stand-in for UnityEngine's AnimationCurve and Keyframe (Unity engine, not available here): keys evaluated by cubic Hermite, clamped at the ends.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] m_Keys = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set { List<Keyframe> l = new List<Keyframe>(value ?? new Keyframe[0]); l.Sort((a, b) => a.time.CompareTo(b.time)); m_Keys = l.ToArray(); }
        }
        public int length { get { return m_Keys.Length; } }
        public Keyframe this[int i] { get { return m_Keys[i]; } }

        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        public int AddKey(Keyframe k)
        {
            for (int i = 0; i < m_Keys.Length; i++) if (m_Keys[i].time == k.time) return -1;
            List<Keyframe> l = new List<Keyframe>(m_Keys); l.Add(k); l.Sort((a, b) => a.time.CompareTo(b.time)); m_Keys = l.ToArray();
            return l.IndexOf(k);
        }
        public int MoveKey(int index, Keyframe k) { RemoveKey(index); return AddKey(k); }
        public void RemoveKey(int index) { List<Keyframe> l = new List<Keyframe>(m_Keys); l.RemoveAt(index); m_Keys = l.ToArray(); }

        /// <summary>
        /// This always clamps to the first and last key's value. The stub has no preWrapMode,
        /// postWrapMode or key weights, so Unity's Loop and PingPong wrapping and its weighted
        /// tangents do not happen here.
        /// </summary>
        public float Evaluate(float time)
        {
            Keyframe[] k = m_Keys;
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 0;
            while (i < k.Length - 2 && time > k[i + 1].time) i++;
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            float h00 = 2 * t3 - 3 * t2 + 1, h10 = t3 - 2 * t2 + t, h01 = -2 * t3 + 3 * t2, h11 = t3 - t2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float s = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}

// Stand-in for UnityEngine's Random (Unity engine, not available here): seeded pseudo-random numbers so runs can repeat.
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Every run starts from the same fixed seed, unlike Unity, which seeds its generator with
        /// a varying value at startup.
        /// </summary>
        static System.Random rng = new System.Random(0x5eed);
        static int seed = 0x5eed;

        /// <summary>
        /// This State holds only the seed and a count of draws, and setting it reseeds and replays
        /// that many draws; Unity's State holds the generator's own internal state words instead.
        /// </summary>
        [Serializable]
        public struct State { public int s0; public int count; }
        static int drawn;

        public static void InitState(int s) { seed = s; rng = new System.Random(s); drawn = 0; }
        public static State state
        {
            get { State st; st.s0 = seed; st.count = drawn; return st; }
            set { InitState(value.s0); for (int i = 0; i < value.count; i++) Next(); }
        }

        static double Next() { drawn++; return rng.NextDouble(); }

        public static float value { get { return Unit(); } }

        public static float Range(float min, float max) { float t = Unit(); return min + (max - min) * t; }
        // Exclusive of max, as Unity's int Range; min when they are equal; a reversed range counts down from min.
        public static int Range(int min, int max)
        {
            if (max == min) return min;
            drawn++;
            return (int)(min + (long)(rng.NextDouble() * ((long)max - min)));
        }

        static float Unit() { drawn++; return (float)rng.NextDouble(); }

        public static Vector2 insideUnitCircle
        {
            get { float a = Unit() * 2f * Mathf.PI, r = Mathf.Sqrt(Unit()); return new Vector2(r * Mathf.Cos(a), r * Mathf.Sin(a)); }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Unit() * 2f - 1f, a = Unit() * 2f * Mathf.PI, r = Mathf.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }
        public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(Unit(), 1.0 / 3.0); } }
        public static Quaternion rotation
        {
            get
            {
                float u1 = Unit(), u2 = Unit() * 2f * Mathf.PI, u3 = Unit() * 2f * Mathf.PI;
                float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }
        /// <summary>
        /// This simply returns rotation, unlike Unity, where rotationUniform is a separate
        /// uniformly distributed draw.
        /// </summary>
        public static Quaternion rotationUniform { get { return rotation; } }

        public static Color ColorHSV() { return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f); }
        public static Color ColorHSV(float hMin, float hMax) { return ColorHSV(hMin, hMax, 0f, 1f, 0f, 1f, 1f, 1f); }
        public static Color ColorHSV(float hMin, float hMax, float sMin, float sMax) { return ColorHSV(hMin, hMax, sMin, sMax, 0f, 1f, 1f, 1f); }
        public static Color ColorHSV(float hMin, float hMax, float sMin, float sMax, float vMin, float vMax) { return ColorHSV(hMin, hMax, sMin, sMax, vMin, vMax, 1f, 1f); }
        public static Color ColorHSV(float hMin, float hMax, float sMin, float sMax, float vMin, float vMax, float aMin, float aMax)
        {
            Color c = Color.HSVToRGB(Mathf.Lerp(hMin, hMax, Unit()), Mathf.Lerp(sMin, sMax, Unit()), Mathf.Lerp(vMin, vMax, Unit()), true);
            c.a = Mathf.Lerp(aMin, aMax, Unit());
            return c;
        }
    }
}

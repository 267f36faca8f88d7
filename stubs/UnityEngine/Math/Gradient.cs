// Stand-in for UnityEngine's Gradient and its keys (Unity engine, not available here): colour and alpha keys blended linearly.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha; public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public enum GradientMode { Blend = 0, Fixed = 1, PerceptualBlend = 2 }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode = GradientMode.Blend;

        public GradientColorKey[] colorKeys { get { return (GradientColorKey[])m_ColorKeys.Clone(); } set { m_ColorKeys = Sorted(value); } }
        public GradientAlphaKey[] alphaKeys { get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); } set { m_AlphaKeys = Sorted(value); } }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        static GradientColorKey[] Sorted(GradientColorKey[] k) { k = (GradientColorKey[])(k ?? new GradientColorKey[0]).Clone(); Array.Sort(k, (a, b) => a.time.CompareTo(b.time)); return k; }
        static GradientAlphaKey[] Sorted(GradientAlphaKey[] k) { k = (GradientAlphaKey[])(k ?? new GradientAlphaKey[0]).Clone(); Array.Sort(k, (a, b) => a.time.CompareTo(b.time)); return k; }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            GradientColorKey[] ck = m_ColorKeys;
            if (ck.Length > 0)
            {
                if (time <= ck[0].time) c = ck[0].color;
                else if (time >= ck[ck.Length - 1].time) c = ck[ck.Length - 1].color;
                else
                    for (int i = 0; i < ck.Length - 1; i++)
                        if (time <= ck[i + 1].time)
                        {
                            float span = ck[i + 1].time - ck[i].time;
                            // PerceptualBlend is blended here the same way as Blend, as a plain
                            // component-wise Color.Lerp between the two keys. Unity instead blends
                            // PerceptualBlend gradients in a perceptual colour space, so the
                            // colours between keys differ from Unity's.
                            c = mode == GradientMode.Fixed ? ck[i + 1].color : Color.Lerp(ck[i].color, ck[i + 1].color, span > 0f ? (time - ck[i].time) / span : 1f);
                            break;
                        }
            }
            float a = 1f;
            GradientAlphaKey[] ak = m_AlphaKeys;
            if (ak.Length > 0)
            {
                if (time <= ak[0].time) a = ak[0].alpha;
                else if (time >= ak[ak.Length - 1].time) a = ak[ak.Length - 1].alpha;
                else
                    for (int i = 0; i < ak.Length - 1; i++)
                        if (time <= ak[i + 1].time)
                        {
                            float span = ak[i + 1].time - ak[i].time;
                            a = mode == GradientMode.Fixed ? ak[i + 1].alpha : Mathf.Lerp(ak[i].alpha, ak[i + 1].alpha, span > 0f ? (time - ak[i].time) / span : 1f);
                            break;
                        }
            }
            c.a = a;
            return c;
        }
    }
}

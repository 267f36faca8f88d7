// Stand-in for DOTween's ease evaluation (DG.Tweening, not available here): the usual easing curves on t in [0,1].
using System;

namespace DG.Tweening
{
    internal static class EaseCurve
    {
        /// <summary>
        /// The overshoot of the Back eases is fixed here at DOTween's default; the real library
        /// takes it from the overshoot argument of SetEase, which this stub never reads.
        /// </summary>
        const float Back = 1.70158f;

        static float Pow(float a, float b) => (float)Math.Pow(a, b);
        static float In(float t, float p) => Pow(t, p);
        static float Out(float t, float p) => 1f - Pow(1f - t, p);
        static float InOut(float t, float p) => t < 0.5f ? Pow(2f, p - 1f) * Pow(t, p) : 1f - Pow(-2f * t + 2f, p) / 2f;

        static float BounceOut(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }

        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            float pi = (float)Math.PI;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * pi / 2f);
                case Ease.OutSine: return (float)Math.Sin(t * pi / 2f);
                case Ease.InOutSine: return -((float)Math.Cos(pi * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2); case Ease.OutQuad: case Ease.Unset: return Out(t, 2); case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3); case Ease.OutCubic: return Out(t, 3); case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4); case Ease.OutQuart: return Out(t, 4); case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5); case Ease.OutQuint: return Out(t, 5); case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return 1f - Pow(2f, -10f * t);
                case Ease.InOutExpo: return t < 0.5f ? Pow(2f, 20f * t - 10f) / 2f : (2f - Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f
                                    : ((float)Math.Sqrt(1f - Pow(-2f * t + 2f, 2)) + 1f) / 2f;
                case Ease.InElastic: return -Pow(2f, 10f * t - 10f) * (float)Math.Sin((10f * t - 10.75f) * (2f * pi / 3f));
                case Ease.OutElastic: return Pow(2f, -10f * t) * (float)Math.Sin((10f * t - 0.75f) * (2f * pi / 3f)) + 1f;
                case Ease.InOutElastic:
                {
                    float c = 2f * pi / 4.5f, s = (float)Math.Sin((20f * t - 11.125f) * c);
                    return t < 0.5f ? -(Pow(2f, 20f * t - 10f) * s) / 2f : Pow(2f, -20f * t + 10f) * s / 2f + 1f;
                }
                case Ease.InBack: return (Back + 1f) * t * t * t - Back * t * t;
                case Ease.OutBack: { float u = t - 1f; return 1f + (Back + 1f) * u * u * u + Back * u * u; }
                case Ease.InOutBack:
                {
                    float c = Back * 1.525f;
                    return t < 0.5f ? (Pow(2f * t, 2) * ((c + 1f) * 2f * t - c)) / 2f
                                    : (Pow(2f * t - 2f, 2) * ((c + 1f) * (t * 2f - 2f) + c) + 2f) / 2f;
                }
                case Ease.InBounce: return 1f - BounceOut(1f - t);
                case Ease.OutBounce: return BounceOut(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
                // Any ease with no case above plays linearly in this stub, whereas DOTween gives
                // its flash eases and custom curve eases their own shapes.
                default: return t;
            }
        }
    }
}

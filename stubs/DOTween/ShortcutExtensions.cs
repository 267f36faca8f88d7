// Stand-in for DOTween's DO* shortcut extensions (DG.Tweening, not available here): the shortcuts the game calls, on Transform, RectTransform, CanvasGroup and Image.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// A fixed seed makes every shake repeat the same offsets from run to run, unlike DOTween,
        /// which draws its shake directions from Unity's random generator.
        /// </summary>
        static readonly System.Random shakeRandom = new System.Random(7);

        static float LerpF(float a, float b, float t) => a + (b - a) * t;
        static Vector3 LerpV3(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        static Vector2 LerpV2(Vector2 a, Vector2 b, float t) => a + (b - a) * t;
        static Color LerpC(Color a, Color b, float t) => new Color(LerpF(a.r, b.r, t), LerpF(a.g, b.g, t), LerpF(a.b, b.b, t), LerpF(a.a, b.a, t));

        // ---- Transform ----
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, LerpV3);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, () => target.position.y,
                v => { var p = target.position; p.y = snapping ? (float)Math.Round(v) : v; target.position = p; }, endValue, duration, LerpF);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, () => target.localPosition.y,
                v => { var p = target.localPosition; p.y = snapping ? (float)Math.Round(v) : v; target.localPosition = p; }, endValue, duration, LerpF);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 origin = default(Vector3);
            return Custom(target, duration, () => origin = target.localScale,
                t => target.localScale = origin + punch * Punch(t, vibrato, elasticity));
        }

        /// <summary>
        /// randomness is ignored here and in DOShakeRotation, so every axis gets an independent
        /// uniform offset; in DOTween it sets how far each shake direction may turn from the last,
        /// in degrees.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3 origin = default(Vector3);
            var shake = new Shake(new Vector3(strength, strength, strength), duration, vibrato, fadeOut);
            return Custom(target, duration, () => origin = target.localScale, t => target.localScale = origin + shake.At(t));
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Quaternion origin = Quaternion.identity;
            var shake = new Shake(strength, duration, vibrato, fadeOut);
            return Custom(target, duration, () => origin = target.localRotation,
                t => target.localRotation = origin * Quaternion.Euler(shake.At(t)));
        }

        // ---- RectTransform ----
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, () => target.anchoredPosition.y,
                v => { var p = target.anchoredPosition; p.y = snapping ? (float)Math.Round(v) : v; target.anchoredPosition = p; }, endValue, duration, LerpF);
        }

        /// <summary>
        /// snapping is ignored in this stub, so the position is never rounded, unlike DOTween,
        /// which snaps the punched position to whole values.
        /// </summary>
        public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            Vector2 origin = default(Vector2);
            return Custom(target, duration, () => origin = target.anchoredPosition,
                t => target.anchoredPosition = origin + punch * Punch(t, vibrato, elasticity));
        }

        // ---- UI ----
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.alpha, v => target.alpha = v, endValue, duration, LerpF);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration, LerpF);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Tweener.Make(target, () => target.color, v => target.color = v, endValue, duration, LerpC);
        }

        // ---- killing by target ----
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // A tween whose value is computed from the raw time fraction; ends back at the start value.
        static Tweener Custom(object target, float duration, Action startup, Action<float> apply)
        {
            var tw = new Tweener { target = target, duration = duration, ease = Ease.Linear };
            tw.startup = startup;
            tw.apply = (e, inc) => apply(e);
            DOTween.Add(tw);
            return tw;
        }

        // Decaying oscillation: 0 at both ends, peak 1 early on; the backswings are scaled by elasticity.
        static float Punch(float t, int vibrato, float elasticity)
        {
            if (t <= 0f || t >= 1f) return 0f;
            float swings = Math.Max(1, vibrato);
            float s = (float)Math.Sin(t * Math.PI * swings) * (1f - t);
            return s < 0f ? s * Mathf.Clamp01(elasticity) : s;
        }

        // Random offsets at vibrato points per second, joined linearly, fading to zero if asked, zero at both ends.
        sealed class Shake
        {
            readonly Vector3[] points;
            public Shake(Vector3 strength, float duration, int vibrato, bool fadeOut)
            {
                int n = Math.Max(2, (int)Math.Round(Math.Max(1, vibrato) * Math.Max(duration, 0.01f)));
                points = new Vector3[n + 1];
                for (int i = 1; i < n; i++)
                {
                    float k = fadeOut ? 1f - (float)i / n : 1f;
                    points[i] = new Vector3(strength.x * R() * k, strength.y * R() * k, strength.z * R() * k);
                }
            }
            static float R() { lock (shakeRandom) return (float)(shakeRandom.NextDouble() * 2.0 - 1.0); }
            public Vector3 At(float t)
            {
                if (t <= 0f || t >= 1f) return Vector3.zero;
                float f = t * (points.Length - 1);
                int i = (int)f;
                return LerpV3(points[i], points[i + 1], f - i);
            }
        }
    }
}

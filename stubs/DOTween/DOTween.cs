// Stand-in for DOTween's static manager (DG.Tweening, not available here): keeps the live tweens and steps them after each Update.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> live = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked) { hooked = true; Engine.AfterUpdate += Update; }
            live.Add(t);
        }

        internal static void Remove(Tween t) { live.Remove(t); }

        static void Update()
        {
            foreach (var t in live.ToArray())
                if (t.active && t.parent == null) t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Make<float>(null, () => getter(), v => setter(v), endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        /// <summary>Kills the top-level tweens whose target or id is the given object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int n = 0;
            foreach (var t in live.ToArray())
                if (t.active && t.parent == null && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId))) { t.Kill(complete); n++; }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            var all = live.ToArray();
            foreach (var t in all) if (t.parent == null) t.Kill(complete);
            return all.Length;
        }

        /// <summary>How many tweens are alive (host/test helper).</summary>
        public static int TotalActiveTweens() { return live.Count; }
    }
}

// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening, not available here): a small working tween stepped on the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration;            // one loop, in seconds
        internal int loops = 1;             // -1: forever
        internal LoopType loopType = LoopType.Restart;
        internal float delay;
        /// <summary>
        /// The default ease and autoKill are fixed here; DOTween takes them from its
        /// DOTween.defaultEaseType and DOTween.defaultAutoKill settings, which start as OutQuad and
        /// true but can be changed.
        /// </summary>
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, autoKill = true;
        internal object target;
        public object id;
        internal TweenCallback onComplete, onKill, onStart, onUpdate, onStepComplete;
        internal bool active = true, playing = true, started, completed;
        internal float delayElapsed, elapsed;   // elapsed counts from the end of the delay
        internal Sequence parent;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal abstract void Startup();
        internal abstract void Render(float loopFraction, int loopIndex);

        internal bool TargetGone()
        {
            UnityEngine.Object uo = target as UnityEngine.Object;
            return target is UnityEngine.Object && uo == null;
        }

        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); } catch (Exception e) { Debug.LogException(e); }
        }

        // Top-level tweens: advance by dt of game (or unscaled) time.
        internal void Advance(float dt)
        {
            if (!active || !playing || completed) return;
            if (TargetGone()) { DOTween.Remove(this); active = false; return; }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            Goto(elapsed + dt);
        }

        // Moves to `e` seconds after the delay and applies the values.
        internal void Goto(float e)
        {
            if (!active) return;
            if (!started) { started = true; if (!Safe(Startup)) return; Call(onStart); }
            float full = FullDuration;
            bool done = (duration <= 0f) || (!float.IsPositiveInfinity(full) && e >= full);
            int prevLoop = duration > 0f ? (int)(elapsed / duration) : 0;
            elapsed = e;
            int loop; float frac;
            if (done) { loop = Math.Max(0, (loops < 0 ? 1 : loops) - 1); frac = 1f; }
            else { loop = (int)(e / duration); frac = (e - loop * duration) / duration; }
            if (!Safe(() => Render(frac, loop))) return;
            Call(onUpdate);
            for (int i = prevLoop; i < loop && !done; i++) Call(onStepComplete);
            if (done && !completed)
            {
                completed = true;
                Call(onStepComplete);
                Call(onComplete);
                if (autoKill && parent == null) this.Kill();
            }
        }

        bool Safe(Action a)
        {
            try { a(); return true; }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween's target failed and the tween was killed: " + e.Message);
                DOTween.Remove(this); active = false; return false;
            }
        }

        internal void ResetTime()
        {
            elapsed = 0f; delayElapsed = 0f; completed = false; playing = true;
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float, int> apply;      // (eased fraction, completed increments)
        internal Action from;

        internal override void Startup() { startup?.Invoke(); }

        internal override void Render(float frac, int loop)
        {
            float t = frac;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) t = 1f - t;
            apply(EaseCurve.Evaluate(ease, t), loopType == LoopType.Incremental ? loop : 0);
        }

        /// <summary>Plays from the given end value to the current one; the target jumps to it at once.</summary>
        public Tweener From()
        {
            from?.Invoke();
            return this;
        }

        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            var tw = new Tweener { target = target, duration = duration };
            T start = default(T);
            bool fromSet = false;
            tw.startup = () => { if (!fromSet) start = get(); };
            tw.apply = (e, inc) => set(lerp(start, end, e + inc));
            tw.from = () => { start = end; end = get(); fromSet = true; set(start); };
            DOTween.Add(tw);
            return tw;
        }
    }

    public sealed class Sequence : Tween
    {
        class Item { public Tween tween; public TweenCallback callback; public float at; public bool fired; }
        readonly List<Item> items = new List<Item>();
        float lastAt;
        int renderedLoop = -1;

        internal Sequence() { ease = Ease.Linear; }

        internal override void Startup() { }

        internal override void Render(float frac, int loop)
        {
            if (loop != renderedLoop) { renderedLoop = loop; foreach (var it in items) it.fired = false; }
            float t = frac;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) t = 1f - t;
            float pos = EaseCurve.Evaluate(ease, t) * duration;
            foreach (var it in items.ToArray())
            {
                if (!active) return;
                if (it.callback != null)
                {
                    if (!it.fired && pos >= it.at) { it.fired = true; Call(it.callback); }
                    continue;
                }
                var tw = it.tween;
                if (!tw.active) continue;
                if (tw.TargetGone()) { tw.active = false; continue; }
                float local = pos - it.at - tw.delay;
                if (local < 0f && !tw.started) continue;
                tw.Goto(Math.Max(0f, local));
            }
        }

        static float ChildLength(Tween t) => t.delay + t.duration * (t.loops < 0 ? 1 : t.loops);

        void AddTween(float at, Tween t)
        {
            if (t == null) return;
            DOTween.Remove(t);
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            items.Add(new Item { tween = t, at = at });
            duration = Math.Max(duration, at + ChildLength(t));
        }

        public Sequence Append(Tween t) { lastAt = duration; AddTween(lastAt, t); return this; }
        public Sequence Join(Tween t) { AddTween(lastAt, t); return this; }
        public Sequence Insert(float atPosition, Tween t) { lastAt = atPosition; AddTween(atPosition, t); return this; }

        public Sequence Prepend(Tween t)
        {
            if (t == null) return this;
            Shift(ChildLength(t));
            lastAt = 0f;
            AddTween(0f, t);
            return this;
        }

        public Sequence AppendInterval(float interval) { lastAt = duration; duration += interval; return this; }
        public Sequence PrependInterval(float interval) { Shift(interval); lastAt = 0f; return this; }

        public Sequence AppendCallback(TweenCallback callback) { lastAt = duration; return InsertCallback(duration, callback); }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            if (callback != null) items.Add(new Item { callback = callback, at = atPosition });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        void Shift(float by)
        {
            foreach (var it in items) it.at += by;
            duration += by;
        }

        internal void ResetChildren()
        {
            renderedLoop = -1;
            foreach (var it in items) if (it.tween != null) it.tween.ResetTime();
        }

        internal void KillChildren()
        {
            foreach (var it in items) if (it.tween != null) it.tween.active = false;
        }
    }
}

// Stand-in for DOTween's settings and control extensions (DG.Tweening, not available here): ease, loops, delay, callbacks, kill, pause, complete.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (t != null) t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null) t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.unscaled = isIndependentUpdate; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween { if (t != null) t.autoKill = autoKill; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.Complete();
            if (!t.active) return;             // completing may already have killed it
            t.active = false;
            DOTween.Remove(t);
            if (t is Sequence s) s.KillChildren();
            Tween.Call(t.onKill);
        }

        public static void Complete(this Tween t)
        {
            if (t == null || !t.active || t.completed) return;
            float end = t.loops < 0 ? t.duration * ((int)(t.elapsed / System.Math.Max(t.duration, 1e-6f)) + 1) : t.FullDuration;
            if (t.loops < 0) t.loops = (int)(end / System.Math.Max(t.duration, 1e-6f));
            t.delayElapsed = t.delay;
            t.Goto(end);
        }

        public static bool IsActive(this Tween t) { return t != null && t.active; }
        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing && !t.completed; }
        public static bool IsComplete(this Tween t) { return t != null && t.completed; }
        public static float Duration(this Tween t, bool includeLoops = true) { return t == null ? 0f : (includeLoops ? t.FullDuration : t.duration); }
        public static float Elapsed(this Tween t) { return t == null ? 0f : t.elapsed; }
        /// <summary>
        /// In this stub, Pause and Play return nothing and only flip the playing flag. In DOTween,
        /// both return the tween so calls can be chained, and Pause also fires the tween's OnPause
        /// callback.
        /// </summary>
        public static void Pause(this Tween t) { if (t != null) t.playing = false; }
        public static void Play(this Tween t) { if (t != null) t.playing = true; }

        public static void Restart(this Tween t)
        {
            if (t == null || !t.active) return;
            t.ResetTime();
            if (t is Sequence s) s.ResetChildren();
            if (t.started) t.Goto(0f);
        }

        /// <summary>A yield instruction that waits until the tween completes or is killed.</summary>
        public static WaitWhile WaitForCompletion(this Tween t)
        {
            return new WaitWhile(() => t != null && t.active && !t.completed);
        }
    }
}

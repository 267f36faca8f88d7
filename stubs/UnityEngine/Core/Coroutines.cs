// Stand-in for UnityEngine's coroutine types and yield instructions (Unity engine, not available here): state read by Engine's player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1f;
                return false;
            }
        }
        public override void Reset() { until = -1f; }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float prog;
        internal int framesAlive;
        internal Action onActivate;
        Action<AsyncOperation> completedHandlers;
        public bool isDone { get { return done; } }
        public float progress { get { return prog; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (done) value(this); else completedHandlers += value; }
            remove { completedHandlers -= value; }
        }
        internal void Complete()
        {
            if (done) return;
            done = true; prog = 1f;
            Action<AsyncOperation> h = completedHandlers; completedHandlers = null;
            if (h != null) Engine.Guard(() => h(this), null);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitFor;
        internal int yieldFrame, yieldFixedStep;
        internal float resumeTime;
        internal bool running;
        internal Coroutine() { }
    }
}

// Stand-in for Unity's native player loop (Unity engine, not available here): the host-facing Engine that runs frames, messages, coroutines, destroys and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // ---------- host-facing settings and events ----------
        public static float TimeStep { get; set; } = 0.02f;
        public static bool LogToConsole { get; set; } = true;
        public static event Action<LogType, string> LogMessage;
        public static event Action BeforeUpdate, AfterUpdate, AfterFixedUpdate, EndOfFrame;
        public static bool QuitRequested { get; internal set; }
        public static bool InFrame { get; private set; }
        public static bool PaceAsyncInRealTime { get; set; } = true;
        public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;

        // ---------- object registry ----------
        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static bool needsCompact;
        static int deferDepth, prefabDepth;
        static readonly List<GameObject> deferred = new List<GameObject>();
        static readonly HashSet<GameObject> deferredSet = new HashSet<GameObject>();
        static readonly List<Component> startQueue = new List<Component>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> delayedDestroy = new List<KeyValuePair<float, Object>>();
        internal static int buildingSceneHandle;

        internal static List<GameObject> SceneObjects() { Compact(); return sceneObjects; }
        static void Compact() { if (needsCompact) { sceneObjects.RemoveAll(g => g.destroyed || g.isPrefab); needsCompact = false; } }

        internal static void RegisterGameObject(GameObject g)
        {
            if (prefabDepth > 0) { g.isPrefab = true; return; }
            g.sceneHandle = buildingSceneHandle != 0 ? buildingSceneHandle : SceneManager.activeHandle;
            sceneObjects.Add(g);
        }
        internal static int RootIndex(GameObject g)
        {
            int i = 0;
            foreach (GameObject o in SceneObjects()) { if (o == g) return i; if (o.tr.parentTr == null && o.sceneHandle == g.sceneHandle) i++; }
            return 0;
        }

        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            prefabDepth++;
            try { return new GameObject(name, components); } finally { prefabDepth--; }
        }
        // Everything created inside build is a prefab (no messages, not in any scene).
        public static void BuildPrefabs(Action build)
        {
            prefabDepth++;
            try { build(); } finally { prefabDepth--; }
        }
        public static void MakePrefab(GameObject g)
        {
            if (g.tr.parentTr != null && !g.tr.parentTr.go.isPrefab) { g.tr.parentTr.children.Remove(g.tr); g.tr.parentTr = null; }
            SetSubtree(g, o => { o.isPrefab = true; deferredSet.Remove(o); deferred.Remove(o); });
            needsCompact = true;
        }
        public static bool IsPrefab(GameObject g) { return g != null && g.isPrefab; }

        // Objects created inside build get Awake/OnEnable only after build returns (as a scene's objects do).
        public static void BuildScene(Action build)
        {
            EnsureContext();
            deferDepth++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { EndDefer(); }
        }
        internal static void BeginDefer() { deferDepth++; }
        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            while (deferred.Count > 0)
            {
                GameObject[] list = deferred.ToArray();
                deferred.Clear(); deferredSet.Clear();
                foreach (GameObject g in list)
                    if (!g.destroyed && !g.isPrefab && g.activeInHierarchy) WakeComponents(g);
            }
        }
        static void Defer(GameObject g) { if (deferredSet.Add(g)) deferred.Add(g); }
        static void SetSubtree(GameObject g, Action<GameObject> f) { f(g); foreach (Transform c in g.tr.children) SetSubtree(c.go, f); }

        // ---------- lifecycle ----------
        internal static void OnComponentAdded(Component c)
        {
            GameObject g = c.go;
            if (g.isPrefab) return;
            if (deferDepth > 0) { Defer(g); return; }
            if (g.activeInHierarchy) WakeComponent(c);
        }
        static void WakeComponents(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c.destroyed || !g.activeInHierarchy) continue;
                WakeComponent(c);
            }
        }
        static void WakeComponent(Component c)
        {
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!c.destroyed && c.IsEnabledForMessages && !c.onEnabledCalled && c.go.activeInHierarchy) EnableComponent(c);
        }
        static void EnableComponent(Component c)
        {
            c.onEnabledCalled = true;
            Call(c, "OnEnable");
            if (!c.started) startQueue.Add(c);
        }
        static void DisableComponent(Component c)
        {
            c.onEnabledCalled = false;
            Call(c, "OnDisable");
        }
        internal static void SetActive(GameObject g, bool value)
        {
            if (g.activeSelfFlag == value) return;
            bool was = g.activeInHierarchy;
            g.activeSelfFlag = value;
            bool now = g.activeInHierarchy;
            if (was == now || g.isPrefab) return;
            if (now) ActivateTree(g); else DeactivateTree(g);
        }
        static void ActivateTree(GameObject g)
        {
            if (deferDepth > 0) { SetSubtree(g, Defer); return; }
            if (!g.activeInHierarchy) return;
            WakeComponents(g);
            foreach (Transform ch in g.tr.children.ToArray()) if (ch.go.activeSelfFlag) ActivateTree(ch.go);
        }
        static void DeactivateTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c.onEnabledCalled) DisableComponent(c);
                if (c is MonoBehaviour mb) StopAllCoroutines(mb);
            }
            foreach (Transform ch in g.tr.children.ToArray()) if (ch.go.activeSelfFlag) DeactivateTree(ch.go);
        }
        internal static void OnBehaviourEnabledChanged(Behaviour b)
        {
            if (b.go == null || b.go.isPrefab || !b.awoken || b.destroyed) return;
            if (b.enabled && !b.onEnabledCalled && b.go.activeInHierarchy) EnableComponent(b);
            else if (!b.enabled && b.onEnabledCalled) DisableComponent(b);
        }
        internal static void OnReparented(GameObject g, bool wasActive)
        {
            Transform p = g.tr.parentTr;
            if (p != null)
            {
                if (p.go.isPrefab && !g.isPrefab) { MakePrefab(g); return; }
                if (!p.go.isPrefab && g.isPrefab)
                {
                    SetSubtree(g, o => { o.isPrefab = false; sceneObjects.Add(o); });
                    wasActive = false;
                }
                int h = p.go.sceneHandle;
                SetSubtree(g, o => o.sceneHandle = h);
            }
            if (g.isPrefab) return;
            bool now = g.activeInHierarchy;
            if (now && !wasActive) ActivateTree(g);
            else if (!now && wasActive) DeactivateTree(g);
        }
        internal static void MarkDontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject;
            if (g == null && target is Component c) g = c.go;
            if (g == null) return;
            if (g.tr.parentTr != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            int h = SceneManager.DontDestroyHandle;
            SetSubtree(g, o => o.sceneHandle = h);
        }

        // ---------- destroy ----------
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            if (t > 0f) { delayedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); return; }
            if (obj.pendingDestroy) return;
            obj.pendingDestroy = true;
            pendingDestroy.Add(obj);
        }
        public static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject g) DestroyGameObject(g);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed. Destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c);
            else { Guard(() => CallIfAny(obj, "OnDisable"), obj); Guard(() => CallIfAny(obj, "OnDestroy"), obj); obj.destroyed = true; }
        }
        static void CallIfAny(Object o, string m) { if (o is ScriptableObject) { MethodInfo mi = Find(o.GetType(), m, 0); if (mi != null) mi.Invoke(o, null); } }
        static void DestroyGameObject(GameObject g)
        {
            if (g.destroyed) return;
            if (!g.isPrefab && g.activeInHierarchy) DeactivateTree(g);
            SetSubtree(g, o =>
            {
                foreach (Component c in o.components.ToArray())
                    if (c.awoken && !o.isPrefab) Call(c, "OnDestroy");
            });
            if (g.tr.parentTr != null) g.tr.parentTr.children.Remove(g.tr);
            SetSubtree(g, o =>
            {
                o.destroyed = true;
                foreach (Component c in o.components) { c.destroyed = true; if (c is MonoBehaviour mb) { StopAllCoroutines(mb); CancelInvoke(mb, null); } }
            });
            g.tr.parentTr = null;
            needsCompact = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.onEnabledCalled) DisableComponent(c);
            if (c.awoken && !c.go.isPrefab) Call(c, "OnDestroy");
            c.go.components.Remove(c);
            c.destroyed = true;
            if (c is MonoBehaviour mb) { StopAllCoroutines(mb); CancelInvoke(mb, null); }
        }
        static void ProcessDestroys()
        {
            for (int i = delayedDestroy.Count - 1; i >= 0; i--)
                if (delayedDestroy[i].Key <= Time.time) { ScheduleDestroy(delayedDestroy[i].Value, 0f); delayedDestroy.RemoveAt(i); }
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) { o.pendingDestroy = false; Guard(() => DestroyNow(o), o); }
            }
        }

        // ---------- find ----------
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            List<Object> res = new List<Object>();
            bool wantGo = type.IsAssignableFrom(typeof(GameObject));
            foreach (GameObject g in SceneObjects().ToArray())
            {
                if (g.destroyed || (!includeInactive && !g.activeInHierarchy)) continue;
                if (wantGo) res.Add(g);
                foreach (Component c in g.components)
                    if (type.IsInstanceOfType(c)) res.Add(c);
            }
            return res;
        }

        // ---------- messages ----------
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo mi;
            if (methodCache.TryGetValue(key, out mi)) return mi;
            for (Type t = type; t != null && t != typeof(object) && mi == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.ContainsGenericParameters) { mi = m; break; }
            methodCache[key] = mi;
            return mi;
        }
        internal static void Guard(Action a, Object context)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, context); }
            catch (Exception e) { Debug.LogException(e, context); }
        }
        // Calls a no-argument message if the component declares it.
        internal static bool Call(Component c, string name)
        {
            MethodInfo mi = Find(c.GetType(), name, 0);
            if (mi == null) return false;
            Invoke(mi, c, null);
            return true;
        }
        static object Invoke(MethodInfo mi, object target, object[] args)
        {
            try { return mi.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (Exception e) { Debug.LogException(e, target as Object); }
            return null;
        }
        internal static object CallMethod(Component c, string name, object arg, bool hasArg)
        {
            MethodInfo mi = null;
            if (hasArg)
            {
                mi = Find(c.GetType(), name, 1);
                if (mi != null && !ArgFits(mi.GetParameters()[0].ParameterType, arg)) mi = null;
                if (mi != null) return Invoke(mi, c, new[] { arg });
            }
            mi = Find(c.GetType(), name, 0);
            if (mi != null) return Invoke(mi, c, null);
            if (!hasArg && (mi = Find(c.GetType(), name, 1)) != null)
            {
                ParameterInfo p = mi.GetParameters()[0];
                return Invoke(mi, c, new[] { p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null });
            }
            return null;
        }
        static bool ArgFits(Type pt, object arg) { return arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg); }
        internal static bool HasMethod(Component c, string name, object arg)
        {
            MethodInfo m1 = Find(c.GetType(), name, 1);
            return Find(c.GetType(), name, 0) != null || (m1 != null && (arg == null || ArgFits(m1.GetParameters()[0].ParameterType, arg)));
        }
        internal static bool SendMessageTo(GameObject g, string name, object arg)
        {
            if (g == null || g.destroyed || !g.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in g.components.ToArray())
            {
                if (c.destroyed || !HasMethod(c, name, arg)) continue;
                any = true;
                CallMethod(c, name, arg, arg != null || Find(c.GetType(), name, 0) == null);
            }
            return any;
        }
        // For other stand-ins (physics, animation): sends a message to every component of an active object.
        public static void SendToActive(GameObject g, string name, object arg)
        {
            if (g == null || g.destroyed || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray())
                if (!c.destroyed && c.IsEnabledForMessages && HasMethod(c, name, arg)) CallMethod(c, name, arg, arg != null);
        }

        // ---------- coroutines ----------
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static int fixedStepCount;
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.go == null || !owner.go.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            EnsureContext();
            Coroutine co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        static void Advance(Coroutine co)
        {
            if (co.running) return;
            co.running = true;
            try
            {
                while (!co.done)
                {
                    IEnumerator top = co.stack.Peek();
                    bool moved;
                    try { moved = top.MoveNext(); }
                    catch (Exception e) { Debug.LogException(e, co.owner); co.done = true; break; }
                    if (co.done) break;
                    if (!moved)
                    {
                        co.stack.Pop();
                        if (co.stack.Count == 0) co.done = true;
                        continue;
                    }
                    object y = top.Current;
                    if (y is IEnumerator ie && !(y is CustomYieldInstruction)) { co.stack.Push(ie); continue; }
                    co.waitFor = y;
                    co.yieldFrame = Time.frameCount;
                    co.yieldFixedStep = fixedStepCount;
                    if (y is WaitForSeconds ws) co.resumeTime = Time.time + ws.m_Seconds;
                    break;
                }
            }
            finally { co.running = false; }
            if (co.done) coroutines.Remove(co);
        }
        enum Phase { Update, Fixed, EndOfFrame }
        static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.waitFor;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == Phase.Fixed && fixedStepCount > co.yieldFixedStep;
            if (phase != Phase.Update) return false;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (Time.frameCount <= co.yieldFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.resumeTime;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }
        static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; coroutines.Remove(co); continue; }
                bool ready;
                try { ready = Ready(co, phase); } catch (Exception e) { Debug.LogException(e, co.owner); co.done = true; coroutines.Remove(co); continue; }
                if (ready) Advance(co);
            }
        }
        internal static void StopCoroutine(MonoBehaviour owner, object key)
        {
            if (key == null) return;
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == owner && (co == key || co.root == key || (key is string s && co.methodName == s))) { co.done = true; coroutines.Remove(co); }
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            for (int i = coroutines.Count - 1; i >= 0; i--)
                if (ReferenceEquals(coroutines[i].owner, owner)) { coroutines[i].done = true; coroutines.RemoveAt(i); }
        }

        // ---------- Invoke ----------
        class InvokeEntry { public MonoBehaviour owner; public string method; public float due, rate; public bool cancelled; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + Math.Max(0f, time), rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (!e.cancelled && ReferenceEquals(e.owner, owner) && (method == null || e.method == method)) return true;
            return false;
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled || e.due > Time.time) continue;
                if (e.owner.destroyed) { e.cancelled = true; continue; }
                if (e.rate > 0f) e.due += e.rate; else e.cancelled = true;
                if (e.owner.go != null && e.owner.go.activeInHierarchy || e.rate <= 0f)
                {
                    if (Find(e.owner.GetType(), e.method, 0) == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                    else Call(e.owner, e.method);
                }
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // ---------- async/await on the loop ----------
        sealed class LoopContext : SynchronizationContext
        {
            public readonly Queue<KeyValuePair<SendOrPostCallback, object>> queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();
            public int operations;
            public override void Post(SendOrPostCallback d, object state) { lock (queue) queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state)); }
            public override void Send(SendOrPostCallback d, object state) { d(state); }
            public override void OperationStarted() { Interlocked.Increment(ref operations); }
            public override void OperationCompleted() { Interlocked.Decrement(ref operations); }
            public override SynchronizationContext CreateCopy() { return this; }
        }
        static readonly LoopContext context = new LoopContext();
        internal static void EnsureContext()
        {
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
        }
        static void DrainPosted()
        {
            int n;
            lock (context.queue) n = context.queue.Count;
            for (int i = 0; i < n; i++)
            {
                KeyValuePair<SendOrPostCallback, object> item;
                lock (context.queue) { if (context.queue.Count == 0) break; item = context.queue.Dequeue(); }
                try { item.Key(item.Value); } catch (Exception e) { Debug.LogException(e); }
            }
        }
        public static int PendingAsyncOperations { get { return Volatile.Read(ref context.operations); } }
        static DateTime lastFrameWall = DateTime.UtcNow;

        // ---------- the frame ----------
        static float fixedAccumulator;
        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void RunFor(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / TimeStep - 1e-4);
            for (int i = 0; i < n && !QuitRequested; i++) Step();
        }
        public static void Step()
        {
            EnsureContext();
            if (PaceAsyncInRealTime && PendingAsyncOperations > 0)
            {
                // This is the only wall-clock wait. While async operations are pending, a frame
                // that took less than TimeStep sleeps for the rest. For example, a 20 ms step with
                // 5 ms already spent sleeps 15 ms, so pending async work sees real time pass.
                double wait = TimeStep * 1000.0 - (DateTime.UtcNow - lastFrameWall).TotalMilliseconds;
                if (wait > 0) Thread.Sleep((int)Math.Ceiling(wait));
            }
            lastFrameWall = DateTime.UtcNow;
            InFrame = true;
            try
            {
                // Every frame lasts exactly TimeStep (0.02 by default), scaled by timeScale. In
                // Unity, deltaTime comes from the measured frame time.
                float dt = TimeStep;
                Time.frameCountValue++;
                Time.unscaledDeltaTimeValue = dt;
                Time.unscaledTimeValue += dt;
                // realtimeValue advances by the fixed step instead of following the wall clock,
                // which Unity's realtimeSinceStartup does.
                Time.realtimeValue += dt;
                Time.deltaTimeValue = dt * Time.timeScale;
                Time.timeValue += Time.deltaTimeValue;
                Time.timeSinceLevelLoadValue += Time.deltaTimeValue;

                RunStarts();
                fixedAccumulator += Time.deltaTimeValue;
                int guard = 0;
                // At most 50 fixed steps run per frame; Unity bounds catch-up with
                // Time.maximumDeltaTime instead. With fixedDeltaTime 0.02 and a 0.02 frame, one
                // step runs, and the 1e-6 slack keeps float rounding from skipping it. A
                // fixedDeltaTime of 0 runs no fixed steps.
                while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && guard++ < 50)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.fixedTimeValue += Time.fixedDeltaTime;
                    Time.inFixed = true;
                    try
                    {
                        RunMessage("FixedUpdate");
                        Raise(AfterFixedUpdate);
                        fixedStepCount++;
                        RunCoroutines(Phase.Fixed);
                    }
                    finally { Time.inFixed = false; }
                }
                Raise(BeforeUpdate);
                RunStarts();
                RunMessage("Update");
                RunCoroutines(Phase.Update);
                RunInvokes();
                // Continuations posted to the loop's SynchronizationContext run here, once per
                // frame, after Update coroutines and Invoke. Only the items queued when draining
                // starts are run, so anything posted during the drain waits a frame.
                DrainPosted();
                Raise(AfterUpdate);
                SceneManager.TickOperations();
                RunMessage("LateUpdate");
                RunCoroutines(Phase.EndOfFrame);
                Raise(EndOfFrame);
                ProcessDestroys();
                SceneManager.RunPendingLoads();
                ProcessDestroys();
                PlayerPrefs.FlushIfDirty();
            }
            finally { InFrame = false; }
        }
        static void Raise(Action a) { if (a != null) Guard(a, null); }
        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                Component[] list = startQueue.ToArray();
                startQueue.Clear();
                foreach (Component c in list)
                {
                    if (c.destroyed || c.started || !c.onEnabledCalled || c.go == null || !c.go.activeInHierarchy) continue;
                    c.started = true;
                    Call(c, "Start");
                }
            }
        }
        static readonly Dictionary<(Type, string), bool> hasMsg = new Dictionary<(Type, string), bool>();
        static void RunMessage(string name)
        {
            GameObject[] list = SceneObjects().ToArray();
            foreach (GameObject g in list)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                List<Component> comps = g.components;
                for (int i = 0; i < comps.Count; i++)
                {
                    Component c = comps[i];
                    if (c.destroyed || !c.started || !c.onEnabledCalled) continue;
                    MethodInfo mi = Find(c.GetType(), name, 0);
                    if (mi != null) Invoke(mi, c, null);
                    if (!g.activeInHierarchy || g.destroyed) break;
                }
            }
        }

        // ---------- scenes (host side) ----------
        public static void RegisterScenes(IList<string> names, Action<int> builder)
        {
            SceneManager.buildNames = new List<string>(names);
            SceneManager.builder = builder;
        }
        public static void LoadScene(int buildIndex) { SceneManager.LoadNow(buildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string name) { SceneManager.LoadNow(SceneManager.IndexOf(name), LoadSceneMode.Single); }

        // ---------- logging ----------
        internal static void Log(LogType type, string message)
        {
            if (LogToConsole)
            {
                string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "[warning] " : type == LogType.Exception ? "[exception] " : type == LogType.Assert ? "[assert] " : "[error] ";
                Console.Out.WriteLine(prefix + message);
            }
            Action<LogType, string> h = LogMessage;
            if (h != null) h(type, message);
            // Non-exception entries get an empty stack-trace string here, and exceptions get their
            // whole message in that slot. Unity passes a captured stack trace by default.
            Application.RaiseLog(message, type == LogType.Exception ? message : "", type);
        }

        // ---------- whole-run control ----------
        public static void Shutdown()
        {
            foreach (GameObject g in SceneObjects().ToArray())
                if (!g.destroyed && g.activeInHierarchy) SendToActive(g, "OnApplicationQuit", null);
            Application.RaiseQuitting();
            PlayerPrefs.Save();
        }
        // Clears every object, coroutine, timer and scene and sets time back to zero (for tests).
        public static void Reset()
        {
            foreach (GameObject g in SceneObjects().ToArray()) if (!g.destroyed && g.tr.parentTr == null) Guard(() => DestroyGameObject(g), g);
            sceneObjects.Clear(); needsCompact = false;
            deferred.Clear(); deferredSet.Clear(); startQueue.Clear(); pendingDestroy.Clear(); delayedDestroy.Clear();
            coroutines.Clear(); invokes.Clear(); deferDepth = 0; prefabDepth = 0; buildingSceneHandle = 0;
            lock (context.queue) context.queue.Clear();
            Time.ResetAll(); fixedAccumulator = 0f; fixedStepCount = 0;
            QuitRequested = false;
            SceneManager.ResetAll();
            PlayerPrefs.Reload();
        }
    }
}

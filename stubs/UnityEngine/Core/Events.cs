// Stand-in for UnityEngine.Events (Unity engine, not available here): UnityEvent with runtime listeners and serialized (persistent) calls by method name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;
        public bool hasArgument;
        public string stringArgument;
        public float floatArgument;
        public int intArgument;
        public bool boolArgument;
        public Object objectArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
        public Object GetPersistentTarget(int index) { return m_PersistentCalls[index].target; }
        public string GetPersistentMethodName(int index) { return m_PersistentCalls[index].methodName; }
        public void SetPersistentListenerState(int index, UnityEventCallState state) { m_PersistentCalls[index].callState = state; }
        public void RemoveAllListeners() { listeners.Clear(); }
        // Host-facing: a call kept with the event and copied by Instantiate (target remapped into the copy), as an inspector-wired call is.
        public void AddPersistentListener(Object target, string methodName) { m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName }); }
        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            PersistentCall c = new PersistentCall { target = target, methodName = methodName, hasArgument = true };
            if (argument is string s) c.stringArgument = s; else if (argument is float f) c.floatArgument = f; else if (argument is int i) c.intArgument = i;
            else if (argument is bool b) c.boolArgument = b; else c.objectArgument = argument as Object;
            m_PersistentCalls.Add(c);
        }
        protected void AddDelegate(Delegate d) { if (d != null) listeners.Add(d); }
        /// <summary>
        /// Only the last matching entry is removed here, so a delegate added twice needs two calls
        /// to RemoveListener to be fully removed. Unity's RemoveListener removes every runtime call
        /// that matches the delegate's target and method.
        /// </summary>
        protected void RemoveDelegate(Delegate d) { int i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        protected void InvokeAll(object[] args)
        {
            foreach (PersistentCall c in m_PersistentCalls.ToArray())
            {
                if (c.callState == UnityEventCallState.Off || c.target == null || string.IsNullOrEmpty(c.methodName)) continue;
                InvokePersistent(c, args);
            }
            // DynamicInvoke wraps any exception thrown by a listener in a
            // TargetInvocationException. Unity calls the delegate directly, so the listener's own
            // exception surfaces unwrapped. Persistent calls made through MethodInfo.Invoke and
            // PropertyInfo.SetValue in InvokePersistent are wrapped the same way.
            foreach (Delegate d in listeners.ToArray()) d.DynamicInvoke(args);
        }
        static void InvokePersistent(PersistentCall c, object[] args)
        {
            object target = c.target;
            string name = c.methodName;
            if (target is GameObject go && name.Contains("."))
            {
                int dot = name.LastIndexOf('.');
                Component comp = go.GetComponent(name.Substring(0, dot));
                if (comp == null) return;
                target = comp; name = name.Substring(dot + 1);
            }
            object[] callArgs = args;
            if (c.hasArgument)
            {
                object a = c.stringArgument != null ? (object)c.stringArgument : c.objectArgument != null ? (object)c.objectArgument : null;
                callArgs = new[] { a ?? (object)c.floatArgument };
            }
            for (Type t = target.GetType(); t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == callArgs.Length) { m.Invoke(target, c.hasArgument ? new[] { Argument(c, ps[0].ParameterType) } : callArgs); return; }
                    if (ps.Length == 0) { m.Invoke(target, null); return; }
                }
            PropertyInfo p = target.GetType().GetProperty(name);
            if (p != null && callArgs.Length == 1) p.SetValue(target, callArgs[0]);
        }
        // The kept argument of the method's parameter type (int, float, bool, string or object), as the call's mode picks it.
        static object Argument(PersistentCall c, Type t)
        {
            return t == typeof(int) ? (object)c.intArgument : t == typeof(float) ? (object)c.floatArgument : t == typeof(bool) ? (object)c.boolArgument : t == typeof(string) ? c.stringArgument : c.objectArgument;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }); }
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokeAll(new object[] { arg0, arg1, arg2 }); }
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { InvokeAll(new object[] { arg0, arg1, arg2, arg3 }); }
    }
}

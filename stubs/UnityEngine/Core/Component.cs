// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Unity engine, not available here): component lookups, messages, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [ThreadStatic] internal static GameObject constructing;
        internal GameObject go;
        internal bool awoken, onEnabledCalled, started;

        /// <summary>
        /// Takes its GameObject from the thread-static constructing slot and empties it, so a
        /// component made with new outside that path has a null gameObject here; Unity does not
        /// attach a MonoBehaviour made with new and warns that this is not allowed.
        /// </summary>
        public Component() { go = constructing; constructing = null; }

        internal override string GetObjName() { return go != null ? go.name : base.GetObjName(); }
        internal override void SetObjName(string v) { if (go != null) go.name = v; else base.SetObjName(v); }
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go != null ? go.transform : null; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string tag) { return go != null && go.CompareTag(tag); }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return go.TryGetComponent(out component); }
        public bool TryGetComponent(Type type, out Component component) { return go.TryGetComponent(type, out component); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t, false); }
        public Component GetComponentInChildren(Type t, bool includeInactive) { return go.GetComponentInChildren(t, includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return go.GetComponentInParent<T>(includeInactive); }
        public Component GetComponentInParent(Type t) { return go.GetComponentInParent(t, false); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { go.GetComponents(results); }
        public Component[] GetComponents(Type t) { return go.GetComponents(t); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { go.GetComponentsInChildren(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { go.GetComponentsInChildren(includeInactive, results); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return go.GetComponentsInChildren(t, includeInactive); }
        public T[] GetComponentsInParent<T>() { return go.GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return go.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { go.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { go.BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { go.BroadcastMessage(methodName, parameter, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessageUpwards(methodName, value, options); }

        // Components that are not Behaviours count as enabled for messages.
        internal virtual bool IsEnabledForMessages { get { return true; } }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Engine.OnBehaviourEnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && !destroyed && go != null && go.activeInHierarchy; } }
        internal override bool IsEnabledForMessages { get { return isEnabled; } }
        internal void SetEnabledSilently(bool v) { isEnabled = v; }
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; }
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = Engine.CallMethod(this, methodName, value, value != null);
            IEnumerator e = r as IEnumerator;
            if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutine(this, methodName); }
        public void StopAllCoroutines() { Engine.StopAllCoroutines(this); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return Engine.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
    }
}

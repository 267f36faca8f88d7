// Stand-in for UnityEngine.GameObject (Unity engine, not available here): components, activation, tags, lookups and messages.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelfFlag = true;
        internal bool isPrefab;
        internal int sceneHandle;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.RegisterGameObject(this);
            AddComponentInternal(typeof(Transform));
            if (components != null) foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// This stub accepts any non-empty string as a tag, and null or empty sets "Untagged".
        /// Unity throws a UnityException when the tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get { return tagValue; } set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; } }
        /// <summary>
        /// This stub stores any int as the layer. Unity accepts only 0 to 31 and logs an error for
        /// a value outside that range.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public Scene scene { get { return SceneManager.SceneFromHandle(sceneHandle); } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (isPrefab || destroyed) return false;
                for (Transform t = tr; t != null; t = t.parentTr)
                    if (!t.go.activeSelfFlag) return false;
                return true;
            }
        }
        public bool CompareTag(string tag) { return tagValue == tag; }
        public void SetActive(bool value) { Engine.SetActive(this, value); }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject g = new GameObject(type.ToString());
            g.AddComponent<MeshFilter>();
            g.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Sphere: g.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: g.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Cylinder: g.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Plane: case PrimitiveType.Quad: g.AddComponent<MeshCollider>(); break;
                default: g.AddComponent<BoxCollider>(); break;
            }
            return g;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform) && tr != null && !(tr is RectTransform)) return tr.ReplaceWithRect();
            Component c = AddComponentInternal(type);
            Engine.OnComponentAdded(c);
            return c;
        }
        internal Component AddComponentInternal(Type type)
        {
            Component.constructing = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (System.Reflection.TargetInvocationException e) { Component.constructing = null; throw e.InnerException ?? e; }
            finally { Component.constructing = null; }
            c.go = this;
            components.Add(c);
            if (c is Transform t && tr == null) tr = t;
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null && !(component is Object o && IsNull(o)); }
        public bool TryGetComponent(Type type, out Component component) { component = GetComponent(type); return component != null; }
        public T[] GetComponents<T>() { List<T> l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (Component c in components) if (c is T t) results.Add(t); }
        public Component[] GetComponents(Type type) { List<Component> l = new List<Component>(); foreach (Component c in components) if (type.IsInstanceOfType(c)) l.Add(c); return l.ToArray(); }

        internal void Walk(bool includeInactive, Func<GameObject, bool> visit)
        {
            if (!includeInactive && !activeInHierarchy) return;
            WalkInner(includeInactive, visit);
        }
        bool WalkInner(bool includeInactive, Func<GameObject, bool> visit)
        {
            if (!includeInactive && !activeSelfFlag) return false;
            if (visit(this)) return true;
            foreach (Transform ch in tr.children.ToArray()) if (ch.go.WalkInner(includeInactive, visit)) return true;
            return false;
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T found = default(T);
            Walk(includeInactive, g => { T c = g.GetComponent<T>(); if (c != null) { found = c; return true; } return false; });
            return found;
        }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component found = null;
            Walk(includeInactive, g => { found = g.GetComponent(type); return found != null; });
            return found;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            Walk(includeInactive, g => { foreach (Component c in g.components) if (c is T t) results.Add(t); return false; });
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> l = new List<Component>();
            Walk(includeInactive, g => { foreach (Component c in g.components) if (type.IsInstanceOfType(c)) l.Add(c); return false; });
            return l.ToArray();
        }
        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = tr; t != null; t = t.parentTr)
            {
                if (!includeInactive && !t.go.activeInHierarchy) continue;
                T c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = tr; t != null; t = t.parentTr)
            {
                if (!includeInactive && !t.go.activeInHierarchy) continue;
                Component c = t.go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> l = new List<T>();
            for (Transform t = tr; t != null; t = t.parentTr)
                if (includeInactive || t.go.activeInHierarchy) foreach (Component c in t.go.components) if (c is T x) l.Add(x);
            return l.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = Engine.SendMessageTo(this, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            Walk(false, g => { any |= Engine.SendMessageTo(g, methodName, parameter); return false; });
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (Transform t = tr; t != null; t = t.parentTr) any |= Engine.SendMessageTo(t.go, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject g in Engine.SceneObjects())
                    if (g.tr.parentTr == null && g.name == parts[0] && g.activeInHierarchy)
                    {
                        Transform t = g.tr.Find(parts[1]);
                        if (t != null && t.go.activeInHierarchy) return t.go;
                    }
                return null;
            }
            foreach (GameObject g in Engine.SceneObjects()) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub. Unity throws a UnityException for
            // an undefined tag. An empty string here matches no object, because the tag setter
            // never stores an empty tag.
            foreach (GameObject g in Engine.SceneObjects()) if (g.tagValue == tag && g.activeInHierarchy) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> l = new List<GameObject>();
            // An undefined tag gives an empty array in this stub. Unity throws a UnityException
            // instead.
            foreach (GameObject g in Engine.SceneObjects()) if (g.tagValue == tag && g.activeInHierarchy) l.Add(g);
            return l.ToArray();
        }
    }
}

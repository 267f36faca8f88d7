// Stand-in for UnityEngine.Object (Unity engine, not available here): identity, destroyed-equals-null, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum FindObjectsSortMode { None = 0, InstanceID = 1 }
    public enum FindObjectsInactive { Exclude = 0, Include = 1 }
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }
    public enum Space { World = 0, Self = 1 }

    public class Object
    {
        static int nextId;
        internal readonly int instanceId = ++nextId;
        internal bool destroyed;
        internal bool pendingDestroy;
        string objName = "";

        public string name { get { return GetObjName(); } set { SetObjName(value); } }
        internal virtual string GetObjName() { return objName; }
        internal virtual void SetObjName(string v) { objName = v; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return instanceId; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            Object o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Engine.ScheduleDestroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, and the object is always destroyed at
        /// once; Unity refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { Engine.MarkDontDestroyOnLoad(target); }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, default(Vector3), default(Quaternion), true); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, default(Vector3), default(Quaternion), false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, false, default(Vector3), default(Quaternion), instantiateInWorldSpace); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, true, position, rotation, true); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, true, position, rotation, true); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T), false); }
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object { return (T)FindObjectOfType(typeof(T), includeInactive); }
        public static Object FindObjectOfType(Type type) { return FindObjectOfType(type, false); }
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in Engine.FindObjects(type, includeInactive)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.FindObjects(typeof(T), includeInactive)) list.Add((T)o);
            return list.ToArray();
        }
        public static Object[] FindObjectsOfType(Type type) { return FindObjectsOfType(type, false); }
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) { return new List<Object>(Engine.FindObjects(type, includeInactive)).ToArray(); }
        public static T FindFirstObjectByType<T>() where T : Object { return FindObjectOfType<T>(false); }
        public static T FindFirstObjectByType<T>(FindObjectsInactive inactive) where T : Object { return FindObjectOfType<T>(inactive == FindObjectsInactive.Include); }
        public static T FindAnyObjectByType<T>() where T : Object { return FindObjectOfType<T>(false); }
        public static T FindAnyObjectByType<T>(FindObjectsInactive inactive) where T : Object { return FindObjectOfType<T>(inactive == FindObjectsInactive.Include); }
        /// <summary>
        /// The sort mode is ignored in this stub, so the order is whatever Engine.FindObjects
        /// yields; Unity sorts by instance ID when FindObjectsSortMode.InstanceID is passed.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object { return FindObjectsOfType<T>(false); }
        public static T[] FindObjectsByType<T>(FindObjectsInactive inactive, FindObjectsSortMode sortMode) where T : Object { return FindObjectsOfType<T>(inactive == FindObjectsInactive.Include); }
    }
}

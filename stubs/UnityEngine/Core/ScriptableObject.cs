// Stand-in for UnityEngine.ScriptableObject and Resources (Unity engine, not available here): data assets that get no messages; a path registry the host fills.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in asm.GetTypes())
                    if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
            return null;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static string Norm(string path) { return path.Replace('\\', '/').Trim('/'); }
        // Host-facing: makes an asset loadable by its Resources path (without extension).
        public static void Register(string path, Object asset) { assets[Norm(path)] = asset; }
        public static Object Load(string path) { Object o; return assets.TryGetValue(Norm(path), out o) && o ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static Object Load(string path, Type systemTypeInstance) { Object o = Load(path); return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null; }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string p = Norm(path);
            List<T> l = new List<T>();
            foreach (KeyValuePair<string, Object> kv in assets)
                if ((p.Length == 0 || kv.Key == p || kv.Key.StartsWith(p + "/")) && kv.Value is T t && kv.Value) l.Add(t);
            return l.ToArray();
        }
        public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }
        /// <summary>
        /// Returned already complete with its asset set, unlike Unity, where the load finishes on a
        /// later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) { ResourceRequest r = new ResourceRequest { asset = Load(path) }; r.Complete(); return r; }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { ResourceRequest r = new ResourceRequest { asset = Load<T>(path) }; r.Complete(); return r; }
        /// <summary>
        /// Empty here, so the asset stays registered and loadable, whereas Unity unloads it from
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Object.FindObjectsOfType<T>(true); }
    }
}

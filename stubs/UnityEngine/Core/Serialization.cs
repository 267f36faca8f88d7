// Stand-in for Unity's serialization rules (Unity engine, not available here): which fields Instantiate copies and JsonUtility writes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Ser
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(GameObject), typeof(ValueType) };
        static readonly string[] stubRoots = { "UnityEngine", "Unity", "TMPro", "DG", "Pathfinding", "I2", "Steamworks", "SRDebugger", "SRF", "CartoonFX", "Libra", "ArabicSupport" };

        public static bool IsStubType(Type t)
        {
            if (t.Assembly == typeof(Object).Assembly && t.Assembly.GetName().Name == "Stubs") return true;
            string ns = t.Namespace ?? "";
            foreach (string r in stubRoots) if (ns == r || ns.StartsWith(r + ".")) return true;
            return false;
        }
        public static bool IsSerializableType(Type t) { return IsSerializableType(t, 0); }
        static bool IsSerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && depth == 0 && IsSerializableType(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth == 0 && IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (t.IsValueType && (t.Namespace ?? "").StartsWith("UnityEngine")) return true;
            if (t.IsGenericType && !t.IsSerializable) return false;
            if ((t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsSerializable || (t.IsClass && IsStubType(t) && (t.Namespace ?? "").StartsWith("UnityEngine") && t.GetConstructor(Type.EmptyTypes) != null && !typeof(IEnumerable).IsAssignableFrom(t));
        }
        // Unity's serialized fields of a type, base class first.
        public static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] res;
            if (fieldCache.TryGetValue(type, out res)) return res;
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && !engineBases.Contains(t); t = t.BaseType) chain.Insert(0, t);
            List<FieldInfo> list = new List<FieldInfo>();
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !f.IsDefined(typeof(SerializeReference), false)) continue;
                    // Interface and abstract field types fail IsSerializableType even when the
                    // field carries [SerializeReference], so such fields are never returned here,
                    // unlike Unity, which serializes them by reference under that attribute.
                    if (!IsSerializableType(f.FieldType)) continue;
                    list.Add(f);
                }
            res = list.ToArray();
            fieldCache[type] = res;
            return res;
        }
        static readonly Dictionary<Type, FieldInfo[]> allCache = new Dictionary<Type, FieldInfo[]>();
        // Every instance field below the engine base classes (used for stand-in components).
        public static FieldInfo[] AllFields(Type type)
        {
            FieldInfo[] res;
            if (allCache.TryGetValue(type, out res)) return res;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral) list.Add(f);
            res = list.ToArray();
            allCache[type] = res;
            return res;
        }
        public static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(t, true);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}

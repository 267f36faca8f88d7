// Stand-in for Unity's Instantiate copying (Unity engine, not available here): copies a hierarchy and its serialized fields, remapping inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Cloner
    {
        readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

        public static Object Clone(Object original, Transform parent, bool hasPos, Vector3 pos, Quaternion rot, bool worldStays)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.go;
            Cloner c = new Cloner();
            if (srcGo == null)
            {
                Object copy = (Object)Ser.New(original.GetType());
                c.map[original] = copy;
                c.CopyFields(original, copy);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Engine.BeginDefer();
            try
            {
                GameObject dst = c.CloneTree(srcGo);
                dst.name = srcGo.name + "(Clone)";
                foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(c.map))
                    if (kv.Key is Component sc && !(sc is Transform)) c.CopyFields(sc, (Component)kv.Value);
                Transform t = dst.tr;
                if (parent != null)
                {
                    if (worldStays || hasPos)
                    {
                        t.localPos = srcGo.tr.position; t.localRot = srcGo.tr.rotation; t.localScl = srcGo.tr.lossyScale;
                        t.SetParent(parent, true);
                    }
                    else t.SetParent(parent, false);
                }
                else if (srcGo.tr.parentTr != null && !srcGo.isPrefab)
                {
                    t.localPos = srcGo.tr.position; t.localRot = srcGo.tr.rotation; t.localScl = srcGo.tr.lossyScale;
                }
                if (hasPos) { t.position = pos; t.rotation = rot; }
                return original is GameObject ? (Object)dst : (Object)c.map[original];
            }
            finally { Engine.EndDefer(); }
        }

        GameObject CloneTree(GameObject src)
        {
            GameObject dst = new GameObject(src.name);
            map[src] = dst;
            if (src.tr is RectTransform) dst.AddComponent(typeof(RectTransform));
            map[src.tr] = dst.tr;
            dst.tag = src.tag; dst.layer = src.layer; dst.isStatic = src.isStatic; dst.activeSelfFlag = src.activeSelfFlag;
            dst.tr.localPos = src.tr.localPos; dst.tr.localRot = src.tr.localRot; dst.tr.localScl = src.tr.localScl;
            if (src.tr is RectTransform sr) CopyFields(sr, dst.tr);
            foreach (Component sc in src.components)
            {
                if (sc is Transform || sc.destroyed) continue;
                Component dc = dst.AddComponentInternal(sc.GetType());
                map[sc] = dc;
                Engine.OnComponentAdded(dc);
                if (sc is Behaviour sb) ((Behaviour)dc).SetEnabledSilently(sb.enabled);
            }
            foreach (Transform ch in src.tr.children)
            {
                GameObject cd = CloneTree(ch.go);
                cd.tr.parentTr = dst.tr;
                dst.tr.children.Add(cd.tr);
            }
            return dst;
        }

        void CopyFields(object src, object dst)
        {
            Type t = src.GetType();
            bool stub = Ser.IsStubType(t);
            FieldInfo[] fields = stub ? Ser.AllFields(t) : Ser.SerializedFields(t);
            foreach (FieldInfo f in fields)
            {
                if (f.IsNotSerialized) continue; // runtime listeners stay with the original, as in Unity
                bool fieldStub = stub && Ser.IsStubType(f.DeclaringType);
                if (!fieldStub && stub && Array.IndexOf(Ser.SerializedFields(t), f) < 0) continue;
                object v;
                if (CloneValue(f.GetValue(src), f.FieldType, fieldStub, out v)) f.SetValue(dst, v);
            }
        }

        // Returns false when the value is not copied (the clone keeps its own initial value).
        bool CloneValue(object v, Type declared, bool stub, out object result)
        {
            result = null;
            // A null is copied as null for any serializable declared type in this stub, while
            // Unity's serializer turns a null string field into an empty string and a null plain
            // serializable class field into a new instance.
            if (v == null) return stub || Ser.IsSerializableType(declared);
            Type t = v.GetType();
            if (v is Object o)
            {
                object m;
                result = map.TryGetValue(o, out m) ? m : o;
                return true;
            }
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Type) { result = v; return true; }
            if (v is Delegate) return false;
            object seen;
            // A plain object, array or list reached twice in this stub maps to the one copy made
            // the first time, so shared references survive the clone, while Unity's serializer
            // stores plain serializable classes by value, so each field gets its own copy.
            if (map.TryGetValue(v, out seen)) { result = seen; return true; }
            if (t.IsArray)
            {
                Array a = (Array)v;
                if (a.Rank != 1) { result = stub ? a.Clone() : null; return stub; }
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) { object e; if (CloneValue(a.GetValue(i), t.GetElementType(), stub, out e)) na.SetValue(e, i); }
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                Type et = t.GetGenericArguments()[0];
                foreach (object e in (IList)v) { object ce; nl.Add(CloneValue(e, et, stub, out ce) ? ce : (et.IsValueType ? Activator.CreateInstance(et) : null)); }
                result = nl; return true;
            }
            if (stub && v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry de in dict) { object cv; nd[de.Key] = CloneValue(de.Value, typeof(object), true, out cv) ? cv : de.Value; }
                result = nd; return true;
            }
            if (t.IsValueType)
            {
                if (!stub && !Ser.IsSerializableType(t)) return false;
                result = v; return true;
            }
            if (stub && t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(HashSet<>) || t.GetGenericTypeDefinition() == typeof(Queue<>)))
            {
                result = Activator.CreateInstance(t, v); map[v] = result; return true;
            }
            if ((t.IsSerializable && !(t.Namespace ?? "").StartsWith("System")) || (stub && Ser.IsStubType(t) && !(v is IEnumerable)))
            {
                object n = Ser.New(t);
                map[v] = n;
                CopyFields(v, n);
                result = n; return true;
            }
            if (stub) { result = v; return true; }
            return false;
        }
    }
}

// Stand-in for UnityEngine's Transform and RectTransform (Unity engine, not available here): parent/child hierarchy and world/local maths.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class QM
    {
        public static Quaternion Mul(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
        public static Quaternion Inv(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n <= 0f) return new Quaternion(0, 0, 0, 1);
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }
        public static Vector3 Rot(Quaternion q, Vector3 v)
        {
            float tx = 2f * (q.y * v.z - q.z * v.y), ty = 2f * (q.z * v.x - q.x * v.z), tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(v.x + q.w * tx + (q.y * tz - q.z * ty), v.y + q.w * ty + (q.z * tx - q.x * tz), v.z + q.w * tz + (q.x * ty - q.y * tx));
        }
        public static Quaternion Norm(Quaternion q)
        {
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            if (n < 1e-12f) return new Quaternion(0, 0, 0, 1);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
        public static Quaternion AxisAngle(Vector3 axis, float deg)
        {
            float len = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            if (len < 1e-12f) return new Quaternion(0, 0, 0, 1);
            float h = deg * (float)Math.PI / 360f, s = (float)Math.Sin(h) / len;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
        }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }
        public static Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 Sub(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static readonly Quaternion Identity = new Quaternion(0, 0, 0, 1);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = QM.Identity;
        internal Vector3 localScl = new Vector3(1, 1, 1);

        public bool hasChanged { get; set; }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; hasChanged = true; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = QM.Norm(value); hasChanged = true; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; hasChanged = true; } }
        public Vector3 position
        {
            get { return parentTr == null ? localPos : parentTr.TransformPoint(localPos); }
            set { localPosition = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTr == null ? localRot : QM.Mul(parentTr.rotation, localRot); }
            set { localRotation = parentTr == null ? value : QM.Mul(QM.Inv(parentTr.rotation), value); }
        }
        public Vector3 lossyScale { get { return parentTr == null ? localScl : QM.Scale(parentTr.lossyScale, localScl); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return QM.Rot(rotation, new Vector3(0, 0, 1)); } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return QM.Rot(rotation, new Vector3(1, 0, 0)); } set { rotation = FromTo(new Vector3(1, 0, 0), value); } }
        public Vector3 up { get { return QM.Rot(rotation, new Vector3(0, 1, 0)); } set { rotation = FromTo(new Vector3(0, 1, 0), value); } }
        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

        /// <summary>
        /// When a and b point in opposite directions the cross product is zero and la * lb + d is
        /// zero, so Norm falls back to identity. For example, a = (0,1,0) and b = (0,-1,0) give
        /// (0,0,0,0) and then no rotation, whereas Unity's FromToRotation turns 180 degrees.
        /// Setting up to (0,-1,0) or right to (-1,0,0) therefore yields the identity rotation.
        /// </summary>
        static Quaternion FromTo(Vector3 a, Vector3 b)
        {
            Vector3 c = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
            float d = a.x * b.x + a.y * b.y + a.z * b.z;
            float la = (float)Math.Sqrt(a.x * a.x + a.y * a.y + a.z * a.z), lb = (float)Math.Sqrt(b.x * b.x + b.y * b.y + b.z * b.z);
            return QM.Norm(new Quaternion(c.x, c.y, c.z, la * lb + d));
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 r = QM.Add(localPos, QM.Rot(localRot, QM.Scale(localScl, p)));
            return parentTr == null ? r : parentTr.TransformPoint(r);
        }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentTr == null ? p : parentTr.InverseTransformPoint(p);
            return QM.Div(QM.Rot(QM.Inv(localRot), QM.Sub(q, localPos)), localScl);
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
        public Vector3 TransformDirection(Vector3 d) { return QM.Rot(rotation, d); }
        public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
        public Vector3 InverseTransformDirection(Vector3 d) { return QM.Rot(QM.Inv(rotation), d); }
        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 r = QM.Rot(localRot, QM.Scale(localScl, v));
            return parentTr == null ? r : parentTr.TransformVector(r);
        }
        public Vector3 InverseTransformVector(Vector3 v)
        {
            Vector3 q = parentTr == null ? v : parentTr.InverseTransformVector(v);
            return QM.Div(QM.Rot(QM.Inv(localRot), q), localScl);
        }

        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
        public void SetLocalPositionAndRotation(Vector3 p, Quaternion r) { localPosition = p; localRotation = r; }
        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = QM.Add(position, relativeTo == Space.World ? translation : TransformDirection(translation));
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 translation, Transform relativeTo)
        {
            position = QM.Add(position, relativeTo != null ? relativeTo.TransformDirection(translation) : translation);
        }
        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion e = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = QM.Mul(localRot, e);
            else rotation = QM.Mul(e, rotation);
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = QM.Mul(localRot, QM.AxisAngle(axis, angle));
            else rotation = QM.Mul(QM.AxisAngle(axis, angle), rotation);
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = QM.AxisAngle(axis, angle);
            position = QM.Add(point, QM.Rot(q, QM.Sub(position, point)));
            rotation = QM.Mul(q, rotation);
        }
        public void LookAt(Transform target) { if (target != null) LookAt(target.position, new Vector3(0, 1, 0)); }
        public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, new Vector3(0, 1, 0)); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = QM.Sub(worldPosition, position);
            if (d.x * d.x + d.y * d.y + d.z * d.z < 1e-12f) return;
            rotation = Quaternion.LookRotation(d, worldUp);
        }

        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTr) return;
            for (Transform t = p; t != null; t = t.parentTr) if (t == this) return;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            bool wasActive = go.activeInHierarchy;
            if (parentTr != null) parentTr.children.Remove(this);
            parentTr = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                localPosition = wp; localRotation = wr; localScale = ws;
                if (p != null)
                {
                    localPosition = p.InverseTransformPoint(wp);
                    localRotation = QM.Mul(QM.Inv(p.rotation), wr);
                    localScale = QM.Div(ws, p.lossyScale);
                }
            }
            Engine.OnReparented(go, wasActive);
        }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentTr) if (t == p) return true; return false; }
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                if (part == "..") next = cur.parentTr;
                else foreach (Transform c in cur.children) if (c.go.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }
        public Transform FindChild(string n) { return Find(n); }
        public int GetSiblingIndex() { return parentTr == null ? Engine.RootIndex(go) : parentTr.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // Root transforms are left where they are, unlike Unity, which reorders root objects
            // in the scene, so SetAsFirstSibling and SetAsLastSibling also do nothing on a root.
            if (parentTr == null) return;
            List<Transform> l = parentTr.children;
            l.Remove(this);
            l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { if (parentTr != null) SetSiblingIndex(parentTr.children.Count); }
        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null, true); }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal RectTransform ReplaceWithRect()
        {
            GameObject g = go;
            Component.constructing = g;
            RectTransform r = new RectTransform();
            Component.constructing = null;
            r.go = g;
            r.parentTr = parentTr; r.children = children; r.localPos = localPos; r.localRot = localRot; r.localScl = localScl;
            if (parentTr != null) parentTr.children[parentTr.children.IndexOf(this)] = r;
            foreach (Transform c in children) c.parentTr = r;
            g.components[g.components.IndexOf(this)] = r;
            g.tr = r;
            destroyed = true;
            return r;
        }
    }

    public class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        /// <summary>
        /// Read and written as localPosition here, with anchors and parent size ignored. In Unity
        /// it is measured from the anchor reference point, so the two agree only when that point
        /// lies on the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPos.x, localPos.y); }
            set { localPosition = new Vector3(value.x, value.y, localPos.z); }
        }
        public Vector3 anchoredPosition3D { get { return localPos; } set { localPosition = value; } }
        /// <summary>
        /// Size always comes from sizeDelta here. In Unity sizeDelta is the size only when
        /// anchorMin equals anchorMax, since otherwise the parent's anchored span is added. For
        /// example, pivot (0.5,0.5) and sizeDelta (100,100) give a rect starting at (-50,-50) with
        /// width and height 100.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
        public Vector2 offsetMin
        {
            get { return new Vector2(localPos.x - pivot.x * sizeDelta.x, localPos.y - pivot.y * sizeDelta.y); }
            set { Vector2 mx = offsetMax; sizeDelta = new Vector2(mx.x - value.x, mx.y - value.y); anchoredPosition = new Vector2(value.x + pivot.x * sizeDelta.x, value.y + pivot.y * sizeDelta.y); }
        }
        public Vector2 offsetMax
        {
            get { return new Vector2(localPos.x + (1 - pivot.x) * sizeDelta.x, localPos.y + (1 - pivot.y) * sizeDelta.y); }
            set { Vector2 mn = offsetMin; sizeDelta = new Vector2(value.x - mn.x, value.y - mn.y); anchoredPosition = new Vector2(mn.x + pivot.x * sizeDelta.x, mn.y + pivot.y * sizeDelta.y); }
        }
        /// <summary>
        /// Sets sizeDelta to size directly, which matches Unity only when anchorMin and anchorMax
        /// coincide on that axis.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
        /// <summary>
        /// Only the size along the edge's axis is applied: inset is ignored and anchors and
        /// position are left unchanged, whereas Unity moves the anchors to that parent edge and
        /// places the rectangle inset from it.
        /// </summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            SetSizeWithCurrentAnchors(edge == Edge.Left || edge == Edge.Right ? Axis.Horizontal : Axis.Vertical, size);
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.x, r.y, 0); corners[1] = new Vector3(r.x, r.y + r.height, 0);
            corners[2] = new Vector3(r.x + r.width, r.y + r.height, 0); corners[3] = new Vector3(r.x + r.width, r.y, 0);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
        public void ForceUpdateRectTransforms() { }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}

// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider (Unity engine, not available here): shapes in world space.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        public float contactOffset = 0.01f;

        protected Collider() { Physics.Register(this); }
        void Awake() { Physics.Register(this); }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds { get { return WorldShape().Aabb(); } }

        internal abstract WorldShape WorldShape();

        public Vector3 ClosestPoint(Vector3 position) { return WorldShape().ClosestPoint(position); }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float t; Vector3 n;
            if (!WorldShape().Raycast(ray.origin, ray.direction, maxDistance, out t, out n)) return false;
            hitInfo = new RaycastHit(this, ray.GetPoint(t), n, t);
            return true;
        }

        internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }
        internal WorldShape CapsuleShape(Vector3 center, float radius, float height, int direction)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float axisScale = Math.Abs(s[direction]);
            float rScale = direction == 0 ? MaxAbs(s.y, s.z) : direction == 1 ? MaxAbs(s.x, s.z) : MaxAbs(s.x, s.y);
            float r = radius * rScale;
            float halfLen = Math.Max(0f, height * axisScale * 0.5f - r);
            Vector3 c = t.TransformPoint(center), w = t.rotation * axis;
            return UnityEngine.WorldShape.Capsule(c - w * halfLen, c + w * halfLen, r);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override WorldShape WorldShape()
        {
            Transform t = transform;
            return UnityEngine.WorldShape.Box(t.TransformPoint(center), Vector3.Scale(size * 0.5f, t.lossyScale), t.rotation);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override WorldShape WorldShape()
        {
            Transform t = transform; Vector3 s = t.lossyScale;
            return UnityEngine.WorldShape.Sphere(t.TransformPoint(center), radius * Math.Max(Math.Abs(s.x), MaxAbs(s.y, s.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        internal override WorldShape WorldShape() { return CapsuleShape(center, radius, height, direction); }
    }

    // The mesh itself is not read: the collider is the box center/size (the mesh's bounds, which the host may set).
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        /// <summary>
        /// convex is not read in this stub, so the shape stays the box either way; in Unity it
        /// decides whether the mesh is used as its convex hull.
        /// </summary>
        public bool convex;
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override WorldShape WorldShape()
        {
            Transform t = transform;
            return UnityEngine.WorldShape.Box(t.TransformPoint(center), Vector3.Scale(size * 0.5f, t.lossyScale), t.rotation);
        }
    }
}

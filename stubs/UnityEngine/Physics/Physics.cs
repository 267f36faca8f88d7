// Stand-in for UnityEngine's Physics, RaycastHit, Collision, ContactPoint, QueryTriggerInteraction (Unity engine, not available here): queries against collider shapes, triggers and collisions each fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        Collider m_Collider; Vector3 m_Point, m_Normal; float m_Distance;
        internal RaycastHit(Collider c, Vector3 p, Vector3 n, float d) { m_Collider = c; m_Point = p; m_Normal = n; m_Distance = d; }
        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public int colliderInstanceID { get { return m_Collider != null ? m_Collider.GetInstanceID() : 0; } }
        /// <summary>
        /// Always -1 in this stub; Unity gives the index of the hit triangle when the hit collider
        /// is a MeshCollider.
        /// </summary>
        public int triangleIndex { get { return -1; } }
    }

    public struct ContactPoint
    {
        Vector3 m_Point, m_Normal; Collider m_This, m_Other; float m_Separation;
        internal ContactPoint(Vector3 p, Vector3 n, Collider self, Collider other, float sep) { m_Point = p; m_Normal = n; m_This = self; m_Other = other; m_Separation = sep; }
        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
        public Collider thisCollider { get { return m_This; } }
        public Collider otherCollider { get { return m_Other; } }
        public float separation { get { return m_Separation; } }
    }

    // What one side receives in OnCollision*: the other collider and the contact.
    public class Collision
    {
        Collider m_Collider; ContactPoint[] m_Contacts; Vector3 m_RelVel;
        internal Collision(Collider other, ContactPoint[] contacts, Vector3 relativeVelocity) { m_Collider = other; m_Contacts = contacts; m_RelVel = relativeVelocity; }
        public Collider collider { get { return m_Collider; } }
        public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public Vector3 relativeVelocity { get { return m_RelVel; } }
        /// <summary>
        /// Always zero in this stub; Unity gives the total impulse applied to this contact pair to
        /// resolve the collision.
        /// </summary>
        public Vector3 impulse { get { return Vector3.zero; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
        public int contactCount { get { return m_Contacts.Length; } }
        public ContactPoint GetContact(int index) { return m_Contacts[index]; }
        public int GetContacts(ContactPoint[] buffer) { int n = Math.Min(buffer.Length, m_Contacts.Length); Array.Copy(m_Contacts, buffer, n); return n; }
    }

    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;
        /// <summary>
        /// Not read by any query in this stub; in Unity it decides whether queries can hit the
        /// back-face triangles of mesh colliders.
        /// </summary>
        public static bool queriesHitBackfaces;
        public static bool autoSyncTransforms;
        /// <summary>
        /// Empty in this stub, because every query here reads the colliders' transforms when it
        /// runs; in Unity it applies pending Transform changes to the physics scene.
        /// </summary>
        public static void SyncTransforms() { }

        // ---- registry (components register on creation and Awake; queries skip dead/inactive ones) ----
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly HashSet<Collider> colliderSet = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly HashSet<Rigidbody> bodySet = new HashSet<Rigidbody>(ReferenceEqualityComparer.Instance);
        static readonly HashSet<long> ignoredPairs = new HashSet<long>();
        static readonly Dictionary<Collider, long> ids = new Dictionary<Collider, long>(ReferenceEqualityComparer.Instance);
        static long nextId;
        static readonly bool[,] ignoredLayers = new bool[32, 32];

        static Physics() { Engine.AfterFixedUpdate += Step; }

        internal static void Register(Collider c) { if (colliderSet.Add(c)) { colliders.Add(c); ids[c] = ++nextId; } }
        internal static void Register(Rigidbody b) { if (bodySet.Add(b)) bodies.Add(b); }

        static bool IsDestroyed(Object o) { return o == null; }
        internal static bool Live(Collider c)
        {
            if (IsDestroyed(c) || !c.enabled) return false;
            GameObject go = c.gameObject;
            return !IsDestroyed(go) && go.activeInHierarchy;
        }
        static bool LiveBody(Rigidbody b)
        {
            if (IsDestroyed(b)) return false;
            GameObject go = b.gameObject;
            return !IsDestroyed(go) && go.activeInHierarchy;
        }
        static void Prune()
        {
            for (int i = colliders.Count - 1; i >= 0; i--)
                if (IsDestroyed(colliders[i])) { colliderSet.Remove(colliders[i]); ids.Remove(colliders[i]); colliders.RemoveAt(i); }
            for (int i = bodies.Count - 1; i >= 0; i--)
                if (IsDestroyed(bodies[i])) { bodySet.Remove(bodies[i]); bodies.RemoveAt(i); }
        }

        static long PairKey(Collider a, Collider b)
        {
            long x = ids[a], y = ids[b];
            return x < y ? (x << 32) | y : (y << 32) | x;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            Register(collider1); Register(collider2);
            long k = PairKey(collider1, collider2);
            if (ignore) ignoredPairs.Add(k); else ignoredPairs.Remove(k);
        }
        public static bool GetIgnoreCollision(Collider collider1, Collider collider2) { Register(collider1); Register(collider2); return ignoredPairs.Contains(PairKey(collider1, collider2)); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { ignoredLayers[layer1, layer2] = ignore; ignoredLayers[layer2, layer1] = ignore; }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers[layer1, layer2]; }
        static bool Ignored(Collider a, Collider b) { return ignoredLayers[a.gameObject.layer & 31, b.gameObject.layer & 31] || ignoredPairs.Contains(PairKey(a, b)); }

        // ---- query helpers ----
        static bool Passes(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if (!Live(c)) return false;
            if (((1 << (c.gameObject.layer & 31)) & layerMask) == 0) return false;
            if (c.isTrigger)
            {
                if (q == QueryTriggerInteraction.Ignore) return false;
                if (q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers) return false;
            }
            return true;
        }
        static List<Collider> Snapshot() { Prune(); return new List<Collider>(colliders); }

        static List<RaycastHit> RayHits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1E-12f || maxDistance < 0f) return hits;
            Vector3 d = direction.normalized;
            foreach (Collider c in Snapshot())
            {
                if (!Passes(c, layerMask, q)) continue;
                float t; Vector3 n;
                if (c.WorldShape().Raycast(origin, d, maxDistance, out t, out n)) hits.Add(new RaycastHit(c, origin + d * t, n, t));
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        // ---- Raycast ----
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction).Count > 0; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> h = RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = h.Count > 0 ? h[0] : new RaycastHit();
            return h.Count > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction); }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        { return Raycast(start, end - start, (end - start).magnitude, layerMask, q); }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        { return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, q); }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray(); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction); }
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction); }
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Fill(RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction), results); }
        static int Fill<T>(List<T> src, T[] dst) { int n = Math.Min(src.Count, dst.Length); for (int i = 0; i < n; i++) dst[i] = src[i]; return n; }

        // ---- overlaps ----
        static List<Collider> Overlapping(WorldShape s, int layerMask, QueryTriggerInteraction q)
        {
            List<Collider> r = new List<Collider>();
            Bounds qb = s.Aabb();
            foreach (Collider c in Snapshot())
            {
                if (!Passes(c, layerMask, q)) continue;
                WorldShape cs = c.WorldShape();
                if (!qb.Intersects(cs.Aabb())) continue;
                if (WorldShape.Overlap(s, cs)) r.Add(c);
            }
            return r;
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Overlapping(WorldShape.Sphere(position, radius), layerMask, queryTriggerInteraction).ToArray(); }
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Fill(Overlapping(WorldShape.Sphere(position, radius), layerMask, queryTriggerInteraction), results); }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Overlapping(WorldShape.Box(center, halfExtents, orientation), layerMask, queryTriggerInteraction).ToArray(); }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        { return OverlapBox(center, halfExtents, Quaternion.identity); }
        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Fill(Overlapping(WorldShape.Box(center, halfExtents, orientation), layerMask, queryTriggerInteraction), results); }
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Overlapping(WorldShape.Capsule(point0, point1, radius), layerMask, queryTriggerInteraction).ToArray(); }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Overlapping(WorldShape.Sphere(position, radius), layerMask, queryTriggerInteraction).Count > 0; }
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion), int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            if (orientation.x == 0 && orientation.y == 0 && orientation.z == 0 && orientation.w == 0) orientation = Quaternion.identity;
            return Overlapping(WorldShape.Box(center, halfExtents, orientation), layerMask, queryTriggerInteraction).Count > 0;
        }

        // ---- sweeps: the shape is moved along the direction; a collider overlapped at the start is reported at distance 0 by the *All forms only ----
        static List<RaycastHit> Sweep(WorldShape s, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q, bool includeStart)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1E-12f) return hits;
            Vector3 d = direction.normalized;
            Bounds qb = s.Aabb();
            float minExt = Math.Max(0.01f, Math.Min(qb.extents.x, Math.Min(qb.extents.y, qb.extents.z)));
            foreach (Collider c in Snapshot())
            {
                if (!Passes(c, layerMask, q)) continue;
                WorldShape cs = c.WorldShape();
                if (WorldShape.Overlap(s, cs))
                {
                    if (includeStart) hits.Add(new RaycastHit(c, Vector3.zero, -d, 0f));
                    continue;
                }
                // interval where the moving box of the shape can touch the collider's box
                Bounds cb = cs.Aabb(); cb.Expand(qb.size);
                float t0, t1;
                if (!Slab(qb.center, d, cb, out t0, out t1)) continue;
                t0 = Math.Max(0f, t0); t1 = Math.Min(maxDistance, t1);
                if (t0 > t1) continue;
                float step = Math.Max(minExt * 0.5f, (t1 - t0) / 400f), prev = t0, found = -1f;
                for (float t = t0; ; t += step)
                {
                    if (t > t1) t = t1;
                    if (WorldShape.Overlap(s.Moved(d * t), cs)) { found = t; break; }
                    prev = t;
                    if (t >= t1) break;
                }
                if (found < 0f) continue;
                float lo = prev, hi = found;
                for (int i = 0; i < 12; i++) { float mid = (lo + hi) * 0.5f; if (WorldShape.Overlap(s.Moved(d * mid), cs)) hi = mid; else lo = mid; }
                WorldShape at = s.Moved(d * hi);
                Vector3 p = cs.ClosestPoint(at.center);
                Vector3 n = at.center - p; n = n.sqrMagnitude > 1E-10f ? n.normalized : -d;
                hits.Add(new RaycastHit(c, p, n, hi));
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }
        static bool Slab(Vector3 o, Vector3 d, Bounds b, out float t0, out float t1)
        {
            t0 = float.NegativeInfinity; t1 = float.PositiveInfinity; Vector3 mn = b.min, mx = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1E-9f) { if (o[i] < mn[i] || o[i] > mx[i]) return false; continue; }
                float a = (mn[i] - o[i]) / d[i], c = (mx[i] - o[i]) / d[i];
                if (a > c) { float tmp = a; a = c; c = tmp; }
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, c);
            }
            return t0 <= t1;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> h = Sweep(WorldShape.Sphere(origin, radius), direction, maxDistance, layerMask, queryTriggerInteraction, false);
            hitInfo = h.Count > 0 ? h[0] : new RaycastHit();
            return h.Count > 0;
        }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction); }
        public static bool SphereCast(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { RaycastHit h; return SphereCast(ray.origin, radius, ray.direction, out h, maxDistance, layerMask, queryTriggerInteraction); }
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Sweep(WorldShape.Sphere(origin, radius), direction, maxDistance, layerMask, queryTriggerInteraction, true).ToArray(); }
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask, queryTriggerInteraction); }
        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Fill(Sweep(WorldShape.Sphere(origin, radius), direction, maxDistance, layerMask, queryTriggerInteraction, true), results); }

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> h = Sweep(WorldShape.Box(center, halfExtents, orientation), direction, maxDistance, layerMask, queryTriggerInteraction, false);
            hitInfo = h.Count > 0 ? h[0] : new RaycastHit();
            return h.Count > 0;
        }
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo)
        { return BoxCast(center, halfExtents, direction, out hitInfo, Quaternion.identity); }
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { RaycastHit h; return BoxCast(center, halfExtents, direction, out h, orientation, maxDistance, layerMask, queryTriggerInteraction); }
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Sweep(WorldShape.Box(center, halfExtents, orientation), direction, maxDistance, layerMask, queryTriggerInteraction, true).ToArray(); }
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction)
        { return BoxCastAll(center, halfExtents, direction, Quaternion.identity); }

        /// <summary>
        /// rotationA and rotationB are not read in this stub, so each collider keeps its
        /// transform's rotation; in Unity the colliders are placed at the given rotations.
        /// </summary>
        public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA, Collider colliderB, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance)
        {
            // The colliders are taken where their transforms are; the given poses move them by the difference.
            WorldShape a = colliderA.WorldShape().Moved(positionA - colliderA.transform.position);
            WorldShape b = colliderB.WorldShape().Moved(positionB - colliderB.transform.position);
            return WorldShape.Penetration(a, b, out direction, out distance);
        }
    }
}

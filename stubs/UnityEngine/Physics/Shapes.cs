// Stand-in helper for UnityEngine's physics (Unity engine, not available here): world-space sphere/capsule/box shapes, overlaps, ray hits, push-out.
using System;

namespace UnityEngine
{
    // A convex shape in world space: a core (point, segment a-b, or oriented box) grown by a radius.
    internal struct WorldShape
    {
        public bool isBox;
        public Vector3 a, b;        // segment ends (sphere: a == b); box: a = centre
        public float radius;
        public Quaternion rot;      // box orientation
        public Vector3 half;        // box half extents

        public static WorldShape Sphere(Vector3 c, float r) { WorldShape s = new WorldShape(); s.a = c; s.b = c; s.radius = r; s.rot = Quaternion.identity; return s; }
        public static WorldShape Capsule(Vector3 a, Vector3 b, float r) { WorldShape s = new WorldShape(); s.a = a; s.b = b; s.radius = r; s.rot = Quaternion.identity; return s; }
        public static WorldShape Box(Vector3 c, Vector3 half, Quaternion rot) { WorldShape s = new WorldShape(); s.isBox = true; s.a = c; s.b = c; s.half = Abs(half); s.rot = rot; return s; }
        static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

        public Vector3 center { get { return (a + b) * 0.5f; } }

        public WorldShape Moved(Vector3 d) { WorldShape s = this; s.a += d; s.b += d; return s; }

        public Bounds Aabb()
        {
            if (isBox)
            {
                Vector3 ax = rot * new Vector3(half.x, 0, 0), ay = rot * new Vector3(0, half.y, 0), az = rot * new Vector3(0, 0, half.z);
                Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(a, e * 2f);
            }
            Bounds bb = new Bounds(a, Vector3.zero); bb.Encapsulate(b); bb.Expand(radius * 2f);
            return bb;
        }

        // Closest point on the core to p.
        public Vector3 CoreClosest(Vector3 p)
        {
            if (isBox)
            {
                Vector3 l = Quaternion.Inverse(rot) * (p - a);
                l = new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
                return a + rot * l;
            }
            Vector3 ab = b - a; float len2 = ab.sqrMagnitude;
            if (len2 < 1E-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        // Closest point of the solid shape to p (p itself when inside).
        public Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 q = CoreClosest(p);
            if (isBox) return q;
            Vector3 d = p - q; float m = d.magnitude;
            return m <= radius ? p : q + d / m * radius;
        }

        public bool Contains(Vector3 p) { return (CoreClosest(p) - p).sqrMagnitude <= radius * radius + 1E-9f; }

        // Closest points between the two cores by alternating projection (both cores are convex).
        static void CoreClosestPair(WorldShape s, WorldShape o, out Vector3 p, out Vector3 q)
        {
            p = s.CoreClosest(o.center);
            q = o.CoreClosest(p);
            for (int i = 0; i < 24; i++)
            {
                Vector3 np = s.CoreClosest(q), nq = o.CoreClosest(np);
                bool done = (np - p).sqrMagnitude < 1E-10f && (nq - q).sqrMagnitude < 1E-10f;
                p = np; q = nq;
                if (done) break;
            }
        }

        public static bool Overlap(WorldShape s, WorldShape o)
        {
            if (s.isBox && o.isBox) { Vector3 n; float d; return BoxBox(s, o, out n, out d); }
            Vector3 p, q; CoreClosestPair(s, o, out p, out q);
            float r = s.radius + o.radius;
            return (p - q).sqrMagnitude <= r * r + 1E-9f;
        }

        // How far and along which direction s must move to stop overlapping o.
        public static bool Penetration(WorldShape s, WorldShape o, out Vector3 dir, out float depth)
        {
            dir = Vector3.up; depth = 0f;
            if (s.isBox && o.isBox) return BoxBox(s, o, out dir, out depth) && depth > 0f;
            Vector3 p, q; CoreClosestPair(s, o, out p, out q);
            float r = s.radius + o.radius, dist = (p - q).magnitude;
            if (dist > r) return false;
            if (dist > 1E-5f) { dir = (p - q) / dist; depth = r - dist; return depth > 0f; }
            if (o.isBox) { float e; dir = o.FaceEscape(p, out e); depth = e + s.radius; return true; }
            if (s.isBox) { float e; dir = -s.FaceEscape(q, out e); depth = e + o.radius; return true; }
            dir = Vector3.up; depth = r; return true;
        }

        // For a point inside this box: the outward face direction nearest to it and the distance to that face.
        Vector3 FaceEscape(Vector3 p, out float dist)
        {
            Vector3 l = Quaternion.Inverse(rot) * (p - a);
            int best = 1; dist = float.MaxValue; float sign = 1f;
            for (int i = 0; i < 3; i++)
            {
                float e = half[i] - Math.Abs(l[i]);
                // prefer pushing upwards on ties (standing on things)
                if (e < dist - 1E-6f || (Math.Abs(e - dist) <= 1E-6f && i == 1)) { dist = e; best = i; sign = l[i] >= 0f ? 1f : -1f; }
            }
            Vector3 axis = Vector3.zero; axis[best] = sign;
            return rot * axis;
        }

        // Separating-axis test of two oriented boxes; on overlap gives the push for s (normal from o to s) and its depth.
        static bool BoxBox(WorldShape s, WorldShape o, out Vector3 normal, out float depth)
        {
            Vector3[] A = { s.rot * Vector3.right, s.rot * Vector3.up, s.rot * Vector3.forward };
            Vector3[] B = { o.rot * Vector3.right, o.rot * Vector3.up, o.rot * Vector3.forward };
            Vector3 t = s.a - o.a;
            normal = Vector3.up; depth = float.MaxValue;
            Vector3[] axes = new Vector3[15]; int n = 0;
            for (int i = 0; i < 3; i++) axes[n++] = A[i];
            for (int i = 0; i < 3; i++) axes[n++] = B[i];
            for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) axes[n++] = Vector3.Cross(A[i], B[j]);
            for (int k = 0; k < n; k++)
            {
                Vector3 L = axes[k]; float m = L.magnitude;
                if (m < 1E-6f) continue;
                L /= m;
                float ra = s.half.x * Math.Abs(Vector3.Dot(A[0], L)) + s.half.y * Math.Abs(Vector3.Dot(A[1], L)) + s.half.z * Math.Abs(Vector3.Dot(A[2], L));
                float rb = o.half.x * Math.Abs(Vector3.Dot(B[0], L)) + o.half.y * Math.Abs(Vector3.Dot(B[1], L)) + o.half.z * Math.Abs(Vector3.Dot(B[2], L));
                float dist = Vector3.Dot(t, L), overlap = ra + rb - Math.Abs(dist);
                if (overlap < -1E-6f) return false;
                bool better = overlap < depth - 1E-6f || (Math.Abs(overlap - depth) <= 1E-6f && Math.Abs(L.y) > Math.Abs(normal.y));
                if (better) { depth = overlap; normal = dist >= 0f ? L : -L; }
            }
            return true;
        }

        // First hit of a ray (unit dir) entering the shape from outside within maxDist.
        public bool Raycast(Vector3 o, Vector3 d, float maxDist, out float t, out Vector3 normal)
        {
            t = 0f; normal = Vector3.zero;
            if (isBox)
            {
                Quaternion inv = Quaternion.Inverse(rot);
                Vector3 lo = inv * (o - a), ld = inv * d;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float nsign = 0f;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(ld[i]) < 1E-9f) { if (lo[i] < -half[i] || lo[i] > half[i]) return false; continue; }
                    float t1 = (-half[i] - lo[i]) / ld[i], t2 = (half[i] - lo[i]) / ld[i];
                    float s = -1f;
                    if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                    if (t1 > tmin) { tmin = t1; axis = i; nsign = s; }
                    if (t2 < tmax) tmax = t2;
                }
                if (axis < 0 || tmin > tmax || tmin < 0f || tmin > maxDist) return false;
                Vector3 ln = Vector3.zero; ln[axis] = nsign;
                t = tmin; normal = rot * ln; return true;
            }
            if (Contains(o)) return false;
            float best = float.MaxValue;
            float ts;
            if (RaySphere(o, d, a, radius, out ts) && ts < best) best = ts;
            if ((b - a).sqrMagnitude > 1E-12f)
            {
                if (RaySphere(o, d, b, radius, out ts) && ts < best) best = ts;
                // cylinder side
                Vector3 ax = (b - a).normalized; float len = (b - a).magnitude;
                Vector3 w = o - a;
                Vector3 dp = d - ax * Vector3.Dot(d, ax), wp = w - ax * Vector3.Dot(w, ax);
                float A2 = Vector3.Dot(dp, dp), B2 = 2f * Vector3.Dot(dp, wp), C2 = Vector3.Dot(wp, wp) - radius * radius;
                if (A2 > 1E-12f)
                {
                    float disc = B2 * B2 - 4f * A2 * C2;
                    if (disc >= 0f)
                    {
                        float tc = (-B2 - (float)Math.Sqrt(disc)) / (2f * A2);
                        float h = Vector3.Dot(w + d * tc, ax);
                        if (tc >= 0f && h >= 0f && h <= len && tc < best) best = tc;
                    }
                }
            }
            if (best == float.MaxValue || best > maxDist) return false;
            t = best; Vector3 hp = o + d * t;
            normal = (hp - CoreClosest(hp)).normalized;
            return true;
        }

        static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            Vector3 m = o - c; float bq = Vector3.Dot(m, d), cq = Vector3.Dot(m, m) - r * r;
            t = 0f;
            if (cq > 0f && bq > 0f) return false;
            float disc = bq * bq - cq;
            if (disc < 0f) return false;
            t = -bq - (float)Math.Sqrt(disc);
            return t >= 0f;
        }
    }
}

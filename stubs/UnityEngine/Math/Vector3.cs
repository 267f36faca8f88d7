// Stand-in for UnityEngine's Vector3 (Unity engine, not available here): 3D vector maths, left-handed, angles in degrees.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public const float kEpsilon = 1E-05f;
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

        public float this[int i]
        {
            get { switch (i) { case 0: return x; case 1: return y; case 2: return z; default: throw new IndexOutOfRangeException("Invalid Vector3 index!"); } }
            set { switch (i) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; default: throw new IndexOutOfRangeException("Invalid Vector3 index!"); } }
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }
        public static Vector3 positiveInfinity { get { return new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity); } }
        public static Vector3 negativeInfinity { get { return new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { return Normalize(this); } }
        public void Normalize() { this = Normalize(this); }
        public void Set(float nx, float ny, float nz) { x = nx; y = ny; z = nz; }
        public void Scale(Vector3 s) { x *= s.x; y *= s.y; z *= s.z; }

        public static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > kEpsilon ? v / m : zero; }
        public static float Magnitude(Vector3 v) { return v.magnitude; }
        public static float SqrMagnitude(Vector3 v) { return v.sqrMagnitude; }
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
        public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
        public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current; float m = d.magnitude;
            if (m <= maxDistanceDelta || m == 0f) return target;
            return current + d / m * maxDistanceDelta;
        }
        public static Vector3 ClampMagnitude(Vector3 v, float maxLength) { float sq = v.sqrMagnitude; return sq > maxLength * maxLength ? v / (float)Math.Sqrt(sq) * maxLength : v; }
        public static Vector3 Project(Vector3 v, Vector3 onNormal) { float sq = Dot(onNormal, onNormal); return sq < Mathf.Epsilon ? zero : onNormal * (Dot(v, onNormal) / sq); }
        public static Vector3 ProjectOnPlane(Vector3 v, Vector3 planeNormal) { float sq = Dot(planeNormal, planeNormal); return sq < Mathf.Epsilon ? v : v - planeNormal * (Dot(v, planeNormal) / sq); }
        public static Vector3 Reflect(Vector3 dir, Vector3 normal) { return dir - 2f * Dot(normal, dir) * normal; }
        public static float Angle(Vector3 from, Vector3 to)
        {
            float den = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            if (den < 1E-15f) return 0f;
            return (float)Math.Acos(Mathf.Clamp(Dot(from, to) / den, -1f, 1f)) * Mathf.Rad2Deg;
        }
        public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
        {
            float a = Angle(from, to); Vector3 c = Cross(from, to);
            return Dot(axis, c) < 0f ? -a : a;
        }
        // Rotates current towards target by at most maxRadiansDelta and changes its length by at most maxMagnitudeDelta.
        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float cm = current.magnitude, tm = target.magnitude;
            if (cm < kEpsilon || tm < kEpsilon) return MoveTowards(current, target, maxMagnitudeDelta);
            float angle = Angle(current, target) * Mathf.Deg2Rad;
            float newMag = Mathf.MoveTowards(cm, tm, maxMagnitudeDelta);
            if (angle < 1E-6f) return target / tm * newMag;
            float t = Math.Min(1f, maxRadiansDelta / angle);
            return SlerpDir(current / cm, target / tm, angle, t) * newMag;
        }
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }
        public static Vector3 SlerpUnclamped(Vector3 a, Vector3 b, float t)
        {
            float am = a.magnitude, bm = b.magnitude;
            if (am < kEpsilon || bm < kEpsilon) return LerpUnclamped(a, b, t);
            float angle = Angle(a, b) * Mathf.Deg2Rad;
            float mag = am + (bm - am) * t;
            if (angle < 1E-6f) return LerpUnclamped(a / am, b / bm, t).normalized * mag;
            return SlerpDir(a / am, b / bm, angle, t) * mag;
        }
        static Vector3 SlerpDir(Vector3 a, Vector3 b, float angle, float t)
        {
            if (Math.PI - angle < 1E-4)
            {
                // opposite directions: rotate about any perpendicular axis
                Vector3 axis = Cross(a, right); if (axis.sqrMagnitude < 1E-6f) axis = Cross(a, up);
                return Quaternion.AngleAxis(angle * t * Mathf.Rad2Deg, axis.normalized) * a;
            }
            Vector3 ax = Cross(a, b).normalized;
            return Quaternion.AngleAxis(angle * t * Mathf.Rad2Deg, ax) * a;
        }
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        { return SmoothDamp(current, target, ref currentVelocity, smoothTime, Mathf.Infinity, Time.deltaTime); }
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed)
        { return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime); }
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            smoothTime = Math.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime, x = omega * deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            Vector3 change = ClampMagnitude(current - target, maxSpeed * smoothTime);
            Vector3 originalTo = target;
            target = current - change;
            Vector3 temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            Vector3 output = target + (change + temp) * exp;
            if (Dot(originalTo - current, output - originalTo) > 0f) { output = originalTo; currentVelocity = (output - originalTo) / deltaTime; }
            return output;
        }
        public static void OrthoNormalize(ref Vector3 normal, ref Vector3 tangent)
        {
            normal = normal.normalized; tangent = ProjectOnPlane(tangent, normal).normalized;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < kEpsilon * kEpsilon; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public bool Equals(Vector3 o) { return x == o.x && y == o.y && z == o.z; }
        public override bool Equals(object o) { return o is Vector3 && Equals((Vector3)o); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
        public override string ToString() { return ToString("F2"); }
        public string ToString(string format)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(" + x.ToString(format, c) + ", " + y.ToString(format, c) + ", " + z.ToString(format, c) + ")";
        }
    }
}

// Stand-in for UnityEngine's Bounds, Rect, Ray and Plane (Unity engine, not available here): plain geometry value types.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds : IEquatable<Bounds>
    {
        Vector3 m_Center, m_Extents;
        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
        public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
        public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }
        public void SetMinMax(Vector3 mn, Vector3 mx) { m_Extents = (mx - mn) * 0.5f; m_Center = mn + m_Extents; }
        public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
        public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
        public void Expand(float amount) { m_Extents += new Vector3(amount, amount, amount) * 0.5f; }
        public void Expand(Vector3 amount) { m_Extents += amount * 0.5f; }
        public bool Contains(Vector3 p)
        {
            Vector3 a = min, b = max;
            return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
        }
        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }
        public Vector3 ClosestPoint(Vector3 p) { return Vector3.Min(Vector3.Max(p, min), max); }
        public float SqrDistance(Vector3 p) { return (ClosestPoint(p) - p).sqrMagnitude; }
        public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }
        public bool IntersectRay(Ray ray, out float distance)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; Vector3 mn = min, mx = max;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1E-9f) { if (o < mn[i] || o > mx[i]) { distance = 0f; return false; } continue; }
                float t1 = (mn[i] - o) / d, t2 = (mx[i] - o) / d;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
            }
            if (tmax < Math.Max(tmin, 0f)) { distance = 0f; return false; }
            distance = Math.Max(tmin, 0f); return true;
        }
        public static bool operator ==(Bounds a, Bounds b) { return a.center == b.center && a.extents == b.extents; }
        public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
        public bool Equals(Bounds o) { return m_Center.Equals(o.m_Center) && m_Extents.Equals(o.m_Extents); }
        public override bool Equals(object o) { return o is Bounds && Equals((Bounds)o); }
        public override int GetHashCode() { return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2); }
        public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
    }

    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        float m_XMin, m_YMin, m_Width, m_Height;
        public Rect(float x, float y, float width, float height) { m_XMin = x; m_YMin = y; m_Width = width; m_Height = height; }
        public Rect(Vector2 position, Vector2 size) { m_XMin = position.x; m_YMin = position.y; m_Width = size.x; m_Height = size.y; }
        public Rect(Rect r) { this = r; }
        public static Rect zero { get { return new Rect(0, 0, 0, 0); } }
        public float x { get { return m_XMin; } set { m_XMin = value; } }
        public float y { get { return m_YMin; } set { m_YMin = value; } }
        public float width { get { return m_Width; } set { m_Width = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public Vector2 position { get { return new Vector2(m_XMin, m_YMin); } set { m_XMin = value.x; m_YMin = value.y; } }
        public Vector2 size { get { return new Vector2(m_Width, m_Height); } set { m_Width = value.x; m_Height = value.y; } }
        public Vector2 center { get { return new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f); } set { m_XMin = value.x - m_Width / 2f; m_YMin = value.y - m_Height / 2f; } }
        public Vector2 min { get { return new Vector2(xMin, yMin); } set { xMin = value.x; yMin = value.y; } }
        public Vector2 max { get { return new Vector2(xMax, yMax); } set { xMax = value.x; yMax = value.y; } }
        public float xMin { get { return m_XMin; } set { float oldMax = xMax; m_XMin = value; m_Width = oldMax - m_XMin; } }
        public float yMin { get { return m_YMin; } set { float oldMax = yMax; m_YMin = value; m_Height = oldMax - m_YMin; } }
        public float xMax { get { return m_XMin + m_Width; } set { m_Width = value - m_XMin; } }
        public float yMax { get { return m_YMin + m_Height; } set { m_Height = value - m_YMin; } }
        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) { return new Rect(xmin, ymin, xmax - xmin, ymax - ymin); }
        public void Set(float x, float y, float w, float h) { m_XMin = x; m_YMin = y; m_Width = w; m_Height = h; }
        /// <summary>
        /// This sorts min and max first, so a rect with negative width or height still contains
        /// points. For example, Rect(10, 0, -10, 5) contains (5, 1) here. Unity's Contains(Vector2)
        /// compares against xMin, xMax, yMin and yMax as they stand, so it returns false for that
        /// point.
        /// </summary>
        public bool Contains(Vector2 p)
        {
            float x0 = Math.Min(xMin, xMax), x1 = Math.Max(xMin, xMax), y0 = Math.Min(yMin, yMax), y1 = Math.Max(yMin, yMax);
            return p.x >= x0 && p.x < x1 && p.y >= y0 && p.y < y1;
        }
        public bool Contains(Vector3 p) { return Contains(new Vector2(p.x, p.y)); }
        public bool Overlaps(Rect o) { return o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax; }
        public static Vector2 NormalizedToPoint(Rect r, Vector2 n) { return new Vector2(Mathf.Lerp(r.x, r.xMax, n.x), Mathf.Lerp(r.y, r.yMax, n.y)); }
        public static Vector2 PointToNormalized(Rect r, Vector2 p) { return new Vector2(Mathf.InverseLerp(r.x, r.xMax, p.x), Mathf.InverseLerp(r.y, r.yMax, p.y)); }
        public static bool operator ==(Rect a, Rect b) { return a.Equals(b); }
        public static bool operator !=(Rect a, Rect b) { return !a.Equals(b); }
        public bool Equals(Rect o) { return m_XMin == o.m_XMin && m_YMin == o.m_YMin && m_Width == o.m_Width && m_Height == o.m_Height; }
        public override bool Equals(object o) { return o is Rect && Equals((Rect)o); }
        public override int GetHashCode() { return m_XMin.GetHashCode() ^ (m_Width.GetHashCode() << 2) ^ (m_YMin.GetHashCode() >> 2) ^ (m_Height.GetHashCode() >> 1); }
        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(x:" + x.ToString("F2", c) + ", y:" + y.ToString("F2", c) + ", width:" + width.ToString("F2", c) + ", height:" + height.ToString("F2", c) + ")";
        }
    }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }

    public struct Plane
    {
        Vector3 m_Normal; float m_Distance;
        public Plane(Vector3 inNormal, Vector3 inPoint) { m_Normal = inNormal.normalized; m_Distance = -Vector3.Dot(m_Normal, inPoint); }
        public Plane(Vector3 inNormal, float d) { m_Normal = inNormal.normalized; m_Distance = d; }
        public Plane(Vector3 a, Vector3 b, Vector3 c) { m_Normal = Vector3.Cross(b - a, c - a).normalized; m_Distance = -Vector3.Dot(m_Normal, a); }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Plane flipped { get { return new Plane(-m_Normal, -m_Distance); } }
        public void SetNormalAndPosition(Vector3 n, Vector3 p) { m_Normal = n.normalized; m_Distance = -Vector3.Dot(m_Normal, p); }
        public void Set3Points(Vector3 a, Vector3 b, Vector3 c) { this = new Plane(a, b, c); }
        public void Flip() { m_Normal = -m_Normal; m_Distance = -m_Distance; }
        public float GetDistanceToPoint(Vector3 p) { return Vector3.Dot(m_Normal, p) + m_Distance; }
        public bool GetSide(Vector3 p) { return GetDistanceToPoint(p) > 0f; }
        public bool SameSide(Vector3 a, Vector3 b) { return GetSide(a) == GetSide(b); }
        public Vector3 ClosestPointOnPlane(Vector3 p) { return p - m_Normal * GetDistanceToPoint(p); }
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, m_Normal), ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(vdot, 0f)) { enter = 0f; return false; }
            enter = ndot / vdot;
            return enter > 0f;
        }
        public override string ToString() { return "(normal:" + m_Normal + ", distance:" + m_Distance.ToString("F2", CultureInfo.InvariantCulture) + ")"; }
    }
}

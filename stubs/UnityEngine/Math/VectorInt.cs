// Stand-in for UnityEngine's Vector2Int and Vector3Int (Unity engine, not available here): integer vectors.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2Int : IEquatable<Vector2Int>
    {
        public int x, y;
        public Vector2Int(int x, int y) { this.x = x; this.y = y; }
        public int this[int i]
        {
            get { return i == 0 ? x : i == 1 ? y : throw new IndexOutOfRangeException(); }
            set { if (i == 0) x = value; else if (i == 1) y = value; else throw new IndexOutOfRangeException(); }
        }
        public static Vector2Int zero { get { return new Vector2Int(0, 0); } }
        public static Vector2Int one { get { return new Vector2Int(1, 1); } }
        public static Vector2Int up { get { return new Vector2Int(0, 1); } }
        public static Vector2Int down { get { return new Vector2Int(0, -1); } }
        public static Vector2Int left { get { return new Vector2Int(-1, 0); } }
        public static Vector2Int right { get { return new Vector2Int(1, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public int sqrMagnitude { get { return x * x + y * y; } }
        public void Set(int nx, int ny) { x = nx; y = ny; }
        public static float Distance(Vector2Int a, Vector2Int b) { return (a - b).magnitude; }
        public static Vector2Int Min(Vector2Int a, Vector2Int b) { return new Vector2Int(Math.Min(a.x, b.x), Math.Min(a.y, b.y)); }
        public static Vector2Int Max(Vector2Int a, Vector2Int b) { return new Vector2Int(Math.Max(a.x, b.x), Math.Max(a.y, b.y)); }
        public static Vector2Int RoundToInt(Vector2 v) { return new Vector2Int(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y)); }
        public static Vector2Int FloorToInt(Vector2 v) { return new Vector2Int(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y)); }
        public static Vector2Int CeilToInt(Vector2 v) { return new Vector2Int(Mathf.CeilToInt(v.x), Mathf.CeilToInt(v.y)); }
        public static Vector2Int operator +(Vector2Int a, Vector2Int b) { return new Vector2Int(a.x + b.x, a.y + b.y); }
        public static Vector2Int operator -(Vector2Int a, Vector2Int b) { return new Vector2Int(a.x - b.x, a.y - b.y); }
        public static Vector2Int operator -(Vector2Int a) { return new Vector2Int(-a.x, -a.y); }
        public static Vector2Int operator *(Vector2Int a, int d) { return new Vector2Int(a.x * d, a.y * d); }
        public static Vector2Int operator *(int d, Vector2Int a) { return new Vector2Int(a.x * d, a.y * d); }
        public static Vector2Int operator /(Vector2Int a, int d) { return new Vector2Int(a.x / d, a.y / d); }
        public static bool operator ==(Vector2Int a, Vector2Int b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Vector2Int a, Vector2Int b) { return !(a == b); }
        public static implicit operator Vector2(Vector2Int v) { return new Vector2(v.x, v.y); }
        public static explicit operator Vector3Int(Vector2Int v) { return new Vector3Int(v.x, v.y, 0); }
        public bool Equals(Vector2Int o) { return x == o.x && y == o.y; }
        public override bool Equals(object o) { return o is Vector2Int && Equals((Vector2Int)o); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    [Serializable]
    public struct Vector3Int : IEquatable<Vector3Int>
    {
        public int x, y, z;
        public Vector3Int(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
        public Vector3Int(int x, int y) { this.x = x; this.y = y; z = 0; }
        public int this[int i]
        {
            get { return i == 0 ? x : i == 1 ? y : i == 2 ? z : throw new IndexOutOfRangeException(); }
            set { if (i == 0) x = value; else if (i == 1) y = value; else if (i == 2) z = value; else throw new IndexOutOfRangeException(); }
        }
        public static Vector3Int zero { get { return new Vector3Int(0, 0, 0); } }
        public static Vector3Int one { get { return new Vector3Int(1, 1, 1); } }
        public static Vector3Int up { get { return new Vector3Int(0, 1, 0); } }
        public static Vector3Int down { get { return new Vector3Int(0, -1, 0); } }
        public static Vector3Int left { get { return new Vector3Int(-1, 0, 0); } }
        public static Vector3Int right { get { return new Vector3Int(1, 0, 0); } }
        public static Vector3Int forward { get { return new Vector3Int(0, 0, 1); } }
        public static Vector3Int back { get { return new Vector3Int(0, 0, -1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public int sqrMagnitude { get { return x * x + y * y + z * z; } }
        public void Set(int nx, int ny, int nz) { x = nx; y = ny; z = nz; }
        public static float Distance(Vector3Int a, Vector3Int b) { return (a - b).magnitude; }
        public static Vector3Int RoundToInt(Vector3 v) { return new Vector3Int(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z)); }
        public static Vector3Int FloorToInt(Vector3 v) { return new Vector3Int(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y), Mathf.FloorToInt(v.z)); }
        public static Vector3Int CeilToInt(Vector3 v) { return new Vector3Int(Mathf.CeilToInt(v.x), Mathf.CeilToInt(v.y), Mathf.CeilToInt(v.z)); }
        public static Vector3Int operator +(Vector3Int a, Vector3Int b) { return new Vector3Int(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3Int operator -(Vector3Int a, Vector3Int b) { return new Vector3Int(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3Int operator -(Vector3Int a) { return new Vector3Int(-a.x, -a.y, -a.z); }
        public static Vector3Int operator *(Vector3Int a, int d) { return new Vector3Int(a.x * d, a.y * d, a.z * d); }
        public static Vector3Int operator *(int d, Vector3Int a) { return a * d; }
        public static Vector3Int operator /(Vector3Int a, int d) { return new Vector3Int(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3Int a, Vector3Int b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3Int a, Vector3Int b) { return !(a == b); }
        public static implicit operator Vector3(Vector3Int v) { return new Vector3(v.x, v.y, v.z); }
        public static explicit operator Vector2Int(Vector3Int v) { return new Vector2Int(v.x, v.y); }
        public bool Equals(Vector3Int o) { return x == o.x && y == o.y && z == o.z; }
        public override bool Equals(object o) { return o is Vector3Int && Equals((Vector3Int)o); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 4) ^ (z.GetHashCode() >> 4); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }
}

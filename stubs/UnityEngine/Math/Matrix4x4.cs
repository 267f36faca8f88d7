// Stand-in for UnityEngine's Matrix4x4 (Unity engine, not available here): 4x4 matrix, column vectors, TRS/projection/inverse.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

        public Matrix4x4(Vector4 c0, Vector4 c1, Vector4 c2, Vector4 c3)
        {
            m00 = c0.x; m10 = c0.y; m20 = c0.z; m30 = c0.w; m01 = c1.x; m11 = c1.y; m21 = c1.z; m31 = c1.w;
            m02 = c2.x; m12 = c2.y; m22 = c2.z; m32 = c2.w; m03 = c3.x; m13 = c3.y; m23 = c3.z; m33 = c3.w;
        }

        public float this[int row, int column] { get { return this[row + column * 4]; } set { this[row + column * 4] = value; } }
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                    case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                    case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                    case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public static Matrix4x4 zero { get { return new Matrix4x4(); } }
        public static Matrix4x4 identity { get { Matrix4x4 m = new Matrix4x4(); m.m00 = m.m11 = m.m22 = m.m33 = 1f; return m; } }
        public bool isIdentity { get { return this == identity; } }

        public Vector4 GetColumn(int i) { return new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]); }
        public Vector4 GetRow(int i) { return new Vector4(this[i, 0], this[i, 1], this[i, 2], this[i, 3]); }
        public void SetColumn(int i, Vector4 c) { this[0, i] = c.x; this[1, i] = c.y; this[2, i] = c.z; this[3, i] = c.w; }
        public void SetRow(int i, Vector4 r) { this[i, 0] = r.x; this[i, 1] = r.y; this[i, 2] = r.z; this[i, 3] = r.w; }
        public Vector3 GetPosition() { return new Vector3(m03, m13, m23); }
        public Vector3 lossyScale { get { return new Vector3(((Vector3)GetColumn(0)).magnitude, ((Vector3)GetColumn(1)).magnitude, ((Vector3)GetColumn(2)).magnitude); } }
        public Quaternion rotation { get { return Quaternion.FromBasis(((Vector3)GetColumn(0)).normalized, ((Vector3)GetColumn(1)).normalized, ((Vector3)GetColumn(2)).normalized); } }

        public Vector3 MultiplyPoint(Vector3 p)
        {
            float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
            float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
            float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
            float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            w = 1f / w;
            return new Vector3(x * w, y * w, z * w);
        }
        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }
        public Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
        }

        public static Matrix4x4 Translate(Vector3 v) { Matrix4x4 m = identity; m.m03 = v.x; m.m13 = v.y; m.m23 = v.z; return m; }
        public static Matrix4x4 Scale(Vector3 v) { Matrix4x4 m = identity; m.m00 = v.x; m.m11 = v.y; m.m22 = v.z; return m; }
        public static Matrix4x4 Rotate(Quaternion q)
        {
            Matrix4x4 m = identity;
            Vector3 c0 = q * Vector3.right, c1 = q * Vector3.up, c2 = q * Vector3.forward;
            m.m00 = c0.x; m.m10 = c0.y; m.m20 = c0.z; m.m01 = c1.x; m.m11 = c1.y; m.m21 = c1.z; m.m02 = c2.x; m.m12 = c2.y; m.m22 = c2.z;
            return m;
        }
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Matrix4x4 m = Rotate(q);
            m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x;
            m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y;
            m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
            m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
            return m;
        }
        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

        // OpenGL-style projection as Unity's Matrix4x4.Perspective (camera looks down -Z, fov vertical in degrees).
        public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
        {
            float f = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
            Matrix4x4 m = zero;
            m.m00 = f / aspect; m.m11 = f;
            m.m22 = (zFar + zNear) / (zNear - zFar); m.m23 = 2f * zFar * zNear / (zNear - zFar);
            m.m32 = -1f;
            return m;
        }
        public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
        {
            Matrix4x4 m = identity;
            m.m00 = 2f / (right - left); m.m11 = 2f / (top - bottom); m.m22 = -2f / (zFar - zNear);
            m.m03 = -(right + left) / (right - left); m.m13 = -(top + bottom) / (top - bottom); m.m23 = -(zFar + zNear) / (zFar - zNear);
            return m;
        }
        // Places an object at 'from' with its +Z towards 'to'.
        public static Matrix4x4 LookAt(Vector3 from, Vector3 to, Vector3 up)
        {
            return TRS(from, Quaternion.LookRotation(to - from, up), Vector3.one);
        }

        public Matrix4x4 transpose
        {
            get { Matrix4x4 r = new Matrix4x4(); for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = this[j, i]; return r; }
        }
        public float determinant { get { float det; Invert(this, out det); return det; } }
        public Matrix4x4 inverse { get { float det; return Invert(this, out det); } }
        public static Matrix4x4 Inverse(Matrix4x4 m) { return m.inverse; }

        static Matrix4x4 Invert(Matrix4x4 m, out float det)
        {
            float[] a = new float[16], inv = new float[16];
            for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) a[r * 4 + c] = m[r, c];
            // Gauss-Jordan with partial pivoting
            float[] b = new float[16]; for (int i = 0; i < 4; i++) b[i * 4 + i] = 1f;
            det = 1f;
            for (int col = 0; col < 4; col++)
            {
                int piv = col; float best = Math.Abs(a[col * 4 + col]);
                for (int r = col + 1; r < 4; r++) if (Math.Abs(a[r * 4 + col]) > best) { best = Math.Abs(a[r * 4 + col]); piv = r; }
                if (best < 1E-12f) { det = 0f; return zero; }
                if (piv != col)
                {
                    for (int c = 0; c < 4; c++) { float t = a[col * 4 + c]; a[col * 4 + c] = a[piv * 4 + c]; a[piv * 4 + c] = t; t = b[col * 4 + c]; b[col * 4 + c] = b[piv * 4 + c]; b[piv * 4 + c] = t; }
                    det = -det;
                }
                float p = a[col * 4 + col]; det *= p;
                for (int c = 0; c < 4; c++) { a[col * 4 + c] /= p; b[col * 4 + c] /= p; }
                for (int r = 0; r < 4; r++)
                {
                    if (r == col) continue;
                    float f = a[r * 4 + col];
                    if (f == 0f) continue;
                    for (int c = 0; c < 4; c++) { a[r * 4 + c] -= f * a[col * 4 + c]; b[r * 4 + c] -= f * b[col * 4 + c]; }
                }
            }
            Matrix4x4 res = new Matrix4x4();
            for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) res[r, c] = b[r * 4 + c];
            return res;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
            return r;
        }
        public static Vector4 operator *(Matrix4x4 m, Vector4 v)
        {
            return new Vector4(
                m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
                m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
                m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
                m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
        }
        /// <summary>
        /// This compares all sixteen entries exactly. Unity's == compares the matrices column by
        /// column with Vector4's ==, which tolerates tiny float differences, so two matrices that
        /// Unity treats as equal can be unequal here.
        /// </summary>
        public static bool operator ==(Matrix4x4 a, Matrix4x4 b) { for (int i = 0; i < 16; i++) if (a[i] != b[i]) return false; return true; }
        public static bool operator !=(Matrix4x4 a, Matrix4x4 b) { return !(a == b); }
        public bool Equals(Matrix4x4 o) { return this == o; }
        public override bool Equals(object o) { return o is Matrix4x4 && this == (Matrix4x4)o; }
        public override int GetHashCode() { int h = 17; for (int i = 0; i < 16; i++) h = h * 31 + this[i].GetHashCode(); return h; }
        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture; string s = "";
            for (int r = 0; r < 4; r++) s += this[r, 0].ToString("F5", c) + "\t" + this[r, 1].ToString("F5", c) + "\t" + this[r, 2].ToString("F5", c) + "\t" + this[r, 3].ToString("F5", c) + "\n";
            return s;
        }
    }
}

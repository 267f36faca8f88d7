// Stand-in for Unity.Mathematics (package not available here): the vector types and conversions the project uses.
using UnityEngine;

namespace Unity.Mathematics
{
    public struct float2
    {
        public float x, y;
        public float2(float x, float y) { this.x = x; this.y = y; }
        public float2(float v) { x = v; y = v; }
        public static float2 operator +(float2 a, float2 b) => new float2(a.x + b.x, a.y + b.y);
        public static float2 operator -(float2 a, float2 b) => new float2(a.x - b.x, a.y - b.y);
        public static float2 operator *(float2 a, float b) => new float2(a.x * b, a.y * b);
        public static implicit operator float2(Vector2 v) => new float2(v.x, v.y);
        public static implicit operator Vector2(float2 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"float2({x}f, {y}f)";
    }

    public struct float3
    {
        public float x, y, z;
        public float3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float3(float v) { x = v; y = v; z = v; }
        public static float3 operator +(float3 a, float3 b) => new float3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static float3 operator -(float3 a, float3 b) => new float3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static float3 operator *(float3 a, float b) => new float3(a.x * b, a.y * b, a.z * b);
        public static implicit operator float3(Vector3 v) => new float3(v.x, v.y, v.z);
        public static implicit operator Vector3(float3 v) => new Vector3(v.x, v.y, v.z);
        public override string ToString() => $"float3({x}f, {y}f, {z}f)";
    }

    public struct float4
    {
        public float x, y, z, w;
        public float4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public float4(float v) { x = v; y = v; z = v; w = v; }
        public static implicit operator float4(Vector4 v) => new float4(v.x, v.y, v.z, v.w);
        public static implicit operator Vector4(float4 v) => new Vector4(v.x, v.y, v.z, v.w);
        public override string ToString() => $"float4({x}f, {y}f, {z}f, {w}f)";
    }

    public struct quaternion
    {
        public float4 value;
        public quaternion(float x, float y, float z, float w) { value = new float4(x, y, z, w); }
        public static readonly quaternion identity = new quaternion(0, 0, 0, 1);
        public static implicit operator Quaternion(quaternion q) => new Quaternion(q.value.x, q.value.y, q.value.z, q.value.w);
        public static implicit operator quaternion(Quaternion q) => new quaternion(q.x, q.y, q.z, q.w);
    }

    /// <summary>16-bit float, stored as IEEE half.</summary>
    public struct half
    {
        public ushort value;
        public half(float v) { value = System.BitConverter.HalfToUInt16Bits((System.Half)v); }
        public static implicit operator float(half h) => (float)System.BitConverter.UInt16BitsToHalf(h.value);
    }

    public static class math
    {
        /// <summary>
        /// When a is above b, both of these clamps give b (clamp(3, 5, 1) is 1), while
        /// Unity.Mathematics computes max(a, min(b, v)) and gives 5.
        /// </summary>
        public static float clamp(float v, float a, float b) => v < a ? a : (v > b ? b : v);
        public static int clamp(int v, int a, int b) => v < a ? a : (v > b ? b : v);
        public static float min(float a, float b) => a < b ? a : b;
        public static float max(float a, float b) => a > b ? a : b;
        public static int min(int a, int b) => a < b ? a : b;
        public static int max(int a, int b) => a > b ? a : b;
        public static float3 min(float3 a, float3 b) => new float3(min(a.x, b.x), min(a.y, b.y), min(a.z, b.z));
        public static float3 max(float3 a, float3 b) => new float3(max(a.x, b.x), max(a.y, b.y), max(a.z, b.z));
    }
}

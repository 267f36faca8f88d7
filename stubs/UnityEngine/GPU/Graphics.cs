// Stand-in for UnityEngine's Graphics and RenderParams (Unity engine, not available here): draws nothing, records each draw call of the latest frame so it can be read.
using System;
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public struct RenderParams
    {
        public RenderParams(Material mat) : this() { material = mat; }
        public Material material { get; set; }
        public MaterialPropertyBlock matProps { get; set; }
        public int layer { get; set; }
        public bool receiveShadows { get; set; }
        public ShadowCastingMode shadowCastingMode { get; set; }
        public Bounds worldBounds { get; set; }
        public Camera camera { get; set; }
    }

    /// <summary>One draw the stand-in received: what was drawn, with which parameters, and the instances it was given.</summary>
    public class RecordedDraw
    {
        public int frame;
        public RenderParams renderParams;
        public Mesh mesh;
        public int submeshIndex;
        public int instanceCount;
        /// <summary>A copy of the instances drawn (the first instanceCount elements).</summary>
        public Array instanceData;
        public Material material => renderParams.material;
        public Matrix4x4[] matrices => instanceData as Matrix4x4[];
    }

    public static class Graphics
    {
        static readonly List<RecordedDraw> draws = new List<RecordedDraw>();

        /// <summary>The draw calls of the latest frame that drew anything, in order.</summary>
        public static IReadOnlyList<RecordedDraw> drawCalls => draws;
        public static RecordedDraw lastDrawCall => draws.Count > 0 ? draws[draws.Count - 1] : null;

        static void Record(in RenderParams rparams, Mesh mesh, int submeshIndex, Array instances)
        {
            var frame = Time.frameCount;
            if (draws.Count > 0 && draws[0].frame != frame) draws.Clear();
            draws.Add(new RecordedDraw { frame = frame, renderParams = rparams, mesh = mesh, submeshIndex = submeshIndex, instanceCount = instances.Length, instanceData = instances });
        }

        public static void RenderMeshInstanced<T>(in RenderParams rparams, Mesh mesh, int submeshIndex, NativeArray<T> instanceData, int instanceCount = -1, int startInstance = 0) where T : unmanaged
        {
            var n = instanceCount < 0 ? instanceData.Length - startInstance : instanceCount;
            if (startInstance < 0 || n < 0 || startInstance + n > instanceData.Length)
                throw new ArgumentOutOfRangeException(nameof(instanceCount), $"Instances [{startInstance}, +{n}) exceed the {instanceData.Length} given");
            var copy = new T[n];
            Array.Copy(instanceData.buffer, instanceData.offset + startInstance, copy, 0, n);
            Record(rparams, mesh, submeshIndex, copy);
        }

        public static void RenderMesh(in RenderParams rparams, Mesh mesh, int submeshIndex, Matrix4x4 objectToWorld, Matrix4x4? prevObjectToWorld = null)
        {
            Record(rparams, mesh, submeshIndex, new[] { objectToWorld });
        }

        /// <summary>Copies the source's pixels, scaled to the destination's size (nearest texel), into the render texture.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            var src = source as Texture2D;
            if (src == null || dest == null) return;
            int w = dest.width, h = dest.height;
            var pixels = new Color[w * h];
            for (var y = 0; y < h; y++)
            for (var x = 0; x < w; x++)
                pixels[y * w + x] = src.GetPixel(x * src.width / w, y * src.height / h);
            Texture2D.renderTexturePixels.AddOrUpdate(dest, pixels);
        }
    }
}

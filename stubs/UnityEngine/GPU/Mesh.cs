// Stand-in for UnityEngine's Mesh (Unity engine, not available here): vertex data kept, normals and bounds computed from it.
namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Bounds bounds;

        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public int vertexCount => verts.Length;

        /// <summary>Each vertex normal is the normalised sum of the normals of the triangles that use it.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (var i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                var face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (var i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (var v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }
}

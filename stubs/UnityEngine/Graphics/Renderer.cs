// Stand-in for UnityEngine's Renderer, MeshRenderer, MeshFilter, LineRenderer and Light (Unity engine, not available here): state only, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is drawn. isVisible is true whenever the renderer is enabled and its object is
    /// active, unlike Unity, where it is true only while some camera renders it.
    /// </summary>
    public class Renderer : Component
    {
        bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        bool m_Instanced;
        MaterialPropertyBlock m_Block;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder;
        public int sortingLayerID;
        public string sortingLayerName = "Default";

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = false; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; } }

        /// <summary>As in Unity, the first read copies the shared materials into this renderer's own instances (a blank one if it had none).</summary>
        public Material material
        {
            get { Instance(); return m_Materials[0]; }
            set { sharedMaterial = value; m_Instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set { sharedMaterials = value; m_Instanced = true; }
        }

        void Instance()
        {
            if (m_Materials.Length == 0) m_Materials = new Material[1];
            if (m_Instanced) { if (m_Materials[0] == null) m_Materials[0] = new Material(Shader.Find("Standard")); return; }
            for (int i = 0; i < m_Materials.Length; i++)
                m_Materials[i] = m_Materials[i] != null ? new Material(m_Materials[i]) : new Material(Shader.Find("Standard"));
            m_Instanced = true;
        }

        /// <summary>A unit box around the transform, scaled by lossyScale (no mesh bounds are known).</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        /// <summary>Copies the values last set with SetPropertyBlock into properties.</summary>
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.Clear();
            if (m_Block != null) foreach (var kv in m_Block.properties.values) properties.properties.values[kv.Key] = kv.Value;
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (m_Block == null) m_Block = new MaterialPropertyBlock();
            m_Block.Clear();
            if (properties != null) foreach (var kv in properties.properties.values) m_Block.properties.values[kv.Key] = kv.Value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Unity's mesh getter copies the shared mesh into a mesh of this filter's own on first
        /// read. Here it returns sharedMesh itself, so edits through mesh change every filter
        /// sharing it.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public enum LineAlignment { View = 0, TransformZ = 1 }
    public enum LineTextureMode { Stretch = 0, Tile = 1, DistributePerSegment = 2, RepeatPerSegment = 3 }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> m_Positions = new List<Vector3>();
        public bool useWorldSpace = true;
        public bool loop;
        public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public Gradient colorGradient = new Gradient();
        public LineAlignment alignment;
        public LineTextureMode textureMode;
        public int numCornerVertices, numCapVertices;

        public int positionCount
        {
            get { return m_Positions.Count; }
            set { while (m_Positions.Count > value) m_Positions.RemoveAt(m_Positions.Count - 1); while (m_Positions.Count < value) m_Positions.Add(Vector3.zero); }
        }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < positions.Length && i < m_Positions.Count; i++) m_Positions[i] = positions[i]; }
        public int GetPositions(Vector3[] positions) { int n = System.Math.Min(positions.Length, m_Positions.Count); for (int i = 0; i < n; i++) positions[i] = m_Positions[i]; return n; }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
        public int cullingMask = -1;
        public LightShadows shadows;
    }
}

// Stand-in for UnityEngine's Canvas, CanvasGroup, RenderMode, Sprite, Texture and RenderTexture (Unity engine, not available here): state only, nothing drawn.
namespace UnityEngine
{
    /// <summary>
    /// These types keep state only and draw nothing. A RenderTexture owns no GPU memory: Create,
    /// Release and ReleaseTemporary do nothing. GetTemporary always builds a new texture, where
    /// Unity may hand back one from its pool.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float scaleFactor = 1f;
        public Canvas rootCanvas { get { Canvas r = this; for (var t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) r = c; } return r; } }
        /// <summary>The screen rectangle (Screen.width x Screen.height).</summary>
        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public int depth;
        public RenderTextureFormat format;
        public FilterMode filterMode = FilterMode.Bilinear;
        public static RenderTexture active { get; set; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) { return new RenderTexture(width, height, depthBuffer, format); }
        public static void ReleaseTemporary(RenderTexture temp) { }
        public bool Create() { return true; }
        public void Release() { }
    }

    /// <summary>A sprite placeholder: a texture region. Sprite.Create(tex, rect, pivot) or Sprite.Create(name) make one.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }

        /// <summary>Host-facing: a blank placeholder sprite of that name (a blank 100x100 texture, as every sprite has one).</summary>
        public static Sprite Create(string name)
        {
            return new Sprite { texture = new Texture2D(100, 100) { name = name }, rect = new Rect(0f, 0f, 100f, 100f), pivot = new Vector2(50f, 50f), pixelsPerUnit = 100f, name = name };
        }
    }
}

// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic, Image, Text, IMaterialModifier and UnityEngine's TextMesh (Unity engine, not available here): state only, nothing drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;
        float m_CanvasAlpha = 1f;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public virtual Material materialForRendering
        {
            get
            {
                var m = material;
                foreach (var c in GetComponents<Component>()) { var mod = c as IMaterialModifier; if (mod != null) m = mod.GetModifiedMaterial(m); }
                return m;
            }
        }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        /// <summary>
        /// Gives null where Unity gives a white texture.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        /// <summary>
        /// Gives the sibling index, unlike Unity, where depth is the draw order on the canvas.
        /// </summary>
        public int depth { get { return transform.GetSiblingIndex(); } }

        /// <summary>The alpha the (absent) CanvasRenderer would draw with: CrossFadeAlpha sets it at once.</summary>
        public float canvasRendererAlpha { get { return m_CanvasAlpha; } }
        /// <summary>
        /// duration and ignoreTimeScale are ignored and the alpha is set at once, unlike Unity,
        /// which fades over duration.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { m_CanvasAlpha = alpha; }
        /// <summary>Host-facing: raised when a Text or TMP_Text gets a different text (the graphic, the new text).</summary>
        public static event System.Action<Graphic, string> TextChanged;
        protected void RaiseTextChanged(string text) { var h = TextChanged; if (h != null) h(this, text); }

        /// <summary>
        /// Does nothing, also on an Image, which Unity resizes to its sprite.
        /// </summary>
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type = Type.Simple;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public override Texture mainTexture { get { return m_Sprite != null ? m_Sprite.texture : null; } }
    }

    public class Text : MaskableGraphic
    {
        [TextArea(3, 10)] [SerializeField] protected string m_Text = "";
        public virtual string text { get { return m_Text; } set { value = value ?? ""; if (value == m_Text) return; m_Text = value; RaiseTextChanged(value); } }
        public int fontSize = 14;
    }
}

namespace UnityEngine
{
    /// <summary>The legacy 3D text mesh: its text is kept; a change is reported by TextMesh.TextChanged.</summary>
    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        public static event System.Action<TextMesh, string> TextChanged;
        public string text { get { return m_Text; } set { value = value ?? ""; if (value == m_Text) return; m_Text = value; var h = TextChanged; if (h != null) h(this, value); } }
    }
}

namespace UnityEngine
{
}

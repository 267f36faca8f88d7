// Stand-in for TextMesh Pro's text components and font asset (TMPro package, not available here): text state only, nothing drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028,
        Justified = 528, Midline = 4610, Baseline = 2050
    }

    /// <summary>A font asset placeholder: a name and nothing else.</summary>
    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get { return m_text; } set { SetTextValue(value); } }
        public TMP_FontAsset font;
        public float fontSize = 36f;
        public float fontSizeMin = 18f;
        public float fontSizeMax = 72f;
        public bool enableAutoSizing;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;

        public float alpha { get { return color.a; } set { var c = color; c.a = value; color = c; } }

        /// <summary>A rough width: half the font size per character of the longest line.</summary>
        public float preferredWidth
        {
            get { int longest = 0; foreach (var l in (m_text ?? "").Split('\n')) if (l.Length > longest) longest = l.Length; return longest * fontSize * 0.5f; }
        }

        public void SetText(string sourceText) { SetTextValue(sourceText); }

        void SetTextValue(string value)
        {
            value = value ?? "";
            if (value == m_text) return;
            m_text = value;
            RaiseTextChanged(value);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}

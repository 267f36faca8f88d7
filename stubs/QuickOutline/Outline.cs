// Stand-in for QuickOutline's Outline component (global namespace, package not available here): keeps the outline settings, draws nothing.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public enum Mode { OutlineAll, OutlineVisible, OutlineHidden, OutlineAndSilhouette, SilhouetteOnly }

    [SerializeField] private Mode outlineMode = Mode.OutlineAll;
    [SerializeField] private Color outlineColor = Color.white;
    [SerializeField] private float outlineWidth = 2f;

    public Mode OutlineMode { get { return outlineMode; } set { outlineMode = value; } }
    public Color OutlineColor { get { return outlineColor; } set { outlineColor = value; } }
    public float OutlineWidth { get { return outlineWidth; } set { outlineWidth = value; } }
}

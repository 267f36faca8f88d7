/*
 * An asset that describes one healthbar style: textures, gradient, transition timings, scale, text
 * and block layout. Listeners subscribe to OnValueChanged, and ValueHasChanged raises it. Nothing
 * in this class calls ValueHasChanged, so code that edits the fields must call it for listeners to
 * react.
 */
using UnityEngine;

namespace GimmeInstancedHealthBars.Runtime
{
  /// <summary>
  /// Represents a Healthbar profile. It defines how the healthbars will look like.
  /// </summary>
  [CreateAssetMenu(fileName = "HealthbarProfile", menuName = "Gimme/Instanced Healthbars/Profile")]
  public class HealthbarProfile : ScriptableObject
  {
    public Gradient percentageGradient;
    public HealthbarTextureParams backgroundTextureParams;
    public HealthbarTextureParams foregroundTextureParams;
    public string profileName;

    public float transitionTime = 0.5f;
    public float transitionBackgroundTime = 0.5f;

    public Vector3 scale = new Vector3(0.01f, 0.01f, 0.01f);

    // Text settings

    public enum TextType
    {
      /// <summary>
      /// Declaration order gives these members the ordinal values 0, 1 and 2.
      /// </summary>
      PERCENT,
      CURRENT_HEALTH_SLASH_MAX,
      CURRENT_HEALTH
    }

    public TextType textType;

    public Color textColor = Color.white;

    public Vector2 textPosition = new Vector2(0.5f, 0.5f);    
    public Vector2 textGlyphSize = new Vector2(0.02f, 0.03f);
    public float glyphGap = 0.02f;

    // Block settings

    public int separatorCount = 5;
    public int blockCount = 5;

    public Vector2 separatorOffset = new Vector2(0.5f, 0.0f);
    
    public delegate void ValueChangedEventHandler();

    [HideInInspector]
    public event ValueChangedEventHandler OnValueChanged;

    /// <summary>
    /// The null-conditional invoke makes a call with no subscribers do nothing.
    /// </summary>
    public void ValueHasChanged()
    {
      OnValueChanged?.Invoke();
    }
  }
}

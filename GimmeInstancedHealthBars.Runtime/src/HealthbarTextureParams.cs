using UnityEngine;

namespace GimmeInstancedHealthBars.Runtime
{
  /// <summary>
  /// Params for a healthbar texture, such as margins and scroll speed
  /// </summary>
  [System.Serializable]
  public class HealthbarTextureParams
  {
    public Texture2D texture;
    public Color color = Color.white;

    /// <summary>
    /// Four margins packed into one Vector4. All zero means the texture fills the bar.
    /// </summary>
    public Vector4 margins = new Vector4(0,0,0,0);
    /// <summary>
    /// Scroll per axis. Zero disables scrolling.
    /// </summary>
    public Vector2 scrollSpeed = new Vector2(0,0);
    public Vector2 tiling = new Vector2(1.0f, 1.0f);
  }
}

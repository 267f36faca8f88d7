using UnityEngine;

namespace GimmeInstancedHealthBars.Runtime
{
  /// <summary>
  /// Flipbook properties such as speed and tiling
  /// </summary>
  [System.Serializable]
  public class HealthbarFlipBookData
  {
    /// <summary>
    /// When false, the speed and tile values have no use in this code.
    /// </summary>
    public bool useFlipbook = false;
    public float flipBookSpeed = 1f;
    /// <summary>
    /// Columns and rows of the flipbook sheet. (1, 1) means a single frame.
    /// </summary>
    public Vector2 flipBookTiles = new Vector2(1, 1);
  }
}

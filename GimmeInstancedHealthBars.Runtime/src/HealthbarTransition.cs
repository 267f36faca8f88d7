using UnityEngine;

namespace GimmeInstancedHealthBars.Runtime
{
  /// <summary>
  /// A struct that represents a healthbar transition
  /// </summary>
  public struct HealthbarTransition
  {
    /// <summary>
    /// A default instance has active false, so a bar with no transition created reads as having
    /// none.
    /// </summary>
    public bool active;

    /// <summary>
    /// Whether the transition uses custom timings
    /// </summary>
    public bool custom;
    public float startTime;
    public float endTime;
    public float backgroundEndTime;

    /// <summary>
    /// x is the start health and y is the end health.
    /// </summary>
    public Vector2 transitionValues;
  }
}

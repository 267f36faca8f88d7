namespace GimmeInstancedHealthBars.Runtime
{
  /// <summary>
  /// An identifier for a Healthbar in a certain controller
  /// This is subject to constant change(since clients can remove and add healthbars at any time)
  /// You should NEVER store this long-term. This is only intended to be used very short-term operations.
  /// </summary>
  public class HealthbarIdentifier
  {
    /// <summary>
    /// This is an index into a controller's current layout and is only valid until the next add or
    /// remove.
    /// </summary>
    public int id;
  }
}

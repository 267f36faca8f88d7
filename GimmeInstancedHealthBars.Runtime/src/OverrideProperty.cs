using System.Collections.Generic;

namespace GimmeInstancedHealthBars.Generic
{
  /// <summary>
  /// Something whose profile values can be overridden one property at a time.
  /// </summary>
  public interface IOverridable
  {
    /// <summary>
    /// The properties currently overridden. The list comes from CollectionPool and the caller
    /// releases it.
    /// </summary>
    List<IOverrideProperty> GetOverriddenProperties();
  }

  /// <summary>
  /// An overridden property seen without its value type. ID is one of OverrideConstants and tells
  /// the consumer which OverrideProperty&lt;T&gt; to cast to.
  /// </summary>
  public interface IOverrideProperty
  {
    int ID { get; }
  }

  /// <summary>
  /// A single overridable value. It is a class, so the owner's list and its fields share the same
  /// instance.
  /// </summary>
  public class OverrideProperty<T> : IOverrideProperty
  {
    public bool active;
    public T value;
    public int id;

    public int ID => id;
  }

  /// <summary>
  /// Identifiers of the properties a healthbar can override.
  /// </summary>
  public static class OverrideConstants
  {
    public const int FOREGROUND_COLOR = 0;
    public const int BACKGROUND_COLOR = 1;
    public const int SCALE = 2;
  }
}

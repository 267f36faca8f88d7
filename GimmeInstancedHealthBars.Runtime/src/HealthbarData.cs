using System.Collections.Generic;
using UnityEngine;
using GimmeInstancedHealthBars.Generic;

namespace GimmeInstancedHealthBars.Runtime
{
  [System.Serializable]
  /// <summary>
  /// A class that defines a singular healthbars data. Influences how the instancer uploads it to the GPU.
  /// </summary>
  public class HealthbarData : IOverridable
  {
    public float currentHealth;
    public float maxHealth;
    public int profileID;
    public Transform attachedObject;
    public Vector3 offset;

    // Transition that can be set with a call to set a few healthbars into a "transition" mode,
    // Making it so that they smoothly flip the victim's health from one state to another.
    private HealthbarTransition transition;

    // A class that can be used to identify the healthbar and create certain actions onto it
    // Like updating it's health
    private HealthbarIdentifier identifier;

    // Overrides

    private OverrideProperty<Color> foregroundColorOverride;
    private OverrideProperty<Color> backgroundColorOverride;
    private OverrideProperty<Vector3> scaleOverride;

    #region Transition Modifiers

    public HealthbarTransition GetTransition()
    {
      return transition;
    }

    /// <summary>
    /// Create a very simple transition that immediately flips from one healthbar to the next
    /// </summary>
    /// <param name="startHealth"></param>
    /// <param name="endHealth"></param>
    public void CreateSimpleTransition(float startHealth, float endHealth)
    {
      // Start, end and background end all equal Time.time, so the transition has zero length and
      // the bar jumps at once to endHealth.
      transition = new HealthbarTransition { 
        active = true,  
        transitionValues = new Vector2(startHealth, endHealth),
        startTime = Time.time,
        endTime = Time.time,
        backgroundEndTime = Time.time,
        custom = false
      };
    }
  
    /// <summary>
    /// Create a transition where we can define different timings for the transition
    /// </summary>
    /// <param name="startHealth"></param>
    /// <param name="endHealth"></param>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <param name="backgroundEndTime"></param>
    public void CreateCustomTransition(float startHealth, float endHealth, float startTime, float endTime, float backgroundEndTime)
    {
      // The times are taken as given and are not checked for order. The custom flag marks them as
      // caller-defined rather than based on the profile.
      transition = new HealthbarTransition {
        active = true,
        transitionValues = new Vector2(startHealth, endHealth),
        startTime = startTime,
        endTime = endTime,
        backgroundEndTime = backgroundEndTime,
        custom = true
      };
    }
    #endregion

    #region Identifier Modifiers
    /// <summary>
    /// Sets the healthbars instancing identifier. Can be used by the controller to find it and update it.
    /// </summary>
    /// <param name="identifier"></param>
    public void SetIdentifier(HealthbarIdentifier identifier)
    {
      // Identifiers change as healthbars are added or removed, so only the one most recently set
      // is meaningful.
      this.identifier = identifier;
    }
  
    /// <summary>
    /// Returns the healthbars instancing identifier. Can be used by the controller to find it and update it.
    /// </summary>
    public HealthbarIdentifier GetIdentifier()
    {
      return identifier;
    }
    #endregion

    #region Override Modifiers
    /// <summary>
    /// Each override stays in effect until its Clear method or ClearOverrides is called. The stored
    /// value is kept while inactive and reused on the next override.
    /// </summary>
    public void OverrideForegroundColor(Color color)
    {
      this.foregroundColorOverride.active = true;
      this.foregroundColorOverride.value = color;
    }

    public void ClearForegroundColor() { this.foregroundColorOverride.active = false; }

    public void OverrideBackgroundColor(Color color)
    {
      this.backgroundColorOverride.active = true;
      this.backgroundColorOverride.value = color;
    }

    public void ClearBackgroundColor() { this.backgroundColorOverride.active = false; }

    public void OverrideScale(Vector3 scale)
    {
      this.scaleOverride.active = true;
      this.scaleOverride.value = scale;
    }

    public void ClearScale() { this.scaleOverride.active = false; }

    /// <summary>
    /// Each override's id is fixed here, so consumers can tell the entries apart in
    /// GetOverriddenProperties.
    /// </summary>
    public HealthbarData()
    {
      this.foregroundColorOverride = new OverrideProperty<Color>
      {
        active = false,
        id = OverrideConstants.FOREGROUND_COLOR,
      };

      this.backgroundColorOverride = new OverrideProperty<Color>
      {
        active = false,
        id = OverrideConstants.BACKGROUND_COLOR
      };

      this.scaleOverride = new OverrideProperty<Vector3>
      {
        active = false,
        id = OverrideConstants.SCALE
      };
    }

    public void ClearOverrides()
    {
      this.foregroundColorOverride.active = false;
      this.backgroundColorOverride.active = false;
      this.scaleOverride.active = false;
    }

    public List<IOverrideProperty> GetOverriddenProperties()
    {
      // The list comes from CollectionPool. The caller must return it with CollectionPool.Release,
      // or the pool gives no benefit. It is empty when nothing is overridden.
      var properties = UnityEngine.Pool.CollectionPool<List<IOverrideProperty>, IOverrideProperty>.Get();

      if (foregroundColorOverride.active)
        properties.Add(foregroundColorOverride);
      if (backgroundColorOverride.active)
        properties.Add(backgroundColorOverride);
      if (scaleOverride.active)
        properties.Add(scaleOverride);

      return properties;
    }
    #endregion
  }
}

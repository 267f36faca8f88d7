/*
 * Keeps the shader property names and keyword names used by the healthbar rendering in one place,
 * and converts the property names to integer IDs once. C# runs the static constructor after the
 * field initializers and before any member is first used, so readers always get the converted IDs
 * rather than the initial zeros. Only the first nineteen names get an ID; the ten names with the
 * _GIHB_ prefix stay as strings.
 */
using UnityEngine;

namespace GimmeInstancedHealthBars.Runtime
{
  /// <summary>
  /// This static class standardized the different keywords and constant identifiers we use.
  /// </summary>
  public static class ShaderConstants
  {
    /// <summary>
    /// These are shader property names. Each one pairs with an ID field below, for example
    /// GIHB_HEALTHBAR_DATA with GIHB_HEALTHBAR_DATA_ID. A name that differs from the shader's
    /// spelling still yields an ID, but it refers to a property the shader does not use.
    /// </summary>
    public static readonly string GIHB_COMBINED_GRADIENT_TEXTURE = "_CombinedGradientTexture";
    public static readonly string GIHB_HEALTHBAR_DATA = "_HealthbarData";
    public static readonly string GIHB_INSTANCED_OFFSET = "_InstancedOffset";
    public static readonly string GIHB_PROFILE_DATA = "_ProfileData";
    public static readonly string GIHB_PROFILES = "_Profiles";
    public static readonly string GIHB_TEXTURE_SAMPLES= "_TextureSamples";
    public static readonly string GIHB_FOREGROUND_FLIPBOOK_SPEED = "_ForegroundFlipBookSpeed";
    public static readonly string GIHB_BACKGROUND_FLIPBOOK_SPEED = "_BackgroundFlipBookSpeed";
    public static readonly string GIHB_FOREGROUND_FLIPBOOK_TILES = "_ForegroundFlipBookTiles";
    public static readonly string GIHB_BACKGROUND_FLIPBOOK_TILES = "_BackgroundFlipBookTiles";
    /// <summary>
    /// The distance and transition entries come as range names plus texture names for scale, alpha,
    /// separator alpha and transition time.
    /// </summary>
    public static readonly string GIHB_MIN_MAX_SCALE_DISTANCE = "_MinMaxScaleDistance";
    public static readonly string GIHB_MIN_MAX_ALPHA_DISTANCE = "_MinMaxAlphaDistance";
    public static readonly string GIHB_DISTANCE_SCALE_TEXTURE = "_DistanceScaleTexture";
    public static readonly string GIHB_DISTANCE_ALPHA_TEXTURE = "_DistanceAlphaTexture";
    public static readonly string GIHB_MIN_MAX_SEPARATOR_ALPHA_DISTANCE = "_MinMaxSeparatorAlphaDistance";
    public static readonly string GIHB_SEPARATOR_DISTANCE_ALPHA_TEXTURE = "_SeparatorDistanceAlphaTexture";
    public static readonly string GIHB_TRANSITION_TIME_ALPHA_TEXTURE = "_TransitionTimeAlphaTexture";
    public static readonly string GIHB_BITMAP_FONT_TEXTURE = "_BitmapFontTexture";
    public static readonly string GIHB_BITMAP_FONT_GRID_DIMENSION = "_BitmapFontGridDimension";
    /// <summary>
    /// These names start with _GIHB_ and have no ID field; they are kept only as strings.
    /// </summary>
    public static readonly string GIHB_USE_INTEGERS = "_GIHB_USE_INTEGERS";
    public static readonly string GIHB_ANIMATED_FOREGROUND_TEXTURE = "_GIHB_ANIMATED_FOREGROUND_TEXTURE";
    public static readonly string GIHB_ANIMATED_BACKGROUND_TEXTURE = "_GIHB_ANIMATED_BACKGROUND_TEXTURE";
    public static readonly string GIHB_FADE_WITH_DISTANCE = "_GIHB_FADE_WITH_DISTANCE";
    public static readonly string GIHB_USE_SEPARATORS = "_GIHB_USE_SEPARATORS";
    public static readonly string GIHB_CLAMP_TO_BLOCKS = "_GIHB_CLAMP_TO_BLOCKS";
    public static readonly string GIHB_PERSPECTIVE_CORRECTION = "_GIHB_PERSPECTIVE_CORRECTION";
    /// <summary>
    /// The field name and its string differ here: GIHB_USE_TRANSITION_TEXTURE holds
    /// "_GIHB_TRANSITION_TEXTURE", without USE.
    /// </summary>
    public static readonly string GIHB_USE_TRANSITION_TEXTURE = "_GIHB_TRANSITION_TEXTURE";
    public static readonly string GIHB_TRANSITION_SCALES = "_GIHB_TRANSITION_SCALES";
    public static readonly string GIHB_RENDER_TEXT = "_GIHB_RENDER_TEXT";

    /// <summary>
    /// The static constructor overwrites these zeros; a static readonly field may still be assigned
    /// inside the static constructor.
    /// </summary>
    public static readonly int GIHB_COMBINED_GRADIENT_TEXTURE_ID = 0;
    public static readonly int GIHB_HEALTHBAR_DATA_ID = 0;
    public static readonly int GIHB_INSTANCED_OFFSET_ID = 0;
    public static readonly int GIHB_PROFILE_DATA_ID = 0;
    public static readonly int GIHB_PROFILES_ID = 0;
    public static readonly int GIHB_TEXTURE_SAMPLES_ID = 0;
    public static readonly int GIHB_FOREGROUND_FLIPBOOK_SPEED_ID = 0;
    public static readonly int GIHB_BACKGROUND_FLIPBOOK_SPEED_ID = 0;
    public static readonly int GIHB_FOREGROUND_FLIPBOOK_TILES_ID = 0;
    public static readonly int GIHB_BACKGROUND_FLIPBOOK_TILES_ID = 0;
    public static readonly int GIHB_MIN_MAX_SCALE_DISTANCE_ID = 0;
    public static readonly int GIHB_MIN_MAX_ALPHA_DISTANCE_ID = 0;
    public static readonly int GIHB_DISTANCE_SCALE_TEXTURE_ID = 0;
    public static readonly int GIHB_DISTANCE_ALPHA_TEXTURE_ID = 0;
    public static readonly int GIHB_MIN_MAX_SEPARATOR_ALPHA_DISTANCE_ID = 0;
    public static readonly int GIHB_SEPARATOR_DISTANCE_ALPHA_TEXTURE_ID = 0;
    public static readonly int GIHB_TRANSITION_TIME_ALPHA_TEXTURE_ID = 0;
    public static readonly int GIHB_BITMAP_FONT_TEXTURE_ID = 0;
    public static readonly int GIHB_BITMAP_FONT_GRID_DIMENSION_ID = 0;

    /// <summary>
    /// Shader.PropertyToID returns the same integer for the same name throughout a run, so setting
    /// properties through these IDs avoids a string lookup on every call.
    /// </summary>
    static ShaderConstants()
    {
      // The order of assignments here does not matter, because each ID depends only on its own
      // name string, which the field initializers have already set.
      GIHB_COMBINED_GRADIENT_TEXTURE_ID = Shader.PropertyToID(GIHB_COMBINED_GRADIENT_TEXTURE);
      GIHB_INSTANCED_OFFSET_ID = Shader.PropertyToID(GIHB_INSTANCED_OFFSET);
      GIHB_HEALTHBAR_DATA_ID = Shader.PropertyToID(GIHB_HEALTHBAR_DATA);
      GIHB_PROFILE_DATA_ID = Shader.PropertyToID(GIHB_PROFILE_DATA);
      GIHB_PROFILES_ID = Shader.PropertyToID(GIHB_PROFILES);
      GIHB_TEXTURE_SAMPLES_ID = Shader.PropertyToID(GIHB_TEXTURE_SAMPLES);
      GIHB_BACKGROUND_FLIPBOOK_SPEED_ID = Shader.PropertyToID(GIHB_BACKGROUND_FLIPBOOK_SPEED);
      GIHB_FOREGROUND_FLIPBOOK_SPEED_ID = Shader.PropertyToID(GIHB_FOREGROUND_FLIPBOOK_SPEED);
      GIHB_BACKGROUND_FLIPBOOK_TILES_ID = Shader.PropertyToID(GIHB_BACKGROUND_FLIPBOOK_TILES);
      GIHB_FOREGROUND_FLIPBOOK_TILES_ID = Shader.PropertyToID(GIHB_FOREGROUND_FLIPBOOK_TILES);
      GIHB_MIN_MAX_SCALE_DISTANCE_ID = Shader.PropertyToID(GIHB_MIN_MAX_SCALE_DISTANCE);
      GIHB_MIN_MAX_ALPHA_DISTANCE_ID = Shader.PropertyToID(GIHB_MIN_MAX_ALPHA_DISTANCE);
      GIHB_DISTANCE_SCALE_TEXTURE_ID = Shader.PropertyToID(GIHB_DISTANCE_SCALE_TEXTURE);
      GIHB_DISTANCE_ALPHA_TEXTURE_ID = Shader.PropertyToID(GIHB_DISTANCE_ALPHA_TEXTURE);
      GIHB_MIN_MAX_SEPARATOR_ALPHA_DISTANCE_ID = Shader.PropertyToID(GIHB_MIN_MAX_SEPARATOR_ALPHA_DISTANCE);
      GIHB_SEPARATOR_DISTANCE_ALPHA_TEXTURE_ID = Shader.PropertyToID(GIHB_SEPARATOR_DISTANCE_ALPHA_TEXTURE);
      GIHB_TRANSITION_TIME_ALPHA_TEXTURE_ID = Shader.PropertyToID(GIHB_TRANSITION_TIME_ALPHA_TEXTURE);
      GIHB_BITMAP_FONT_TEXTURE_ID = Shader.PropertyToID(GIHB_BITMAP_FONT_TEXTURE);
      GIHB_BITMAP_FONT_GRID_DIMENSION_ID = Shader.PropertyToID(GIHB_BITMAP_FONT_GRID_DIMENSION);
    }
  }
}

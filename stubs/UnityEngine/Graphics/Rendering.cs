// Stand-in for UnityEngine's QualitySettings and the UnityEngine.Rendering(.Universal) settings types (Unity engine, not available here): values kept.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }

    public abstract class RenderPipelineAsset : ScriptableObject { }

    public static class GraphicsSettings
    {
        public static RenderPipelineAsset defaultRenderPipeline { get; set; }
        public static RenderPipelineAsset currentRenderPipeline { get { return QualitySettings.renderPipeline != null ? QualitySettings.renderPipeline : defaultRenderPipeline; } }
    }
}

namespace UnityEngine.Rendering.Universal
{
    /// <summary>A URP asset placeholder: only the shadow switch the settings use.</summary>
    public class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        public bool supportsMainLightShadows = true;
        public float shadowDistance = 50f;
    }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    /// <summary>Quality levels are the names in <see cref="names"/> (the game offers low and high; the host may replace them); the level is kept.</summary>
    public static class QualitySettings
    {
        static int s_Level = 1;
        public static string[] names = { "Low", "High" };
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static RenderPipelineAsset renderPipeline { get; set; }
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
        public static float shadowDistance { get; set; }
    }
}

// Stand-in for UnityEngine's SystemInfo (Unity engine, not available here): a device that supports what the project asks about.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static bool supportsInstancing => true;
        public static bool supportsComputeShaders => true;
        public static bool SupportsTextureFormat(TextureFormat format) => true;
    }
}

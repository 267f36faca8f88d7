// Stand-in for UnityEngine's texture enums (Unity engine, not available here): the values the project uses, with Unity's numbers.
namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4, R16 = 9, RHalf = 15 }
    public enum FilterMode { Point = 0, Bilinear = 1 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
}

// Stand-in for the UnityEngine.UIElements namespace (Unity engine, not available here): one file imports it and uses none of its types.
namespace UnityEngine.UIElements
{
    internal static class UIElementsNamespace { }
}

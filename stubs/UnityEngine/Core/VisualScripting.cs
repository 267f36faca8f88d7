// Stand-in for Unity.VisualScripting (Unity package, not available here): only the component-holder extension the game files call.
using UnityEngine;

namespace Unity.VisualScripting
{
    public static class ComponentHolderProtocol
    {
        public static T AddComponent<T>(this UnityEngine.Object uo) where T : Component
        {
            GameObject go = uo as GameObject ?? (uo as Component)?.gameObject;
            return go != null ? go.AddComponent<T>() : null;
        }
    }
}

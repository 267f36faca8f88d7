// Stand-in for UnityEngine.UI's layout, raycaster and canvas helpers (Unity engine, not available here): settings kept, no layout computed.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1;
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class CanvasScaler : UIBehaviour
    {
        public float scaleFactor = 1f;
        public float dynamicPixelsPerUnit = 1f;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    /// <summary>Appends the host's pointed UI object (EventSystem.PointedObject) when it lies under this raycaster's object.</summary>
    public class GraphicRaycaster : BaseRaycaster
    {
        public bool ignoreReversedGraphics = true;
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var go = EventSystem.PointedObject;
            if (go == null || !isActiveAndEnabled) return;
            for (var t = go.transform; t != null; t = t.parent)
                if (t == transform) { resultAppendList.Add(new RaycastResult { gameObject = go, screenPosition = eventData != null ? eventData.position : Vector2.zero }); return; }
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Empty in this stub, so no layout is ever computed; Unity's version recalculates the
        /// layout of layoutRoot and its children at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

}

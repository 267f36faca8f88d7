// Stand-in for UnityEngine.EventSystems' EventSystem and UIBehaviour (Unity engine, not available here): selection, and the host's UI pointer.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components; IsActive is "active and enabled".</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    /// <summary>
    /// The UI pointer is the host's: it points at a UI GameObject with <see cref="PointAt(GameObject)"/>
    /// (pointer exit/enter sent, IsPointerOverGameObject true while that object is alive, active and not behind a
    /// CanvasGroup that blocks no raycasts), clicks one with <see cref="Click(GameObject)"/> (pointer down/up/click up the hierarchy: Button.onClick,
    /// Toggle flips, Dropdown/TMP_Dropdown take the next option), and presses the selection with <see cref="Submit"/>.
    /// Raycasts (EventSystem.RaycastAll, GraphicRaycaster.Raycast) return the pointed object.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_current;
        public static EventSystem current { get { return s_current != null ? s_current : null; } set { s_current = value; } }

        static GameObject s_pointed;
        static PointerEventData s_pointer;

        GameObject m_selected;
        public GameObject currentSelectedGameObject { get { return m_selected != null ? m_selected : null; } }
        bool alreadySelecting;

        protected virtual void OnEnable() { s_current = this; }
        protected virtual void OnDisable() { if (s_current == this) s_current = null; }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting) return;
            alreadySelecting = true;
            if (selected != m_selected || (selected == null && !ReferenceEquals(m_selected, null)))
            {
                ExecuteEvents.Execute(m_selected, pointer, ExecuteEvents.deselectHandler);
                m_selected = selected;
                ExecuteEvents.Execute(m_selected, pointer, ExecuteEvents.selectHandler);
            }
            alreadySelecting = false;
        }

        public bool IsPointerOverGameObject() { return PointedObject != null; }
        public bool IsPointerOverGameObject(int pointerId) { return PointedObject != null; }

        /// <summary>Adds the host's pointed UI object (if alive and active) to the results.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var go = PointedObject;
            if (go != null) raycastResults.Add(new RaycastResult { gameObject = go, screenPosition = eventData != null ? eventData.position : Vector2.zero });
        }

        // ---- host-facing pointer ----

        /// <summary>The UI object the host's pointer is over, or null (destroyed, inactive or raycast-blocked objects count as none).</summary>
        public static GameObject PointedObject
        {
            get { return Hittable(s_pointed) ? s_pointed : null; }
        }

        /// <summary>Alive, active, and no enabled CanvasGroup above it has blocksRaycasts off (as a UI raycast sees it).</summary>
        public static bool Hittable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }

        static PointerEventData Pointer()
        {
            if (s_pointer == null || s_pointer.eventSystem != current) s_pointer = new PointerEventData(current);
            return s_pointer;
        }

        static List<GameObject> Chain(GameObject go)
        {
            var l = new List<GameObject>();
            if (go == null) return l;
            for (var t = go.transform; t != null; t = t.parent) l.Add(t.gameObject);
            return l;
        }

        /// <summary>Points the host's pointer at go (null: at no UI): exit to what it leaves, enter to what it reaches, up the hierarchies.</summary>
        public static void PointAt(GameObject go)
        {
            var ped = Pointer();
            var oldChain = Chain(s_pointed != null ? s_pointed : null);
            var newChain = Chain(go);
            s_pointed = go;
            ped.pointerEnter = go;
            foreach (var o in oldChain) if (!newChain.Contains(o)) ExecuteEvents.Execute(o, ped, ExecuteEvents.pointerExitHandler);
            foreach (var o in newChain) if (!oldChain.Contains(o)) ExecuteEvents.Execute(o, ped, ExecuteEvents.pointerEnterHandler);
        }

        /// <summary>Points at the active GameObject of that name (see GameObject.Find), or at nothing; returns it.</summary>
        public static GameObject PointAt(string name)
        {
            var go = string.IsNullOrEmpty(name) ? null : GameObject.Find(name);
            PointAt(go);
            return go;
        }

        /// <summary>Points at go and clicks it (left button by default): pointer down, up and click, each to the first handler up the hierarchy; selects it. Returns false, doing nothing else, if go is null, inactive or behind a CanvasGroup that blocks no raycasts.</summary>
        public static bool Click(GameObject go, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (s_pointed != go) PointAt(go);
            if (!Hittable(go)) return false;
            var ped = Pointer();
            ped.button = button;
            ped.position = Vector2.zero;
            var pressed = ExecuteEvents.ExecuteHierarchy(go, ped, ExecuteEvents.pointerDownHandler);
            var clickTarget = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            ped.pointerPress = pressed != null ? pressed : clickTarget;
            var sel = ExecuteEvents.GetEventHandler<ISelectHandler>(go);
            if (current != null && sel != null) current.SetSelectedGameObject(sel, ped);
            ExecuteEvents.Execute(ped.pointerPress, ped, ExecuteEvents.pointerUpHandler);
            if (clickTarget != null) ExecuteEvents.Execute(clickTarget, ped, ExecuteEvents.pointerClickHandler);
            ped.pointerPress = null;
            return true;
        }

        /// <summary>Submits (the gamepad/Enter "press") on the current selection, up its hierarchy: Button.onClick, Toggle flips, dropdowns step. False if nothing handles it.</summary>
        public static bool Submit()
        {
            var es = current;
            var sel = es != null ? es.currentSelectedGameObject : null;
            if (sel == null || !sel.activeInHierarchy) return false;
            return ExecuteEvents.ExecuteHierarchy(sel, new BaseEventData(es), ExecuteEvents.submitHandler) != null;
        }

        /// <summary>Clicks the active GameObject of that name; false if none.</summary>
        public static bool Click(string name) { return Click(GameObject.Find(name)); }
    }
}

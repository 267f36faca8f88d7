// Stand-in for UnityEngine.UI's Selectable, Button, Toggle and Slider (Unity engine, not available here): state and events; clicks arrive through EventSystem.Click.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
        public static ColorBlock defaultColorBlock
        {
            get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, selectedColor = Color.white, disabledColor = Color.white, colorMultiplier = 1f, fadeDuration = 0.1f }; }
        }
    }

    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;
        public Graphic targetGraphic;
        /// <summary>
        /// The colours are only stored here and never applied, whereas Unity tints targetGraphic as
        /// the control moves between its states.
        /// </summary>
        public ColorBlock colors = ColorBlock.defaultColorBlock;

        /// <summary>
        /// This stub only stores the flag; Unity also clears the EventSystem selection when the
        /// selected control turns non-interactable, and refreshes its transition.
        /// </summary>
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public Animator animator { get { return GetComponent<Animator>(); } }

        public bool isPointerInside { get; private set; }
        public bool isPointerDown { get; private set; }
        public bool hasSelection { get; private set; }

        /// <summary>Interactable and no CanvasGroup above it says otherwise.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }

        /// <summary>Active, enabled and interactable: a click counts.</summary>
        protected bool CanPress() { return IsActive() && IsInteractable(); }

        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }
        /// <summary>
        /// Any mouse button sets isPointerDown here; Unity's version reacts only to the left
        /// button, and it may select the control as well.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { isPointerDown = true; }
        public virtual void OnPointerUp(PointerEventData eventData) { isPointerDown = false; }
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        void Press() { if (CanPress()) m_OnClick.Invoke(); }
        /// <summary>
        /// A null eventData counts as a left click here, while Unity's version reads
        /// eventData.button directly.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData == null || eventData.button == PointerEventData.InputButton.Left) Press(); }
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (notify) onValueChanged.Invoke(m_IsOn);
        }

        void Press() { if (CanPress()) isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData == null || eventData.button == PointerEventData.InputButton.Left) Press(); }
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
        public virtual float value { get { return m_Value; } set { Set(value, true); } }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        protected virtual void Set(float input, bool sendCallback)
        {
            float lo = Mathf.Min(m_MinValue, m_MaxValue), hi = Mathf.Max(m_MinValue, m_MaxValue);
            float v = Mathf.Clamp(input, lo, hi);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }
}

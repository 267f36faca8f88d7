// Stand-in for UnityEngine.UI's Dropdown (Unity engine, not available here): options, value and onValueChanged; a click takes the next option.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        public Text captionText;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
        public int value { get { return m_Value; } set { Set(value, true); } }
        public void SetValueWithoutNotify(int input) { Set(input, false); }

        void Set(int input, bool notify)
        {
            if (m_Options.Count == 0) return; // as in Unity: no options, no change
            int v = Mathf.Clamp(input, 0, m_Options.Count - 1);
            if (v == m_Value) return;
            m_Value = v;
            RefreshShownValue();
            if (notify) onValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            var o = m_Options.Count > 0 && m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (captionText != null) captionText.text = o != null && o.text != null ? o.text : "";
        }

        public void AddOptions(List<OptionData> opts) { m_Options.AddRange(opts); RefreshShownValue(); }
        public void AddOptions(List<string> opts) { foreach (var s in opts) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> opts) { foreach (var s in opts) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void Show() { }
        public void Hide() { }

        void Next() { if (CanPress() && m_Options.Count > 0) value = (m_Value + 1) % m_Options.Count; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData == null || eventData.button == PointerEventData.InputButton.Left) Next(); }
        public virtual void OnSubmit(BaseEventData eventData) { Next(); }
    }
}

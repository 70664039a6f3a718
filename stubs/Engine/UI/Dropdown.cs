// Stand-in for Unity UI: a dropdown. value is -1 (nothing chosen) or an option index; a change
// shows the option in captionText and invokes onValueChanged.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }

        public class OptionData
        {
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }

            public string text { get; }
            public Sprite image { get; }
        }

        private Text m_CaptionText;
        private int m_Value;

        // The caption label: in a scene, the child "Label" as in the engine's default dropdown.
        public Text captionText
        {
            get
            {
                if (m_CaptionText == null) m_CaptionText = transform.Find("Label")?.GetComponent<Text>();
                return m_CaptionText;
            }
        }

        public DropdownEvent onValueChanged { get; } = new DropdownEvent();
        public List<OptionData> options { get; } = new List<OptionData>();

        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Mathf.Clamp(value, -1, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        // With nothing chosen the caption keeps what it shows (the placeholder text).
        public void RefreshShownValue()
        {
            if (captionText != null && m_Value >= 0 && m_Value < options.Count) captionText.text = options[m_Value].text;
        }
    }
}

// Stand-in for Unity UI: a text input. Setting text invokes onValueChanged when it changes; the
// end of an edit invokes onEndEdit (the host's `type` does both).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        private string m_Text = "";

        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();

        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        // Focus would open the on-screen keyboard; typing comes from the host here.
        public void ActivateInputField()
        {
        }
    }
}

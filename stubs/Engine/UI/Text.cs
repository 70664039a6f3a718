// Stand-in for Unity UI: a text label. Its preferred size is a plain estimate from the font size
// (half the size per character, one size per line).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_Text = "";

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }

        public int fontSize { get; set; } = 14;

        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_Text.Split('\n')) longest = Mathf.Max(longest, line.Length);
                return longest * fontSize * 0.5f;
            }
        }

        public float preferredHeight => m_Text.Length == 0 ? 0f : m_Text.Split('\n').Length * fontSize;
    }
}

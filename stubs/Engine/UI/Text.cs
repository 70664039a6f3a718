// Stand-in for Unity UI: a text label. Its preferred size comes from the engine's TextGenerator
// estimate (wrapped to the rect's width for the height).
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

        private const int FontSize = 14;

        public float preferredWidth => new TextGenerator().GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero));

        public float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                return new TextGenerator().GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(width, 0f)));
            }
        }

        /// <summary>
        /// Fixed settings in this stub; Unity builds them from the component's own font, size,
        /// alignment and overflow fields.
        /// </summary>
        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings {
                fontSize = FontSize,
                lineSpacing = 1f,
                scaleFactor = 1f,
                generationExtents = extents,
                horizontalOverflow = HorizontalWrapMode.Wrap,
                verticalOverflow = VerticalWrapMode.Truncate,
                richText = true
            };
        }
    }
}

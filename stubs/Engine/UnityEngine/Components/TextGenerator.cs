// Stand-in for the Unity engine: TextGenerator, a plain size estimate (half the font size per character,
// lines wrapped to the extents' width) matching the Text stand-in's preferred sizes.
namespace UnityEngine
{
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public float lineSpacing;
        public float scaleFactor;
        public Vector2 generationExtents;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public bool richText;
    }

    public class TextGenerator
    {
        static float Scale(TextGenerationSettings s) => s.scaleFactor > 0f ? s.scaleFactor : 1f;

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            int longest = 0;
            // Rich-text tags count as characters here; Unity leaves them out when richText is set.
            foreach (string line in (str ?? "").Split('\n')) longest = Mathf.Max(longest, line.Length);
            return longest * settings.fontSize * 0.5f * Scale(settings);
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            if (string.IsNullOrEmpty(str)) return 0f;
            float charWidth = Mathf.Max(1f, settings.fontSize * 0.5f);
            int perLine = settings.horizontalOverflow == HorizontalWrapMode.Wrap && settings.generationExtents.x > 0f
                ? Mathf.Max(1, (int)(settings.generationExtents.x / charWidth)) : int.MaxValue;
            int lines = 0;
            foreach (string line in str.Split('\n')) lines += Mathf.Max(1, Mathf.CeilToInt((float)line.Length / perLine));
            float spacing = settings.lineSpacing > 0f ? settings.lineSpacing : 1f;
            return lines * settings.fontSize * spacing * Scale(settings);
        }
    }
}

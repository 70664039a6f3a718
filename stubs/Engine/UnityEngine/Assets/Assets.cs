// Stand-in for the Unity engine: art assets (Texture, Texture2D, Sprite, AudioClip) as blank placeholders.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// This gives true for any non-empty bytes; Unity decodes PNG or JPG data and resizes.
        /// </summary>
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
    }

    public sealed class Sprite : Object
    {
        internal static Sprite Blank(string name) => new Sprite { name = name };
    }

    public sealed class AudioClip : Object
    {
        public float length { get; } = 1f;

        internal static AudioClip Blank(string name) => new AudioClip { name = name };
    }
}

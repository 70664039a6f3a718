// Stand-in for the Unity engine: art assets (Texture, Texture2D, Sprite, AudioClip) as blank placeholders.
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color32[Math.Max(0, width * height)];
        }

        public TextureFormat format { get; private set; }

        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable) => data != null && data.Length > 0;
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }


        internal static Sprite Blank(string name) => new Sprite { texture = new Texture2D(4, 4) { name = name }, rect = new Rect(0f, 0f, 4f, 4f), name = name };
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; } = 1f;


        internal static AudioClip Blank(string name) => new AudioClip { name = name };
    }
}

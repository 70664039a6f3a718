// Stand-in for the Unity engine: Handheld and WebCamTexture, which only log (no vibration motor or camera here).
using System;

namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate() => Console.Error.WriteLine("[device] vibrate");
    }

    public sealed class WebCamTexture : Texture
    {
        public WebCamTexture() { width = 640; height = 480; }
        public bool isPlaying { get; private set; }
        public int videoRotationAngle => 0;
        public bool videoVerticallyMirrored => false;
        public void Play() { isPlaying = true; Console.Error.WriteLine("[device] camera on"); }
        public void Pause() { isPlaying = false; }
    }
}

// Stand-in for the device's touch screen, mouse and keys: what Input reports this frame (set by the host).
using System.Collections.Generic;
using UnityEngine;

namespace EngineHost
{
    public static class InputState
    {
        public static List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition;
        public static readonly HashSet<int> mouseHeld = new HashSet<int>();
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();

        internal static void Clear()
        {
            touches.Clear();
            mousePosition = Vector3.zero;
            mouseHeld.Clear();
            keysHeld.Clear();
        }
    }
}

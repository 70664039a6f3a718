// Stand-in for the Unity engine: UnityWebRequest (real HTTP to this machine's game server stand-in).
using System;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        internal static void WaitForAll(TimeSpan limit) { }
        internal static void Publish() { }
        internal static void Forget() { }
        public void Dispose() { }
    }
}

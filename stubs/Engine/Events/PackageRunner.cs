// Stand-in plumbing for the engine packages: one hidden object (created on first use, kept across
// scenes) that plays the tweens, runs the packages' next-frame answers and reports unhandled
// promise rejections at the end of each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    internal sealed class PackageRunner : MonoBehaviour
    {
        private static PackageRunner instance;
        private static readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();

        internal static void Ensure()
        {
            if (instance != null) return;
            var go = new GameObject("[Packages]");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<PackageRunner>();
        }

        // Runs the action in the next frame's Update.
        internal static void NextFrame(Action action)
        {
            Ensure();
            later.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        private void Update()
        {
            var due = later.FindAll(entry => entry.Key < Time.frameCount);
            later.RemoveAll(entry => entry.Key < Time.frameCount);
            foreach (var entry in due)
            {
                try
                {
                    entry.Value();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            DG.Tweening.DOTween.Tick();
        }

        private void LateUpdate()
        {
            RSG.PromiseCore.FlushUnhandled();
        }

        // The engine's reset destroys every object, this one too: the packages start afresh.
        private void OnDestroy()
        {
            if (instance == this) ResetAll();
        }

        // Clears the packages' static state, as a new start of the player would.
        internal static void ResetAll()
        {
            instance = null;
            later.Clear();
            DG.Tweening.DOTween.Clear();
            RSG.PromiseCore.ClearUnhandled();
            RSG.Promise.ClearUnhandledHandlers();
            OneSignal.Reset();
            EngineHost.Store.approvePurchases = false;
        }
    }
}

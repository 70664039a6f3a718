// Stand-in for the engine player: runs frames for the host and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EngineHost
{
    public static class Player
    {
        public const float FrameTime = 1f / 30f;

        // Tests set this: each frame first waits (bounded) for the web requests started so far.
        public static bool waitForNetwork;

        // The file Application.genuine checks (null: the loaded assembly named "Game").
        public static string genuineAssemblyPath;

        public static void Frame()
        {
            if (waitForNetwork) UnityEngine.Networking.UnityWebRequest.WaitForAll(TimeSpan.FromSeconds(15));
            UnityEngine.Networking.UnityWebRequest.Publish();
            EngineLoop.Frame();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        public static void RunSeconds(float seconds) => RunFrames(Mathf.CeilToInt(seconds / FrameTime - 0.001f));

        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            for (float t = 0f; t < maxSeconds; t += FrameTime)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        public static void SetFocus(bool focused)
        {
            foreach (MonoBehaviour mb in EngineLoop.behaviours.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled) Messages.Send(mb, "OnApplicationFocus", focused);
        }

        public static IEnumerable<GameObject> RootObjects() => EngineLoop.LiveRoots().ToArray();

        public static void Reset()
        {
            EngineLoop.Reset();
            UnityEngine.Events.PackageRunner.ResetAll();
            Resources.Clear();
            SceneFiller.Clear();
            SceneManager.Init();
            Time.Reset();
            InputState.Clear();
            Device.Reset();
            Input.Reset();
            PlayerPrefs.Forget();
            genuineAssemblyPath = null;
            UnityEngine.Networking.UnityWebRequest.Forget();
        }
    }
}

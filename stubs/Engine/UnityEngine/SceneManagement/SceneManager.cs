// Stand-in for the Unity engine: SceneManager (build settings = EngineHost.SceneTable; loads build a scene over a frame).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Additive exists in this stub, so every load adds the scene; Unity also has Single = 0,
    /// which unloads the other scenes first.
    /// </summary>
    public enum LoadSceneMode { Additive = 1 }

    public static class SceneManager
    {
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData activeData, dontDestroyScene, templateData;

        static SceneManager() => Init();

        internal static void Init()
        {
            loaded.Clear();
            activeData = Untitled();
            dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
            templateData = new SceneData { name = "Prefabs", isLoaded = true };
        }

        // The empty scene the player starts with (and falls back to when the last scene is unloaded).
        static SceneData Untitled()
        {
            var s = new SceneData { name = "Untitled", isLoaded = true };
            loaded.Add(s);
            return s;
        }

        public static int sceneCountInBuildSettings => EngineHost.SceneTable.scenes.Count;
        /// <summary>
        /// Matches the exact name only; Unity also accepts the scene's path as shown in Build
        /// Settings.
        /// </summary>
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name));

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var entry = EngineHost.SceneTable.scenes.FirstOrDefault(s => s.Key == sceneName);
            if (entry.Key == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            EngineLoop.NextFrame(() =>
            {
                Build(entry.Key, entry.Value);
                op.isDone = true;
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            SceneData scene = loaded.FirstOrDefault(s => s.name == sceneName);
            if (scene == null) throw new ArgumentException("Scene to unload is invalid");
            var op = new AsyncOperation();
            EngineLoop.NextFrame(() =>
            {
                Unload(scene);
                op.isDone = true;
            });
            return op;
        }

        static void Unload(SceneData s)
        {
            foreach (Transform root in s.roots.ToArray()) EngineLoop.DestroyNow(root.gameObject);
            s.isLoaded = false;
            loaded.Remove(s);
            // Unity refuses to unload the last loaded scene; this stub unloads it and starts a new
            // empty Untitled scene.
            if (activeData == s) activeData = loaded.FirstOrDefault() ?? Untitled();
        }

        // Builds a scene: the builder's objects (scene objects), their unassigned references filled, then awake.
        internal static SceneData Build(string name, Action<EngineHost.SceneBuilder> build)
        {
            var data = new SceneData { name = name };
            loaded.Add(data);
            if (activeData != null && activeData.name == "Untitled" && activeData.roots.Count == 0) { loaded.Remove(activeData); activeData = null; }
            EngineLoop.BuildIn(data, () =>
            {
                build(new EngineHost.SceneBuilder());
                foreach (GameObject go in EngineLoop.objects.ToArray())
                    if (go.sceneData == data && !go.destroyed)
                        foreach (Component c in go.components.ToArray())
                            if (c is MonoBehaviour mb) SceneFiller.Fill(mb);
            });
            data.isLoaded = true;
            if (activeData == null) activeData = data;
            foreach (Transform root in data.roots.ToArray()) EngineLoop.WakeTree(root.gameObject);
            return data;
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < EngineHost.SceneTable.scenes.Count ? "Scenes/" + EngineHost.SceneTable.scenes[buildIndex].Key + ".unity" : "";
    }
}

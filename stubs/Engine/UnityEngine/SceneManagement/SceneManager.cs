// Stand-in for the Unity engine: SceneManager (build settings = EngineHost.SceneTable; loads build a scene over a frame).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData activeData, dontDestroyScene, templateData;
        static readonly List<Action> pending = new List<Action>();

        static SceneManager() => Init();

        internal static void Init()
        {
            loaded.Clear();
            pending.Clear();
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

        public static int sceneCount => loaded.Count;
        public static int sceneCountInBuildSettings => EngineHost.SceneTable.scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name || s.path == name));
        public static Scene GetSceneByBuildIndex(int index) => new Scene(loaded.FirstOrDefault(s => s.buildIndex == index));

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(EngineHost.SceneTable.IndexOf(sceneName), mode, sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(sceneBuildIndex, mode, "#" + sceneBuildIndex);

        static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode, string asked)
        {
            if (index < 0 || index >= EngineHost.SceneTable.scenes.Count)
            {
                Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            var entry = EngineHost.SceneTable.scenes[index];
            pending.Add(() =>
            {
                if (mode == LoadSceneMode.Single)
                    foreach (SceneData s in loaded.ToArray()) Unload(s);
                SceneData data = Build(entry.Key, index, entry.Value);
                if (mode == LoadSceneMode.Single || activeData == null) activeData = data;
                op.Complete();
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.data == null || !scene.data.isLoaded) throw new ArgumentException("Scene to unload is invalid");
            var op = new AsyncOperation();
            pending.Add(() =>
            {
                Unload(scene.data);
                op.Complete();
            });
            return op;
        }

        static void Unload(SceneData s)
        {
            foreach (Transform root in s.roots.ToArray()) EngineLoop.DestroyNow(root.gameObject);
            s.isLoaded = false;
            loaded.Remove(s);
            if (activeData == s) activeData = loaded.FirstOrDefault() ?? Untitled();
        }

        // Loads and unloads asked for during a frame take effect at the start of the next one.
        internal static void RunPending()
        {
            var now = pending.ToArray();
            pending.Clear();
            foreach (Action a in now) a();
        }

        // Builds a scene: the builder's objects (scene objects), their unassigned references filled, then awake.
        internal static SceneData Build(string name, int buildIndex, Action<EngineHost.SceneBuilder> build)
        {
            var data = new SceneData { name = name, buildIndex = buildIndex };
            loaded.Add(data);
            if (activeData != null && activeData.name == "Untitled" && activeData.roots.Count == 0) { loaded.Remove(activeData); activeData = null; }
            SceneData previous = EngineLoop.targetScene;
            EngineLoop.targetScene = data;
            EngineLoop.building++;
            try
            {
                build(new EngineHost.SceneBuilder());
                foreach (GameObject go in EngineLoop.objects.ToArray())
                    if (go.sceneData == data && !go.destroyed)
                        foreach (Component c in go.components.ToArray())
                            if (c is MonoBehaviour mb) SceneFiller.Fill(mb);
            }
            finally
            {
                EngineLoop.building--;
                EngineLoop.targetScene = previous;
            }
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

// Stand-in for the engine's build settings and scene files: the host's scene table and the prefabs it describes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EngineHost
{
    public static class SceneTable
    {
        internal static readonly List<KeyValuePair<string, Action<SceneBuilder>>> scenes = new List<KeyValuePair<string, Action<SceneBuilder>>>();
        internal static readonly Dictionary<(Type, string), Type[]> prefabs = new Dictionary<(Type, string), Type[]>();
        internal static readonly Dictionary<(Type, string), Action<GameObject>> setups = new Dictionary<(Type, string), Action<GameObject>>();

        public static void Add(string sceneName, Action<SceneBuilder> build) => scenes.Add(new KeyValuePair<string, Action<SceneBuilder>>(sceneName, build));

        public static Scene Open(string sceneName, Action<SceneBuilder> build) => new Scene(SceneManager.Build(sceneName, build));

        public static void Prefab(Type owner, string field, params Type[] components) => prefabs[(owner, field)] = components;

        // A prefab whose template the scene table sets up further (its transform, as the prefab file had it).
        public static void Prefab(Type owner, string field, Action<GameObject> setup, params Type[] components)
        {
            prefabs[(owner, field)] = components;
            setups[(owner, field)] = setup;
        }

        public static void Clear()
        {
            scenes.Clear();
            prefabs.Clear();
            setups.Clear();
        }
    }
}

/*
 * Loads scenes by name through SceneManager, additively, and unloads them, each as a coroutine on
 * this singleton wrapped in a promise. Loading goes one scene at a time and skips those already
 * loaded. Unloading goes over every build scene and unloads only the loaded ones. Each promise
 * resolves after its last operation has finished.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using RSG;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.Common.Loaders
{
    /// <summary>
    /// Loads build scenes additively (skipping those already loaded) and unloads them. Every chain
    /// raises the static events; onLoad carries the scene name.
    /// </summary>
    public class SceneLoader : Singleton<SceneLoader>
    {
        public static event EventHandler<ProgressArgs> onStart;
        public static event EventHandler<ProgressArgs> onLoad;
        public static event EventHandler<ProgressArgs> onProgress;
        public static event EventHandler<ProgressArgs> onFinish;

        public IPromise LoadAllBuildScenes()
        {
            return LoadBuildScenes(BuildSceneNames());
        }

        public IPromise LoadBuildScenes(params string[] sceneNames)
        {
            // Scenes load in the order given, so a caller that needs one scene before another
            // lists it first.
            return new Promise((resolve, reject) => StartCoroutine(LoadScenes(sceneNames, resolve)));
        }

        public IPromise UnloadAllScenes()
        {
            return new Promise((resolve, reject) => StartCoroutine(UnloadScenes(BuildSceneNames(), resolve)));
        }

        private static string[] BuildSceneNames()
        {
            // Names come from the build-settings paths with folder and extension stripped, so a
            // path ending in Map.unity gives "Map".
            var names = new string[SceneManager.sceneCountInBuildSettings];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(i));
            }
            return names;
        }

        private IEnumerator LoadScenes(string[] sceneNames, Action resolve)
        {
            ProgressArgs.Raise(onStart, this, null, 0f);

            for (int i = 0; i < sceneNames.Length; i++)
            {
                // GetSceneByName finds only loaded scenes; for any other name isLoaded is false,
                // and the name goes to LoadSceneAsync.
                if (!SceneManager.GetSceneByName(sceneNames[i]).isLoaded)
                {
                    ProgressArgs.Raise(onLoad, this, sceneNames[i], (float)i / sceneNames.Length);
                    // Yielding the AsyncOperation waits until the scene has loaded before the next
                    // one starts.
                    yield return SceneManager.LoadSceneAsync(sceneNames[i], LoadSceneMode.Additive);
                }
                ProgressArgs.Raise(onProgress, this, sceneNames[i], (float)(i + 1) / sceneNames.Length);
            }

            ProgressArgs.Raise(onFinish, this, null, 1f);
            resolve();
        }

        private IEnumerator UnloadScenes(string[] sceneNames, Action resolve)
        {
            foreach (string sceneName in sceneNames)
            {
                if (SceneManager.GetSceneByName(sceneName).isLoaded)
                {
                    // Scenes are unloaded one after another, each awaited before the next.
                    yield return SceneManager.UnloadSceneAsync(sceneName);
                }
            }
            resolve();
        }
    }
}

/*
 * Downloads asset bundles by name with UnityWebRequestAssetBundle and keeps each one in a
 * name-keyed dictionary, which GetBundle and AssetManager read. Each Load method wraps one
 * coroutine, run on this singleton, in a promise. The coroutine goes through the names in order,
 * one download at a time, and raises the progress events as it goes. A failed bundle does not stop
 * the chain: the rest still load, and the promise rejects at the end naming every failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using RSG;
using CYVANO.API.Types;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.Common.Loaders
{
    /// <summary>
    /// Downloads the asset bundles from the assets host and keeps them for AssetManager. A bundle
    /// already loaded is not downloaded again. Every chain raises the static events.
    /// </summary>
    public class AssetBundleLoader : Singleton<AssetBundleLoader>
    {
        public static event EventHandler<ProgressArgs> onStart;
        public static event EventHandler<ProgressArgs> onLoad;
        public static event EventHandler<ProgressArgs> onError;
        public static event EventHandler<ProgressArgs> onProgress;
        public static event EventHandler<ProgressArgs> onFinish;

        /// <summary>
        /// Only successful downloads are stored, so a name that failed is tried again on the next
        /// call; nothing here ever removes an entry.
        /// </summary>
        private readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

        public IPromise LoadAllBundles()
        {
            return LoadMultipleBundlesByName(new string[] { Bundles.AUDIO, Bundles.ASSETS2D, Bundles.ASSETS3D });
        }

        public IPromise LoadBundleByName(string bundleName)
        {
            return LoadMultipleBundlesByName(new string[] { bundleName });
        }

        public IPromise LoadMultipleBundlesByName(string[] bundleNames)
        {
            // The RSG promise runs its resolver at once, so the download starts on this call, not
            // on a later Then.
            return new Promise((resolve, reject) => StartCoroutine(LoadBundles(bundleNames, resolve, reject)));
        }

        /// <summary>
        /// The loaded bundle of that name, or null.
        /// </summary>
        public AssetBundle GetBundle(string bundleName)
        {
            AssetBundle bundle;
            return bundles.TryGetValue(bundleName, out bundle) ? bundle : null;
        }

        private static string BundleUrl(string bundleName)
        {
            return ExternalUrls.ASSETS + "/bundles/" + bundleName;
        }

        private IEnumerator LoadBundles(string[] bundleNames, Action resolve, Action<Exception> reject)
        {
            var failed = new List<string>();
            // onLoad and onError report i/n and onProgress (i+1)/n, skipped names included; with
            // three names, the second reports 1/3 when it starts and 2/3 when it is done.
            ProgressArgs.Raise(onStart, this, null, 0f);

            for (int i = 0; i < bundleNames.Length; i++)
            {
                string url = BundleUrl(bundleNames[i]);

                // A name repeated in one call is downloaded only once if its first download
                // succeeded.
                if (!bundles.ContainsKey(bundleNames[i]))
                {
                    ProgressArgs.Raise(onLoad, this, url, (float)i / bundleNames.Length);

                    using (var request = UnityWebRequestAssetBundle.GetAssetBundle(url))
                    {
                        yield return request.SendWebRequest();

                        // An error text or a null bundle both count as a failure; GetContent is
                        // only called when there is no error.
                        AssetBundle bundle = string.IsNullOrEmpty(request.error) ? DownloadHandlerAssetBundle.GetContent(request) : null;
                        if (bundle != null)
                        {
                            bundles[bundleNames[i]] = bundle;
                        }
                        else
                        {
                            failed.Add(bundleNames[i]);
                            ProgressArgs.Raise(onError, this, url, (float)i / bundleNames.Length);
                        }
                    }
                }

                ProgressArgs.Raise(onProgress, this, url, (float)(i + 1) / bundleNames.Length);
            }

            ProgressArgs.Raise(onFinish, this, null, 1f);

            // This runs after onFinish, so listeners see 1f even when the chain fails; an empty
            // array raises only onStart and onFinish and then resolves.
            if (failed.Count > 0) reject(new Exception("Asset bundles failed to load: " + string.Join(", ", failed)));
            else resolve();
        }
    }
}

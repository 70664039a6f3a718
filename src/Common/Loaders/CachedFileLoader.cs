/*
 * Downloads named files from the assets host's files folder and writes them under
 * Application.persistentDataPath. FileNameToUri maps a name to its local path, and LoadFileResult
 * uses that path to check the file is there. CacheAllFiles wraps one coroutine in a promise; it
 * goes through the names in order, one request at a time, skips files already on disk and raises
 * the progress events. A failure does not stop the rest; the promise rejects at the end naming
 * every failed file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using RSG;
using CYVANO.API.Types;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.Common.Loaders
{
    /// <summary>
    /// Keeps remote files (the videos) in Application.persistentDataPath. A file already cached is
    /// not downloaded again. Every chain raises the static events; onComplete once per file.
    /// </summary>
    public class CachedFileLoader : Singleton<CachedFileLoader>
    {
        public static event EventHandler<ProgressArgs> onStart;
        public static event EventHandler<ProgressArgs> onLoad;
        public static event EventHandler<ProgressArgs> onError;
        public static event EventHandler<ProgressArgs> onProgress;
        public static event EventHandler<ProgressArgs> onComplete;
        public static event EventHandler<ProgressArgs> onFinish;

        /// <summary>
        /// The files the game plays from the cache.
        /// </summary>
        private static readonly string[] fileNames = { "rr_intro_small.mp4", "03_aura_reapers_small.mp4" };

        /// <summary>
        /// Caches the named files; null caches all of fileNames.
        /// </summary>
        public IPromise CacheAllFiles(string[] names)
        {
            // A null array falls back to the static list; an empty array raises only onStart and
            // onFinish and then resolves.
            return new Promise((resolve, reject) => StartCoroutine(CacheFiles(names ?? fileNames, resolve, reject)));
        }

        public static Uri FileNameToUri(string fileName)
        {
            return new Uri(Path.Combine(Application.persistentDataPath, fileName));
        }

        public IPromise<CachedFileResult> LoadFileResult(Uri uri)
        {
            // Nothing is downloaded here: the disk is checked at once and the promise returned is
            // already settled.
            var fileInfo = new FileInfo(uri.LocalPath);
            if (!fileInfo.Exists)
            {
                return Promise<CachedFileResult>.Rejected(new FileNotFoundException("File not cached: " + fileInfo.FullName));
            }
            return Promise<CachedFileResult>.Resolved(new CachedFileResult(fileInfo));
        }

        private IEnumerator CacheFiles(string[] names, Action resolve, Action<Exception> reject)
        {
            var failed = new List<string>();
            // CreateDirectory does nothing when the folder exists; it makes sure WriteAllBytes has
            // a folder to write into.
            Directory.CreateDirectory(Application.persistentDataPath);
            ProgressArgs.Raise(onStart, this, null, 0f);

            for (int i = 0; i < names.Length; i++)
            {
                // The path comes from FileNameToUri, so the cache and LoadFileResult look in the
                // same place.
                string path = FileNameToUri(names[i]).LocalPath;

                if (!File.Exists(path))
                {
                    ProgressArgs.Raise(onLoad, this, path, (float)i / names.Length);

                    using (var request = UnityWebRequest.Get(ExternalUrls.ASSETS + "/files/" + names[i]))
                    {
                        yield return request.SendWebRequest();

                        // Only status 200 is written, and other 2xx codes count as failures;
                        // nothing is written on failure, so the next call tries again.
                        if (string.IsNullOrEmpty(request.error) && request.responseCode == 200)
                        {
                            // The whole body is held in memory and written in one go.
                            File.WriteAllBytes(path, request.downloadHandler.data);
                        }
                        else
                        {
                            failed.Add(names[i]);
                            ProgressArgs.Raise(onError, this, path, (float)i / names.Length);
                        }
                    }
                }

                // onComplete fires for files that were already cached too, but not for failed
                // ones; with two names, the first cached and the second failing, it fires once at
                // 1/2, onError fires at 1/2, and onProgress fires at 1/2 and then 1.
                if (File.Exists(path)) ProgressArgs.Raise(onComplete, this, path, (float)(i + 1) / names.Length);
                ProgressArgs.Raise(onProgress, this, path, (float)(i + 1) / names.Length);
            }

            ProgressArgs.Raise(onFinish, this, null, 1f);

            if (failed.Count > 0) reject(new Exception("Files failed to cache: " + string.Join(", ", failed)));
            else resolve();
        }
    }
}

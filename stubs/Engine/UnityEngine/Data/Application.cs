// Stand-in for the Unity engine: Application (a player on a phone; genuine = the game assembly matches its build hash).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        /// <summary>
        /// Always Android here, whatever machine runs the code, where Unity reports the platform
        /// the player runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = 30;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data")
                    : path;
            }
        }

        /// <summary>
        /// Only writes the URL to standard error; nothing is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => Console.Error.WriteLine("[device] open url " + url);

        public static bool genuineCheckAvailable => true;

        // SHA-256 of the game assembly compared with the hex in "<name>.sha256" beside it.
        public static bool genuine
        {
            get
            {
                string file = EngineHost.Player.genuineAssemblyPath
                    ?? AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game")?.Location;
                if (string.IsNullOrEmpty(file) || !File.Exists(file)) return false;
                string hashFile = Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file) + ".sha256");
                if (!File.Exists(hashFile)) return false;
                string expected = File.ReadAllText(hashFile).Trim();
                using (var sha = SHA256.Create())
                using (var stream = File.OpenRead(file))
                    return string.Equals(Convert.ToHexString(sha.ComputeHash(stream)), expected, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}

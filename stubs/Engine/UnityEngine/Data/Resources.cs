// Stand-in for the Unity engine: Resources.Load (ScriptableObjects from Resources/NAME.json, blank art placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static void Clear() => loaded.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (loaded.TryGetValue(key, out Object cached) && cached != null) return cached;
            Object result = Art(path, type) ?? ReadAsset(path, type);
            if (result != null) loaded[key] = result;
            return result;
        }

        /// <summary>
        /// A Sprite, Texture or AudioClip request always gets a blank placeholder named after the
        /// path, even when no such asset exists, where Unity's Resources.Load returns null.
        /// </summary>
        internal static Object Art(string name, Type type)
        {
            string shortName = Path.GetFileName(name);
            if (type == typeof(Sprite)) return Sprite.Blank(shortName);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(4, 4) { name = shortName };
            if (type == typeof(AudioClip)) return AudioClip.Blank(shortName);
            return null;
        }

        static Object ReadAsset(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            string json = File.ReadAllText(file);
            string typeName = (string)JObject.Parse(json)["$type"];
            Type assetType = typeName == null ? type : AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(Types).FirstOrDefault(t => t.FullName == typeName || t.Name == typeName);
            if (assetType == null || !typeof(ScriptableObject).IsAssignableFrom(assetType) || !type.IsAssignableFrom(assetType)) return null;
            var asset = (ScriptableObject)Serialization.New(assetType);
            asset.name = Path.GetFileName(path);
            JsonUtility.FromJsonOverwrite(json, asset);
            asset.Created();
            return asset;
        }

        static Type[] Types(System.Reflection.Assembly a)
        {
            try { return a.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }
    }
}

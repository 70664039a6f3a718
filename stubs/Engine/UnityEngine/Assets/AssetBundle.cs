// Stand-in for the Unity engine: AssetBundle. The bundle file is downloaded for real; the art in it is absent, so every
// asset asked for by name is a blank placeholder of that name (a prefab is an inactive template object).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        internal AssetBundle(string name) { this.name = name; }

        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name, Type type)
        {
            string key = type.Name + ":" + name;
            if (assets.TryGetValue(key, out Object asset) && asset != null) return asset;
            asset = Resources.Art(name, type);
            if (asset == null && type == typeof(GameObject)) asset = EngineLoop.NewTemplate(name);
            if (asset != null) assets[key] = asset;
            return asset;
        }

        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object => new[] { LoadAsset<T>(name) };
    }
}

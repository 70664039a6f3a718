using UnityEngine;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Loaders;

namespace CYVANO.Common.Managers
{
    /// <summary>
    /// Reads assets out of the bundles AssetBundleLoader has loaded; null (an empty sheet) when
    /// the bundle is not loaded or holds no such asset.
    /// </summary>
    public class AssetManager : Singleton<AssetManager>
    {
        public Sprite GetSprite(string bundleName, string name)
        {
            return Load<Sprite>(bundleName, name);
        }

        /// <summary>
        /// The sprites sliced from the sheet named prefix.
        /// </summary>
        public Sprite[] GetSpriteSheet(string bundleName, string prefix)
        {
            AssetBundle bundle = AssetBundleLoader.instance.GetBundle(bundleName);
            return bundle != null ? bundle.LoadAssetWithSubAssets<Sprite>(prefix) : new Sprite[0];
        }

        public GameObject GetPrefab(string bundleName, string name)
        {
            return Load<GameObject>(bundleName, name);
        }

        public AudioClip GetAudioClip(string bundleName, string name)
        {
            return Load<AudioClip>(bundleName, name);
        }

        private T Load<T>(string bundleName, string name) where T : Object
        {
            AssetBundle bundle = AssetBundleLoader.instance.GetBundle(bundleName);
            return bundle != null ? bundle.LoadAsset<T>(name) : null;
        }
    }
}

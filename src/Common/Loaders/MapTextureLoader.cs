using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using CYVANO.API.Types;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Utilities;

namespace CYVANO.Common.Loaders
{
    /// <summary>
    /// Map tile images from the assets host at GeoTools' zoom, one texture per tile, kept until
    /// the tile is farther than keepDistance tiles from the origin.
    /// </summary>
    public class MapTextureLoader : Singleton<MapTextureLoader>
    {
        public int keepDistance = 3;

        private readonly Dictionary<(int x, int y), Texture2D> textures = new Dictionary<(int x, int y), Texture2D>();

        /// <summary>
        /// The tile's texture at once; a new one is filled when its image arrives.
        /// </summary>
        public Texture2D Load(Vector3 tile)
        {
            var key = ((int)tile.x, (int)tile.y);
            Texture2D texture;

            if (!textures.TryGetValue(key, out texture))
            {
                texture = new Texture2D(256, 256);
                textures[key] = texture;
                StartCoroutine(Fill(key, texture));
            }
            return texture;
        }

        public void Cleanup(Vector3 originTile)
        {
            foreach (var key in textures.Keys.ToList())
            {
                if (Mathf.Abs(key.x - (int)originTile.x) > keepDistance || Mathf.Abs(key.y - (int)originTile.y) > keepDistance)
                {
                    Destroy(textures[key]);
                    textures.Remove(key);
                }
            }
        }

        private IEnumerator Fill((int x, int y) tile, Texture2D texture)
        {
            string url = string.Format("{0}/tiles/{1}/{2}/{3}.png", ExternalUrls.ASSETS, GeoTools.zoom, tile.x, tile.y);

            using (var request = UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();

                if (string.IsNullOrEmpty(request.error) && request.responseCode == 200)
                {
                    texture.LoadImage(request.downloadHandler.data);
                }
                else
                {
                    Debug.LogWarning("Map tile failed to load: " + url + " " + request.error);
                    if (textures.ContainsKey(tile) && textures[tile] == texture) textures.Remove(tile);
                }
            }
        }
    }
}

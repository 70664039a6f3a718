/*
 * Places one map tile, holds its own copy of the material for the tile texture, and binds the
 * markers that belong to it. Binding a new list parks the previous markers, inactive, under the
 * shared MapItemCache transform. New entries get a prefab instance linked back to their cache
 * entry. Each bound marker is positioned, enabled and told to Add.
 */
using System.Collections.Generic;
using CYVANO.Common.Services;
using UnityEngine;

namespace CYVANO.MapSystem
{
    public class MapTile : MonoBehaviour
    {
        public GameObject mapItemPrefab;
        public Material material;
        public Vector3 tileCoordinates;
        Texture2D texture;
        List<MapItemCache> mapItemCaches;
        public Transform mapItemCache;
        public Vector2 coordinates = new Vector2();

        void Awake()
        {
            // Copies the material so that SetTexture changes only this tile.
            material = new Material(GetComponent<Renderer>().material);
            GetComponent<Renderer>().material = material;
        }

        void Start()
        {
            if (mapItemCache == null)
            {
                mapItemCache = transform.parent.transform.Find("MapItemCache");
            }
        }

        public void SetCoordinates(int x, int y)
        {
            coordinates.Set(x, y);
            // Tile y grows toward negative z. For example, x = 2, y = 3 and scale 10 place the
            // tile at (20, 0, -30).
            transform.position = (new Vector3(x, 0, -y) * transform.localScale.x);
        }

        public Vector2 GetCoordinates()
        {
            return coordinates;
        }

        public void SetTexture(Texture2D texture)
        {
            this.texture = texture;
            material.mainTexture = this.texture;
        }

        public void BindMapItems(List<MapItemCache> mapItemCaches)
        {
            // Previous markers are moved to the shared cache transform and deactivated, which runs
            // MapItem.OnDisable. A marker present in both lists is parked and then re-bound below.
            if (this.mapItemCaches != null)
            {
                this.mapItemCaches.ForEach((MapItemCache mapItemCacheEntry) =>
                {
                    if (mapItemCacheEntry.instance != null)
                    {
                        GameObject mapItemObject = mapItemCacheEntry.instance;
                        mapItemObject.transform.parent = this.mapItemCache.transform;
                        mapItemObject.SetActive(false);
                    }
                });
            }

            this.mapItemCaches = mapItemCaches;
            this.mapItemCaches.ForEach((MapItemCache mapItemCacheEntry) =>
            {
                if (mapItemCacheEntry.instance == null)
                {
                    // Instances are created once per cache entry and reused on later binds. The
                    // remove delegate lets the cache entry start MapItem.Remove.
                    mapItemCacheEntry.instance = Instantiate(mapItemPrefab);
                    mapItemCacheEntry.instance.name = mapItemCacheEntry.id;
                    MapItem mapItem = mapItemCacheEntry.instance.GetComponent<MapItem>();
                    if (mapItem == null)
                    {
                        mapItem = mapItemCacheEntry.instance.AddComponent<MapItem>();
                    }

                    mapItem.mapItemCache = mapItemCacheEntry;
                    mapItemCacheEntry.remove = mapItem.Remove;
                }

                var mapItemObject = mapItemCacheEntry.instance;

                mapItemObject.transform.parent = gameObject.transform;
                // The marker sits at the entry offset, slightly toward negative z from the tile.
                mapItemObject.transform.localPosition = new Vector3(mapItemCacheEntry.offset.x, mapItemCacheEntry.offset.y, -0.025f);
                mapItemObject.SetActive(true);
                // Add runs after SetActive(true), so the activation delay starts from this bind.
                mapItemObject.GetComponent<MapItem>().Add();
            });
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;
using RSG;
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.DataStores;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;

namespace CYVANO.Common.Services
{
    /// <summary>
    /// Keeps the badges and beacons of the cells around the device. A renewal asks the server for
    /// the grid of cells around the origin tile; items still present keep their cache (and the
    /// object showing them), new ones are added, and vanished ones are removed from the map.
    /// Each cell keeps one list, so a tile bound to it sees the renewed items.
    /// </summary>
    public class MapItemService : Singleton<MapItemService>
    {
        public List<CellCache> cellCaches = new List<CellCache>();

        public List<MapItemCache> GetMapItemsForCell(Vector3 tile)
        {
            return GetCellCache(tile).mapItemCaches;
        }

        public void RenewBadges(Vector2 originTile, Action<List<CellCache>> done)
        {
            Renew(originTile, BadgeService.GetBadges, typeof(MapItemBadge), cell => cell.badges.ConvertAll(badge => new MapItemCache(badge.id, GetOffset(badge.relX, badge.relY), badge)), done);
        }

        public void RenewBeacons(Vector2 originTile, Action<List<CellCache>> done)
        {
            Renew(originTile, BeaconService.GetBeacons, typeof(MapItemBeacon), cell => cell.beacons.ConvertAll(beacon => new MapItemCache(beacon.id, GetOffset(beacon.relX, beacon.relY), beacon)), done);
        }

        /// <summary>
        /// Every cell of the grid is renewed; a cell missing from the answer has no items of that
        /// type left.
        /// </summary>
        private void Renew(Vector2 originTile, Func<Vector2, Vector2, IPromise<MapItemCellCollection>> request, Type mapItemType, Func<MapItemCell, List<MapItemCache>> read, Action<List<CellCache>> done)
        {
            float start, end;
            GetGrid(out start, out end);

            request(originTile + new Vector2(start, start), originTile + new Vector2(end, end)).Done(collection => {
                for (float y = start; y <= end; y++)
                {
                    for (float x = start; x <= end; x++)
                    {
                        Vector2 tile = originTile + new Vector2(x, y);
                        MapItemCell cell = collection.cells.Find(entry => entry.x == tile.x && entry.y == tile.y);

                        RenewCell(tile, mapItemType, cell != null ? read(cell) : new List<MapItemCache>());
                    }
                }
                done(cellCaches);
            });
        }

        private void RenewCell(Vector2 tile, Type mapItemType, List<MapItemCache> received)
        {
            List<MapItemCache> mapItemCaches = GetCellCache(tile).mapItemCaches;

            mapItemCaches.FindAll(cached => cached.mapItemType == mapItemType && !received.Exists(item => item.id == cached.id)).ForEach(gone => {
                mapItemCaches.Remove(gone);
                if (gone.remove != null)
                {
                    gone.remove();
                }
            });

            received.FindAll(item => !mapItemCaches.Exists(cached => cached.id == item.id)).ForEach(mapItemCaches.Add);
        }

        private CellCache GetCellCache(Vector2 tile)
        {
            CellCache cellCache = cellCaches.Find(entry => entry.cell == tile);

            if (cellCache == null)
            {
                cellCache = new CellCache(tile);
                cellCaches.Add(cellCache);
            }

            return cellCache;
        }

        /// <summary>
        /// relX and relY place the item in its cell from the north-west corner (0..1, y south);
        /// the offset is from the tile's centre, y north.
        /// </summary>
        private Vector2 GetOffset(float relX, float relY)
        {
            return new Vector2(relX - 0.5f, 0.5f - relY);
        }

        // The same grid as the map's tiles: mapGridSize 5 gives -2..2, 4 gives -2..1.
        private void GetGrid(out float start, out float end)
        {
            int size = (Singleton<ConfigManager>.instance.getConfig("MasterConfig", true) as MasterConfig).mapGridSize;

            start = Mathf.Ceil(-size / 2f);
            end = Mathf.Ceil(size / 2f) - 1;
        }
    }
}

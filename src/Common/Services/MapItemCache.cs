using System;
using UnityEngine;

namespace CYVANO.Common.Services
{
    /// <summary>
    /// One badge or beacon of a cell. offset is its place on the cell's tile in tile units from
    /// the tile's centre (x east, y north, each -0.5..0.5); instance and remove are set by the
    /// tile that shows it.
    /// </summary>
    public class MapItemCache
    {
        public string id;
        public Vector2 offset;
        public object mapItem;
        public Type mapItemType;
        public GameObject instance;
        public Action remove;

        public MapItemCache(string id, Vector2 offset, object mapItem)
        {
            this.id = id;
            this.offset = offset;
            this.mapItem = mapItem;
            mapItemType = mapItem.GetType();
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace CYVANO.Common.Services
{
    /// <summary>
    /// The map items of one cell, by its absolute tile coordinates.
    /// </summary>
    public class CellCache
    {
        public Vector2 cell;
        public List<MapItemCache> mapItemCaches = new List<MapItemCache>();

        public CellCache(Vector2 cell)
        {
            this.cell = cell;
        }
    }
}

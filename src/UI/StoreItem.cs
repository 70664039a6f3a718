using UnityEngine;
using CYVANO.API.Model;
using CYVANO.Common.Data;
using CYVANO.Common.Managers;

namespace CYVANO.UI
{
    /// <summary>
    /// A buy offer for an item: its name, description, icon and price in bucks.
    /// </summary>
    public class StoreItem
    {
        public Item item;
        public string name;
        public string description;
        public Sprite icon;
        public decimal price;

        public StoreItem(Item item)
        {
            this.item = item;
            name = item.name;
            description = item.description;
            icon = AssetManager.instance.GetSprite(Bundles.ASSETS2D, item.GetSpriteName());
            price = item.buyEffects.currency;
        }
    }
}

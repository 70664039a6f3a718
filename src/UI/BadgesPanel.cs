/*
 * Builds the collection's badge list. Each SetData destroys the previous category rows; then, for
 * each name in badgeCategories in order, it filters the given items and creates a category row
 * with its sprite and item count. It fills that row's grid with one item row per badge, each given
 * the category's colour.
 */
using System.Collections.Generic;
using CYVANO.API.Model;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.Managers;
using UnityEngine;

namespace CYVANO.UI
{
    /// <summary>
    /// The badges of the collection grouped by category: a CollectionCategoryRenderer per
    /// category, holding a CollectionItemRenderer per badge in its grid.
    /// </summary>
    public class BadgesPanel : BaseComponent
    {
        /// <summary>
        /// The order here is the order of the rows; an item whose category is not listed gets no
        /// row.
        /// </summary>
        public string[] badgeCategories = new string[] { "reactive", "transition", "precious" };

        [Header("ItemRenderers")]
        public GameObject categoryRenderer;
        public GameObject itemRenderer;

        private List<CollectionCategoryRenderer> categoryRenderers = new List<CollectionCategoryRenderer>();

        /// <summary>
        /// Rebuilds every category from the given items.
        /// </summary>
        public void SetData(List<InventoryItem> inventoryItems)
        {
            // Destroy only takes effect at the end of the frame, so the list is cleared at once to
            // keep a later call from handling these rows again.
            categoryRenderers.ForEach(renderer => Destroy(renderer.gameObject));
            categoryRenderers.Clear();

            foreach (string category in badgeCategories)
            {
                // A category with no items still gets its row, with totalItems 0.
                List<InventoryItem> items = inventoryItems.FindAll(inventoryItem => inventoryItem.item.category == category);
                InventoryCategory inventoryCategory = new InventoryCategory(category);

                inventoryCategory.sprite = AssetManager.instance.GetSprite(Bundles.ASSETS2D, inventoryCategory.GetSpriteName());
                inventoryCategory.totalItems = items.Count;

                CollectionCategoryRenderer categoryRendererComponent = Instantiate(categoryRenderer, transform, false).GetComponent<CollectionCategoryRenderer>();
                categoryRendererComponent.SetData(inventoryCategory);
                categoryRenderers.Add(categoryRendererComponent);

                // Item rows go under the category row's grid, not under this panel.
                items.ForEach(inventoryItem => Instantiate(itemRenderer, categoryRendererComponent.grid, false).GetComponent<CollectionItemRenderer>().SetData(inventoryItem, inventoryCategory.color));
            }
        }
    }
}

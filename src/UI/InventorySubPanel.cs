/*
 * Renders one category of inventory items as instantiated renderer prefabs and runs the buy and
 * use flows behind each renderer's buttons. SetData stores the list and renders it if the object
 * is active, OnEnable renders it again on activation, and UpdateInventory matches existing
 * renderers by item id. Buying checks credits, asks for confirmation in a modal, calls
 * ItemsService, then raises onPurchaseSuccess. Using asks for confirmation, then either calls
 * ItemsService itself or, when onUse has subscribers, hands the item to them.
 */
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Data;
using CYVANO.Common.Managers;
using CYVANO.Common.Navigation;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    public class InventorySubPanel : BaseComponent
    {
        public delegate void UseEvent(object sender, Item item);

        /// <summary>
        /// Raised with the bought store item after a purchase succeeds.
        /// </summary>
        public DataEvent<StoreItem> onPurchaseSuccess;

        public DataEvent<Item> onConsumeSuccess;

        /// <summary>
        /// Whether this has subscribers changes UseItemConfirm: with subscribers, the item is
        /// passed to them instead of being applied through ItemsService.
        /// </summary>
        public event UseEvent onUse;

        [Header("ItemRenderers")]
        public GameObject itemRenderer;

        /// <summary>
        /// Renderers currently under this transform, reused across updates by matching item id.
        /// </summary>
        private List<InventoryItemRenderer> cachedItemRenderers = new List<InventoryItemRenderer>();

        public List<InventoryItem> inventoryItems = new List<InventoryItem>();

        public void SetData(List<InventoryItem> inventoryItems)
        {
            this.inventoryItems = inventoryItems;
            // activeSelf checks only this object; while it is inactive, the stored list waits for
            // OnEnable to render it.
            if (base.gameObject.activeSelf)
            {
                this.UpdateInventory(inventoryItems);
            }
        }

        /// <summary>
        /// Renders the last data on every activation; until SetData is called the list is empty.
        /// </summary>
        private void OnEnable()
        {
            this.UpdateInventory(this.inventoryItems);
        }

        protected void UpdateInventory(List<InventoryItem> items)
        {
            // Works on a copy so matched renderers can be removed from it while the cache stays
            // intact. For example, with renderers for A and B and items A and C, A is updated, C
            // gets a new renderer and B is destroyed.
            List<InventoryItemRenderer> unmatchedRenderers = new List<InventoryItemRenderer>(this.cachedItemRenderers.ToArray());
            foreach (InventoryItem current in items)
            {
                // Items with a null or empty id get no renderer.
                if (string.IsNullOrEmpty(current.item.id)) continue;
                // Only the unmatched copy is searched, so two items with the same id take two
                // renderers rather than both updating one.
                InventoryItemRenderer inventoryItemRenderer = this.FindItemRendererByData(current, unmatchedRenderers);

                if (inventoryItemRenderer != null)
                {
                    inventoryItemRenderer.SetData(current);
                    unmatchedRenderers.Remove(inventoryItemRenderer);
                }
                else
                {
                    // New renderers are added as last children, so they come after existing ones
                    // whatever their place in the list.
                    inventoryItemRenderer = this.CreateInventoryItemRenderer(current, base.transform);
                    this.cachedItemRenderers.Add(inventoryItemRenderer);
                }
            }
            foreach (var current in unmatchedRenderers)
            {
                // Destroyed renderers leave cachedItemRenderers, so later lookups can't match them.
                this.cachedItemRenderers.Remove(current);
                Destroy(current.gameObject);
            }
        }

        protected InventoryItemRenderer FindItemRendererByData(InventoryItem data, List<InventoryItemRenderer> renderers = null)
        {
            if (renderers == null)
            {
                renderers = this.cachedItemRenderers;
            }
            // Each renderer's data is taken as an InventoryItem, and ids are compared ordinally.
            return renderers.Find((InventoryItemRenderer match) => (match.data as InventoryItem).item.id.Equals(data.item.id, StringComparison.Ordinal));
        }

        protected InventoryItemRenderer CreateInventoryItemRenderer(InventoryItem inventoryItem, Transform parent)
        {
            // Passing false keeps the prefab's local layout values instead of keeping its world
            // position under the new parent.
            GameObject go = Instantiate(this.itemRenderer, parent, false);
            InventoryItemRenderer renderer = go.GetComponent<InventoryItemRenderer>();
            renderer.purchaseClicked += this.InventoryItemPurchaseClickedHandler;
            renderer.consumeClicked += this.InventoryItemConsumeClickedHandler;
            renderer.SetData(inventoryItem);
            return renderer;
        }

        public void BuyStoreItem(StoreItem item)
        {
            ItemsService.BuyItem(item.item).Catch(delegate (Exception e)
            {
                PageManager.instance.CreateAlert("Unable to buy this item: buy more bucks first", AlertType.ERROR, 3f, null);
            })
            .Then(delegate(ResultEffect result)
            {
                PageManager.instance.CreateAlert("The item has been bought and added to your inventory!", AlertType.SUCCESS, 3f, null);

                // Raised after the success alert.
                this.DispatchDataEvent(this.onPurchaseSuccess, item);
            });
        }

        private void InventoryItemPurchaseClickedHandler(object sender, StoreItem storeItem)
        {
            this.BuyItemConfirm(storeItem);
        }

        private void InventoryItemConsumeClickedHandler(object sender, InventoryItem inventoryItem)
        {
            this.UseItemConfirm(inventoryItem);
        }

        private void BuyItemConfirm(StoreItem storeItem)
        {
            // Stats are fetched on every click before deciding. A price equal to the balance
            // counts as affordable: a price of 100 with 100 credits leads to the purchase
            // confirmation.
            UsersService.GetUserStats(true).Then(delegate (UserStats stats)
            {
                if (storeItem.price > stats.credits)
                {
                    ConfirmData data = new ConfirmData
                    {
                        title = "Insufficient funds",
                        message = string.Concat(new object[]
                        {
                            "You have insufficient funds to purchase '",
                            storeItem.name,
                            "' for ",
                            storeItem.price,
                            " Bucks, do you want to go to the store to obtain more Bucks?"
                        }),
                        cancelButtonLabel = "NO",
                        okButtonLabel = "YES"
                    };
                    ModalPage modalPage = PageManager.instance.CreateModal("ConfirmModal", data, new ModalOptions
                    {
                        showBackdrop = true
                    });
                    modalPage.OnDidDismiss(delegate (object confirmResult) {
                        // Only a non-null true result counts as YES.
                        if (confirmResult != null && (bool)confirmResult)
                        {
                            // Accepting this prompt only opens StorePanel with 1; nothing is
                            // bought.
                            PageManager.instance.Push<int>("StorePanel", 1, null);
                        }
                    });
                    modalPage.Present();
                }
                else
                {
                    ConfirmData data = new ConfirmData
                    {
                        title = "Purchase item?",
                        message = string.Concat(new object[]
                        {
                            "Are you sure you want to purchase '",
                            storeItem.name,
                            "' for ",
                            storeItem.price,
                            " Bucks?"
                        }),
                        cancelButtonLabel = "NO",
                        okButtonLabel = "YES"
                    };
                    ModalPage modalPage = PageManager.instance.CreateModal("ConfirmModal", data, new ModalOptions
                    {
                        showBackdrop = true
                    });
                    modalPage.OnDidDismiss(delegate (object confirmResult)
                    {
                        if (confirmResult != null && (bool)confirmResult)
                        {
                            this.BuyStoreItem(storeItem);
                        }
                    });
                    modalPage.Present();
                }
            });
        }

        private void UseItemConfirm(InventoryItem inventoryItem)
        {
            Item item = inventoryItem.item;
            ConfirmData data = new ConfirmData
            {
                title = "Use item?",
                message = "Are you sure you want to apply '" + item.name + "'?",
                cancelButtonLabel = "NO",
                okButtonLabel = "YES"
            };
            ModalPage modalPage = PageManager.instance.CreateModal("ConfirmModal", data, new ModalOptions
            {
                showBackdrop = true
            });
            modalPage.OnDidDismiss(delegate (object confirmResult) {
                if (confirmResult != null && (bool)confirmResult)
                {
                    // With no subscribers, the item is applied here through ItemsService, and
                    // stats are updated before onConsumeSuccess is raised.
                    if (this.onUse == null)
                    {
                        ItemsService.UseItem(item).Catch(delegate(Exception e) {
                            AudioManager.instance.PlayOneShot(Sounds.ITEM_CANNOT_USE);
                        })
                        .Then(delegate(ResultEffect result)
                        {
                            AudioManager.instance.PlayOneShot(Sounds.ITEM_CONSUME_BATTERYPACK);
                            PageManager.instance.CreateAlert("'" + item.name + "' has been applied!", AlertType.SUCCESS, 3f, null);

                            UsersService.instance.UpdateStats();
                            this.DispatchDataEvent(this.onConsumeSuccess, item);
                        });
                    }
                    else
                    {
                        // With subscribers, no service call happens here: onConsumeSuccess fires
                        // first, then onUse hands the item to the subscriber to apply.
                        this.DispatchDataEvent(this.onConsumeSuccess, item);
                        this.onUse(this, item);
                    }
                }
            });
            modalPage.Present();
        }
    }
}

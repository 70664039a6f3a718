/*
 * Shows the player's energy and lure items in two tabs with a credit balance, and lets the
 * sub-panels buy or use items. Each enter refetches the inventory, merges it into
 * cachedInventoryItems, sends items to the energy or lures sub-panel by category, and reloads the
 * wallet. Purchase and consume events from either sub-panel trigger the same refresh and an
 * achievement check. When the page is entered as a modal, use events go to the caller's callback
 * instead, so the caller applies the item and can ask this page to refresh.
 */
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Data;
using CYVANO.Common.Managers;
using CYVANO.Common.Navigation;
using RSG;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CYVANO.Common.Services;

namespace CYVANO.UI
{
    public class InventoryPanel : CanvasPage
    {
        [Header("References")]
        public PanelHeader panelHeader;

        public Transform panelContent;

        public PanelFooter panelFooter;

        public Transform scrollView;

        public ScrollRect scrollRect;

        public InventorySubPanel energyPanel;

        public InventorySubPanel luresPanel;

        public Text currencyText;

        public CanvasPageOptions options;

        [Header("Data")]
        public List<InventoryItem> cachedInventoryItems = new List<InventoryItem>();

        public override void OnViewPreLoad()
        {
            this.panelHeader = base.transform.Find("PanelHeaderTabs").GetComponent<PanelHeader>();
            this.panelContent = base.transform.Find("PanelContent");
            this.panelFooter = base.transform.Find("PanelFooter").GetComponent<PanelFooter>();
            this.scrollView = this.panelContent.Find("Scroll View");
            this.scrollRect = this.scrollView.GetComponent<ScrollRect>();
            Transform viewport = this.scrollView.Find("Viewport");
            this.energyPanel = viewport.Find("Energy").GetComponentInChildren<InventorySubPanel>(true);
            this.luresPanel = viewport.Find("Lures").GetComponentInChildren<InventorySubPanel>(true);
            // Only the wallet text keeps a reference set in the inspector; the other references
            // are always looked up by path.
            this.currencyText = this.currencyText != null ? this.currencyText : base.transform.Find("Wallet/CurrencyText").GetComponent<Text>();
        }

        public override void OnViewDidLoad()
        {
            this.panelHeader.AddTabs(new string[]
            {
                "Energy",
                "Lures"
            });
            this.panelHeader.AddTabsChangedHandler(this.TabsChangedHandler);
            this.panelHeader.SetActiveTab(0);
            this.panelHeader.SetTitle("Item inventory");
            this.panelFooter.AddMainButtonHandler(this.CloseButtonClickedHandler);
            // Both sub-panels share the same handlers, so a purchase or consume on either tab
            // refreshes the whole inventory.
            this.energyPanel.onPurchaseSuccess += this.PurchaseSuccessHandler;
            this.energyPanel.onConsumeSuccess += this.ConsumeSuccessHandler;
            this.luresPanel.onPurchaseSuccess += this.PurchaseSuccessHandler;
            this.luresPanel.onConsumeSuccess += this.ConsumeSuccessHandler;
            // Fills the balance once at load; OnViewWillEnter fetches it again on every entry.
            UpdateWallet();
        }

        public override void OnViewWillEnter()
        {
            UpdateInventory();
            UpdateWallet(null);
        }

        public override void OnViewDidEnter(object options)
        {
            // Anything that isn't CanvasPageOptions, including null, falls back to default
            // options, so UseHandler always has an options object.
            this.options = ((options is CanvasPageOptions) ? (options as CanvasPageOptions) : new CanvasPageOptions());
            if (this.options.asModal)
            {
                // Removed first, so entering as modal again doesn't subscribe twice.
                this.energyPanel.onUse -= this.UseHandler;
                this.luresPanel.onUse -= this.UseHandler;
                this.energyPanel.onUse += this.UseHandler;
                this.luresPanel.onUse += this.UseHandler;
                return;
            }
            // Entering as a normal page removes the forwarding, and with no onUse subscribers the
            // sub-panels apply items through ItemsService themselves.
            this.energyPanel.onUse -= this.UseHandler;
            this.luresPanel.onUse -= this.UseHandler;
        }

        protected void UpdateInventory()
        {
            this.GetInventoryItems().Then(delegate (List<InventoryItem> inventoryItems)
            {
                List<InventoryItem> energyItems = new List<InventoryItem>();
                List<InventoryItem> lureItems = new List<InventoryItem>();
                foreach (var current  in inventoryItems)
                {
                    // Only the exact categories "energy" and "lure" are shown; an item with any
                    // other category goes into neither list.
                    if (current.item.category == "energy")
                    {
                        energyItems.Add(current);
                    }
                    else
                    {
                        if (current.item.category == "lure")
                        {
                            lureItems.Add(current);
                        }
                    }
                }
                this.energyPanel.SetData(energyItems);
                this.luresPanel.SetData(lureItems);
            });
        }
        public override void OnViewDidLeave(object data, NavOptions navOptions)
        {
            // Only a back navigation resets to the first tab; a forward push keeps the current tab
            // for the return.
            if (navOptions.direction == NavDirection.BACK)
            {
                this.panelHeader.SetActiveTab(0);
            }
        }

        protected InventoryItem FindInventoryItemById(InventoryItem data)
        {
            return this.cachedInventoryItems.Find((InventoryItem match) => match.item.id.Equals(data.item.id, StringComparison.Ordinal));
        }
        
        protected void SetCurrency(UserStats stats)
        {
            // "N0" adds group separators and no decimals; for example, 12500 shows as "12,500" in
            // an English culture.
            this.currencyText.text = stats.credits.ToString("N0");
        }

        
        private IPromise<List<InventoryItem>> GetInventoryItems()
        {
            // A known id only gets its count overwritten. A new id has its sprite loaded from
            // ASSETS2D and is appended. Entries missing from the response stay as they were.
            // Errors raise a three-second alert.
            return ItemsService.GetInventory().Then<List<InventoryItem>>(delegate (InventoryCollection response)
            {
                foreach (var current in response.items)
                {
                    InventoryItem inventoryItem = this.FindInventoryItemById(current);

                    if (inventoryItem != null)
                    {
                        inventoryItem.count = current.count;
                    }
                    else
                    {
                        current.sprite = AssetManager.instance.GetSprite(Bundles.ASSETS2D, current.item.GetSpriteName());
                        this.cachedInventoryItems.Add(current);
                    }
                }
                return this.cachedInventoryItems;
            }).Catch(delegate (Exception e)
            {
                this.pageManager.CreateAlert("Error: " + e.Message, AlertType.ERROR, 3f, null);
            });
        }
        
        /// <summary>
        /// A stats object passed in is shown directly. With null, stats are fetched with
        /// GetUserStats(false) and shown when they arrive.
        /// </summary>
        protected void UpdateWallet(UserStats userStats = null)
        {
            if (userStats != null)
            {
                this.SetCurrency(userStats);
                return;
            }
            UsersService.GetUserStats(false).Then(delegate (UserStats stats) {
                  this.SetCurrency(stats);
              });
        }
        
        private void UseHandler(object sender, object data)
        {
            if (this.options.callback != null)
            {
                // Passes UpdateInventory so the caller can refresh this page after acting on the
                // "use" request; with no callback the event is dropped.
                this.options.callback.Invoke(this, "use", data, this.UpdateInventory);
            }
        }

        private void PurchaseSuccessHandler(object sender, object data)
        {
            this.UpdateInventory();
            // A purchase changes credits, so the wallet is refetched here; the consume handler
            // leaves it alone.
            this.UpdateWallet();
            UserAchievementsService.instance.CheckForAchievements();
        }

        private void ConsumeSuccessHandler(object sender, object data)
        {
            this.UpdateInventory();
            UserAchievementsService.instance.CheckForAchievements();
        }

        private void TabsChangedHandler(object sender, int newIndex, int oldIndex)
        {
            // Indices other than 0 and 1 hide both sub-panels without changing the scroll content.
            this.energyPanel.gameObject.SetActive(newIndex == 0);
            this.luresPanel.gameObject.SetActive(newIndex == 1);
            if (newIndex == 0)
            {
                this.scrollRect.content = this.energyPanel.GetComponent<RectTransform>();
            }
            if (newIndex == 1)
            {
                this.scrollRect.content = this.luresPanel.GetComponent<RectTransform>();
            }
        }

        private void CloseButtonClickedHandler()
        {
            AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
            PageManager.instance.Pop(null);
        }
    }
}

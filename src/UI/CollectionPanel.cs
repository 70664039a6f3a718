/*
 * Shows the player's badge collection in two tabs by splitting inventory items into exclusive and
 * common badges. OnViewPreLoad finds child references by hierarchy path, and OnViewDidLoad builds
 * the tabs and the footer handler. Each OnViewWillEnter fetches the inventory, merges it into
 * cachedInventoryItems and gives each group to its sub-panel. The tab handler switches which
 * sub-panel is visible and makes it the ScrollRect's content, and the footer button pops the page.
 */
using DG.Tweening;
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.Navigation;
using RSG;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    public class CollectionPanel : CanvasPage
    {
        [Header("References")]
        public PanelHeader panelHeader;

        public Transform panelContent;

        public PanelFooter panelFooter;

        public Transform scrollView;

        public ScrollRect scrollRect;

        public BadgesPanel badgesPanel;

        public ExclusivesPanel exclusivesPanel;

        [Header("Data")]
        public List<InventoryItem> cachedInventoryItems = new List<InventoryItem>();

        public override void OnViewPreLoad()
        {
            // These are fixed child names. If a child is renamed, Find returns null and the
            // GetComponent call after it throws.
            this.panelHeader = base.transform.Find("PanelHeaderTabs").GetComponent<PanelHeader>();
            this.panelContent = base.transform.Find("PanelContent");
            this.panelFooter = base.transform.Find("PanelFooter").GetComponent<PanelFooter>();
            this.scrollView = this.panelContent.Find("Scroll View");
            this.scrollRect = this.scrollView.GetComponent<ScrollRect>();
            Transform viewport = this.scrollView.Find("Viewport");
            // Passing true lets GetComponentInChildren find each sub-panel even while its object
            // is inactive, as the hidden tab's panel is.
            this.badgesPanel = viewport.Find("Badges").GetComponentInChildren<BadgesPanel>(true);
            this.exclusivesPanel = viewport.Find("Exclusives").GetComponentInChildren<ExclusivesPanel>(true);
        }

        public override void OnViewDidLoad()
        {
            // Tab order matters: index 0 is common badges and index 1 is exclusives, matching
            // TabsChangedHandler.
            this.panelHeader.AddTabs(new string[]
            {
                "Common Badges",
                "Exclusive Badges"
            });
            this.panelHeader.AddTabsChangedHandler(this.TabsChangedHandler);
            this.panelHeader.SetActiveTab(0);
            this.panelHeader.SetTitle("Badge collection");
            this.panelFooter.AddMainButtonHandler(this.CloseButtonClickedHandler);
        }
        public override void OnViewWillEnter()
        {
            // Any category other than exactly "exclusive" counts as common. For example,
            // categories "exclusive", "event" and "" give one exclusive item and two common ones.
            this.GetInventoryItems().Then(delegate (List<InventoryItem> inventoryItems)
            {
                List<InventoryItem> commonItems = new List<InventoryItem>();
                List<InventoryItem> exclusiveItems = new List<InventoryItem>();
                foreach (var current in inventoryItems)
                {
                    if (current.item.category == "exclusive")
                    {
                        exclusiveItems.Add(current);
                    }
                    else
                    {
                        commonItems.Add(current);
                    }
                }
                this.badgesPanel.SetData(commonItems);
                this.exclusivesPanel.SetData(exclusiveItems);
            });
        }
        public override void OnViewDidLeave(object data, NavOptions navOptions)
        {
            // Only backing out resets the tab, so returning from a page pushed on top keeps the
            // tab the user left on.
            if (navOptions.direction == NavDirection.BACK)
            {
                this.panelHeader.SetActiveTab(0);
            }
        }
        
        protected InventoryItem FindInventoryItemById(InventoryItem data)
        {
            // Matches by item id with an ordinal, case-sensitive comparison, so "A1" and "a1" are
            // different items.
            return this.cachedInventoryItems.Find((InventoryItem match) => match.item.id.Equals(data.item.id, StringComparison.Ordinal));
        }


        private IPromise<List<InventoryItem>> GetInventoryItems()
        {
            // Merges the response into the cache. A known id only gets its count overwritten and
            // keeps its sprite. A new id has its sprite loaded from the ASSETS2D bundle and is
            // appended. Cached entries missing from a response stay as they were. Errors show a
            // three-second alert.
            return ItemsService.GetInventory().Then<List<InventoryItem>>(delegate (InventoryCollection response)
            {
                foreach (InventoryItem current in response.items)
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
        private void TabsChangedHandler(object sender, int newIndex, int oldIndex)
        {
            // An index other than 0 or 1 hides both sub-panels and leaves the scroll content
            // unchanged.
            this.badgesPanel.gameObject.SetActive(newIndex == 0);
            this.exclusivesPanel.gameObject.SetActive(newIndex == 1);
            if (newIndex == 0)
            {
                this.scrollRect.content = this.badgesPanel.GetComponent<RectTransform>();
            }
            if (newIndex == 1)
            {
                this.scrollRect.content = this.exclusivesPanel.GetComponent<RectTransform>();
            }
        }

        private void CloseButtonClickedHandler()
        {
            AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
            PageManager.instance.Pop(null);
        }
    }
}

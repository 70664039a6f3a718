/*
 * Builds the main menu's rows under the scroll content. Seven fixed rows are made once when the
 * view loads, and each pushes a page by its name. One row per campaign follows them, rebuilt each
 * time the view is entered. OnViewPreLoad must run before the other two hooks, since it finds the
 * header, footer and content they use. campaignItems holds only the campaign rows, so a refresh
 * destroys those and leaves the fixed rows in place.
 */
using System.Collections.Generic;
using UnityEngine;

using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.API.Types;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.UI {
  /// <summary>
  /// Main menu: one entry per page that only the menu opens, then one entry per campaign.
  /// </summary>
  public class MenuPanel: CanvasPage {

    // ------------------------------------------------------------------------
    // Public Vars
    // ------------------------------------------------------------------------
    public PanelHeader panelHeader;
    public Transform panelContent;
    public PanelFooter panelFooter;
    public Transform content;
    public GameObject menuItemPrefab;
    public GameObject campaignItemPrefab;

    // ------------------------------------------------------------------------
    // Private Vars
    // ------------------------------------------------------------------------
    private List<CampaignMenuItemRenderer> campaignItems = new List<CampaignMenuItemRenderer>();

    // ==================
    // Page
    // ==================

    public override void OnViewPreLoad() {
      // Children are found by name and path, so renaming PanelHeader, PanelContent, PanelFooter or
      // Viewport/Content in the prefab makes these lookups fail with a null reference.
      panelHeader = transform.Find("PanelHeader").GetComponent<PanelHeader>();
      panelContent = transform.Find("PanelContent");
      panelFooter = transform.Find("PanelFooter").GetComponent<PanelFooter>();
      content = panelContent.Find("Viewport/Content");
    }

    public override void OnViewDidLoad() {
      panelHeader.SetTitle("Menu");
      panelFooter.AddMainButtonHandler(CloseClickedHandler);

      // The second argument is both the page pushed on click and the row's GameObject name; the
      // first is only the visible label.
      CreateMenuItem("Store", "StorePanel");
      CreateMenuItem("Collection", "CollectionPanel");
      CreateMenuItem("Achievements", "AchievementsPanel");
      CreateMenuItem("Stories", "StoryPanel");
      CreateMenuItem("Leaderboard", "LeaderboardPanel");
      CreateMenuItem("News", "NewsPanel");
      CreateMenuItem("Settings", "SettingsPanel");
    }

    public override void OnViewWillEnter() {
      // Campaigns are fetched on every entry, so their state and join state stay current.
      CampaignService.GetCampaigns().Then(collection => {
        // Old rows are removed only once the response arrives, so the previous list stays visible
        // while the request is pending; Destroy takes effect at the end of the frame.
        campaignItems.ForEach(item => Destroy(item.gameObject));
        // Clearing keeps the list in step with the hierarchy, so the next entry never destroys
        // these objects again.
        campaignItems.Clear();
        // Instantiate with a parent appends each row last, so campaigns follow the fixed entries
        // in the order the service returns them.
        collection.campaigns.ForEach(campaign => campaignItems.Add(CreateCampaignItem(campaign)));
      });
    }

    // ==================
    // Setup
    // ==================

    protected void CreateMenuItem(string title, string page) {
      GameObject go = Instantiate(menuItemPrefab, content, false);
      go.name = page;
      MenuItemRenderer renderer = go.GetComponent<MenuItemRenderer>();
      renderer.SetData(title, true);
      // The lambda captures page, so each row pushes its own panel; sender and target are ignored.
      renderer.clicked += (sender, target) => pageManager.Push(page);
    }

    protected CampaignMenuItemRenderer CreateCampaignItem(Campaign campaign) {
      GameObject go = Instantiate(campaignItemPrefab, content, false);
      go.name = campaign.id;
      CampaignMenuItemRenderer renderer = go.GetComponent<CampaignMenuItemRenderer>();
      // Only a running campaign can be joined; pending and ended ones are locked.
      renderer.SetData(campaign, campaign.stateEnum == CampaignState.RUNNING);
      renderer.clicked += CampaignClickedHandler;
      renderer.locked += CampaignLockedHandler;
      return renderer;
    }

    // ------------------------------------------------------------------------
    // Event Handlers
    // ------------------------------------------------------------------------

    private void CampaignClickedHandler(object sender, Campaign campaign) {
      // The leaderboard opens only after subscribing, with the name and leaderboard id of the
      // campaign the service returns, not the clicked row's data.
      CampaignService.Subscribe(campaign.id).Then(joined => {
        pageManager.Push("LeaderboardPanel", new LeaderboardProperties(joined.name, joined.leaderboard.id));
      });
    }

    private void CampaignLockedHandler(object sender, Object target) {
      // The message is the same for every locked campaign; sender and target are ignored.
      pageManager.CreateAlert("This campaign is not available", AlertType.INFO, 3f);
    }

    private void CloseClickedHandler() {
      // The closing sound plays before the page is popped.
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.MENU_OUT);
      pageManager.Pop();
    }
  }
}

/*
 * Shows the signed-in player's profile: nickname, avatar, rank, experience and energy, plus
 * buttons that push other panels. OnViewPreLoad resolves the scene references, OnViewDidLoad wires
 * click handlers to them, and OnViewWillEnter requests the profile and stats through UsersService
 * and fills the widgets as each promise resolves. The stats callback also stores the level in
 * userLevel, which the rank click later passes to RanksPanel. Every handler plays a sound before
 * pushing or popping through pageManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Audio;
using CYVANO.Common.Navigation;
using CYVANO.Common.Components;
using CYVANO.Common.Managers;

namespace CYVANO.UI {
  public class ProfilePanel: CanvasPage {

    // ------------------------------------------------------------------------
    // Public Vars
    // ------------------------------------------------------------------------
    public Sprite maleSprite;
    public Sprite femaleSprite;
    public PanelHeader panelHeader;
    public Transform panelContent;
    public PanelFooter panelFooter;
    public Transform content;
    public Transform body;
    public Transform footer;
    public Image avatar;
    public UserRankInfoComponent rankInfo;
    public UserXPInfoComponent experienceInfo;
    public UserEnergyInfoComponent energyInfo;
    public Button armorButton;
    public Button inventoryButton;
    public Button accountButton;
    public Button craftingButton;
    public Button contractButton;

    // ==================
    // Page
    // ==================

    public override void OnViewPreLoad() {
      // Header, content and footer are always looked up by name and replace any Inspector value;
      // if a child is missing, Find returns null and the GetComponent call on it throws.
      panelHeader = transform.Find("PanelHeader").GetComponent<PanelHeader>();
      panelContent = transform.Find("PanelContent");
      panelFooter = transform.Find("PanelFooter").GetComponent<PanelFooter>();
      content = panelContent.Find("Viewport/Content");
      body = content.Find("Body");
      footer = content.Find("Footer");
      // A reference assigned in the Inspector is kept; the hierarchy is searched only when none
      // was set.
      avatar = avatar != null ? avatar : body.Find("Avatar").GetComponent<Image>();
      // Passing true makes GetComponentInChildren search inactive children too, so widgets hidden
      // in the prefab are still found.
      rankInfo = rankInfo != null ? rankInfo : body.GetComponentInChildren<UserRankInfoComponent>(true);
      experienceInfo = experienceInfo != null ? experienceInfo : body.GetComponentInChildren<UserXPInfoComponent>(true);
      energyInfo = energyInfo != null ? energyInfo : body.GetComponentInChildren<UserEnergyInfoComponent>(true);
      armorButton = armorButton != null ? armorButton : footer.Find("ArmorButton").GetComponent<Button>();
      inventoryButton = inventoryButton != null ? inventoryButton : footer.Find("InventoryButton").GetComponent<Button>();
      accountButton = accountButton != null ? accountButton : footer.Find("AccountButton").GetComponent<Button>();
      craftingButton = craftingButton != null ? craftingButton : footer.Find("CraftingButton").GetComponent<Button>();
      contractButton = contractButton != null ? contractButton : footer.Find("ContractButton").GetComponent<Button>();
    }

    public override void OnViewDidLoad() {
      // Reads the references set in OnViewPreLoad, so that must run first. Handlers are appended,
      // not replaced, so a second call would register each one again.
      rankInfo.clicked += RankClickedHandler;
      energyInfo.refillClicked += RefillEnergyClickedHandler;
      inventoryButton.onClick.AddListener(InventoryClickedHandler);
      armorButton.onClick.AddListener(ArmorClickedHandler);
      accountButton.onClick.AddListener(AccountClickedHandler);
      craftingButton.onClick.AddListener(CraftingClickedHandler);
      contractButton.onClick.AddListener(ContractClickedHandler);
      panelFooter.AddMainButtonHandler(CloseClickedHandler);
    }

    public override void OnViewWillEnter() {
      // The two requests run independently and either callback may finish first; each one touches
      // only its own widgets.
      GetProfile().Then(profile => {
        panelHeader.SetTitle(profile.nickname);
        // Any gender value other than exactly "female", including null or a different letter case,
        // shows the male sprite.
        if (profile.gender == "female") {
          avatar.sprite = femaleSprite;
        } else {
          avatar.sprite = maleSprite;
        }
      });
      GetUserStats().Then(stats => {
        // Cached for RankClickedHandler; until this callback runs, the field holds the int default
        // 0.
        userLevel = stats.level;
        rankInfo.SetRank(stats.level);
        experienceInfo.SetExperience(stats.xp, stats.maxXp);
        energyInfo.SetEnergy(stats.energy, stats.maxEnergy);
      });
    }

    // ------------------------------------------------------------------------
    // Event Handlers
    // ------------------------------------------------------------------------
    private void RankClickedHandler(object sender, object target) {
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
      // Passes the cached level as page data; a click before the stats arrive sends 0, which
      // RanksPanel clamps up to level 1.
      pageManager.Push("RanksPanel", userLevel);
    }

    private void RefillEnergyClickedHandler(object sender, object target) {
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
      // Refilling energy opens the same InventoryPanel as the inventory button.
      pageManager.Push("InventoryPanel");
    }

    private void InventoryClickedHandler() {
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
      pageManager.Push("InventoryPanel");
    }

    private void ArmorClickedHandler() {
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
      pageManager.Push("ArmorPanel");
    }

    private void AccountClickedHandler() {
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
      pageManager.Push("AccountEditPanel");
    }

    private void CraftingClickedHandler() {
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
      pageManager.Push("CraftingPanel");
    }

    private void ContractClickedHandler() {
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
      pageManager.Push("ContractUnlockedPanel");
    }

    private void CloseClickedHandler() {
      // The previous page is read before Pop so the sound can match the destination: MENU_OUT when
      // returning to HUDPanel, BTN_DEFAULT otherwise.
      Page previous = pageManager.GetPrevious();
      bool isHUD = previous.name == "HUDPanel";
      Singleton<AudioManager>.instance.PlayOneShot(isHUD ? Sounds.MENU_OUT : Sounds.BTN_DEFAULT);
      pageManager.Pop();
    }

    // ------------------------------------------------------------------------
    // Asynchronous Calls
    // ------------------------------------------------------------------------

    private int userLevel;

    private RSG.IPromise<UserProfile> GetProfile() {
      return UsersService.GetProfile(true);
    }

    private RSG.IPromise<UserStats> GetUserStats() {
      return UsersService.GetUserStats(false);
    }
  }
}

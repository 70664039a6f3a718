/*
 * Runs the HUD: a profile widget showing nickname, rank, XP and energy, plus a menu button.
 * Entering loads the profile and stats and activates the map scene page, and leaving deactivates
 * it. Stats also refresh whenever UsersService raises statsUpdated, and both widgets push their
 * panels onto the page stack.
 */
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Navigation;
using CYVANO.Common.Data;
using CYVANO.Common.Managers;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CYVANO.UI
{
    public class HUDPanel : CanvasPage
    {
        public UserProfileComponent userProfileComponent;
        public Button menuButton;

        public override void OnViewPreLoad() {
            userProfileComponent = userProfileComponent != null ? userProfileComponent : transform.Find("UserProfileComponent").GetComponent<UserProfileComponent>();
            menuButton = menuButton != null ? menuButton : transform.Find("MenuButton").GetComponent<Button>();
            // Subscribed once at pre-load, so pushed stat updates reach the widget independently
            // of entering and leaving.
            UsersService.instance.statsUpdated += SetUserStats;

        }

        public override void OnViewDidLoad() {
            userProfileComponent.clicked += UserProfileClickedHandler;
            menuButton.onClick.AddListener(MenuButtonClickedHandler);
           
        }

        public override void OnViewWillEnter(object data) {
            // The map scene page is active only while the HUD is entered; if there is no map page,
            // this step is skipped.
            ScenePage map = pageManager.GetScenePage(Scenes.MAP);
            if (map != null) map.gameObject.SetActive(true);
            UsersService.GetProfile().Then(profile => SetProfile(profile));
            UsersService.GetUserStats().Then(delegate(UserStats stats) {
                SetUserStats(stats);
            });
        }

        public override void OnViewDidLeave(object data) {
            ScenePage map = pageManager.GetScenePage(Scenes.MAP);
            if (map != null) map.gameObject.SetActive(false);
        }


        protected UserProfile SetProfile(UserProfile profile) {
            userProfileComponent.SetNickname(profile.nickname);
            return profile;
        }

        protected void SetUserStats(UserStats stats) {
            userProfileComponent.SetRank(stats.level);
            // The bars take fractions computed in float: xp 50 of maxXp 200 gives 0.25.
            userProfileComponent.SetXP((float)stats.xp / stats.maxXp);
            userProfileComponent.SetEnergy((float)stats.energy / stats.maxEnergy);
        }


        private void UserProfileClickedHandler(object sender, object target)
        {
            AudioManager.instance.PlayOneShot(Sounds.MENU_IN);
            pageManager.Push("ProfilePanel");
        }


        private void MenuButtonClickedHandler()
        {
            AudioManager.instance.PlayOneShot(Sounds.MENU_IN);
            pageManager.Push("MenuPanel");
        }

        public override Sequence GetTransition(NavOptions navOptions = null)
        {
            // An empty sequence holds no tweens, so this page gets no transition animation.
            return DOTween.Sequence();
        }
    }
}

/*
 * Drives the menu pages. Start opens a page for a player whose profile is completed as "Hunter"
 * with 200 points at a given level. NewPlayer adds more accounts straight into the server state.
 * TapTo taps, waits until both the page manager's active page and the screen text name the wanted
 * page, then runs one more second before returning the screen. Tests check screen labels,
 * component state, the Account object and device lines captured from standard error by Stderr.
 */
using System.Linq;
using System.Text.RegularExpressions;
using CYVANO.API;
using CYVANO.Common.Audio;
using CYVANO.Common.Navigation;
using CYVANO.Common.Services;
using CYVANO.UI;
using EngineHost;
using GameServer;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
    public class Issue7MenuTests
    {
        private const string Menu = "Menu/MenuPanel/PanelContent/Viewport/Content/";
        private const string Profile = "Menu/ProfilePanel/";
        private const string Edit = "Menu/AccountEditPanel/";
        private const string Settings = "Menu/SettingsPanel/PanelContent/Scroll View/Viewport/Content/";

        private static GameSession Start(string page, out Account account, int level = 1) =>
            OnPage(page, out account, a => Complete(a, "Hunter", 200).stats.level = level);

        private static Account NewPlayer(GameSession game, string nickname, int points) =>
            Complete(game.state.NewAccount(nickname.ToLowerInvariant() + "@example.com", "secret1"), nickname, points);

        /// <summary>An account with its profile completed in the bootcamp.</summary>
        private static Account Complete(Account account, string nickname, int points)
        {
            var p = account.profile;
            (p.nickname, p.gender, p.country, p.tutorialState, p.incomplete) = (nickname, "female", "nl", 1, false);
            account.stats.points = points;
            return account;
        }

        /// <summary>Taps, then runs frames until the page is the one shown last.</summary>
        private static string TapTo(GameSession game, string path, string page)
        {
            game.Run("tap " + path);
            // The trailing space stops a longer page name from matching; the failure message
            // carries the screen.
            Assert.True(Player.RunUntil(() => PageManager.instance.GetActive()?.name == page && game.Screen().Contains("page Menu/" + page + " ")), "not shown: " + page + "\n" + game.Screen());
            Player.RunSeconds(1);
            return game.Screen();
        }

        [Fact]
        public void MenuListsItsPagesAndOpensARunningCampaignsLeaderboard()
        {
            using var game = Start("MenuPanel", out var account);
            game.WaitFor("BEACON WEEK");
            string screen = game.Screen();
            foreach (string label in new[] { "STORE", "COLLECTION", "ACHIEVEMENTS", "STORIES", "LEADERBOARD", "NEWS", "SETTINGS", "BADGE RUSH" })
                Assert.Contains("\"" + label + "\"", screen);
            // Tapping a running campaign joins it as ACCEPTED and opens its leaderboard, where the
            // player is listed.
            screen = TapTo(game, Menu + "badge-rush/MenuItemRenderer", "LeaderboardPanel");
            Assert.Equal("ACCEPTED", account.joinStates["badge-rush"]);
            Assert.Contains("text Menu/LeaderboardPanel/PanelHeader/Title: \"Badge Rush\"", screen);
            Assert.Contains("playerName: \"Hunter\"", screen);
        }

        [Fact]
        public void LockedCampaignShowsAnInfoAlert()
        {
            using var game = Start("MenuPanel", out var account);
            game.WaitFor("BEACON WEEK");
            game.Run("tap " + Menu + "beacon-week/MenuItemRenderer");
            game.WaitFor("text Modal/AlertModal/messageText: \"This campaign is not available\"");
            Assert.Contains("text Modal/AlertModal/typeText: \"INFO\"", game.Screen());
            // A locked campaign adds no join state, and the menu stays active.
            Assert.False(account.joinStates.ContainsKey("beacon-week"));
            Assert.Equal("MenuPanel", PageManager.instance.GetActive().name);
        }

        [Fact]
        public void ProfileShowsThePlayerAndPushesItsPages()
        {
            using var game = Start("ProfilePanel", out var account);
            game.WaitFor("Title: \"Hunter\"");
            string screen = game.WaitFor("rankInfo/rankText: \"RECRUIT\"");
            Assert.Contains("experienceInfo/maxValueText: \"/ 100 XP\"", screen);
            Assert.Contains("energyInfo/maxValueText: \"/ 100 ENERGY\"", screen);
            // The avatar follows the profile's gender, female here.
            Assert.Equal("AvatarFemale", Get<ProfilePanel>("Menu/ProfilePanel").avatar.sprite.name);

            game.Run("tap " + Profile + "craftingButton");
            // The crafting button leaves the profile page active.
            Assert.Equal("ProfilePanel", PageManager.instance.GetActive().name);
            // The ranks, armor and contract pages open and close in their own tests.
            TapTo(game, Profile + "inventoryButton", "InventoryPanel");
            TapTo(game, "Menu/InventoryPanel/PanelFooter/MainButton", "ProfilePanel");
            TapTo(game, Profile + "accountButton", "AccountEditPanel");
            TapTo(game, Edit + "cancelButton", "ProfilePanel");
        }

        [Fact]
        public void RanksAboveThePlayersLevelAreLockedAndArmorShowsItsPiece()
        {
            using var game = Start("ProfilePanel", out var account, level: 3);
            game.WaitFor("rankText: \"APPRENTICE CLASS 2\"");
            string screen = TapTo(game, Profile + "rankInfo/rankButton", "RanksPanel");
            // Only buttons that are direct children of the rank grid count.
            var ranks = screen.Split('\n').Where(l => Regex.IsMatch(l, "button Menu/RanksPanel/PanelContent/Viewport/Content/Grid/[^/]+$")).ToList();
            // 50 ranks; at level 3, exactly the first three are on.
            Assert.Equal(50, ranks.Count);
            Assert.Equal(3, ranks.Count(l => !l.EndsWith("(off)")));
            Assert.DoesNotContain("(off)", string.Concat(ranks.Take(3)));

            TapTo(game, "Menu/RanksPanel/PanelFooter/MainButton", "ProfilePanel");
            screen = TapTo(game, Profile + "armorButton", "ArmorPanel");
            Assert.Contains("Title: \"Redeemer Chest Piece\"", screen);
            TapTo(game, "Menu/ArmorPanel/PanelFooter/MainButton", "ProfilePanel");
        }

        [Fact]
        public void AccountEditSavesTheProfileAndRefusedSavesShowAnError()
        {
            using var game = Start("ProfilePanel", out var account);
            string email = account.profile.email;
            NewPlayer(game, "Taken", 0);
            game.WaitFor("Title: \"Hunter\"");
            TapTo(game, Profile + "accountButton", "AccountEditPanel");
            game.WaitFor("Netherlands");

            game.Run("type " + Edit + "emailInput taken@example.com");
            game.Run("tap " + Edit + "submitEnabledButton");
            game.WaitFor("text Modal/AlertModal/messageText: \"Unable to modify your profile\"");
            // The refused save leaves the email unchanged, and reopening the form shows the old
            // one.
            Assert.Equal(email, account.profile.email);
            TapTo(game, Edit + "cancelButton", "ProfilePanel");
            TapTo(game, Profile + "accountButton", "AccountEditPanel");
            game.WaitFor("emailInput: \"" + email + "\"");

            game.Run("toggle " + Edit + "maleToggle");
            // After these two toggles, the saved gender is male.
            game.Run("toggle " + Edit + "femaleToggle");
            game.Run("type " + Edit + "nicknameInput Ranger");
            game.Run("type " + Edit + "emailInput ranger@example.com");
            // Index 3 saves as "de"; in the country modal below, index 6 saves as "fr".
            game.Run("pick " + Edit + "countryDropdown 3");
            TapTo(game, Edit + "submitEnabledButton", "ProfilePanel");
            Assert.Equal(("Ranger", "ranger@example.com", "male", "de"), (account.profile.nickname, account.profile.email, account.profile.gender, account.profile.country));
            game.WaitFor("Title: \"Ranger\"");

            // The country modal is created directly and starts at index 0.
            PageManager.instance.CreateModal("CountrySelectModal", null).Present();
            game.WaitFor("Modal/CountrySelectModal/countryDropdown: 0");
            game.Run("pick Modal/CountrySelectModal/countryDropdown 6");
            game.Run("tap Modal/CountrySelectModal/submitButton");
            Player.RunSeconds(1);
            Assert.Equal("fr", account.profile.country);
            Assert.DoesNotContain("page Modal/CountrySelectModal", game.Screen());
        }

        [Theory]
        [InlineData("nicknameInput", "bad name!")]
        [InlineData("emailInput", "not-an-email")]
        public void AccountFormKeepsSubmitOffWhileAFieldIsInvalid(string field, string text)
        {
            using var game = Start("AccountEditPanel", out var account);
            game.WaitFor("button " + Edit + "submitEnabledButton");
            game.Run("type " + Edit + field + " " + text);
            string screen = game.Screen();
            Assert.Contains("button " + Edit + "submitDisabledButton", screen);
            Assert.DoesNotContain("button " + Edit + "submitEnabledButton", screen);
            // The invalid field's first Image, inactive ones included, takes the color checked
            // here.
            Assert.Equal(new Color32(177, 29, 4, 255), (Color32)HostCommands.Find(Edit + field).GetComponentsInChildren<Image>(true).First().color);
        }

        [Fact]
        public void AProfileWithoutACountryKeepsSubmitOffUntilOneIsPicked()
        {
            // Entered a second time: the form cleared on leaving holds no choice, as the profile doesn't.
            using var game = OnPage("ProfilePanel", out var account, a => Complete(a, "Hunter", 200).profile.country = "");
            TapTo(game, Profile + "accountButton", "AccountEditPanel");
            // Waits for "Netherlands" to show before leaving and re-entering.
            game.WaitFor("Netherlands");
            TapTo(game, Edit + "cancelButton", "ProfilePanel");
            TapTo(game, Profile + "accountButton", "AccountEditPanel");
            game.WaitFor("Netherlands");
            game.Run("type " + Edit + "nicknameInput Ranger");
            // A valid nickname is not enough without a country; picking one enables submit.
            Assert.Contains("button " + Edit + "submitDisabledButton", game.Screen());
            game.Run("pick " + Edit + "countryDropdown 3");
            Assert.Contains("button " + Edit + "submitEnabledButton", game.Screen());
        }

        [Fact]
        public void ContractDeclineGoesBackAndAcceptOpensTheWebstore()
        {
            using var game = Start("ProfilePanel", out var account);
            string screen = TapTo(game, Profile + "contractButton", "ContractUnlockedPanel");
            // The contract's price as the panel shows it.
            Assert.Contains("amountText: \"€ 6.99\"", screen);
            TapTo(game, "Menu/ContractUnlockedPanel/declineButton", "HUDPanel");

            TapTo(game, "Menu/HUDPanel/UserProfileComponent", "ProfilePanel");
            TapTo(game, Profile + "contractButton", "ContractUnlockedPanel");
            // Accepting logs an open-url line for the server's webstore path with the account id;
            // the base URL's trailing slash is trimmed first.
            string log = Stderr(() => TapTo(game, "Menu/ContractUnlockedPanel/acceptButton", "HUDPanel"));
            Assert.Contains("[device] open url " + ServerApp.BaseUrl(game.server).TrimEnd('/') + "/webstore/" + account.id, log);
        }

        [Fact]
        public void SettingsChangeSoundVibrationsAntiAliasingAndRunTheirActions()
        {
            using var game = Start("MenuPanel", out var account);
            TapTo(game, Menu + "SettingsPanel", "SettingsPanel");

            game.Run("toggle " + Settings + "Sound Effects toggle");
            // The sound effects toggle mutes the master channel, and the slider sets the master
            // volume to 0.4.
            Assert.True(AudioManager.instance.masterMuted);
            game.Run("pick " + Settings + "Sound Volume slider 0.4");
            Assert.Equal(0.4f, AudioManager.instance.masterVolume);
            game.Run("toggle " + Settings + "Vibrations toggle");
            // With vibrations off, a vibrate call logs no vibrate line.
            Assert.DoesNotContain("vibrate", Stderr(() => VibrationService.instance.Vibrate(null)));
            // Anti-aliasing starts at 2, and the toggle sets it to 0.
            Assert.Equal(2, QualitySettings.antiAliasing);
            game.Run("toggle " + Settings + "Anti-Aliasing toggle");
            Assert.Equal(0, QualitySettings.antiAliasing);
            Assert.Contains("[device] open url https://support.app.example", Stderr(() => game.Run("tap " + Settings + "Help Center button")));

            game.Run("tap " + Settings + "Reset Tutorials button");
            game.WaitFor("\"Reset Tutorials\"");
            game.Run("tap Modal/ConfirmModal/okButton");
            // Confirming the reset sets tutorialState to 0.
            Player.RunSeconds(1);
            Assert.Equal(0, account.profile.tutorialState);

            string log = Stderr(() =>
            {
                game.Run("tap " + Settings + "Restore Purchases button");
                game.WaitFor("\"Your previous purchases will be restored\"");
                // The four-second wait happens inside the capture, so the RestorePurchases line is
                // logged while stderr is being read.
                game.Run("wait 4");
            });
            Assert.Contains("RestorePurchases", log);
        }

        [Fact]
        public void StoreClosesBackToTheMenu()
        {
            using var game = Start("MenuPanel", out _);
            TapTo(game, Menu + "StorePanel", "StorePanel");
            TapTo(game, "Menu/StorePanel/PanelFooter/MainButton", "MenuPanel");
        }

        [Fact]
        public void SignOutClearsTheTokenAndShowsTheLogin()
        {
            using var game = Start("SettingsPanel", out var account);
            game.Run("tap " + Settings + "Sign Out button");
            game.WaitFor("\"Sign out\"");
            game.Run("tap Modal/ConfirmModal/okButton");
            game.WaitFor("page Auth/LoginMainPanel");
            Player.RunSeconds(1);
            string screen = game.Screen();
            // Signing out removes the stored auth token and closes every menu page.
            Assert.False(AuthService.HasAuthToken());
            Assert.DoesNotContain("page Menu/", screen);
        }

        [Fact]
        public void LeaderboardListsTheTopWithThePlayerHighlightedAndNewsListsThePages()
        {
            using var game = Start("MenuPanel", out var account);
            // With Hunter's 200 points, the order is Rival, Ace, Champ, Hunter, Rookie, so Hunter
            // is row 4 and Rookie row 5.
            foreach (var (name, points) in new[] { ("Rival", 500), ("Ace", 400), ("Champ", 300), ("Rookie", 50) })
                NewPlayer(game, name, points);
            string screen = TapTo(game, Menu + "LeaderboardPanel", "LeaderboardPanel");
            const string rows = "Menu/LeaderboardPanel/PanelContent/Scroll View/Viewport/Content/";
            Assert.Contains("Title: \"Leaderboard\"", screen);
            Assert.Contains(rows + "1/playerName: \"Rival\"", screen);
            Assert.Contains(rows + "4/playerName: \"Hunter\"", screen);
            Assert.Contains(rows + "5/playerName: \"Rookie\"", screen);
            // Only the player's row has this fill color.
            Assert.Equal(new Color32(19, 58, 64, 255), (Color32)Get<LeaderboardItemRenderer>(rows + "4").colorFill.color);
            Assert.NotEqual(new Color32(19, 58, 64, 255), (Color32)Get<LeaderboardItemRenderer>(rows + "5").colorFill.color);

            TapTo(game, "Menu/LeaderboardPanel/PanelFooter/MainButton", "MenuPanel");
            screen = TapTo(game, Menu + "NewsPanel", "NewsPanel");
            foreach (string title in new[] { "Welcome, hunters", "Beacons", "Badge Rush" })
                Assert.Contains("titleText: \"" + title + "\"", screen);
        }

        [Fact]
        public void StoriesListTheGivenStoriesAndOpenTheChosenOne()
        {
            using var game = Start("MenuPanel", out var account);
            string screen = TapTo(game, Menu + "StoryPanel", "StoryPanel");
            Assert.Contains("\"CHAPTER ONE\"", screen);
            Assert.Contains("\"CHAPTER TWO\"", screen);
            // The row is taken before tapping, so its story data can be compared with the detail
            // page.
            var row = Get<StoryItemRenderer>("Menu/StoryPanel/PanelContent/Scroll View/Viewport/Content/storyItemRenderer(Clone)");
            screen = TapTo(game, "Menu/StoryPanel/PanelContent/Scroll View/Viewport/Content/storyItemRenderer(Clone)/button", "StoryDetailPanel");
            Assert.Contains("Title: \"Chapter One\"", screen);
            // Assert.Same checks the detail page shows the very sprite object the row holds.
            Assert.Same(row.storyData.thumbImage, Get<StoryDetailPanel>("Menu/StoryDetailPanel").storyImage.sprite);
            TapTo(game, "Menu/StoryDetailPanel/PanelFooter/MainButton", "StoryPanel");
        }
    }
}

/*
 * Walks a newly registered account through the bootcamp. It covers the begin panel and a practice
 * battle of held attacks whose strength follows the reticle's accuracy. It then follows the map
 * guide's dialogs, the end panel, the choice of the premium or free path, the profile form and the
 * complete panel. The helpers build on one another in that order, each waiting for the page the
 * next one starts from. Each test registers its own account on a fresh session and checks both the
 * screen and the server's account.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using CYVANO.BattleSystem.Bootcamp;
using CYVANO.Common.Navigation;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
    public class Issue3BootcampTests
    {
        const string Attack = "Bootcamp/Battle/BattleButtons/Wheel/Attack/Button";
        const string Form = "Bootcamp/AccountCreatePanel/Scroll View/Viewport/Content/";

        /// <summary>A fresh device registers a new account, which lands on the bootcamp's begin panel.</summary>
        static GameSession Registered()
        {
            var game = new GameSession();
            game.WaitFor("page Auth/LoginMainPanel");
            game.Run("type Auth/LoginMainPanel/emailInput rookie@example.nl");
            game.Run("type Auth/LoginMainPanel/passwordInput secret1");
            game.Run("tap Auth/LoginMainPanel/registerButton");
            game.WaitFor("page Bootcamp/BootcampBeginPanel");
            return game;
        }

        /// <summary>
        /// Waits for the dialog's text, taps the dialog away, and gives it a second to close before
        /// the next step.
        /// </summary>
        static void Dismiss(GameSession game, string text)
        {
            game.WaitFor(text);
            game.Run("tap Modal/DialogModal");
            Player.RunSeconds(1f);
        }

        static void Begin(GameSession game)
        {
            game.Run("tap Bootcamp/BootcampBeginPanel/Panel/Footer/SubmitButton");
            Dismiss(game, "Welcome recruit!");
        }

        /// <summary>The five hits the practice battle needs, each held half a second and checked, then the goodbye dialog; the hint dialogs between hits are dismissed.</summary>
        static void FiveHits(GameSession game, Action<int> check = null)
        {
            for (int hits = 1; hits <= 5; hits++)
            {
                game.Run("hold " + Attack + " 0.5");
                // The extra 0.6 seconds let the hit resolve before the check reads the screen and
                // the controller.
                Player.RunSeconds(0.6f);
                check?.Invoke(hits);
                // A hint dialog may be up after each of the first four hits. After the fifth, the
                // goodbye dialog is left for Dismiss to wait for.
                if (hits < 5 && game.Screen().Contains("page Modal/DialogModal ")) game.Run("tap Modal/DialogModal");
            }
            Dismiss(game, "Good job, recruit.");
        }

        /// <summary>Begin, five hits, the goodbye dialog, the five guide dialogs: the bootcamp's end panel.</summary>
        static void ToEndPanel(GameSession game)
        {
            Begin(game);
            FiveHits(game);
            foreach (string text in new[] { "Open your PROFILE", "tap the Radical sign", "EXCLUSIVE BADGES", "REACTIVE, TRANSITION", "Hit the BADGE" })
                Dismiss(game, text);
            game.WaitFor("page Bootcamp/BootcampEndPanel");
        }

        static void ToAccountCreate(GameSession game)
        {
            ToEndPanel(game);
            game.Run("tap Bootcamp/BootcampEndPanel/submitButton");
            game.WaitFor("Premium Account");
            // Index 1 of the scroll snap is the free path. Its confirmation is accepted, and the
            // country options appearing on screen mark the form as shown.
            game.Run("pick Bootcamp/ChoosePathPanel/Panel/Horizontal Scroll Snap 1");
            game.Run("tap Bootcamp/ChoosePathPanel/Footer/SubmitButton");
            game.WaitFor("GOT IT");
            game.Run("tap Modal/ConfirmModal/okButton");
            game.WaitFor("Austria|Belgium");
        }

        /// <summary>A valid nickname and a country chosen, the account form submitted: the account complete panel.</summary>
        static void SubmitProfile(GameSession game)
        {
            game.Run("type " + Form + "NicknameField/InputField Rookie_1");
            // Option 9 is the country that E_ expects to be saved as nl.
            game.Run("pick " + Form + "CountryField/Dropdown 9");
            game.Run("tap " + Form + "Footer/SubmitButtonEnabled");
            game.WaitFor("page Bootcamp/AccountCompletePanel");
        }

        [Fact]
        public void A_BeginStartsThePracticeBattleAndEnoughHitsLeadToTheMapGuide()
        {
            using var game = Registered();
            Begin(game);
            // The controller is read directly to check the energy bar, the hit marker and the
            // shots indicator after each hit.
            var controller = Get<BootcampBattleController>("Bootcamp/Battle");
            float energy = 1f;
            FiveHits(game, hits =>
            {
                Assert.Contains(" HIT</color>", game.Screen());
                Assert.True(controller.targetModel.minHitOn.activeSelf);
                // The energy must drop with every hit, so the last level is kept to compare the
                // next one against.
                Assert.True(controller.userEnergyBar.energyLevel < energy);
                energy = controller.userEnergyBar.energyLevel;
                // After n hits, exactly n shot markers show the active sprite.
                Assert.Equal(hits, controller.shotsIndicator.shots.Count(s => s.sprite == controller.shotsIndicator.activeSprite));
            });
            game.WaitFor("page Bootcamp/Map01Panel");
        }

        /// <summary>
        /// Each row gives an accuracy range, the hit name, the hint dialog and how many target
        /// markers light. A range of 0 to 0.3 gives a weak hit with one marker, 0.36 to 0.63 a
        /// medium hit with two, and 0.7 to 1 a brutal hit with three. Each range stays clear of the
        /// borders at one third and two thirds.
        /// </summary>
        [Theory]
        [InlineData(0f, 0.3f, "WEAK HIT", "You can do better, rookie.", 1)]
        [InlineData(0.36f, 0.63f, "MEDIUM HIT", "A MEDIUM HIT!", 2)]
        [InlineData(0.7f, 1f, "BRUTAL HIT", "BRUTAL!", 3)]
        public void AttackStrengthFollowsTheReticleAccuracyInThirds(float from, float to, string hit, string hint, int markers)
        {
            using var game = Registered();
            Begin(game);
            var reticle = Get<Reticle>("Bootcamp/Battle/Reticle");
            var target = Get<TargetModel>("Bootcamp/Battle/Target");
            // Frames run until the reticle's accuracy lies in the row's range. The attack is then
            // held for zero seconds, which is a single tap.
            Assert.True(Player.RunUntil(() => reticle.GetAccuracy() >= from && reticle.GetAccuracy() <= to));
            game.Run("hold " + Attack + " 0");
            game.WaitFor(hint);
            Player.RunSeconds(0.6f);
            Assert.Contains(hit, game.Screen());
            Assert.Equal(markers, new[] { target.minHitOn, target.medHitOn, target.maxHitOn }.Count(m => m.activeSelf));
        }

        [Fact]
        public void C_TheMapGuideEndsOnTheEndPanelWhichSendsAPremiumPlayerToAccountComplete()
        {
            using var game = Registered();
            // Once the account is premium on the server, the end panel's submit must skip the path
            // choice.
            game.state.Accounts.Single().stats.premium = true;
            ToEndPanel(game);
            Assert.DoesNotContain("page Bootcamp/Map05Panel", game.Screen());
            game.Run("tap Bootcamp/BootcampEndPanel/submitButton");
            game.WaitFor("page Bootcamp/AccountCompletePanel");
        }

        [Fact]
        public void D_ChoosePathShowsThePremiumProductAndTheFreePathAsksFirst()
        {
            using var game = Registered();
            ToEndPanel(game);
            game.Run("tap Bootcamp/BootcampEndPanel/submitButton");
            string screen = game.WaitFor("Panel Premium/titleText: \"Premium Account\"");
            // The price is only checked to start with a dollar sign.
            Assert.Contains("Panel Premium/amountText: \"$", screen);
            game.Run("pick Bootcamp/ChoosePathPanel/Panel/Horizontal Scroll Snap 1");
            game.Run("tap Bootcamp/ChoosePathPanel/Footer/SubmitButton");
            game.WaitFor("You've chosen the FREE path");
            game.Run("tap Modal/ConfirmModal/cancelButton");
            // Cancelling the free-path confirmation must leave the player on the path choice
            // rather than the form.
            Player.RunSeconds(1f);
            Assert.DoesNotContain("page Bootcamp/AccountCreatePanel", game.Screen());
            game.Run("tap Bootcamp/ChoosePathPanel/Footer/SubmitButton");
            game.WaitFor("GOT IT");
            game.Run("tap Modal/ConfirmModal/okButton");
            game.WaitFor("page Bootcamp/AccountCreatePanel");
        }

        [Fact]
        public void AnUnpaidPremiumPurchaseShowsTheFailureAndStays()
        {
            using var game = Registered();
            ToEndPanel(game);
            game.Run("tap Bootcamp/BootcampEndPanel/submitButton");
            game.WaitFor("Premium Account");
            // With no path picked, submitting tries the premium purchase. The store declines the
            // payment, so the account must stay free.
            game.Run("tap Bootcamp/ChoosePathPanel/Footer/SubmitButton");
            string screen = game.WaitFor("Unable to purchase: PaymentDeclined");
            Assert.Contains("page Bootcamp/ChoosePathPanel", screen);
            Assert.False(game.state.Accounts.Single().stats.premium);
        }

        [Fact]
        public void E_TheProfileFormSavesAndLeadsToAccountComplete()
        {
            using var game = Registered();
            ToAccountCreate(game);
            game.Run("toggle " + Form + "GenderField/HGroup/FemaleToggle");
            SubmitProfile(game);
            var profile = game.state.Accounts.Single().profile;
            // Only the gender differs from SubmitProfile's values, so the saved gender shows the
            // toggle was sent. The profile must no longer be marked incomplete.
            Assert.Equal(("Rookie_1", "female", "nl", false), (profile.nickname, profile.gender, profile.country, profile.incomplete));
        }

        [Fact]
        public void SubmitStaysOffUntilTheNicknameIsValidAndACountryIsChosen()
        {
            using var game = Registered();
            ToAccountCreate(game);
            string enabled = "button " + Form + "Footer/SubmitButtonEnabled";
            game.Run("type " + Form + "NicknameField/InputField x");
            Assert.DoesNotContain(enabled, game.Screen());
            // A one-letter nickname is refused, and the field's image turns this red.
            Assert.Equal(new Color32(177, 29, 4, 255), (Color32)Get<Image>(Form + "NicknameField/InputField").color);
            game.Run("type " + Form + "NicknameField/InputField Rookie_1");
            Assert.DoesNotContain(enabled, game.Screen());
            // The first country, the option the dropdown stands on before any is chosen.
            game.Run("pick " + Form + "CountryField/Dropdown 0");
            // The enabled button appears only with a valid nickname and a country picked. A name
            // with a space then removes it again.
            Assert.Contains(enabled, game.Screen());
            game.Run("type " + Form + "NicknameField/InputField no spaces");
            Assert.DoesNotContain(enabled, game.Screen());
        }

        [Fact]
        public void EnteringTheFormAgainListsEachCountryOnce()
        {
            using var game = Registered();
            ToAccountCreate(game);
            // The dropdown's screen line holds the selected index and then the options in
            // brackets. The bracketed list is kept to compare against after re-entry.
            string options = Regex.Match(game.Screen(), @"CountryField/Dropdown: \S+ (\[.*\])").Groups[1].Value;
            PageManager.instance.Pop();
            game.WaitFor("page Bootcamp/ChoosePathPanel");
            game.Run("pick Bootcamp/ChoosePathPanel/Panel/Horizontal Scroll Snap 1");
            game.Run("tap Bootcamp/ChoosePathPanel/Footer/SubmitButton");
            game.WaitFor("GOT IT");
            game.Run("tap Modal/ConfirmModal/okButton");
            game.WaitFor("page Bootcamp/AccountCreatePanel");
            // On re-entry the dropdown is back at -1 with exactly the same options, so none were
            // added twice.
            Assert.Contains("CountryField/Dropdown: -1 " + options, game.Screen());
        }

        [Fact]
        public void F_AccountCompleteMarksTheBootcampVisitedAndTheNextStartGoesToTheMap()
        {
            using var first = Registered();
            ToAccountCreate(first);
            SubmitProfile(first);
            // The server's tutorial state reaching 1 marks the bootcamp as visited. It must be set
            // while the complete panel is up, before its submit is tapped.
            Assert.True(Player.RunUntil(() => first.state.Accounts.Single().profile.tutorialState == 1));
            first.Run("tap Bootcamp/AccountCompletePanel/Panel/SubmitButton");
            first.WaitFor("page Map (");

            // A second session on the same data path and server starts with the stored token and
            // must reach the map without any bootcamp page.
            using var second = new GameSession(dataPath: first.dataPath, server: first.server);
            string screen = second.WaitFor("page Map (");
            Assert.DoesNotContain("page Bootcamp", screen);
        }
    }
}

/*
 * Tests modals and panels that no other test reaches through navigation. They are opened directly
 * through PageManager, then driven through session commands and their public fields. Loaded waits
 * for the login page so the UI exists before anything is created. StepToTheLimits holds the plus
 * and minus checks shared by the sell modal and the sell panel.
 */
using CYVANO.API.Model;
using CYVANO.Common.Navigation;
using CYVANO.UI;
using CYVANO.UI.Modals;
using Host;
using UnityEngine;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
    public class Issue9ModalTests
    {
        private static GameSession Loaded()
        {
            var game = new GameSession();
            game.WaitFor("page Auth/LoginMainPanel");
            return game;
        }

        [Fact]
        public void ModalsThatNothingOpensOpenByNameWithTheirData()
        {
            using var game = Loaded();
            // Each entry gives the modal name, the data passed to CreateModal, and text that must
            // appear once it is shown.
            var open = new (string name, object data, string shown)[]
            {
                ("LevelUpModal", new UserStats { level = 3 }, "promoted to \"APPRENTICE CLASS 2\""),
                ("ConnectivityModal", "No network", "AlertText: \"No network\""),
                ("OutOfEnergyModal", null, "You are out of energy"),
                ("VelocityModal", null, "You are moving too fast"),
                ("ServicesModal", "Camera", "Allow the camera"),
                ("LoadingModal", null, "page Modal/LoadingModal"),
                ("ProductModal", null, "page Modal/ProductModal")
            };
            foreach (var modal in open)
            {
                PageManager.instance.CreateModal(modal.name, modal.data).Present();
                // WaitFor returns the matched screen, which must also list the modal's page.
                Assert.Contains("page Modal/" + modal.name, game.WaitFor(modal.shown));
            }
            // With "Camera" as its data, ServicesModal shows the camera text and not the location
            // text.
            Assert.DoesNotContain("Turn on location services", game.Screen());

            game.Run("tap Modal/VelocityModal/dismissButton");
            // The wait gives the dismiss time to finish before the page list is checked.
            game.Run("wait 1");
            Assert.DoesNotContain("page Modal/VelocityModal", game.Screen());
        }

        /// <summary>
        /// With 0 or 1 left in stock: plus stays within the stock, and minus, pressed more often than
        /// needed, stops at zero.
        /// </summary>
        private static void StepToTheLimits(GameSession game, string sell, System.Func<(int amount, int stock)> counts)
        {
            game.Run("tap " + sell + "DetailContainer/InfoPanel/Container/ButtonPlus");
            // counts is called at check time, so it reads the amount and stock after the tap.
            Assert.True(counts().amount <= counts().stock);
            // Three presses are more than the at most one step needed to reach zero.
            for (int i = 0; i < 3; i++) game.Run("tap " + sell + "DetailContainer/InfoPanel/Container/ButtonMinus");
            Assert.Equal(0, counts().amount);
        }

        [Fact]
        public void SellModalSetsUpForRechargeOrSale()
        {
            using var game = Loaded();
            // The cast exposes SetupPanel and the amount and stock fields read below.
            var modal = (SellModalPage)PageManager.instance.CreateModal("SellModal", null);
            modal.Present();
            game.WaitFor("page Modal/SellModal");
            modal.SetupPanel("recharge");
            Assert.Contains("panelTitle: \"RECHARGE ENERGY\"", game.WaitFor("RECHARGE"));
            // Recharge mode hides the wallet.
            Assert.False(HostCommands.Find("Modal/SellModal/Wallet").activeSelf);

            game.Run("tap Modal/SellModal/ButtonSell");
            // The two-second wait lets the recharge result render before the energy text is read.
            game.Run("wait 2");
            Assert.Contains("Text_EnergyPoints: \"49\"", game.Screen());

            // Two sales leave 0 or 1 in stock, the amount capped at it; plus and minus stay within.
            modal.SetupPanel("sell");
            game.Run("tap Modal/SellModal/ButtonSell");
            game.Run("tap Modal/SellModal/ButtonSell");
            StepToTheLimits(game, "Modal/SellModal/", () => (modal.amountToSell, modal.randomValue));
            // The wallet text is captured once the amount is 0; selling then must leave it
            // unchanged.
            string wallet = HostCommands.Find("Modal/SellModal/Wallet/Text").GetComponent<UnityEngine.UI.Text>().text;
            game.Run("tap Modal/SellModal/ButtonSell");
            Assert.Contains("Wallet/Text: \"" + wallet + "\"", game.Screen());
        }

        [Fact]
        public void SellPanelAddsThePriceToTheWalletAndStoreDetailComparesTheWallet()
        {
            using var game = Loaded();
            PageManager.instance.Push<object>("SellPanel", null);
            game.WaitFor("page Menu/SellPanel");
            Get<SellPanelController>("Menu/SellPanel").SetupPanel("sell");
            Assert.Contains("Wallet/Text: \"250\"", game.WaitFor("SELL BADGE"));
            game.Run("tap Menu/SellPanel/ButtonSell");
            // The first sale takes the wallet from 250 to 373, adding 123.
            Assert.Contains("Wallet/Text: \"373\"", game.Screen());

            // A second sale leaves 0 or 1; plus and minus stay within, and selling nothing earns nothing.
            var panel = Get<SellPanelController>("Menu/SellPanel");
            game.Run("tap Menu/SellPanel/ButtonSell");
            StepToTheLimits(game, "Menu/SellPanel/", () => (panel.amountToSell, panel.randomValue));
            game.Run("tap Menu/SellPanel/ButtonSell");
            // 496 is 373 + 123 from the second sale; the third sale, at amount 0, added nothing.
            Assert.Contains("Wallet/Text: \"496\"", game.Screen());

            PageManager.instance.Push<object>("StoreDetailPanel", null);
            game.WaitFor("PanelTitle/Text: \"ENERGY\"");
            var detail = Get<StoreDetailPanelController>("Menu/StoreDetailPanel");
            // The price turns red channel 64 when the 250-Buck wallet covers it and 167 when it
            // does not.
            Assert.Equal(int.Parse(detail.itemPrice.text) <= 250 ? 64 : 167, ((Color32)detail.itemPrice.color).r);
            detail.walletAmount = 0;
            // With the wallet forced to 0, rechecking affordance makes Buy show the out-of-bucks
            // state.
            detail.CheckAffordance();
            game.Run("tap Menu/StoreDetailPanel/ButtonBuy");
            Assert.Contains("title: \"OUT OF BUCKS\"", game.Screen());
            // The buy button no longer appears among the screen's buttons once the player cannot
            // afford the item.
            Assert.DoesNotContain("button Menu/StoreDetailPanel/ButtonBuy", game.Screen());
        }
    }
}

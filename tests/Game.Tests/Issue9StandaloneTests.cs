/*
 * Starts single scenes without the full app, then waits for pages, objects or bundles and checks
 * the stored auth token. The theory covers the login and bootcamp scenes. The fact runs the beacon
 * and battle demos one after another, each in its own disposed session.
 */
using System.Linq;
using CYVANO.API;
using CYVANO.Common.Behaviours;
using CYVANO.Common.Data;
using CYVANO.Common.Loaders;
using EngineHost;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Issue9StandaloneTests
    {
        [Theory]
        [InlineData("AUTH", "page Auth/LoginMainPanel", "page Menu (ScenePage)")]
        [InlineData("BOOTCAMP", "page Modal (ScenePage)", "page Bootcamp (BootcampBattleScenePage)")]
        public void OneSceneStartsAloneAndLoadsWhatItNeeds(string scene, string waited, string shown)
        {
            using var game = new GameSession(scene);
            // This token is set before the wait, and only the login scene must leave it empty
            // afterwards.
            AuthService.SetAuthToken("from an earlier run");
            Assert.Contains(shown, game.WaitFor(waited));
            // The screen must not list a root App, so the scene ran without the full app around
            // it.
            Assert.DoesNotContain("root App", game.Screen());
            if (scene == "AUTH") Assert.True(string.IsNullOrEmpty(AuthService.GetAuthToken()));
        }

        [Fact]
        public void TheBeaconAndBattleDemosStartByThemselves()
        {
            using (var game = new GameSession("BEACON"))
            {
                // A device that logged in before.
                AuthService.SetAuthToken(game.state.NewToken(game.state.NewAccount("demo@example.com", "secret1")));
                Player.Frame();
                var beacon = HostCommands.Find("Beacon/BeaconModel").GetComponents<Component>().OfType<BeaconControl>().First();
                // Waits, with a limit of 10, until the beacon control found above starts
                // animating.
                Assert.True(Player.RunUntil(() => beacon.animate, 10));
            }
            using (var game = new GameSession("BATTLE"))
            {
                // With the same limit, waits until the 3D assets bundle has been loaded.
                Assert.True(Player.RunUntil(() => AssetBundleLoader.instance.GetBundle(Bundles.ASSETS3D) != null, 10));
                // The demo's placeholder token, which the server refuses.
                Assert.Equal("YOUR_AUTH_TOKEN", AuthService.GetAuthToken());
            }
        }
    }
}

/*
 * Calls each client API service directly against the test server and checks the results against
 * server state. Registered opens a session, waits for the login page and registers an account, so
 * the calls that follow use that account's stored token. Await turns RSG promises into synchronous
 * results by pumping the Player loop until they settle. One test walks the success path of every
 * service; the other checks that failures reject with their HTTP status while the stored token and
 * the credits stay unchanged.
 */
using System;
using System.Linq;
using CYVANO.API;
using CYVANO.API.Model;
using EngineHost;
using RSG;
using Xunit;
using Vector2 = UnityEngine.Vector2;

namespace Game.Tests
{
    public class Issue9ApiTests
    {
        /// <summary>
        /// The caller disposes the returned session.
        /// </summary>
        private static GameSession Registered(string email)
        {
            var game = new GameSession();
            game.WaitFor("page Auth/LoginMainPanel");
            Await(AuthService.Register(new LoginCredentials(email, "secret1")));
            return game;
        }

        /// <summary>
        /// Subscribes to both outcomes and runs the Player until one fires. A rejection is rethrown
        /// as the original exception so Assert.Throws can inspect its message, and a promise that
        /// never settles fails the test instead of hanging it.
        /// </summary>
        private static T Await<T>(IPromise<T> promise)
        {
            T result = default;
            Exception error = null;
            bool done = false;
            promise.Done(r => { result = r; done = true; }, e => { error = e; done = true; });
            Assert.True(Player.RunUntil(() => done), "promise never settled");
            if (error != null) throw error;
            return result;
        }

        [Fact]
        public void TheCallsNoPageMakesWorkAgainstTheServer()
        {
            using var game = Registered("api@example.com");
            var account = game.state.ByEmail("api@example.com");

            // Changing the password returns a fresh token, which becomes the stored one; the
            // server then accepts the new password.
            string token = Await(AuthService.ChangePassword(new PasswordCredentials("secret1", "secret2"))).token;
            Assert.Equal(token, AuthService.GetAuthToken());
            Assert.True(game.state.CheckPassword(account, "secret2"));

            Assert.Equal(0, Await(AchievementsService.GetStats()).count);

            // The corners are inclusive, so 134700 to 134702 on both axes spans 3 × 3 = 9 cells.
            var cells = Await(BadgeService.GetBadges(new Vector2(134700, 86200), new Vector2(134702, 86202))).cells;
            Assert.Equal(9, cells.Count);
            var cell = cells.First(c => c.badges.Count > 0);
            // A single-cell query must return the same badge ids as that cell in the area query.
            Assert.Equal(cell.badges.Select(b => b.id), Await(BadgeService.GetBadges(new Vector2(cell.x, cell.y))).badges.Select(b => b.id));
            var beaconCells = Await(BeaconService.GetBeacons(new Vector2(134700, 86200), new Vector2(134702, 86202))).cells;
            // In a 3 × 3 list, index 4 is the centre cell, (134701, 86201), whichever axis comes
            // first.
            Assert.Equal(beaconCells[4].beacons.Select(b => b.id), Await(BeaconService.GetBeacons(new Vector2(134701, 86201))).beacons.Select(b => b.id));

            Campaign campaign = Await(CampaignService.GetCampaign("badge-rush"));
            Assert.Equal(("RUNNING", "INVITED", false), (campaign.state, campaign.joinState, campaign.notified));
            // start and end are milliseconds since the Unix epoch, and the Date properties must
            // convert them.
            Assert.Equal((DateTime.UnixEpoch.AddMilliseconds(campaign.start), DateTime.UnixEpoch.AddMilliseconds(campaign.end)), (campaign.startDate, campaign.endDate));
            Assert.Equal("DECLINED", Await(CampaignService.Decline("badge-rush")).joinState);
            Assert.True(Await(CampaignService.Notified("badge-rush")).notified);

            Assert.Contains(Await(LeaderboardsService.GetEntriesAround("global", 3)).entries, e => e.user == account.id);

            Item pack = Await(ItemsService.GetItem("energy_01"));
            Assert.Equal("Small Energy Pack", pack.name);
            Assert.All(Await(ItemsService.GetBuyableItems()).items, i => Assert.True(i.buyEffects.currency > 0));
            Await(ItemsService.BuyItem(pack));
            // Starting from 1,000, buying at 100 and selling back leaves 950, so the sale returns
            // 50.
            Assert.Equal(950, Await(ItemsService.SellItem(pack)).creditsPlus.to);

            // Internal calls need SERVER_AUTH_TOKEN set to the service's token. The finally clears
            // it so other tests run without it.
            Environment.SetEnvironmentVariable("SERVER_AUTH_TOKEN", InternalService.serverAuthToken);
            try
            {
                Assert.Equal(50, Await(InternalService.SetEnergy(50)).energy);
                // Energy is first set to 50; AddEnergy then adds 25, giving 75.
                Assert.Equal(75, Await(InternalService.AddEnergy()).energy);
                // 950 left after the sale plus 55 gives 1,005.
                Assert.Equal(1005, Await(InternalService.AddCredits(55)).credits);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SERVER_AUTH_TOKEN", null);
            }

            string facebook = Await(AuthService.FacebookLogin(new FacebookAccessToken("fb-access-1"))).token;
            Assert.Equal(facebook, AuthService.GetAuthToken());
            // Logging in again with the same access token reuses the Facebook account, so only the
            // registered account and that one exist.
            Await(AuthService.FacebookLogin(new FacebookAccessToken("fb-access-1")));
            Assert.Equal(2, game.state.Accounts.Count);
        }

        [Fact]
        public void RefusedCallsRejectAndKeepTheStoredToken()
        {
            using var game = Registered("refused@example.com");
            string token = AuthService.GetAuthToken();

            // Each rejection message carries the HTTP status: a wrong old password and an internal
            // call without the env token give 401, an unknown item gives 404, and this store
            // payload gives 400.
            Assert.Contains("401", Assert.Throws<Exception>(() => Await(AuthService.ChangePassword(new PasswordCredentials("wrong", "secret2")))).Message);
            Assert.Contains("401", Assert.Throws<Exception>(() => Await(InternalService.AddCredits(100))).Message);
            Assert.Contains("404", Assert.Throws<Exception>(() => Await(ItemsService.GetItem("no_such_item"))).Message);
            Assert.Contains("400", Assert.Throws<Exception>(() => Await(GameStoreService.Process("\"game.radicalredemption.credits_500\""))).Message);
            // Failed calls replace neither the token nor the default 1,000 credits.
            Assert.Equal(token, AuthService.GetAuthToken());
            Assert.Equal(1000, game.state.ByEmail("refused@example.com").stats.credits);
        }
    }
}

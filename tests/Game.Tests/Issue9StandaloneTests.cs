using CYVANO.API;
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
            AuthService.SetAuthToken("from an earlier run");
            Assert.Contains(shown, game.WaitFor(waited));
            Assert.DoesNotContain("root App", game.Screen());
            if (scene == "AUTH") Assert.True(string.IsNullOrEmpty(AuthService.GetAuthToken()));
        }
    }
}

/*
 * Runs a game session until the login page appears while capturing standard error, then checks the
 * push service's init line and its first logged subscription states.
 */
using Xunit;

namespace Game.Tests
{
    public class Issue9PushTests
    {
        [Fact]
        public void OneSignalStartsWithBothHandlersAndTheStatesItIsGivenAreLogged()
        {
            // The session is created and disposed inside the lambda, so the assertions only read
            // the returned text.
            string text = GameSession.Stderr(() =>
            {
                using var game = new GameSession();
                game.WaitFor("page Auth/LoginMainPanel");
            });
            Assert.Contains("EndInit appID=YOUR_ONESIGNAL_APP_ID, received handler True, opened handler True", text);
            Assert.Contains("stateChanges.to.status: NotDetermined", text);
            Assert.Contains("stateChanges.to.subscribed: False", text);
            Assert.Contains("pushState.subscriptionStatus.subscribed : False", text);
        }
    }
}

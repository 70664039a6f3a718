using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class Issue9PushTests
    {
        [Fact]
        public void OneSignalStartsWithBothHandlersAndTheStatesItIsGivenAreLogged()
        {
            var log = new StringWriter();
            TextWriter stderr = Console.Error;
            Console.SetError(log);
            try
            {
                using var game = new GameSession();
                game.WaitFor("page Auth/LoginMainPanel");
            }
            finally
            {
                Console.SetError(stderr);
            }
            string text = log.ToString();
            Assert.Contains("EndInit appID=YOUR_ONESIGNAL_APP_ID, received handler True, opened handler True", text);
            Assert.Contains("stateChanges.to.status: NotDetermined", text);
            Assert.Contains("stateChanges.to.subscribed: False", text);
            Assert.Contains("pushState.subscriptionStatus.subscribed : False", text);
        }
    }
}

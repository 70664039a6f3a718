/*
 * Drives the login form of a fresh device, where AtLogin has already made one account past the
 * bootcamp. Registering a new address leads to the bootcamp, and logging in to the known one leads
 * to the map. A wrong password shows an error and leaves no token, yet the forgotten-password mail
 * can still be sent.
 */
using CYVANO.API;
using CYVANO.API.Types;
using Xunit;

namespace Game.Tests
{
    public class Issue2LoginTests
    {
        const string Form = "Auth/LoginMainPanel/";

        static GameSession AtLogin()
        {
            var game = new GameSession();
            // A tutorial state of BOOTCAMP is what sends a login on this account to the map rather
            // than the bootcamp.
            game.state.NewAccount("known@example.com", "secret").profile.tutorialState = (int)VisitType.BOOTCAMP;
            game.WaitFor("page Auth/LoginMainPanel");
            return game;
        }

        [Theory]
        [InlineData("registerButton", "new@example.com", "page Bootcamp")]
        [InlineData("loginButton", "known@example.com", "page Map")]
        public void LoginOrRegisterGoesOnToBootcampOrMap(string button, string email, string page)
        {
            using var game = AtLogin();
            game.Run("type " + Form + "emailInput " + email);
            // With an email typed but no password, the chosen button must still be off.
            Assert.Contains("button " + Form + button + " (off)", game.Screen());
            game.Run("type " + Form + "passwordInput secret");
            game.Run("tap " + Form + button);

            string screen = game.WaitFor(page);
            Assert.DoesNotContain("page Auth", screen);
            Assert.Equal(email, game.state.ByToken(AuthService.GetAuthToken()).profile.email);
        }

        [Fact]
        public void WrongPasswordShowsAnErrorThenForgotPasswordSendsTheMail()
        {
            using var game = AtLogin();
            game.Run("type " + Form + "emailInput known@example.com");
            game.Run("type " + Form + "passwordInput wrong");
            game.Run("tap " + Form + "loginButton");

            string screen = game.WaitFor("text Modal/AlertModal/typeText: \"ERROR\"");
            Assert.Contains("page Auth/LoginMainPanel", screen);
            Assert.Null(AuthService.GetAuthToken());

            game.Run("tap " + Form + "forgotPasswordButton");
            game.WaitFor("text Modal/AlertModal/typeText: \"SUCCESS\"");
            // The success alert must close by itself within three and a half seconds.
            game.Run("wait 3.5");
            Assert.DoesNotContain("AlertModal", game.Screen());
        }
    }
}

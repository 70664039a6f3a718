using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartPlaysTheIntroThenShowsTheLogin()
        {
            using var game = new GameSession();
            game.WaitFor("page Auth/LoginMainPanel");
            Assert.Contains("button Auth/LoginMainPanel/loginButton (off)", game.Screen());
        }
    }
}

using System.IO;
using CYVANO.API;
using GameServer;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace Game.Tests
{
    public class Issue12ServerTests
    {
        static WebApplication Server(string file)
        {
            // Port 0 takes a free loopback port. The state file option is all that ties the two
            // servers of the test together.
            var server = ServerApp.Create(new[] { "--urls", "http://127.0.0.1:0", "--SERVER_STATE_FILE=" + file });
            server.StartAsync().GetAwaiter().GetResult();
            return server;
        }

        [Fact]
        public void ASecondServerOnTheSameFileKnowsTheAccountAndItsTokenSoTheNextStartGetsBackIn()
        {
            string file = Path.Combine(Directory.CreateTempSubdirectory("server-").FullName, "state.json"), dataPath;
            WebApplication first = Server(file);
            using (var game = new GameSession(server: first))
            {
                dataPath = game.dataPath;
                game.WaitFor("page Auth/LoginMainPanel");
                game.Run("type Auth/LoginMainPanel/emailInput me@example.org");
                game.Run("type Auth/LoginMainPanel/passwordInput secret");
                game.Run("tap Auth/LoginMainPanel/registerButton");
                game.WaitFor("page Bootcamp");
            }
            // A session handed a server never stops it, so the first server is stopped here,
            // before the second opens the same file.
            GameSession.Stop(first);

            WebApplication second = Server(file);
            try
            {
                using var again = new GameSession(dataPath: dataPath, server: second);
                again.WaitFor("page Bootcamp");
                Assert.DoesNotContain("page Auth", again.Screen());
                Assert.Equal("me@example.org", again.state.ByToken(AuthService.GetAuthToken()).profile.email);
            }
            finally
            {
                GameSession.Stop(second);
            }
        }
    }
}

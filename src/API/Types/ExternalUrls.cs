/*
 * Gathers the base addresses of the remote services the client calls, as static readonly strings
 * read when the type initializes. Services such as UsersService copy one into their own host field
 * and append endpoint paths to it.
 */
namespace CYVANO.API.Types
{
    public sealed class ExternalUrls
    {
        //real endpoints
        public static readonly string STATUS_API = "https://status-api.app.example";
        public static readonly string AUTH_API = "https://auth-api.app.example";
        public static readonly string BADGES_API = "https://badges-api.app.example";
        public static readonly string BATTLE_API = "https://battle-api.app.example";
        public static readonly string BEACONS_API = "https://beacons-api.app.example";
        public static readonly string ITEMS_API = "https://items-api.app.example";
        public static readonly string USERS_API = "https://users-api.app.example";
        public static readonly string STORE_API = "https://store-api.app.example";
        public static readonly string LEADERBOARDS_API = "https://leaderboards-api.app.example";

        /// <summary>
        /// Campaigns and achievements share one base address, so a change here must keep the routes
        /// of both services valid on that single host.
        /// </summary>
        public static readonly string CAMPAIGNS_API = "https://api.app.example";
        public static readonly string ACHIEVEMENTS_API = "https://api.app.example";

        public static readonly string ASSETS = "https://assets.app.example";
        public static readonly string SUPPORT = "https://support.app.example";
        public static readonly string PRIVACY = "https://www.app.example/privacy";

        public static readonly string NEWS = "https://news.app.example";
    }
}

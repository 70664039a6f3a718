/*
 * Reads leaderboard slices as RSG promises: either the top entries or the entries around a
 * position. Both use the current auth token and start a Get coroutine on the singleton instance.
 */
using RSG;
using CYVANO.API.Types;
using CYVANO.API.Model;
using CYVANO.Common.Services;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.API
{
	/// <summary>
	/// Leaderboards service resource
	/// </summary>
	public class LeaderboardsService : RequestSingleton<LeaderboardsService>
    {
        public static string host = ExternalUrls.LEADERBOARDS_API;

        /// <summary>
        /// In both templates, {0} takes the leaderboard id and {1} takes the amount, passed to
        /// CreateRoute in that order.
        /// </summary>
        public static string topEndpoint = "/leaderboard/{0}/top/{1}";
		public static string aroundEndpoint = "/leaderboard/{0}/around/{1}";

		public static IPromise<LeaderboardEntryCollection> GetEntriesTop(string leaderboardId, int amount)
		{
			return new Promise<LeaderboardEntryCollection>((resolve, reject) =>
			{
				var route = CreateRoute(topEndpoint, leaderboardId, amount);
				instance.StartCoroutine(Get<LeaderboardEntryCollection>(host, route, AuthService.GetAuthToken(), resolve, reject));
			});
		}

		public static IPromise<LeaderboardEntryCollection> GetEntriesAround(string leaderboardId, int amount)
		{
			return new Promise<LeaderboardEntryCollection>((resolve, reject) =>
			{
				var route = CreateRoute(aroundEndpoint, leaderboardId, amount);
				instance.StartCoroutine(Get<LeaderboardEntryCollection>(host, route, AuthService.GetAuthToken(), resolve, reject));
			});
		}
	}
}

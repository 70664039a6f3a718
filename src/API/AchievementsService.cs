/*
 * Wraps two authenticated GET requests to the achievements host in RSG promises. Each method
 * builds its endpoint inside the promise executor. It then starts the inherited Get coroutine on
 * the singleton instance, passing the stored auth token and the promise's resolve and reject
 * callbacks. GetAchievements can add optional query parameters, joined with "&" after a single
 * "?".
 */
using UnityEngine;
using System.Collections.Generic;
using RSG;

using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Services;
using CYVANO.Common.Utilities;


namespace CYVANO.API
{
	public class AchievementsService: RequestSingleton<AchievementsService>
	{
		public static string host = Types.ExternalUrls.ACHIEVEMENTS_API;
		public static string statsEndpoint = "/achievements/stats";
		public static string sinceEndpoint = "/achievements/achievements";

		public AchievementsService ()
		{

		}

		public static IPromise<Model.AchievementStats> GetStats()
		{
			return new RSG.Promise<Model.AchievementStats>((resolve, reject) => {   

				string _requestEndpoint = statsEndpoint;

				instance.StartCoroutine(Get<Model.AchievementStats>(host, _requestEndpoint, AuthService.GetAuthToken(), resolve, reject));
			});
		}


		/// <summary>
		/// afterDate accepts a string, which is sent as is, or a DateTime, which is sent as a Unix
		/// timestamp; any other type adds no parameter. Example: afterDate "abc" with onlyUnlocked
		/// true gives "/achievements/achievements?after=abc&amp;onlyUnlocked=true".
		/// </summary>
		public static IPromise<Model.AchievementsResult> GetAchievements(object afterDate = null, bool? onlyUnlocked = null)
		{
			return new RSG.Promise<Model.AchievementsResult>((resolve, reject) => {   

				string _requestEndpoint = sinceEndpoint;			
				List<string> _queryParameters = new List<string>();

				if (afterDate != null)
				{
					if (afterDate is string)
					{
						_queryParameters.Add("after=" + afterDate);
					}
					else if (afterDate is System.DateTime)
					{
						_queryParameters.Add("after=" + DateTimeUtils.ToUnixTimestamp((System.DateTime) afterDate));
					}
				}

				if(onlyUnlocked != null){
					// bool.ToString yields "True" or "False", so it is lowercased to "true" or
					// "false".
					_queryParameters.Add("onlyUnlocked=" + onlyUnlocked.Value.ToString().ToLower());
				}

				// With no parameters the bare endpoint is sent, with no trailing "?".
				if(_queryParameters.Count > 0){
					_requestEndpoint += "?" + string.Join("&", _queryParameters.ToArray());
				}

				instance.StartCoroutine(Get<Model.AchievementsResult>(host, _requestEndpoint, AuthService.GetAuthToken(), resolve, reject));
			});
		}


	}
}

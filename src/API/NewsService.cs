using System.Text.RegularExpressions;
using RSG;
using CYVANO.API.Types;
using CYVANO.API.Model;
using CYVANO.Common.Utilities;
using CYVANO.Common.Services;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.API
{
	/// <summary>
	/// News service resource
	/// </summary>
	public class NewsService : RequestSingleton<NewsService>
	{
        public static string host = ExternalUrls.NEWS;

        public static string currentRefEndpoint = "/api/v2";
		/// <summary>
		/// The query is already URL-encoded; only {0} is replaced, and it is replaced with the ref
		/// string.
		/// </summary>
		public static string newsPagesEndpoint = "/api/v2/documents/search?ref={0}&q=%5B%5Bat(document.type%2C+%22news%22)%5D%5D#format=json";

		/// <summary>
		/// Gets the ref.
		/// Promise with parsed ref string from prismic.
		/// This ref string uses for getting news list.
		/// </summary>
		/// <returns>The ref.</returns>
		public static IPromise<string> GetCurrentRef()
		{
			return new Promise<string>((resolve, reject) =>
			{
				var route = currentRefEndpoint;
				// The content service is called without an auth token, and the response is read as
				// a raw string so the ref can be pulled out with a pattern.
				instance.StartCoroutine(Get<string>(host, route, null, resolve, reject));
			}).Then(result => 
			{
				// Group 1 of refPattern holds the captured ref, which callers pass on to
				// GetNewsPages.
				var match = Patterns.refPattern.Match(result);
				return match.Success ? match.Groups[1].Value : null;
			});
		}

		/// <summary>
		/// Gets the news list.
		/// </summary>
		/// <returns>The news list.</returns>
		/// <param name="currentRef">Current reference.</param>
		public static IPromise<NewsPagesCollection> GetNewsPages(string currentRef)
		{
			return new Promise<NewsPagesCollection>((resolve, reject) =>
			{
				// currentRef is expected to come from GetCurrentRef.
				var route = CreateRoute(newsPagesEndpoint, currentRef);
				instance.StartCoroutine(Get<NewsPagesCollection>(host, route, null, resolve, reject));
			});
		}
	}
}

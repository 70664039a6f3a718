/*
 * Sends store receipts for server-side processing and fetches the webstore address, each as an RSG
 * promise settled by a Get or Post coroutine on the singleton instance. Both use the current auth
 * token against the store host.
 */
using RSG;
using CYVANO.API.Types;
using CYVANO.API.Model;
using CYVANO.Common.Services;
using CYVANO.Common.DesignPatterns;
using UnityEngine;

namespace CYVANO.API
{
    /// <summary>
    /// Game store (webstore) service resource
    /// </summary>
    public class GameStoreService : RequestSingleton<GameStoreService>
    {
        private static string host = ExternalUrls.STORE_API;
        
        private static string processEndpoint = "/process";
		private static string webstoreEndpoint = "/webstore";
		
        public static IPromise<PurchaseProcessResponse> Process(string receipt)
        {
			return new Promise<PurchaseProcessResponse>((resolve, reject) =>
			{
				var route = processEndpoint;
                // The receipt is inserted without quoting or escaping, so the caller must pass a
                // ready JSON value. For example, "abc" with its quotes gives {"receipt":"abc"}.
                var data = @"{""receipt"":" + receipt + "}";
                // The assembled body is written both to the Unity console and to DebugService.
                Debug.Log(data);
                DebugService.instance.Log(data);
				var request = instance.StartCoroutine(Post<PurchaseProcessResponse>(host, route, AuthService.GetAuthToken(), data, resolve, reject));
			});
		}

        public static IPromise<WebstoreResult> GetWebstoreUrl()
        {
            return new Promise<WebstoreResult>((resolve, reject) =>
            {
                var route = webstoreEndpoint;
                var request = instance.StartCoroutine(Get<WebstoreResult>(host, route, AuthService.GetAuthToken(), resolve, reject));
            });
        }
	}
}

/*
 * Wraps the campaigns HTTP API as static methods that each return an RSG promise: list all
 * campaigns, fetch one, or post a subscribe, decline or notify action for a campaign id. Every
 * method builds a route from an endpoint field, reads the current auth token, and starts a Get or
 * Post coroutine on the singleton instance. It hands that coroutine the promise's resolve and
 * reject callbacks, so settling the promise is left to the request. The host and endpoint fields
 * are public, static and writable, so changing them redirects every later call.
 */
using RSG;
using CYVANO.API.Types;
using CYVANO.API.Model;
using CYVANO.Common.Services;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.API
{
    /// <summary>
    /// Campaign service resource
    /// </summary>
    public class CampaignService : RequestSingleton<CampaignService>
    {
        public static string host = ExternalUrls.CAMPAIGNS_API;

        public static string campaignsEndpoint = "/campaigns/rest/campaigns";
        /// <summary>
        /// The single-campaign templates carry one {0} placeholder, which the methods below fill
        /// with the campaign id through CreateRoute.
        /// </summary>
        public static string campaignEndpoint = "/campaigns/rest/campaign/{0}";
        public static string subscribeEndpoint = "/campaigns/rest/campaign/{0}/subscribe";
        public static string declineEndpoint = "/campaigns/rest/campaign/{0}/decline";
        public static string notifiedEndpoint = "/campaigns/rest/campaign/{0}/notify";

		public static IPromise<CampaignCollection> GetCampaigns()
		{
			return new Promise<CampaignCollection>((resolve, reject) =>
			{
                var route = campaignsEndpoint;
                instance.StartCoroutine(Get<CampaignCollection>(host, route, AuthService.GetAuthToken(), resolve, reject));
			});
		}

        public static IPromise<Campaign> GetCampaign(string campaignId)
        {
            return new Promise<Campaign>((resolve, reject) =>
            {
                var route = CreateRoute(campaignEndpoint, campaignId);
                instance.StartCoroutine(Get<Campaign>(host, route, AuthService.GetAuthToken(), resolve, reject));
            });
        }

        /// <summary>
        /// Subscribe, Decline and Notified differ only in the endpoint template. Each posts to the
        /// campaign's action route and expects the updated Campaign back.
        /// </summary>
        public static IPromise<Campaign> Subscribe(string campaignId)
        {
            return new Promise<Campaign>((resolve, reject) =>
            {
                var route = CreateRoute(subscribeEndpoint, campaignId);
                // Null takes the slot where GameStoreService.Process passes its JSON body, so
                // these actions send no payload beyond the route and token.
                instance.StartCoroutine(Post<Campaign>(host, route, AuthService.GetAuthToken(), null, resolve, reject));
            });
        }

        public static IPromise<Campaign> Decline(string campaignId)
        {
            return new Promise<Campaign>((resolve, reject) =>
            {
                var route = CreateRoute(declineEndpoint, campaignId);
                instance.StartCoroutine(Post<Campaign>(host, route, AuthService.GetAuthToken(), null, resolve, reject));
            });
        }

        public static IPromise<Campaign> Notified(string campaignId)
        {
            return new Promise<Campaign>((resolve, reject) =>
            {
                var route = CreateRoute(notifiedEndpoint, campaignId);
                instance.StartCoroutine(Post<Campaign>(host, route, AuthService.GetAuthToken(), null, resolve, reject));
            });
        }
	}
}

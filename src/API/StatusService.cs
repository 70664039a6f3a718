/*
 * Fetches service status as an RSG promise. UpdateStatus then pushes the fetched result to
 * subscribers of the instance event statusUpdated.
 */
using RSG;
using CYVANO.API.Types;
using CYVANO.API.Model;
using CYVANO.Common.Services;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.API
{
    /// <summary>
    /// Status service.
    /// </summary>
    public class StatusService : RequestSingleton<StatusService>
    {
        public delegate void StatusEvent(Status status);
        public event StatusEvent statusUpdated;

        public static string host = ExternalUrls.STATUS_API;

        public static string statusEndpoint = "/status";

        public static IPromise<Status> GetStatus()
        {
            return new Promise<Status>((resolve, reject) =>
            {
                var route = CreateRoute(statusEndpoint);
                instance.StartCoroutine(Get<Status>(host, route, AuthService.GetAuthToken(), resolve, reject));
            });
        }

        public static void UpdateStatus()
        {
            // Only a successful fetch reaches this callback, so subscribers are not told about
            // failed requests.
            GetStatus().Then(status =>
            {
                // The null check skips the call when no handler is subscribed.
                if (instance.statusUpdated != null)
                {
                    instance.statusUpdated(status);
                }
            });
        }
    }
}

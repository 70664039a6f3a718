/*
 * Calls the users host's internal routes to add or set energy and add credits, each returning the
 * resulting UserStats through an RSG promise. Each request sends the user's auth token and also
 * the static serverAuthToken as a trailing argument, and each uses GET even though it changes
 * values.
 */
using RSG;
using CYVANO.API.Types;
using CYVANO.API.Model;
using CYVANO.Common.Services;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.API
{
    /// <summary>
    /// Server internal API service resource
    /// Usually it shouldn't be used in the client game.
    /// </summary>
    public class InternalService : RequestSingleton<InternalService>
    {
        public static string host = ExternalUrls.USERS_API;

        public static string energyAddEndpoint = "/internal/energy/add";
        public static string energySetEndpoint = "/internal/energy/set";
        public static string creditsAddEndpoint = "/internal/credits/add";

        public static string serverAuthToken = "SERVER_AUTH_TOKEN_PLACEHOLDER";

        public static IPromise<UserStats> AddEnergy(int percentage = 25)
        {
            return new Promise<UserStats>((resolve, reject) =>
            {
                // The amount is appended as the last path segment. The default of 25 gives
                // "/internal/energy/add/25", and a negative value would give
                // "/internal/energy/add/-25".
                var route = energyAddEndpoint + "/" + percentage;
                // This call adds -1 and serverAuthToken after the reject callback. SetEnergy and
                // AddCredits repeat the same pattern.
                instance.StartCoroutine(Get<UserStats>(host, route, AuthService.GetAuthToken(), resolve, reject, -1, serverAuthToken));
            });
        }

        public static IPromise<UserStats> SetEnergy(int percentage = 100)
        {
            return new Promise<UserStats>((resolve, reject) =>
            {
                var route = energySetEndpoint + "/" + percentage;
                instance.StartCoroutine(Get<UserStats>(host, route, AuthService.GetAuthToken(), resolve, reject, -1, serverAuthToken));
            });
        }
        
        public static IPromise<UserStats> AddCredits(int value)
        {
            return new Promise<UserStats>((resolve, reject) =>
            {
                var route = creditsAddEndpoint + "/" + value;
                instance.StartCoroutine(Get<UserStats>(host, route, AuthService.GetAuthToken(), resolve, reject, -1, serverAuthToken));
            });
        }
    }
}

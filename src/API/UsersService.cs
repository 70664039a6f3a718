/*
 * Fetches and updates the signed-in user's profile, stats and country list, and keeps the last
 * result of each in static caches shared by every caller. Each request is a promise whose executor
 * starts a coroutine on the singleton instance with the token from AuthService. The promise's Then
 * step stores the reply in the cache before passing it on. Tutorial visit flags are bits in the
 * profile's tutorialState. Start must run first: it loads the config that GetProfile reads and
 * begins a stats poll every sixty seconds.
 */
using UnityEngine;
using UnityEngine.Networking;

using CYVANO.Common.Components;
using CYVANO.Common.DataStores;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.Navigation;

using CYVANO.API.Model;
using CYVANO.API.Types;

using RSG;

namespace CYVANO.API
{
    public class UsersService : RequestSingleton<UsersService>
    {
        public static string host = ExternalUrls.USERS_API;
        public static string profileEndpoint = "/profile";
        public static string statsEndpoint = "/stats";
        public static string countriesEndpoint = "/countries";

        public delegate void StatsEvent(UserStats userStats);
        public event StatsEvent statsUpdated;

        /// <summary>
        /// This field is set in Start and read by GetProfile's success step, so Start has to have
        /// run before any profile reply arrives.
        /// </summary>
        private static MasterConfig masterConfig;
        /// <summary>
        /// The caches are cleared together by ClearCache and replaced only by a successful reply; a
        /// failed request leaves the previous value in place.
        /// </summary>
        private static UserProfile cachedProfile = null;
        private static UserStats cachedStats = null;
        private static CountryCollection cachedCountries = null;

        void Start()
        {
            masterConfig = ConfigManager.instance.getConfig("MasterConfig", true) as MasterConfig;

            // Kickoff in-app recurring stats polling
            InvokeRepeating("UpdateStats", 0f, 60f);
        }

        /// <summary>
        /// This call defaults to a network fetch, unlike the stats and country calls, which default
        /// to the cache. Pass true to reuse cachedProfile when one is present.
        /// </summary>
        public static IPromise<UserProfile> GetProfile(bool fromCache = false)
        {
            if(fromCache == true && cachedProfile != null) {
                return Promise<UserProfile>.Resolved(cachedProfile);
            }

            return new Promise<UserProfile>((resolve, reject) =>
            {
                var route = CreateRoute(profileEndpoint);
                // Coroutines need a MonoBehaviour, so each request runs on the singleton instance.
                UsersService.instance.StartCoroutine(
                    Get(host, route, AuthService.GetAuthToken(), resolve, reject)
                );
            })
            .Then(userProfile => {
                cachedProfile = userProfile;

                if(masterConfig.debugMode) {
                }

                return cachedProfile;
            });
        }

        /// <summary>
        /// Sends the whole profile serialized as JSON, then caches the server's reply rather than
        /// the object passed in.
        /// </summary>
        public static IPromise<UserProfile> PatchProfile(UserProfile profile)
        {
            return new Promise<UserProfile>((resolve, reject) =>
            {
                var route = CreateRoute(profileEndpoint);
                var data = JsonUtility.ToJson(profile);

                UsersService.instance.StartCoroutine(
                    Post<UserProfile>(host, route, AuthService.GetAuthToken(), data, resolve, reject)
                );
            })
            .Then(userProfile => {
                cachedProfile = userProfile;
                return cachedProfile;
            });
        }

        public static IPromise<UserStats> GetUserStats(bool fromCache = true)
        {
            if(fromCache && cachedStats != null) {
                return Promise<UserStats>.Resolved(cachedStats);
            }

            return new Promise<UserStats>((resolve, reject) =>
            {
                var route = CreateRoute(statsEndpoint);
                UsersService.instance.StartCoroutine(
                    Get(host, route, AuthService.GetAuthToken(), resolve, reject)
                );
            })
            .Then(userStats => {
                cachedStats = userStats;
                return cachedStats;
            });
        }

        public static IPromise<CountryCollection> GetCountries(bool fromCache = true)
        {
            if(fromCache && cachedCountries != null) {
                return Promise<CountryCollection>.Resolved(cachedCountries);
            }

            return new Promise<CountryCollection>((resolve, reject) =>
            {
                var route = CreateRoute(countriesEndpoint);
                UsersService.instance.StartCoroutine(
                    Get(host, route, AuthService.GetAuthToken(), resolve, reject)
                );
            })
            .Then(countryCollection => {
                cachedCountries = countryCollection;
                return cachedCountries;
            });
        }

        /// <summary>
        /// Resolves with the country whose code equals the argument, or with null when none
        /// matches, because List.Find yields null for a missing reference-type entry. A failed
        /// country fetch also resolves with null instead of rejecting.
        /// </summary>
        public static IPromise<Country> GetCountry(string code, bool fromCache = true)
        {
            if(fromCache && cachedCountries != null) {
                return Promise<Country>.Resolved(
                    cachedCountries.countries.Find(
                        countryEntry => countryEntry.code == code
                    )
                );
            }

            return new Promise<Country>((resolve, reject) =>
            {
                GetCountries(fromCache)
                .Then(countryCollection => {
                    resolve(countryCollection.countries.Find(
                        countryEntry => countryEntry.code == code
                    ));
                })
                .Catch(e => {
                    resolve(null);
                });
            });
        }

        /// <summary>
        /// Clearing the caches does not stop the stats poll, so the next tick refills cachedStats.
        /// </summary>
        public static void ClearCache()
        {
            cachedProfile = null;
            cachedStats = null;
            cachedCountries = null;
        }

        /// <summary>
        /// Reads the cached profile, sets or clears the visitType bits in tutorialState, and
        /// patches a copy. Example: a tutorialState of 5 with a visitType of 2 is not yet visited,
        /// so adding gives 5 | 2 = 7, and removing 2 from 7 gives 7 &amp; ~2 = 5. Adding a flag
        /// that is already set resolves at once without a request.
        /// </summary>
        public static IPromise<UserProfile> SetVisited(VisitType visitType, bool add=true)
        {
            return GetProfile(true).Then(userProfile => {
                var tutorialState = (VisitType)userProfile.tutorialState;
                var visited = (tutorialState & visitType) != 0;

                // Check if adding/removing is redundant
                if(add == true && visited == true) {
                    return Promise<UserProfile>.Resolved( userProfile );
                }

                // Update tutorialState accordingly
                if(add == true) {
                    tutorialState |= visitType;
                }
                else {
                    // Remove the visitType
                    tutorialState &= ~visitType;
                }

                // The cached profile changes only with the server's answer.
                var patch = JsonUtility.FromJson<UserProfile>( JsonUtility.ToJson( userProfile ) );
                patch.tutorialState = (int) tutorialState;
                return PatchProfile( patch );
            });
        }

        /// <summary>
        /// Resolves false without any request when no auth token exists. Otherwise it reads the
        /// cached profile; on failure it shows the server error modal and logs the error.
        /// </summary>
        public static IPromise<bool> GetVisited(VisitType visitType)
        {
            if(AuthService.HasAuthToken() == false) {
                return Promise<bool>.Resolved(false);
            }

            return GetProfile(true).Then(userProfile => {
                var tutorialState = (VisitType) userProfile.tutorialState;
                var visited = (tutorialState & visitType) != 0;

                return visited;
            })
            .Catch(e => {
                HandleServerError();

                Debug.Log("UsersService :: GetVisitied failed :: " + e);
            });
        }

        /// <summary>
        /// Zeroes every visit bit in one patch. The profile it changes is the one GetProfile
        /// returned, which is the cached object when a cache exists.
        /// </summary>
        public static IPromise<UserProfile> ClearVisited()
        {
            return GetProfile(true).Then(userProfile => {
                userProfile.tutorialState = 0;
                return PatchProfile( userProfile );
            });
        }

        /// <summary>
        /// InvokeRepeating calls this method by name, so renaming it stops the poll. It always
        /// fetches fresh stats and raises statsUpdated only when there is a subscriber.
        /// </summary>
        public void UpdateStats()
        {
            GetUserStats(false).Then(userStats => {
                if(UsersService.instance.statsUpdated != null) {
                    UsersService.instance.statsUpdated.Invoke(userStats);
                }
            });
        }

        /// <summary>
        /// Shows a modal with a backdrop; dismissing it reloads the whole app, whatever data the
        /// dismissal carries.
        /// </summary>
        private static void HandleServerError()
        {
            var modalPage = PageManager.instance.CreateModal("ServerErrorModal", "TRY TO RECONNECT", new ModalOptions{
                showBackdrop = true
            });

            modalPage.OnDidDismiss((data) => {
                Common.Components.App.instance.Reload();
            });

            modalPage.Present();
        }
    }
}

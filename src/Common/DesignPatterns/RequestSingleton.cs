using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace CYVANO.Common.DesignPatterns
{
    /// <summary>
    /// Singleton base of the API services: JSON requests to host + endpoint, run as coroutines on
    /// the service instance. The answer is parsed with JsonUtility (Get/Post of string give the raw
    /// body); an HTTP error or a network failure rejects.
    /// </summary>
    public class RequestSingleton<T> : Singleton<T> where T : MonoBehaviour
    {
        private const string serverAuthTokenHeader = "X-Server-Auth-Token";

        /// <summary>
        /// Every caller passes p as -1 (or not at all); it changes nothing.
        /// </summary>
        public static IEnumerator Get<TR>(string host, string endpoint, string authToken, Action<TR> resolve, Action<Exception> reject, int p = -1, string serverAuthToken = null)
        {
            using (var request = UnityWebRequest.Get(host + endpoint))
            {
                if (serverAuthToken != null) request.SetRequestHeader(serverAuthTokenHeader, serverAuthToken);

                yield return Send(request, authToken, resolve, reject);
            }
        }

        /// <summary>
        /// postData is a JSON text or null for an empty body.
        /// </summary>
        public static IEnumerator Post<TR>(string host, string endpoint, string authToken, string postData, Action<TR> resolve, Action<Exception> reject)
        {
            using (var request = new UnityWebRequest(host + endpoint, "POST"))
            {
                if (postData != null)
                {
                    request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData));
                    request.SetRequestHeader("Content-Type", "application/json");
                }
                request.downloadHandler = new DownloadHandlerBuffer();

                yield return Send(request, authToken, resolve, reject);
            }
        }

        public static string CreateRoute(string format, params object[] args)
        {
            return string.Format(format, args);
        }

        private static IEnumerator Send<TR>(UnityWebRequest request, string authToken, Action<TR> resolve, Action<Exception> reject)
        {
            if (!string.IsNullOrEmpty(authToken)) request.SetRequestHeader("Authorization", "Bearer " + authToken);

            yield return request.SendWebRequest();

            string body = request.downloadHandler.text;
            if (request.responseCode < 200 || request.responseCode >= 300 || !string.IsNullOrEmpty(request.error))
            {
                reject(new Exception(string.Format("{0} {1} failed ({2} {3}): {4}", request.method, request.url, request.responseCode, request.error, body)));
                yield break;
            }

            TR result;
            try
            {
                result = typeof(TR) == typeof(string) ? (TR)(object)body : JsonUtility.FromJson<TR>(body);
            }
            catch (Exception e)
            {
                reject(e);
                yield break;
            }
            resolve(result);
        }
    }
}

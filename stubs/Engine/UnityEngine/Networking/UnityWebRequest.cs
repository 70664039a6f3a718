// Stand-in for the Unity engine: UnityWebRequest, real HTTP with HttpClient on a background task. The device's network
// is pointed at this machine: https://NAME.app.example/... goes to $GAME_SERVER_URL with header X-Api-Host: NAME;
// no other host is called. Results become visible at the start of the next frame, as the engine's are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        const string ApiSuffix = ".app.example";

        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };
        static readonly List<UnityWebRequest> inFlight = new List<UnityWebRequest>();

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityWebRequestAsyncOperation operation;
        Task task;
        CancellationTokenSource cancel;
        // Filled by the background task, published at the next frame.
        long pendingCode;
        byte[] pendingData;
        string pendingError;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        /// <summary>
        /// Unity throws InvalidOperationException when url, method, downloadHandler or
        /// uploadHandler is set after SendWebRequest; this stub has no such check.
        /// </summary>
        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        /// <summary>
        /// Unity throws on a null or empty header name, and throws InvalidOperationException once
        /// the request is sent; this stub stores any name at any time, and a later value replaces
        /// an earlier one.
        /// </summary>
        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;
        public string GetRequestHeader(string name) => requestHeaders.TryGetValue(name, out string v) ? v : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be changed");
            operation = new UnityWebRequestAsyncOperation();
            cancel = new CancellationTokenSource();
            lock (inFlight) inFlight.Add(this);
            byte[] body = uploadHandler?.data;
            string contentType = GetRequestHeader("Content-Type") ?? uploadHandler?.contentType;
            task = Task.Run(() => Run(body, contentType, cancel.Token));
            return operation;
        }

        public void Abort()
        {
            cancel?.Cancel();
        }

        async Task Run(byte[] body, string contentType, CancellationToken token)
        {
            try
            {
                if (!Uri.TryCreate(url, UriKind.Absolute, out Uri target)) throw new HttpRequestException("Cannot resolve destination host");
                if (target.IsFile)
                {
                    ReadLocalFile(target.LocalPath);
                    return;
                }
                if ((target.Scheme != "http" && target.Scheme != "https") || !target.Host.EndsWith(ApiSuffix, StringComparison.OrdinalIgnoreCase))
                    throw new HttpRequestException("Cannot resolve destination host");
                string apiHost = target.Host.Substring(0, target.Host.Length - ApiSuffix.Length);
                string server = (Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080").TrimEnd('/');
                using (var message = new HttpRequestMessage(new HttpMethod(method), server + target.PathAndQuery))
                {
                    message.Headers.TryAddWithoutValidation("X-Api-Host", apiHost);
                    foreach (var h in requestHeaders)
                        if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    if (body != null)
                    {
                        message.Content = new ByteArrayContent(body);
                        if (contentType != null) message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    using (HttpResponseMessage response = await client.SendAsync(message, token))
                    {
                        pendingData = await response.Content.ReadAsByteArrayAsync(token);
                        pendingCode = (long)response.StatusCode;
                        if (pendingCode >= 400) pendingError = "HTTP/1.1 " + pendingCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                pendingError = "Request aborted";
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException)
            {
                pendingError = e is HttpRequestException && e.Message == "Cannot resolve destination host" ? e.Message : "Cannot connect to destination host";
            }
        }

        void ReadLocalFile(string path)
        {
            if (File.Exists(path))
            {
                pendingData = File.ReadAllBytes(path);
                pendingCode = 200;
            }
            else pendingError = "Cannot connect to destination host";
        }

        // Start of a frame: finished requests show their results and complete their operations.
        internal static void Publish()
        {
            UnityWebRequest[] done;
            lock (inFlight)
            {
                done = inFlight.Where(r => r.task.IsCompleted).ToArray();
                foreach (var r in done) inFlight.Remove(r);
            }
            foreach (UnityWebRequest r in done) r.Finish();
        }

        void Finish()
        {
            responseCode = pendingCode;
            error = pendingError;
            if (pendingData != null && downloadHandler != null)
            {
                try { downloadHandler.Receive(pendingData); }
                catch (Exception e) { error = e.Message; }
            }
            isDone = true;
            operation.isDone = true;
        }

        internal static void WaitForAll(TimeSpan limit)
        {
            Task[] tasks;
            lock (inFlight) tasks = inFlight.Select(r => r.task).ToArray();
            if (tasks.Length > 0) Task.WaitAll(tasks, limit);
        }

        internal static void Forget()
        {
            lock (inFlight)
            {
                foreach (var r in inFlight) r.cancel.Cancel();
                inFlight.Clear();
            }
        }

        public void Dispose()
        {
            if (!isDone && task != null) Abort();
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }
    }
}

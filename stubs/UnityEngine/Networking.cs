// Stand-in for Unity's UnityEngine.Networking (the engine is not on this machine): real HTTP through HttpClient; completion is seen on the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes;
        public byte[] data { get { return bytes; } }
        public string text { get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); } }
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        internal string url;
        AssetBundle bundle;
        public DownloadHandlerAssetBundle(string url, uint crc) { this.url = url; }
        // Any downloaded file stands for a bundle; its assets are blank objects named as asked.
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && isDone && bytes != null) bundle = new AssetBundle { name = url.Substring(url.LastIndexOf('/') + 1) };
                return bundle;
            }
        }
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return www.downloadHandler is DownloadHandlerAssetBundle h && www.result == UnityWebRequest.Result.Success ? h.assetBundle : null;
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public const string kHttpVerbGET = "GET";
        static readonly HttpClient client = new HttpClient();

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        /// <summary>
        /// Progress is only 0 or 1 here, while Unity reports fractional download progress as bytes
        /// arrive.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer()); }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }
        /// <summary>
        /// Always null here, unlike Unity, which returns the named header of the received response.
        /// </summary>
        public string GetResponseHeader(string name) { return null; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            Task.Run(async () =>
            {
                byte[] body = null; long code = 0; string err = null; Result res;
                try
                {
                    var msg = new HttpRequestMessage(new HttpMethod(method), url);
                    foreach (var h in headers) msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    // A timeout of 0 waits up to five minutes here, while in Unity 0 means no
                    // timeout at all.
                    using (var cts = new System.Threading.CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromMinutes(5)))
                    using (var resp = await client.SendAsync(msg, cts.Token))
                    {
                        code = (long)resp.StatusCode;
                        body = await resp.Content.ReadAsByteArrayAsync();
                        res = resp.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                        if (!resp.IsSuccessStatusCode) err = "HTTP/1.1 " + code + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    res = Result.ConnectionError;
                    err = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
                }
                Engine.context.Post(_ =>
                {
                    responseCode = code; error = err; result = res; isDone = true;
                    if (downloadHandler != null) { downloadHandler.bytes = body; downloadHandler.isDone = true; }
                    op.Finish();
                }, null);
            });
            return op;
        }

        /// <summary>
        /// Empty here: the request keeps running and still completes, whereas Unity's Abort stops
        /// it and ends it with an error.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) { return GetAssetBundle(uri, 0u, 0u); }
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return GetAssetBundle(uri, 0u, crc); }
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc));
        }
    }
}

// Stand-in for the Unity engine: UnityWebRequest and WWW, doing real HTTP through HttpClient, which
// follows the standard proxy setting (HTTP_PROXY, or HttpClient.DefaultProxy). A request completes
// when it is sent, so the game's coroutines resume on the next frame.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
        internal byte[] data;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string url;

        UnityWebRequest(string url)
        {
            this.url = url;
        }

        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        /// <summary>
        /// Blocks the caller until the response arrives or 10 seconds pass, unlike Unity, whose
        /// request runs in the background and has no timeout unless one is set.
        /// </summary>
        public UnityWebRequestAsyncOperation Send()
        {
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                using HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url));
                downloadHandler.data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                downloadHandler.text = System.Text.Encoding.UTF8.GetString(downloadHandler.data);
                if (!response.IsSuccessStatusCode)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                isNetworkError = true;
                error = e.Message;
            }
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            var request = Networking.UnityWebRequest.Get(url);
            request.Send();
            error = request.error;
            bytes = request.downloadHandler.data;
        }

        public string error { get; }
        public byte[] bytes { get; }
        public override bool keepWaiting => false;

        public void Dispose()
        {
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.Networking web requests (real HTTP(S) through HttpClient, file:// from disk).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    // The transfer runs on a background task; its outcome is handed to the frame loop (EngineLoop.Post),
    // where result, error, the download handler and isDone change and the operation completes.
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private const string kHttpVerbGET = "GET";
        private const string kHttpVerbPOST = "POST";

        private static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { UseCookies = false })
        {
            Timeout = System.Threading.Timeout.InfiniteTimeSpan
        };

        private readonly string m_Url;
        private readonly string m_Method;
        private readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();
        private UnityWebRequestAsyncOperation m_Operation;
        private CancellationTokenSource m_Cancel;
        private bool m_Disposed;

        internal UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            m_Url = url;
            m_Method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        /// <summary>
        /// Read-only from outside in this stub, unlike Unity, where downloadHandler has a public
        /// setter and can be replaced before sending.
        /// </summary>
        public DownloadHandler downloadHandler { get; private set; }

        /// <summary>
        /// This stub has no check on assignment, unlike Unity, which throws once the request has
        /// been sent.
        /// </summary>
        public UploadHandler uploadHandler { get; set; }

        public string error { get; private set; }

        public bool isDone { get; private set; }

        public Result result { get; private set; } = Result.InProgress;

        // Seconds; 0 means no time limit.
        public int timeout { get; set; }

        public static UnityWebRequest Get(string uri) =>
            new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        public static UnityWebRequest PostWwwForm(string uri, string form)
        {
            UploadHandler upload = null;
            if (!string.IsNullOrEmpty(form))
                upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(form)) { m_ContentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public static string EscapeURL(string s) => s == null ? null : WebUtility.UrlEncode(s);

        /// <summary>
        /// This stub has none of Unity's checks: Unity throws for a null or empty name, for a null
        /// value, and once the request has been sent.
        /// </summary>
        public void SetRequestHeader(string name, string value)
        {
            m_Headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            m_Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin request");
            m_Operation = new UnityWebRequestAsyncOperation();
            m_Cancel = new CancellationTokenSource();
            var request = new Transfer
            {
                Url = m_Url,
                Method = m_Method,
                Headers = m_Headers.ToArray(),
                Body = uploadHandler?.m_Data,
                BodyType = uploadHandler?.m_ContentType,
                Timeout = timeout,
                Cancel = m_Cancel.Token
            };
            Task.Run(request.RunSafe).ContinueWith(t => EngineLoop.Post(() => Complete(t.Result)));
            return m_Operation;
        }

        // Aborts a transfer still running; the request then completes as a connection error.
        public void Dispose()
        {
            if (m_Disposed) return;
            m_Disposed = true;
            if (m_Operation != null && !isDone) m_Cancel.Cancel();
        }

        private void Complete(Outcome outcome)
        {
            m_Cancel.Dispose();
            error = outcome.Error;
            if (outcome.Error != null && outcome.StatusCode == 0)
            {
                result = Result.ConnectionError;
            }
            else
            {
                result = outcome.StatusCode >= 400 ? Result.ProtocolError : Result.Success;
                if (downloadHandler != null)
                {
                    string processingError = downloadHandler.Receive(outcome.Body ?? Array.Empty<byte>(), m_Url, result == Result.Success);
                    if (processingError != null && result == Result.Success)
                    {
                        result = Result.DataProcessingError;
                        error = processingError;
                    }
                }
            }
            isDone = true;
            m_Operation.Complete();
        }

        private struct Outcome
        {
            public long StatusCode;
            public byte[] Body;
            public string Error;
        }

        private sealed class Transfer
        {
            public string Url;
            public string Method;
            public KeyValuePair<string, string>[] Headers;
            public byte[] Body;
            public string BodyType;
            public int Timeout;
            public CancellationToken Cancel;

            public async Task<Outcome> RunSafe()
            {
                try
                {
                    return await Run();
                }
                catch (Exception e)
                {
                    return new Outcome { Error = e.Message };
                }
            }

            private async Task<Outcome> Run()
            {
                if (!TryResolve(Url, out var uri)) return new Outcome { Error = "Cannot resolve destination host" };
                if (uri.IsFile) return ReadFile(uri);
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                    return new Outcome { Error = "Unsupported Protocol" };

                using var timer = Timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(Timeout)) : new CancellationTokenSource();
                using var linked = CancellationTokenSource.CreateLinkedTokenSource(timer.Token, Cancel);
                try
                {
                    using var message = new HttpRequestMessage(new HttpMethod(Method), uri);
                    if (Body != null) message.Content = new ByteArrayContent(Body);
                    string contentType = BodyType;
                    foreach (var header in Headers)
                    {
                        if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = header.Value;
                        else if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                            message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    if (message.Content != null && contentType != null)
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);

                    using var response = await s_Client.SendAsync(message, HttpCompletionOption.ResponseContentRead, linked.Token);
                    var body = await response.Content.ReadAsByteArrayAsync(linked.Token);
                    var status = (int)response.StatusCode;
                    string error = status >= 400 ? "HTTP/1.1 " + status + " " + response.ReasonPhrase : null;
                    return new Outcome { StatusCode = status, Body = body, Error = error };
                }
                catch (OperationCanceledException)
                {
                    return new Outcome { Error = Cancel.IsCancellationRequested ? "Request aborted" : "Request timeout" };
                }
                catch (HttpRequestException e) when (e.InnerException is System.Net.Sockets.SocketException se
                                                     && se.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound)
                {
                    return new Outcome { Error = "Cannot resolve destination host" };
                }
                catch (HttpRequestException)
                {
                    return new Outcome { Error = "Cannot connect to destination host" };
                }
            }

            private static bool TryResolve(string url, out Uri uri)
            {
                uri = null;
                if (string.IsNullOrEmpty(url)) return false;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri)) return true;
                // No scheme: taken as an http address.
                return Uri.TryCreate("http://" + url, UriKind.Absolute, out uri);
            }

            private Outcome ReadFile(Uri uri)
            {
                var path = uri.LocalPath;
                try
                {
                    return new Outcome { StatusCode = 200, Body = File.ReadAllBytes(path) };
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    return new Outcome { Error = "Cannot connect to destination host" };
                }
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) =>
            new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null);
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// The audioType argument is ignored in this stub, unlike Unity, which uses it to decode
        /// the downloaded data into the clip.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest(uri, "GET", new DownloadHandlerAudioClip(), null);
    }
}

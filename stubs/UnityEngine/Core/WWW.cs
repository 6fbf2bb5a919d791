// Stand-in for the Unity engine: WWW, a web request done with HttpClient (or a file:// read); a coroutine can yield it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : YieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static int inFlight;

        // Requests not yet answered (while there are some, the frame loop keeps to real time).
        internal static int InFlight { get { return Volatile.Read(ref inFlight); } }

        // The server stand-in on this machine answers within a frame: a request lands (isDone, its answer readable) at the
        // start of the frame after the one that made it; the frame waits for the answer up to LandWithin of real time, and
        // one that takes longer lands at the first frame start after its answer. Requests go out one at a time, in the
        // order they were made.
        static readonly TimeSpan LandWithin = TimeSpan.FromSeconds(10);
        static readonly List<WWW> unlanded = new List<WWW>();
        static Task lastSent = Task.CompletedTask;

        readonly string requestUrl;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly DateTime made = DateTime.UtcNow;
        readonly Task answered;
        volatile bool done;
        bool landed;
        string requestError;
        byte[] responseBytes = new byte[0];
        Dictionary<string, string> headersReceived = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            requestUrl = url;
            var sent = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
            Interlocked.Increment(ref inFlight);
            lock (unlanded)
            {
                answered = lastSent = lastSent.ContinueWith(_ => Run(url, postData, sent), TaskScheduler.Default).Unwrap();
                unlanded.Add(this);
            }
        }

        // Called by the frame loop at the start of each frame.
        internal static void Land()
        {
            lock (unlanded)
            {
                foreach (var w in unlanded.ToArray())
                {
                    TimeSpan left = LandWithin - (DateTime.UtcNow - w.made);
                    if (!w.done && left > TimeSpan.Zero) w.answered.Wait(left);
                    if (!w.done) continue;
                    w.landed = true;
                    unlanded.Remove(w);
                }
            }
        }

        async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = Uri.UnescapeDataString(url.Substring("file://".Length));
                    if (File.Exists(path)) responseBytes = File.ReadAllBytes(path);
                    else requestError = "Couldn't open file " + path;
                    return;
                }
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                {
                    requestError = "<url> malformed";
                    return;
                }
                var message = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
                if (postData != null)
                {
                    message.Content = new ByteArrayContent(postData);
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                foreach (var h in headers)
                {
                    if (message.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        message.Content.Headers.Remove(h.Key);
                        message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using (var response = await client.SendAsync(message, cancel.Token).ConfigureAwait(false))
                {
                    var received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    received["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers) received[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in response.Content.Headers) received[h.Key] = string.Join(", ", h.Value);
                    headersReceived = received;
                    responseBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        requestError = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (TaskCanceledException)
            {
                requestError = cancel.IsCancellationRequested ? "aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                requestError = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                done = true;
                Interlocked.Decrement(ref inFlight);
            }
        }

        public string url { get { return requestUrl; } }

        public bool isDone { get { return landed; } }

        public string error { get { return landed ? requestError : null; } }

        public byte[] bytes { get { return landed ? responseBytes : new byte[0]; } }

        public string text { get { return landed ? Encoding.UTF8.GetString(responseBytes) : ""; } }

        public Dictionary<string, string> responseHeaders
        {
            get { return landed ? headersReceived : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); }
        }

        // The image itself is not decoded: a blank texture of the image's size.
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s ?? "").Replace("%20", "+");
        }

        public void Dispose()
        {
            if (!done) cancel.Cancel();
        }
    }
}

// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest, handlers), WWW and WWWForm: not Unity's code,
// a stand-in written from the game's calls. Requests are real HTTP through HttpClient, run in the background
// and finished on the main loop (the first frame after the reply arrives). Each host name the code names is
// sent to a local address set by StandIn.HostNet.Map; an unmapped host fails as a network error and no
// request ever leaves for the internet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine.Networking
{
    public abstract class DownloadHandler : IDisposable
    {
        byte[] m_Data;
        public byte[] data => m_Data;
        public string text => m_Data == null ? "" : new StreamReader(new MemoryStream(m_Data), Encoding.UTF8, true).ReadToEnd();
        public bool isDone { get; private set; }
        internal void Receive(byte[] body) { m_Data = body; isDone = true; }
        public virtual void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public abstract class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public sealed class UnityWebRequest : IDisposable
    {
        internal readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();
        internal CancellationTokenSource m_Abort;
        Dictionary<string, string> m_ResponseHeaders;
        UnityWebRequestAsyncOperation m_Op;
        bool m_Disposed;

        public UnityWebRequest(string url) : this(url, "GET") { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public string url { get; set; }
        public string method { get; set; }
        /// <summary>Seconds before the request is aborted; 0 waits for ever.</summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer() };
            var body = formData.data;
            if (body.Length > 0) r.uploadHandler = new UploadHandlerRaw(body) { contentType = formData.headers["Content-Type"] };
            return r;
        }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            m_Headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            m_Headers.Add(new KeyValuePair<string, string>(name, value ?? ""));
        }

        /// <summary>The headers of the reply (names compared without case), or null before there is one.</summary>
        public Dictionary<string, string> GetResponseHeaders() => m_ResponseHeaders;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
            if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            m_Op = new UnityWebRequestAsyncOperation { webRequest = this };
            HostNet.Start(this);
            return m_Op;
        }

        internal void Finish(HostNet.Reply reply)
        {
            responseCode = reply.status;
            m_ResponseHeaders = reply.headers;
            error = reply.error;
            if (error == null && reply.status >= 400) error = "HTTP/1.1 " + reply.status + " " + reply.reason;
            downloadHandler?.Receive(reply.body ?? Array.Empty<byte>());
            isDone = true;
            m_Op.Complete();
        }

        // Aborts a request still under way: it finishes on the next frame with the error "Request aborted".
        public void Dispose()
        {
            if (m_Disposed) return;
            m_Disposed = true;
            m_Abort?.Cancel();
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }
    }
}

namespace UnityEngine
{
    /// <summary>Fields for a form POST, encoded as application/x-www-form-urlencoded.</summary>
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }

    /// <summary>The old download class: a GET started by the constructor, waited for by yielding it.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Networking.UnityWebRequest request;
        public WWW(string url)
        {
            this.url = url;
            request = Networking.UnityWebRequest.Get(url);
            request.SendWebRequest();
        }
        public string url { get; }
        public override bool keepWaiting => !request.isDone;
        /// <summary>Null on success; the network error, or "404 Not Found" for an HTTP error status.</summary>
        public string error => !request.isDone ? null
            : request.responseCode >= 400 ? request.error.Substring("HTTP/1.1 ".Length) : request.error;
        public byte[] bytes => request.isDone ? request.downloadHandler.data ?? Array.Empty<byte>() : Array.Empty<byte>();
        public void Dispose() => request.Dispose();
    }
}

namespace StandIn
{
    /// <summary>Host side (not Unity API): where the game's web requests go, and what they were.</summary>
    public static class HostNet
    {
        static readonly Dictionary<string, Uri> map = new Dictionary<string, Uri>(StringComparer.OrdinalIgnoreCase);
        static readonly List<(UnityEngine.Networking.UnityWebRequest request, Task<Reply> task)> inFlight = new List<(UnityEngine.Networking.UnityWebRequest, Task<Reply>)>();
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { AllowAutoRedirect = false, UseProxy = false, UseCookies = false })
        { Timeout = Timeout.InfiniteTimeSpan };

        /// <summary>Every request the game sent ("METHOD url" as the game named it), in order.</summary>
        public static readonly List<string> Sent = new List<string>();

        /// <summary>Sends requests for <paramref name="host"/> (a host name, or a URL whose host is taken) to
        /// <paramref name="target"/>: its scheme, host and port (and path, as a prefix) replace the URL's.</summary>
        public static void Map(string host, string target)
        {
            if (host.Contains("://")) host = new Uri(host).Host;
            map[host] = new Uri(target);
        }
        public static void Unmap(string host) => map.Remove(host);

        /// <summary>Blocks until every request under way has its reply (the game sees it on the next frame). False on timeout.</summary>
        public static bool WaitPending(int timeoutMs = 10000)
        {
            var tasks = inFlight.Select(f => (Task)f.task).ToArray();
            return tasks.Length == 0 || Task.WaitAll(tasks, timeoutMs);
        }

        // The mapped address of a URL; a URL already on a mapped target passes as it is; null for any other host.
        internal static Uri Resolve(Uri uri)
        {
            if (map.TryGetValue(uri.Host, out var t))
                return new UriBuilder(uri) { Scheme = t.Scheme, Host = t.Host, Port = t.Port, Path = t.AbsolutePath.TrimEnd('/') + uri.AbsolutePath }.Uri;
            return map.Values.Any(v => Uri.Compare(v, uri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0) ? uri : null;
        }

        internal sealed class Reply
        {
            public int status; public string reason, error; public byte[] body; public Dictionary<string, string> headers;
            public static Reply Fail(string error) => new Reply { error = error };
        }

        internal static void Start(UnityEngine.Networking.UnityWebRequest r)
        {
            Sent.Add(r.method + " " + r.url);
            Task<Reply> task;
            if (!Uri.TryCreate(r.url, UriKind.Absolute, out var uri) || uri.Scheme != "http" && uri.Scheme != "https")
                task = Task.FromResult(Reply.Fail("Malformed URL"));
            else if ((uri = Resolve(uri)) == null)
                task = Task.FromResult(Reply.Fail("Cannot resolve destination host"));
            else
            {
                r.m_Abort = new CancellationTokenSource();
                var up = r.uploadHandler;
                task = Fetch(r.method, uri, up?.data, up?.contentType ?? "application/octet-stream", r.m_Headers.ToList(), r.timeout, r.m_Abort.Token);
            }
            inFlight.Add((r, task));
        }

        static async Task<Reply> Fetch(string method, Uri uri, byte[] body, string contentType, List<KeyValuePair<string, string>> headers, int timeout, CancellationToken abort)
        {
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(abort);
            if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
            try
            {
                for (int hops = 0; ; hops++)
                {
                    using var msg = new HttpRequestMessage(new HttpMethod(method), uri);
                    if (body != null)
                    {
                        msg.Content = new ByteArrayContent(body);
                        msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    foreach (var h in headers)
                        if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                        {
                            msg.Content.Headers.Remove(h.Key);
                            msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    using var resp = await client.SendAsync(msg, cts.Token).ConfigureAwait(false);
                    int code = (int)resp.StatusCode;
                    // Redirects are followed here (up to 32, as Unity) so that each hop goes through the map too.
                    if (code is 301 or 302 or 303 or 307 or 308 && resp.Headers.Location != null && hops < 32)
                    {
                        uri = Resolve(new Uri(uri, resp.Headers.Location));
                        if (uri == null) return Reply.Fail("Cannot resolve destination host");
                        if (code == 303 || code is 301 or 302 && method == "POST") { method = "GET"; body = null; }
                        continue;
                    }
                    var bytes = await resp.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
                    var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var h in resp.Headers.Concat(resp.Content.Headers)) hs[h.Key] = string.Join(", ", h.Value);
                    return new Reply { status = code, reason = resp.ReasonPhrase ?? "", body = bytes, headers = hs };
                }
            }
            catch (OperationCanceledException) { return Reply.Fail(abort.IsCancellationRequested ? "Request aborted" : "Request timeout"); }
            catch (HttpRequestException) { return Reply.Fail("Cannot connect to destination host"); }
            catch (Exception ex) { return Reply.Fail(ex.Message); }
        }

        // Hands finished replies to their requests on the main loop.
        static void Step()
        {
            foreach (var f in inFlight.Where(f => f.task.IsCompleted).ToList())
            {
                inFlight.Remove(f);
                try { f.request.Finish(f.task.Result); }
                catch (Exception ex) { Engine.Report(ex); }
            }
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.AfterUpdate += dt => Step();
            Engine.ResetHooks += () =>
            {
                foreach (var f in inFlight) f.request.m_Abort?.Cancel();
                inFlight.Clear();
                Sent.Clear();
                map.Clear();
            };
        }
    }
}

// Stand-in for Unity's WWW and WWWForm: real HTTP requests (HttpClient), sent only to loopback addresses
// after the URL map has been applied. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Form fields for a POST, sent as application/x-www-form-urlencoded.</summary>
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    /// <summary>
    /// An HTTP request started at construction: GET, or POST with a form. Yield it to wait until it is done;
    /// text, bytes and error wait for it when read earlier. error is null on success, the status line (e.g.
    /// "404 Not Found") for an HTTP error status, or a message when no answer came. Redirects are not followed.
    /// Before sending, the longest matching URL prefix is replaced, from the setting STATSIMS_URLMAP
    /// ("prefix=replacement;prefix2=replacement2") and from urlMap (host entry point; it wins over the setting
    /// for the same prefix). A URL whose host is then not loopback fails at once with "stand-in: no network".
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>Host/tests: URL prefix → replacement, e.g. "http://localhost/" → "http://127.0.0.1:5123/".</summary>
        public static readonly Dictionary<string, string> urlMap = new Dictionary<string, string>();

        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = false })
        { Timeout = TimeSpan.FromSeconds(30) };

        sealed class Result { public byte[] bytes = new byte[0]; public string error; }

        readonly Task<Result> task;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            string target = Map(url ?? "");
            if (!Uri.TryCreate(target, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                task = Task.FromResult(new Result { error = "malformed URL: " + target });
            else if (!IsLoopback(uri))
                task = Task.FromResult(new Result { error = "stand-in: no network" });
            else
                task = Send(uri, postData, headers, cancel.Token);
        }

        public string url { get; }
        public bool isDone { get { return task.IsCompleted; } }
        // A yielded request resumes its coroutine in the frame after it was made, its answer awaited then
        // (loopback only), so runs don't depend on how fast the machine answers.
        public override bool keepWaiting { get { return Time.frameCount == startFrame || !task.Wait(TimeSpan.FromSeconds(30)); } }
        readonly int startFrame = Time.frameCount;
        public byte[] bytes { get { return task.Result.bytes; } }
        public string error { get { return task.Result.error; } }
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        /// <summary>Aborts the request if it is still running.</summary>
        public void Dispose() { if (!task.IsCompleted) cancel.Cancel(); }

        static string Map(string url)
        {
            var map = new Dictionary<string, string>();
            string setting = Environment.GetEnvironmentVariable("STATSIMS_URLMAP");
            if (!string.IsNullOrEmpty(setting))
                foreach (string pair in setting.Split(';'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0) map[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
                }
            lock (urlMap) foreach (var p in urlMap) map[p.Key] = p.Value;
            foreach (var p in map.OrderByDescending(p => p.Key.Length))
                if (url.StartsWith(p.Key, StringComparison.Ordinal)) return p.Value + url.Substring(p.Key.Length);
            return url;
        }

        static bool IsLoopback(Uri uri)
        {
            if (uri.HostNameType == UriHostNameType.Dns) return uri.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase);
            return IPAddress.TryParse(uri.DnsSafeHost, out IPAddress ip) && IPAddress.IsLoopback(ip);
        }

        static async Task<Result> Send(Uri uri, byte[] postData, Dictionary<string, string> headers, CancellationToken ct)
        {
            var r = new Result();
            try
            {
                using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        foreach (var h in headers ?? new Dictionary<string, string>())
                            if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    using (HttpResponseMessage response = await client.SendAsync(request, ct).ConfigureAwait(false))
                    {
                        r.bytes = await response.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
                        int code = (int)response.StatusCode;
                        if (code >= 400) r.error = code + " " + (string.IsNullOrEmpty(response.ReasonPhrase) ? Words(response.StatusCode) : response.ReasonPhrase);
                    }
                }
            }
            catch (OperationCanceledException) { r.error = ct.IsCancellationRequested ? "Request aborted" : "Request timeout"; }
            catch (HttpRequestException ex) { r.error = "Cannot connect to destination host (" + ex.Message + ")"; }
            catch (Exception ex) { r.error = ex.Message; }
            return r;
        }

        // "NotFound" → "Not Found", for answers that carry no reason phrase.
        static string Words(HttpStatusCode code)
        {
            string s = code.ToString();
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (i > 0 && char.IsUpper(s[i])) sb.Append(' ');
                sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }
}

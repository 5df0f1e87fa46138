// Stands in for the web host of the app's three servers: one loopback HttpListener that hands each request to api.php, datasets.php or appreg.php by the path's last segment.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Services
{
    /// <summary>
    /// The replacement services on http://127.0.0.1:PORT/. Any prefix path works: only the last
    /// segment (api.php, datasets.php, appreg.php) picks the service; anything else is a 404.
    /// </summary>
    public class Server : IDisposable
    {
        private readonly HttpListener _listener;
        private readonly Task _loop;
        private readonly RecordsApi _records = new RecordsApi();
        private readonly DatasetApi _datasets = new DatasetApi();
        private readonly AppRegistry _registry = new AppRegistry();

        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

        /// <summary>The data strings saved through api.php, in the order received.</summary>
        public IReadOnlyList<string> Records { get { return _records.Records; } }

        /// <summary>The registrations made through api.php, as "key|mode|userID".</summary>
        public IReadOnlyList<string> Registrations { get { return _records.Registrations; } }

        private Server(HttpListener listener, int port)
        {
            _listener = listener;
            Port = port;
            _loop = Task.Run(acceptLoop);
        }

        /// <summary>
        /// Starts listening on 127.0.0.1:port; port 0 picks a free one (retrying if it is taken
        /// between the pick and the bind).
        /// </summary>
        public static Server Start(int port = 0)
        {
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : freePort();
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    listener.Start();
                    return new Server(listener, p);
                }
                catch (HttpListenerException)
                {
                    listener.Close();
                    if (port != 0 || attempt >= 10)
                        throw;
                }
            }
        }

        private static int freePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int p = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return p;
        }

        public void Dispose()
        {
            try
            {
                _listener.Stop();
                _listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            _loop.Wait(TimeSpan.FromSeconds(2));
        }

        private async Task acceptLoop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // Stopped or closed ends the loop; any other failure loses only that request.
                    if (!_listener.IsListening)
                        return;
                    continue;
                }
                _ = Task.Run(() => serve(ctx));
            }
        }

        private void serve(HttpListenerContext ctx)
        {
            Reply reply;
            try
            {
                Request req = Request.Read(ctx.Request);
                string path = ctx.Request.Url.AbsolutePath;
                string name = path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();
                switch (name)
                {
                    case "api.php": reply = _records.Handle(req); break;
                    case "datasets.php": reply = _datasets.Handle(req); break;
                    case "appreg.php": reply = _registry.Handle(req); break;
                    default: reply = Reply.Text(404, "not found: " + path); break;
                }
            }
            catch (Exception e)
            {
                reply = Reply.Text(500, "error: " + e.Message);
            }
            try
            {
                byte[] body = Encoding.UTF8.GetBytes(reply.Body);
                ctx.Response.StatusCode = reply.Status;
                ctx.Response.ContentType = reply.ContentType;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
                // The client went away or the listener stopped mid-answer.
                try { ctx.Response.Abort(); } catch (Exception) { }
            }
        }
    }

    /// <summary>An answer: status, text body and its content type.</summary>
    internal class Reply
    {
        public int Status;
        public string Body;
        public string ContentType;

        public static Reply Text(int status, string body)
        {
            return new Reply { Status = status, Body = body, ContentType = "text/plain; charset=utf-8" };
        }

        public static Reply Of(int status, string body, string contentType)
        {
            return new Reply { Status = status, Body = body, ContentType = contentType };
        }
    }

    /// <summary>
    /// A request's method and fields: the query string, and the body when it is a form
    /// (application/x-www-form-urlencoded or multipart/form-data). Field looks in the form first.
    /// </summary>
    internal class Request
    {
        public string Method;
        public Dictionary<string, string> Query = new Dictionary<string, string>();
        public Dictionary<string, string> Form = new Dictionary<string, string>();

        public string Field(string name)
        {
            string v;
            if (Form.TryGetValue(name, out v) || Query.TryGetValue(name, out v))
                return v;
            return null;
        }

        public static Request Read(HttpListenerRequest http)
        {
            Request req = new Request { Method = http.HttpMethod };
            parseUrlEncoded(http.Url.Query.TrimStart('?'), req.Query);
            if (!http.HasEntityBody)
                return req;
            string body;
            using (StreamReader reader = new StreamReader(http.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            string type = http.ContentType ?? "";
            if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                parseMultipart(body, type, req.Form);
            else
                parseUrlEncoded(body, req.Form);
            return req;
        }

        private static void parseUrlEncoded(string text, Dictionary<string, string> into)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                into[key] = value;
            }
        }

        private static void parseMultipart(string body, string contentType, Dictionary<string, string> into)
        {
            string boundary = null;
            foreach (string part in contentType.Split(';'))
            {
                string p = part.Trim();
                if (p.StartsWith("boundary=", StringComparison.OrdinalIgnoreCase))
                    boundary = p.Substring(9).Trim('"');
            }
            if (boundary == null)
                return;
            foreach (string section in body.Split(new string[] { "--" + boundary }, StringSplitOptions.None))
            {
                int split = section.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (split < 0)
                    continue;
                string headers = section.Substring(0, split);
                Match name = Regex.Match(headers, ";\\s*name=(?:\"([^\"]*)\"|([^;\\s]+))", RegexOptions.IgnoreCase);
                if (!name.Success)
                    continue;
                string value = section.Substring(split + 4);
                if (value.EndsWith("\r\n", StringComparison.Ordinal))
                    value = value.Substring(0, value.Length - 2);
                into[name.Groups[1].Success ? name.Groups[1].Value : name.Groups[2].Value] = value;
            }
        }
    }
}

// Stand-in of the online platform's server: HTTP on 127.0.0.1, in-memory state, the paths the platform SDK (002) sends.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlatformServer
{
    /// <summary>
    /// One server on http://127.0.0.1:{port}. Each service lives under its own first path segment
    /// (/eve, /pandora, /auth, /storage, /groupchat, /social, /config, /message, /matchmaker,
    /// /asset, and the room lobby /rooms, whose calls name the caller in a "credential" parameter); the environment switcher address given to the client's Federation is {BaseUrl}/eve.
    /// </summary>
    public class Server : IDisposable
    {
        public const string PortSetting = "IXTAREX_PLATFORM_PORT";

        private readonly HttpListener listener = new HttpListener();
        private readonly CancellationTokenSource stopping = new CancellationTokenSource();

        public string BaseUrl { get; }
        public string EnvironmentSwitcherUrl => BaseUrl + "/eve";
        public State State { get; }

        private Server(int port, State state)
        {
            BaseUrl = $"http://127.0.0.1:{port}";
            State = state;
            State.BaseUrl = BaseUrl;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            Task.Run(Accept);
        }

        /// <summary>Starts a server on 127.0.0.1; port 0 takes a free port.</summary>
        public static Server Start(int port, State state = null)
        {
            return new Server(port == 0 ? FreePort() : port, state ?? new State());
        }

        /// <summary>The port from the IXTAREX_PLATFORM_PORT setting, or 0 (a free port).</summary>
        public static int PortFromSetting()
        {
            return int.TryParse(Environment.GetEnvironmentVariable(PortSetting), out var port) ? port : 0;
        }

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : PortFromSetting();
            using (var server = Start(port))
            {
                Console.WriteLine($"Platform server stand-in on {server.BaseUrl} (environment switcher {server.EnvironmentSwitcherUrl}). Enter to stop.");
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            stopping.Cancel();
            State.CloseStreams();
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        private async Task Accept()
        {
            while (!stopping.IsCancellationRequested)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (stopping.IsCancellationRequested || !listener.IsListening)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private async Task Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var call = await Call.Read(context.Request);
                Reply reply;
                var failure = State.TakeFailure(call.Service + "/" + string.Join("/", call.Path));
                if (failure != 0)
                    reply = Reply.Error(failure, "injected failure");
                else if (call.Service == "groupchat" && call.Path.Length == 3 && call.Path[2] == "listen" && context.Request.HttpMethod == "GET")
                {
                    await Chat.Listen(State, call, response, stopping.Token);
                    return;
                }
                else
                    reply = Route(call);
                await reply.Write(response);
            }
            catch (Exception e)
            {
                try { await Reply.Error(500, e.Message).Write(response); } catch (Exception) { }
            }
        }

        private Reply Route(Call call)
        {
            lock (State)
            {
                if (!State.Authenticate(call) && !Anonymous(call))
                    return Reply.Error(401, "invalid or missing access token");
                switch (call.Service)
                {
                    case "eve": return Federation.Eve(State, call);
                    case "pandora": return Federation.Pandora(State, call);
                    case "asset": return Federation.Asset(State, call);
                    case "auth": return Auth.Handle(State, call);
                    case "storage": return Storage.Handle(State, call);
                    case "groupchat": return Chat.Handle(State, call);
                    case "social": return Social.Handle(State, call);
                    case "config": return Misc.Crm(State, call);
                    case "message": return Misc.Messages(State, call);
                    case "matchmaker": return Misc.Rooms(State, call);
                    case "rooms": return Lobby.Handle(State, call);
                    default: return Reply.Error(404, "unknown service " + call.Service);
                }
            }
        }

        private static bool Anonymous(Call call)
        {
            switch (call.Service)
            {
                case "eve":
                case "pandora":
                case "asset":
                case "rooms":
                    return true;
                case "auth":
                    return call.PathIs("authorize") || (call.Method == "GET" && call.Path.Length == 2 && call.Path[0] == "users" && !call.Has("access_token"));
                default:
                    return false;
            }
        }
    }

    /// <summary>One request: service, path segments, and the parameters of query and form.</summary>
    public class Call
    {
        public string Method;
        public string Service;
        public string[] Path;
        public Dictionary<string, string> Parameters = new Dictionary<string, string>();
        public NameValueHeaders Headers;
        public Account Account;
        public HashSet<string> Scopes = new HashSet<string>();

        public static async Task<Call> Read(HttpListenerRequest request)
        {
            var segments = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            var call = new Call
            {
                Method = request.HttpMethod,
                Service = segments[0],
                Path = segments.Skip(1).ToArray(),
                Headers = new NameValueHeaders(request.Headers),
            };
            AddPairs(call.Parameters, request.Url.Query.TrimStart('?'));
            if (request.HasEntityBody)
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    AddPairs(call.Parameters, await reader.ReadToEndAsync());
            }
            return call;
        }

        private static void AddPairs(Dictionary<string, string> into, string text)
        {
            foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var i = pair.IndexOf('=');
                var key = Uri.UnescapeDataString((i < 0 ? pair : pair.Substring(0, i)).Replace('+', ' '));
                into[key] = i < 0 ? "" : Uri.UnescapeDataString(pair.Substring(i + 1).Replace('+', ' '));
            }
        }

        public bool Has(string key) => Parameters.ContainsKey(key);
        public string Get(string key, string fallback = null) => Parameters.TryGetValue(key, out var v) ? v : fallback;
        public int GetInt(string key, int fallback) => int.TryParse(Get(key), out var v) ? v : fallback;
        public bool GetBool(string key, bool fallback = false) => bool.TryParse(Get(key), out var v) ? v : fallback;

        public bool PathIs(params string[] segments)
        {
            if (segments.Length != Path.Length)
                return false;
            for (int i = 0; i < segments.Length; i++)
            {
                if (segments[i] != "*" && segments[i] != Path[i])
                    return false;
            }
            return true;
        }
    }

    public class NameValueHeaders
    {
        private readonly System.Collections.Specialized.NameValueCollection headers;

        public NameValueHeaders(System.Collections.Specialized.NameValueCollection headers)
        {
            this.headers = headers;
        }

        public string this[string name] => headers[name];
    }

    /// <summary>An answer: status, JSON or text body, extra headers.</summary>
    public class Reply
    {
        public int Status = 200;
        public string Body = "";
        public string ContentType = "application/json";
        public Dictionary<string, string> Headers = new Dictionary<string, string>();

        public static Reply Json(JToken body, int status = 200) => new Reply { Status = status, Body = body?.ToString(Formatting.None) ?? "" };
        public static Reply Text(string body) => new Reply { Body = body, ContentType = "text/plain" };
        public static Reply Error(int status, string message) => Json(new JObject { ["error"] = message }, status);
        public static Reply NotFound(string what) => Error(404, what + " not found");

        public async Task Write(HttpListenerResponse response)
        {
            response.StatusCode = Status;
            response.ContentType = ContentType;
            foreach (var header in Headers)
                response.Headers[header.Key] = header.Value;
            var bytes = Encoding.UTF8.GetBytes(Body);
            response.ContentLength64 = bytes.Length;
            await response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}

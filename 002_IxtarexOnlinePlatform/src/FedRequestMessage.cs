/*
 * Defines the request type for platform services and the HTTP handler that turns it into the
 * request actually sent. A caller builds a FedRequestMessage from a service, a relative path and
 * named parameters. FedRequestHandler then finds the base address, gets an access token from the
 * session and places the parameters in the query string or a form body. It copies the headers and
 * sends a fresh HttpRequestMessage under a timeout. RequestValue formats parameter values as
 * invariant-culture strings, and the response extension turns non-2xx statuses into
 * OnlineRequestFailedException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.RestAPI;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// A request to a platform service. Path is relative to the service's located address (or a
    /// full URL the platform gave, such as a chat room's listen URL). Parameters go into the query
    /// string of GET and DELETE requests and into the form body of the others. With a session and
    /// a scope, FedRequestHandler adds the session's access token for that scope.
    /// </summary>
    public class FedRequestMessage : HttpRequestMessage
    {
        /// <summary>
        /// For calls made without a session: there is no session or scope, so the handler adds no
        /// access token.
        /// </summary>
        public FedRequestMessage(OnlineService service, string path, string datacenter, string clientId)
            : base(HttpMethod.Get, PlaceholderUri(service, path))
        {
            Service = service;
            Path = path;
            Datacenter = datacenter;
            ClientId = clientId;
        }

        public FedRequestMessage(OnlineService service, string path, Session session, string scope = null)
            : base(HttpMethod.Get, PlaceholderUri(service, path))
        {
            Service = service;
            Path = path;
            Session = session;
            Scope = scope;
            // The client id comes from the session; a null session leaves it null.
            ClientId = session?.ClientId;
        }

        public OnlineService Service { get; }
        public string Path { get; }
        public Session Session { get; }
        public string Scope { get; }
        public string Datacenter { get; }
        public string ClientId { get; }
        public RequestParameters Parameters { get; } = new RequestParameters();

        /// <summary>Unset (0) uses the federation's default; -1 waits without limit.</summary>
        public AsyncTimeout Timeout { get; set; }

        private static Uri PlaceholderUri(OnlineService service, string path)
        {
            if (path != null && path.StartsWith("http"))
                return new Uri(path);
            return new Uri("https://" + (service.ToString().Length > 0 ? service.ToString() : "service") + "/" + (path ?? "").TrimStart('/'));
        }
    }

    public class RequestParameters : Dictionary<string, RequestValue>
    {
        public override string ToString()
        {
            // Leaves out the access_token and password entries, so {a=1, access_token=t} prints as
            // {a=1}.
            return "{" + string.Join(", ", this.Where(x => x.Key != "access_token" && x.Key != "password").Select(x => x.Key + "=" + x.Value)) + "}";
        }
    }

    public class RequestValue
    {
        public RequestValue(object value)
        {
            Value = value;
        }

        public object Value { get; }

        /// <summary>
        /// These conversions let callers assign plain values, as in Parameters["limit"] = 10.
        /// </summary>
        public static implicit operator RequestValue(string value) => new RequestValue(value);
        public static implicit operator RequestValue(int value) => new RequestValue(value);
        public static implicit operator RequestValue(long value) => new RequestValue(value);
        public static implicit operator RequestValue(bool value) => new RequestValue(value);
        /// <summary>
        /// A Credential is stored already formatted as its string.
        /// </summary>
        public static implicit operator RequestValue(Credential value) => new RequestValue(value.ToString());

        public override string ToString()
        {
            switch (Value)
            {
                case null:
                    return null;
                // Booleans are written in lowercase, not as the "True" or "False" that
                // bool.ToString gives.
                case bool b:
                    return b ? "true" : "false";
                case string s:
                    return s;
                // Numbers and other formattable values use the invariant culture, so 1.5 stays
                // "1.5" under any locale.
                case IFormattable f:
                    return f.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return Value.ToString();
            }
        }
    }

    /// <summary>
    /// Turns a FedRequestMessage into the HTTP request sent: locates the service, adds the access
    /// token, writes the parameters and applies the request's timeout.
    /// </summary>
    public class FedRequestHandler : DelegatingHandler
    {
        private readonly Federation federation;

        public FedRequestHandler(HttpMessageHandler innerHandler, Federation federation) : base(innerHandler)
        {
            this.federation = federation;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
        {
            var fedRequest = RequestHandler.OriginalOf(request) as FedRequestMessage;
            // Requests that do not resolve to a FedRequestMessage pass through unchanged.
            if (fedRequest == null)
                return await base.SendAsync(request, ct);

            string baseUrl = null;
            // A full URL in Path is used as given; otherwise the base address comes from the
            // federation.
            if (!fedRequest.Path.StartsWith("http"))
            {
                // The environment switcher's address is built from the federation's settings;
                // every other service is located asynchronously.
                baseUrl = fedRequest.Service == OnlineService.EnvironmentSwitcher
                    ? Federation.FormatUri(federation.EnvironmentSwitcher, federation.DefaultProtocol)
                    : await federation.LocateService(fedRequest.Service, ct: ct);
            }

            if (fedRequest.Session != null && !string.IsNullOrEmpty(fedRequest.Scope))
            {
                // The scope is split on spaces, so "chat config" asks for a token covering both.
                // The token then travels as an ordinary access_token parameter.
                var token = await fedRequest.Session.GetAccessToken(fedRequest.Scope.Split(' '), ct: ct);
                fedRequest.Parameters["access_token"] = token;
            }

            // Parameters with a null value are dropped rather than sent empty.
            var parameters = fedRequest.Parameters.Where(x => x.Value?.Value != null)
                .Select(x => new KeyValuePair<string, string>(x.Key, x.Value.ToString())).ToList();
            var url = baseUrl == null ? fedRequest.Path : baseUrl + "/" + fedRequest.Path.TrimStart('/');
            // Parameters go into the query for GET and DELETE, and also when the request already
            // has content, which is then kept. Otherwise they become a form-encoded body.
            var inQuery = request.Method == HttpMethod.Get || request.Method == HttpMethod.Delete || request.Content != null;
            if (inQuery && parameters.Count > 0)
            {
                var query = string.Join("&", parameters.Select(x => Uri.EscapeDataString(x.Key) + "=" + Uri.EscapeDataString(x.Value)));
                // Uses & when the URL already has a query, so a given "…?a=1" plus b=2 becomes
                // "…?a=1&b=2".
                url += (url.Contains("?") ? "&" : "?") + query;
            }

            var outgoing = new HttpRequestMessage(request.Method, url)
            {
                Content = inQuery ? request.Content : new FormUrlEncodedContent(parameters),
            };
            // Only request headers are copied. TryAddWithoutValidation keeps values that the typed
            // header parsers would reject.
            foreach (var header in request.Headers)
                outgoing.Headers.TryAddWithoutValidation(header.Key, header.Value);
            // Records the final address on the original request, so messages built from its
            // RequestUri show where it was really sent.
            fedRequest.RequestUri = new Uri(url);

            // A zero timeout means the federation default. Only a positive result sets a deadline,
            // so -1 waits until ct is canceled.
            var timeoutMS = fedRequest.Timeout.Milliseconds != 0 ? fedRequest.Timeout.Milliseconds : federation.DefaultTimeoutMS;
            // The linked source cancels on either the caller's token or the deadline, and it is
            // disposed once the send completes.
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
            {
                if (timeoutMS > 0)
                    cts.CancelAfter(timeoutMS);
                return await base.SendAsync(outgoing, cts.Token);
            }
        }
    }

    public class FederationJsonSerializerSettings : JsonSerializerSettings
    {
        public FederationJsonSerializerSettings()
        {
            // Null properties are omitted when writing, and date strings are read as
            // DateTimeOffset so their offsets are kept.
            NullValueHandling = NullValueHandling.Ignore;
            DateParseHandling = DateParseHandling.DateTimeOffset;
        }
    }

    internal static class HttpResponseMessageExtensions
    {
        /// <summary>Throws OnlineRequestFailedException, carrying the response, for a status other than 2xx.</summary>
        public static void EnsureSuccessStatusCode(this HttpResponseMessage response, HttpRequestMessage request, string file, string member, int line)
        {
            // The message names the method, the final URL, the numeric and named status, and then
            // the caller's file name, line and member in parentheses.
            if (!response.IsSuccessStatusCode)
                throw new OnlineRequestFailedException($"Request {request?.Method} {request?.RequestUri} failed with {(int)response.StatusCode} {response.StatusCode} ({System.IO.Path.GetFileName(file)}:{line} {member})", response, request);
        }
    }
}

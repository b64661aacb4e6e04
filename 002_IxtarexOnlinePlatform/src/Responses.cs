/*
 * Holds the result and error types of platform requests. JsonResponse keeps a parsed body together
 * with its Date and ETag. ObjectResponse<T> converts that body into a typed value and keeps the
 * ETag. Configuration and Datacenters parse the environment switcher's replies into a status with
 * a service map, and into a datacenter list. The exception types share IOnlineRequestException, so
 * callers can read a Reason from a failure and a cancellation alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public class JsonResponse
    {
        public JsonResponse(JToken token, DateTimeOffset date, EntityTagHeaderValue etag)
        {
            Token = token;
            Date = date;
            ETag = etag;
        }

        public JToken Token { get; }
        public DateTimeOffset Date { get; }
        public EntityTagHeaderValue ETag { get; }
    }

    public class ObjectResponse<T>
    {
        public ObjectResponse(JsonResponse response)
        {
            // An absent body gives default(T), such as null for classes and 0 for int.
            Value = response.Token == null ? default(T) : response.Token.ToObject<T>();
            ETag = response.ETag;
        }

        /// <summary>
        /// For values that were not read from a response; ETag stays null.
        /// </summary>
        public ObjectResponse(T value)
        {
            Value = value;
        }

        public T Value { get; }
        public EntityTagHeaderValue ETag { get; }
    }

    /// <summary>
    /// The datacenter's service addresses ({"status": ..., "services": {name: address}}), read
    /// from the environment switcher.
    /// </summary>
    public class Configuration
    {
        public enum ConfigStatus
        {
            Ok,
            Maintenance,
        }

        public Configuration(string json)
        {
            var o = JObject.Parse(json);
            // Only "maintenance", in any letter case, marks maintenance; any other or missing
            // status counts as Ok.
            Status = string.Equals((string)o["status"], "maintenance", StringComparison.OrdinalIgnoreCase) ? ConfigStatus.Maintenance : ConfigStatus.Ok;
            // A missing or non-object "services" key gives an empty map.
            Services = ((o["services"] as JObject) ?? new JObject()).Properties().ToDictionary(x => x.Name, x => (string)x.Value);
        }

        public ConfigStatus Status { get; }
        public Dictionary<string, string> Services { get; }
    }

    /// <summary>The datacenters offered to a client id: [{"name": ..., "prefered": bool}].</summary>
    public class Datacenters
    {
        public class Datacenter
        {
            public string Name { get; set; }
            public bool Prefered { get; set; }
        }

        public Datacenters(string json)
        {
            // A missing "prefered" flag counts as false.
            List = JArray.Parse(json).Select(x => new Datacenter { Name = (string)x["name"], Prefered = (bool?)x["prefered"] ?? false }).ToList();
        }

        public List<Datacenter> List { get; }

        /// <summary>
        /// Picks the first flagged datacenter, otherwise the first one listed. For an empty list it
        /// returns a Datacenter with a null Name rather than null.
        /// </summary>
        public Datacenter Prefered => List.FirstOrDefault(x => x.Prefered) ?? List.FirstOrDefault() ?? new Datacenter();
    }

    public interface IOnlineRequestException
    {
        string Reason { get; }
    }

    public class OnlineRequestFailedException : Exception, IOnlineRequestException
    {
        public OnlineRequestFailedException(string message, HttpResponseMessage response = null, HttpRequestMessage request = null, Exception innerException = null)
            : base(message, innerException)
        {
            Response = response;
            Request = request;
        }

        public HttpResponseMessage Response { get; }
        public HttpRequestMessage Request { get; }

        /// <summary>
        /// With a response, gives the status code, reason phrase and message, as in "503 Service
        /// Unavailable: Request …". Without a response, gives just the message.
        /// </summary>
        public string Reason => Response != null ? $"{(int)Response.StatusCode} {Response.ReasonPhrase}: {Message}" : Message;
    }

    public class OnlineRequestTimeout : OnlineRequestFailedException
    {
        public OnlineRequestTimeout(string message, HttpResponseMessage response = null, HttpRequestMessage request = null, Exception innerException = null)
            : base(message, response, request, innerException)
        {
        }
    }

    /// <summary>
    /// Derives from OperationCanceledException, so code that catches cancellations also catches
    /// this.
    /// </summary>
    public class OnlineRequestCanceledException : OperationCanceledException, IOnlineRequestException
    {
        public OnlineRequestCanceledException(string message) : base(message)
        {
        }

        public string Reason => Message;
    }

    public class UpgradeRequiredException : Exception
    {
        public UpgradeRequiredException(string message) : base(message)
        {
        }
    }
}

// Stand-in of the maker's REST library (Ixtarex.RestAPI): sends a request, lets the inspectors judge each answer, retries with a growing delay.
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.RestAPI
{
    public enum InspectionResult
    {
        Ok,
        Retry,
        Abort,
        ThrowException,
    }

    public class ResponseInspectorState
    {
    }

    public interface IResponseInspector
    {
        ResponseInspectorState GetInitialState();

        InspectionResult Inspect(ResponseInspectorState state, HttpRequestMessage request, HttpResponseMessage response, Exception exception);
    }

    public class RequestHandler : IDisposable
    {
        private static readonly HttpRequestOptionsKey<HttpRequestMessage> OriginalKey = new HttpRequestOptionsKey<HttpRequestMessage>("Ixtarex.RestAPI.OriginalRequest");

        private readonly HttpClient client;
        private readonly IResponseInspector[] inspectors;
        private readonly int maxRetries;
        private readonly int minDelayMS;
        private readonly int maxDelayMS;

        public RequestHandler(HttpClient client, IResponseInspector[] inspectors, int maxRetries, int minDelayMS, int maxDelayMS)
        {
            this.client = client;
            this.inspectors = inspectors;
            this.maxRetries = maxRetries;
            this.minDelayMS = minDelayMS;
            this.maxDelayMS = maxDelayMS;
        }

        /// <summary>
        /// The request that a sent copy was made from. A request message can be sent only once,
        /// so each try sends a copy; the handlers in the client read the original from it.
        /// </summary>
        public static HttpRequestMessage OriginalOf(HttpRequestMessage sent)
        {
            return sent.Options.TryGetValue(OriginalKey, out var original) ? original : sent;
        }

        public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption option, CancellationToken ct)
        {
            var states = inspectors.Select(i => i.GetInitialState()).ToArray();
            for (int attempt = 0; ; attempt++)
            {
                HttpResponseMessage response = null;
                Exception exception = null;
                try
                {
                    response = await client.SendAsync(Copy(request), option, ct);
                }
                catch (OperationCanceledException) when (ct.IsCancellationRequested)
                {
                    throw;
                }
                catch (Exception e)
                {
                    exception = e;
                }

                var result = InspectionResult.Ok;
                for (int i = 0; i < inspectors.Length && result == InspectionResult.Ok; i++)
                    result = inspectors[i].Inspect(states[i], request, response, exception);

                if (result == InspectionResult.Retry && attempt < maxRetries)
                {
                    response?.Dispose();
                    await Task.Delay(Math.Min(maxDelayMS, minDelayMS << Math.Min(attempt, 16)), ct);
                    continue;
                }
                if (exception != null)
                    throw exception;
                return response;
            }
        }

        private static HttpRequestMessage Copy(HttpRequestMessage request)
        {
            var copy = new HttpRequestMessage(request.Method, request.RequestUri)
            {
                Content = request.Content,
                Version = request.Version,
            };
            foreach (var header in request.Headers)
                copy.Headers.TryAddWithoutValidation(header.Key, header.Value);
            copy.Options.Set(OriginalKey, request);
            return copy;
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}

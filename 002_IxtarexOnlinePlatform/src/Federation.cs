/*
 * Connects a client to the online platform: it resolves a datacenter, loads that datacenter's
 * configuration, finds service base addresses and sends requests through a retrying HTTP pipeline.
 * Configuration loads and service lookups are held in shared tasks (loadConfig and the
 * ServicesCache entries), so callers that arrive together await one piece of work. Both run on the
 * federation-wide cancellation source instead of the caller's token. The order is LoadDataCenter,
 * then LoadConfig, then LocateService for services read from the configuration;
 * EnvironmentSwitcher and Discovery requests need no configuration. Every request goes through
 * SendRequest, and the class is also the response inspector that decides retries, drops cached
 * addresses and resets session tokens.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.RestAPI;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Also implements IResponseInspector: CreateRequestHandler passes this instance to the
    /// RequestHandler, so GetInitialState and Inspect decide the retry behaviour of every request
    /// sent here.
    /// </summary>
    public class Federation : IDisposable, IResponseInspector
    {
        /// <summary>
        /// Starts as the constructor argument and can only change through the private
        /// DatacenterName setter, which LoadDataCenter uses when no name was given.
        /// </summary>
        private string datacenterName;
        private int requestRetryCount;
        private RequestHandler requestHandler;
        /// <summary>
        /// Federation-wide token that configuration loads and service lookups are linked to, so
        /// CancellAllRequests and Dispose end them whatever token the caller passed.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Single settings instance handed out by GetFederationJsonSerializerSettings, created on
        /// first use.
        /// </summary>
        private static FederationJsonSerializerSettings federationJsonSerializerSettings;

        /// <summary>
        /// Runs once per process before the first Federation is used, and both assignments are
        /// process-wide: every JsonConvert call without explicit settings uses the federation
        /// settings, and every ServicePointManager-based TLS connection goes through the
        /// certificate callback below.
        /// </summary>
        static Federation()
        {
            JsonConvert.DefaultSettings = GetFederationJsonSerializerSettings;
            ServicePointManager.ServerCertificateValidationCallback =
                AcceptAllCertificatesPlease;
        }

        /// <summary>
        /// One instance per Service type, filled lazily by GetService.
        /// </summary>
        private ConcurrentDictionary<Type, Service> services = new ConcurrentDictionary<Type, Service>();

        /// <summary>
        /// Keyed by service, each entry is a shared lookup task for that service's base address;
        /// removing an entry (DropCachedService) makes the next LocateService look it up again.
        /// </summary>
        private ConcurrentDictionary<string, SharedTask<string>> ServicesCache
        {
            get;
            set;
        } = new ConcurrentDictionary<string, SharedTask<string>>();

        /// <summary>
        /// When true and no datacenter was given, LoadDataCenter adopts the preferred datacenter
        /// returned by the server; when false the name stays empty and only DatacentersReceived is
        /// raised.
        /// </summary>
        public bool UseDefaultDatacenter
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Used as a set of in-flight requests keyed by request instance; the bool value carries no
        /// meaning.
        /// </summary>
        private ConcurrentDictionary<FedRequestMessage, bool> PendingRequest { get; set; } =
            new ConcurrentDictionary<FedRequestMessage, bool>();

        /// <summary>
        /// Shared by every GetConfig call, so overlapping callers await the same LoadConfig run.
        /// </summary>
        private SharedTask<Configuration> loadConfig = new SharedTask<Configuration>(true);

        /// <summary>
        /// Unspecified means "use DefaultProtocol" when locating services and "keep the existing
        /// scheme" in FormatUri; the other names, lower-cased, become the URI scheme.
        /// </summary>
        public enum Protocol
        {
            Unspecified,
            HTTP,
            HTTPS,
        }

        /// <summary>
        /// Per-request retry memory so Inspect drops the cached service address at most once and
        /// resets the session token at most once for a request, no matter how many retries follow.
        /// </summary>
        public class FedRetryInspectorState : ResponseInspectorState
        {
            internal bool ServiceRefreshed;
            internal bool TokenRefreshed;
        }

        /// <summary>
        /// IsNullOrEmpty means an empty clientId or environmentSwitcher is also rejected with
        /// ArgumentNullException. A null datacenter defers the choice to LoadDataCenter during the
        /// first configuration load.
        /// </summary>
        public Federation(string clientId, string environmentSwitcher, string datacenter = null, int defaultTimeoutMS = 300000, int defaultRequestRetryCount = 3, Protocol defaultProtocol = Protocol.Unspecified)
        {
            if (string.IsNullOrEmpty(clientId))
                throw new ArgumentNullException(nameof(clientId));
            if (string.IsNullOrEmpty(environmentSwitcher))
                throw new ArgumentNullException(nameof(environmentSwitcher));

            this.ClientId = clientId;
            // Going through the setter logs the name; DatacenterChanged is raised only for a
            // non-null value, and nobody can have subscribed yet at this point.
            this.DatacenterName = datacenter;
            this.RequestRetryCount = defaultRequestRetryCount;
            this.DefaultTimeoutMS = defaultTimeoutMS;
            this.EnvironmentSwitcher = environmentSwitcher;
            this.DefaultProtocol = defaultProtocol;

            // Builds the HTTP pipeline last, after the settings it reads from this instance are in
            // place.
            CreateRequestHandler();
        }

        /// <summary>
        /// Server certificate validation callback. Only certificates without policy errors are accepted.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        public static bool AcceptAllCertificatesPlease(object sender, X509Certificate certificate, X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            // Installed process-wide by the static constructor, so it also applies to TLS
            // connections made elsewhere in the process.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        public event Action<object, Configuration> ConfigurationReceived;

        protected virtual void OnConfigurationReceived(Configuration configuration)
        {
            (ConfigurationReceived)?.Invoke(this, configuration);
        }

        public event Action<object, Datacenters> DatacentersReceived;

        protected virtual void OnDatacentersReceived(Datacenters datacenters)
        {
            (DatacentersReceived)?.Invoke(this, datacenters);
        }

        public event Action<object, string> DatacenterChanged;

        protected virtual void OnDatacenterChanged(string newDatacenterName)
        {
            (DatacenterChanged)?.Invoke(this, newDatacenterName);
        }

        public string ClientId { get; set; }

        /// <summary>
        /// The setter raises DatacenterChanged only when the value actually changes, so setting the
        /// same name twice fires nothing.
        /// </summary>
        public string DatacenterName
        {
            get { return datacenterName; }
            private set
            {
                if (datacenterName != value)
                {
                    datacenterName = value;
                    Log.Info($"Setting datacenter to :{datacenterName}");
                    OnDatacenterChanged(datacenterName);
                }
            }
        }

        public int DefaultTimeoutMS { get; set; }

        public string EnvironmentSwitcher { get; set; }

        public Protocol DefaultProtocol { get; set; }

        public int RequestRetryCount
        {
            get => requestRetryCount;
            set => requestRetryCount = value;
        }

        public event EventHandler<FedRequestMessage> RequestStarted;
        public event EventHandler<FedRequestMessage> RequestEnded;

        /// <summary>
        /// Counts requests between OnRequestStarted and OnRequestEnded, including ones that are
        /// retrying inside the handler.
        /// </summary>
        public int PendingRequestCount => PendingRequest.Count;

        public int PendingRequestCountForSession(Session session)
        {
            // Compares by reference to the session each request carries; requests sent without a
            // session are never counted here.
            return PendingRequest.Count(request => request.Key.Session == session);
        }

        /// <summary>
        /// Cancels the federation-wide token, which ends running configuration loads and service
        /// lookups; requests sent directly through SendRequest are linked only to their own and
        /// their session's tokens.
        /// </summary>
        public void CancellAllRequests()
        {
            Log.Debug();
            cancellationTokenSource.CancelAndRenew();
        }

        public void Dispose()
        {
            // Cancels the shared token first so running loads and lookups stop, then disposes the
            // handler that owns the HttpClient.
            Log.Debug("Disposing federation");
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.CancelAndDispose();
            }

            requestHandler.Dispose();
        }

        /// <summary>
        /// Assigned to JsonConvert.DefaultSettings, so every default serialization in the process
        /// receives this same instance.
        /// </summary>
        private static FederationJsonSerializerSettings GetFederationJsonSerializerSettings()
        {
            if (federationJsonSerializerSettings == null)
            {
                federationJsonSerializerSettings = new FederationJsonSerializerSettings();
            }

            return federationJsonSerializerSettings;
        }

        // factory method
        public Task<Session> OpenSession(Credential credential, string password, string deviceId,
            IReadOnlyDictionary<string, object> deviceArgs = null,
            List<string> initialScopes = null,
            CancellationToken ct = default(CancellationToken))
        {
            // Creation, authentication and validation happen in Session.GetSession; this only
            // supplies the Federation the session will send through.
            return Session.GetSession(this, credential, password, deviceId, deviceArgs, initialScopes, ct);
        }
        
        // factory method
        public Task<SessionForUser> OpenSessionForUser(Credential credential, string password, Credential forUserCredential,
            string deviceId = null,
            IReadOnlyDictionary<string, object> deviceArgs = null,
            List<string> initialScopes = null,
            CancellationToken ct = default(CancellationToken))
        {
            return SessionForUser.GetSessionForUser(this, credential, password, forUserCredential, deviceId, deviceArgs, initialScopes, ct);
        }

        public async Task<HttpResponseMessage> SendRequest(FedRequestMessage requestMessage, CancellationToken ct, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            // ResponseContentRead buffers the whole body before returning; the caller-info values
            // are forwarded so logs point at the original call site, not this overload.
            return await SendRequest(requestMessage, HttpCompletionOption.ResponseContentRead, ct, file, member, line);
        }

        public async Task<HttpResponseMessage> SendRequest(FedRequestMessage requestMessage, HttpCompletionOption option, CancellationToken ct, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            try
            {
                // Links the session token with the caller's token, so ending either the session or
                // the call cancels the request; a request without a session uses only the caller's
                // token.
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(requestMessage.Session?.CancellationToken ?? CancellationToken.None, ct))
                {
                    // Session or deviceid will be added to the logs
                    Log.Info($"[{requestMessage?.Session?.Credential}] Send http request: [{requestMessage?.Service}]/{requestMessage?.Path} with parameters {requestMessage?.Parameters?.ToString()}\n", file: file, member: member, line: line);
                
                    // Registered inside the outer try so the finally always calls OnRequestEnded
                    // and the pending-request count cannot leak on failure or cancellation.
                    OnRequestStarted(requestMessage);

                    HttpResponseMessage response;
                    try
                    {
                        response = await requestHandler.SendAsync(requestMessage, option, cts.Token);
                    }
                    catch (OnlineRequestFailedException e)
                    {
                        Log.Error($"[{requestMessage?.Session?.Credential}] SendRequest failed: [{requestMessage?.Service}]/{requestMessage?.Path} with parameters {requestMessage?.Parameters?.ToString()}", file: file, member: member, line: line, exception: e);
                        throw;
                    }
                    catch (Exception e)
                    {
                        // Upgrade-required errors propagate unwrapped so callers can tell them
                        // apart from ordinary request failures.
                        if (e is UpgradeRequiredException)
                            throw;
                        if (e is OperationCanceledException)
                        {
                            Log.Error($"[{requestMessage?.Session?.Credential}] SendRequest cancelled: [{requestMessage?.Service}]/{requestMessage?.Path}", file: file, member: member, line: line);
                            // If the caller's own token fired, the cancellation goes back to the
                            // caller as is; otherwise it came from the session token or from
                            // inside the pipeline and is reported as OnlineRequestTimeout.
                            if (ct.IsCancellationRequested)
                                throw;
                            // it's a timeout
                            throw new OnlineRequestTimeout($"[{requestMessage?.Session?.Credential}] SendRequest cancelled: [{requestMessage?.Service}]/{requestMessage?.Path}", null, requestMessage, e);
                        }
                    
                        Log.Error($"[{requestMessage?.Session?.Credential}] SendRequest failed: [{requestMessage?.Service}]/{requestMessage?.Path} with parameters {requestMessage?.Parameters?.ToString()}", exception: e, file: file, member: member, line: line);
                        // Any other exception becomes an OnlineRequestFailedException that carries
                        // the request and the original exception as its inner exception.
                        throw new OnlineRequestFailedException($"[{requestMessage?.Session?.Credential}] SendRequest failed: [{requestMessage?.Service}]/{requestMessage?.Path} with parameters {requestMessage?.Parameters?.ToString()}", null,
                            requestMessage, e);
                    }

                    // Catches cancellation that arrived while the response was being completed, so
                    // a cancelled request is not returned as a success.
                    cts.Token.ThrowIfCancellationRequested(requestMessage);
                
                    Log.Info($"[{requestMessage.Session?.Credential}] Receive http response: {response}", file: file, member: member, line: line);
                    // Status checking happens after the pipeline's retries, so only the final
                    // response is judged, with the caller info attached to any failure.
                    response.EnsureSuccessStatusCode(requestMessage, file, member, line);

                    return response;
                }
            }
            finally
            {
                OnRequestEnded(requestMessage);
            }
        }

        protected void OnRequestStarted(FedRequestMessage request)
        {
            // TryAdd ignores a request already present, so sending the same message object twice
            // overlapping tracks it once.
            PendingRequest.TryAdd(request, true);
            RequestStarted?.Invoke(this, request);
        }

        protected void OnRequestEnded(FedRequestMessage request)
        {
            PendingRequest.TryRemove(request, out bool _);
            RequestEnded?.Invoke(this, request);
        }

        /// <summary>
        /// Removing the entry makes the next LocateService start a fresh lookup instead of awaiting
        /// the cached address; a default service is ignored.
        /// </summary>
        internal void DropCachedService(OnlineService service)
        {
            if (service == default(OnlineService))
                return;
            ServicesCache.TryRemove(service, out SharedTask<string> oldValue);
        }

        /// <summary>
        /// Evaluates what is the current EVE-Status (equivalent of calling GetConfig().Status)
        /// </summary>
        /// <param name="ct">The cancellation token associated with the asynchronous process </param>
        public async Task<Configuration.ConfigStatus> GetEveStatus(CancellationToken ct)
        {
            // Goes through GetConfig, so it may trigger the configuration load and is bounded by
            // the same timeout.
            Configuration config = await GetConfig(ct);
            return config.Status;
        }

        /// <summary>
        /// Initializes the Configuration. Runs only once during the whole session.
        /// <br/> <b>NOTE:</b> If the global configuration is already set, it will immediately return the value.
        /// <br/> <b>NOTE:</b> If a configuration is being loaded when the method is called, it will include that task.
        /// </summary>
        /// <param name="ct">The cancellation token associated with the asynchronous process </param>
        public async Task<Configuration> GetConfig(CancellationToken ct)
        {
            // The timeout bounds the whole configuration load. The shared load runs on its own
            // token bounded by DefaultTimeoutMS; each caller's wait ends on its timeout or its ct.
            using var cancellationToken = CancellationTokenSource.CreateLinkedTokenSource(ct);

            cancellationToken.CancelAfter(new AsyncTimeout(DefaultTimeoutMS));

            return await loadConfig
                .RunTask(async () =>
                {
                    // The load runs on the federation token with its own timeout, not on the first
                    // caller's token, so one caller giving up does not cancel the load for the
                    // others sharing it.
                    using var loadCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSource.Token);
                    loadCts.CancelAfter(new AsyncTimeout(DefaultTimeoutMS));
                    return await LoadConfig(loadCts.Token);
                })
                .WithCancellation(longRunning: true, ct: cancellationToken.Token);
        }

        /// <summary>
        /// Waits until the configuration has been loaded.
        /// <br/> <b>NOTE:</b> This will not automatically initialize the configuration. <see cref="GetConfig"/>
        /// </summary>
        /// <param name="ct">The cancellation token associated with the asynchronous process </param>
        public async Task<Configuration> WaitForConfig(CancellationToken ct)
        {
            // Any failure of the normal load, including its timeout, is swallowed here and the
            // method falls back to waiting for a later load to raise ConfigurationReceived.
            try
            {
                return await GetConfig(ct);
            }
            catch
            {
                //continue
            }
            
            // Completed by the first ConfigurationReceived event after the handler is attached, or
            // cancelled through ct; apart from ct this wait has no time limit.
            var tcs = new TaskCompletionSource<Configuration>();
            
            Action<object, Configuration> handler = (sender, congiration) => tcs.TrySetResult(congiration);

            using var registration = ct.Register(() => tcs.TrySetCanceled());
            
            try
            {
                ConfigurationReceived += handler; // we're assuming this will be fired under the hood by LoadConfig
                
                return await tcs.Task;
            }
            finally
            {
                // Detaching in finally keeps the handler, and the completion source it captures,
                // from outliving this call.
                ConfigurationReceived -= handler;
            }
        }

        internal async Task<Configuration> LoadConfig(CancellationToken ct)
        {
            try
            {
                // The datacenter must be resolved first because it is part of the configuration
                // path, e.g. client "c1" and datacenter "d1" give "config/c1/datacenters/d1/urls".
                await LoadDataCenter(ct);
                ct.ThrowIfCancellationRequested();

                Log.Debug($"LoadConfig for {ClientId} on {DatacenterName}");

                var configPath = $"config/{ClientId}/datacenters/{DatacenterName}/urls";

                // Sent to the EnvironmentSwitcher service, whose address LocateServiceTask returns
                // straight from the constructor argument, so this request needs no configuration.
                using (var configRequest = new FedRequestMessage(OnlineService.EnvironmentSwitcher, configPath, DatacenterName,ClientId))
                {
                    try
                    {
                        var configResponse = await SendRequest(configRequest, ct);
                        ct.ThrowIfCancellationRequested();

                        var configString = await configResponse.Content.ReadAsStringAsync();
                        ct.ThrowIfCancellationRequested();

                        Log.Debug($"Received config: {configString}");
                    
                        var config = new Configuration(configString);

                        // Raised before returning, which is what completes any WaitForConfig calls
                        // currently waiting.
                        OnConfigurationReceived(config);

                        return config;
                    }
                    catch (OnlineRequestFailedException e)
                    {
                        // Only a 404 gets this extra hint; every failure is still rethrown and
                        // also logged by the outer handler.
                        Log.ErrorWhen(e.Response?.StatusCode == HttpStatusCode.NotFound, $"Configuration not found for client id {ClientId} on datacenter {DatacenterName}. Check the datacenter name and try again.");
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                // Logged as an error only for online request failures; other exceptions, such as
                // cancellation, are rethrown without this message.
                Log.ErrorWhen(e is IOnlineRequestException, $"Failed to load configuration for client id {ClientId} on datacenter {DatacenterName}.. Check the datacenter name and try again.");
                throw;
            }
        }

        public async Task<Datacenters> ListDatacenters(string clientId, string country = null, string overrideIpGeolocalisation = null, CancellationToken ct = default)
        {
            // The path uses the clientId argument, while the request itself is built with the
            // instance's DatacenterName and ClientId.
            var datacenterPath = $"config/{clientId}/datacenters";

            using (var datacenterRequest = new FedRequestMessage(OnlineService.EnvironmentSwitcher, datacenterPath, DatacenterName, ClientId))
            {
                // Optional filters; country narrows the list and override_ip_geolocalisation is
                // passed on as given.
                datacenterRequest.Parameters.TryAdd("country", country);
                datacenterRequest.Parameters.TryAdd("override_ip_geolocalisation", overrideIpGeolocalisation);
                HttpResponseMessage response;
                try
                {
                    response = await SendRequest(datacenterRequest, ct);
                }
                catch(OnlineRequestFailedException e)
                {
                    // A 403 is taken here as an unknown client id and logged with that hint before
                    // being rethrown.
                    Log.ErrorWhen(e.Response?.StatusCode == System.Net.HttpStatusCode.Forbidden, $"Datacenter not found for client id {ClientId}. Check your client id and try again.");
                    throw;
                }
                var responseString = await response.Content.ReadAsStringAsync();

                ct.ThrowIfCancellationRequested(datacenterRequest);
                Log.Debug($"Received datatenters: {responseString}");

                return new Datacenters(responseString);
            }
        }

        internal async Task LoadDataCenter(CancellationToken ct)
        {
            Log.Debug($"LoadDataCenter");

            try
            {
                // Does nothing when a datacenter was already chosen, so repeated configuration
                // loads make no further datacenter request.
                if (string.IsNullOrWhiteSpace(DatacenterName))
                {
                    var result = await ListDatacenters(ClientId, ct: ct);
                    
                    if (UseDefaultDatacenter)
                    {
                        // An empty preferred name is treated as a failure, so the configuration
                        // path never ends up with an empty datacenter segment.
                        if (string.IsNullOrEmpty(result.Prefered.Name))
                            throw new OnlineRequestFailedException("Incorrect datacenter");

                        // Raises DatacenterChanged through the setter before DatacentersReceived
                        // fires below.
                        DatacenterName = result.Prefered.Name;

                        Log.Debug($"Default datacenter is [{DatacenterName}]");
                    }

                    OnDatacentersReceived(result);
                }
            }
            catch (Exception e)
            {
                Log.ErrorWhen(e is IOnlineRequestException, $"Failed to load datacenter for client id {ClientId}. Check your client id and try again.");
                throw;
            }
        }

        private async Task<string> LocateServiceTask(OnlineService service, Protocol protocol = Protocol.Unspecified, CancellationToken ct = default(CancellationToken))
        {
            try
            {
                // The environment switcher address is returned exactly as given to the
                // constructor, without FormatUri.
                if (service == OnlineService.EnvironmentSwitcher)
                {
                    return EnvironmentSwitcher;
                }

                // Services read from the configuration: their addresses come from the loaded
                // configuration, which triggers the datacenter and configuration loads if needed.
                if (!service.IsFedService) // Should be online service but not federation one
                {
                    var config = await GetConfig(ct);

                    if (!config.Services.ContainsKey(service))
                        throw new OnlineRequestFailedException($"Invalid online configuration. Config does not contain service [{service}]");

                    // An unspecified protocol falls back to DefaultProtocol, and FormatUri only
                    // replaces the scheme when the configured port is a default one.
                    var ret = FormatUri(config.Services[service].ToString(), protocol == Protocol.Unspecified ? DefaultProtocol : protocol, true);
                    
                    Log.Debug($"Service [{service}] located. Caching adress : {ret}");
                    return ret;
                }
                else
                {
                    // Federation services are found by asking Discovery, whose response body is
                    // the address string.
                    using (var request = LocateRequest(service))
                    {
                        var response = await SendRequest(request, ct);
                        var ret = await response.Content.ReadAsStringAsync();
                        ret = FormatUri(ret, protocol == Protocol.Unspecified ? DefaultProtocol : protocol, true);
                        Log.Debug($"Service [{service}] located. Caching adress : {ret}");
                        return ret;
                    }
                }
            }
            catch (Exception e)
            {
                // Removing the entry keeps the failed task out of the cache, so the next
                // LocateService for this service tries again.
                DropCachedService(service);
                Log.Error($"LocateService [{service}] failed", exception: e);
                throw;
            }
        }

        /// <summary>
        /// Allow to set / overide a service.
        /// Because the call to GetConfig is assumed to be the time consuming part because it does multiple round trip to be sure to point to the proper server, we do not want to wait it to return the value.
        /// Using fire and forget to set the service if it wasn't already queried.
        /// In case where the config was already done, it is assumed that the Api being overwitten is the correct one
        /// </summary>
        /// <param name="service">Name of the current service</param>
        /// <param name="url">Url to cache without http(s)</param>
        public void CacheService(OnlineService service, string url)
        {
            Log.Debug($"CacheService [{service}] : url : {url}");

            // The entry is created if absent and given a task that completes right away with the
            // given url, so a later LocateService returns it without any network call.
            ServicesCache
                .GetOrAdd(service, new SharedTask<string>(true))
                .RunTask<string>(()=> Task.FromResult(url)).FireAndForgetTask();
        }

        public async Task<string> LocateService(OnlineService service, Protocol protocol = Protocol.Unspecified, CancellationToken ct = default(CancellationToken))
        {
            Log.Debug($"LocateService [{service}]");
            // The lookup itself runs on the federation token; the caller's ct only ends this
            // caller's wait, leaving the shared lookup running for anyone else awaiting it.
            return await ServicesCache
                .GetOrAdd(service, new SharedTask<string>(true))
                .RunTask(() => LocateServiceTask(service,protocol,cancellationTokenSource.Token))
                .WithCancellation(longRunning: true, ct: ct);
        }

        private FedRequestMessage LocateRequest(OnlineService service)
        {
            // if the session is unset the request manager will use the default server, which is what we want for locate request.
            return new FedRequestMessage(OnlineService.Discovery, $"locate/{service}", DatacenterName, ClientId)
            {
                Parameters =
                {
                    {"client_id", ClientId}
                }
            };
        }

        public static string FormatUri(string uri, Protocol protocol = Protocol.Unspecified, bool preservePort = true)
        {
            var uriBuilder = new UriBuilder(uri.StartsWith("http") ? uri : $"https://{uri}"); 
            // Port -1 is how UriBuilder reports that no port was written in the string.
            bool hasDefaultPort = uriBuilder.Port == 80 || uriBuilder.Port == 443 || uriBuilder.Port == -1;

            if (protocol != Protocol.Unspecified )
            {
                if (hasDefaultPort || preservePort==false)
                {
                    uriBuilder.Scheme = protocol.ToString().ToLower();
                    uriBuilder.Port = -1;
                }
            }

            return uriBuilder.Uri.AbsoluteUri.TrimEnd('/');
        }

        private void CreateRequestHandler()
        {
            // Inner handler chain: FedRequestHandler receives this Federation and wraps the
            // standard HttpClientHandler.
            var httpClient = new HttpClient(new FedRequestHandler(new HttpClientHandler(), this));
			// Timeouts come from the cancellation tokens linked in SendRequest, GetConfig and
			// LocateService, so the client's own timeout is turned off.
			httpClient.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
            requestHandler = new RequestHandler(httpClient, new[] {this}, 5, 50,2000);
        }

        public async Task<bool> CheckIfUserExists(CancellationToken ct, Credential cred)
        {
            // The credential is URL-encoded so it forms a single path segment under "users/".
            string encoded = cred.ToUrlEncodedString();
            var path = $"users/{encoded}";
            
            using(var cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
            using (var userDetailsRequest = new FedRequestMessage(OnlineService.Authentication, path, null))
            {
                userDetailsRequest.Parameters["client_id"] = ClientId;
                try
                {
                    var response = await SendRequest(userDetailsRequest, cts.Token);
                    // Only 200 counts as existing; another success status returns false, as does a
                    // 404 caught below.
                    return response != null && response.StatusCode == HttpStatusCode.OK;
                }
                catch (OnlineRequestFailedException e) when (e.Response?.StatusCode == HttpStatusCode.NotFound)
                {
                    return false;
                }
            }
        }

        public ResponseInspectorState GetInitialState()
        {
            // A fresh state per request, so the refresh flags in Inspect start cleared for each
            // send.
            return new FedRetryInspectorState();
        }

        public InspectionResult Inspect(ResponseInspectorState state, HttpRequestMessage request,
            HttpResponseMessage response,
            Exception exception)
        {
            // Requests that are not federation messages are never retried or aborted here.
            var fedRequest = request as FedRequestMessage;
            if (fedRequest == null)
                return InspectionResult.Ok;

            // exceptions are a messed up and don't have a standard format, it's don't each service's fault to read it
            if (exception != null)
            {
                // Timeouts and web-level failures are retried; any other exception is rethrown
                // unchanged.
                if (exception is TimeoutException || exception is WebException)
                    return InspectionResult.Retry;
                return InspectionResult.ThrowException;
            }

            if (response == null)
                return InspectionResult.Retry;

            // Relies on the state having been created by GetInitialState; the refresh flags below
            // use it without a null check.
            var currentState = state as FedRetryInspectorState;

            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                case HttpStatusCode.Found:
                    return InspectionResult.Ok;
                case HttpStatusCode.RequestTimeout:
                case HttpStatusCode.InternalServerError:
                case HttpStatusCode.BadGateway:
                case HttpStatusCode.ServiceUnavailable:
                case HttpStatusCode.GatewayTimeout:
                    // On the first such error for a request the cached address is dropped so the
                    // retry resolves the service again; EnvironmentSwitcher and Discovery
                    // addresses are not dropped.
                    if (!currentState.ServiceRefreshed)
                    {
                        if (fedRequest.Service != OnlineService.EnvironmentSwitcher &&
                            fedRequest.Service != OnlineService.Discovery)
                        {
                            DropCachedService(fedRequest.Service);
                        }

                        currentState.ServiceRefreshed = true;
                    }

                    return InspectionResult.Retry;
                case HttpStatusCode.Unauthorized:
                    // prevent recursive loop on refresh token because it means password/login is invalid and refreshing it won't help.
                    if (fedRequest.Path == "authorize")
                        return InspectionResult.Abort;

                    // there should be an access token, the sessionless packet are probably mis-formatted
                    if (!fedRequest.Parameters.ContainsKey("access_token"))
                        throw new OnlineRequestFailedException(
                            "Unauthorize. Did you forget to supply an access token ? Make sure you set the session when creating the FedRequest",
                            response, fedRequest, exception);

                    // Resets the session token once and retries; a second 401 on the same request,
                    // or one without a session, leaves the switch and ends in Abort because 401 is
                    // below 500.
                    if (fedRequest.Session != null && !currentState.TokenRefreshed)
                    {
                        fedRequest.Session.ResetToken();
                        currentState.TokenRefreshed = true;
                        return InspectionResult.Retry;
                    }

                    break;
                case HttpStatusCode.NotImplemented:
                // 501 leaves the switch and is retried by the 5xx range check below, as are 5xx
                // codes not listed above, such as 505.
                default:
                    break;
            }

            // Covers server errors the switch did not handle; e.g. 507 is retried, while 404 or
            // 403 fall through to Abort.
            if (response.StatusCode >= HttpStatusCode.InternalServerError &&
                response.StatusCode < (HttpStatusCode) 600)
                return InspectionResult.Retry;

            return InspectionResult.Abort;
        }

        public T GetService<T>() where T : Service
        {
            if (!services.ContainsKey(typeof(T)))
            {
                // One instance per service type, created lazily (services have no Federation
                // constructor argument) and reused afterwards.
                services[typeof(T)] = SuperActivator.CreateInstance(typeof(T), new object[0]) as Service;
            }
            // The entry under typeof(T) was created from typeof(T), so the cast returns that same
            // instance on every later call.
            return services[typeof(T)] as T;
        }
    }
}

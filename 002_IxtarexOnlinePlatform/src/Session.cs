/*
 * Manages one user's session against a federation of online services: it gets and caches scoped
 * access tokens, sends requests through the Federation, turns their JSON replies into typed
 * results, and tracks bans. GetSession builds a session and calls Open, which gets a token for the
 * auth scope plus any initial scopes and then resolves FedId from the account info. Most request
 * methods link the caller's token with the session-wide CancellationToken, so Close cancels the
 * requests in flight and renews the source. Access tokens and account info are cached as tasks, so
 * concurrent callers share one pending request, and Close clears both caches. A 403 from
 * authorization is parsed into a BannedFrom; a ban from the authentication service or from "game"
 * makes later Authorize calls fail before sending anything.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dump = System.Collections.Generic.IEnumerable<string>;

namespace Ixtarex.OnlinePlatform {
  /// <summary>
  /// Created only through GetSession or a subclass, since the constructor is protected.
  /// </summary>
  public class Session {
    #region events

    /// <summary>
    /// Raised with the exception just before it is thrown, both when Authorize finds an existing
    /// full ban and when ParseForbidden parses a new ban from a 403 reply.
    /// </summary>
    public event EventHandler<UserBannedException> UserBanned;

    #endregion

    #region fields

    /// <summary>
    /// Cache for the Silo property; while it is empty the parse is retried on each read, until some
    /// token yields a value.
    /// </summary>
    private string silo = "";

    /// <summary>
    /// Session-wide source whose token is linked into most requests; Close cancels and replaces it,
    /// so requests started before Close end while the session can still be opened again.
    /// </summary>
    protected CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

    /// <summary>
    /// Holds one instance per service type, created lazily by GetService and bound to this session.
    /// </summary>
    protected internal Dictionary<Type, Service> services = new Dictionary<Type, Service>();
    
    /// <summary>
    /// Keyed by credential and holding the task rather than the result, so callers asking about the
    /// same credential share one request. A faulted task stays here until Close or a forced request
    /// replaces it.
    /// </summary>
    private Dictionary<Credential, Task<AccountInfo>> accountInfoCache = new Dictionary<Credential, Task<AccountInfo>>();

    #endregion

    #region properties

    /// <summary>
    /// Filled from 403 replies in ParseForbidden and from the profile in UpdateUserBannedFrom; an
    /// entry from the authentication service or from "game" counts as a full ban.
    /// </summary>
    public List<BannedFrom> BannedFroms { get; private set; } = new List<BannedFrom>();

    public bool IsReadOnly { get; protected set; }

    public Credential Credential { get; private set; }
    public Credential FedId { get; private set; }

    public string Password { get; private set; }

    public string UserAgent { get; set; }
    public string DeviceId { get; private set; }

    /// <summary>
    /// Timeouts in milliseconds; TransferCodeTimeoutMS also covers CreateAlias and LookupAlias, not
    /// only the transfer code calls.
    /// </summary>
    public int TransferCodeTimeoutMS { get; set; } = 30000;
    public int SetDeviceInfoTimeoutMS { get; set; } = 30000;

    public bool IsOpen { get; protected set; }

    /// <summary>
    /// First ban whose From matches the authentication service name or the literal "game"; null
    /// when there is none, which is what IsFullyBanned tests.
    /// </summary>
    BannedFrom FullyBannedFrom { get { return BannedFroms.FirstOrDefault(x => x.From == OnlineService.Authentication.ToString() || x.From == "game"); } }
    public bool IsFullyBanned { get { return FullyBannedFrom != null; } }
    public bool IsGameServer { get { return Credential.IsGameServer; } }
    /// <summary>
    /// Parsed from the first finished, non-empty access token that contains a '~': the text between
    /// the last ',' before it and the first '|' after it. For a token "x,abc~def|y" that gives
    /// "abc~def". Pending tokens are skipped, and the result is cached only once it is non-empty.
    /// </summary>
    public string Silo {
      get {
        if (!string.IsNullOrEmpty(silo)) return silo;
        if (!AccessTokens.Any()) return silo;
        foreach (var at in AccessTokens) {
          // Only finished tasks are read, so Result never blocks here.
          if (at.AccessToken.IsCompleted && !string.IsNullOrEmpty(at.AccessToken.Result)) {
            var a = at.AccessToken.Result.IndexOf("~");
            if (a != -1) {
              var dude = at.AccessToken.Result.LastIndexOf(',', a);
              var godude = at.AccessToken.Result.IndexOf('|', a);
              if (dude != -1 && godude != -1) {
                silo = at.AccessToken.Result.Substring(dude + 1, godude - dude - 1);
                break;
              }
            }
          }
        }
        return silo;
      }
    }

    /// <summary>
    /// Read afresh on each access, so after Close renews the source callers get the new token.
    /// </summary>
    internal CancellationToken CancellationToken { get { return cancellationTokenSource.Token; } }

    public Federation Federation { get; private set; }
    public string ClientId { get { return Federation.ClientId; } }

    /// <summary>
    /// Token records looked up by GetAccessToken; that method and its cleanup continuation lock on
    /// this set itself.
    /// </summary>
    protected internal HashSet<AccessTokenRecord> AccessTokens { get; set; } = new HashSet<AccessTokenRecord>();
    #endregion

    #region constructors

    /// <summary>
    /// Rejects the Me placeholder and invalid credentials. FedId is known up front only for a
    /// fed_id credential; otherwise it stays null until Open resolves it.
    /// </summary>
    protected Session(Federation fed, Credential credential, string password, string deviceId) {
      if(credential.IsMe)
        throw new ArgumentException("Credential cannot be 'Me'");
      if (!credential.IsValid)
        throw new ArgumentException("Credential invalid'");
      this.Federation = fed;
      this.Credential = credential;
      Password = password;
      DeviceId = deviceId;
      if (credential.CredentialType == CredentialType.fed_id)
        FedId = Credential;
    }

    #endregion

    #region API

    /// <summary>
    /// Joins scopes with ", " for log text only; null gives an empty string.
    /// </summary>
    protected static string FormatScopes(IEnumerable<string> scopes) {
      return (scopes == null) ? "" : string.Join(", ", scopes.ToArray());
    }

    /// <summary>
    /// Does nothing but log when already open. Otherwise it gets a token for the merged scopes
    /// through the cache and marks the session open only if that token is non-empty. It then sets
    /// FedId, either from the credential itself or, for device and username credentials, from the
    /// account info lookup.
    /// </summary>
    public async Task Open(List<string> authScopes, List<string> initialScopes, IReadOnlyDictionary<string, object> deviceArgs, CancellationToken ct) {
      if (authScopes == null) throw new ArgumentNullException("authScopes");
      // Union drops duplicates, so passing "auth" again in initialScopes still requests it only
      // once.
      var scopes = (initialScopes == null) ? authScopes : authScopes.Union(initialScopes).ToList();
      Log.Debug("[{0}] Open session with auth scopes [{1}] and initial scopes[{2}]".Fmt(Credential, FormatScopes(authScopes), FormatScopes(initialScopes)), "Online");
      if (!IsOpen) {
        var resp = await GetAccessToken(scopes, true, deviceArgs, ct);

        // Checked before IsOpen changes, so a cancelled open leaves the session closed.
        ct.ThrowIfCancellationRequested();

        IsOpen = !string.IsNullOrEmpty(resp);

        switch (Credential.CredentialType) {
          case CredentialType.fed_id:
            // Credential is fed_id, we set it !
            FedId = Credential;
            break;
          case CredentialType.device_id:
          case CredentialType.username:
          default:
            // For device_id and username credentials the fed id comes from the server's account
            // record for Me; a null record gives an empty FedId.
            FedId = await GetFedId(ct);
            Log.Debug("[{0}] Fed Id = [{1}]".Fmt(Credential, FedId), "Online");
            break;
        }
      }
    }

    /// <summary>
    /// Rejects null or empty arguments, then posts them under a SetDeviceInfoTimeoutMS timer. A
    /// cancellation while the caller's token is still uncancelled becomes OnlineRequestTimeout; the
    /// caller's own cancellation propagates as it is.
    /// </summary>
    public async Task SetDeviceInfo(IReadOnlyDictionary<string, object> deviceArgs, CancellationToken ct) {
      if (deviceArgs == null) throw new ArgumentNullException("deviceArgs is mandatory for SetDeviceInfo");
      if (!deviceArgs.Any()) throw new InvalidOperationException("Why would you want to call SetDeviceInfo with no argument ?");

      using (var request = GetSetDeviceInfoRequest(deviceArgs)) {
        using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct)) {
          cts.CancelAfter(new AsyncTimeout(SetDeviceInfoTimeoutMS));
          try {
            await JsonRequest(request, cts.Token);
          } catch (OperationCanceledException) when (!ct.IsCancellationRequested) {
            throw new OnlineRequestTimeout("CreateAlias timeout", null, request);
          }
        }
      }
    }
    #region JSON Requests

    /// <summary>
    /// Forwards the caller info explicitly so the logs point at the real caller rather than this
    /// wrapper, then wraps the JSON in an ObjectResponse&lt;T&gt;.
    /// </summary>
    public async Task<ObjectResponse<T>> ObjectRequest<T>(FedRequestMessage request, CancellationToken ct, 
      [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) {
      var json = await JsonRequest(request, ct, file, member, line);
      return new ObjectResponse<T>(json);
    }

    public async Task<JsonResponse> JsonRequest(FedRequestMessage request, CancellationToken ct, 
      [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) {
      // A default token can never be cancelled, so only the session token is used and no linked
      // source is allocated.
      if (ct != default(CancellationToken)) {
        // Failing fast here keeps the request from being sent once the caller has already given
        // up.
        if (ct.IsCancellationRequested)
          throw new OnlineRequestCanceledException("Already canceled, can't proceed with the request");

        // Linked so that either Close or the caller's token stops the request; the source is
        // disposed only after the await completes.
        using (var cts = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken, ct)) {
          var response = await _JsonRequest(request, cts.Token, file, member, line);
          return response;
        }
      } else {
        // With no caller token, the session token alone governs the request, so only Close can
        // cancel it.
        var response = await _JsonRequest(request, CancellationToken, file, member, line);
        return response;
      }
    }

    /// <summary>
    /// Sends the request, reads the body and parses it as JSON; an empty body gives a null token
    /// rather than an error, and a missing Date header becomes DateTime.MinValue. TimeoutException
    /// and HttpRequestException are wrapped in OnlineRequestFailedException with no response
    /// attached. An OnlineRequestFailedException is logged and rethrown unchanged, with a 401
    /// logged as unauthorized.
    /// </summary>
    private async Task<JsonResponse> _JsonRequest(FedRequestMessage request, CancellationToken ct, 
      [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) {
      // We might get some HttpRequestException for PCL
      try {
        var response = await Federation.SendRequest(request, ct, file, member, line);
        ct.ThrowIfCancellationRequested();
        var str = await response.GetMessage();
        ct.ThrowIfCancellationRequested();
        Log.Debug("[{0}] Received json: {1} for request {2}".Fmt(Credential, str, request.RequestUri), "Online");
        try {
          var token = string.IsNullOrEmpty(str) ? null : Json.Load(str);

          return new JsonResponse(token, response.Headers.Date ?? DateTime.MinValue, response.Headers.ETag);
        } catch (JsonReaderException e) {
          // Keeps the response and the request on the exception so handlers can inspect the failed
          // reply.
          throw new OnlineRequestFailedException("Fail to parse response string. Invalid json.", response, request, e);
        }
      } catch (OnlineRequestFailedException e) {
        if (e.Response?.StatusCode == HttpStatusCode.Unauthorized) {
          Log.Error("[{0}] Send request [{1}] unauthorized.".Fmt(Credential, request.RequestUri), "Online");
          throw;
        }
        Log.Error("[{0}] Send request [{1}] failed: {2}".Fmt(Credential, request.RequestUri, e.Message), "Online");
        throw;
      } catch (TimeoutException ex) {
        Log.Error("[{0}] Send request [{1}] failed.".Fmt(Credential, request.RequestUri), "Online");
        throw new OnlineRequestFailedException("JsonRequest request failed", null, null, ex);
      } catch (HttpRequestException ex) {
        Log.Error("[{0}] Send request [{1}] failed: {2}".Fmt(Credential, request.RequestUri, ex.Message), "Online");
        throw new OnlineRequestFailedException("JsonRequest request failed: {0}".Fmt(ex.Message), null, null, ex);
      }
    }

    /// <summary>
    /// Waits until the Federation reports no pending requests for this session, then returns true;
    /// it cancels nothing and does not change IsOpen. If ct is cancelled first, the awaited task is
    /// cancelled and the await throws.
    /// </summary>
    public async Task<bool> CloseAsync(CancellationToken ct) {
      if (Federation.PendingRequestCountForSession(this) != 0) {
        var tcs = new TaskCompletionSource<bool>();

        // The registration cancels only this wait, not the pending requests themselves.
        using (var callback = ct.Register(() => tcs.TrySetCanceled())) {
          EventHandler<FedRequestMessage> requestEnded = (sender, x) => {
            if (Federation.PendingRequestCountForSession(this) == 0) {
              Debug.WriteLine("Session [{0}] closed after with cancel.".Fmt(FedId));
              tcs.TrySetResult(true);
            }
          };
          Federation.RequestEnded += requestEnded;
          // The count is checked again after subscribing, because a request that ended between the
          // first check and the subscription raises no event, and the wait would never finish.
          if (Federation.PendingRequestCountForSession(this) == 0)
            tcs.TrySetResult(true);
          try {
            await tcs.Task;
          } finally {
            // Unsubscribed in every case, so the handler does not stay attached to the Federation
            // after the wait.
            Federation.RequestEnded -= requestEnded;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Acts only when open. It drops cached tokens and account info, then cancels the session
    /// source and replaces it through the ref argument, which cancels requests linked to the old
    /// token. Services, bans and the silo are kept.
    /// </summary>
    public void Close() {
      if (IsOpen) {
        ResetToken();
        accountInfoCache.Clear();
        Log.Debug("Closing session {0}".Fmt(FedId));
        MoreAsync.CancelAndRenew(ref cancellationTokenSource);
        IsOpen = false;
      }
    }

    #endregion JSON Requests
    #region end protocol
    /// <summary>
    /// Returns a cached token task when some record's scopes include all the requested ones; for
    /// example, a record for {auth, storage} serves a request for {auth}. Otherwise it starts
    /// Authorize and records it at once. That task runs on the session token rather than ct, so it
    /// is shared, and ct only reaches this caller's WithCancellation wait. An empty result is
    /// logged as a failure but still returned.
    /// </summary>
    public async Task<string> GetAccessToken(IEnumerable<string> scopes, bool useCache = true, IReadOnlyDictionary<string, object> deviceArgs = null, CancellationToken ct = default(CancellationToken)) {
      Log.Debug("[{0}] GetAccessToken for scopes [{1}]".Fmt(Credential, FormatScopes(scopes)), "Online");
      Task<string> t = null;
      // Lookup and insertion happen under one lock, so two callers with the same scopes cannot
      // both start Authorize.
      lock (AccessTokens) {
        if (useCache) {
          // The requested scopes are rebuilt as a set for each record, and the first match wins
          // even while its task is still pending.
          var atvs = AccessTokens.Where(a => scopes.ToHashSet().IsSubsetOf(a.Scopes));
          if (atvs.Any()) t = atvs.First().AccessToken;
        }
        if (t == null) {
          t = Authorize(scopes, deviceArgs, CancellationToken);
          var atr = new AccessTokenRecord(scopes, t);
          // The record is stored before the task completes, and a failed or empty result is
          // removed once the task ends, so a later call asks the server again.
          AccessTokens.Add(atr);
          // ExecuteSynchronously runs the cleanup on the thread that completes the task rather
          // than queuing it.
          t.ContinueWith(x => {
            if (x.IsFaulted || x.IsCanceled || string.IsNullOrEmpty(x.Result)) {
              lock (AccessTokens) {
                AccessTokens.Remove(atr);
              }
            }
          }, TaskContinuationOptions.ExecuteSynchronously);
        }
      }
      var res = await t.WithCancellation(true, ct);
      if (string.IsNullOrEmpty(res)) {
        Log.Error("[{0}] Get access token for scopes [{1}] failed".Fmt(Credential, FormatScopes(scopes)), "Online");
      } else {
        Log.Debug("[{0}] Get access token for scopes [{1}] succeeded".Fmt(Credential, FormatScopes(scopes)), "Online");
      }
      return res;
    }

    /// <summary>
    /// Asks the authentication service to encrypt the token for one scope with the given nonce, and
    /// returns the raw response body unparsed. Only the caller's token is passed, not the session
    /// token.
    /// </summary>
    public async Task<string> EncryptedAccessToken(string nonce, string scope, CancellationToken ct) {
      using (FedRequestMessage request = new FedRequestMessage(OnlineService.Authentication, "encrypt_token", this, scope)) {
        request.Parameters["nonce"] = nonce;

        using (var response = await Federation.SendRequest(request, ct)) {
          ct.ThrowIfCancellationRequested();
          var atstring = await response.GetMessage();
          ct.ThrowIfCancellationRequested();
          return atstring;
        }
      }
    }

    /// <summary>
    /// Creates at most one instance per type through SuperActivator with no arguments, binds it to
    /// this session, and returns the cached instance on later calls.
    /// </summary>
    public T GetService<T>() where T : Service {
      if (!services.ContainsKey(typeof(T))) {
        var service = SuperActivator.CreateInstance(typeof(T), new object[0]) as Service;
        service.Session = this;
        services[typeof(T)] = service;
      }
      return services[typeof(T)] as T;
    }

    /// <summary>
    /// Authorize is mostly just used internally (by GetAccessTocken without cahce, and by GetSession), but can still be used separately to generate a new accessToken
    /// </summary>
    /// <param name="scopes">The scopes.</param>
    protected virtual async Task<string> Authorize(IEnumerable<string> scopes, IReadOnlyDictionary<string, object> deviceArgs, CancellationToken ct) {
      // A full ban short-circuits before any request: UserBanned is raised and the exception is
      // thrown.
      if (IsFullyBanned) {
        var ue = new UserBannedException(FullyBannedFrom, "You are banned!");
        UserBanned?.Invoke(this, ue);
        throw ue;
      }
      Log.Debug("[{0}] Authorize for scopes [{1}]".Fmt(Credential, FormatScopes(scopes)), "Online");
      // Linked to both the session token and ct; GetAccessToken passes the session token as ct, so
      // on that path Close is what cancels it.
      using (var cts = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken, ct)) {
        using (var request = GetAuthorizeRequest(scopes.ToList(), deviceArgs)) {
          try {
            HttpResponseMessage response;
            try {
              response = await Federation.SendRequest(request, cts.Token);
              cts.Token.ThrowIfCancellationRequested();
            } catch (OnlineRequestFailedException ex) when (ex.Response?.StatusCode == HttpStatusCode.Forbidden) {
              Log.Info("[{0}] Authorize for scopes [{1}] forbidden".Fmt(Credential, FormatScopes(scopes)), "Online");
              // ParseForbidden throws UserBannedException when it can build a ban. If parsing
              // fails or is cancelled it returns normally, and the original 403 exception is
              // rethrown.
              await ParseForbidden(ex, cts.Token);
              throw;
            }
            Log.Debug("[{0}] Receive authorize response: {1}".Fmt(Credential, response.ToString()), "Online");
            var str = await response.Content.ReadAsStringAsync();
            cts.Token.ThrowIfCancellationRequested();
            Log.Debug("[{0}] Authorize for scopes [{1}] response content received".Fmt(Credential, FormatScopes(scopes)), "Online");
            try {
              // The reply must carry access_token and scope, where scope is space-separated like
              // the scope parameter of the request.
              var o = Json.LoadObject(str);
              var at = o["access_token"].ToString();
              var returnedScopes = o["scope"].ToString().Split(' ');
              Log.Assert(returnedScopes.ToHashSet().SequenceEqual(scopes.ToHashSet()), "new token {0} does not contains requested scopes {1}".Fmt(string.Join(" ,", returnedScopes), string.Join(" ,", scopes)));
              return at;
            } catch (JsonReaderException e) {
              throw new OnlineRequestFailedException("Fail to parse response string. Invalid json.", response, request, e);
            }
          } catch (Exception e) when (Log.InfoWhen(e is IOnlineRequestException, "[{0}] Authorize for scopes [{1}]. {2}".Fmt(Credential, FormatScopes(scopes), (e as IOnlineRequestException)?.Reason), "Online")) {
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Reads the 403 body, HTML-decodes it, parses it into a BannedFrom, loads its assets and
    /// records it. Cancellation or any parse or load failure leaves ban null, and the method
    /// returns normally; only a successful parse raises UserBanned and throws.
    /// </summary>
    private async Task ParseForbidden(OnlineRequestFailedException e, CancellationToken ct) {
      var banContent = await e.Response?.GetMessage();
      ct.ThrowIfCancellationRequested();
      BannedFrom ban = null;
      try {
        ban = BannedFrom.FromForbiddenHttpRequest(Json.Load(WebUtility.HtmlDecode(banContent)) as JObject);
        await ban.LoadBanAssetsFromFederation(ct, this);
        ct.ThrowIfCancellationRequested();
        // Added only after the assets have loaded, so a ban whose loading failed is not recorded.
        BannedFroms.Add(ban);
      } catch (OperationCanceledException) { // Do nothing, this is ok, ban will stay null !
        Log.Info("ParseForbidden cancelled Content:{0}".Fmt(banContent));
      } catch (Exception ex) { // On this step, we don't care if we couldn't parse the banned message
        Log.Warning("{0} Content:{1}".Fmt(ex.Message, banContent), null, null, ex);
      }
      if (ban != null) {
        var ue = new UserBannedException(ban, e);
        UserBanned?.Invoke(this, ue);
        Log.Error("{0} Content:{1}".Fmt(ue.Message, banContent), null, null, ue);
        throw ue;
      }
    }

    /// <summary>
    /// Posts country and age to the user's compliance resource under the auth scope.
    /// </summary>
    private FedRequestMessage GetAddCompliancesRequest(Credential credential, string countryCode, int age) {
      var url = "users/{0}/compliance".Fmt(credential.ToUrlEncodedString());
      var request = new FedRequestMessage(OnlineService.Authentication, url, this, "auth") {
        Method = HttpMethod.Post,
        Parameters = {
          ["country"] = countryCode,
          ["age"] = age,
        },
      };
      return request;
    }

    /// <summary>
    /// Same URL as the add request, but Method is left unset, so the message's default method is
    /// used.
    /// </summary>
    private FedRequestMessage GetGetCompliancesRequest(Credential credential) {
      var url = "users/{0}/compliance".Fmt(credential.ToUrlEncodedString());
      var request = new FedRequestMessage(OnlineService.Authentication, url, this, "auth");
      return request;
    }

    /// <summary>
    /// One compliance entry from the service, read from its "date" and "compliant" fields.
    /// </summary>
    public class Compliance {
      public DateTime Date { get; private set; }
      public bool Compliant { get; private set; }

      private Compliance(DateTime date, bool compliant) {
        Date = date;
        Compliant = compliant;
      }

      public static Compliance FromJson(JObject jobject) {
        return new Compliance(jobject.SafeGetDateTime("date"), jobject.SafeGetBool("compliant"));
      }
    }

    /// <summary>
    /// Add compliances to our user.
    /// </summary>
    /// <param name="credential">The account we want to update.</param>
    /// <param name="countryCode">A two letter code representing the country that is being set for this account.</param>
    /// <param name="age">An integer conveying the age of the user that is being set for this account.</param>
    /// <param name="ct">The CancellationToken for this task.</param>
    public async Task<Dictionary<string, Compliance>> AddCompliances(Credential credential, string countryCode, int age, CancellationToken ct) {
      using (var cts = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken, ct)) {
        using (var request = GetAddCompliancesRequest(credential, countryCode, age)) {
          // Get a response from our request
          var response = await Federation.SendRequest(request, cts.Token);
          cts.Token.ThrowIfCancellationRequested();
          Log.Debug("[{0}] Receive AddCompliances response : {1}".Fmt(Credential, response.ToString()), "Online");
          var str = await response.Content.ReadAsStringAsync();
          // The reply must be an object whose property values are each objects, since each is cast
          // to JObject; the result maps every property name to a Compliance entry.
          return Json.LoadObject(str).ToDictionary(x => x.Key, x => Compliance.FromJson((JObject)x.Value));
        }
      }
    }

    /// <summary>
    /// Gets the compliances for our user.
    /// </summary>
    /// <param name="credential">The account we want to update.</param>
    /// <param name="ct">The CancellationToken for this task.</param>
    public async Task<Dictionary<string, Compliance>> GetCompliances(Credential credential, CancellationToken ct) {
      using (var cts = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken, ct)) {
        using (var request = GetGetCompliancesRequest(credential)) {
          // Get a response from our request
          var response = await Federation.SendRequest(request, cts.Token);
          cts.Token.ThrowIfCancellationRequested();
          Log.Debug("[{0}] Receive GetCompliances response : {1}".Fmt(Credential, response.ToString()), "Online");
          var str = await response.Content.ReadAsStringAsync();
          // Same parsing as AddCompliances, applied to the current entries.
          return Json.LoadObject(str).ToDictionary(x => x.Key, x => Compliance.FromJson((JObject)x.Value));
        }
      }
    }
    #endregion
    #region device id

    /// <summary>
    /// Looks up the session's own account by passing the Me placeholder, going through the cache.
    /// </summary>
    public async Task<AccountInfo> GetAccountInfo(CancellationToken ct) {
      return await GetAccountInfo(Credential.Me, ct, false);
    }

    /// <summary>
    /// Returns null without sending a request when fully banned. Otherwise it reuses the cached
    /// task for this credential, unless forceRequest is set, in which case a new task replaces it.
    /// ct is not passed to the task itself, so cancelling it does not cancel the shared request.
    /// </summary>
    public async Task<AccountInfo> GetAccountInfo(Credential credential, CancellationToken ct, bool forceRequest = false) {
      if (IsFullyBanned) return null;
      Task<AccountInfo> accountInfoTask;
      if (forceRequest || !accountInfoCache.TryGetValue(credential, out accountInfoTask)) {
        accountInfoTask = GetAccountInfoTask(credential, CancellationToken);
        accountInfoCache[credential] = accountInfoTask;
      }
      Log.Debug("[{0}] GetAccountInfo".Fmt(Credential), "Online");
      return await accountInfoTask.WithCancellation(true, ct);
    }

    /// <summary>
    /// Fetches the account record and builds an AccountInfo from its credential strings and a fed
    /// id formed as "fed_id:" plus the account field. A null parsed object gives null; request
    /// errors are logged at info level and rethrown.
    /// </summary>
    private async Task<AccountInfo> GetAccountInfoTask(Credential credential, CancellationToken ct) {
      using (var cts = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken, ct)) {
        using (var request = GetAccountInfoRequest(credential)) {
          try {
            var response = await Federation.SendRequest(request, cts.Token);

            cts.Token.ThrowIfCancellationRequested();
            Log.Debug("[{0}] Receive get account info response: {1}".Fmt(Credential, response.ToString()), "Online");
            Log.Debug("Authorize full URI : {0}".Fmt(request.RequestUri.AbsoluteUri));
            // EnsureSuccessStatusCode throws HttpRequestException for any status outside 200–299,
            // which the catch below logs and rethrows.
            response.EnsureSuccessStatusCode();
            var str = await response.Content.ReadAsStringAsync();
            cts.Token.ThrowIfCancellationRequested();
            Log.Debug("[{0}] get account info response content: {1}".Fmt(Credential, str), "Online");
            var o = Json.LoadObject(str);
            if (o != null) {
              var fedidstr = "fed_id:{0}".Fmt(o.SafeGetString("account"));
              if (!string.IsNullOrEmpty(fedidstr)) {
                // A missing credentials array becomes an empty one, so AccountInfo always receives
                // an array.
                var creds = o.SafeGetArray<string>("credentials") ?? new string[] { };

                return new AccountInfo(creds.Select(x => new Credential(x)).ToArray(), fedidstr);
              }
            }
          }
          catch(Exception ex) {
            Log.InfoWhen(ex is IOnlineRequestException, "[{0}] get account info {1}".Fmt(Credential, (ex as IOnlineRequestException)?.Reason), "Online");
            throw;
          }
        }
        return null;
      }
    }

    public async Task<IReadOnlyList<Credential>> GetCredentialList(CancellationToken ct) {
      return await GetCredentialList(Credential.Me, ct);
    }


    /// <summary>
    /// Returns an empty list rather than null when no account info is available, for example when
    /// fully banned.
    /// </summary>
    public async Task<IReadOnlyList<Credential>> GetCredentialList(Credential credential, CancellationToken ct) {
      var accountInfo = await GetAccountInfo(credential, ct, forceRequest: false);
      return accountInfo?.Credentials ?? new List<Credential>();
    }

    /// <summary>
    /// When account info is null, an empty string is returned, converted to a Credential by the
    /// return type.
    /// </summary>
    public async Task<Credential> GetFedId(CancellationToken ct) {
      var accountInfo = await GetAccountInfo(ct);
      return accountInfo?.FedId ?? "";
    }
    /// <summary>
    /// Posts the link request and discards the response, so the method reports nothing beyond
    /// completing or throwing.
    /// </summary>
    public async Task LinkCredential(Credential credential, string secret, LinkAction ifExists, CancellationToken ct) {
      using (var cts = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken, ct)) {
        using (var request = GetLinkCredentialRequest(credential, secret, ifExists)) {
          var response = await Federation.SendRequest(request, cts.Token);
        }
      }
    }
    #endregion

    /// <summary>
    /// Posts for a new transfer code under a TransferCodeTimeoutMS timer. If the caller cancelled,
    /// that cancellation is rethrown. Otherwise the cancellation came from the timer or from the
    /// session token, and it becomes OnlineRequestTimeout.
    /// </summary>
    public async Task<TransferCode> GetTransferCode(CancellationToken ct) {
      using (var request = GetCreateTransferCodeRequest()) {
        using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct)) {
          cts.CancelAfter(new AsyncTimeout(TransferCodeTimeoutMS));
          try {
            var response = await JsonRequest(request, cts.Token);
            cts.Token.ThrowIfCancellationRequested();
            var transferCode = new TransferCode(response.Token as JObject);
            return transferCode;
          } catch (OperationCanceledException) {
            if (ct.IsCancellationRequested)
              throw;
            throw new OnlineRequestTimeout("AuthorizeTransferCode timeout", null, request);
          }
        }
      }
    }

    /// <summary>
    /// Exchanges a transfer code for an access token, with the same timeout handling as
    /// GetTransferCode, and returns the access_token field of the reply.
    /// </summary>
    public async Task<string> AuthorizeTransferCode(string transferCode, CancellationToken ct) {
      using (var request = GetAuthorizeTransferCodeRequest(transferCode)) {
        using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct)) {
          cts.CancelAfter(new AsyncTimeout(TransferCodeTimeoutMS));
          try {
            var response = await JsonRequest(request, cts.Token);
            cts.Token.ThrowIfCancellationRequested();
            return (response.Token as JObject).SafeGetString("access_token");
          } catch (OperationCanceledException) when (!ct.IsCancellationRequested) {
            throw new OnlineRequestTimeout("AuthorizeTransferCode timeout", null, request);
          }
        }
      }
    }

    /// <summary>
    /// Same timeout pattern, except that the caller's cancellation is raised by
    /// ThrowIfCancellationRequested as a new exception rather than the caught one.
    /// </summary>
    public async Task<string> CreateAlias(CancellationToken ct) {
      using (var request = GetCreateAliasRequest()) {
        using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct)) {
          cts.CancelAfter(new AsyncTimeout(TransferCodeTimeoutMS));
          try {
            var response = await JsonRequest(request, cts.Token);
            cts.Token.ThrowIfCancellationRequested();
            return (response.Token as JObject).SafeGetString("alias");
          } catch (OperationCanceledException) {
            ct.ThrowIfCancellationRequested();
            throw new OnlineRequestTimeout("CreateAlias timeout", null, request);
          }
        }
      }
    }

    /// <summary>
    /// Resolves an alias to the credential field of the reply under the TransferCodeTimeoutMS
    /// timer; the string is converted to Credential on return.
    /// </summary>
    public async Task<Credential> LookupAlias(string alias, CancellationToken ct) {
      using (var request = GetLookupAliasRequest(alias)) {
        using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct)) {
          cts.CancelAfter(new AsyncTimeout(TransferCodeTimeoutMS));
          try {
            var response = await JsonRequest(request, cts.Token);
            cts.Token.ThrowIfCancellationRequested();
            return (response.Token as JObject).SafeGetString("credential");
          } catch (OperationCanceledException) when (!ct.IsCancellationRequested) {
            throw new OnlineRequestTimeout("CreateAlias timeout", null, request);
          }
        }
      }
    }
    #region static and protected

    /// <summary>
    /// Creates and opens a new Session for the given credential.
    /// </summary>
    public static async Task<Session> GetSession(Federation fed, Credential credential, string password, string deviceId,  
      IReadOnlyDictionary<string, object> deviceArgs = null, List<string> initialScopes = null, CancellationToken ct = default(CancellationToken)) {
      Log.Debug("[{0}] GetSession for credential {1}, deviceId: {2}, initial scopes[{3}]".Fmt(credential, credential.ToString(), deviceId, FormatScopes(initialScopes)), "Online");
      var stopwatch = new Stopwatch();
      stopwatch.Start();
      if (password == null) throw new ArgumentNullException("Password");
      if (deviceId == null) throw new ArgumentNullException("DeviceId");
      if (credential.IsMe) throw new ArgumentException("credential cannot be \"Me\"");
      if (!credential.IsValid) throw new ArgumentException("credential invalid");

      var session = new Session(fed, credential, password, deviceId);
      // The auth scope is always requested and merged with initialScopes by Open. The session is
      // returned even if the token came back empty, in which case IsOpen is false.
      await session.Open(new List<string> { "auth" }, initialScopes, deviceArgs, ct);
      ct.ThrowIfCancellationRequested();
      stopwatch.Stop();
      Log.Info("[{0}] GetSession took {1} ms".Fmt(credential, stopwatch.ElapsedMilliseconds));
      return session;
    }

    /// <summary>
    /// Drops all cached token records, so the next GetAccessToken authorizes again.
    /// </summary>
    internal void ResetToken()
    {
        AccessTokens.Clear();
    }

    /// <summary>
    /// Builds the password grant from the credential fields, password, device id, client id, and
    /// the scopes joined by single spaces; for example, {auth, storage} gives "auth storage". Each
    /// device argument is added under "device_" plus its key.
    /// </summary>
    protected virtual FedRequestMessage GetAuthorizeRequest(List<string> scopes, IReadOnlyDictionary<string, object> deviceArgs) {
      FedRequestMessage request = new FedRequestMessage(OnlineService.Authentication, "authorize", this);
      request.Parameters["username"] = Credential.Username;
      request.Parameters["credential_type"] = Credential.CredentialType.ToString();
      request.Parameters["password"] = Password;
      request.Parameters["device_id"] = DeviceId;
      request.Parameters["client_id"] = Federation.ClientId;;
      request.Parameters["scope"] = String.Join(" ", scopes);

      if (deviceArgs != null) {
        foreach (var kvp in deviceArgs) {
          request.Parameters.Add("device_{0}".Fmt(kvp.Key), new RequestValue(kvp.Value));
        }
      }

      return request;
    }

    private FedRequestMessage GetAuthorizeTransferCodeRequest(string transferCode) {
      // Uses the same authorize endpoint as GetAuthorizeRequest, but with the transfer_code grant
      // in place of credentials.
      FedRequestMessage request = new FedRequestMessage(OnlineService.Authentication, "authorize", this) {
        Parameters = {
          // grant_type: Should always be transfer_code
          ["grant_type"] = "transfer_code",
          // scope: For use with transfer_code, should always be set to 'auth'
          ["scope"] = "auth",
          // client_id: The client identifier that the token is being issued to
          ["client_id"] = Federation.ClientId,
          // transfer_code: An opaque temporary value issued by the transfer_code Authorization endpoint
          ["transfer_code"] = transferCode
        }
      };
      return request;
    }

    private FedRequestMessage GetSetDeviceInfoRequest(IReadOnlyDictionary<string, object> args) {
      var url = "devices/mydevice";
      var request = new FedRequestMessage(OnlineService.Authentication, url, this, "auth");
      request.Method = HttpMethod.Post;
      // Each argument is wrapped in RequestValue under its own key, without the device_ prefix
      // that the authorize request adds.
      foreach(var kvp in args) {
        request.Parameters[kvp.Key] = new RequestValue(kvp.Value); // Create the param object with the right type
      }
      return request;
    }

    private FedRequestMessage GetCreateAliasRequest() {
      var url = "games/mygame/alias";
      var request = new FedRequestMessage(OnlineService.Authentication, url, this, "auth") {
        Method = HttpMethod.Post,
      };
      return request;
    }
    private FedRequestMessage GetLookupAliasRequest(string alias) {
      var url = "games/mygame/alias/{0}".Fmt(alias);
      var request = new FedRequestMessage(OnlineService.Authentication, url, this, "auth");
      return request;
    }
   
    private FedRequestMessage GetCreateTransferCodeRequest() {
      var url = "users/me/transfer_code";
      var request = new FedRequestMessage(OnlineService.Authentication, url, this, "auth") {
        Method = HttpMethod.Post
      };
      return request;
    }

    protected virtual FedRequestMessage GetAccountInfoRequest(Credential credential) {
      // The session's own account uses the auth scope; looking up any other credential needs
      // auth_admin_ro.
      var adminScope = credential.IsMe ? "auth" : "auth_admin_ro";

      var url = "users/{0}".Fmt(credential.ToUrlEncodedString());
      var request = new FedRequestMessage(OnlineService.Authentication, url, this, "{0}".Fmt(adminScope));
      return request;
    }

    protected FedRequestMessage GetLinkCredentialRequest(Credential credential, string secret, LinkAction action) {
      var url = "users/me/credentials";
      // Without a secret, the link uses the auth_game_admin scope and sends no password; with one,
      // it uses the auth scope and sends the secret as the password.
      var request = new FedRequestMessage(OnlineService.Authentication, url, this, string.IsNullOrEmpty(secret) ? "auth_game_admin" : "auth") {
        Method = HttpMethod.Post,
      };
      request.Parameters["if_exists"] = action.ToString();
      request.Parameters["credential"] = credential;
      if (!string.IsNullOrEmpty(secret))
        request.Parameters["password"] = secret;
      return request;
    }

    /// <summary>
    /// Skipped when already fully banned or when running as a game server. Reads the standard
    /// profile's BannedFrom object, whose property names become ban sources; each entry with a
    /// message object supplies asset_name and text_id. Cancellation returns quietly and keeps the
    /// bans added so far.
    /// </summary>
    public async Task UpdateUserBannedFrom(CancellationToken ct) {
      if (IsFullyBanned || IsGameServer) return;
      var profile = await GetService<StorageService>().GetProfile().GetStandardProfile(ct);
      if (ct.IsCancellationRequested) return;
      var banned_from = profile.BannedFrom;
      if (!banned_from.IsNullOrEmpty()) {
        foreach (var jp in banned_from.Properties()) {
          var anotherp = ((JObject)jp.Value).Properties().FirstOrDefault(x => x.Name == "message");
          if (!anotherp.IsNullOrEmpty()) {
            var ja = (JObject)anotherp.Value;
            JToken assetname;
            ja.TryGetValue("asset_name", out assetname);
            JToken textid;
            ja.TryGetValue("text_id", out textid);
            var a = assetname.ToString();
            var t = textid.ToString();
            var ban = new BannedFrom(jp.Name, a, t);
            await ban.LoadBanAssetsFromFederation(ct, this);
            if (ct.IsCancellationRequested) return;
            lock (BannedFroms) {
              BannedFroms.Add(ban);
            }
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Returns true only for a 200 reply and false for a 404, while any other failure propagates.
    /// The client id is escaped with EscapeLongDataString before it goes into the path.
    /// </summary>
    public async Task<bool> CheckIfUserExists(CancellationToken ct, Credential cred, string clientId) {
      string credString = cred.ToUrlEncodedString();
      clientId = MoreUri.EscapeLongDataString(clientId);
      var url = "/users/{0}/games/{1}".Fmt(credString, clientId);
      using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct)) {
        using (var req = new FedRequestMessage(OnlineService.Authentication, url, this, "auth_admin_ro")) {
          try {
            using (var response = await Federation.SendRequest(req, cts.Token)) {
              return response?.StatusCode == HttpStatusCode.OK;
            }
          } catch (OnlineRequestFailedException e) when (e.Response?.StatusCode == HttpStatusCode.NotFound) {
            return false;
          }
        }
      }
    }

    public Task<JArray> GetAccountsForDeviceId(string deviceId, CancellationToken ct) {
      return GetAccountsForDeviceId(deviceId, false, ct);
    }

    public async Task<JArray> GetAccountsForDeviceId(string deviceId, bool allGames, CancellationToken ct) {
      var url = "users";
      // Queries users by device id under the admin read-only scope, and sends all_games only when
      // it is true. The result is null if the reply is not a JSON array.
      using(var request = new FedRequestMessage(OnlineService.Authentication, url, this, "auth_admin_ro")) {
        using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct)) {
          request.Method = HttpMethod.Get;
          request.Parameters["device_id"] = deviceId;
          if(allGames) {
            request.Parameters["all_games"] = allGames;
          }
          var response = await JsonRequest(request, cts.Token);
          return response.Token as JArray;
        }
      }
    }

    public Task<bool> HasAccountsForDeviceId(string deviceId, CancellationToken ct) {
      return HasAccountsForDeviceId(deviceId, false, ct);
    }

    public async Task<bool> HasAccountsForDeviceId(string deviceId, bool allGames, CancellationToken ct) {
      var jArray = await GetAccountsForDeviceId(deviceId, allGames, ct);
      // True when the reply array has at least one entry.
      return jArray.Count > 0;
    }

    #endregion

    #region sub classes
    /// <summary>
    /// Pairs a scope set with its token task, so later callers can match and await a pending
    /// authorization before it completes. The scopes are copied into a set for the subset test in
    /// GetAccessToken.
    /// </summary>
    protected internal class AccessTokenRecord {
      public HashSet<string> Scopes { get; private set; }
      public Task<string> AccessToken { get; private set; }

      public AccessTokenRecord(IEnumerable<string> scopes, Task<string> accessToken) {
        Scopes = scopes.ToHashSet();
        AccessToken = accessToken;
      }
    }
    #endregion
  }
}

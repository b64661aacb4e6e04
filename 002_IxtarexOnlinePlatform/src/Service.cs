/*
 * Provides the base class for services bound to a session, and a session variant that acts for
 * another account. Service sends its requests through its session and passes along the caller's
 * file, member and line, so failures name the real call site. SessionForUser signs in with its own
 * credential and secret, then adds a for_user parameter to the authorize request it builds.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>A platform service bound to a session (see Session.GetService).</summary>
    public class Service
    {
        public Session Session { get; internal set; }

        protected Task<JsonResponse> JsonRequest(FedRequestMessage request, CancellationToken ct,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            // Forwarding the caller info keeps error messages pointing at the service method that
            // called, not at this helper.
            return Session.JsonRequest(request, ct, file, member, line);
        }
    }

    /// <summary>A session opened with one account's secret to act for another account.</summary>
    public class SessionForUser : Session
    {
        protected SessionForUser(Federation fed, Credential credential, string password, string deviceId, Credential forUserCredential)
            : base(fed, credential, password, deviceId)
        {
            ForUserCredential = forUserCredential;
        }

        public Credential ForUserCredential { get; }

        public static async Task<SessionForUser> GetSessionForUser(Federation fed, Credential credential, string password, Credential forUserCredential,
            string deviceId, IReadOnlyDictionary<string, object> deviceArgs, List<string> initialScopes, CancellationToken ct)
        {
            var session = new SessionForUser(fed, credential, password, deviceId ?? "", forUserCredential);
            // Opens with the "auth" scope list plus the initial scopes. The token is checked again
            // afterwards, so a cancellation surfaces as OperationCanceledException even if Open
            // returned.
            await session.Open(new List<string> { "auth" }, initialScopes, deviceArgs, ct);
            ct.ThrowIfCancellationRequested();
            return session;
        }

        protected override FedRequestMessage GetAuthorizeRequest(List<string> scopes, IReadOnlyDictionary<string, object> deviceArgs)
        {
            var request = base.GetAuthorizeRequest(scopes, deviceArgs);
            // The credential converts implicitly to its string form.
            request.Parameters["for_user"] = ForUserCredential;
            return request;
        }
    }
}

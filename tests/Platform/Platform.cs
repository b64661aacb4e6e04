/*
 * Gives each test its own local PlatformServer.Server and a Federation aimed at that server's
 * environment switcher URL. Login opens a device-id session, Timeout hands out cancellation
 * tokens, and Dispose closes the federation before the server it talks to.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Tests.Platform
{
    /// <summary>A platform server stand-in on 127.0.0.1 (free port) and a Federation pointed at it.</summary>
    public sealed class Platform : IDisposable
    {
        public const string ClientId = "1234:56789:1.0.0:test";

        public Platform()
        {
            Server = PlatformServer.Server.Start(0);
            Federation = new Federation(ClientId, Server.EnvironmentSwitcherUrl, defaultTimeoutMS: 10000);
        }

        public PlatformServer.Server Server { get; }
        public Federation Federation { get; }
        public PlatformServer.State State => Server.State;

        /// <summary>
        /// Each read builds a new source, so every call gets its own 20 seconds, twice the
        /// federation's 10000 ms default.
        /// </summary>
        public static CancellationToken Timeout => new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token;

        public Task<Session> Login(string device, string password = "secret")
        {
            return Federation.OpenSession(new Credential(CredentialType.device_id, device), password, device, ct: Timeout);
        }

        public void Dispose()
        {
            Federation.Dispose();
            Server.Dispose();
        }
    }
}

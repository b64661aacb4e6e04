// Stand-in of the game host and of the engine's social sign-in: the hub's server checks (a new player name goes through the platform's profanity filter) and the link of a signed-in social account.
using System;
using Ixtarex.OnlinePlatform;

namespace Game
{
    public partial class PlayerProfileComponent
    {
        /// <summary>
        /// The game's server asks the platform's profanity filter (ProfanityService) in the player's language and answers on the
        /// world's context: true profane, false clean (also with no session), null when the filter did not answer.
        /// </summary>
        void FilterName(string name, Action<bool?> then)
        {
            var profanity = World?.Authentication?.Session?.GetService<ProfanityService>();
            if (profanity == null)
            {
                then(false);
                return;
            }
            profanity.FilterMessage(World.Localization?.Language?.LanguageCode ?? "en", name, CancellationToken)
                .ContinueWith(t => World.Context.Post(_ => then(t.IsCompletedSuccessfully ? t.Result?.IsProfane == true : (bool?)null), null));
        }
    }
}

namespace Ixtarex.Engine
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public partial class SocialComponent
    {
        /// <summary>Set by a test's own call only: the social-network account (its id) signed in on this device. Otherwise sign-in answers not signed in.</summary>
        public static Dictionary<Sns, string> TestSignedInAccounts { get; } = new Dictionary<Sns, string>();

        readonly HashSet<Sns> linked = new HashSet<Sns>();

        /// <summary>
        /// The signed-in account's credential ("facebook:id") is linked to the player's platform account. One that the platform
        /// has linked to another account raises ConflictPreviousLinked with that account's id and waits for the player's choice:
        /// UseLocal moves the credential to this account (SUCCESS); Cancel or UseExisting leave it where it is (Invalid).
        /// </summary>
        Task<SnsResult> SignIn(Sns sns, CancellationToken ct)
        {
            using (World.Context.Scope())
            {
                return SignInOnContext(sns, ct);
            }
        }

        async Task<SnsResult> SignInOnContext(Sns sns, CancellationToken ct)
        {
            var session = World?.Authentication?.Session;
            if (session == null || !TestSignedInAccounts.TryGetValue(sns, out var id)) return SnsResult.NotSignedIn;
            var credential = new Credential(sns.ToString().ToLowerInvariant() + ":" + id);
            try
            {
                await session.LinkCredential(credential, id, LinkAction.error, ct);
            }
            catch (OnlineRequestFailedException)
            {
                var owner = await session.GetAccountInfo(credential, ct);
                var conflict = new ConflictEventData { Infos = new ConflictInfos { Type = ConflictType.ConflictPreviousLinked } };
                conflict.Infos.ConflictingAccount.AccountInfo.FedId = owner.FedId.Username;
                RaiseConflict(conflict);
                var resolution = await conflict.CompletionSource.Task;
                if (resolution == ConflictResolution.UseLocal) await session.LinkCredential(credential, id, LinkAction.replace, ct);
                RaiseResolved(resolution);
                if (resolution != ConflictResolution.UseLocal) return SnsResult.Invalid;
            }
            linked.Add(sns);
            return SnsResult.SUCCESS;
        }
    }
}

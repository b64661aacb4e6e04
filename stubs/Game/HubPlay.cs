// Stand-in of the game host: the hub's server checks (a new player name goes through the platform's profanity filter).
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

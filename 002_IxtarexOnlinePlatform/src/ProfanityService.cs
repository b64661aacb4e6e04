/*
 * Sends profanity word-list edits and message filtering to the platform through ProfanityApi
 * requests on the shared Session.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
    public class ProfanityService : Service
    {
        /// <summary>
        /// Awaits the reply only for its completion and discards the body. The same is true of
        /// RemoveWord.
        /// </summary>
        public async Task AddWord(string word, string language, bool isBadWord, CancellationToken ct)
        {
            using (var request = ProfanityApi.AddWord(Session, word, language, isBadWord))
            {
                await Session.JsonRequest(request, ct);
            }
        }

        public async Task RemoveWord(string word, string language, CancellationToken ct)
        {
            using (var request = ProfanityApi.RemoveWord(Session, word, language))
            {
                await Session.JsonRequest(request, ct);
            }
        }

        public async Task<Profanity> ShowWords(CancellationToken ct)
        {
            using (var request = ProfanityApi.ShowWords(Session))
            {
                var response = await Session.JsonRequest(request, ct);
                // A reply that is not a JSON object reaches Profanity as null.
                return new Profanity(response.Token as Newtonsoft.Json.Linq.JObject);
            }
        }

        public async Task<FilteredMessage> FilterMessage(string language, string message, CancellationToken ct)
        {
            using (var request = ProfanityApi.FilterMessage(Session, language, message))
            {
                var response = await Session.JsonRequest(request, ct);
                var body = response.Token as Newtonsoft.Json.Linq.JObject;
                // Returns null rather than throwing when cancellation is seen after the reply.
                if (ct.IsCancellationRequested)
                    return null;

                // Passes the original language and message along with the server's reply.
                return new FilteredMessage(body, language, message);
            }
        }
    }
}

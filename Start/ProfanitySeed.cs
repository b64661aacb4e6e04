/*
 * Merges profanity.json, an object mapping language names to word arrays, into the server state's
 * BadWords while holding its lock; without the file nothing changes.
 */
using System.IO;
using Newtonsoft.Json.Linq;

namespace Start
{
    public static partial class Program
    {
        /// <summary>The bad words of profanity.json (a list per language) go into the platform server stand-in's profanity filter.</summary>
        public static void SeedProfanity(PlatformServer.State state, string dataDirectory)
        {
            var path = Path.Combine(dataDirectory, "profanity.json");
            if (!File.Exists(path)) return;
            lock (state)
            {
                foreach (var language in JObject.Parse(File.ReadAllText(path)).Properties())
                {
                    // An existing language set is extended, not replaced; a new set ignores case,
                    // so "Bad" and "bad" count once.
                    if (!state.BadWords.TryGetValue(language.Name, out var words))
                        state.BadWords[language.Name] = words = new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
                    foreach (var word in language.Value) words.Add((string)word);
                }
            }
        }
    }
}

using System.IO;
using Newtonsoft.Json.Linq;

namespace Start
{
    public static partial class Program
    {
        /// <summary>crm.json (the store, its entries and the expiry) becomes the CRM configuration the platform server stand-in answers (config/crm/me).</summary>
        public static void SeedCrm(PlatformServer.State state, string dataDirectory)
        {
            var path = Path.Combine(dataDirectory, "crm.json");
            if (!File.Exists(path)) return;
            lock (state) state.Crm = JObject.Parse(File.ReadAllText(path));
        }
    }
}

using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace UserInterface.Managers
{
    public class LocalStorageManager
    {
        public static string KEY_SOLO_LAST_PLAYED_ADVENTURE_SCENARIO = "HISTORY.SOLO_LAST_PLAYED_ADVENTURE_SCENARIO";
        public static string KEY_SOLO_LAST_PLAYED_ADVENTURE_SCENARIO_MISSION = "HISTORY.SOLO_LAST_PLAYED_ADVENTURE_SCENARIO_MISSION";
        public static string KEY_SOLO_EXPOSED_LOOT_TABLE = "HISTORY.SOLO_EXPOSED_LOOT_TABLE";
        public static string KEY_SOLO_EXPOSED_SCENARIO_DIFFICULTY = "HISTORY.SOLO_EXPOSED_SCENARIO_DIFFICULTY";
        public static string KEY_SOLO_EXPOSED_SCENARIO_MISSION = "HISTORY.SOLO_EXPOSED_SCENARIO_MISSION";
        public static string KEY_SOLO_EXPOSED_DAILY_DUNGEON = "HISTORY.SOLO_EXPOSED_DAILY_DUNGEON";
        public static string KEY_SOLO_EXPOSED_MONTHLY_TOWER = "HISTORY.SOLO_EXPOSED_MONTHLY_TOWER";
		public static string KEY_SOLO_EXPOSED_NARRATIVE = "HISTORY.SOLO_EXPOSED_NARRATIVE";
		public static string KEY_RATING_APP_POPUP_EXPOSED = "HISTORY.RATING_APP_POPUP_EXPOSED";
		public static string KEY_INBOX_MESSAGE_READ = "HISTORY.INBOX_MESSAGE_READ";

        public static string KEY_GACHA_VISITED = "HISTORY.GACHA_VISITED";
        public static string KEY_TRAIN_VISITED = "HISTORY.TRAIN_VISITED";
        public static string KEY_PROMOTE_VISITED = "HISTORY.PROMOTE_VISITED";
        public static string KEY_ASCEND_VISITED = "HISTORY.ASCEND_VISITED";

        public static string KEY_TUTOR_FUZZLEPUFF_EXPOSED = "HISTORY.TUTOR_FUZZLEPUFF_EXPOSED";
        public static string KEY_SUMMONER_PACK_EXPOSED = "HISTORY.SUMMONER_PACK_EXPOSED";

		public static string KEY_COPPA_POPUP_SHOWN = "HISTORY.COPPA_POPUP_SHOWN";
		public static string KEY_COPPA_CHANGE_NAME_PASSED = "HISTORY.COPPA_CHANGE_NAME_PASSED"; 

        /// <summary>
        /// Stays null until Init runs; before that, every accessor returns a default or does
        /// nothing.
        /// </summary>
        private static LocalStorageComponent localStorage;

        public static void Init(World world)
        {
            localStorage = world.LocalStorage;
        }

        /// <summary>
        /// Store the given data object at the given key in LocalStorage.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SetData<T>(string key, T value)
        {
            // The value is stored as a JToken built by Json.NET.
            localStorage?.Set(key, JToken.FromObject(value));
        }

        public static bool HasData(string key)
        {
            // Reports false when storage has not been initialised.
            return localStorage?.HasMember(key) ?? false;
        }

        /// <summary>
        /// Get the saved data for the given key from LocalStorage.
        /// </summary>
        /// <typeparam name="T">The type of object to optain. If none found then a new default instance is returned</typeparam>
        /// <param name="key">The key to look for.</param>
        /// <returns></returns>
        public static T GetData<T>(string key)
        {
            if (localStorage is null)
                return default(T);

            // A missing entry yields default(T), which is null for reference types.
            var data = localStorage.Get(key, default(T));
            if (data is null)
                LocalStorageManager.SetData<T>(key, data = (T)System.Activator.CreateInstance(typeof(T)));
            return data;
        }

        /// <summary>
        /// Remove the object at key from LocalStorage.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool Remove(string key)
        {
            return localStorage?.Remove(key) ?? false;
        }

        /// <summary>
        /// Flush all data to disk instantly, using e.g. background file writers.
        /// </summary>
        public static void Save()
        {
            // Only writes anything once Init has run.
            localStorage?.Save();
        }
    }
}

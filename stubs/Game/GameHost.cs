// Stand-in of the game host: loads the data files, creates the host's components on a world, and loads levels (each level names the UI root class it shows).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    public static class GameHost
    {
        /// <summary>The data folder beside the Game assembly (stubs/Game/data copied to the output).</summary>
        public static string DefaultDataDir => Path.Combine(AppContext.BaseDirectory, "data");

        /// <summary>The data folder each world's profile was read from: a reset of the account reads it again (ResetProfile).</summary>
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<World, string> DataDirs = new System.Runtime.CompilerServices.ConditionalWeakTable<World, string>();

        static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new Newtonsoft.Json.Converters.StringEnumConverter(), new TutorialDefDataConverter() }, ObjectCreationHandling = ObjectCreationHandling.Replace });

        static JObject Read(string dataDir, string file)
        {
            var path = Path.Combine(dataDir, file);
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        static T Add<T>(World world, JObject data) where T : Component
        {
            var component = world.GetGlobalComponent<T>() ?? world.AddGlobalComponent<T>();
            Populate(data, component);
            return component;
        }

        static void Populate(JToken data, object target)
        {
            if (data == null || data.Type != JTokenType.Object) return;
            using (var reader = data.CreateReader()) Serializer.Populate(reader, target);
        }

        /// <summary>
        /// Reads the data files of dataDir (profile.json, database.json, meta.json, levels.json, crm.json, quests.json,
        /// arena.json, leaderboards.json, social.json, research.json, gear.json, dialogs.json, guide.json, tutorial.json, liveops.json)
        /// and creates the host's components on the world: the game's global components, the CRM, social, clan and profile
        /// managers with the player's user components, and the level loader that swaps the UI root on each level load.
        /// Returns the player's profile.
        /// </summary>
        public static PlayerProfileComponent Load(string dataDir, World world)
        {
            dataDir = dataDir ?? DefaultDataDir;
            var database = Read(dataDir, "database.json");
            var levels = Read(dataDir, "levels.json");
            var arena = Read(dataDir, "arena.json");
            var quests = Read(dataDir, "quests.json");
            var social = Read(dataDir, "social.json");

            Add<GameDatabase>(world, database);
            Add<MetaComponent>(world, Read(dataDir, "meta.json"));
            Add<MissionComponent>(world, levels);
            // An enemy's battle rating (levels.json's BattleRatingOverride, else the rule of a hero's on its HeroDef).
            foreach (var enemy in world.GetGlobalComponent<MissionComponent>().Missions.SelectMany(m => m.Difficulties).SelectMany(d => d.Loadouts))
                enemy.BattleRatingOverride ??= world.GetGlobalComponent<MetaComponent>().GetChampionBattleRating(world.GetGlobalComponent<GameDatabase>().MakeHeroDef(enemy.ChampionID, enemy.ZeroBasedTier, enemy.ZeroBasedLevel));
            Add<LootInfoComponent>(world, levels);
            Add<AdventureMapComponent>(world, levels);
            Add<GachaComponent>(world, null);
            Add<GearDataComponent>(world, Read(dataDir, "gear.json"));
            Add<AchievementComponent>(world, quests);
            Add<DailyLoginRewardComponent>(world, quests);
            Add<ArenaTableComponent>(world, arena);
            Add<MatcherComponent>(world, arena);
            Add<MOBADataComponent>(world, arena["Moba"] as JObject);
            Add<LeaderboardsComponent>(world, Read(dataDir, "leaderboards.json"));
            Add<ResearchComponent>(world, Read(dataDir, "research.json"));
            Add<DialogComponent>(world, Read(dataDir, "dialogs.json")).JoinMissions(world.GetGlobalComponent<MissionComponent>());
            Add<PlayerGuideComponent>(world, Read(dataDir, "guide.json"));
            Add<TutorialComponent>(world, Read(dataDir, "tutorial.json"));
            Add<LiveOpsData>(world, Read(dataDir, "liveops.json"));
            Add<PopUpsComponent>(world, null);
            Add<CreditsComponent>(world, Read(dataDir, "credits.json"));
            foreach (var type in new[] { typeof(GameAdsComponent), typeof(GameNativeNotificationComponent), typeof(GamePreferencesComponent), typeof(GameNotificationComponent), typeof(AgeGatingComponent), typeof(HudComponent), typeof(GameInputManagerComponent), typeof(GameClientComponent), typeof(GameMatchmakingComponent), typeof(MultiplayerComponent), typeof(GameplayComponent), typeof(GameSpeedComponent), typeof(BattleReportComponent), typeof(GraphicsSettingsComponent), typeof(GameLegacyPerformanceProfileComponent), typeof(StatsComponent), typeof(DebugDisplayComponent) })
            {
                if (!world.AllComponents.Any(c => c.GetType() == type)) world.AddGlobalComponent(type);
            }
            // Once the age gate is done the start goes on to the hub level.
            world.GetGlobalComponent<AgeGatingComponent>().AgeGatingDone += (sender, e) => world.GetProfile()?.LoadLevelTransaction(world.GetGlobalComponent<MissionComponent>().HubLevelPath);

            if (world.LocalizationFormatter == null) world.AddGlobalComponent<GameLocalizationFormatterComponent>().TablesDirectory = Path.Combine(dataDir, "strings");
            if (world.Localization == null) world.AddGlobalComponent<GameLocalizationComponent>();
            if (world.CRM == null) world.AddGlobalComponent<CrmManagerComponent>();
            if (world.Social == null) world.AddGlobalComponent<SocialManagerComponent>();
            if (world.Clan == null) world.AddGlobalComponent<ClanManagerComponent>();
            if (world.Profile == null) world.AddGlobalComponent<ProfileManagerComponent>();
            if (world.Browser == null) world.AddGlobalComponent<BrowserComponent>();
            if (world.TrackingHits == null) world.AddGlobalComponent<TrackingHitsComponent>();

            var crm = world.CRM.GetUserComponent<GameCrmComponent>();
            var crmData = Read(dataDir, "crm.json");
            Populate(crmData, crm);
            // With a session the store comes from the platform (config/crm/me), which the program reads before the first root.
            crm.CrmConfig = crm.Session == null ? crmData.ToObject<Ixtarex.OnlinePlatform.CrmConfig>() ?? crm.CrmConfig : null;
            Populate(social, world.Social.GetUserComponent<GameSocialComponent>());
            Populate(Read(dataDir, "clan.json"), world.Clan.GetUserComponent<GameClanComponent>());

            var profile = world.Profile.GetUserComponent<PlayerProfileComponent>();
            Populate(Read(dataDir, "profile.json"), profile);
            DataDirs.AddOrUpdate(world, dataDir);
            // The device (profile.json "Device"): its platform, its performance generation and the saved power-saving preference.
            var device = Read(dataDir, "profile.json")["Device"] as JObject ?? new JObject();
            PlatformInfo.CurrentPlatform = Enum.TryParse((string)device["Platform"], out PlatformInfo.PlatformType platform) ? platform : PlatformInfo.PlatformType.STEAM;
            Populate(device, world.GetGlobalComponent<GameLegacyPerformanceProfileComponent>());
            world.GetGlobalComponent<GamePreferencesComponent>().SetUserPreference("PowerSavingMode", (bool?)device["PowerSavingMode"] ?? false);
            world.GetGlobalComponent<GamePreferencesComponent>().SaveUserPreferences();
            foreach (var hero in profile.Heroes) profile.RefreshStats(hero);
            // A friend's lent champion (profile.json ChampionLendings) is part of that friend's data (TeamSelection's friends tab).
            foreach (var friend in world.Social.GetUserComponent<GameSocialComponent>().SocialData) friend.ChampionLending = profile.GetChampionLending(friend.FedId) ?? friend.ChampionLending;
            profile.MarkLoaded();

            world.LevelLoader = LoadLevel;
            return profile;
        }

        /// <summary>
        /// Resets the player's account (PlayerProfileComponent.ResetOnlineProfile): the host holds no new account's state other than the
        /// run's data files, so the profile is read again from profile.json, then the hub level loads with a new root (the reset hid the old one).
        /// </summary>
        public static void ResetProfile(World world)
        {
            var profile = world.GetProfile();
            DataDirs.TryGetValue(world, out var dataDir);
            Populate(Read(dataDir, "profile.json"), profile);
            foreach (var hero in profile.Heroes) profile.RefreshStats(hero);
            profile.MarkLoaded();
            profile.LoadLevelTransaction(world.GetGlobalComponent<MissionComponent>().HubLevelPath);
        }

        /// <summary>The UI root class of a level path, from levels.json ("hub" -> RootMeta...).</summary>
        public static string GetRootClass(World world, string levelPath)
        {
            var level = world.GetGlobalComponent<MissionComponent>()?.GetLevel(levelPath);
            return level?.RootClass;
        }

        /// <summary>Raised when a level is built; the start program adds the UI host (SWFComponent) for the root class here.</summary>
        public static event Action<World, string, string> LevelBuilt;

        /// <summary>
        /// Builds a level: the game database goes into the scene's components and the level's root class is announced
        /// (the UI host is created by whoever listens, the start program or a test).
        /// </summary>
        public static Task LoadLevel(World world, LevelArguments level, CancellationToken ct)
        {
            var path = level?.Path ?? world.GetGlobalComponent<MissionComponent>()?.GetLevelPathFromIndex(level?.Index ?? -1);
            var db = world.SceneComponents.AddComponent<GameDatabase>();
            var global = world.GetGlobalComponent<GameDatabase>();
            if (global != null)
            {
                db.Heroes = global.Heroes; db.LoadingHints = global.LoadingHints; db.StrengthsData = global.StrengthsData; db.Gacha = global.Gacha;
                db.BlackMarketItems = global.BlackMarketItems; db.GearSets = global.GearSets; db.ShardChampionCost = global.ShardChampionCost; db.DebugLevelList = global.DebugLevelList; db.QuestionMarks = global.QuestionMarks;
            }
            var rootClass = GetRootClass(world, path);
            var kind = world.GetGlobalComponent<MissionComponent>()?.GetLevel(path)?.Kind;
            var client = world.GetGlobalComponent<GameClientComponent>();
            if (kind == "battle") BattleComponent.Build(world);
            if (client != null) client.CurrentGameMode = kind == "battle" ? (world.GetGlobalComponent<GameplayComponent>()?.GameMode == GameMode.Moba ? GameMode.MOBA : GameMode.SINGLE_PLAYER_CAMPAIGN) : client.CurrentGameMode;
            LevelBuilt?.Invoke(world, path, rootClass);
            // The preloading level goes on to the hub after its splash (LoadingSeconds of the world's time) when the profile needs no
            // age gate by RootPreLoading's rule (age 0 or a birthdate needed); with the gate, the gate's end goes on (AgeGatingDone, Load).
            var profile = world.GetProfile();
            var missions = world.GetGlobalComponent<MissionComponent>();
            if (rootClass == "RootPreLoading" && profile?.MyUserDetails.Age != 0 && profile?.IsBirthdateNeeded() == false)
                PlayerProfileComponent.WhenDue(world, world.TotalTime + Time.FromSeconds(missions.LoadingSeconds), () => profile.LoadLevelTransaction(missions.HubLevelPath));
            return Task.CompletedTask;
        }
    }

    /// <summary>The World methods the UI calls on the host.</summary>
    public static class ExtensionMethods
    {
        public static PlayerProfileComponent GetProfile(this World world) => world?.Profile?.GetUserComponent<PlayerProfileComponent>();

        public static async Task<PlayerProfileComponent> GetAsyncProfile(this World world, CancellationToken ct)
        {
            var profile = world.GetProfile();
            while (profile == null || !profile.IsLoaded)
            {
                await Task.Delay(10, ct);
                profile = world.GetProfile();
            }
            return profile;
        }

        public static GameDatabase GetGameDatabase(this World world) => world?.SceneComponents?.GetComponent<GameDatabase>() ?? world?.GetGlobalComponent<GameDatabase>();
        public static bool IsMultiplayerServer(this World world) => world?.IsServer == true;
        public static int ToInt(this Difficulty difficulty) => (int)difficulty;
        public static bool IsNullOrEmpty(this JToken token) => token == null || token.Type == JTokenType.Null || (token.Type == JTokenType.Array && !token.HasValues) || (token.Type == JTokenType.Object && !token.HasValues) || (token.Type == JTokenType.String && token.ToString() == "");
        public static Task LoadPlayerProfileForCredential(this ProfileManagerComponent manager, Ixtarex.OnlinePlatform.Credential credential, Action<PlayerProfileComponent> callback)
        {
            var profile = manager?.GetUserComponent<PlayerProfileComponent>(credential);
            callback?.Invoke(profile);
            return Task.CompletedTask;
        }
    }

    public static class WorldExtensions
    {
        public static DateTime GetWorldServerTime(this World world) => world.GetProfile()?.GetServerTime() ?? DateTime.UtcNow;
    }

    /// <summary>Level tables of the game (level ranges per star).</summary>
    public static class LevelTable
    {
        public static int MaxLevelForStar(int star) => StatsComponent.GetMaxLevelForStar(star);
    }
}

namespace Ixtarex.Engine
{
    /// <summary>Stand-in of the engine's clan user component (the game's clan derives from it).</summary>
    public class ClanComponent : UserComponentBase { }

    /// <summary>Stand-in of the engine's CRM user component: the sections the player enters (the game's CRM derives from it).</summary>
    public class CRMComponent : CrmBaseComponent, IDisposable
    {
        public List<string> EnteredSections { get; } = new List<string>();
        public void EnterSection(string section) => EnteredSections.Add(section);
        public void Dispose() { }
    }
}

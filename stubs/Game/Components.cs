// Stand-in of the game host: the game's data components (database, meta rules, missions, gacha, shop, quests, arena, leaderboards...), fed from data/*.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
    /// <summary>The game's definitions (data/database.json).</summary>
    public class GameDatabase : Component
    {
        public Dictionary<string, HeroData> Heroes { get; set; } = new Dictionary<string, HeroData>();
        public List<LoadingHintData> LoadingHints { get; set; } = new List<LoadingHintData>();
        public Dictionary<string, StrengthData> StrengthsData { get; set; } = new Dictionary<string, StrengthData>();
        public List<GachaData> Gacha { get; set; } = new List<GachaData>();
        public List<LevelRewardData> BlackMarketItems { get; set; } = new List<LevelRewardData>();
        public List<GearSetData.Type> GearSets { get; set; } = new List<GearSetData.Type>();
        public int ShardChampionCost { get; set; }
        public List<string> DebugLevelList { get; set; } = new List<string>();

        public HeroData GetHeroData(string heroId) => heroId != null && Heroes.TryGetValue(heroId, out var h) ? h : null;
        public string GetUnawakenedHeroId(string heroId) => Heroes.Values.FirstOrDefault(h => h.AwakenedHeroID == heroId)?.HeroID ?? heroId;
        public string GetAwakenedHeroId(string heroId) => GetHeroData(heroId)?.CanBeAwakened == true ? GetHeroData(heroId).AwakenedHeroID : null;
        public List<AwakeningBonusDisplayInfo> GetAwakeningBonusDisplayInfo(string heroId) => GetHeroData(heroId)?.AwakeningBonuses ?? new List<AwakeningBonusDisplayInfo>();
        public LoadingHintData GetLoadingHintData(string id) => LoadingHints.FirstOrDefault(h => h.Id == id);
        public LoadingHintData GetLoadingHintData(LevelDescriptor level) => LoadingHints.FirstOrDefault(h => level != null && h.LevelTypes.Contains(level.LevelType)) ?? LoadingHints.FirstOrDefault();
        public SkillData GetSkillData(string skillId) => Heroes.Values.SelectMany(h => h.Skills.Values).FirstOrDefault(s => s.SkillID == skillId);
        public Dictionary<string, QuestionMarkData> QuestionMarks { get; set; } = new Dictionary<string, QuestionMarkData>();
        public QuestionMarkData GetQuestionMarkData(string hintId) => QuestionMarks.TryGetValue(hintId ?? "", out var q) ? q : null;
        public List<SkillUpData> GetSkillUpData(string skillId) => Heroes.Values.SelectMany(h => h.Skills.Values).FirstOrDefault(s => s.SkillID == skillId)?.SkillUps ?? new List<SkillUpData>();

        public Dictionary<string, object> GetSkillDescriptionConstants(string heroId, string skillId, Stats stats, int? level)
        {
            var result = new Dictionary<string, object>();
            foreach (var up in GetSkillUpData(skillId).Where(u => u.SkillUpLevel <= (level ?? 0))) { result["BonusValue_flat"] = up.BonusValue_flat; result["BonusValue_percent"] = up.BonusValue_percent; }
            if (stats != null) foreach (var s in stats.Values) result[s.Key.ToString()] = s.Value;
            return result;
        }

        /// <summary>A hero of the given definition at the given zero-based star and level, with stats grown by level and star.</summary>
        public HeroDef MakeHeroDef(string heroId, int star, int level)
        {
            var data = GetHeroData(heroId);
            var meta = World?.GetGlobalComponent<MetaComponent>();
            var def = new HeroDef { HeroID = heroId, Star = star, Level = Math.Max(0, level), MaxLevel = StatsComponent.GetMaxLevelForStar(star) };
            def.XP = meta?.GetXPForLevel(star, def.Level) ?? 0;
            foreach (var s in data?.BaseStats.Values ?? new Dictionary<Stats.Type, float>()) def.BaseStats[s.Key] = s.Value * (1f + 0.1f * def.Level) * (1f + 0.2f * star);
            def.PreCombatStats = def.BaseStats.Copy();
            def.MOBABaseStats = def.BaseStats.Copy();
            def.MOBAFinalStats = def.BaseStats.Copy();
            return def;
        }
    }

    /// <summary>Currencies, energies, level tables and costs (data/meta.json).</summary>
    public class MetaComponent : Component
    {
        public class ShopCategory { public string Id { get; set; } public string LocId { get; set; } }
        public List<string> CurrencyTypes { get; set; } = new List<string>();
        public List<string> EnergyTypes { get; set; } = new List<string>();
        public Dictionary<string, Currency> Currencies { get; set; } = new Dictionary<string, Currency>();
        public Dictionary<string, Energy> Energies { get; set; } = new Dictionary<string, Energy>();
        public List<ShopCategory> ShopCategories { get; set; } = new List<ShopCategory>();
        /// <summary>Total player XP needed for each level (index 0 = level 1).</summary>
        public List<int> PlayerXPTable { get; set; } = new List<int>();
        /// <summary>Total hero XP for each zero-based level (index 0 = level 0), the same for every star.</summary>
        public List<int> HeroXPTable { get; set; } = new List<int>();
        public List<EvolutionCostData> EvolutionCosts { get; set; } = new List<EvolutionCostData>();
        public int LevelUpHardReward { get; set; }
        public int PowerUpCostPerMaterial { get; set; }
        public int MaterialXPPerStar { get; set; } = 100;
        public int UnsummonSoftPerStar { get; set; }
        public int GearPowerUpCostPerLevel { get; set; }
        public int NameChangeCost { get; set; }
        public int MaxStar { get; set; } = 6;

        public Currency GetCurrency(string id) => Currencies.TryGetValue(id ?? "", out var c) ? c : new Currency { Id = id, LocId = "currency." + id, EffectiveIconPath = id + ".png" };
        public Energy GetEnergy(string id) => Energies.TryGetValue(id ?? "", out var e) ? e : new Energy { Id = id, LocId = "energy." + id, EffectiveIconPath = id + ".png" };
        public int GetPlayerLevelForXP(int xp) => Math.Max(1, PlayerXPTable.Count(x => x <= xp));
        public int GetPlayerXPForLevel(int level) => PlayerXPTable.Count == 0 ? 0 : PlayerXPTable[Math.Min(Math.Max(level, 1), PlayerXPTable.Count) - 1];
        public int GetXPForLevel(int star, int level) => HeroXPTable.Count == 0 ? 0 : HeroXPTable[Math.Min(Math.Max(level, 0), HeroXPTable.Count - 1)];
        public int GetLevelForXP(int star, int xp) => Math.Min(StatsComponent.GetMaxLevelForStar(star), Math.Max(0, HeroXPTable.Count(x => x <= xp) - 1));
        public int GetMaterialXP(HeroDef material) => MaterialXPPerStar * (material.Star + 1) + material.XP / 2;
        public EvolutionCostData GetEvolutionCost(int star) => EvolutionCosts.ElementAtOrDefault(star) ?? new EvolutionCostData { CurrencyQty = PowerUpCostPerMaterial * (star + 1), MaterialCount = star + 1, MaterialStar = star };
        public int GetGearXPForLevel(int star, int level) => 100 * (star + 1) * level;
        public int GetGearPowerUpCostValueOld(int star, int level) => GearPowerUpCostPerLevel * (star + 1) * (level + 1);
        public int GetGearBattleRating(GearInstance gear) => gear == null ? 0 : (gear.Star + 1) * 10 + gear.Level * 5 + (int)gear.RarityType * 10;
        public int GetSkillBattleRating(HeroDef hero, SkillComponent.SkillHudPositionId skill) => hero != null && hero.Skillups.TryGetValue(skill.ToString(), out var s) ? s.Level * 10 : 0;
        public int GetChampionBattleRating(HeroDef hero) => hero == null ? 0 : (int)(hero.BaseStats.Values.Values.Sum() / 10f) + hero.Level * 10 + hero.Star * 50 + hero.Gear.Sum(GetGearBattleRating);
        public int GetChampionBattleRating(int uniqueID) => GetChampionBattleRating(World?.GetProfile()?.GetHero(uniqueID));
    }

    public class StatsComponent : Component
    {
        public static int MaxNumberOfStars { get; set; } = 6;
        /// <summary>The zero-based last level of a star (the UI shows it plus one).</summary>
        public static int GetMaxLevelForStar(int star) => 9 + 10 * Math.Max(0, star);
    }

    /// <summary>Levels of every mode and their missions (data/levels.json). A level names the root class the UI shows while it runs.</summary>
    public class MissionComponent : Component
    {
        public class LevelInfo { public string Path { get; set; } public string RootClass { get; set; } public string Kind { get; set; } }
        public class DungeonInfo { public int Priority { get; set; } public string DungeonName { get; set; } public string SEMId { get; set; } public List<DayOfWeek> Days { get; set; } = new List<DayOfWeek>(); }

        public List<LevelInfo> Levels { get; set; } = new List<LevelInfo>();
        public List<LevelData> Missions { get; set; } = new List<LevelData>();
        public List<RivalData> RivalsList { get; set; } = new List<RivalData>();
        public Dictionary<string, DungeonInfo> Dungeons { get; set; } = new Dictionary<string, DungeonInfo>();
        public Dictionary<string, DungeonInfo> ChampionEvents { get; set; } = new Dictionary<string, DungeonInfo>();
        public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
        public string HubLevelPath { get; set; } = "hub";
        public string BattleLevelPath { get; set; } = "battle";
        /// <summary>How long the loading level stays up between a hub and a battle, in seconds of the world's time.</summary>
        public float LoadingSeconds { get; set; } = 2;
        public LevelDescriptor CurrentLevelDescriptor { get; set; }

        public LevelInfo GetLevel(string path) => Levels.FirstOrDefault(l => l.Path == path);
        /// <summary>-1 is the hub; other indexes count in the level list.</summary>
        public string GetLevelPathFromIndex(int index) => index < 0 ? HubLevelPath : Levels.ElementAtOrDefault(index)?.Path;
        public List<LevelData> GetMissions(LevelType levelType, string scenario) => (levelType == LevelType.Rivals ? RivalsList.Cast<LevelData>() : Missions).Where(m => m.LevelType == levelType && m.Scenario == scenario).ToList();
        public LevelData GetLevelData(LevelType levelType, string scenario, string mission) => GetMissions(levelType, scenario).FirstOrDefault(m => m.Mission == mission);
        public LevelData GetLevelData(LevelType levelType, string scenario, string mission, bool includeRivals, int? difficulty) => GetLevelData(levelType, scenario, mission);
        public int GetScenarioCount(LevelType levelType) => Missions.Where(m => m.LevelType == levelType).Select(m => m.Scenario).Distinct().Count();
        public int GetScenarioMissionCount(LevelType levelType, string scenario) => GetMissions(levelType, scenario).Count;
        public int GetMissionIndex(string scenario, string mission) => Missions.Where(m => m.Scenario == scenario).Select(m => m.Mission).Distinct().ToList().IndexOf(mission) + 1;
        public DungeonInfo GetDungeon(string scenario) => Dungeons.TryGetValue(scenario ?? "", out var d) ? d : null;
        public string GetDungeonSEMId(string dungeonName) => Dungeons.Values.FirstOrDefault(d => d.DungeonName == dungeonName)?.SEMId;
        public DungeonInfo GetChampionEvent(string scenario) => ChampionEvents.TryGetValue(scenario ?? "", out var d) ? d : null;
        public string GetChampionEventSEMId(string name) => ChampionEvents.Values.FirstOrDefault(d => d.DungeonName == name)?.SEMId;
        DateTime Today(PlayerProfileComponent profile) => profile?.GetServerTime() ?? DateTime.UtcNow;
        public List<int> GetTodayActiveDungeonScenario(PlayerProfileComponent profile) => Dungeons.Where(d => d.Value.Days.Count == 0 || d.Value.Days.Contains(Today(profile).DayOfWeek)).Select(d => int.TryParse(d.Key, out var i) ? i : 0).ToList();
        public List<int> GetTodayActiveChampionEventScenario(PlayerProfileComponent profile) => ChampionEvents.Where(d => d.Value.Days.Count == 0 || d.Value.Days.Contains(Today(profile).DayOfWeek)).Select(d => int.TryParse(d.Key, out var i) ? i : 0).ToList();
        public void LoadLevelData(LevelData levelData) => CurrentLevelDescriptor = levelData == null ? null : new LevelDescriptor { LevelType = levelData.LevelType, Scenario = levelData.Scenario, Mission = levelData.Mission };
    }

    /// <summary>Draws from a gacha's loot table after taking the chosen payment.</summary>
    public class GachaComponent : Component
    {
        public int GachaGroupMask { get; set; } = -1;
        int draws;

        public void StartGacha(PlayerProfileComponent profile, string gachaId, int paymentIndex, Action<GachaUserInterfaceRequestResponse> callback)
        {
            var gacha = World?.GetGameDatabase()?.Gacha.FirstOrDefault(g => g.Id == gachaId);
            var payment = gacha?.Payments.ElementAtOrDefault(paymentIndex);
            var response = new GachaUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            if (profile == null || payment == null) response.SubStatus = GachaStatus.ERROR_INVALID_GACHA;
            else if (profile.Heroes.Count + Math.Max(1, payment.Draws) > profile.MaxHeroes) response.SubStatus = GachaStatus.ERROR_INVENTORY_FULL;
            else if (!profile.HasEnoughCurrency(payment.PrimaryCurrencyId, payment.PrimaryCurrencyQty)) response.SubStatus = GachaStatus.ERROR_NOT_ENOUGH_CURRENCY;
            else
            {
                profile.AddCurrency(payment.PrimaryCurrencyId, -payment.PrimaryCurrencyQty);
                var rng = new Random(profile.XP + profile.Heroes.Count * 31 + ++draws);
                for (int i = 0; i < Math.Max(1, payment.Draws); i++)
                {
                    var row = Draw(gacha.LootTable.LootTableDataList, rng);
                    if (row == null) continue;
                    var reward = new LevelRewardData { Id = $"hero:{row.HeroId}:{row.Star}", Amount = 1, Star = row.Star }.Typed();
                    response.RewardsData.Add(reward);
                }
                profile.Grant(response.RewardsData);
                World.GetGlobalComponent<AchievementComponent>()?.Progress("gacha", 1);
                response.RewardData = response.RewardsData.FirstOrDefault();
                response.Status = UserInterfaceRequestResponse.RequestStatus.OK;
                response.SubStatus = GachaStatus.SUCCESS;
            }
            callback?.Invoke(response);
        }

        static ChampionLootTableData Draw(List<ChampionLootTableData> rows, Random rng)
        {
            float total = rows.Sum(r => r.Rate), pick = (float)rng.NextDouble() * total;
            foreach (var r in rows.Where(r => r.Rate > 0)) { pick -= r.Rate; if (pick <= 0) return r; }
            return rows.LastOrDefault(r => r.Rate > 0);
        }

        /// <summary>Turns a hero's shards into the hero when the profile owns enough of them.</summary>
        public void BuyShardChampion(PlayerProfileComponent profile, string shardId, Action<GachaUserInterfaceRequestResponse> callback)
        {
            var response = new GachaUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            int cost = profile?.GetChampionShardCost(shardId) ?? 0;
            string heroId = shardId?.StartsWith("Shard_", StringComparison.Ordinal) == true ? shardId.Substring(6) : null;
            if (profile == null || heroId == null || World.GetGameDatabase()?.GetHeroData(heroId) == null) response.SubStatus = GachaStatus.ERROR_INVALID_GACHA;
            else if (profile.GetShardAmount(shardId) < cost) response.SubStatus = GachaStatus.ERROR_NOT_ENOUGH_CURRENCY;
            else
            {
                profile.Shards[shardId] -= cost;
                response.RewardData = new LevelRewardData { Id = $"hero:{heroId}:0", Amount = 1 }.Typed();
                response.RewardsData.Add(response.RewardData);
                profile.Grant(response.RewardsData);
                response.Status = UserInterfaceRequestResponse.RequestStatus.OK;
                response.SubStatus = GachaStatus.SUCCESS;
            }
            callback?.Invoke(response);
        }
    }

    /// <summary>The shop of the CRM configuration (data/crm.json), built on the engine's CRM user component.</summary>
    public class GameCrmComponent : Ixtarex.Engine.CRMComponent
    {
        public class GameNewsFeedItem
        {
            public string Id { get; set; }
            public string Title { get; set; }
            public string Label { get; set; }
            public string ShortDescription { get; set; }
            public string LongDescription { get; set; }
            public string Image { get; set; }
            public string AltImage { get; set; }
            public string SmallImage { get; set; }
            public bool IsIrisAsset { get; set; }
            public uint Color { get; set; }
            public Dictionary<string, string> Colors { get; set; } = new Dictionary<string, string>();
            public DateTime EndDate { get; set; }
            public string Redirection { get; set; }
            public string RedirectionButtonLabel { get; set; }
            public string PreviewButtonLabel { get; set; }
        }
        public class NewsfeedRequestResponse : UserInterfaceRequestResponse { public string Id { get; set; } public string Path { get; set; } }

        /// <summary>The game's side of a store item: price, tab, limits and how it is delivered.</summary>
        public class StoreEntry
        {
            public string Currency { get; set; } = "Hard";
            public int Price { get; set; }
            public int ReplacedPrice { get; set; }
            public string ReplacedCurrency { get; set; }
            public string DisplayPrice { get; set; }
            public string CurrencySymbol { get; set; } = "$";
            public bool IsIap { get; set; }
            public string Tab { get; set; }
            public int Priority { get; set; }
            public string Image { get; set; }
            public string DeliveryType { get; set; }
            public string LocId { get; set; }
            public BuyLimitation Limitation { get; set; } = BuyLimitation.NoBuyLimit;
            public int LimitationCount { get; set; }
            public int LimitationDays { get; set; }
            public bool ToInbox { get; set; }
            public bool StarterPack { get; set; }
            public bool Promo { get; set; }
            public DateTime? PromotionEndDate { get; set; }
            public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
        }

        public CrmConfig CrmConfig { get; set; } = new CrmConfig { IapStore = new IapStore { Items = new List<IapStoreItem>() }, OfflineStore = new OfflineStore { Items = new List<OfflineStoreItem>() } };
        public Dictionary<string, StoreEntry> Entries { get; set; } = new Dictionary<string, StoreEntry>();
        public List<GameNewsFeedItem> NewsFeed { get; set; } = new List<GameNewsFeedItem>();
        public Dictionary<string, PlayerProfileComponent.MaintenanceType> Maintenance { get; set; } = new Dictionary<string, PlayerProfileComponent.MaintenanceType>();
        public DateTime MyExpiryDate { get; set; } = DateTime.MaxValue;
        public DateTime LastConfigExpired { get; set; }
        public bool MyConfigExpired => MyExpiryDate <= DateTime.UtcNow;
        public bool PointcutsEnabled { get; private set; }

        StoreEntry Entry(string id) => id != null && Entries.TryGetValue(id, out var e) ? e : null;

        /// <summary>
        /// With a session, reads the CRM configuration through the platform's CrmService: a config that holds a store replaces
        /// the data file's (its "Entries" and its "expiry_date" too). Without a session the data file's configuration stays. Answers CONNECTIVITY on failure.
        /// </summary>
        public async Task<UserInterfaceRequestResponse.RequestStatus> Refresh(CancellationToken ct)
        {
            var service = Session?.GetService<CrmService>();
            if (service == null) return UserInterfaceRequestResponse.RequestStatus.OK;
            try
            {
                var config = await service.GetCRM().Refresh(ct);
                if (config?["iap_store"] != null || config?["offline_store"] != null)
                {
                    CrmConfig = config.ToObject<CrmConfig>();
                    if (config["Entries"] is Newtonsoft.Json.Linq.JObject entries) Entries = entries.ToObject<Dictionary<string, StoreEntry>>();
                    MyExpiryDate = (DateTime?)config["expiry_date"] ?? DateTime.MaxValue;
                }
                return UserInterfaceRequestResponse.RequestStatus.OK;
            }
            catch (Exception e) when (!(e is OperationCanceledException))
            {
                return UserInterfaceRequestResponse.RequestStatus.CONNECTIVITY;
            }
        }

        /// <summary>The purchase terms of an item; its rewards are the item's bundle items (or the item itself).</summary>
        public StoreEntry GetStoreItem(string id)
        {
            var entry = Entry(id);
            if (entry == null) return null;
            var iap = GetItem(id);
            var offline = GetOfflineStoreItem(id);
            if (entry.Rewards.Count == 0)
            {
                if (iap != null) entry.Rewards = iap.BundleItems.Select(b => new LevelRewardData { Id = b.Item, Amount = b.Quantity }).ToList();
                else if (offline != null) entry.Rewards = offline.IsBundle ? offline.BundleItems.Select(b => new LevelRewardData { Id = b.Item, Amount = b.Quantity }).ToList() : new List<LevelRewardData> { new LevelRewardData { Id = offline.Name, Amount = offline.Quantity } };
            }
            entry.IsIap = iap != null;
            return entry;
        }

        public IapStoreItem GetItem(string id) => CrmConfig?.IapStore?.Items?.FirstOrDefault(i => i.EntryId == id || i.Name == id);
        public OfflineStoreItem GetOfflineStoreItem(string id) => CrmConfig?.OfflineStore?.Items?.FirstOrDefault(i => i.Name == id);
        public OfflineStoreItem GetPromoOfflineStoreItem() => CrmConfig?.OfflineStore?.Items?.FirstOrDefault(i => Entry(i.Name)?.Promo == true);
        public string FindItemKey(IapStoreItem item, string key) => FindKey(item?.EntryId, key);
        public string FindItemKey(OfflineStoreItem item, string key) => FindKey(item?.Name, key);
        string FindKey(string id, string key)
        {
            var e = Entry(id);
            if (e == null) return null;
            switch (key) { case "Image": return e.Image; case "StringId": return e.LocId; case "DeliveryType": return e.DeliveryType ?? (e.ToInbox ? "Inbox" : "Direct"); case "Tab": return e.Tab; default: return null; }
        }
        public string FindItemTab(IapStoreItem item) => Entry(item?.EntryId)?.Tab;
        public string FindItemTab(OfflineStoreItem item) => Entry(item?.Name)?.Tab;
        public int GetPriority(IapStoreItem item) => Entry(item?.EntryId)?.Priority ?? 0;
        public int GetPriority(OfflineStoreItem item) => Entry(item?.Name)?.Priority ?? 0;
        public bool IsStarterPack(IapStoreItem item) => Entry(item?.EntryId)?.StarterPack ?? false;
        public bool IsStarterPackBought(string id) => World?.GetProfile()?.Purchases.ContainsKey(id ?? "") ?? false;
        public bool HasStarterPacks() => Entries.Any(e => e.Value.StarterPack && !IsStarterPackBought(e.Key));
        public DateTime GetStarterPackExpirationDate() => Entries.Values.Where(e => e.StarterPack).Select(e => e.PromotionEndDate ?? DateTime.MaxValue).DefaultIfEmpty(DateTime.MaxValue).Min();
        public string GetStarterPackTierLocId() => Entries.FirstOrDefault(e => e.Value.StarterPack && !IsStarterPackBought(e.Key)).Value?.LocId;
        public bool HasIapLimitations() => Entries.Values.Any(e => e.IsIap && e.Limitation != BuyLimitation.NoBuyLimit);

        public BuyLimitation GetLimitation(string id) => Entry(id)?.Limitation ?? BuyLimitation.NoBuyLimit;
        public BuyLimitation GetLimitation(IapStoreItem item) => GetLimitation(item?.EntryId);
        public BuyLimitation GetLimitation(OfflineStoreItem item) => GetLimitation(item?.Name);
        public int GetLimitationCount(string id) => Entry(id)?.LimitationCount ?? 0;
        public int GetLimitationCount(IapStoreItem item) => GetLimitationCount(item?.EntryId);
        public int GetLimitationCount(OfflineStoreItem item) => GetLimitationCount(item?.Name);
        public int GetLimitationDays(string id) => Entry(id)?.LimitationDays ?? 0;
        public int GetLimitationDays(IapStoreItem item) => GetLimitationDays(item?.EntryId);
        public int GetLimitationDays(OfflineStoreItem item) => GetLimitationDays(item?.Name);

        public float GetPrice(string id) => Entry(id)?.Price ?? 0;
        public float GetReplacedPrice(string id) => Entry(id)?.ReplacedPrice ?? 0;
        public string GetDisplayPrice(string id) => Entry(id)?.DisplayPrice ?? (Entry(id) == null ? null : (Entry(id).Price / 100f).ToString("0.00", CultureInfo.InvariantCulture));
        public string GetReplacedDisplayPrice(string id) => (Entry(id)?.ReplacedPrice ?? 0) == 0 ? null : (Entry(id).ReplacedPrice / 100f).ToString("0.00", CultureInfo.InvariantCulture);
        public string GetDisplayCurrencySymbol(string id) => Entry(id)?.CurrencySymbol;
        public DateTime? GetPromotionEndDate(string id) => Entry(id)?.PromotionEndDate;
        public int GetOfflinePrice(string id) => Entry(id)?.Price ?? 0;
        public string GetOfflineCurrency(string id) => Entry(id)?.Currency;
        public int GetOfflineReplacedPrice(string id) => Entry(id)?.ReplacedPrice ?? 0;
        public string GetOfflineReplacedCurrency(string id) => Entry(id)?.ReplacedCurrency;
        public DateTime? GetOfflinePromotionEndDate(string id) => Entry(id)?.PromotionEndDate;

        public PlayerProfileComponent.MaintenanceType GetMaintenanceType(PlayerProfileComponent.EventType type) => Maintenance.TryGetValue(type.ToString(), out var m) ? m : PlayerProfileComponent.MaintenanceType.None;
        public void EnablePointcuts(bool enabled) => PointcutsEnabled = enabled;

        /// <summary>Icons are files of the data folder: the path answers at once, nothing is downloaded.</summary>
        public string GetIconPath(string path) => path;
        public string GetIconPath(string path, Action<DownloadIconUserInterfaceRequestResponse> callback)
        {
            callback?.Invoke(new DownloadIconUserInterfaceRequestResponse { Status = string.IsNullOrEmpty(path) ? UserInterfaceRequestResponse.RequestStatus.ERROR : UserInterfaceRequestResponse.RequestStatus.OK, IconPath = path });
            return path;
        }
        public string GetNewsFeedImagePath(string path, Action<NewsfeedRequestResponse> callback)
        {
            callback?.Invoke(new NewsfeedRequestResponse { Status = string.IsNullOrEmpty(path) ? UserInterfaceRequestResponse.RequestStatus.ERROR : UserInterfaceRequestResponse.RequestStatus.OK, Id = path, Path = path });
            return path;
        }
        public int GetNewsFeedItemCount() => NewsFeed.Count;
        public GameNewsFeedItem GetNewsFeedItem(int index) => NewsFeed.ElementAtOrDefault(index);
        public void PreloadNewsFeedIcons() { }
    }

    /// <summary>Quests, achievements and challenges (data/quests.json); the profile's claims change their state.</summary>
    public class AchievementComponent : Component
    {
        public class AchivementEventArgs : EventArgs { }
        public List<AchievementData> Achievements { get; set; } = new List<AchievementData>();
        public bool IsInit { get; private set; }
        public event EventHandler<AchivementEventArgs> AchievementInitializedEvent;

        public override void OnStart() { base.OnStart(); IsInit = true; AchievementInitializedEvent?.Invoke(this, new AchivementEventArgs()); }
        public AchievementData Find(AchievementType type, string id) => Achievements.FirstOrDefault(a => a.Type == type && a.Id == id);
        public List<AchievementData> All(AchievementType type) => Achievements.Where(a => a.Type == type).ToList();
        /// <summary>Today's dailies, claimed ones included: the UI keeps them dimmed and the first stays the "complete all" quest.</summary>
        public List<AchievementData> GetActiveDailyList() => All(AchievementType.DAILY);
        public List<AchievementData> GetActiveAchievementList(bool includeClaimed) => All(AchievementType.ACHIEVEMENT).Where(a => includeClaimed || a.state != AchievementState.State.CLAIMED).ToList();
        public List<AchievementData> GetActiveChallengeList() => All(AchievementType.Challenge);
        public static void CompleteActiveChallengeDebug(Action<UserInterfaceRequestResponse> callback)
        {
            var active = GameApplication.Instance?.World?.GetGlobalComponent<AchievementComponent>()?.All(AchievementType.Challenge).FirstOrDefault(a => a.state == AchievementState.State.Ready);
            if (active != null) { active.progression = active.RequiredAmount; active.state = AchievementState.State.Awarded; }
            callback?.Invoke(new UserInterfaceRequestResponse(active != null ? UserInterfaceRequestResponse.RequestStatus.OK : UserInterfaceRequestResponse.RequestStatus.ERROR));
        }
        /// <summary>No platform account is signed in: nothing is unlocked on the platform.</summary>
        public void TryUnlockGoogleAchievement() { }

        /// <summary>Adds progress to the matching active quests and the current (Ready) challenge, as locked (ACTIVE) challenges show none; a quest whose goal is met becomes COMPLETED.</summary>
        public void Progress(string key, int amount)
        {
            foreach (var a in Achievements.Where(a => a.ProgressKey == key && a.state == (a.Type == AchievementType.Challenge ? AchievementState.State.Ready : AchievementState.State.ACTIVE)))
            {
                a.progression += (uint)amount;
                // A challenge met is Awarded (claimable), a quest COMPLETED.
                if (a.progression >= a.RequiredAmount) a.state = a.Type == AchievementType.Challenge ? AchievementState.State.Awarded : AchievementState.State.COMPLETED;
            }
        }
    }

    public class AchievementData
    {
        public string Id { get; set; }
        public AchievementType Type { get; set; }
        public string StringIdTitle { get; set; }
        public string StringIdDesc { get; set; }
        public string MenuRedirection { get; set; }
        public string ProgressKey { get; set; }
        public uint progression { get; set; }
        public uint RequiredAmount { get; set; }
        public AchievementState.State state { get; set; }
        public bool IsNew { get; set; }
        public int OverrideCount { get; set; }
        public string OverrideIcon { get; set; }
        public int Priority { get; set; }
        public AchievementMatcher Matcher { get; set; }
        List<LevelRewardData> rewards = new List<LevelRewardData>();
        public List<LevelRewardData> Rewards { get => rewards; set => rewards = value?.Select(r => r.Typed()).ToList(); }
    }

    public class AchievementState { public enum State { ACTIVE, Awarded, CLAIMED, COMPLETED, Ready } }
    public class AchievementMatcher { }
    public class MissionAchievement : AchievementMatcher { public LevelType LevelType { get; set; } public string Scenario { get; set; } public string Mission { get; set; } public Difficulty Difficulty { get; set; } }
    public class MissionAttemptAchievement : MissionAchievement { }
    public class HeroAchievement : AchievementMatcher { public enum HeroAction { PowerUp, Evolve } public HeroAction Action { get; set; } public string Class { get; set; } public Element? Element { get; set; } public int? MinStar { get; set; } }
    public class GearAchievement : AchievementMatcher { public string Class { get; set; } public GearSetData.Type? CompleteGearSet { get; set; } }

    /// <summary>Daily-login calendars (data/quests.json "Calendars").</summary>
    public class DailyLoginRewardComponent : Component
    {
        public class RewardInfo { List<LevelRewardData> rewardList = new List<LevelRewardData>(); public List<LevelRewardData> RewardList { get => rewardList; set => rewardList = value?.Select(r => r.Typed()).ToList(); } }
        public class Calendar
        {
            public enum CalendarType { MAIN, MONTHLY, EVENT }
            public string CalendarID { get; set; }
            public int Priority { get; set; }
            public CalendarType Type { get; set; }
            public string TitleID { get; set; }
            public string DescID { get; set; }
            public string TabID { get; set; }
            public List<RewardInfo> RewardInfoList { get; set; } = new List<RewardInfo>();
            public List<RewardInfo> EndRewardInfoList { get; set; } = new List<RewardInfo>();
        }
        public Dictionary<string, Calendar> CalendarDefinitions { get; set; } = new Dictionary<string, Calendar>();
    }

    /// <summary>Arena leagues, season rewards and the opponents the matcher offers (data/arena.json).</summary>
    public class ArenaTableComponent : Component
    {
        public class LeagueInfo
        {
            public string StringLeagueName { get; set; }
            public string LeagueImagePath { get; set; }
            public float MinimumPoints { get; set; }
            public int MinimumRank { get; set; } = -1;
            public int? CurrencyWon { get; set; }
            public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
        }
        public int K_Rating { get; set; } = 20;
        public Dictionary<string, List<LeagueInfo>> Leagues { get; set; } = new Dictionary<string, List<LeagueInfo>>();
        public List<PlayerProfileComponent.ArenaOpponent> Opponents { get; set; } = new List<PlayerProfileComponent.ArenaOpponent>();

        public List<LeagueInfo> GetLeagueDefinitions(PlayerProfileComponent.EventType type) => Leagues.TryGetValue(type.ToString(), out var l) ? l : new List<LeagueInfo>();
        public LeagueInfo GetLeagueInfo(PlayerProfileComponent.EventType type, int rank, int points) => GetLeagueDefinitions(type).Where(x => x.MinimumPoints <= points && (rank < 0 || x.MinimumRank < 0 || x.MinimumRank >= rank)).LastOrDefault();
        public List<LevelRewardData> GetRewardListByIndex(PlayerProfileComponent.MaintenanceType maintenance, PlayerProfileComponent.EventType type, int season, int index) => GetLeagueDefinitions(type).ElementAtOrDefault(index)?.Rewards ?? new List<LevelRewardData>();
    }

    /// <summary>Leaderboards (data/leaderboards.json): entries sorted by score, answered as the platform's "global" section.</summary>
    public class LeaderboardsComponent : Component
    {
        public class UILeaderboardRequestResponse
        {
            public enum RequestStatus { Success, Timeout, Failure, ConnectionError, UnkownFail }
            public RequestStatus Status { get; set; }
            public Dictionary<string, object> Data { get; set; }
        }
        public class Leaderboard
        {
            public string LeaderboardId { get; set; }
            public string TabStringId { get; set; }
            public string TitleStringId { get; set; }
            public List<Dictionary<string, string>> Entries { get; set; } = new List<Dictionary<string, string>>();
        }
        public List<Leaderboard> Leaderboards { get; set; } = new List<Leaderboard>();
        /// <summary>Boards of the live events (season ids of the profile's AvailableEvent) and of the guilds: fetched by id, not listed as tabs.</summary>
        public List<Leaderboard> EventLeaderboards { get; set; } = new List<Leaderboard>();

        public int RankOf(string id, string fedId, int score)
        {
            var board = Leaderboards.Concat(EventLeaderboards).FirstOrDefault(l => l.LeaderboardId.Contains(id));
            return board == null ? 0 : board.Entries.Count(e => int.TryParse(e.TryGetValue("score", out var s) ? s : "0", out var v) && v > score) + 1;
        }

        public void FetchLeaderBoard(Action<UILeaderboardRequestResponse> callback, string leaderboardId)
        {
            var board = Leaderboards.Concat(EventLeaderboards).FirstOrDefault(l => l.LeaderboardId == leaderboardId);
            if (board == null) { callback?.Invoke(new UILeaderboardRequestResponse { Status = UILeaderboardRequestResponse.RequestStatus.Failure }); return; }
            var profile = World?.GetProfile();
            var sorted = board.Entries.OrderByDescending(e => int.TryParse(e.TryGetValue("score", out var s) ? s : "0", out var v) ? v : 0).ToList();
            var entries = new List<object>();
            for (int i = 0; i < sorted.Count; i++)
            {
                var e = sorted[i].ToDictionary(k => k.Key, k => (k.Key == "battleRating" || k.Key == "member_size") && int.TryParse(k.Value, out var rating) ? rating : (object)k.Value);
                e["rank"] = (i + 1).ToString();
                entries.Add(e);
            }
            var global = new Dictionary<string, object> { { "entries", entries } };
            if (profile != null)
            {
                int score = leaderboardId.Contains("moba") ? profile.MobaSection.EloScore : profile.ArenaScore;
                global["myEntry"] = new Dictionary<string, object> { { "name", profile.PlayerName }, { "level", profile.GetPlayerLevel().ToString() }, { "rank", RankOf(leaderboardId, profile.FedId.ToString(), score).ToString() }, { "score", score.ToString() }, { "battleRating", profile.GetPlayerProfileBattleRating().ToString() } };
            }
            callback?.Invoke(new UILeaderboardRequestResponse { Status = UILeaderboardRequestResponse.RequestStatus.Success, Data = new Dictionary<string, object> { { "global", global } } });
        }
    }

    /// <summary>Other players' public profiles (data/arena.json "Players").</summary>
    public class MatcherComponent : Component
    {
        public class ClanInfo { public string Name { get; set; } public string Alias { get; set; } public int Level { get; set; } public string GetClanAlias() => Alias; public int GetClanLevel() => Level; }
        public class MatcherPlayerProfileItem
        {
            public string FedId { get; set; }
            public string PlayerName { get; set; }
            public string Avatar { get; set; }
            public int Level { get; set; }
            public int Score { get; set; }
            public int BattleRating { get; set; }
            public int ArenaRank { get; set; }
            public int MobaRank { get; set; }
            public string ArenaLeagueImagePath { get; set; }
            public string MobaLeagueImagePath { get; set; }
            public ClanInfo ClanInfoItem { get; set; }
            public List<LoadoutDataSimplified> HeroesDefenseList { get; set; } = new List<LoadoutDataSimplified>();
        }
        public List<MatcherPlayerProfileItem> Players { get; set; } = new List<MatcherPlayerProfileItem>();
        public MatcherPlayerProfileItem Find(string fedId) => Players.FirstOrDefault(p => p.FedId == fedId);
    }

    /// <summary>Research buildings (data/research.json).</summary>
    public class ResearchComponent : Component
    {
        public Dictionary<string, Building> Buildings { get; set; } = new Dictionary<string, Building>();
    }

    /// <summary>Gear rules: generation, set effects, prices (data/gear.json).</summary>
    public partial class GearDataComponent : Component
    {
        public Dictionary<GearSetData.Type, List<GearSetEffect>> SetEffects { get; set; } = new Dictionary<GearSetData.Type, List<GearSetEffect>>();
        public List<GearStatsDefinition> StatsDefinitions { get; set; } = new List<GearStatsDefinition>();
        public Dictionary<int, List<GearStatsType>> SlotMainStats { get; set; } = new Dictionary<int, List<GearStatsType>>();
        public int SellPricePerStar { get; set; } = 100;
        public int UnequipPricePerStar { get; set; } = 50;

        public GearInstance GenerateGear(GearSetData.Type set, GearStatsType mainStats, int slotIndex, int star, Rarity.Type rarity)
            => new GearInstance { GearSetType = set, SlotIndex = slotIndex, Star = star, DisplayStar = star + 1, RarityType = rarity, IsNew = true, MainStats = new MainStats { Type = mainStats, Value = 10 * (star + 1) }, SubStats = Enumerable.Range(0, (int)rarity).Select(i => NewSubStats(slotIndex, star, i)).ToList() };
        public List<GearSetEffect> GetGearSetEffects(GearSetData.Type set) => SetEffects.TryGetValue(set, out var l) ? l : new List<GearSetEffect>();
        public GearStatsDefinition GetGearStatsDefinition(GearStatsType type) => StatsDefinitions.FirstOrDefault(d => d.Type == type) ?? new GearStatsDefinition { Type = type };
        public string GetFormattedStatsValue(GearStatsType type, float value) => GetGearStatsDefinition(type).IsPercent ? $"{value:0.#}%" : $"{value:0}";
        public int GetNumSubStatsByLevel(int level) => Math.Min(4, level / 3);
        public GearStatsType GetRandomGearStatsBySlotIndex(int slotIndex) => SlotMainStats.TryGetValue(slotIndex, out var l) && l.Count > 0 ? l[0] : GearStatsType.Attack;
        public KeyValuePair<string, int> GetSellPrices(GearSetData.Type set, Rarity.Type rarity, int displayStar, int slot) => new KeyValuePair<string, int>("Soft", SellPricePerStar * displayStar * (1 + (int)rarity));
        public KeyValuePair<string, int> GetUnequipPrice(int star) => new KeyValuePair<string, int>("Soft", UnequipPricePerStar * (star + 1));
    }

    public class LootInfoComponent : Component
    {
        public class LootInfo
        {
            public LevelType LevelType { get; set; }
            public int WorldId { get; set; }
            public List<string> ChampionIds { get; set; } = new List<string>();
            public string ChampionShardId { get; set; }
            public List<string> CritterIds { get; set; } = new List<string>();
            public List<string> EnergyIds { get; set; } = new List<string>();
            public List<string> EssenceIds { get; set; } = new List<string>();
            public List<string> GemIds { get; set; } = new List<string>();
            public List<string> StoneIds { get; set; } = new List<string>();
            public List<string> GearIcons { get; set; } = new List<string>();
            public List<GearSetData.Type> GearSetType { get; set; } = new List<GearSetData.Type>();
        }
        public List<LootInfo> LootInfoCollection { get; set; } = new List<LootInfo>();
    }

    /// <summary>Story dialogs (data/dialogs.json).</summary>
    public class DialogComponent : Component
    {
        /// <summary>The UI casts it to its own DialogAlign (None, Left, Right).</summary>
        public enum DialogAlign { LEFT = 1, RIGHT }
        /// <summary>The UI names a mission's load (its map node tapped), a level's start (before its team selection) and its end (before its victory) in several ways.</summary>
        public enum DialogTrigger { ON_START, MissionLoad = ON_START, OnConnected, DT_LEVEL_STARTED, DT_LEVEL_ENDED, Intro = DT_LEVEL_STARTED, PreBattle = DT_LEVEL_STARTED, ON_BATTLE_START = DT_LEVEL_STARTED, POSTMISSION = DT_LEVEL_ENDED }
        public class CharacterDefinition { public string AssetType { get; set; } public string ImagePath { get; set; } public string NameStringID { get; set; } public float PositionX { get; set; } public float PositionY { get; set; } public float RotationY { get; set; } public float Scale { get; set; } = 1f; }
        public class Dialog
        {
            public LevelType LevelType { get; set; }
            public string Scenario { get; set; }
            public string Mission { get; set; }
            public DialogTrigger Trigger { get; set; }
            public string Character { get; set; }
            public CharacterDefinition CharacterObj { get; set; }
            public string DescStringID { get; set; }
            public DialogAlign PortraitAlign { get; set; }
        }
        public Dictionary<string, CharacterDefinition> CharacterDefinitions { get; set; } = new Dictionary<string, CharacterDefinition>();
        public List<Dialog> Dialogs { get; set; } = new List<Dialog>();
        public List<Dialog> GetDialogs(string scenario, string mission, DialogTrigger trigger) => Dialogs.Where(d => d.Scenario == scenario && d.Mission == mission && d.Trigger == trigger).ToList();
    }

    public class AdventureMapNodeAssetData
    {
        public enum NodeAssetCategory { IMAGE, ICON, PORTRAIT, CHAMPION_MODEL, VFX }
        public enum NodeAssetGraphic { Default }
        public enum NodeAssetTrigger { ALWAYS, UNLOCKED, COMPLETED }
        public NodeAssetCategory AssetType { get; set; }
        public NodeAssetGraphic GraphicType { get; set; }
        public NodeAssetTrigger ConditionType { get; set; }
        public Difficulty DifficultyType { get; set; }
        public string AssetPath { get; set; }
        public bool AnimationLoop { get; set; }
        public bool IsOnIcon { get; set; }
        public float OffsetX { get; set; }
        public float OffsetY { get; set; }
        public float RotationX { get; set; }
        public float RotationY { get; set; }
        public float Scale { get; set; } = 1f;
    }

    public class AdventureMapNodeData
    {
        public string Mission { get; set; }
        public int NodeNum { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float BezierX { get; set; }
        public float BezierY { get; set; }
        public string MissionImg { get; set; }
        public string NodeColor { get; set; }
        public string NodeNameStrID { get; set; }
        public string NodeDescStrID { get; set; }
        public string NodeOnImg { get; set; }
        public string NodeOffImg { get; set; }
        public string NodeUpperImg { get; set; }
        public List<AdventureMapNodeAssetData> NodeAssets { get; set; } = new List<AdventureMapNodeAssetData>();
    }

    public class AdventureMapData
    {
        public string Scenario { get; set; }
        public string ScenarioStrID { get; set; }
        public string BackgroundImg { get; set; }
        public string PathOnImg { get; set; }
        public string PathOffImg { get; set; }
        public float PathOffsetX { get; set; }
        public float PathOffsetY { get; set; }
        public string AdsCharacter { get; set; }
        public string AdsTitleStrID { get; set; }
        public string AdsSubTitleStrID { get; set; }
        public float AdsOffsetX { get; set; }
        public float AdsOffsetY { get; set; }
        public List<AdventureMapNodeData> MapNodes { get; set; } = new List<AdventureMapNodeData>();
    }

    public class AdventureMapComponent : Component
    {
        public List<AdventureMapData> Maps { get; set; } = new List<AdventureMapData>();
        public AdventureMapData GetAdventureMapData(string scenario) => Maps.FirstOrDefault(m => m.Scenario == scenario);
    }

    /// <summary>Player-guide topics (data/guide.json).</summary>
    public class PlayerGuideComponent : Component
    {
        public class PlayerGuideTab { public string TabTitleString { get; set; } public string TabImgTitleString { get; set; } public string ImgPath1 { get; set; } public string ImgPath2 { get; set; } public string[] ParagraphStrIds { get; set; } = new string[0]; public string Redirect { get; set; } }
        public class PlayerGuideTopic { public string Id { get; set; } public string TopicTitleString { get; set; } public List<PlayerGuideTab> Tabs { get; set; } = new List<PlayerGuideTab>(); }
        public List<PlayerGuideTopic> Topics { get; set; } = new List<PlayerGuideTopic>();
    }

    /// <summary>MOBA rewards (data/arena.json "Moba").</summary>
    public partial class MOBADataComponent : Component
    {
        /// <summary>A MOBA reward: light/dark shards (CurrencyAmount) and PvP currency (PvPCurrency), both amounts.</summary>
        public class MobaRewardData { public int PvPCurrency { get; set; } public int CurrencyAmount { get; set; } }
        public class MobaRewardWeeklyCap { public int RewardAmount { get; set; } }
        public Dictionary<string, MobaRewardData> MobaRewards { get; set; } = new Dictionary<string, MobaRewardData>();
        public Dictionary<string, MobaRewardWeeklyCap> MobaRewardsWeeklyCap { get; set; } = new Dictionary<string, MobaRewardWeeklyCap>();
    }

    /// <summary>The game's activity journal: today's dungeon, live-ops events, announcements (read from the world's data).</summary>
    public static class ActivityJournal
    {
        public class SectionEvent { public ActivityJournalEventInfo Info { get; set; } public int? DailyDungeon { get; set; } public ActivityJournalType Type { get; set; } public DateTime Expiration { get; set; } }
        static World World => GameApplication.Instance?.World;
        public static SectionEvent GetTodaySectionEvent()
        {
            var mc = World?.GetGlobalComponent<MissionComponent>();
            var ids = mc?.GetTodayActiveDungeonScenario(World.GetProfile()) ?? new List<int>();
            return new SectionEvent { Type = ActivityJournalType.Dungeon, DailyDungeon = ids.Count > 0 ? ids[0] : (int?)null, Expiration = DateTime.UtcNow.Date.AddDays(1) };
        }
        public static ActivityJournalEventInfo GetMainSectionEvent() => World?.GetGlobalComponent<LiveOpsData>()?.MainEvents.FirstOrDefault(e => e.Expiration > (World.GetProfile()?.GetServerTime() ?? DateTime.UtcNow));
        public static ActivityJournalEventInfo GetAnnouncementSectionEvent() => World?.GetGlobalComponent<LiveOpsData>()?.Announcements.FirstOrDefault(e => e.Expiration > (World.GetProfile()?.GetServerTime() ?? DateTime.UtcNow));
        public static List<SocialDataObject> GetTopArenaFriends() => (World?.Social?.GetUserComponent<GameSocialComponent>()?.SocialData ?? new List<SocialDataObject>()).Where(f => f.Type == SocialConnectionType.Friend).OrderByDescending(f => f.ArenaScore ?? 0).Take(3).ToList();
    }

    public class ActivityJournalEventInfo { public int? DailyDungeon { get; set; } public string Id { get; set; } public ActivityJournalType Type { get; set; } public DateTime Expiration { get; set; } public string Redirection { get; set; } }

    /// <summary>Live-ops events of the journal (data/liveops.json).</summary>
    public class LiveOpsData : Component
    {
        public List<ActivityJournalEventInfo> MainEvents { get; set; } = new List<ActivityJournalEventInfo>();
        public List<ActivityJournalEventInfo> Announcements { get; set; } = new List<ActivityJournalEventInfo>();
    }

    /// <summary>Ads: this device has none, every request answers not available.</summary>
    public class GameAdsComponent : CrmBaseComponent
    {
        public enum AdState { NotAvailable, Disable, ENABLED, Failed, Limit, Limited, LimitReached, Loading, NotLoaded, Prepared, READY, REF_LIMIT }
        public class AdsRequestResponse : UserInterfaceRequestResponse
        {
            public AdState AdState { get; set; }
        }
        public class AdsRewardReceivedRequestResponse : AdsRequestResponse { public LevelRewardData Reward { get; set; } }
        public bool HandleBackKey() => false;
    }

    /// <summary>Push notifications: the device never grants them.</summary>
    public class GameNativeNotificationComponent : Component
    {
        public bool Asked { get; private set; }
        public bool Granted => false;
        public bool ShouldAskForPushNotifications() => !Asked;
        public void AskForPushNotifications(bool accepted) => Asked = true;
    }

    /// <summary>The player's settings, kept in the world's local storage.</summary>
    public class GamePreferencesComponent : Component
    {
        readonly Dictionary<string, object> saved = new Dictionary<string, object>();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        T Get<T>(string name, T def) => values.TryGetValue(name, out var v) && v is T t ? t : def;
        public bool AlliesBuffIcon => Get(nameof(AlliesBuffIcon), true);
        public bool AlliesCombatText => Get(nameof(AlliesCombatText), true);
        public bool EnemiesBuffIcon => Get(nameof(EnemiesBuffIcon), true);
        public bool EnemiesCombatText => Get(nameof(EnemiesCombatText), true);
        public bool LeaderBuffIcon => Get(nameof(LeaderBuffIcon), true);
        public bool LeaderCombatText => Get(nameof(LeaderCombatText), true);
        public bool EnableNotifications => Get(nameof(EnableNotifications), false);
        public bool PowerSavingMode => Get(nameof(PowerSavingMode), false);
        public float MusicVolume => Get(nameof(MusicVolume), 1f);
        public float SFXVolume => Get(nameof(SFXVolume), 1f);
        public void SetUserPreference(string name, object value) => values[name] = value;
        public void SaveUserPreferences() { saved.Clear(); foreach (var v in values) saved[v.Key] = v.Value; }
        public void RevertUserPreferences() { values.Clear(); foreach (var v in saved) values[v.Key] = v.Value; }
    }

    public class AgeGatingComponent : Component
    {
        public event EventHandler AgeGatingDone;
        public void DispatchAgeGatingDone() => AgeGatingDone?.Invoke(this, EventArgs.Empty);
    }
}

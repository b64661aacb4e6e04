// Stand-in of the game host: the game's data records (heroes, gear, levels, rewards, inbox...), read from the JSON files in data/.
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
    public class Stats
    {
        // The power-up screen lists stats 0, 2 and 3 by number: attack, health, defense.
        public enum Type { Attack, None, MaxHealth, Defense, ACC, ATK, Accuracy, Armor, AttackSpeed, CDMG, CRIT, CritChance, Critical, CriticalDamage, Evasion, FinalControl, HEALTH, HP, InitialSpeed, Magic, MaxHp, MoveSpeed, RES, SPD, Speed_Growth, Vigor, Speed, CriticalChance, MastCrit, RetAtt, Resistance, ResCrit, Health, MagicAttack, MagicDefence, PhysicalDefence }
        /// <summary>Other spellings the screens write for one stat, read and written as that stat.</summary>
        static readonly Dictionary<Type, Type> SameAs = new Dictionary<Type, Type> { { Type.HEALTH, Type.MaxHealth }, { Type.HP, Type.MaxHealth }, { Type.MaxHp, Type.MaxHealth }, { Type.Health, Type.MaxHealth }, { Type.ATK, Type.Attack }, { Type.SPD, Type.Speed }, { Type.InitialSpeed, Type.Speed }, { Type.CRIT, Type.CritChance }, { Type.Critical, Type.CritChance }, { Type.CriticalChance, Type.CritChance }, { Type.CDMG, Type.CriticalDamage }, { Type.ACC, Type.Accuracy }, { Type.RES, Type.Resistance } };
        static Type Of(Type type) => SameAs.TryGetValue(type, out var same) ? same : type;
        public Dictionary<Type, float> Values { get; set; } = new Dictionary<Type, float>();
        public float this[Type type] { get => Values.TryGetValue(Of(type), out var v) ? v : 0f; set => Values[Of(type)] = value; }
        public float this[int type] { get => this[(Type)type]; set => this[(Type)type] = value; }
        public Stats Copy() => new Stats { Values = new Dictionary<Type, float>(Values) };
    }

    public class HeroDef
    {
        public int UniqueID { get; set; }
        public string HeroID { get; set; }
        public int Level { get; set; }
        public int Star { get; set; }
        public int XP { get; set; }
        public int MaxLevel { get; set; } = 29;
        public bool IsLocked { get; set; }
        public bool IsRep { get; set; }
        public bool IsLending { get; set; }
        public Dictionary<string, SkillInstance> Skillups { get; set; } = new Dictionary<string, SkillInstance>();
        public List<GearInstance> Gear { get; set; } = new List<GearInstance>(new GearInstance[6]);
        public List<int> GearUIDs => Gear.Select(g => g?.UniqueID ?? 0).ToList();
        public Stats BaseStats { get; set; } = new Stats();
        public Stats PreCombatStats { get; set; } = new Stats();
        public Stats MOBABaseStats { get; set; } = new Stats();
        public Stats MOBAFinalStats { get; set; } = new Stats();
        public int Instance => UniqueID;
        public bool IsLockedV2() => IsLocked;
        public bool IsInLoadout(PlayerProfileComponent profile, string loadoutName) => profile?.GetLoadout(loadoutName)?.TeamIds.Contains(UniqueID) ?? false;
        public HeroDef Clone() { var c = (HeroDef)MemberwiseClone(); c.Skillups = new Dictionary<string, SkillInstance>(Skillups); c.Gear = Gear.ToList(); return c; }

        /// <summary>Puts the profile's gear equipped on this hero into its slots.</summary>
        public void SetGear(IEnumerable<GearInstance> all)
        {
            Gear = new List<GearInstance>(new GearInstance[6]);
            foreach (var g in all.Where(g => g.HeroUniqueID == UniqueID && g.SlotIndex >= 0 && g.SlotIndex < 6)) Gear[g.SlotIndex] = g;
        }
    }

    public class HeroData
    {
        public string HeroID { get; set; }
        public string LocId { get; set; }
        public string IconPath { get; set; }
        public string TemplatePath { get; set; }
        public string Family { get; set; }
        public Element Element { get; set; }
        public CharacterComponent.CharClass CharacterClass { get; set; }
        public Universe Universe { get; set; }
        public bool Awakened { get; set; }
        public string AwakenedHeroID { get; set; }
        public bool CanBeAwakened { get; set; }
        public bool CanBePoweredUp { get; set; } = true;
        public bool CanBeUsedInCombat { get; set; } = true;
        public bool CanBeAcquired { get; set; } = true;
        public bool DebugHero { get; set; }
        public bool MOBACompatible { get; set; }
        public float LeaderTraitPercentageBoost { get; set; }
        public Stats.Type? LeaderTraitStat { get; set; }
        public int MinStar { get; set; } = 1;
        public int MaxStar { get; set; } = 6;
        public int ZeroBasedMinStar => MinStar - 1;
        public int ZeroBasedMaxStar => MaxStar - 1;
        public int ZeroBasedDefaultLevel { get; set; }
        public List<GearSetData.Type> RecommandedGear { get; set; } = new List<GearSetData.Type>();
        public Dictionary<SkillComponent.SkillHudPositionId, SkillData> Skills { get; set; } = new Dictionary<SkillComponent.SkillHudPositionId, SkillData>();
        public List<HeroStrength> Strengths { get; set; } = new List<HeroStrength>();
        public Dictionary<string, int> AwakeningCost { get; set; } = new Dictionary<string, int>();
        public List<AwakeningBonusDisplayInfo> AwakeningBonuses { get; set; } = new List<AwakeningBonusDisplayInfo>();
        public Stats BaseStats { get; set; } = new Stats();
    }

    public class SkillData
    {
        public string SkillID { get; set; }
        public string LocId { get; set; }
        public string DescriptionLocId { get; set; }
        public string IconPath { get; set; }
        public bool IsLeaderSkill { get; set; }
        public bool IsTinted { get; set; }
        public string LeaderSkillElement { get; set; }
        public string SkillUpTable { get; set; }
        public List<SkillUpData> SkillUps { get; set; } = new List<SkillUpData>();
        public float Cooldown { get; set; }
        public float Power { get; set; } = 1f;
    }

    public class SkillInstance { public string SkillID { get; set; } public int Level { get; set; } }
    public class SkillUpData { public int SkillUpLevel { get; set; } public string StringID { get; set; } public float BonusValue_flat { get; set; } public float BonusValue_percent { get; set; } }

    public class HeroStrength
    {
        public static Dictionary<QualityType, uint> QualityColors = new Dictionary<QualityType, uint> { { QualityType.Balanced, 0xFFFFFF }, { QualityType.QUALITY_HIGH, 0x7FD13B }, { QualityType.QUALITY_AMAZING, 0xF2B233 } };
        public TagType Tag { get; set; }
        public QualityType Quality { get; set; }
        public string TagStrId { get; set; }
        public string QualityStrId { get; set; }
        public string DescStrId { get; set; }
        public string IconImagePath { get; set; }
        public string FrameImagePath { get; set; }
    }

    public class StrengthData { public bool UseAdjective { get; set; } public QualityType MinShownQualityType { get; set; } }
    public class AwakeningBonusDisplayInfo { public string DisplayText { get; set; } public SkillData Skill { get; set; } }
    public class HeroCollectionInfo { public DateTime Obtained { get; set; } public DateTime ObtainedAwakened { get; set; } public HeroVote HeroVote { get; set; } }

    public class HeroVotes
    {
        public Dictionary<HeroVote, int> Counts { get; set; } = new Dictionary<HeroVote, int>();
        public int NbVote => Counts.Values.Sum();
        public void Add(HeroVote vote) => Counts[vote] = (Counts.TryGetValue(vote, out var n) ? n : 0) + 1;
        /// <summary>The vote's share of the hero's votes, 0-1 (the rating bar's Percent).</summary>
        public float GetVotePourcentage(HeroVote vote) => NbVote == 0 ? 0f : (Counts.TryGetValue(vote, out var n) ? n : 0) / (float)NbVote;
    }

    public class InventoryInstance { public int Instance { get; set; } }
    public enum Universe { Default, Classic, Modern }

    public class GearSetData
    {
        /// <summary>The sets are 0..Count-1 (the UI lists (Type)i for i below Count); NONE, GEARSET_NONE and Unknown are one "no set / all sets" value.</summary>
        public enum Type { Type1, Type2, Type3, Type4, Type5, Type6, Type7, Type8, Type9, Type10, Max, Count = Max, NONE = -1, GEARSET_NONE = NONE, Unknown = NONE }
        public enum Slot { Weapon, Helmet, Armor, Gloves, Boots, Ring, Count }
    }

    public class Rarity { public enum Type { COMMON, RARE, EPIC, Legendary, ULTRA } }
    public class MainStats : GearStats { }
    public class SubStats : GearStats { }
    public class GearStats { public GearStatsType Type { get; set; } public float Value { get; set; } }
    public class GearStatsDefinition { public GearStatsType Type { get; set; } public Stats.Type GameStatsType { get; set; } public bool IsPercent { get; set; } }
    public class GearSetEffect { public GearSetData.Type GearSetType { get; set; } public int NumGear { get; set; } public GearStatsType StatsType { get; set; } public float StatsValue { get; set; } }

    public class GearInstance
    {
        public const int MAX_LEVEL = 15;
        public const int MaxStar = 6;
        public int UniqueID { get; set; }
        public int Instance => UniqueID;
        public GearSetData.Type GearSetType { get; set; }
        public int SlotIndex { get; set; }
        public int Star { get; set; }
        public int DisplayStar { get; set; } = 1;
        public int Level { get; set; }
        public int DisplayLevel { get; set; }
        public int Xp { get; set; }
        public Rarity.Type RarityType { get; set; }
        public bool Equipped { get; set; }
        public int HeroUniqueID { get; set; }
        public bool IsNew { get; set; }
        public MainStats MainStats { get; set; } = new MainStats();
        public List<SubStats> SubStats { get; set; } = new List<SubStats>();
        public int SubStatsUpgradeCount { get; set; }
        public void ClearNew() => IsNew = false;
        public GearInstance Clone() { var c = (GearInstance)MemberwiseClone(); c.MainStats = new MainStats { Type = MainStats.Type, Value = MainStats.Value }; c.SubStats = SubStats.Select(s => new SubStats { Type = s.Type, Value = s.Value }).ToList(); return c; }
    }

    public class LevelRewardData
    {
        public string Id { get; set; }
        public int Amount { get; set; }
        public int Star { get; set; }
        public int GetAmount(PlayerProfileComponent profile) => GetAmount(profile, true);
        public int GetAmount(PlayerProfileComponent profile, bool isBonusAllowed) => isBonusAllowed && profile != null ? (int)(Amount * (1f + profile.GetBoost(Id) / 100f)) : Amount;
        public int SellPrice { get; set; }
        public string SellCurrency { get; set; } = "Hard";
        /// <summary>The reward's kind by name: HeroReward, HeroExpReward (the team's XP, "Exp"), GearReward, EnergyReward or CurrencyReward.</summary>
        public string GetRewardType() => this is HeroReward ? "HeroReward" : Id == null ? "CurrencyReward" : Id == "Exp" ? "HeroExpReward" : Id.StartsWith("hero:", StringComparison.Ordinal) ? "HeroReward" : Id.StartsWith("gear:", StringComparison.Ordinal) ? "GearReward" : Id.StartsWith("Energy", StringComparison.Ordinal) ? "EnergyReward" : "CurrencyReward";
    }

    public static class RewardKinds
    {
        /// <summary>The reward as the class of its kind, as the UI dispatches on it: "hero:ID:STAR:LEVEL" is a HeroReward of the bare hero id, "gear:..." a GearReward, "Energy..." an EnergyReward, any other id a CurrencyReward.</summary>
        public static LevelRewardData Typed(this LevelRewardData r)
        {
            var hero = HeroReward.ParseId(r?.Id);
            LevelRewardData typed;
            if (hero.Item1 != null) typed = new HeroReward { Id = hero.Item1, Star = hero.Item2 ?? r.Star, Level = hero.Item3 ?? 0 };
            else if (r == null || r.GetType() != typeof(LevelRewardData)) return r;
            else if (r.Id?.StartsWith("gear:", StringComparison.Ordinal) == true) typed = GearReward.Parse(r.Id);
            else typed = r.Id?.StartsWith("Energy", StringComparison.Ordinal) == true ? new EnergyReward { Id = r.Id, Star = r.Star } : new CurrencyReward { Id = r.Id, Star = r.Star };
            typed.Amount = r.Amount; typed.SellPrice = r.SellPrice; typed.SellCurrency = r.SellCurrency;
            return typed;
        }
    }

    public class CurrencyReward : LevelRewardData { }
    public class EnergyReward : LevelRewardData { }
    public class BoostReward : LevelRewardData { }

    /// <summary>A hero reward id: "hero:HEROID[:STAR[:LEVEL]]".</summary>
    public class HeroReward : LevelRewardData
    {
        public int Level { get; set; }
        /// <summary>The hero id, star and level of a reward id (null id when it is no hero reward).</summary>
        public static (string, int?, int?) ParseId(string id)
        {
            var parts = (id ?? "").Split(':');
            if (parts.Length < 2 || parts[0] != "hero") return (null, null, null);
            return (parts[1], parts.Length > 2 && int.TryParse(parts[2], out var s) ? s : (int?)null, parts.Length > 3 && int.TryParse(parts[3], out var l) ? l : (int?)null);
        }
    }

    /// <summary>A gear reward id: "gear:SET:SLOT:STAR[:RARITY[:MAINSTAT]]" (MAINSTAT: a GearStatsType, one of the slot's main stats of gear.json).</summary>
    public class GearReward : LevelRewardData
    {
        public GearSetData.Type GearSet { get; set; }
        public GearStatsType MainStatsType { get; set; }
        public int SlotIndex { get; set; }
        public Rarity.Type Rarity { get; set; }
        public bool GenerateFixedSubStats { get; set; }
        public static GearReward Parse(string id)
        {
            var p = (id ?? "").Split(':');
            var r = new GearReward { Id = id };
            if (p.Length > 1) Enum.TryParse(p[1], out r.gearSet);
            if (p.Length > 2) int.TryParse(p[2], out r.slot);
            if (p.Length > 3) int.TryParse(p[3], out r.star);
            if (p.Length > 4) Enum.TryParse(p[4], out r.rarity);
            if (p.Length > 5) Enum.TryParse(p[5], out r.mainStats);
            r.GearSet = r.gearSet; r.SlotIndex = r.slot; r.Star = r.star; r.Rarity = r.rarity; r.MainStatsType = r.mainStats;
            return r;
        }
        GearSetData.Type gearSet; int slot; int star; Rarity.Type rarity; GearStatsType mainStats;
        public object GenerateInstance(World world) => world?.GetGlobalComponent<GearDataComponent>()?.GenerateGear(GearSet, MainStatsType, SlotIndex, Star, Rarity)
            ?? new GearInstance { GearSetType = GearSet, SlotIndex = SlotIndex, Star = Star, DisplayStar = Star + 1, RarityType = Rarity, MainStats = new MainStats { Type = MainStatsType } };
    }

    public class RolledGearReward : LevelRewardData { public GearInstance gearInstance { get; set; } }
    public class HeroItem : ShopItem { public string HeroId { get; set; } }
    public class CurrencyShopItem : ShopItem { public Dictionary<string, int> Bonus { get; set; } = new Dictionary<string, int>(); }
    public class RefillEnergyItem : ShopItem { }

    public class ShopItem
    {
        public enum BuyResult { Success, Canceled, ENERGY_FULL, ERROR, ERROR_INVALID_ITEM, ERROR_MAX_HEALTH, EnergyStackFull, Failure, INVENTORY_IS_FULL, ItemCannotBeBought, NOT_ENOUGH_CURRENCY, NOT_ENOUGH_INVENTORY, NOT_ENOUGH_ITEM_FOR_CRAFTING, NO_CONNECTION, OVER_BUY_LIMITATION, PAYMENT_ALREADY_IN_PROGRESS, PAYMENT_LEVEL_LIMIT_EXCEEDED, PAYMENT_LIMIT_EXCEEDED, PAYMENT_STILL_PROCESSING, Purchased, SHOP_CONFIG_LIMIT_UPDATED, TIMED_OUT, TOO_MANY_ITEM, UnknownCanceled, UnknownCannotClaim, UnknownItemAlreadyOwned, UnknownOk, UnknownPendingPurchase, UpgradableItemPartiallyUpgraded }
        public string LocId { get; set; }
        public string Image { get; set; }
    }

    public class InboxMessage
    {
        public enum ClaimResult { SUCCESS, Claimed, InboxMessageDeleted, InboxMessageRead, Unclaimed }
        public enum Sender { UNKNOWN, ADMIN, INBOX_MASTER, KING_OF_THE_HILL, SEASON_MANAGER }
        public enum Category { Rewards, News, System }
        public string Id { get; set; }
        public string From { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Message { get; set; }
        public Category MessageCategory { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public bool IsRead { get; set; }
        public ClaimResult Status { get; set; } = ClaimResult.Unclaimed;
        public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
    }

    public class LevelDescriptor
    {
        public LevelType LevelType { get; set; }
        public string Scenario { get; set; }
        public string Mission { get; set; }
        public Difficulty Difficulty { get; set; }
    }

    public class DifficultyData
    {
        public Difficulty Level { get; set; }
        public string Type { get; set; }
        public int Capacity { get; set; } = 4;
        public string EnergyId { get; set; } = "Energy";
        public int EnergyQty { get; set; }
        public Rarity.Type? GearsMaxRarity { get; set; }
        public int? GearsMaxTiers { get; set; }
        public int? IndexSlot { get; set; }
        public List<LoadoutData> Loadouts { get; set; } = new List<LoadoutData>();
        public string LootTableGroup { get; set; }
        public string MenuLoadout { get; set; }
        public List<DialogMission> DialogMission { get; set; } = new List<DialogMission>();
        public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
        public Dictionary<string, int> Potions { get; set; } = new Dictionary<string, int>();
        public float PotionHealPercent { get; set; }
    }

    public class LevelData
    {
        public LevelType LevelType { get; set; }
        public string Scenario { get; set; }
        public string Mission { get; set; }
        public string Type { get; set; }
        public string DifficultyGroup { get; set; }
        public bool IsRepeatable { get; set; } = true;
        public string MissionTipStringID { get; set; }
        public string LevelPath { get; set; }
        /// <summary>The battle offers tactical mode (the HUD shows its button; otherwise the slow-mode button).</summary>
        public bool TacticalMode { get; set; }
        public List<string> LoadingHintId { get; set; } = new List<string>();
        public int PlayerXP { get; set; }
        public int HeroXP { get; set; }
        public List<DifficultyData> Difficulties { get; set; } = new List<DifficultyData>();
        public List<LevelRewardData> ClaimRewards { get; set; } = new List<LevelRewardData>();
    }

    public class RivalData : LevelData
    {
        public int Level { get; set; }
        public int UnlockAtPlayerLevel { get; set; }
        public List<CurrencyReward> Rewards { get; set; } = new List<CurrencyReward>();
    }

    public class LoadoutData { public string ChampionID { get; set; } public int ZeroBasedLevel { get; set; } public int ZeroBasedTier { get; set; } public int? BattleRatingOverride { get; set; } public HeroData ChampionDef { get; set; } }
    public class LoadoutDataSimplified { public string ChampionID { get; set; } public int Level { get; set; } public int Tier { get; set; } }

    public class LoadingHintData
    {
        public string Id { get; set; }
        public LoadingHintType LoadingHintType { get; set; }
        public string Title { get; set; }
        public string Image1 { get; set; }
        public string Image2 { get; set; }
        public string Image3 { get; set; }
        public string SubTitle1 { get; set; }
        public string SubTitle2 { get; set; }
        public string SubTitle3 { get; set; }
        public string SubDesc1 { get; set; }
        public string SubDesc2 { get; set; }
        public string SubDesc3 { get; set; }
        public List<LevelType> LevelTypes { get; set; } = new List<LevelType>();
    }

    public class GachaPayment { public string PrimaryCurrencyId { get; set; } public int PrimaryCurrencyQty { get; set; } public string SecondaryCurrencyId { get; set; } = "None"; public int SecondaryCurrencyQty { get; set; } public int Draws { get; set; } = 1; }

    public class ChampionLootTableData { public string HeroId { get; set; } public int Star { get; set; } public int Tier => Star + 1; public float Rate { get; set; } }
    public class LootTable { public List<ChampionLootTableData> LootTableDataList { get; set; } = new List<ChampionLootTableData>(); }

    public class GachaData
    {
        public string Id { get; set; }
        public string DebugName { get; set; }
        public GachaTab TabId { get; set; }
        public int DisplayOrder { get; set; }
        public bool DisplayIfNoCurrency { get; set; } = true;
        public string TitleId { get; set; }
        public string Description { get; set; }
        public string TipId { get; set; }
        public string Icon { get; set; }
        public string Image { get; set; }
        public bool DownloadedImage { get; set; }
        public string FrameColor { get; set; }
        public string TextColor { get; set; }
        public int MinStar { get; set; }
        public int MaxStar { get; set; }
        public string LootTableName { get; set; }
        public LootTable LootTable { get; set; } = new LootTable();
        public List<GachaPayment> Payments { get; set; } = new List<GachaPayment>();
    }

    public class EvolutionCostData
    {
        public string CurrencyId { get; set; } = "Soft";
        public int CurrencyQty { get; set; }
        public int MaterialCount { get; set; }
        public int MaterialStar { get; set; }
        public Dictionary<int, int> GetEvolutionRequirements() => new Dictionary<int, int> { { MaterialStar, MaterialCount } };
    }

    public class BlackMarketSlot
    {
        public bool Available { get; set; }
        public LevelRewardData Item { get => item; set => item = value.Typed(); }
        LevelRewardData item;
    }

    /// <summary>A research building; data/research.json gives each as the class of its Type (BuildingConverter), as BuildingVO reads it.</summary>
    [Newtonsoft.Json.JsonConverter(typeof(BuildingConverter))]
    public class Building
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public BuildingType Type { get; set; }
        public List<BuildingLevel> Levels { get; set; } = new List<BuildingLevel>();
    }
    /// <summary>A building's level: Levels[0] is the level a building starts at; reaching level i costs Levels[i].Cost in Hard (what the research item shows).</summary>
    public class BuildingLevel { public float Cost { get; set; } public float Value { get; set; } public List<string> BuildingsToUnlock { get; set; } = new List<string>(); }
    public class HeroBuilding : Building { public Element Element { get; set; } public Stats.Type Stat { get; set; } }
    public class PlayerBuilding : Building { public PlayerStats.Type Stat { get; set; } }
    /// <summary>Reads a building of Type Hero as a HeroBuilding, of Type Player as a PlayerBuilding, any other as a Building.</summary>
    public class BuildingConverter : Newtonsoft.Json.JsonConverter
    {
        public override bool CanConvert(Type objectType) => typeof(Building).IsAssignableFrom(objectType);
        public override bool CanWrite => false;
        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) return null;
            var data = Newtonsoft.Json.Linq.JObject.Load(reader);
            Enum.TryParse((string)data["Type"], out BuildingType type);
            var building = type == BuildingType.Hero ? new HeroBuilding() : type == BuildingType.Player ? new PlayerBuilding() : new Building();
            using (var fields = data.CreateReader()) serializer.Populate(fields, building);
            return building;
        }
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer) => throw new NotSupportedException();
    }

    public class Currency { public enum Type { Soft, Hard, XPMultiplierHard } public string Id { get; set; } public string LocId { get; set; } public string EffectiveIconPath { get; set; } public int WeeklyLimit { get; set; } }
    public class Energy { public enum Type { Default, Energy, EnergyPVP, SELF } public string Id { get; set; } public string LocId { get; set; } public string EffectiveIconPath { get; set; } public int Max { get; set; } }
    public class CurrencyLimit { public int AcquiredAmount { get; set; } }
    public class CurrencyChangedEventArgs : EventArgs { public string ChangedCurrency { get; set; } public int OldAmount { get; set; } public int NewAmount { get; set; } }
    public class EnergyChangedEventArgs : EventArgs { public string ChangedEnergy { get; set; } }
    public class PlayerLevelUpEventArgs : EventArgs { public int OldLevel { get; set; } public int NewLevel { get; set; } public int HardCurrReward { get; set; } }

    public class PlayerStats { public enum Type { None, DOUBLEELIXIR, DOUBLEGOLD, DOUBLEPVP_VICTORY, DOUBLEXP, ESSENCE_DROP_CHANCE_BOOST, PVP_CURRENCY_BOOST, TYPE_COINS_COUNTER, TYPE_REFILL_POTION_COUNT, TYPE_WAR_CURRENCY, TYPE_XP_PLAYER_COUNTER } }
    public class PlayerBoost { }
    public class PlayerStatBoostModifier : PlayerBoost
    {
        public PlayerStatBoostModifier() { }
        public PlayerStatBoostModifier(PlayerStats.Type type, TimeSpan duration, int percent) { Type = type; Expiration = DateTime.UtcNow + duration; Percent = percent; }
        public PlayerStats.Type Type { get; set; }
        public DateTime Expiration { get; set; }
        public int Percent { get; set; }
    }

    public class UserDetails { public int Age { get; set; } public DateTime? Birthdate { get; set; } public string Gender { get; set; } }
    public class QuestionMarkData { public string TitleID { get; set; } public List<string> DescID { get; set; } = new List<string>(); }
    public class Tracking { public enum IncomeSource { Default, Shop, Mission, Gacha } }

    public class TimeLimitedEvent { public string Id { get; set; } public DateTime StartDate { get; set; } public DateTime EndDate { get; set; } }
    public class TimeLimitedLeaderboardEvent : TimeLimitedEvent { public string LeaderboardId { get; set; } }
    public class TimeLimitedArenaEvent : TimeLimitedLeaderboardEvent { }
    public class TimeLimitedMobaEvent : TimeLimitedLeaderboardEvent { }
    public class TimeLimitedChampionEvent : TimeLimitedEvent { }
    public class TimeLimitedElementalDungeonEvent : TimeLimitedEvent { }
    public class TimeLimitedExclusiveSummon : TimeLimitedEvent { public string GachaId { get; set; } }
    public class TimeLimitedCalendarEvent : TimeLimitedEvent { public string CalendarID { get; set; } }
    public class TimeLimitedBoostEvent : TimeLimitedEvent { public Dictionary<string, int> Boosts { get; set; } = new Dictionary<string, int>(); }

    public class ClanCheckInRewardData { public int Step { get; set; } public List<LevelRewardData> LevelRewardData { get; set; } = new List<LevelRewardData>(); }
    public class DialogData { }
    public class DialogMission { public DialogComponent.DialogTrigger TriggerType { get; set; } public bool IsBoss { get; set; } public List<DialogComponent.Dialog> DialogList { get; set; } = new List<DialogComponent.Dialog>(); }

    public static class StatsTypeExtensions
    {
        static readonly Stats.Type[] Percent = { Stats.Type.CritChance, Stats.Type.CriticalDamage, Stats.Type.CRIT, Stats.Type.CDMG, Stats.Type.Accuracy, Stats.Type.ACC, Stats.Type.RES, Stats.Type.Evasion };
        public static bool IsPercentageStat(this Stats.Type type) => Array.IndexOf(Percent, type) >= 0;
        public static bool IsDecimalStat(this Stats.Type type) => type == Stats.Type.AttackSpeed || type == Stats.Type.MoveSpeed;
    }
}

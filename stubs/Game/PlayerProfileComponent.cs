// Stand-in of the game host: the player's profile, loaded from data/profile.json; its operations change it by the rules of the game database.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game
{
    public partial class PlayerProfileComponent : ProfileComponent
    {
        public enum EventType { Arena, Moba }
        public enum LegalProfile { Adult, OneParty, Child, HighProfileFriend, Restricted, Standard, T2, UNDER_13_CONFIRMED }
        public enum MaintenanceType { None, Maintenance }
        public enum EventStatus { EVENT_START, EVENT_END, EVENT_MAINTENANCE }

        public class ArenaOpponent
        {
            public string FedId { get; set; }
            public bool IsDefeated { get; set; }
            public MatcherComponent.MatcherPlayerProfileItem ArenaOpponentInfo { get; set; }
        }
        public class ArenaRankResult : UserInterfaceRequestResponse { public int Rank { get; set; } }
        public class CalendarResult : UserInterfaceRequestResponse { public List<string> resultList { get; set; } = new List<string>(); public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>(); }
        public class ChampionLending : HeroData { public string FedId { get; set; } public HeroDef Hero { get; set; } }
        public class ChampionLendingResponse : UserInterfaceRequestResponse { public HeroDef ChampionLending { get; set; } }
        public class ChangePlayerNameResponse : UserInterfaceRequestResponse
        {
            public enum ResultStatus { OK, ERROR_INVALID_NAME }
            public ResultStatus SubStatus { get; set; }
        }
        public class DailyLoginInfos { public int CurrentRewardIdx { get; set; } public DateTime LastClaim { get; set; } }
        public class EventStatusResponse : UserInterfaceRequestResponse { public EventStatus EventStatus { get; set; } }
        public class Loadout
        {
            public List<int> TeamIds { get; set; } = new List<int>();
            public string FriendFedId { get; set; } = "";
            public int LeaderTraitIdx { get; set; }
        }
        public class MobaRewardEventArgs : EventArgs { public int EloModification { get; set; } }
        public class RefreshArenaOpponentListResult : UserInterfaceRequestResponse
        {
            public enum Result { OK, NotEnoughResource }
            public Result ResultState { get; set; }
        }
        public class RefreshHeroesVoteResult : UserInterfaceRequestResponse { public Dictionary<string, HeroVotes> HeroVotes { get; set; } = new Dictionary<string, HeroVotes>(); }
        public class SpendingEventInfo
        {
            public class Milestone { public int Objective { get; set; } public bool Displayed { get; set; } public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>(); }
            public string Currency { get; set; }
            public int Amount { get; set; }
            public DateTime EndDate { get; set; }
            public string Text { get; set; }
            public string Title { get; set; }
            public List<Milestone> Milestones { get; set; } = new List<Milestone>();
        }
        public class VoteResult : UserInterfaceRequestResponse { public string HeroId { get; set; } public HeroVote HeroVote { get; set; } }
        public class MobaSectionData { public int EloScore { get; set; } }
        public class BlackMarketData
        {
            public List<BlackMarketSlot> Slots { get; set; } = new List<BlackMarketSlot>();
            public DateTime SlotExpiration { get; set; }
            public DateTime NextSlotRefreshAttempt { get; set; }
        }

        #region State (profile.json)
        /// <summary>The player's federation id as the UI compares it (text of the user component's credential).</summary>
        public new string FedId => base.FedId.ToString();
        public string PlayerName { get; set; }
        public string Alias { get; set; }
        public bool ShowAgeBlock { get; set; }
        public int XP { get; set; }
        public bool IsDeveloper { get; set; }
        public bool ShowCheatMenus { get; set; }
        public bool IsAnnoyingPerson { get; set; }
        public bool TutorialReady { get; set; } = true;
        public int CreationVersion { get; set; }
        public LegalProfile MyLegalProfile { get; set; } = LegalProfile.Adult;
        public bool HasLegalProfileChanged { get; set; }
        public UserDetails MyUserDetails { get; set; } = new UserDetails();
        public bool BirthdateNeeded { get; set; }
        public Dictionary<string, int> Currencies { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, int> Energies { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, int> MaxEnergies { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, int> Shards { get; set; } = new Dictionary<string, int>();
        public List<HeroDef> Heroes { get; set; } = new List<HeroDef>();
        public List<GearInstance> Gear { get; set; } = new List<GearInstance>();
        public int MaxHeroes { get; set; } = 100;
        public int MaxGear { get; set; } = 200;
        public Dictionary<string, Loadout> LoadoutInfos { get; set; } = new Dictionary<string, Loadout>();
        public List<InboxMessage> InboxMessages { get; set; } = new List<InboxMessage>();
        public Dictionary<string, DailyLoginInfos> DailyLogin { get; set; } = new Dictionary<string, DailyLoginInfos>();
        public DateTime LastLoginForCalendar { get; set; }
        public List<string> CompletedMissions { get; set; } = new List<string>();
        public List<string> ClaimedMissions { get; set; } = new List<string>();
        public List<string> UnlockedModes { get; set; } = new List<string>();
        public Dictionary<string, int> UnlockedScenarios { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, string> LastDifficulty { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, HeroCollectionInfo> HeroCollection { get; set; } = new Dictionary<string, HeroCollectionInfo>();
        public List<string> NewHeroCollection { get; set; } = new List<string>();
        public Dictionary<string, HeroVotes> HeroVotes { get; set; } = new Dictionary<string, HeroVotes>();
        public Dictionary<string, DateTime> LastVotes { get; set; } = new Dictionary<string, DateTime>();
        public Dictionary<string, int> BuildingLevels { get; set; } = new Dictionary<string, int>();
        public List<PlayerBoost> PlayerBoosts { get; set; } = new List<PlayerBoost>();
        public Dictionary<string, CurrencyLimit> MOBACurrencyLimits { get; set; } = new Dictionary<string, CurrencyLimit>();
        public MobaSectionData MobaSection { get; set; } = new MobaSectionData();
        public bool MobaUnlocked { get; set; }
        public int ArenaScore { get; set; }
        public int ArenaRank { get; set; }
        public int MobaRank { get; set; }
        public int ArenaScoreFailureResult { get; set; }
        public int FreeArenaRefreshes { get; set; } = 1;
        public int ArenaRefreshCost { get; set; } = 10;
        public string ArenaRefreshCurrency { get; set; } = "Hard";
        public List<ArenaOpponent> ArenaOpponentList { get; set; }
        public string SelectedArenaOpponent { get; set; }
        public DateTime NextFreeRefresh { get; set; }
        public string ArenaDefenseLoadoutParamName { get; set; } = "defense";
        public Dictionary<string, DateTime> AvailableEvent { get; set; } = new Dictionary<string, DateTime>();
        public Dictionary<string, DateTime> InMaintenanceEvent { get; set; } = new Dictionary<string, DateTime>();
        public BlackMarketData BlackMarket { get; set; } = new BlackMarketData();
        public int BlackMarketRefreshCost { get; set; } = 20;
        public string BlackMarketCurrency { get; set; } = "Hard";
        public Dictionary<string, int> Purchases { get; set; } = new Dictionary<string, int>();
        public List<string> VisibleGacha { get; set; } = new List<string>();
        public List<ChampionLending> ChampionLendings { get; set; } = new List<ChampionLending>();
        public DateTime NextAvailableClanJoin { get; set; }
        public DateTime LastSentGift { get; set; }
        public List<LevelRewardData> ClanGiftReward { get; set; }
        public bool HasNewItemsAfterRestartingApp { get; set; }
        public bool HasNewItemsInInboxAfterRestartingApp { get; set; }
        public string LastItemId { get; set; }
        public bool IsGoogleRedeem { get; set; }
        public bool CheatModeRequested { get; set; }
        public bool DebugProgressionUnlocked { get; set; }
        public RandomLootType DebugRandomLootType { get; set; }
        public bool IsVoteInfoInitialized { get; set; }
        public LevelDescriptor PreMissionState { get; set; }
        public SpendingEventInfo SpendingEvent { get; set; }
        public List<TimeLimitedCalendarEvent> CalendarEvents { get; set; } = new List<TimeLimitedCalendarEvent>();
        public List<TimeLimitedBoostEvent> BoostEvents { get; set; } = new List<TimeLimitedBoostEvent>();
        public List<TimeLimitedChampionEvent> ChampionEvents { get; set; } = new List<TimeLimitedChampionEvent>();
        public List<TimeLimitedElementalDungeonEvent> DungeonEvents { get; set; } = new List<TimeLimitedElementalDungeonEvent>();
        public List<TimeLimitedExclusiveSummon> ExclusiveSummons { get; set; } = new List<TimeLimitedExclusiveSummon>();
        public List<TimeLimitedArenaEvent> ArenaEvents { get; set; } = new List<TimeLimitedArenaEvent>();
        public List<TimeLimitedMobaEvent> MobaEvents { get; set; } = new List<TimeLimitedMobaEvent>();
        /// <summary>Every time-limited event of the profile (the lists above, by kind).</summary>
        public IEnumerable<TimeLimitedEvent> TimeLimitedEvents => CalendarEvents.Cast<TimeLimitedEvent>().Concat(BoostEvents).Concat(ChampionEvents).Concat(DungeonEvents).Concat(ExclusiveSummons).Concat(ArenaEvents).Concat(MobaEvents);
        public DateTime? ServerTime { get; set; }
        #endregion

        public event EventHandler<CurrencyChangedEventArgs> OnCurrencyChanged;
        public event EventHandler<EnergyChangedEventArgs> OnEnergyChanged;
        public event EventHandler<PlayerLevelUpEventArgs> OnPlayerLevelUp;
        public event EventHandler PlayerProfileUpdate;
        public event EventHandler ItemPurchasedInInbox;
        public event EventHandler CrmRefreshed;
        public event EventHandler InboxRefreshed;
        public event EventHandler SocialRefreshed;
        public event EventHandler<MobaRewardEventArgs> MobaRewardEarnedEvent;

        /// <summary>Set by a test's own call only: a real-money purchase answers paid.</summary>
        public static bool TestPaymentsPaid { get; set; }

        GameDatabase Db => World?.GetGameDatabase();
        MetaComponent Meta => World?.GetGlobalComponent<MetaComponent>();

        /// <summary>Marks the profile loaded (ProfileLoaded goes to the world's handlers).</summary>
        public void MarkLoaded()
        {
            IsInitialized = true;
            RaiseProfileLoaded();
        }

        public DateTime GetServerTime() => ServerTime ?? DateTime.UtcNow;

        void Notify(GameNotificationComponent.Notification.NotificationName name, string textId, object variable)
            => World?.GetGlobalComponent<GameNotificationComponent>()?.Push(new GameNotificationComponent.Notification { NotifName = name, TextID = textId, Variables = new List<object> { variable }, ButtonAction = new ButtonActionBase() });

        #region Currencies and energies
        public int GetCurrencyAmount(string id) => id != null && Currencies.TryGetValue(id, out var v) ? v : 0;
        public int GetEnergyAmount(string id) => id != null && Energies.TryGetValue(id, out var v) ? v : 0;
        public int GetMaxEnergyById(string id) => id != null && MaxEnergies.TryGetValue(id, out var v) ? v : 0;
        public TimeSpan GetEnergyTimer(string id) => GetEnergyAmount(id) >= GetMaxEnergyById(id) ? TimeSpan.Zero : TimeSpan.FromMinutes(5);
        public int GetShardAmount(string id) => id != null && Shards.TryGetValue(id, out var v) ? v : 0;
        public bool HasEnoughCurrency(string id, int quantity) => GetAmountOf(id) >= quantity;
        public int GetBoost(string currencyType) => (int)PlayerBoosts.OfType<PlayerStatBoostModifier>().Where(b => b.Type.ToString() == currencyType && b.Expiration > GetServerTime()).Sum(b => b.Percent);

        int GetAmountOf(string id) => Energies.ContainsKey(id ?? "") ? GetEnergyAmount(id) : Shards.ContainsKey(id ?? "") ? GetShardAmount(id) : GetCurrencyAmount(id);

        /// <summary>Adds (or with a negative amount takes) a currency, energy or shard and raises the matching event.</summary>
        public void AddCurrency(string id, int amount)
        {
            if (string.IsNullOrEmpty(id) || amount == 0) return;
            if (Energies.ContainsKey(id) || (Meta?.EnergyTypes.Contains(id) ?? false))
            {
                Energies[id] = GetEnergyAmount(id) + amount;
                OnEnergyChanged?.Invoke(this, new EnergyChangedEventArgs { ChangedEnergy = id });
                return;
            }
            if (Shards.ContainsKey(id) || id.StartsWith("Shard", StringComparison.Ordinal))
            {
                Shards[id] = GetShardAmount(id) + amount;
                return;
            }
            int old = GetCurrencyAmount(id);
            Currencies[id] = old + amount;
            OnCurrencyChanged?.Invoke(this, new CurrencyChangedEventArgs { ChangedCurrency = id, OldAmount = old, NewAmount = old + amount });
        }

        bool TrySpend(Dictionary<string, int> cost)
        {
            if (cost == null) return true;
            if (cost.Any(c => GetAmountOf(c.Key) < c.Value)) return false;
            foreach (var c in cost) AddCurrency(c.Key, -c.Value);
            return true;
        }

        bool TrySpend(string id, int amount) => TrySpend(new Dictionary<string, int> { { id, amount } });
        #endregion

        #region Player level
        public int GetPlayerLevel() => Meta?.GetPlayerLevelForXP(XP) ?? 1;
        public int GetPlayerExpToCurrentLevel() => Meta?.GetPlayerXPForLevel(GetPlayerLevel()) ?? 0;
        public int GetPlayerExpToNextLevel() => Meta?.GetPlayerXPForLevel(GetPlayerLevel() + 1) ?? 0;
        public int GetPlayerProfileBattleRating() => Heroes.OrderByDescending(h => Meta?.GetChampionBattleRating(h) ?? 0).Take(4).Sum(h => Meta?.GetChampionBattleRating(h) ?? 0);

        public void AddPlayerXP(int amount)
        {
            int oldLevel = GetPlayerLevel();
            XP += amount;
            int newLevel = GetPlayerLevel();
            if (newLevel > oldLevel)
            {
                int reward = (newLevel - oldLevel) * (Meta?.LevelUpHardReward ?? 0);
                AddCurrency("Hard", reward);
                OnPlayerLevelUp?.Invoke(this, new PlayerLevelUpEventArgs { OldLevel = oldLevel, NewLevel = newLevel, HardCurrReward = reward });
            }
        }
        #endregion

        #region Rewards
        public LevelRewardData GetReward(KeyValuePair<string, int> item) => new LevelRewardData { Id = item.Key, Amount = item.Value };
        public LevelRewardData GetReward(KeyValuePair<string, int> item, Tracking.IncomeSource source) => GetReward(item);

        /// <summary>Grants rewards: currencies, energies and shards by id, heroes ("hero:ID"), gear ("gear:SET:SLOT:STAR"), player XP ("XP").</summary>
        public void Grant(IEnumerable<LevelRewardData> rewards)
        {
            foreach (var r in rewards ?? Enumerable.Empty<LevelRewardData>())
            {
                if (r?.Id == null) continue;
                if (r.Id == "XP") AddPlayerXP(r.Amount);
                else if (r is HeroReward h) for (int i = 0; i < Math.Max(1, r.Amount); i++) AddHero(h.Id, h.Star, h.Level);
                else if (HeroReward.ParseId(r.Id) is var hr && hr.Item1 != null) for (int i = 0; i < Math.Max(1, r.Amount); i++) AddHero(hr.Item1, hr.Item2 ?? r.Star, hr.Item3 ?? 0);
                else if (r.Id.StartsWith("gear:", StringComparison.Ordinal)) for (int i = 0; i < Math.Max(1, r.Amount); i++) AddGear(GearReward.Parse(r.Id).GenerateInstance(World) as GearInstance);
                else AddCurrency(r.Id, r.Amount);
            }
            PlayerProfileUpdate?.Invoke(this, EventArgs.Empty);
        }

        public HeroDef AddHero(string heroId, int star, int level)
        {
            var def = Db?.MakeHeroDef(heroId, star, level) ?? new HeroDef { HeroID = heroId, Star = star, Level = level };
            def.UniqueID = Heroes.Count == 0 ? 1 : Heroes.Max(h => h.UniqueID) + 1;
            Heroes.Add(def);
            var unawakened = Db?.GetUnawakenedHeroId(heroId) ?? heroId;
            if (!HeroCollection.ContainsKey(unawakened))
            {
                HeroCollection[unawakened] = new HeroCollectionInfo { Obtained = GetServerTime() };
                NewHeroCollection.Add(unawakened);
            }
            return def;
        }

        public void AddGear(GearInstance gear)
        {
            if (gear == null) return;
            gear.UniqueID = Gear.Count == 0 ? 1 : Gear.Max(g => g.UniqueID) + 1;
            Gear.Add(gear);
        }
        #endregion

        #region Heroes
        public HeroDef GetHero(int uniqueID) => Heroes.FirstOrDefault(h => h.UniqueID == uniqueID);
        public HeroData GetHeroData(string heroId) => Db?.GetHeroData(heroId);
        public HeroData GetHeroData(HeroDef hero) => Db?.GetHeroData(hero?.HeroID);
        public HeroDef GetHeroRep() => Heroes.FirstOrDefault(h => h.IsRep) ?? Heroes.FirstOrDefault();
        public bool IsHeroRep(HeroDef def) => def != null && def.IsRep;
        public bool IsHeroLending(HeroDef def) => def != null && def.IsLending;
        public HeroDef GetAwakenedHeroDef(int uniqueID)
        {
            var hero = GetHero(uniqueID);
            var awakenedId = Db?.GetAwakenedHeroId(hero?.HeroID);
            return hero == null || awakenedId == null ? null : Db.MakeHeroDef(awakenedId, hero.Star, hero.Level);
        }
        public HeroDef GetUnawakenedHeroDef(int uniqueID)
        {
            var hero = GetHero(uniqueID);
            return hero == null ? null : Db?.MakeHeroDef(Db.GetUnawakenedHeroId(hero.HeroID), hero.Star, hero.Level);
        }
        public Dictionary<string, int> GetHeroAwakeningEssence(string heroId) => GetHeroData(heroId)?.AwakeningCost ?? new Dictionary<string, int>();
        public void ViewNewHero(string heroId) => NewHeroCollection.Remove(heroId);

        Dictionary<string, int> PowerUpCost(HeroDef target, List<int> materials) => new Dictionary<string, int> { { "Soft", (Meta?.PowerUpCostPerMaterial ?? 0) * (target.Star + 1) * materials.Count } };
        int MaterialXP(List<int> materials) => materials.Select(GetHero).Where(h => h != null).Sum(h => Meta?.GetMaterialXP(h) ?? 0);

        public HeroDef PreviewPowerUp(int targetUniqueID, List<int> materialUniqueIDs, out Dictionary<string, int> cost, out int numSkillUps)
        {
            var target = GetHero(targetUniqueID);
            cost = target == null ? new Dictionary<string, int>() : PowerUpCost(target, materialUniqueIDs);
            numSkillUps = materialUniqueIDs.Select(GetHero).Count(h => h != null && target != null && h.HeroID == target.HeroID);
            if (target == null) return null;
            var preview = target.Clone();
            preview.XP += MaterialXP(materialUniqueIDs);
            preview.Level = Math.Min(preview.MaxLevel, Math.Max(target.Level, Meta?.GetLevelForXP(preview.Star, preview.XP) ?? preview.Level));
            return RefreshStats(preview);
        }

        /// <summary>The gear after one more power-up: level + 1, its main stat grown; a new sub-stat every third level, else the last sub-stat grows.</summary>
        public GearInstance PreviewPowerUp(int gearUID, out bool hasNewStats, out bool hasIncreasedStats)
        {
            var gear = GetGear(gearUID);
            hasNewStats = hasIncreasedStats = false;
            if (gear == null || gear.Level >= GearInstance.MAX_LEVEL) return gear;
            var preview = (GearInstance)gear.Clone();
            preview.Level++;
            preview.DisplayLevel = preview.Level;
            hasNewStats = preview.Level % 3 == 0;
            hasIncreasedStats = !hasNewStats && preview.SubStats.Count > 0;
            World.GetGlobalComponent<GearDataComponent>().GrowStats(preview);
            return preview;
        }

        public void PowerUpHero(int targetUniqueID, List<int> materialUniqueIDs, Action<PowerUpUserInterfaceRequestResponse> callback)
        {
            var target = GetHero(targetUniqueID);
            var response = new PowerUpUserInterfaceRequestResponse();
            if (target == null || materialUniqueIDs.Any(id => GetHero(id) == null || id == targetUniqueID)) response.Status = UserInterfaceRequestResponse.RequestStatus.ERROR;
            else if (target.Level >= target.MaxLevel) { response.Status = UserInterfaceRequestResponse.RequestStatus.ERROR; response.SubStatus = PowerUpStatus.MAX_LEVEL_REACHED; }
            else
            {
                var preview = PreviewPowerUp(targetUniqueID, materialUniqueIDs, out var cost, out var skillUps);
                if (!TrySpend(cost)) { response.Status = UserInterfaceRequestResponse.RequestStatus.ERROR; response.SubStatus = PowerUpStatus.NOT_ENOUGH_CURRENCY; }
                else
                {
                    target.XP = preview.XP;
                    target.Level = preview.Level; RefreshStats(target);
                    Heroes.RemoveAll(h => materialUniqueIDs.Contains(h.UniqueID));
                    response.Status = UserInterfaceRequestResponse.RequestStatus.OK;
                    PlayerProfileUpdate?.Invoke(this, EventArgs.Empty);
                }
            }
            callback?.Invoke(response);
        }

        public HeroDef PreviewEvolution(int targetUniqueID, List<int> materialUniqueIDs, out EvolutionCostData costData, out int numSkillups, out bool hasEnoughExp, out bool hasEnoughMaterial)
        {
            var target = GetHero(targetUniqueID);
            costData = Meta?.GetEvolutionCost(target?.Star ?? 0) ?? new EvolutionCostData();
            numSkillups = 0;
            hasEnoughExp = target != null && target.Level >= target.MaxLevel;
            var rule = costData;
            hasEnoughMaterial = target != null && materialUniqueIDs.Select(GetHero).Count(h => h != null && h != target && h.Star >= rule.MaterialStar) >= rule.MaterialCount;
            if (target == null) return null;
            var preview = target.Clone();
            preview.Star = Math.Min(target.Star + 1, Meta?.MaxStar ?? 6);
            preview.Level = 0;
            preview.XP = 0;
            return RefreshStats(preview);
        }

        public void EvolveHero(int targetUniqueID, List<int> materialUniqueIDs, Action<EvolutionUserInterfaceRequestResponse> callback)
        {
            var response = new EvolutionUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            var target = GetHero(targetUniqueID);
            var preview = PreviewEvolution(targetUniqueID, materialUniqueIDs, out var cost, out _, out var enoughExp, out var enoughMaterial);
            if (target == null || target.Star >= (Meta?.MaxStar ?? 6)) response.SubStatus = EvolutionStatus.EVO_ATTRIBUTE_MAX_REACHED;
            else if (!enoughExp || !enoughMaterial) response.SubStatus = EvolutionStatus.NOT_ENOUGH_MATERIAL;
            else if (!TrySpend(cost.CurrencyId, cost.CurrencyQty)) response.SubStatus = EvolutionStatus.NOT_ENOUGH_CURRENCY;
            else
            {
                target.Star = preview.Star; target.Level = 0; target.XP = 0; RefreshStats(target);
                Heroes.RemoveAll(h => materialUniqueIDs.Contains(h.UniqueID));
                response.Status = UserInterfaceRequestResponse.RequestStatus.OK;
                PlayerProfileUpdate?.Invoke(this, EventArgs.Empty);
            }
            callback?.Invoke(response);
        }

        public void AwakenHero(int uniqueID, Action<AwakeningUserInterfaceRequestResponse> callback)
        {
            var response = new AwakeningUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            var hero = GetHero(uniqueID);
            var awakenedId = Db?.GetAwakenedHeroId(hero?.HeroID);
            if (hero != null && awakenedId != null)
            {
                if (!TrySpend(GetHeroAwakeningEssence(hero.HeroID))) response.SubStatus = AwakeningStatus.ErrorNotEnoughResources;
                else
                {
                    hero.HeroID = awakenedId; RefreshStats(hero);
                    response.Status = UserInterfaceRequestResponse.RequestStatus.OK;
                    response.NewHero = new InventoryInstance { Instance = hero.UniqueID };
                    PlayerProfileUpdate?.Invoke(this, EventArgs.Empty);
                }
            }
            callback?.Invoke(response);
        }

        public void UnsummonHero(int uniqueID, Action<UnsummonRequestResponse> callback)
        {
            var hero = GetHero(uniqueID);
            var response = new UnsummonRequestResponse();
            if (hero == null || hero.IsLocked) { response.Status = UserInterfaceRequestResponse.RequestStatus.ERROR; response.SubStatus = UnsummonStatus.INVALID; }
            else if (LoadoutInfos.Values.Any(l => l.TeamIds.Contains(uniqueID))) { response.Status = UserInterfaceRequestResponse.RequestStatus.ERROR; response.SubStatus = UnsummonStatus.IN_TEAM; }
            else
            {
                Heroes.Remove(hero);
                AddCurrency("Soft", (Meta?.UnsummonSoftPerStar ?? 0) * (hero.Star + 1));
                response.Status = UserInterfaceRequestResponse.RequestStatus.OK;
            }
            callback?.Invoke(response);
        }

        public void SetHeroProperties(int uniqueID, bool isLocked, bool isRep, bool isLending, Action<SetHeroPropertiesResponse> callback)
        {
            var hero = GetHero(uniqueID);
            var response = new SetHeroPropertiesResponse { Status = SetHeroPropertiesResponse.RequestStatus.OK };
            if (hero == null) response.SubStatus = SetHeroPropertiesStatus.ErrorIsMaterialHero;
            else
            {
                hero.IsLocked = isLocked;
                if (isRep) Heroes.ForEach(h => h.IsRep = h == hero);
                if (isRep && ownProfile != null) ownProfile.Avatar = RepAvatar;
                if (isLending) Heroes.ForEach(h => h.IsLending = h == hero); else hero.IsLending = false;
            }
            callback?.Invoke(response);
        }

        public void SetHeroProperties(int uniqueID, bool isLocked, bool isRep, bool isLending, Action<UserInterfaceRequestResponse> callback)
            => SetHeroProperties(uniqueID, isLocked, isRep, isLending, (Action<SetHeroPropertiesResponse>)(r => callback?.Invoke(new UserInterfaceRequestResponse(r.Status == SetHeroPropertiesResponse.RequestStatus.OK && r.SubStatus == SetHeroPropertiesStatus.OK ? UserInterfaceRequestResponse.RequestStatus.OK : UserInterfaceRequestResponse.RequestStatus.ERROR))));

        public bool IsChampionUsed(string fedId) => LoadoutInfos.Values.Any(l => l.FriendFedId == fedId && !string.IsNullOrEmpty(fedId));
        public bool CanHaveChampionLending(LevelType levelType) => levelType != LevelType.Arena && levelType != LevelType.MOBA;
        public HeroDef GetChampionLending(string fedId) => ChampionLendings.FirstOrDefault(c => c.FedId == fedId)?.Hero;
        public Task GetChampionLendingTask(CancellationToken ct, string fedId, Action<ChampionLendingResponse> callback)
        {
            var lending = ChampionLendings.FirstOrDefault(c => c.FedId == fedId);
            callback?.Invoke(new ChampionLendingResponse { Status = lending != null ? UserInterfaceRequestResponse.RequestStatus.OK : UserInterfaceRequestResponse.RequestStatus.ERROR, ChampionLending = lending?.Hero });
            return Task.CompletedTask;
        }
        #endregion

        #region Gear
        GearInstance GetGear(int uid) => Gear.FirstOrDefault(g => g.UniqueID == uid);

        public void EquipGear(int gearUID, int championUID, Action<UserInterfaceRequestResponse> callback)
        {
            var gear = GetGear(gearUID);
            var hero = GetHero(championUID);
            if (gear == null || hero == null) { callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.ERROR)); return; }
            var previous = Gear.FirstOrDefault(g => g.HeroUniqueID == championUID && g.SlotIndex == gear.SlotIndex);
            if (previous != null) { previous.HeroUniqueID = 0; previous.Equipped = false; }
            gear.HeroUniqueID = championUID;
            gear.Equipped = true;
            RefreshStats(hero);
            callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK));
        }

        public void UnequipGear(int gearUID, int championUID, Action<UserInterfaceRequestResponseUnequipGearStatus> callback)
        {
            var gear = GetGear(gearUID);
            var response = new UserInterfaceRequestResponseUnequipGearStatus { Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            if (gear != null && gear.HeroUniqueID == championUID)
            {
                var price = World?.GetGlobalComponent<GearDataComponent>()?.GetUnequipPrice(gear.Star) ?? new KeyValuePair<string, int>("Soft", 0);
                if (!TrySpend(price.Key, price.Value)) response.SubStatus = UnequipGearStatus.ErrorNotEnoughResources;
                else
                {
                    gear.HeroUniqueID = 0; gear.Equipped = false;
                    RefreshStats(GetHero(championUID));
                    response.Status = UserInterfaceRequestResponse.RequestStatus.OK;
                }
            }
            callback?.Invoke(response);
        }

        public void SellGear(int gearUID, Action<UserInterfaceRequestResponse> callback)
        {
            var gear = GetGear(gearUID);
            if (gear == null || gear.Equipped) { callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.ERROR)); return; }
            Gear.Remove(gear);
            var price = World?.GetGlobalComponent<GearDataComponent>()?.GetSellPrices(gear.GearSetType, gear.RarityType, gear.DisplayStar, gear.SlotIndex + 1);
            if (price != null) AddCurrency(price.Value.Key, price.Value.Value);
            callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK));
        }

        public void PowerUpGear(int gearUID, Action<GearPowerUpUserInterfaceRequestResponse> callback)
        {
            var gear = GetGear(gearUID);
            var response = new GearPowerUpUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            if (gear != null && gear.Level < GearInstance.MAX_LEVEL)
            {
                int cost = Meta?.GetGearPowerUpCostValueOld(gear.Star, gear.Level) ?? 0;
                if (!TrySpend("Soft", cost)) response.SubStatus = GearPowerUpStatus.InsufficientMaterials;
                else
                {
                    response.Status = UserInterfaceRequestResponse.RequestStatus.OK;
                    response.PowerUpSuccessed = TryGearLevelUp(gear);
                    if (response.PowerUpSuccessed && gear.Equipped) RefreshStats(GetHero(gear.HeroUniqueID));
                    response.SubStats = gear.SubStats.LastOrDefault();
                }
            }
            callback?.Invoke(response);
        }

        public void PowerUpGearMultipleTimes(int gearUID, int repetition, Action<List<GearPowerUpUserInterfaceRequestResponse>> callback)
        {
            var list = new List<GearPowerUpUserInterfaceRequestResponse>();
            for (int i = 0; i < repetition; i++)
            {
                GearPowerUpUserInterfaceRequestResponse r = null;
                PowerUpGear(gearUID, x => r = x);
                list.Add(r);
                if (r.Status != UserInterfaceRequestResponse.RequestStatus.OK) break;
            }
            callback?.Invoke(list);
        }

        public Dictionary<GearSetData.Type, List<GearSetEffect>> GetChampionActivatedGearSetEffects(int championUID)
        {
            var data = World?.GetGlobalComponent<GearDataComponent>();
            return Gear.Where(g => g.HeroUniqueID == championUID).GroupBy(g => g.GearSetType)
                .ToDictionary(g => g.Key, g => (data?.GetGearSetEffects(g.Key) ?? new List<GearSetEffect>()).Where(e => e.NumGear <= g.Count()).ToList());
        }

        public List<GearSetEffect> GetGearEffectByTypes(List<GearSetData.Type> types)
        {
            var data = World?.GetGlobalComponent<GearDataComponent>();
            return (types ?? new List<GearSetData.Type>()).SelectMany(t => data?.GetGearSetEffects(t) ?? new List<GearSetEffect>()).ToList();
        }

        public GearInstance GenerateFakeGear(GearSetData.Type gearSet, GearStatsType mainStats, int slotIndex, int tier, Rarity.Type rarity)
            => new GearInstance { GearSetType = gearSet, SlotIndex = slotIndex, Star = tier, DisplayStar = tier + 1, RarityType = rarity, MainStats = new MainStats { Type = mainStats } };
        #endregion

        #region Shop, black market, gacha
        public void BuyItem(string itemId, Action<BuyItemUserInterfaceRequestResponse> callback, bool isIap = false)
        {
            var crm = World?.CRM?.GetUserComponent<GameCrmComponent>();
            var item = crm?.GetStoreItem(itemId);
            var response = new BuyItemUserInterfaceRequestResponse { ShopId = itemId, IsIAP = isIap, Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            if (item == null) response.Result = ShopItem.BuyResult.ERROR_INVALID_ITEM;
            else if (IsOverBuyLimit(itemId, item.Limitation, item.LimitationCount, item.LimitationDays)) response.Result = ShopItem.BuyResult.OVER_BUY_LIMITATION;
            else if (item.IsIap && !TestPaymentsPaid) response.Result = ShopItem.BuyResult.Canceled;
            else if (!item.IsIap && !TrySpend(item.Currency, item.Price)) response.Result = ShopItem.BuyResult.NOT_ENOUGH_CURRENCY;
            else
            {
                Purchases[itemId] = (Purchases.TryGetValue(itemId, out var n) ? n : 0) + 1;
                LastItemId = itemId;
                if (item.ToInbox)
                {
                    InboxMessages.Add(new InboxMessage { Id = "shop-" + itemId + "-" + Purchases[itemId], From = "Shop", Title = item.LocId, Subtitle = item.Tab, CreationDate = GetServerTime(), ExpirationDate = GetServerTime().AddDays(30), Rewards = item.Rewards.ToList() });
                    HasNewItemsInInboxAfterRestartingApp = true;
                    ItemPurchasedInInbox?.Invoke(this, EventArgs.Empty);
                    Notify(GameNotificationComponent.Notification.NotificationName.TYPE_INBOX_MESSAGE, "notification.inbox_message", InboxMessages.Last());
                }
                else Grant(item.Rewards);
                response.Status = UserInterfaceRequestResponse.RequestStatus.OK;
                response.Result = ShopItem.BuyResult.Success;
            }
            // The store answers on a later frame (LiveOpsBridge.PurchaseItem opens its throbber after the call).
            World?.Context.Post(_ => callback?.Invoke(response), null);
        }

        public bool IsOverBuyLimit(string itemId, BuyLimitation limitation, int count, int days)
            => limitation != BuyLimitation.NoBuyLimit && count > 0 && Purchases.TryGetValue(itemId ?? "", out var n) && n >= count;

        public bool IsBlackMarketExpired() => BlackMarket.SlotExpiration <= GetServerTime();

        public void OpenBlackMarket(bool forceRefresh, Action<OpenBlackMarketResult> callback)
        {
            var result = new OpenBlackMarketResult { Status = UserInterfaceRequestResponse.RequestStatus.OK, SubResult = BlackMarketRefreshResult.SUCCESS };
            if (forceRefresh || IsBlackMarketExpired())
            {
                if (forceRefresh && !TrySpend(BlackMarketCurrency, BlackMarketRefreshCost)) result.SubResult = BlackMarketRefreshResult.ERROR_NOT_ENOUGH_CURRENCY;
                else
                {
                    var pool = Db?.BlackMarketItems ?? new List<LevelRewardData>();
                    var rng = new Random(XP + Purchases.Values.Sum() + BlackMarket.Slots.Count + (int)GetServerTime().Ticks);
                    for (int i = 0; i < BlackMarket.Slots.Count; i++)
                    {
                        if (pool.Count > 0) BlackMarket.Slots[i] = new BlackMarketSlot { Available = true, Item = pool[rng.Next(pool.Count)] };
                    }
                    BlackMarket.SlotExpiration = GetServerTime().AddHours(8);
                }
            }
            callback?.Invoke(result);
        }

        public void BuyBlackMarketItem(int itemIndex, Action<UserInterfaceRequestResponse> callback)
        {
            var response = new BlackMarketBuyItemResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            var slot = itemIndex >= 0 && itemIndex < BlackMarket.Slots.Count ? BlackMarket.Slots[itemIndex] : null;
            if (slot == null || slot.Item == null) response.BlackMarketStatus = BlackMarketOperationResult.ERROR_INVALID_SLOT;
            else if (!slot.Available) response.BlackMarketStatus = BlackMarketOperationResult.ERROR_BOUGHT;
            else if (IsBlackMarketExpired()) response.BlackMarketStatus = BlackMarketOperationResult.ERROR_EXPIRED;
            else if (!TrySpend(slot.Item.SellCurrency, slot.Item.SellPrice)) response.BlackMarketStatus = BlackMarketOperationResult.ERROR_NOT_ENOUGH_CURRENCY;
            else
            {
                slot.Available = false;
                Grant(new[] { slot.Item });
                response.Status = UserInterfaceRequestResponse.RequestStatus.OK;
                response.BlackMarketStatus = BlackMarketOperationResult.SUCCESS;
            }
            callback?.Invoke(response);
        }

        public Dictionary<string, int> GetNextBlackMarketSlotUpgradeCost() => new Dictionary<string, int> { { BlackMarketCurrency, BlackMarketRefreshCost * (BlackMarket.Slots.Count + 1) } };

        public void BuyBlackMarketSlot(Action<UserInterfaceRequestResponse> callback)
        {
            var response = new BlackMarketBuySlotResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            var pool = Db?.BlackMarketItems ?? new List<LevelRewardData>();
            if (pool.Count == 0) response.SubStatus = BuyBlackMarketSlotResult.SUCCESS;
            else if (!TrySpend(GetNextBlackMarketSlotUpgradeCost())) response.SubStatus = BuyBlackMarketSlotResult.ERROR_NOT_ENOUGH_CURRENCY;
            else { BlackMarket.Slots.Add(new BlackMarketSlot { Available = true, Item = pool[new Random(XP + BlackMarket.Slots.Count + (int)GetServerTime().Ticks).Next(pool.Count)] }); response.Status = UserInterfaceRequestResponse.RequestStatus.OK; }
            callback?.Invoke(response);
        }

        public List<GachaData> FilteredVisibleGacha(int mask)
            => (Db?.Gacha ?? new List<GachaData>()).Where(g => (mask & (1 << (int)g.TabId)) != 0 && (VisibleGacha.Count == 0 || VisibleGacha.Contains(g.Id)) && (g.DisplayIfNoCurrency || g.Payments.Any(p => HasEnoughCurrency(p.PrimaryCurrencyId, p.PrimaryCurrencyQty)))).OrderBy(g => g.DisplayOrder).ToList();
        public void ResetVisibleGachaList() => VisibleGacha.Clear();
        public Dictionary<string, int> GetOwnedShards() => Shards.Where(s => s.Value > 0).ToDictionary(s => s.Key, s => s.Value);
        public int? GetChampionShardCost(string shardId) => Db == null || Db.ShardChampionCost <= 0 ? (int?)null : Db.ShardChampionCost;
        #endregion

        #region Missions and levels
        static string MissionKey(LevelType levelType, string scenario, string mission, int difficulty) => $"{levelType.ToString()}/{scenario}/{mission}/{difficulty}";
        static string MissionKey(LevelType levelType, string scenario, string mission, Difficulty difficulty) => MissionKey(levelType, scenario, mission, difficulty.ToInt());

        public bool IsMissionCompleted(LevelType levelType, string scenario, string mission, Difficulty difficulty) => CompletedMissions.Contains(MissionKey(levelType, scenario, mission, difficulty));
        public bool IsMissionCompleted(LevelType levelType, string scenario, string mission, int difficulty) => CompletedMissions.Contains(MissionKey(levelType, scenario, mission, difficulty));
        public bool IsMissionUnlocked(LevelType levelType, string scenario, string mission, Difficulty difficulty) => DebugProgressionUnlocked || IsUnlocked(levelType, scenario, mission, difficulty.ToInt());
        public bool IsMissionUnlocked(LevelType levelType, string scenario, string mission, int difficulty) => DebugProgressionUnlocked || IsUnlocked(levelType, scenario, mission, difficulty);
        public bool IsMissionLocked(LevelType levelType, string scenario, string mission, int difficulty) => !IsMissionUnlocked(levelType, scenario, mission, difficulty);
        public bool IsMissionLocked(LevelType levelType, string scenario, string mission, Difficulty difficulty) => !IsMissionUnlocked(levelType, scenario, mission, difficulty);
        public bool IsMissionInCooldown(LevelType levelType, string scenario, string mission, int difficulty) => GetMissionNextAttemptDateTime(levelType, scenario, mission, difficulty) > GetServerTime();
        public bool IsMissionInCooldown(LevelType levelType, string scenario, string mission, Difficulty difficulty) => IsMissionInCooldown(levelType, scenario, mission, difficulty.ToInt());
        public Dictionary<string, DateTime> MissionCooldowns { get; set; } = new Dictionary<string, DateTime>();
        public DateTime GetMissionNextAttemptDateTime(LevelType levelType, string scenario, string mission, int difficulty) => MissionCooldowns.TryGetValue(MissionKey(levelType, scenario, mission, difficulty), out var d) ? d : DateTime.MinValue;
        public DateTime GetMissionNextAttemptDateTime(LevelType levelType, string scenario, string mission, Difficulty difficulty) => GetMissionNextAttemptDateTime(levelType, scenario, mission, difficulty.ToInt());
        /// <summary>A mission's claim rewards can be claimed once it is won, or, for a reward stage (no energy cost), once it is unlocked.</summary>
        public bool IsMissionClaimable(string scenario, string mission, Difficulty difficulty) => (IsMissionCompleted(LevelType.SP_ADVENTURE, scenario, mission, difficulty) || IsRewardStage(scenario, mission, difficulty) && IsMissionUnlocked(LevelType.SP_ADVENTURE, scenario, mission, difficulty)) && (World?.GetGlobalComponent<MissionComponent>()?.GetLevelData(LevelType.SP_ADVENTURE, scenario, mission)?.ClaimRewards.Count ?? 0) > 0;
        bool IsRewardStage(string scenario, string mission, Difficulty difficulty) => World?.GetGlobalComponent<MissionComponent>()?.GetLevelData(LevelType.SP_ADVENTURE, scenario, mission)?.Difficulties.FirstOrDefault(d => d.Level == difficulty)?.EnergyQty == 0;
        public bool IsMissionClaimed(string scenario, string mission, Difficulty difficulty) => ClaimedMissions.Contains(MissionKey(LevelType.SP_ADVENTURE, scenario, mission, difficulty));
        public bool IsScenarioCleared(LevelType levelType, string scenario) => IsScenarioCleared(levelType, scenario, Difficulty.Normal);
        public bool IsScenarioCleared(LevelType levelType, int scenarioIndex, Difficulty difficulty) => IsScenarioCleared(levelType, (scenarioIndex + 1).ToString(), difficulty);
        public bool IsScenarioCleared(LevelType levelType, string scenario, Difficulty difficulty)
        {
            var missions = World?.GetGlobalComponent<MissionComponent>()?.GetMissions(levelType, scenario) ?? new List<LevelData>();
            return missions.Count > 0 && missions.All(m => IsMissionCompleted(levelType, scenario, m.Mission, difficulty));
        }
        public Difficulty GetScenarioHighestUnlockedDifficulty(LevelType levelType, string scenario)
            => new[] { Difficulty.Legendary, Difficulty.Epic, Difficulty.Normal }.FirstOrDefault(d => d == Difficulty.Normal || IsScenarioCleared(levelType, scenario, d - 1));
        public Difficulty GetLastDifficulty(LevelType levelType, string scenario) => LastDifficulty.TryGetValue($"{levelType.ToString()}/{scenario}", out var d) && Enum.TryParse(d, out Difficulty r) ? r : Difficulty.Normal;
        public bool IsNewMode(LevelType levelType) => UnlockedModes.Contains(levelType.ToString()) && !UnlockedModes.Contains("seen:" + levelType.ToString());
        public void ClearNewStatus(LevelType levelType, string scenario) { if (!UnlockedModes.Contains("seen:" + levelType.ToString())) UnlockedModes.Add("seen:" + levelType.ToString()); }

        bool IsUnlocked(LevelType levelType, string scenario, string mission, int difficulty)
        {
            var mc = World?.GetGlobalComponent<MissionComponent>();
            var missions = mc?.GetMissions(levelType, scenario) ?? new List<LevelData>();
            int index = missions.FindIndex(m => m.Mission == mission);
            if (index < 0) return false;
            if (!int.TryParse(scenario, out int s)) s = 1;
            int unlocked = UnlockedScenarios.TryGetValue(levelType.ToString(), out var u) ? u : 1;
            if (s > unlocked) return false;
            // Epic and Legendary open once the scenario is cleared one difficulty lower.
            if ((difficulty == Difficulty.Epic.ToInt() || difficulty == Difficulty.Legendary.ToInt()) && !IsScenarioCleared(levelType, scenario, (Difficulty)(difficulty - 1))) return false;
            return index == 0 || IsMissionCompleted(levelType, scenario, missions[index - 1].Mission, difficulty);
        }

        public void UnlockMode(LevelType levelType, Action<UserInterfaceRequestResponse> callback)
        {
            if (!UnlockedModes.Contains(levelType.ToString())) { UnlockedModes.Add(levelType.ToString()); Notify(GameNotificationComponent.Notification.NotificationName.TYPE_NEW_GAME_MODE, "notification.new_game_mode", (int)levelType); }
            // The mode opens at its first scenario (what IsModeUnlocked reads); a mode with no mission in the data cannot open.
            UnlockedScenarios[levelType.ToString()] = Math.Max(1, UnlockedScenarios.TryGetValue(levelType.ToString(), out var u) ? u : 0);
            callback?.Invoke(new UserInterfaceRequestResponse(IsMissionUnlocked(levelType, "1", "1", Difficulty.Normal) ? UserInterfaceRequestResponse.RequestStatus.OK : UserInterfaceRequestResponse.RequestStatus.ERROR));
        }

        public void UnlockScenarioWithCallback(LevelType levelType, int scenarioIndex, Difficulty difficulty, Action<UserInterfaceRequestResponse> callback)
        {
            // The UI sends the 0-based index of the scenario to open: scenario "2" is index 1.
            int count = World?.GetGlobalComponent<MissionComponent>()?.GetScenarioCount(levelType) ?? 0, scenario = scenarioIndex + 1;
            bool ok = scenario <= count && (scenario <= 1 || IsScenarioCleared(levelType, (scenario - 1).ToString(), difficulty));
            if (ok) Notify(levelType == LevelType.Dungeon ? GameNotificationComponent.Notification.NotificationName.TYPE_NEW_SCENARIO_UNLOCKED : GameNotificationComponent.Notification.NotificationName.TYPE_NEW_GAME_MODE, "notification.new_scenario", levelType == LevelType.Dungeon ? scenario : (int)levelType);
            if (ok) UnlockedScenarios[levelType.ToString()] = Math.Max(scenario, UnlockedScenarios.TryGetValue(levelType.ToString(), out var u) ? u : 1);
            callback?.Invoke(new UserInterfaceRequestResponse(ok ? UserInterfaceRequestResponse.RequestStatus.OK : UserInterfaceRequestResponse.RequestStatus.ERROR));
        }

        public string MakeLoadoutName(LevelType levelType, string scenarioId, string additionalInfos) => $"{levelType.ToString()}_{scenarioId}_{additionalInfos}";
        public Loadout GetLoadout(string loadoutId) => LoadoutInfos.TryGetValue(loadoutId ?? "", out var l) ? l : null;

        public void StartMission(LevelType levelType, string scenarioID, string missionID, Difficulty difficulty, List<int> teamIDs, string friendRep, int leaderTraitIdx, Action<StartMissionResult> callback, MissionRedirection redirection, bool debug = false)
        {
            var result = new StartMissionResult { Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            var mc = World?.GetGlobalComponent<MissionComponent>();
            var level = mc?.GetLevelData(levelType, scenarioID, missionID);
            var diff = level?.Difficulties.FirstOrDefault(d => d.Level == difficulty) ?? level?.Difficulties.FirstOrDefault();
            if (level == null) result.SubStatus = StartMissionStatus.IdNotFound;
            else if (!debug && !IsMissionUnlocked(levelType, scenarioID, missionID, difficulty)) result.SubStatus = StartMissionStatus.LevelLocked;
            // The team lists an empty slot as -1.
            else if (teamIDs == null || teamIDs.All(id => id < 0) || teamIDs.Any(id => id >= 0 && GetHero(id) == null)) result.SubStatus = StartMissionStatus.TeamNotComplete;
            else if (Heroes.Count > MaxHeroes) result.SubStatus = StartMissionStatus.INVENTORY_CHAMPION_FULL;
            else if (Gear.Count > MaxGear) result.SubStatus = StartMissionStatus.INVENTORY_GEAR_FULL;
            else if (diff != null && !debug && !TrySpend(diff.EnergyId, diff.EnergyQty)) result.SubStatus = StartMissionStatus.NOT_ENOUGH_HC;
            else
            {
                LoadoutInfos[MakeLoadoutName(levelType, scenarioID, "")] = new Loadout { TeamIds = teamIDs.ToList(), FriendFedId = friendRep ?? "", LeaderTraitIdx = leaderTraitIdx };
                LastDifficulty[$"{levelType.ToString()}/{scenarioID}"] = difficulty.ToString();
                PreMissionState = new LevelDescriptor { LevelType = levelType, Scenario = scenarioID, Mission = missionID, Difficulty = difficulty };
                mc.CurrentLevelDescriptor = PreMissionState;
                result.Status = UserInterfaceRequestResponse.RequestStatus.OK;
                result.SubStatus = StartMissionStatus.SUCCESS;
                callback?.Invoke(result);
                if (!debug) LoadLevelTransaction(level.LevelPath ?? mc.BattleLevelPath);
                return;
            }
            callback?.Invoke(result);
        }

        public void StartMission(LevelType levelType, string scenarioID, string missionID, Difficulty difficulty, List<int> teamIDs, string friendRep, int leaderTraitIdx, Action<StartMissionResult> callback, MissionRedirection redirection)
            => StartMission(levelType, scenarioID, missionID, difficulty, teamIDs, friendRep, leaderTraitIdx, callback, redirection, false);

        public void StartArenaMission(List<int> loadout, string oppFedId, int leaderTraitIdx, Action<StartMissionResult> callback, MissionRedirection redirection)
        {
            var opponent = ArenaOpponentList?.FirstOrDefault(o => o.FedId == oppFedId);
            var result = new StartMissionResult { Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            if (opponent == null) result.SubStatus = StartMissionStatus.IdNotFound;
            else if (loadout == null || loadout.All(id => id < 0) || loadout.Any(id => id >= 0 && GetHero(id) == null)) result.SubStatus = StartMissionStatus.TeamNotComplete;
            else if (!TrySpend("EnergyPVP", 1)) result.SubStatus = StartMissionStatus.NOT_ENOUGH_HC;
            else
            {
                SelectedArenaOpponent = oppFedId;
                LoadoutInfos[MakeLoadoutName(LevelType.Arena, "1", "")] = new Loadout { TeamIds = loadout.ToList(), LeaderTraitIdx = leaderTraitIdx };
                PreMissionState = new LevelDescriptor { LevelType = LevelType.Arena, Scenario = "1", Mission = "1", Difficulty = Difficulty.Normal };
                var mc = World?.GetGlobalComponent<MissionComponent>();
                if (mc != null) mc.CurrentLevelDescriptor = PreMissionState;
                result.Status = UserInterfaceRequestResponse.RequestStatus.OK;
                result.SubStatus = StartMissionStatus.SUCCESS;
                callback?.Invoke(result);
                LoadLevelTransaction(mc?.BattleLevelPath ?? "battle");
                return;
            }
            callback?.Invoke(result);
        }

        /// <summary>Ends the mission of PreMissionState: a victory completes it, grants its rewards and player XP, and unlocks the next; arena fights change the score (a win grants the league's CurrencyWon, among the result's rewards).</summary>
        public void EndMission(MissionResult.Status status, bool timeout, Action<MissionResult> callback)
        {
            var state = PreMissionState;
            var result = new MissionResult { StatusCode = MissionResult.Status.OK };
            var mc = World?.GetGlobalComponent<MissionComponent>();
            if (state == null) { result.StatusCode = MissionResult.Status.Defeat; result.ErrorMessage = "no mission started"; callback?.Invoke(result); return; }
            if (state.LevelType == LevelType.Arena)
            {
                var k = World?.GetGlobalComponent<ArenaTableComponent>()?.K_Rating ?? 0;
                // A win grants the PvP tokens of the league each opponent row shows (the league of the score before the fight).
                var league = World?.GetGlobalComponent<ArenaTableComponent>()?.GetLeagueInfo(EventType.Arena, -1, ArenaScore);
                if (status == MissionResult.Status.Victory && league?.CurrencyWon > 0) Grant(result.Rewards = new List<LevelRewardData> { new LevelRewardData { Id = "Pvp", Amount = league.CurrencyWon.Value } });
                int delta = (status == MissionResult.Status.Victory ? k : 0) + ArenaScoreFailureResult;
                ArenaScore = Math.Max(0, ArenaScore + delta);
                var opponent = ArenaOpponentList?.FirstOrDefault(o => o.FedId == SelectedArenaOpponent);
                if (opponent != null && status == MissionResult.Status.Victory) opponent.IsDefeated = true;
            }
            else if (status == MissionResult.Status.Victory)
            {
                var key = MissionKey(state.LevelType, state.Scenario, state.Mission, state.Difficulty);
                if (!CompletedMissions.Contains(key)) CompletedMissions.Add(key);
                var level = mc?.GetLevelData(state.LevelType, state.Scenario, state.Mission);
                var difficulty = level?.Difficulties.FirstOrDefault(d => d.Level == state.Difficulty) ?? level?.Difficulties.FirstOrDefault();
                // A won gear becomes a gear of the profile, handed back with its instance (the Rewards screen sells it by its id).
                var won = (difficulty?.Rewards ?? new List<LevelRewardData>()).SelectMany(r => r.Id?.StartsWith("gear:", StringComparison.Ordinal) == true
                    ? Enumerable.Range(0, Math.Max(1, r.Amount)).Select(i => (LevelRewardData)new RolledGearReward { Id = r.Id, Amount = 1, Star = r.Star, gearInstance = GearReward.Parse(r.Id).GenerateInstance(World) as GearInstance })
                    : new[] { r }).ToList();
                foreach (var gear in won.OfType<RolledGearReward>()) AddGear(gear.gearInstance);
                result.Rewards = won;
                Grant(result.Rewards.Where(r => !(r is RolledGearReward)));
                // The mission's champion XP ("Exp", with its boost) is shared by the team's filled slots (a lent champion's too), as Victory computes it.
                var exp = new LevelRewardData { Id = "Exp", Amount = level?.HeroXP ?? 0 };
                result.Rewards = result.Rewards.Append(exp).ToList();
                var team = GetLoadout(MakeLoadoutName(state.LevelType, state.Scenario, ""));
                foreach (var hero in team?.TeamIds.Select(GetHero).Where(h => h != null) ?? Enumerable.Empty<HeroDef>())
                {
                    hero.XP += (int)Math.Round((float)exp.GetAmount(this) / Math.Max(1, team.TeamIds.Count(id => id != -1)));
                    hero.Level = Math.Min(hero.MaxLevel, Math.Max(hero.Level, Meta?.GetLevelForXP(hero.Star, hero.XP) ?? hero.Level));
                }
                AddPlayerXP(level?.PlayerXP ?? 0);
                World?.GetGlobalComponent<AchievementComponent>()?.Progress("mission_won", 1);
            }
            // The result screen reads the rewards of the mission just ended from the mission component.
            if (mc != null) mc.Rewards = result.Rewards ?? new List<LevelRewardData>();
            callback?.Invoke(result);
        }

        public void ClaimScenarioMission(string scenarioID, string missionID, Difficulty difficulty, Action<ClaimScenarioMissionResult> callback)
            // The server claims and answers on a later frame (a chest's Dialog, popped into the claim, still finds it claimable).
            => World?.Context.Post(_ => callback?.Invoke(ClaimScenarioMission(scenarioID, missionID, difficulty)), null);

        ClaimScenarioMissionResult ClaimScenarioMission(string scenarioID, string missionID, Difficulty difficulty)
        {
            var result = new ClaimScenarioMissionResult { Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            if (IsMissionClaimable(scenarioID, missionID, difficulty) && !IsMissionClaimed(scenarioID, missionID, difficulty))
            {
                ClaimedMissions.Add(MissionKey(LevelType.SP_ADVENTURE, scenarioID, missionID, difficulty));
                // A reward stage is done once claimed (the next mission opens).
                if (!CompletedMissions.Contains(MissionKey(LevelType.SP_ADVENTURE, scenarioID, missionID, difficulty))) CompletedMissions.Add(MissionKey(LevelType.SP_ADVENTURE, scenarioID, missionID, difficulty));
                result.Rewards = World.GetGlobalComponent<MissionComponent>().GetLevelData(LevelType.SP_ADVENTURE, scenarioID, missionID).ClaimRewards.Select(r => r.Typed()).ToList();
                Grant(result.Rewards);
                result.Status = UserInterfaceRequestResponse.RequestStatus.OK;
            }
            return result;
        }

        public string GetFailureHint(LevelData levelData, Difficulty difficulty, List<int> teamIds)
        {
            var team = (teamIds ?? new List<int>()).Select(GetHero).Where(h => h != null).ToList();
            // The hint ids the defeat screen knows (it offers a link for each).
            if (team.Count < (levelData?.Difficulties.FirstOrDefault()?.Capacity ?? 1)) return "menu.failure_hints_team_not_full";
            if (team.Any(h => h.Level < h.MaxLevel / 2)) return "menu.failure_hints_mission";
            if (team.Any(h => !Gear.Any(g => g.HeroUniqueID == h.UniqueID))) return "menu.failure_hints_team_not_fully_geared";
            return levelData?.LevelType == LevelType.Dungeon ? "menu.failure_hints_dungeon" : levelData?.LevelType == LevelType.Tower ? "menu.failure_hints_tower" : "menu.failure_hints_mission";
        }

        /// <summary>Loads a level through the world: the host's level loader swaps the root by the level's data.</summary>
        public void LoadLevelTransaction(string levelPath) => LoadLevelTransaction(LevelArguments.FromFile(levelPath));

        /// <summary>
        /// The level loads on the next frame, so the UI code that asked for it finishes on the current level first.
        /// Going from a hub into a battle or back passes through the loading level (its root shows a loading screen) when
        /// the data has one; it stays up for MissionComponent.LoadingSeconds of the world's time before the next level.
        /// </summary>
        public void LoadLevelTransaction(LevelArguments level)
        {
            var world = World;
            if (world == null) return;
            var missions = world.GetGlobalComponent<MissionComponent>();
            var loading = missions?.Levels.FirstOrDefault(l => l.Kind == "loading" && l.RootClass == "RootLoading");
            var kinds = missions?.GetLevel(world.CurrentLevelPath)?.Kind + ">" + missions?.GetLevel(level?.Path)?.Kind;
            bool throughLoading = loading != null && (kinds == "battle>hub" || kinds == "hub>battle");
            world.Context.Post(_ =>
            {
                var task = throughLoading
                    ? world.LoadLevel(LevelArguments.FromFile(loading.Path), world.CancellationToken).ContinueWith(t => world.Context.Post(__ => WhenDue(world, world.TotalTime + Time.FromSeconds(missions.LoadingSeconds),
                        () => world.LoadLevel(level, world.CancellationToken).ContinueWith(next => { _ = next.Exception; })), null))
                    : world.LoadLevel(level, world.CancellationToken);
                task.ContinueWith(t => { _ = t.Exception; });
            }, null);
        }

        /// <summary>Runs then on a frame of the world once its time reaches due (a loading screen's or a splash's stay).</summary>
        internal static void WhenDue(World world, Time due, Action then) => world.Context.DelayedPost(_ =>
        {
            if (world.IsDisposed) return;
            if (world.TotalTime < due) WhenDue(world, due, then);
            else then();
        }, null);

        public void LoadLevelTransactionFromIndex(int index, Action<LoadLevelTransactionResult> callback = null)
        {
            var path = World?.GetGlobalComponent<MissionComponent>()?.GetLevelPathFromIndex(index);
            if (path == null) { callback?.Invoke(new LoadLevelTransactionResult { ServerError = true }); return; }
            callback?.Invoke(new LoadLevelTransactionResult { LevelPath = path });
            LoadLevelTransaction(path);
        }
        #endregion

        #region Arena and MOBA
        public bool IsArenaOpponentLoaded() => ArenaOpponentList != null;
        public bool CanRefreshOpponentList() => FreeArenaRefreshes > 0 || NextFreeRefresh <= GetServerTime();

        public void LoadArenaOpponent(Action<UserInterfaceRequestResponse> callback)
        {
            if (ArenaOpponentList == null) ArenaOpponentList = PickOpponents();
            callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK));
        }

        List<ArenaOpponent> PickOpponents()
        {
            var all = World?.GetGlobalComponent<ArenaTableComponent>()?.Opponents ?? new List<ArenaOpponent>();
            return all.OrderBy(o => Math.Abs((o.ArenaOpponentInfo?.Score ?? 0) - ArenaScore)).ThenBy(o => o.FedId).Take(3).Select(o => new ArenaOpponent { FedId = o.FedId, ArenaOpponentInfo = o.ArenaOpponentInfo }).ToList();
        }

        public void GetArenaOpponent(bool isFreeRefresh, Action<RefreshArenaOpponentListResult> callback)
        {
            var result = new RefreshArenaOpponentListResult { Status = UserInterfaceRequestResponse.RequestStatus.OK };
            if (isFreeRefresh && CanRefreshOpponentList()) { FreeArenaRefreshes = Math.Max(0, FreeArenaRefreshes - 1); NextFreeRefresh = GetServerTime().AddMinutes(30); }
            else if (!TrySpend(ArenaRefreshCurrency, ArenaRefreshCost)) { result.Status = UserInterfaceRequestResponse.RequestStatus.ERROR; result.ResultState = RefreshArenaOpponentListResult.Result.NotEnoughResource; callback?.Invoke(result); return; }
            var all = World?.GetGlobalComponent<ArenaTableComponent>()?.Opponents ?? new List<ArenaOpponent>();
            var current = ArenaOpponentList?.Select(o => o.FedId).ToList() ?? new List<string>();
            ArenaOpponentList = all.Where(o => !current.Contains(o.FedId)).Concat(all.Where(o => current.Contains(o.FedId))).Take(3).Select(o => new ArenaOpponent { FedId = o.FedId, ArenaOpponentInfo = o.ArenaOpponentInfo }).ToList();
            callback?.Invoke(result);
        }

        public void GetArenaRank(Action<ArenaRankResult> callback) => callback?.Invoke(new ArenaRankResult { Status = UserInterfaceRequestResponse.RequestStatus.OK, Rank = World?.GetGlobalComponent<LeaderboardsComponent>()?.RankOf(GetCurrentEventId(EventType.Arena), FedId.ToString(), ArenaScore) ?? ArenaRank });
        public void GetMobaRank(Action<ArenaRankResult> callback) => callback?.Invoke(new ArenaRankResult { Status = UserInterfaceRequestResponse.RequestStatus.OK, Rank = World?.GetGlobalComponent<LeaderboardsComponent>()?.RankOf(GetCurrentEventId(EventType.Moba), FedId.ToString(), MobaSection.EloScore) ?? MobaRank });
        public void GetArenaScore(Action<int> callback) => callback?.Invoke(ArenaScore);

        public void SetArenaDefense(List<int> uniqueIDs, int leaderTraitIdx, Action<UserInterfaceRequestResponse> callback)
        {
            bool ok = uniqueIDs != null && uniqueIDs.Count > 0 && uniqueIDs.All(id => GetHero(id) != null);
            if (ok) LoadoutInfos[MakeLoadoutName(LevelType.Arena, "1", ArenaDefenseLoadoutParamName)] = new Loadout { TeamIds = uniqueIDs.ToList(), LeaderTraitIdx = leaderTraitIdx };
            callback?.Invoke(new UserInterfaceRequestResponse(ok ? UserInterfaceRequestResponse.RequestStatus.OK : UserInterfaceRequestResponse.RequestStatus.ERROR));
        }

        string CurrentEventKey(EventType type) => type == EventType.Arena ? "arena" : "moba";
        public string GetCurrentEventId(EventType type) => AvailableEvent.Keys.FirstOrDefault(k => k.StartsWith(CurrentEventKey(type), StringComparison.Ordinal)) ?? CurrentEventKey(type);
        public int GetCurrentEventIndex(EventType type) => AvailableEvent.Keys.Where(k => k.StartsWith(CurrentEventKey(type), StringComparison.Ordinal)).Count();
        public int DebugGetCurrentSeasonIndex(EventType type) => GetCurrentEventIndex(type);
        public bool IsCurrentEventAvailable(EventType type) => AvailableEvent.TryGetValue(GetCurrentEventId(type), out var end) && end > GetServerTime();
        public Task GetEventStatusTask(CancellationToken ct, EventType type, Action<EventStatusResponse> callback)
        {
            var status = IsCurrentEventAvailable(type) ? EventStatus.EVENT_START : InMaintenanceEvent.ContainsKey(GetCurrentEventId(type)) ? EventStatus.EVENT_MAINTENANCE : EventStatus.EVENT_END;
            callback?.Invoke(new EventStatusResponse { Status = UserInterfaceRequestResponse.RequestStatus.OK, EventStatus = status });
            return Task.CompletedTask;
        }
        public bool IsMobaEnabled() => MobaUnlocked;
        public bool IsMobaAlwaysActive() => false;
        public bool HasActiveMobaEvent() => IsCurrentEventAvailable(EventType.Moba);
        public DateTime GetActiveMobaEventEndDate() => AvailableEvent.TryGetValue(GetCurrentEventId(EventType.Moba), out var d) ? d : GetServerTime();
        public DateTime GetNextMobaEventStartDate() => GetActiveMobaEventEndDate().AddDays(1);

        public void CheckForMOBACurrencyLimit(MOBADataComponent data, ref MOBADataComponent.MobaRewardData reward)
        {
            if (reward == null || data == null) return;
            // A capped copy: the reward passed may be the shared entry of MobaRewards.
            reward = new MOBADataComponent.MobaRewardData { PvPCurrency = Capped(data, "Pvp", reward.PvPCurrency), CurrencyAmount = Capped(data, "LightDarkShard", reward.CurrencyAmount) };
        }

        /// <summary>The part of an amount the weekly cap of the currency still allows.</summary>
        int Capped(MOBADataComponent data, string currency, int amount)
        {
            int cap = data.MobaRewardsWeeklyCap != null && data.MobaRewardsWeeklyCap.TryGetValue(currency, out var weekly) ? weekly.RewardAmount : int.MaxValue;
            return Math.Max(0, Math.Min(amount, cap - MobaAcquired(currency)));
        }

        int pendingEloModification;

        /// <summary>The result screens show EloScore + EloModification: the Elo change lands when the player leaves the match (ApplyMobaElo).</summary>
        public void AddMobaResult(int eloModification, MOBADataComponent.MobaRewardData reward)
        {
            pendingEloModification += eloModification;
            if (reward != null)
            {
                foreach (var (currency, amount) in new[] { ("Pvp", reward.PvPCurrency), ("LightDarkShard", reward.CurrencyAmount) })
                {
                    AddCurrency(currency, amount);
                    CountMobaMatchAmount(currency, amount);
                }
            }
            MobaRewardEarnedEvent?.Invoke(this, new MobaRewardEventArgs { EloModification = eloModification });
        }

        /// <summary>Leaving the match server: the Elo change of its result goes into the score.</summary>
        public void ApplyMobaElo()
        {
            MobaSection.EloScore += pendingEloModification;
            pendingEloModification = 0;
        }
        #endregion

        #region Inbox, achievements, daily logins
        public bool IsExpired(InboxMessage message) => message.ExpirationDate < GetServerTime();
        public void ReadInboxMessage(string messageId)
        {
            var msg = InboxMessages.FirstOrDefault(m => m.Id == messageId);
            if (msg != null) { msg.IsRead = true; if (msg.Status != InboxMessage.ClaimResult.SUCCESS && msg.Rewards.Count == 0) msg.Status = InboxMessage.ClaimResult.InboxMessageRead; }
        }

        public void ClaimInboxMessage(string messageId, Action<ClaimInboxMessageResponse> callback)
        {
            var response = ClaimInboxMessage(messageId);
            // The server answers on a later frame (Inbox opens its InboxClaim throbber after the call).
            World?.Context.Post(_ => callback?.Invoke(response), null);
        }

        ClaimInboxMessageResponse ClaimInboxMessage(string messageId)
        {
            var msg = InboxMessages.FirstOrDefault(m => m.Id == messageId);
            var response = new ClaimInboxMessageResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            if (msg == null || IsExpired(msg) || msg.Status == InboxMessage.ClaimResult.InboxMessageDeleted) response.SubStatus = InboxMessage.ClaimResult.InboxMessageDeleted;
            else if (msg.Status == InboxMessage.ClaimResult.SUCCESS) response.SubStatus = InboxMessage.ClaimResult.InboxMessageRead;
            else
            {
                Grant(msg.Rewards);
                response.Rewards = msg.Rewards.ToList();
                msg.IsRead = true;
                msg.Status = InboxMessage.ClaimResult.SUCCESS;
                response.Status = UserInterfaceRequestResponse.RequestStatus.OK;
                // the UI reads "Claimed" as the answer of a claim that went through
                response.SubStatus = InboxMessage.ClaimResult.Claimed;
                InboxRefreshed?.Invoke(this, EventArgs.Empty);
            }
            return response;
        }

        public void ClaimAllInboxMessages(Action<ClaimAllInboxMessagesResponse> callback)
        {
            var response = new ClaimAllInboxMessagesResponse { Status = UserInterfaceRequestResponse.RequestStatus.OK, SubStatus = InboxMessage.ClaimResult.SUCCESS };
            foreach (var msg in InboxMessages.Where(m => m.Status != InboxMessage.ClaimResult.SUCCESS && m.Status != InboxMessage.ClaimResult.InboxMessageDeleted && m.Rewards.Count > 0 && !IsExpired(m)).ToList())
            {
                response.Rewards.AddRange(ClaimInboxMessage(msg.Id).Rewards);
            }
            if (response.Rewards.Count > 0) response.SubStatus = InboxMessage.ClaimResult.Claimed;
            callback?.Invoke(response);
        }

        public void FlagDeletedInboxMessage(Action<ClaimAllInboxMessagesResponse> callback)
        {
            foreach (var msg in InboxMessages.Where(m => m.IsRead && (m.Rewards.Count == 0 || m.Status == InboxMessage.ClaimResult.SUCCESS))) msg.Status = InboxMessage.ClaimResult.InboxMessageDeleted;
            callback?.Invoke(new ClaimAllInboxMessagesResponse { Status = UserInterfaceRequestResponse.RequestStatus.OK });
        }

        public void ClaimAchievement(AchievementType type, string id, Action<UserInterfaceRequestResponse> callback)
        {
            var achievement = World?.GetGlobalComponent<AchievementComponent>()?.Find(type, id);
            if (achievement == null || (achievement.state != AchievementState.State.COMPLETED && achievement.state != AchievementState.State.Awarded)) { callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.ERROR)); return; }
            achievement.state = AchievementState.State.CLAIMED;
            Grant(achievement.Rewards);
            // challenges run one at a time in list order (8 a chapter): with none Ready left, the first locked (ACTIVE) one becomes the current
            var challenges = type == AchievementType.Challenge ? World.GetGlobalComponent<AchievementComponent>().All(type) : new List<AchievementData>();
            if (!challenges.Any(c => c.state == AchievementState.State.Ready)) challenges.FirstOrDefault(c => c.state == AchievementState.State.ACTIVE)?.state = AchievementState.State.Ready;
            // each daily quest claimed counts toward the "complete all" daily (quests.json "daily_claimed")
            if (type == AchievementType.DAILY) World?.GetGlobalComponent<AchievementComponent>()?.Progress("daily_claimed", 1);
            callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK));
        }

        public void CompleteAchievementDebug(AchievementType type, string id, Action<UserInterfaceRequestResponse> callback)
        {
            var achievement = World?.GetGlobalComponent<AchievementComponent>()?.Find(type, id);
            if (achievement != null && achievement.state == AchievementState.State.ACTIVE) { achievement.progression = achievement.RequiredAmount; achievement.state = AchievementState.State.COMPLETED; }
            callback?.Invoke(new UserInterfaceRequestResponse(achievement != null ? UserInterfaceRequestResponse.RequestStatus.OK : UserInterfaceRequestResponse.RequestStatus.ERROR));
        }

        public static void DebugClaimAllAchievement(AchievementType type)
        {
            var world = GameApplication.Instance?.World;
            var profile = world?.GetProfile();
            // Invalid asks for every type (Achievements.cs); a claimable quest is COMPLETED, a claimable challenge Awarded
            foreach (var a in world?.GetGlobalComponent<AchievementComponent>()?.Achievements.Where(a => type == AchievementType.Invalid || a.Type == type).ToList() ?? new List<AchievementData>())
            {
                if (a.state == AchievementState.State.COMPLETED || a.state == AchievementState.State.Awarded) profile?.ClaimAchievement(a.Type, a.Id, null);
            }
        }

        /// <summary>The active calendar events by their event id (the UI's "sem id"), which also keys DailyLogin.</summary>
        public Dictionary<string, DailyLoginInfos> GetCurrentDailyLogins() => GetActiveTLE<TimeLimitedCalendarEvent>().ToDictionary(e => e.Id, e => DailyLogin.TryGetValue(e.Id, out var info) ? info : new DailyLoginInfos());

        /// <summary>Claims today's reward of each active calendar once a day.</summary>
        public Task GetAllNextDailyLoginRewardTask(CancellationToken ct, Action<CalendarResult> callback)
        {
            var result = new CalendarResult { Status = UserInterfaceRequestResponse.RequestStatus.OK };
            var component = World?.GetGlobalComponent<DailyLoginRewardComponent>();
            if ((GetServerTime().Date - LastLoginForCalendar.Date).TotalDays <= 0) result.Status = UserInterfaceRequestResponse.RequestStatus.ALREADY_DONE;
            else
            {
                foreach (var calendarEvent in GetActiveTLE<TimeLimitedCalendarEvent>())
                {
                    DailyLoginRewardComponent.Calendar calendar = null;
                    if (component == null || !component.CalendarDefinitions.TryGetValue(calendarEvent.CalendarID ?? "", out calendar)) continue;
                    if (!DailyLogin.TryGetValue(calendarEvent.Id, out var info)) DailyLogin[calendarEvent.Id] = info = new DailyLoginInfos();
                    var day = calendar.RewardInfoList.ElementAtOrDefault(info.CurrentRewardIdx);
                    if (day == null) continue;
                    Grant(day.RewardList);
                    result.Rewards.AddRange(day.RewardList);
                    result.resultList.Add(calendarEvent.Id);
                    info.CurrentRewardIdx++;
                    info.LastClaim = GetServerTime();
                }
                LastLoginForCalendar = GetServerTime();
            }
            callback?.Invoke(result);
            return Task.CompletedTask;
        }

        public List<T> GetActiveTLE<T>() where T : TimeLimitedEvent => TimeLimitedEvents.OfType<T>().Where(e => e.StartDate <= GetServerTime() && e.EndDate > GetServerTime()).ToList();
        public List<TimeLimitedBoostEvent> GetAllActiveTLEBoostEvent() => GetActiveTLE<TimeLimitedBoostEvent>();
        public T GetEventById<T>(string id) where T : TimeLimitedEvent => TimeLimitedEvents.OfType<T>().FirstOrDefault(e => e.Id == id);
        public SpendingEventInfo GetSpendingEventInfo(bool active) => SpendingEvent != null && (!active || SpendingEvent.EndDate > GetServerTime()) ? SpendingEvent : null;
        #endregion

        #region Votes, research, clan gifts
        public bool CanVoteToday(string championID) => !LastVotes.TryGetValue(championID ?? "", out var d) || d.Date < GetServerTime().Date;

        /// <summary>Takes the day's vote for the champion (the UI counts it into the profile with Vote on OK).</summary>
        public void PostHeroVote(string championID, HeroVote heroVote, Action<VoteResult> callback)
        {
            var result = new VoteResult { HeroId = championID, HeroVote = heroVote, Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            if (CanVoteToday(championID)) { LastVotes[championID] = GetServerTime(); result.Status = UserInterfaceRequestResponse.RequestStatus.OK; }
            callback?.Invoke(result);
        }

        public void Vote(string heroId, HeroVote vote)
        {
            if (!HeroVotes.TryGetValue(heroId ?? "", out var votes)) HeroVotes[heroId] = votes = new HeroVotes();
            votes.Add(vote);
            if (HeroCollection.TryGetValue(heroId, out var info)) info.HeroVote = vote;
        }

        public void RefreshHeroesVote(Action<RefreshHeroesVoteResult> callback)
        {
            IsVoteInfoInitialized = true;
            callback?.Invoke(new RefreshHeroesVoteResult { Status = UserInterfaceRequestResponse.RequestStatus.OK, HeroVotes = HeroVotes });
        }

        public void LevelUpBuilding(string buildingId, Action<ResearchLevelUpResponse> callback)
        {
            var response = new ResearchLevelUpResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR };
            var building = World?.GetGlobalComponent<ResearchComponent>()?.Buildings.TryGetValue(buildingId ?? "", out var b) == true ? b : null;
            int level = BuildingLevels.TryGetValue(buildingId ?? "", out var l) ? l : 0;
            if (building == null) response.SubStatus = ResearchLevelUpResult.Locked;
            else if (level + 1 >= building.Levels.Count) response.SubStatus = ResearchLevelUpResult.MaxLevel;
            else if (!TrySpend("Hard", (int)building.Levels[level + 1].Cost)) response.SubStatus = ResearchLevelUpResult.NotEnoughCurrency;
            else { BuildingLevels[buildingId] = level + 1; response.Status = UserInterfaceRequestResponse.RequestStatus.OK; response.SubStatus = ResearchLevelUpResult.OK; }
            callback?.Invoke(response);
        }

        public LevelRewardData GetClanGiftReward() => ClanGiftReward?.FirstOrDefault();
        public void CollectClanGiftReward(Action<UserInterfaceRequestResponse> callback)
        {
            var rewards = ClanGiftReward;
            if (rewards != null) { InboxMessages.Add(new InboxMessage { Id = "clan-gift-" + GetServerTime().Ticks, From = "Guild", Title = "inbox.guild_gift_title", Subtitle = "inbox.guild_gift_subtitle", Message = "inbox.guild_gift_body", MessageCategory = InboxMessage.Category.Rewards, CreationDate = GetServerTime(), ExpirationDate = GetServerTime().AddDays(30), Rewards = rewards.ToList() }); ClanGiftReward = null; InboxRefreshed?.Invoke(this, EventArgs.Empty); }
            callback?.Invoke(new UserInterfaceRequestResponse(rewards != null ? UserInterfaceRequestResponse.RequestStatus.OK : UserInterfaceRequestResponse.RequestStatus.ALREADY_DONE));
        }
        #endregion

        #region Account, names, settings
        public bool IsBirthdateNeeded() => BirthdateNeeded;

        public void SetUserDetails(UserDetails details, Action<SetUserDetailsResponse> callback)
        {
            var response = new SetUserDetailsResponse { Status = UserInterfaceRequestResponse.RequestStatus.OK };
            // A birthdate (the birthday popup sends no age) gives the age at the server's time.
            if (details?.Birthdate is DateTime born && details.Age <= 0) { var now = GetServerTime(); details.Age = now.Year - born.Year - (now < born.AddYears(now.Year - born.Year) ? 1 : 0); }
            if (details == null || details.Age <= 0 || details.Age > 130) { response.Status = UserInterfaceRequestResponse.RequestStatus.ERROR; response.SetUserDetailsResult = SetUserDetailsResultType.InvalidAge; }
            else
            {
                MyUserDetails = details;
                var old = MyLegalProfile;
                MyLegalProfile = details.Age < 13 ? LegalProfile.Child : details.Age < 18 ? LegalProfile.Standard : LegalProfile.Adult;
                HasLegalProfileChanged = old != MyLegalProfile;
                // An age alone leaves a needed birthdate needed (the birthday popup asks it next).
                BirthdateNeeded = BirthdateNeeded && details.Birthdate == null;
            }
            response.IsBirthdateNeeded = BirthdateNeeded;
            callback?.Invoke(response);
        }

        public void ChangePlayername(string name, bool free, Action<ChangePlayerNameResponse> callback) => FilterName(name, profane =>
        {
            var response = new ChangePlayerNameResponse { Status = UserInterfaceRequestResponse.RequestStatus.OK };
            if (profane == null) response.Status = UserInterfaceRequestResponse.RequestStatus.ERROR;
            else if (string.IsNullOrWhiteSpace(name) || name.Length < 3 || name.Length > 16 || !name.All(char.IsLetterOrDigit) || profane.Value) { response.Status = UserInterfaceRequestResponse.RequestStatus.INVALID; response.SubStatus = ChangePlayerNameResponse.ResultStatus.ERROR_INVALID_NAME; }
            else if (!free && !TrySpend("Hard", Meta?.NameChangeCost ?? 0)) response.Status = UserInterfaceRequestResponse.RequestStatus.ERROR;
            else
            {
                PlayerName = name;
                World?.Authentication?.Session?.GetService<Ixtarex.OnlinePlatform.SocialProfileService>()?.UpdateSocialProfile(CancellationToken, name)?.ContinueWith(t => { _ = t.Exception; });
                PlayerProfileUpdate?.Invoke(this, EventArgs.Empty);
            }
            callback?.Invoke(response);
        });

        public void SetDefaultPlayername(Action<UserInterfaceRequestResponse> callback)
        {
            if (string.IsNullOrEmpty(PlayerName)) PlayerName = "Player" + Math.Abs(FedId.ToString().GetHashCode() % 10000);
            callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK));
        }

        public void GetPlayerProfile(string fedId, Action<GetPlayerProfileResponse> callback)
        {
            var matcher = World?.GetGlobalComponent<MatcherComponent>();
            var social = World?.Social?.GetUserComponent<GameSocialComponent>();
            var item = matcher?.Find(fedId) ?? social?.ProfileOf(fedId) ?? (fedId == FedId.ToString() ? MakeOwnProfileItem() : null);
            // The host's profile (or none) is filled from the platform: its social profile, its group.
            if (social != null) { social.GetPlatformProfile(fedId, item, callback); return; }
            callback?.Invoke(new GetPlayerProfileResponse { Status = item != null ? UserInterfaceRequestResponse.RequestStatus.OK : UserInterfaceRequestResponse.RequestStatus.ERROR, PlayerProfile = item });
        }

        /// <summary>The player's own profile, one object that a shown profile keeps: the representative champion's portrait as avatar (SetHeroProperties keeps it), the arena defense team.</summary>
        MatcherComponent.MatcherPlayerProfileItem MakeOwnProfileItem()
        {
            ownProfile ??= new MatcherComponent.MatcherPlayerProfileItem();
            ownProfile.FedId = FedId.ToString(); ownProfile.PlayerName = PlayerName; ownProfile.Level = GetPlayerLevel(); ownProfile.BattleRating = GetPlayerProfileBattleRating(); ownProfile.ArenaRank = ArenaRank; ownProfile.MobaRank = MobaRank;
            ownProfile.Avatar = RepAvatar;
            ownProfile.HeroesDefenseList = (GetLoadout(MakeLoadoutName(LevelType.Arena, "1", ArenaDefenseLoadoutParamName))?.TeamIds ?? new List<int>()).Select(GetHero).Where(h => h != null).Select(h => new LoadoutDataSimplified { ChampionID = h.HeroID, Level = h.Level, Tier = h.Star + 1 }).ToList();
            return ownProfile;
        }
        MatcherComponent.MatcherPlayerProfileItem ownProfile;
        string RepAvatar => GetHeroRep() == null ? null : "heroPortraits/" + GetHeroRep().HeroID + ".png";

        /// <summary>Refreshes the CRM configuration (through the platform when there is a session), then answers and raises CrmRefreshed.</summary>
        public void RefreshCrmConfig(Action<UserInterfaceRequestResponse> callback) => RefreshCrmConfig(callback, null);
        /// <summary>Reloads the CRM configuration; the reason (a failed purchase's result) comes back as the answer's ErrorMessage.</summary>
        public async void RefreshCrmConfig(Action<UserInterfaceRequestResponse> callback, string reason)
        {
            var crm = World?.CRM?.GetUserComponent<GameCrmComponent>();
            var status = crm == null ? UserInterfaceRequestResponse.RequestStatus.ERROR : await crm.Refresh(CancellationToken);
            callback?.Invoke(new UserInterfaceRequestResponse(status) { ErrorMessage = reason });
            if (status == UserInterfaceRequestResponse.RequestStatus.OK) CrmRefreshed?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseSocialRefreshed() => SocialRefreshed?.Invoke(this, EventArgs.Empty);

        public void SetHasNewItemsAfterRestartingApp() => SetHasNewItemsAfterRestartingApp(false, false, null);
        public void SetHasNewItemsAfterRestartingApp(bool value) => SetHasNewItemsAfterRestartingApp(value, value, null);
        public void SetHasNewItemsAfterRestartingApp(bool items, bool inbox, string itemId)
        {
            HasNewItemsAfterRestartingApp = items;
            HasNewItemsInInboxAfterRestartingApp = inbox;
            if (itemId != null) LastItemId = itemId;
        }

        public void ResetLocalSave() { if (World != null) World.LocalStorage = new LocalStorage(null); }
        public static void ResetOnlineProfile() => GameHost.ResetProfile(GameApplication.Instance?.World);
        #endregion

        #region Ads (no ad is ever available on this device)
        public bool IsAdRewardMultiplierActive() => false;
        public int GetAdRewardMultiplier() => 1;
        public double GetAdRewardMultiplierDisabledTime() => 0;
        public void DisableAdRewardMultiplier() { }
        public Task ShowIncentivized(string pointcut, Action<GameAdsComponent.AdsRequestResponse> callback, int? index)
        {
            callback?.Invoke(new GameAdsComponent.AdsRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR, AdState = GameAdsComponent.AdState.NotAvailable });
            return Task.CompletedTask;
        }
        /// <summary>The ad network answers on a later frame, as a real one does: nothing to show.</summary>
        public void TriggerAdPointcut(string pointcut, CancellationToken ct, Action<GameAdsComponent.AdsRequestResponse> callback)
            => World?.Context.Post(_ => { if (!ct.IsCancellationRequested) callback?.Invoke(new GameAdsComponent.AdsRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.OK, AdState = GameAdsComponent.AdState.NotAvailable }); }, null);
        public void ShowInterstitial(string pointcut, Action<GameAdsComponent.AdsRequestResponse> callback)
            => callback?.Invoke(new GameAdsComponent.AdsRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR, AdState = GameAdsComponent.AdState.NotAvailable });
        public void HideAd(Action<GameAdsComponent.AdsRequestResponse> callback) => callback?.Invoke(new GameAdsComponent.AdsRequestResponse { AdState = GameAdsComponent.AdState.NotAvailable });
        #endregion

        #region Debug (developer profile)
        public void DebugAddCurrency(string currency, int amount, Action<UserInterfaceRequestResponse> callback) { AddCurrency(currency, amount); callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK)); }
        public void DebugAddEnergy(string energy, int amount, Action<UserInterfaceRequestResponse> callback) { Energies[energy] = GetEnergyAmount(energy); AddCurrency(energy, amount); callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK)); }
        public void DebugAddShard(string shard, int amount, Action<UserInterfaceRequestResponse> callback) { Shards[shard] = GetShardAmount(shard) + amount; callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK)); }
        public void DebugAddPlayerLevel(int levels, Action<UserInterfaceRequestResponse> callback) { AddPlayerXP(Math.Max(0, (Meta?.GetPlayerXPForLevel(GetPlayerLevel() + levels) ?? XP) - XP)); callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK)); }
        public void DebugResetAllCurrencies(Action<UserInterfaceRequestResponse> callback) { foreach (var k in Currencies.Keys.ToList()) AddCurrency(k, -GetCurrencyAmount(k)); callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK)); }
        public void DebugSetRandomLootGiverType(RandomLootType type) => DebugRandomLootType = type;
        public void DebugUnlockProgression(bool unlocked, Action<UserInterfaceRequestResponse> callback) { DebugProgressionUnlocked = unlocked; callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK)); }
        public void ResetSocialChestsDebug(Action<UserInterfaceRequestResponse> callback) => callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK));

        public void DebugAddHero(string heroId, int star, Action<UserInterfaceRequestResponse> callback)
        {
            var ids = heroId == "all" ? (Db?.Heroes.Keys.ToList() ?? new List<string>()) : new List<string> { heroId };
            foreach (var id in ids) AddHero(id, star, 1);
            callback?.Invoke(new UserInterfaceRequestResponse(ids.Count > 0 ? UserInterfaceRequestResponse.RequestStatus.OK : UserInterfaceRequestResponse.RequestStatus.ERROR));
        }

        public void DebugAddGear(GearSetData.Type gearSet, int slotIndex, int tier, Rarity.Type rarity, Action<UserInterfaceRequestResponse> callback)
        {
            AddGear(GenerateFakeGear(gearSet, GearStatsType.Unknown, slotIndex, tier, rarity));
            callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK));
        }

        public void DebugAddCustomGear(GearSetData.Type gearSet, int slotIndex, int tier, Rarity.Type rarity, int? zeroBasedLevel, GearStatsType mainStats, List<GearStatsType> subStats, Action<UserInterfaceRequestResponse> callback)
        {
            var gear = GenerateFakeGear(gearSet, mainStats, slotIndex, tier, rarity);
            gear.Level = zeroBasedLevel ?? 0;
            gear.SubStats = (subStats ?? new List<GearStatsType>()).Select(s => new SubStats { Type = s }).ToList();
            AddGear(gear);
            callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK));
        }

        public void DebugAddRandomGears(int quantity, Action<UserInterfaceRequestResponse> callback)
        {
            var rng = new Random(Gear.Count + quantity);
            var sets = (Db?.GearSets ?? new List<GearSetData.Type>());
            for (int i = 0; i < quantity && sets.Count > 0; i++) AddGear(GenerateFakeGear(sets[rng.Next(sets.Count)], GearStatsType.Unknown, rng.Next(6), rng.Next(6), Rarity.Type.COMMON));
            callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK));
        }

        public void Debug_HeroAction(int uniqueID, DebugHeroAction action, Action<bool> callback)
        {
            var hero = GetHero(uniqueID);
            switch (action)
            {
                case DebugHeroAction.DEBUG_HERO_LEVEL_UP: if (hero != null && hero.Level < hero.MaxLevel) hero.Level++; break;
                case DebugHeroAction.DEBUG_HERO_MAX_LEVEL: if (hero != null) hero.Level = hero.MaxLevel; break;
                case DebugHeroAction.DEBUG_HERO_STAR_UP: if (hero != null) hero.Star = Math.Min(hero.Star + 1, Meta?.MaxStar ?? 6); break;
                case DebugHeroAction.DEBUG_HERO_STAR_DOWN: if (hero != null) hero.Star = Math.Max(0, hero.Star - 1); break;
                case DebugHeroAction.DEBUG_HERO_REMOVE_ONE: if (hero != null) Heroes.Remove(hero); break;
                case DebugHeroAction.DEBUG_HERO_REMOVE_ALL: Heroes.Clear(); break;
                case DebugHeroAction.DEBUG_HERO_AWAKE: if (hero != null) AwakenHero(uniqueID, null); break;
                case DebugHeroAction.DEBUG_HERO_UNLOCK_ALL: DebugAddHero("all", 0, null); break;
            }
            callback?.Invoke(hero != null || action == DebugHeroAction.DEBUG_HERO_REMOVE_ALL || action == DebugHeroAction.DEBUG_HERO_UNLOCK_ALL);
        }

        public void Debug_GearAction(int gearUID, DebugGearAction action, Action<bool> callback)
        {
            var gear = GetGear(gearUID);
            if (gear != null)
            {
                if (action == DebugGearAction.DEBUG_GEAR_LEVEL_UP) gear.Level = Math.Min(GearInstance.MAX_LEVEL, gear.Level + 1);
                else if (action == DebugGearAction.DEBUG_GEAR_MAX_LEVEL) gear.Level = GearInstance.MAX_LEVEL;
                else Gear.Remove(gear);
            }
            callback?.Invoke(gear != null);
        }

        public void DebugSkipProgressionTo(LevelType levelType, int scenarioID, int missionID, Difficulty difficulty, Action<bool> callback)
        {
            var mc = World?.GetGlobalComponent<MissionComponent>();
            for (int s = 1; s <= scenarioID + 1; s++)
                foreach (var m in mc?.GetMissions(levelType, s.ToString()) ?? new List<LevelData>())
                {
                    if (s == scenarioID + 1 && int.TryParse(m.Mission, out int mi) && mi > missionID + 1) break;
                    var key = MissionKey(levelType, s.ToString(), m.Mission, difficulty);
                    if (!CompletedMissions.Contains(key)) CompletedMissions.Add(key);
                }
            UnlockedScenarios[levelType.ToString()] = Math.Max(1, scenarioID + 1);
            callback?.Invoke(true);
        }
        #endregion
    }
}

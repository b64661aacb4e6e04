/*
 * Connects the UI to the player profile and to the global meta, daily-login and profile-manager
 * components reached through Stage.World. The constructor subscribes to profile events and
 * re-raises them as this bridge's own events or as global dispatcher calls. Destroy removes the
 * same subscriptions. The constructor also rebuilds the static CurrencyData lookup tables; the
 * shop table is derived from the currency table, so it must be built second. The public methods
 * read or forward profile data for player info, cached remote profiles, currencies and boosts,
 * loadouts, champion votes, daily-login calendars (tracked in Calendars) and debug tools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using UsrInter = UserInterface;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.Social;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Social.VO;
using UserInterface.Bridges.Social;

using UserInterface.Managers;
using UserInterface.Menus;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;

using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Diagnostics;

using Ixtarex.OnlinePlatform;


using UserInterface.Menus.Shop.Controls;

using Game;
using static Game.MatcherComponent;

namespace UserInterface.Bridges.PlayerProfile
{
    /// <summary>
	/// Handle Profile and related systems, and relay actions between the UI and the Framework
	/// </summary>
    public class PlayerProfileBridge : Bridge
    {
        /// <summary>
        /// Raised both when the profile reports an update and after a level-up, once
        /// PlayerLevelUpData has been refilled, so listeners can read that property when it fires.
        /// </summary>
        public event System.EventHandler ProfileUpdate;
        /// <summary>
        /// Re-raised from the profile with this bridge as the sender and the original event args.
        /// </summary>
        public event System.EventHandler ItemPurchasedInInbox;
        public delegate void CurrencyChangedHandler(object sender, CurrencyChangedEventArgs args);
        public delegate void EnergyChangedHandler(object sender, EnergyChangedEventArgs args);
        /// <summary>
        /// Both change events forward the profile's args unchanged; only the sender is replaced by
        /// this bridge.
        /// </summary>
        public event CurrencyChangedHandler CurrencyChanged;
        public event EnergyChangedHandler EnergyChanged;

        #region Parameters & Properties

        #region Public
        /// <summary>
        /// Position in the priority-sorted calendar list that GetCalendar(int) uses.
        /// DailyLoginCalendarId does the same lookup with a literal 0.
        /// </summary>
        public const int DAILY_LOGIN_INDEX = 0;

        /// <summary>
        /// Force to show daily login checkmark in daily login
        /// </summary>
        [Debug("Menu")]
        public static Boolean ForceDailyLogin { get; set; }

        /// <summary>
        /// Cache of remote player profiles keyed by FedId, filled only by successful
        /// GetPlayerProfileRequest responses. This class never removes entries, so a later request
        /// for a cached FedId is answered without a server call.
        /// </summary>
        public Dictionary<string, MatcherComponent.MatcherPlayerProfileItem> PlayerProfileDict = new Dictionary<string, MatcherComponent.MatcherPlayerProfileItem>();
        #endregion


        #region Protected
        /// <summary>
        /// Reference to the profile in ECS
        /// </summary>
        protected MetaComponent    MetaComponentRef    { get { return Stage?.World.GetGlobalComponent<MetaComponent>(); } }
        /// <summary>
        /// Like MetaComponentRef, this is looked up in the world on every access and is null while
        /// Stage is null.
        /// </summary>
        protected DailyLoginRewardComponent DailyRewardComponentRef { get { return Stage?.World.GetGlobalComponent<DailyLoginRewardComponent>(); } }
        protected ProfileManagerComponent   ProfileManagerComponentRef { get { return Stage?.World.GetGlobalComponent<ProfileManagerComponent>(); } }

        

        #endregion

        #region Private
        /// <summary>
        /// Lazily filled by the DailyLoginCalendarId getter; an empty value makes the getter look
        /// it up again.
        /// </summary>
        private string _dailyCalendarId;
        #endregion

        #region Accessors
        /// <summary>
        /// Public accessors for data retrieval +
        /// UI specific handling of Currency IDs
        /// </summary>

        public List<UserInterface.Bridges.PlayerProfile.VO.CalendarVO> Calendars { get; private set; }

        /// <summary>
        /// Replaced with a new object by LevelUpHandler on every level-up. It is not cleared
        /// afterwards.
        /// </summary>
        public LevelUpVO PlayerLevelUpData { get; set; }


        /// <summary>
        /// MetaComponentRef is dereferenced without a check, so this and EnergyIDs need Stage to be
        /// set.
        /// </summary>
        public List<string> CurrencyIDs
        {
            get
            {
                return MetaComponentRef.CurrencyTypes;
            }
        }

        public List<string> EnergyIDs
        {
            get
            {
                return MetaComponentRef.EnergyTypes;
            }
        }

        /// <summary>
        /// Rebuilt from every hero in the game database on each read. GetCurrencyAmount and
        /// DebugAddCurrency use it to treat hero ids as shard currencies. It is null when Stage is
        /// null.
        /// </summary>
        public List<string> ChampionIDs
        {
            get
            {
                return Stage?.World.GetGameDatabase().Heroes.Values.Select(x => x.HeroID).ToList();
            }
        }

        /// <summary>
        /// When not null, GetTeamLoadout returns this team for every loadout id, whatever the
        /// profile holds.
        /// </summary>
        public List<int> TutorialLoadout { get; set; }

        /// <summary>
        /// Resolves to the highest-priority calendar among all definitions, whether or not they are
        /// registered. If that lookup yields null, the next read tries again. The setter overrides
        /// the cached value.
        /// </summary>
        public string DailyLoginCalendarId
        {
            get
            {
                if (string.IsNullOrEmpty(_dailyCalendarId))
                {
                    _dailyCalendarId = GetCalendarId(0);
                }
                return _dailyCalendarId;
            }
            set
            {
                _dailyCalendarId = value;
            }
        }
        #endregion
        #endregion

        #region Main Methods
        // Constructor
        public PlayerProfileBridge(RootManager root) : base(root)
        {
            // Profile comes from the base bridge. Subscriptions happen only when it exists, and
            // Destroy mirrors this check and the handler list exactly.
            if (Profile != null)
            {
                Profile.OnCurrencyChanged      += ProfileCurrencyChangedHandler;
                Profile.OnEnergyChanged        += ProfileEnergyChangedHandler;
                Profile.OnPlayerLevelUp        += LevelUpHandler;
                Profile.PlayerProfileUpdate    += ProfileUpdateHandler;
                Profile.ItemPurchasedInInbox   += ProfileItemPurchasedInInboxHandler;
                Profile.CrmRefreshed           += CrmRefreshedHandler;
                Profile.InboxRefreshed         += InboxRefreshedHandler;

                // Make sure player name is set
                if (string.IsNullOrEmpty(Profile.PlayerName))
                {
                    // Guarantees a non-empty name before any UI reads it through GetPlayerName.
                    Profile.SetDefaultPlayername(null);
                }
            }

            // The order matters: FetchShopCurrenciesPaths scans CurrencyData.CurrencyPaths, which
            // exists only after FetchCurrenciesPaths runs.
            FetchCurrenciesPaths();
            FetchCurrenciesLocIds();
            FetchShopCurrenciesPaths();

            // Starts empty. RegisterCalendars fills it, and GetCalendarCount and GetCalendar(int)
            // filter against it.
            Calendars = new List<CalendarVO>();

            // Vote info is requested only in the Metagame environment and only while the profile
            // has not marked it initialized. The callback stores the results that
            // GetChampionRating reads.
            if (Root.Environment == RootManager.EnvironmentTypes.Metagame && Profile != null && !Profile.IsVoteInfoInitialized)
            {
                Profile.RefreshHeroesVote(RefreshChampionRatingsCallback);
            }
        }

        /// <summary>
        /// Clean external events and State
        /// </summary>
        public override void Destroy()
        {
            // Must remove the same handlers the constructor added. Otherwise the profile keeps
            // calling into a destroyed bridge.
            if (Profile != null)
            {
                Profile.OnCurrencyChanged      -= ProfileCurrencyChangedHandler;
                Profile.OnEnergyChanged        -= ProfileEnergyChangedHandler;
                Profile.OnPlayerLevelUp        -= LevelUpHandler;
                Profile.PlayerProfileUpdate    -= ProfileUpdateHandler;
                Profile.ItemPurchasedInInbox   -= ProfileItemPurchasedInInboxHandler;
                Profile.CrmRefreshed           -= CrmRefreshedHandler;
                Profile.InboxRefreshed         -= InboxRefreshedHandler;
            }
            base.Destroy();
        }

        #region Bridge Private Methods
        /// <summary>
        /// Generates the currency/energy icon paths
        /// </summary>
        private void FetchCurrenciesPaths()
        {
            // The static tables are replaced on each construction. Currency and energy ids share
            // one dictionary, so Add throws if an id is both a currency and an energy type.
            CurrencyData.CurrencyPaths = new Dictionary<string, string>();

            foreach (string id in CurrencyIDs)
            {
                // For example, an EffectiveIconPath of "x.png" is stored as "currencies/x.png";
                // energies get the "energies/" prefix instead.
                CurrencyData.CurrencyPaths.Add(id, "currencies/" + MetaComponentRef.GetCurrency(id).EffectiveIconPath);
            }

            foreach (string id in EnergyIDs)
            {
                CurrencyData.CurrencyPaths.Add(id, "energies/" + MetaComponentRef.GetEnergy(id).EffectiveIconPath);
            }
        }

        /// <summary>
        /// Generates the currency/energy loc ids
        /// </summary>
        private void FetchCurrenciesLocIds()
        {
            // Same shared key space as CurrencyPaths, so the same duplicate-id rule applies.
            CurrencyData.CurrencyLocIds = new Dictionary<string, string>();

            foreach (string id in CurrencyIDs)
            {
                CurrencyData.CurrencyLocIds.Add(id, MetaComponentRef.GetCurrency(id).LocId);
            }
            foreach (string id in EnergyIDs)
            {
                CurrencyData.CurrencyLocIds.Add(id, MetaComponentRef.GetEnergy(id).LocId);
            }
        }

        /// <summary>
        /// Generates the currency/energy icon paths
        /// </summary>
        private void FetchShopCurrenciesPaths()
        {
            // Four fixed keys point at loaded asset icons one directory up. Gacha currency ids are
            // added after them.
            CurrencyData.ShopCurrencyPaths = new Dictionary<string, string>();

            CurrencyData.ShopCurrencyPaths.Add("Soft", "../" + Assets._loaded.icon_soft);
            CurrencyData.ShopCurrencyPaths.Add("Hard", "../" + Assets._loaded.icon_hard);
            CurrencyData.ShopCurrencyPaths.Add("Energy", "../" + Assets._loaded.icon_energy_pve);
            CurrencyData.ShopCurrencyPaths.Add("EnergyPVP", "../" + Assets._loaded.icon_energy_pvp);

            foreach (KeyValuePair<string, string> entry in CurrencyData.CurrencyPaths)
            {
                // Only Gacha currencies get a shop icon. For example, "currencies/Gacha/a.png"
                // becomes "shop/icon_a.png". Add throws if such an id matches one of the four
                // fixed keys.
                if (entry.Value.Contains("Gacha"))
                {
                    CurrencyData.ShopCurrencyPaths.Add(entry.Key, entry.Value.Replace("currencies/Gacha/", "shop/icon_"));
                }
            }
        }
        #endregion

        #region Private Event handlers 
        /// <summary>
        /// The relay handlers are protected virtual, so a subclass can change what a profile event
        /// turns into.
        /// </summary>
        protected virtual void ProfileCurrencyChangedHandler(object sender, CurrencyChangedEventArgs e)
        {
            CurrencyChanged?.Invoke(this, e);
        }

        protected virtual void ProfileEnergyChangedHandler(object sender, EnergyChangedEventArgs e)
        {
            EnergyChanged?.Invoke(this, e);
        }

        protected virtual void ProfileItemPurchasedInInboxHandler(object sender, System.EventArgs e)
        {
            ItemPurchasedInInbox?.Invoke(this, e);
        }

        /// <summary>
        /// CRM and inbox refreshes are not exposed as bridge events. They go straight to the root's
        /// global dispatcher.
        /// </summary>
        protected virtual void CrmRefreshedHandler(object sender, System.EventArgs e)
        {
            Root.GlobalEventDispatcher.DispatchOnCrmRefreshed();
        }

        protected virtual void InboxRefreshedHandler(object sender, System.EventArgs e)
        {
            Root.GlobalEventDispatcher.DispatchOnInboxRefreshed();
        }

        /// <summary>
        /// Builds the level-up VO from the event's old and new level, with fixed description text
        /// and two rewards. The first is an EnergyMaxUp of amount 1 under id "Energy"; the second
        /// is Hard currency with the event's HardCurrReward amount. ProfileUpdate is then raised
        /// with the level-up args.
        /// </summary>
        protected virtual void LevelUpHandler(object sender, PlayerLevelUpEventArgs e)
        {
            PlayerLevelUpData = new LevelUpVO();

            PlayerLevelUpData.PrevLevel   = e.OldLevel;
            PlayerLevelUpData.CurrentLevel = e.NewLevel;
            PlayerLevelUpData.Description  = "Arena unlocks at level 96";
            PlayerLevelUpData.Rewards = new List<RewardVO>();
            RewardVO reward = new RewardVO();
            reward.Id = "Energy";
            reward.Type = RewardType.EnergyMaxUp;
            reward.Amount = 1;
            PlayerLevelUpData.Rewards.Add(reward);
            reward = new RewardVO();
            reward.Id = "Hard";
            reward.Type = RewardType.Hard;
            reward.Amount = e.HardCurrReward;
            PlayerLevelUpData.Rewards.Add(reward);

            ProfileUpdate?.Invoke(this, e);
        }
        #endregion

        #region Callbacks
        private void ProfileUpdateHandler(object sender, System.EventArgs e)
        {
            ProfileUpdate?.Invoke(this, e);
        }

        /// <summary>
        /// Copies the fetched hero votes onto the profile. GetChampionRating reads them from
        /// Profile.HeroVotes.
        /// </summary>
        private void RefreshChampionRatingsCallback(PlayerProfileComponent.RefreshHeroesVoteResult obj)
        {
            if (Stage == null || obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                if (Profile != null)
                {
                    Profile.HeroVotes = obj.HeroVotes;
                }
            }
        }
        #endregion
        #endregion

        #region Public Methods

        #region Player Profile & Player Services
        public string GetPlayerName()
        {
            // The raw profile name is passed through the localization manager's font selection
            // before display.
            return LocalizationManager.ApplyIdealFont(Profile.PlayerName);
        }

        public int GetPlayerBattleRate()
        {
            return Profile.GetPlayerProfileBattleRating();
        }

        public int GetChampionBattleRate()
        {
            // Uses the representative hero, or else the first champion in the unsorted inventory.
            // If neither exists, null is passed to the rating lookup.
            HeroDef currentChampion = Profile.GetHeroRep() ??
                                      Root.GetBridge<InventoryBridge>().GetUnsortedInventoryDef(new ChampionFilter()).ElementAtOrDefault(0);

            return Stage.World.GetGlobalComponent<MetaComponent>().GetChampionBattleRating(currentChampion);
        }

        public void ChangePlayerName(string playerName, Action<PlayerProfileComponent.ChangePlayerNameResponse> callback)
        {
            // Forwards to the profile with its second argument fixed to false. The result arrives
            // through the callback.
            Profile.ChangePlayername(playerName, false, callback);
        }

        public int GetPlayerLevel()
        {
            return Profile.GetPlayerLevel();
        }

        // percentage of the level completion
        public float GetPlayerLevelPercent()
        {
            // Progress is XP above the current level's threshold divided by the span to the next
            // threshold. For example, thresholds 100 and 200 with XP 150 give (150-100)/(200-100)
            // = 0.5. The division is done in float, so equal thresholds yield infinity or NaN
            // rather than an exception.
            int prevLevel = Profile.GetPlayerExpToCurrentLevel();
            return (float)(Profile.XP - prevLevel) / (float)(Profile.GetPlayerExpToNextLevel() - prevLevel);
        }

        public string GetPlayerAvatar()
        {
            // Same champion fallback as GetChampionBattleRate.
            HeroDef currentChampion = Profile.GetHeroRep() ??
                                      Root.GetBridge<InventoryBridge>().GetUnsortedInventoryDef(new ChampionFilter()).ElementAtOrDefault(0);


            // With no champion at all, a fixed hero id is used. An id "abc" becomes
            // "heroPortraits/abc.png".
            string heroId = currentChampion?.HeroID ?? "bountyhunter_fire";
            return string.Format("heroPortraits/{0}.png" , heroId);
        }

        /// <summary>
        /// Returns the avatar champion vo
        /// </summary>
        public ChampionVO GetPlayerAvatarChampionVo()
        {
            // Without a profile or any owned hero, this falls back to a preview of a fixed hero
            // id. Otherwise the VO is built from the representative hero.
            if (Profile == null || Profile.Heroes.Count == 0)
            {
                return Root.GetBridge<InventoryBridge>().GetPreviewChampion("mercenary_fire");
            }
            else
            {
                return Root.GetBridge<InventoryBridge>().CreateChampionVO(null, Profile.GetHeroRep());
            }
        }

        public void LoadProfileForCredential(string credential)
        {
            // Does nothing when the profile manager component is missing. No completion callback
            // is passed.
            ProfileManagerComponentRef?.LoadPlayerProfileForCredential(credential, null);
        }
        #endregion

        #region Misc
        // checks if the app rating popup is needed
        // should only be showed once
        public bool CheckRatingAppPopUpNeeded()
        {
            // Android uses its own multi-level scan. Other platforms check one adventure mission
            // only.
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.AndroidMarket)
            {
                return AvailableToShowRatingAndroid();
            }
            // has the pop up been seen?
            bool isRatingPopUpSeen = LocalStorageManager.GetData<bool>(LocalStorageManager.KEY_RATING_APP_POPUP_EXPOSED);
            // has mission been completed success fully
            bool isLevelCompleted = Root.GetBridge<GameplayBridge>().IsMissionCompleted(LevelType.SP_ADVENTURE, "2", "7");

            // The exposed flag is written in the same call that returns true, so the popup is
            // reported at most once per stored flag.
            if (!isRatingPopUpSeen && isLevelCompleted)
            {
                // if the player completed the mission we will
                // cash out the status now no more requests after
                LocalStorageManager.SetData(LocalStorageManager.KEY_RATING_APP_POPUP_EXPOSED, true);
            }

            // Uses the values read before the flag was written, so this call still returns true.
            return (!isRatingPopUpSeen && isLevelCompleted);

        }

        /// <summary>
        /// Checks boss mission 11 of adventure levels, counting down from level 7. The lower bound
        /// is the stored "AndroidRatingAtBoardNumber", with a minimum of 1. The scan stops at the
        /// first completed level, and nothing is checked once the popup flag is set.
        /// </summary>
        public bool AvailableToShowRatingAndroid()
        {
            bool isLevelCompleted = false;
            bool isRatingPopUpSeen = LocalStorageManager.GetData<bool>(LocalStorageManager.KEY_RATING_APP_POPUP_EXPOSED);
            uint lastLevel = 7;
            uint firstLevel = 2;
            uint bossIndex = 11;

            uint levelToRate = lastLevel;
            uint lastUnlockedLevel = LocalStorageManager.GetData<uint>("AndroidRatingAtBoardNumber");
            // The decrement runs after the body even when the level was completed. For example,
            // stored 0 gives a bound of 1, so levels 7, 6, 5 … 2 are checked; if 5 is the first
            // completed, the loop exits with levelToRate at 4.
            for (uint i = (uint)Math.Max(lastUnlockedLevel, firstLevel - 1); levelToRate > i && !(isRatingPopUpSeen || isLevelCompleted); levelToRate -= 1)
            {
                isLevelCompleted = Root.GetBridge<GameplayBridge>().IsMissionCompleted(LevelType.SP_ADVENTURE, levelToRate.ToString(), bossIndex.ToString());
                // Completing the highest level sets the exposed flag, so every later call returns
                // false.
                if (isLevelCompleted && levelToRate == lastLevel)
                {
                    LocalStorageManager.SetData(LocalStorageManager.KEY_RATING_APP_POPUP_EXPOSED, true);
                }
            }

            if (!isRatingPopUpSeen && isLevelCompleted)
            {
                // The +1 undoes the loop's final decrement and stores the completed level, 5 in
                // the example. The next call then only rechecks levels above it.
                LocalStorageManager.SetData("AndroidRatingAtBoardNumber", levelToRate + 1);
            }

            return (!isRatingPopUpSeen && isLevelCompleted);
        }

        public bool CheckFirstLogin()
        {
            // Compares calendar dates only, so time of day is ignored. A last login at 23:59 and a
            // server time of 00:01 the next day count as one day, which returns true.
            return ((Profile.GetServerTime().Date - Profile.LastLoginForCalendar.Date).TotalDays > 0);

        }
        
        public bool CheckPushNotificationRequest()
        {
            // Reads from the application's world rather than Stage. It returns false when the
            // notification component is absent.
            var pushNotificationManager = GameApplication.Instance.World.GetGlobalComponent<GameNativeNotificationComponent>();
            if (pushNotificationManager == null)
            {
                return false;
            }
            else
            {
                return pushNotificationManager.ShouldAskForPushNotifications();
            }            
        }

        public void SendPushNotificationRequestAnswer(bool accepted)
        {
            // Unlike CheckPushNotificationRequest, this does not check whether the component
            // exists.
            GameApplication.Instance.World.GetGlobalComponent<GameNativeNotificationComponent>().AskForPushNotifications(accepted);
        }

        #endregion

        #region PvP
        public void GetPlayerProfileRequest(string fedId, Action<MatcherComponent.MatcherPlayerProfileItem> callback)
        {
            // A cache hit calls back synchronously, without a throbber or a server call.
            if (PlayerProfileDict.ContainsKey(fedId))
            {
                callback?.Invoke(PlayerProfileDict[fedId]);
            }
            else
            {
                // Every branch of the response handler ends this transaction under the same name,
                // so the throbber is released on success and on failure alike.
                Root.GetControl<Throbber>().TransactionBegin("GetPlayerProfileRequest");
                // Protects from long transaction server waits: bypass callback and respect the timeoutDelay
                Action<GetPlayerProfileResponse> safeCallback = response =>
                {
                    // The caller's callback runs only for an OK response with a profile. Timeouts
                    // and other statuses show an alert and never call back.
                    if (response != null && response.PlayerProfile != null)
                    {
                        switch (response.Status)
                        {
                            case UserInterfaceRequestResponse.RequestStatus.OK:
                                // Keyed by the FedId in the response, not the requested one. The
                                // check covers another request for the same player having filled
                                // the cache while this one was pending.
                                if (!PlayerProfileDict.ContainsKey(response.PlayerProfile.FedId))
                                {
                                    PlayerProfileDict.Add(response.PlayerProfile.FedId, response.PlayerProfile);
                                    callback?.Invoke(response.PlayerProfile);
                                }
                                else
                                {
                                    callback?.Invoke(response.PlayerProfile);
                                }
                                break;
                            case UserInterfaceRequestResponse.RequestStatus.Timeout:
                                Root.TimeoutAlert();
                                break;
                            default:
                                Root.UnknownAlert();
                                break;
                        }
                    }
                    else
                    {
                        Root.UnknownAlert();
                    }
                    // The same name as TransactionBegin must be used, or the throbber transaction
                    // stays open.
                    Root.GetControl<Throbber>().TransactionEnd("GetPlayerProfileRequest");
                };
                // send the request
                Profile.GetPlayerProfile(fedId, safeCallback);
            }
        }

        public void ShowPlayerProfile(string fedId)
        {
            // The popup is pushed only if the profile is served from the cache or fetched
            // successfully.
            Action<MatcherComponent.MatcherPlayerProfileItem> safeCallback = response =>
            {
                Root.MenuStack.Push(typeof(PlayerProfilePopUp), response);
            };

            GetPlayerProfileRequest(fedId, safeCallback);
        }
        #endregion

        #region Currencies & Energies & Boost Methods

        /// <summary>
        /// Returns the total amount of a particular currency or energy, by its ID
        /// </summary>
        public int GetCurrencyAmount(string currencyId)
        {
            // Ids are tried as currency first, then as energy, then as champion shards; the first
            // match wins. An unknown id or a missing profile returns 0.
            if (Profile == null)
                return 0;

            if (CurrencyIDs.Contains(currencyId))
            {
                return Profile.GetCurrencyAmount(currencyId);
            }
            if (EnergyIDs.Contains(currencyId))
            {
                return Profile.GetEnergyAmount(currencyId);
            }
            if (ChampionIDs.Contains(currencyId))
            {
                return Profile.GetShardAmount(currencyId);
            }

            return 0;
        }

        /// <summary>
        /// Returns the max amount of a particular energy, by its ID
        /// </summary>
        public int GetEnergyMaxAmount(string energyId)
        {
            if (Profile == null)
                return 0;

            // Returns 0 without a profile; otherwise the profile resolves the id.
            return Profile.GetMaxEnergyById(energyId);
        }


        /// <summary>
        ///  Returns the time left until energy refilled, by its ID
        /// </summary>
        public Time GetEnergyRefillTime(string energyId)
        {
            if (Profile == null)
            {
                return Time.Zero;
            }

            // The TimeSpan's milliseconds are narrowed to float before building the Time value.
            return Time.FromMilliseconds(Convert.ToSingle(Profile.GetEnergyTimer(energyId).TotalMilliseconds));
        }

        /// <summary>
        /// Returns the Weekly Limit of a particlar Currency by its ID
        /// </summary>
        public int GetWeeklyCurrencyLimit(string currencyId)
        {
            // Reads the meta component through Stage directly, so Stage must be set.
            return Stage.World.GetGlobalComponent<MetaComponent>().GetCurrency(currencyId).WeeklyLimit;
        }

        /// <summary>
        /// Returns True if the Test for more than the needed amount of a particular currency/energy type
        /// </summary>
        public bool HasEnoughCurrency(string currencyId, int quantity)
        {
            // The profile decides whether the id is a currency or an energy type. There is no null
            // check on Profile.
            return Profile.HasEnoughCurrency(currencyId, quantity);
        }

        /// <summary>
        /// Returns the total addaptive bonus amount of a particular boost, by its ID
        /// </summary>
        public int GetBoostAmount(string currencyType)
        {
            // A direct pass-through; the boost is resolved by the profile from the id.
            return Profile.GetBoost(currencyType);
        }

        /// <summary>
        /// Returns if there is a boost active or not
        /// </summary>
        public bool IsThereABoostActive()
        {
            //                  boosts added by admin                     boosts added by event
            return Profile.PlayerBoosts.Where(x => x.GetType() == typeof(PlayerStatBoostModifier)).Count() > 0 || Profile.GetAllActiveTLEBoostEvent().Count() > 0;
        }

        /// <summary>
        /// Return the all List of boost active
        /// </summary>
        /// <returns></returns>
        public List<PlayerBoost> GetAllBoost()
        {
            // Merges admin boosts with boosts from active time-limited events into one list for
            // display.
            List<PlayerBoost> allBoost = new List<PlayerBoost>();
            List<TimeLimitedBoostEvent> tlePlayerBoosts = Profile.GetAllActiveTLEBoostEvent();

            for (int i = 0; i < Profile.PlayerBoosts.Count; i++)
            {
                // Exact type comparison, so subclasses of PlayerStatBoostModifier are left out.
                if (Profile.PlayerBoosts[i].GetType() == typeof(PlayerStatBoostModifier))
                {
                    allBoost.Add(Profile.PlayerBoosts[i]);
                }
            }

            for (int i = 0; i < tlePlayerBoosts.Count; i++)
            {
                foreach (var boost in tlePlayerBoosts[i].Boosts)
                {
                    // Each event boost key is parsed as a PlayerStats.Type name, and a name that
                    // doesn't match throws. Its duration is the event's end date minus the current
                    // server time.
                    PlayerStatBoostModifier boostTemp = new PlayerStatBoostModifier((PlayerStats.Type)Enum.Parse(typeof(PlayerStats.Type), boost.Key), tlePlayerBoosts[i].EndDate - Profile.GetServerTime(), boost.Value);
                    bool isExist = false;
                    foreach (var statBoost in allBoost)
                    {
                        // Every entry added to allBoost is a PlayerStatBoostModifier, so this cast
                        // does not produce null here.
                        PlayerStatBoostModifier tmpBoost = statBoost as PlayerStatBoostModifier;
                        // Duplicates are matched on stat type and percent. An event boost of 10%
                        // on a stat that already has a 10% boost is skipped, while 20% on that
                        // stat would be added.
                        if (boostTemp.Type == tmpBoost.Type && boostTemp.Percent == tmpBoost.Percent)
                        {
                            isExist = true;
                            break;
                        }
                    }

                    if (!isExist)
                    {
                        allBoost.Add(boostTemp);
                    }
                }
            }

            return allBoost;
        }
        #endregion

        #region Rewards related
        public void ShowRewardDetails(RewardVO reward)
        {
            // Null input, or no root to push menus onto, shows nothing.
            if (reward == null || Root == null)
                return;

            switch (reward.Type)
            {
                case RewardType.Champion:
                    // A champion reward without a VO opens nothing. Non-champion VOs, checked by
                    // GetIsTypeChampion, open the boss preview.
                    if (reward.ChampionVO != null)
                    {
                        if (reward.ChampionVO.GetIsTypeChampion())
                        {
                            Root.MenuStack.Push(typeof(ChampionPreview),
                                                new ChampionPreviewParams(reward.ChampionVO));
                        }
                        else
                        {
                            Root.MenuStack.Push(typeof(BossPreview),
                                                new BossPreviewParams(reward.ChampionVO));
                        }
                    }
                    break;
                case RewardType.Gear:
                    Root.MenuStack.Push(typeof(ShopGearDetailPopUp), reward.GearVO);
                    break;
                // These types deliberately open no detail view.
                case RewardType.None:
                case RewardType.ChampionShards:
                    break;
                case RewardType.Energy:
                case RewardType.EnergyMaxUp:
                case RewardType.Hard:
                case RewardType.Soft:
                case RewardType.GuildCurrency:
                case RewardType.WorldBossCurrency:
                case RewardType.ItemShort:
                // The listed currency-like types and any unlisted type share the currency preview.
                default:
                    Root.MenuStack.Push(typeof(CurrencyPreview),
                                        new CurrencyPreviewParams(reward));
                    break;
            }
        }
        #endregion

        #region Loadout Methods

        public string GetLoadoutName(LevelType? levelType = null, string scenarioId = UNASSIGNED_ID, string additionalInfos = null)
        {
            // A null level type falls back to the current gameplay level type.
            if (levelType == null)
            {
                levelType = GameplayBridge.LevelType;
            }
            if (scenarioId == UNASSIGNED_ID)
            {
                // An unassigned scenario takes the gameplay scenario, or "1" if that is also
                // unassigned.
                scenarioId = GameplayBridge.ScenarioID != UNASSIGNED_ID ? GameplayBridge.ScenarioID : "1";
            }

            return Profile.MakeLoadoutName(levelType.Value, scenarioId, additionalInfos);
        }

        public PlayerProfileComponent.Loadout GetTeamLoadout()
        {
            return GetTeamLoadout(GetLoadoutName());
        }

        public PlayerProfileComponent.Loadout GetTeamLoadout(string loadoutID)
        {
            // The tutorial override wins over any saved loadout.
            if (TutorialLoadout != null)
                return new PlayerProfileComponent.Loadout { TeamIds = TutorialLoadout };

            // An unknown id yields a new empty Loadout rather than null.
            if (Profile.LoadoutInfos.ContainsKey(loadoutID))
                return Profile.GetLoadout(loadoutID);

            return new PlayerProfileComponent.Loadout();
        }

        public List<ChampionVO> GetTeamLoadoutVO(bool withFriendRep = false, int? capacity = null)
        {
            // The loadout id here is the active game mode's string form, not a name built by
            // GetLoadoutName.
            return GetTeamLoadoutVO(Root.ActiveGameMode.ToString(), withFriendRep, capacity);
        }

        public List<ChampionVO> GetTeamLoadoutVO(string loadoutID, bool withFriendRep = false, int? capacity = null)
        {
            List<ChampionVO> champs = new List<ChampionVO>();

            var loadout = GetTeamLoadout(loadoutID);
            if (loadout != null)
            {
                foreach (int uniqueId in loadout.TeamIds)
                {
                    // -1 is an empty slot
                    if (uniqueId != -1)
                    {
                        // -2 is the friend's champion slot
                        if (uniqueId == -2)
                        {
                            // With friend rep, the friend's champion is found through the social
                            // bridge by the loadout's FriendFedId. Without it, a null keeps the
                            // friend slot's position. Empty slots are dropped entirely, so the
                            // positions of later champions shift down.
                            if (withFriendRep)
                            {
                                var vo = Root.GetBridge<SocialBridge>().GetItem(0, loadout.FriendFedId) as FriendVO;
                                champs.Add(vo.RepChampion);
                            }
                            else
                            {
                                champs.Add(null);
                            }
                        }
                        else
                        {
                            champs.Add(Root.GetBridge<InventoryBridge>().GetChampionFromUniqueID(uniqueId));
                        }
                    }
                }

                // Removes entries one at a time until the list fits capacity; a null capacity
                // keeps everything.
                while (capacity != null && champs.Count > capacity)
                {
                    ListExtensions.Pop(champs);
                }
            }

            return champs;
        }

        public void TutorialSaveLoadout(string gameMode, List<int> loadout)
        {
            // The same team is kept for every game mode and loadout id until TutorialLoadout is
            // set back to null.
            TutorialLoadout = loadout;
        }
        #endregion

        #region ChampionRating Methods

        /// <summary>
        /// returns the Champions vote results as a Dictionary
        /// The key is a HeroVote enum and the float is the % percentage of the rating for that vote
        /// </summary>
        public Dictionary<HeroVote, float> GetChampionRating(string heroID)
        {
            Dictionary<HeroVote, float> dict = new Dictionary<HeroVote, float>();

            // Votes are stored under the unawakened hero id, so awakened forms share one rating.
            string unawakenedHeroID = Stage.World.GetGameDatabase().GetUnawakenedHeroId(heroID);

            HeroVotes info;
            if (Profile.HeroVotes.TryGetValue(unawakenedHeroID, out info))
            {
                // Returns an empty dictionary when the hero has no entry or zero votes. Otherwise
                // there is one percentage per vote value except None.
                if (info != null && info.NbVote != 0)
                {
                    foreach (HeroVote vote in Enum.GetValues(typeof(HeroVote)))
                    {
                        if (vote != HeroVote.None)
                        {
                            dict.Add(vote, info.GetVotePourcentage(vote));
                        }
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// get current user vote for this champion
        /// </summary>
        public HeroVote GetUserRating(string championID)
        {
            HeroCollectionInfo collectionInfo;
            // Uses the same unawakened-id mapping as GetChampionRating. A hero not in the
            // collection gives None.
            if (Profile.HeroCollection.TryGetValue(Stage.World.GetGameDatabase().GetUnawakenedHeroId(championID), out collectionInfo))
            {
                return collectionInfo.HeroVote;
            }

            return HeroVote.None;
        }

        public bool CanVoteToday(string championID)
        {
            return Profile.CanVoteToday(championID);
        }
        public void RateChampion(string championID, HeroVote heroVote, Action<PlayerProfileComponent.VoteResult> callback)
        {
            Profile.PostHeroVote(championID, heroVote, callback);
        }

        public static int GetRatingIndex(HeroVote type)
        {
            // GetRatingType is the inverse: 0, 1 and 2 map to Good, Neutral and Bad. None and
            // unknown values map to -1, and other indexes map to None.
            switch (type)
            {
                case HeroVote.Good: return 0;
                case HeroVote.Neutral: return 1;
                case HeroVote.Bad: return 2;
                default: return -1;
            }
        }

        public static HeroVote GetRatingType(int index)
        {
            switch (index)
            {
                case 0: return HeroVote.Good;
                case 1: return HeroVote.Neutral;
                case 2: return HeroVote.Bad;
                default: return HeroVote.None;
            }
        }
        #endregion

        #region Daily Rewards Methods

        /// <summary>
        /// Generates calendars UI VO from active TLEs 
        /// </summary>
        /// <param name="semIDs"></param>
        public void RegisterCalendars(List<string> semIDs)
        {
            // Empties the list in place, so code already holding the Calendars reference sees the
            // new contents.
            while (Calendars?.Count > 0)
            {
                ListExtensions.Pop(Calendars);
            }

            foreach (string semID in semIDs)
            {
                // Takes the first active calendar event whose Id equals the semID. With no match,
                // null is passed to CalendarVO.
                Calendars.Add(new CalendarVO(Profile.GetActiveTLE<TimeLimitedCalendarEvent>().FirstOrDefault(x => x.Id == semID)));
            }
        }

        /// <summary>
        /// Retrieves the amount calendars saved in framework
        /// </summary>
        /// <param name="ignoreStatus">if true, it will add all loginrewards calendars even if they aren't actives</param>
        /// <returns></returns>
        public int GetCalendarCount(bool ignoreStatus = false)
        {
            // The debug flag makes every definition count, whether or not it is registered.
            if (ForceDailyLogin)
                ignoreStatus = true;

            // Counts definitions whose key equals the CalendarID of some registered calendar, or
            // all of them when ignoreStatus is set.
            return DailyRewardComponentRef.CalendarDefinitions.Count(x => ignoreStatus || Calendars.Select(y => y.CalendarID).Contains(x.Key));
        }

        /// <summary>
        /// Retrieve calendar information based on calendar id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DailyLoginRewardComponent.Calendar GetCalendar(string id)
        {
            DailyLoginRewardComponent.Calendar calendar = null;
            // TryGetValue leaves null for an unknown id, so callers null-check the result.
            DailyRewardComponentRef.CalendarDefinitions.TryGetValue(id, out calendar);
            return calendar;
        }
        /// <summary>
        /// Retrieve calendar information based on calendar index
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DailyLoginRewardComponent.Calendar GetCalendar(int index, bool ignoreStatus = false)
        {
            if (ForceDailyLogin)
                ignoreStatus = true;

            DailyLoginRewardComponent.Calendar calendar = null;
            
            // Returns null when the component or its definitions are missing.
            if(DailyRewardComponentRef?.CalendarDefinitions?.Count >= index)
            {
                // Filters, sorts by Priority from highest to lowest, then picks by position. With
                // priorities 5, 9 and 1, index 0 gives the priority-9 calendar. Past the end,
                // ElementAtOrDefault gives null.
                calendar = DailyRewardComponentRef.CalendarDefinitions
                    .Where(x => ignoreStatus || Calendars.Select(y => y.CalendarID).Contains(x.Key))
                    .OrderByDescending(entry => entry.Value.Priority)
                    .Select(entry => entry.Value)
                    .ElementAtOrDefault(index);
            }

            return calendar;
        }

        /// <summary>
        /// Retrieves Id based on the index passed
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetCalendarId(int index)
        {
            // Passes ignoreStatus, so unregistered calendars also count toward the index.
            return GetCalendar(index, true)?.CalendarID;
        }

        /// <summary>
        /// Retrieves nameId based on the calendar ID passed
        /// </summary>
        /// <param name="calendarId"></param>
        /// <returns></returns>
        public string GetCalendarSemId(string calendarId)
        {
            // Returns null when no registered calendar has this id.
            return Calendars.FirstOrDefault(x => x.CalendarID == calendarId)?.SemID;
        }


        /// <summary>
        /// Attempts to run FetchLoginRewards on the backend, if successful, it should globally updates all DailyLogin saves in ProfilePersitence and Fetch new rewards.
        /// Will try to send collect callbacks on all rewardable calendars.
        /// </summary>
        public void ClaimDailyRewards(System.Action<PlayerProfileComponent.CalendarResult> callback)
        {
            // The task is not awaited; results reach the caller only through the callback. The
            // world's cancellation token stops it with the world.
            MoreAsync.FireAndForgetTask(Profile.GetAllNextDailyLoginRewardTask(Stage.World.CancellationToken, callback));
        }


        /// <summary>
        /// Returns amount of rewards for the calendar period
        /// </summary>
        /// <param name="calendarId"></param>
        /// <returns></returns>
        public int GetDailyRewardCount(string calendarId)
        {
            int count = 0;
            DailyLoginRewardComponent.Calendar calendar = GetCalendar(calendarId);
            if (calendar != null)
            {
                count = calendar.RewardInfoList.Count;
            }

            return count;
        }

        public int GetDailyRewardCurrentIndex(string calendarSemId)
        {
            int result = 0;
            if (!string.IsNullOrEmpty(calendarSemId) && Profile.DailyLogin.ContainsKey(calendarSemId))
            {
                // The stored index minus one; a stored 3 gives 2. A missing entry returns 0, the
                // same as a stored 1.
                result = Profile.DailyLogin[calendarSemId].CurrentRewardIdx - 1;
            }

            return result;
        }

        /// <summary>
        /// Retrieves reward by the index of the specified calendar
        /// </summary>
        public RewardVO GetDailyRewardByIndex(string calendarId, int index)
        {
            DailyLoginRewardComponent.Calendar calendar = GetCalendar(calendarId);
            if (calendar != null)
            {
                // Takes the reward list at that index and its first entry; null-conditional access
                // yields null past the end.
                List<LevelRewardData> rewardList = calendar.RewardInfoList.ElementAtOrDefault(index)?.RewardList;
                LevelRewardData fullReward = rewardList?.ElementAtOrDefault(0);
                // several entries of the same reward are shown as one reward with their count
                if (rewardList?.Count > 1)
                {
                    // Sets Amount to the number of entries sharing the first entry's Id. For
                    // example, two of three entries with that Id give 2. The change is made on the
                    // object held in the calendar definition.
                    fullReward.Amount = rewardList.Count(x => x.Id == fullReward.Id);
                }

                // A RewardVO is built even when fullReward is null.
                return new RewardVO(fullReward, Root.GetBridge<InventoryBridge>(), false);
            }
            return null;
        }

        public Dictionary<string, PlayerProfileComponent.DailyLoginInfos> GetCalendarInfos()
        {
            return Profile.GetCurrentDailyLogins();
        }

        /// <summary>
        /// Retrieves the extra reward of the specified calendar
        /// </summary>
        public RewardVO GetDailyRewardExtraReward(string calendarId)
        {
            DailyLoginRewardComponent.Calendar calendar = GetCalendar(calendarId);
            if (calendar != null)
            {
                // The extra reward is the first entry of the first end-reward group.
                LevelRewardData fullReward = calendar.EndRewardInfoList?.ElementAtOrDefault(0)?.RewardList?.ElementAtOrDefault(0);

                return new RewardVO(fullReward, Root.GetBridge<InventoryBridge>(), false);
            }

            return null;
        }

        /// <summary>
        /// Retrieves the final reward of the specified calendar
        /// </summary>
        public RewardVO GetDailyRewardFinalReward(string calendarId)
        {
            DailyLoginRewardComponent.Calendar calendar = GetCalendar(calendarId);
            if (calendar != null)
            {
                // The final reward is the first entry of the last daily reward group.
                LevelRewardData fullReward = calendar.RewardInfoList.LastOrDefault()?.RewardList?.ElementAtOrDefault(0);

                return new RewardVO(fullReward, Root.GetBridge<InventoryBridge>(), false);
            }

            return null;
        }
        #endregion

        #region Debug methods
        public void DebugAddCurrency(string currency, int amount, System.Action<UserInterfaceRequestResponse> callback = null)
        {
            // Same resolution order as GetCurrencyAmount. An id matching none of the three lists
            // does nothing and never calls the callback.
            if (CurrencyIDs.Contains(currency))
            {
                Profile.DebugAddCurrency(currency, amount, callback);
                return;
            }
            if (EnergyIDs.Contains(currency))
            {
                Profile.DebugAddEnergy(currency, amount, callback);
                return;
            }
            if (ChampionIDs.Contains(currency))
            {
                Profile.DebugAddShard(currency, amount, callback);
                return;
            }
        }

        public void DebugModifyElo(string action, int amount)
        {
            // Only "add" and "set" are handled; any other action string changes nothing. The score
            // is changed on the profile's MobaSection directly.
            if (action == "add")
            {
                Profile.MobaSection.EloScore += amount;
            }
            else if (action == "set")
            {
                Profile.MobaSection.EloScore = amount;
            }
        }

        public void DebugResetAllCurrencies()
        {
            Profile.DebugResetAllCurrencies(null);
        }

        public void DebugAddPlayerLevel(int level, System.Action<UserInterfaceRequestResponse> callback = null)
        {
            // Takes a target level and sends the difference. Current level 5 with a target of 8
            // sends 3.
            Profile.DebugAddPlayerLevel(level - Profile.GetPlayerLevel(), callback);
        }

        public void DebugResetChestTimer(int quantity = 10)
        {
            // Asks the profile to reset social chests, with no callback.
            Profile.ResetSocialChestsDebug(null);
        }
        #endregion
        #endregion
    }
}

/*
 * Connects live-ops content to the menus: it turns redirection strings from pop-ups into in-app
 * purchases or menu navigation, keeps a per-pointcut cache of incentivized ad states, and builds
 * journal event data for the views. Pop-up events arrive through handlers that the constructor
 * subscribes and Destroy removes. Redirect rebuilds the menu stack from the root for most screen
 * names. Ad queries first mark pointcuts NotLoaded and then record results through UpdateAdState,
 * which raises AdsStateUpdated for each change. Ad requests keep one pending pointcut and callback
 * at a time, so a new request replaces the earlier one before it answers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using UserInterface.Bridges.LiveOps.VO;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus;
using UserInterface.Utilities;
using static Game.GameCrmComponent;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.Arena;
using UserInterface.Menus.BossDungeon;
using UserInterface.Menus.Challenge;
using UserInterface.Menus.Chat;
using UserInterface.Menus.Gacha;
using UserInterface.Menus.Inbox;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.PowerUp;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.Shop;
using UserInterface.Menus.Tower;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Config;
using UserInterface.Bridges.Inbox.VO;
using UserInterface.Bridges.MOBA;
using UserInterface.Components;

namespace UserInterface.Bridges.LiveOps
{
	/// <summary>
	/// Bridge owned by the RootManager; it reaches menus through Root.MenuStack and alerts and
	/// throbbers through Root.GetControl.
	/// </summary>
	public class LiveOpsBridge : Bridge
	{
		/// <summary>
		/// Signature of AdsStateUpdated, which receives the pointcut and its new state each time
		/// UpdateAdState runs.
		/// </summary>
		public delegate void AdStateEventDelegate(object sender, AdsStateEventArgs param);

		/// <summary>
		/// Redirection value that means "close with no action"; the redirection handler ignores it,
		/// as it ignores null or empty values.
		/// </summary>
		public const string EXIT_LABEL = "exit:";
		public event AdStateEventDelegate AdsStateUpdated;
		/// <summary>
		/// Pointcut of the latest RequestAd call, read again when the ad answers; a second
		/// RequestAd before that answer overwrites it.
		/// </summary>
		public string PendingAdRequestPointcut { get; private set; }
		/// <summary>
		/// Caller callback of the latest RequestAd, run after this bridge has shown its alerts and
		/// re-queried the ad state.
		/// </summary>
		public Action<GameAdsComponent.AdsRequestResponse> PendingAdRequestCallback { get; private set; }
		public List<string> AdsStatePointcuts { get; private set; }
		public Action<Dictionary<string, GameAdsComponent.AdState>> AdsStateCallback { get; private set; }
		public CancellationToken AdsStateToken { get; private set; }
		/// <summary>
		/// Cache of the last known state per pointcut, shared by every query; GetAdsState passes
		/// this whole dictionary to its callback, not only the pointcuts it was asked about.
		/// </summary>
		public Dictionary<string, GameAdsComponent.AdState> AdStates { get; private set; } = new Dictionary<string, GameAdsComponent.AdState>();

		/// <summary>
		/// Looked up from the world on each access, so the constructor and Destroy each fetch the
		/// component again.
		/// </summary>
		public Ixtarex.Engine.PopUpsComponent PopUpsComponent => Stage.World.GetGlobalComponent<Ixtarex.Engine.PopUpsComponent>();
		/// <summary>
		/// Null when the CRM manager is null, because of the null-conditional call after the cast.
		/// </summary>
		public GameCrmComponent CrmComponent => ((ManagerBase)GameApplication.Instance.World.CRM)?.GetUserComponent<GameCrmComponent>();
		/// <summary>
		/// Subscribes to the pop-up events only when the component exists; Destroy removes the same
		/// three handlers so the bridge does not stay subscribed after teardown.
		/// </summary>
		public LiveOpsBridge(RootManager root) : base(root)
		{
			if(PopUpsComponent != null)
			{
				PopUpsComponent.PopupRedirection += WelcomeScreenRedirectionHandler;
				PopUpsComponent.PopupShown += LiveOpsPopUpShownHandler;
				PopUpsComponent.PopupClosed += LiveOpsPopUpClosedHandler;
			}
		}

		public override void Destroy()
		{
			if(PopUpsComponent != null)
			{
				PopUpsComponent.PopupRedirection -= WelcomeScreenRedirectionHandler;
				PopUpsComponent.PopupShown -= LiveOpsPopUpShownHandler;
				PopUpsComponent.PopupClosed -= LiveOpsPopUpClosedHandler;
			}

			base.Destroy();
		}

		/// <summary>
		/// Routes a redirection value from a pop-up: values containing "iap:" in any letter case
		/// become purchases, and all others go to Redirect, e.g. "goto:menu_shop" opens the shop.
		/// </summary>
		private void WelcomeScreenRedirectionHandler(object sender, string e)
		{
			if(string.IsNullOrEmpty(e) || e == LiveOpsBridge.EXIT_LABEL)
			{
				return;
			}
			if (e.ToLower().Contains("iap:"))
			{
				PurchaseItem(e);
			}
			else
			{
				Redirect(e);
			}
		}

		/// <summary>
		/// Pop-up shown and closed use the same transaction key, so the throbber stays up while a
		/// live-ops pop-up is open.
		/// </summary>
		private void LiveOpsPopUpShownHandler(object sender, bool e)
		{
			Root.GetControl<Throbber>().TransactionBegin("LiveOpsPopUp");
		}
		private void LiveOpsPopUpClosedHandler(object sender, bool e)
		{
			Root.GetControl<Throbber>().TransactionEnd("LiveOpsPopUp");
		}

		/// <summary>
		/// Unknown screen names show an alert only when the debug tweaker is on; otherwise the
		/// redirection is silently ignored.
		/// </summary>
		void InvalidRedirection(string redirectionId)
		{
			if (DebugTweakers.DisplayInvalidWSRedirection)
			{
				Root.GetControl<GenericAlert>().Alert($"'{redirectionId}'","Invalid redirection");
			}
		}
		/// <summary>
		/// The item id is the text after the last colon, e.g. "iap:gem_pack" gives "gem_pack".
		/// </summary>
		void PurchaseItem(string redirectionId)
		{
			var id = redirectionId.Split(':').Last();
			Profile.BuyItem(id, OnItemPurchased, true);
			Root.GetControl<Throbber>().TransactionBegin("IAPDirectPurchase");
		}
		/// <summary>
		/// Maps the purchase response to an alert: Timeout shows the timeout alert, OK shows the
		/// success message, and other statuses are handled by their BuyResult.
		/// </summary>
		void OnItemPurchased(BuyItemUserInterfaceRequestResponse obj)
		{
			if (obj.Status == BuyItemUserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert(true);
			}
			else
			{

				if (obj.Status == BuyItemUserInterfaceRequestResponse.RequestStatus.OK)
				{
					Root.GetControl<GenericAlert>().Alert("menu.shop_item_purchased", "menu.shop_transaction_success");
				}
				else if (obj.Status == BuyItemUserInterfaceRequestResponse.RequestStatus.Timeout)
				{
					Root.GetControl<GenericAlert>().Alert("menu.error_transaction_timeout_body", "menu.error_transaction_offline_title");
				}
				else
				{
					switch (obj.Result)
					{
						case ShopItem.BuyResult.Success:
						case ShopItem.BuyResult.Purchased:
							break;
						case ShopItem.BuyResult.Canceled:
							Root.GetControl<GenericAlert>().Alert("menu.error_transaction_canceled_body", "menu.error_transaction_failed_limit_title");
							break;
						case ShopItem.BuyResult.Failure:
							Root.GetControl<GenericAlert>().Alert("menu.error_transaction_offline_body", "menu.error_transaction_offline_title");
							break;
						case ShopItem.BuyResult.ItemCannotBeBought:
							Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_failed_limit_title");
							break;
						case ShopItem.BuyResult.EnergyStackFull:
							Root.GetControl<GenericAlert>().Alert("menu.error_shop_energy_full_body", "menu.error_shop_energy_full_title");
							break;
						case ShopItem.BuyResult.UnknownCanceled:
							Root.GetControl<GenericAlert>().Alert("UnknownCanceled", "menu.error_transaction_failed_limit_title");
							break;
						case ShopItem.BuyResult.UnknownPendingPurchase:
							Root.GetControl<GenericAlert>().Alert("UnknownPendingPurchase", "menu.error_transaction_failed_limit_title");
							break;
						case ShopItem.BuyResult.UnknownItemAlreadyOwned:
							// purchase go through
							return;
						case ShopItem.BuyResult.UnknownOk:
							Root.GetControl<GenericAlert>().Alert("UnknownOk", "menu.error_transaction_failed_limit_title");
							break;
						case ShopItem.BuyResult.UpgradableItemPartiallyUpgraded:
							// purchase go through
							return;
						case ShopItem.BuyResult.UnknownCannotClaim:
							// purchase go through
							return;
						default:
							Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_failed_limit_title");
							break;
					}
				}
			}

			// Closes the throbber transaction opened in PurchaseItem under the same
			// "IAPDirectPurchase" key.
			Root.GetControl<Throbber>().TransactionEnd("IAPDirectPurchase");
		}
		/// <summary>
		/// Strips every "goto:" and splits on colons; the first part is the screen name and any
		/// further parts are arguments, e.g. "goto:menu_playerguide:2:1" gives ["menu_playerguide",
		/// "2", "1"].
		/// </summary>
		public void Redirect(string redirectionId)
		{
			var parameters = redirectionId.Replace("goto:", "").Split(':');
			var screenName = parameters.First();

			switch (screenName)
			{
				case "menu_achievements":
					// Most cases first pop everything above the root menu so the target screens
					// are pushed onto a known stack.
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(Achievements));
					break;

				case "menu_adventure":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(SoloModes));
					Root.MenuStack.Push(typeof(Adventure));
					break;

				case "menu_arena":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(MobaModeSelection));
					// The Arena screen is pushed only when the arena (PVP) is unlocked and
					// is available; otherwise the player stops at mode selection.
					if (Root.GetBridge<GameplayBridge>().IsModeUnlocked(LevelType.PVP) && Root.GetBridge<AsyncPVPBridge>().IsArenaAvailable)
					{
						Root.MenuStack.Push(typeof(Arena));
					}
					break;

				case "menu_champions":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(ChampionInventory), null);
					break;

				case "menu_champions_awaken":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					// The champion inventory cases differ only in the tab passed in
					// ChampionInventoryParams; the plain case passes null.
					Root.MenuStack.Push(typeof(ChampionInventory), new ChampionInventoryParams(InventoryTab.Awaken));
					break;

				case "menu_champions_gear":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(ChampionInventory), new ChampionInventoryParams(InventoryTab.Gear));
					break;

				case "menu_champions_rating":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(ChampionInventory), new ChampionInventoryParams(InventoryTab.Rating));
					break;

				case "menu_champions_skills":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(ChampionInventory), new ChampionInventoryParams(InventoryTab.Skills));
					break;

				case "menu_dailies":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(DailyQuests));
					break;

				case "menu_dungeon":
				// Both dungeon names lead to the same screen; while the mode is locked the stack
				// is left as it is and only an unlock hint is shown.
				case "menu_dungeon_champion":
					if (Root.GetBridge<GameplayBridge>().IsModeUnlocked(LevelType.Dungeon))
					{
						Root.MenuStack.PopAllAbove(Root.RootClass);
						Root.MenuStack.Push(typeof(SoloModes));
						Root.MenuStack.Push(typeof(BossDungeon));
					}
					else
					{
						// The string id is built from the enum name, so renaming
						// LevelType.Dungeon changes which localized text is looked up.
						Root.GetControl<GenericAlert>().Alert("menu.unlock_condition_" + LevelType.Dungeon.ToString() + "_long", "menu.bossraids_title");
					}
					break;

				case "menu_gacha":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(Menus.Gacha.Gacha));
					break;
				case "menu_gacha_exotic":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(Menus.Gacha.Gacha));
					break;
				case "menu_gacha_shards":
					{
						Root.MenuStack.PopAllAbove(Root.RootClass);

						var menuParams = new Dictionary<string, object>();

						// Gacha reads the tab from the "tabIndex" entry; here it is the string
						// "Shards", while Arena gets an integer index.
						menuParams["tabIndex"] = "Shards";

						Root.MenuStack.Push(typeof(Menus.Gacha.Gacha), menuParams);
					}
					break;


				case "menu_inbox":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(Menus.Inbox.Inbox));
					break;

				case "menu_missions":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(Menus.Challenge.Challenge));
					break;

				case "menu_mobaLobby":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(MobaModeSelection));
					if (Root.GetBridge<GameplayBridge>().IsModeUnlocked(LevelType.MOBA) && Root.GetBridge<GameplayBridge>().IsModeAvailable(LevelType.MOBA))
					{
						Root.MenuStack.Push(typeof(MobaLobby));
					}
					break;

				case "menu_mobaModeSelection":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(MobaModeSelection));
					break;

				case "menu_news":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(JournalToday));
					break;

				case "menu_news_currencyEvent":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(JournalToday));

					// The menu pushed just above is fetched back so its tabs can be set before it
					// is shown.
					var journal = Root.MenuStack.GetMenuByType<JournalToday>();

					if (journal.HasCurrencyEvent)
					{
						// The currency event is taken to be the last tab, so it is chosen only
						// when the journal reports one.
						journal.ListTabs.SelectedIndex = journal.ListTabs.ItemCount - 1;
					}
					break;

				case "menu_playerguide":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(JournalGuide));

					// Topic and tab come from the second and third parts; a missing part gives
					// index 0, so "goto:menu_playerguide:3" selects topic 3 and tab 0.
					if (parameters.Length > 1)
					{
						var guide = Root.MenuStack.Top as JournalGuide;

						guide.ListTopics.SelectedIndex = parameters.ElementAtOrDefault(1)?.ToInt() ?? 0;
						guide.ListTabs.SelectedIndex = parameters.ElementAtOrDefault(2)?.ToInt() ?? 0;
					}
					break;

				case "menu_powerup":
					{
						var profileBridge = Root.GetBridge<InventoryBridge>();

						// Selects the first champion of the inventory's sorted list before pushing
						// PowerUp, so the screen opens on that champion.
						profileBridge.SelectedChampionID = profileBridge.GetChampionFromSortedList(0).UniqueID;

						Root.MenuStack.Push(typeof(ChampionInventory));
						Root.MenuStack.Push(typeof(PowerUp), PowerUpModes.PowerUp);
					}
					break;

				case "menu_promote":
					{
						Root.MenuStack.PopAllAbove(Root.RootClass);

						var profileBridge = Root.GetBridge<InventoryBridge>();

						profileBridge.SelectedChampionID = profileBridge.GetChampionFromSortedList(0).UniqueID;

						Root.MenuStack.Push(typeof(ChampionInventory));
						// Same as menu_powerup, but PowerUp opens in Evolution mode.
						Root.MenuStack.Push(typeof(PowerUp), PowerUpModes.Evolution);
					}
					break;

				case "menu_rivals":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(MobaModeSelection));
					if (Root.GetBridge<GameplayBridge>().IsModeUnlocked(LevelType.Rivals) && Root.GetBridge<GameplayBridge>().IsModeAvailable(LevelType.Rivals))
					{
						var menuParams = new Dictionary<string, object>();
						// Arena receives tab index 4 through the same "tabIndex" key used by the
						// other menus.
						menuParams["tabIndex"] = 4;
						Root.MenuStack.Push(typeof(Arena), menuParams);
					}
					break;

				case "menu_shop":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(ShopView));
					break;

				case "menu_shop_blackmarket":
					Root.MenuStack.PopAllAbove(Root.RootClass);

					var blackMarketParams = new Dictionary<string, object>();
					// The tab index is looked up by the category's string id, so it follows the
					// shop's current tab order.
					blackMarketParams.Add("tabIndex", Root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_blackmarket"));

					Root.MenuStack.Push(typeof(ShopView), blackMarketParams);
					break;

				case "menu_shop_bundles":
					Root.MenuStack.PopAllAbove(Root.RootClass);

					var bundleParams = new Dictionary<string, object>();
					bundleParams.Add("tabIndex", Root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_bundles"));

					Root.MenuStack.Push(typeof(ShopView), bundleParams);
					break;

				case "menu_shop_guild":
					Root.MenuStack.PopAllAbove(Root.RootClass);

					var guildParams = new Dictionary<string, object>();
					guildParams.Add("tabIndex", Root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_guild"));

					Root.MenuStack.Push(typeof(ShopView), guildParams);
					break;

				case "menu_soloModes":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(SoloModes));
					Root.MenuStack.Push(typeof(Adventure));
					break;

				case "menu_starterPack":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					// Falls back to the main shop when no starter pack is available.
					if (Root.GetBridge<ShopBridge>().IsStarterPackAvailable() == true)
					{
						Root.MenuStack.Push(typeof(ShopStarterPacks));
					}
					else
					{
						Root.MenuStack.Push(typeof(ShopView));
					}
					break;

				case "menu_tower":
					Root.MenuStack.PopAllAbove(Root.RootClass);
					Root.MenuStack.Push(typeof(SoloModes));
					// SoloModes is always pushed; Tower is added on top only when that mode is
					// unlocked.
					if (Root.GetBridge<GameplayBridge>().IsModeUnlocked(LevelType.Tower))
					{
						Root.MenuStack.Push(typeof(Tower));
					}

					break;
				default:
					InvalidRedirection(screenName);
					break;
			}
		}

		/// <summary>
		/// Stores the pointcut and callback in the single pending slots, then asks the profile to
		/// show an incentivized ad; with no profile nothing is shown and the callback never runs.
		/// </summary>
		public void RequestAd(string pointcut, Action<GameAdsComponent.AdsRequestResponse> callback, int? index = null)
		{
			PendingAdRequestPointcut = pointcut;
			PendingAdRequestCallback = callback;

			Profile?.ShowIncentivized(pointcut, RequestAdCallback, index).FireAndForget();
		}

		void RequestAdCallback(GameAdsComponent.AdsRequestResponse obj)
		{
			// A null Root stops the answer from reaching menus or alerts.
			if (Root == null) return;

			if (obj.AdState == GameAdsComponent.AdState.Limited)
			{
				Root.GetControl<GenericAlert>().Alert("menu.shop_ads_popup_fail_limit_body", "menu.shop_ads_popup_fail_limit_title");
			}
			else if (obj.AdState == GameAdsComponent.AdState.NotAvailable)
			{
				Root.GetControl<GenericAlert>().Alert("menu.shop_ads_popup_fail_notAvailable_body", "menu.shop_ads_popup_fail_notAvailable_title");
			}
			// Re-queries the pointcut's state after the ad, e.g. it may have become Limited, and
			// stores it through RequestUpdateAdStateCallback.
			GetAdState(PendingAdRequestPointcut, RequestUpdateAdStateCallback, AdsStateToken);

			// The caller's callback runs after the alerts and the re-query start, so it receives
			// the ad response unchanged.
			PendingAdRequestCallback?.Invoke(obj);

		}

		void RequestUpdateAdStateCallback(GameAdsComponent.AdsRequestResponse obj)
		{
			// Stores the result under the pending pointcut read now, so a newer RequestAd can
			// redirect it to a different pointcut.
			UpdateAdState(PendingAdRequestPointcut, obj.AdState);
		}

		public void GetAdState(string pointcut, Action<GameAdsComponent.AdsRequestResponse> callback, CancellationToken cancellationToken)
		{
			// Marks the pointcut NotLoaded first, so AdsStateUpdated listeners see a loading state
			// until the result arrives.
			UpdateAdState(pointcut, GameAdsComponent.AdState.NotLoaded);

			Profile?.TriggerAdPointcut(pointcut, cancellationToken, callback);
		}

		/// <summary>
		/// Marks all pointcuts NotLoaded, then queries them one at a time; e.g. ["a", "b"] triggers
		/// "a", waits for its answer, triggers "b", then calls back with the cache.
		/// </summary>
		public void GetAdsState(List<string> pointcuts, Action<Dictionary<string, GameAdsComponent.AdState>> callback, CancellationToken cancellationToken)
		{
			foreach (var pointcut in pointcuts)
			{
				UpdateAdState(pointcut, GameAdsComponent.AdState.NotLoaded);
			}

			GetNextAdsState(pointcuts, callback, cancellationToken);
		}

		/// <summary>
		/// Each step takes the next pointcut from the list and recurses from its response, so the
		/// list passed in is consumed; the chain ends and the callback runs when the list is empty,
		/// and an empty list calls back at once.
		/// </summary>
		void GetNextAdsState(List<string> pointcuts, Action<Dictionary<string, GameAdsComponent.AdState>> callback, CancellationToken cancellationToken)
		{
			string pointcut = null;

			if (pointcuts.Count > 0)
			{
				pointcut = pointcuts.Shift();
			}
			else
			{
				callback?.Invoke(AdStates);
				return;
			}

			Action<GameAdsComponent.AdsRequestResponse> perPointcutCallback = obj =>
			{
				// Only OK or Timeout responses are recorded; any other status leaves that pointcut
				// at NotLoaded and the chain still moves on.
				if (obj.Status == GameAdsComponent.AdsRequestResponse.RequestStatus.OK ||
					obj.Status == GameAdsComponent.AdsRequestResponse.RequestStatus.Timeout)
				{
					UpdateAdState(pointcut, obj.AdState);
				}

				GetNextAdsState(pointcuts, callback, cancellationToken);
			};

			Profile.TriggerAdPointcut(pointcut, cancellationToken, perPointcutCallback);
		}

		/// <summary>
		/// Adds or replaces the cached state and raises AdsStateUpdated on every call, even when
		/// the state did not change.
		/// </summary>
		public void UpdateAdState(string pointcut, GameAdsComponent.AdState state)
		{
			if (!AdStates.ContainsKey(pointcut))
			{
				AdStates.Add(pointcut, state);
			}
			else
			{
				AdStates[pointcut] = state;
			}

			AdsStateUpdated?.Invoke(this, new AdsStateEventArgs(pointcut, state));
		}

		/// <summary>
		/// Tower is the only mode that returns false; every other level type returns true.
		/// </summary>
		[ModelizerCallback("IsModeDoubleRewardCompatible", "")]
		public bool IsGameModeDoubleRewardCompatible(LevelType levelType)
		{
			if (levelType == LevelType.Tower) return false;

			return true;
		}

		/// <summary>
		/// Builds the view object from the journal's main section event; champion events also get
		/// string ids, image path, id and text color derived from the dungeon name.
		/// </summary>
		public EventVO GetCurrentEvent(int index)
		{
			var event_ = ActivityJournal.GetMainSectionEvent();
			var eventVO = new EventVO(event_);

			if (eventVO.Type == ActivityJournalType.ChampionEvent)
			{
				var championEvent = Stage.World.GetGlobalComponent<MissionComponent>().GetChampionEvent(event_.DailyDungeon.ToString());

				// With a dungeon name "Fire" this gives "menu.journal_event_title_Fire" and the
				// image "./liveOps/events/event_img_champion_Fire.png".
				eventVO.TitleStrId = "menu.journal_event_title_" + championEvent.DungeonName;
				eventVO.NameStrId = "menu.journal_event_name_" + championEvent.DungeonName;
				eventVO.DescStrId = "menu.journal_event_desc_" + championEvent.DungeonName;
				eventVO.ImagePath = "./liveOps/events/event_img_champion_" + championEvent.DungeonName + ".png";
				eventVO.Id = championEvent.DungeonName;
				eventVO.TextColor = TextColors.GetColorByDungeon(championEvent.DungeonName);
			}

			return eventVO;
		}

		public EventVO GetCurrentAnnouncement()
		{
			var event_ = ActivityJournal.GetAnnouncementSectionEvent();
			var eventVO = new EventVO(event_);

			return eventVO;
		}

		public DungeonEventVO GetCurrentDungeon()
		{
			var gameplayBridge = Root.GetBridge<GameplayBridge>();
			// When today's event has no daily dungeon, the id "3" is used instead.
			var dungeonId = ActivityJournal.GetTodaySectionEvent().DailyDungeon?.ToString() ?? "3";
			var scenario = gameplayBridge.GetScenario(LevelType.Dungeon, dungeonId);

			return new DungeonEventVO(scenario)
			{
				Rewards = gameplayBridge.GetDropTableInfo(LevelType.Dungeon, scenario.ScenarioID).EssenceList
			};
		}
		/// <summary>
		/// Goes through the same handler as pop-ups, so exit, empty and "iap:" values behave as
		/// they do there.
		/// </summary>
		public void DebugRedirect(string redirectionId)
		{
			WelcomeScreenRedirectionHandler(null, redirectionId);
		}

		/// <summary>
		/// Builds a news item that redirects to "menu_gacha_exotic", which Redirect handles like
		/// the plain gacha; the title joins two localized strings with a space.
		/// </summary>
		public GameNewsFeedItem GetDefaultEvent()
		{
			return new GameNewsFeedItem()
			{
				Redirection = "menu_gacha_exotic",
				Color = 0x6FFEA8,
				Label = LocalizationManager.FromStringID("menu.journal_event_label_new"),
				Title = LocalizationManager.FromStringID("menu.journal_event_title_exoticsummon") + " " + LocalizationManager.FromStringID("menu.journal_event_name_exoticsummon"),
				ShortDescription = LocalizationManager.FromStringID("menu.journal_event_desc_exoticsummon"),
				LongDescription = LocalizationManager.FromStringID("menu.journal_event_desc_exoticsummon"),
				Image = "./Menus/assets/png/_loaded/liveOps/events/event_img_ExoticSummon.png",
				IsIrisAsset = false
			};
		}
	}
}

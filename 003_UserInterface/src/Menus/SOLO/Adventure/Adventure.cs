/*
 * Runs the solo Adventure menu: a bottom tab strip picks a scenario, a round button cycles the
 * difficulty, and a scenario map opens mission pop-ups. Init builds the display tree once.
 * OnFocusIn then chooses between reloading scenario data, sending an async unlock request for the
 * next scenario, or resuming a flow that was pending. Tab selection and difficulty changes both
 * rebuild the AdventureMap through RefreshMap, which also drives the locked-difficulty tooltip and
 * the cloud VFX. Child controls report progress by calling back into UpdateState, a small state
 * machine held in _currentState. Two cached values, the previous scenario id and difficulty, carry
 * the player's last choice across visits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Game;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using static Game.DialogComponent;

using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Gacha;
using UserInterface.Menus.SOLO.Adventure.Controls;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.SOLO.Adventure
{
	/// <summary>
	/// Menu that owns the adventure map, its mission pop-up and the champion advertisement, and
	/// sequences them through AdventureMenuState values.
	/// </summary>
	public class Adventure : MenuBase
	{
		#region Variables
		/// <summary>
		/// Current step of the state machine; the map, mission pop-up and champion advertisement
		/// read it through the GetCurrentState delegate.
		/// </summary>
		internal AdventureMenuState _currentState;

		/// <summary>
		/// Scenario whose map is shown; set by TabsItemSelectHandler and read by RefreshMap,
		/// RefreshMapVFXs and the champion advertisement setup.
		/// </summary>
		private ScenarioVO _currentScenarioVo;
		/// <summary>
		/// Rebuilt by RefreshData so that index i holds scenario id i + 1, which lets a tab index
		/// address its scenario directly.
		/// </summary>
		private List<ScenarioVO> _scenarioList;
		private GameplayBridge _gameplayBridge;
		private MissionBridge _missionBridge;
		private PlayerProfileBridge _playerBridge;
		private AdventureMissionPopUp mc_missionPopUp;
		private ScrollableListBase list_tabs;
		private WorldDisplay mc_vfxHolder;
		private AdventureMap mc_currentScenario;
		public AdventureMap CurrentScenarioMap { get { return mc_currentScenario; } set { mc_currentScenario = value; } }
		private ChampionAdvertisement mc_championAds;
		private AdventureRoundButton btn_difficulty;
		private AdventureRoundButton btn_buff;
		/// <summary>
		/// Restored from the cache in OnPush, cycled by the difficulty button and passed to each
		/// new map.
		/// </summary>
		public Difficulty Difficulty { get; private set; }
		private Sprite mc_title;
		private TextBase tf_title;
		private BitmapBase mc_icon;
		private AssetBase mc_backgroundTitle;
		private SimpleTooltip mc_tooltip;
		#endregion

		#region Init
		public Adventure()
			: base()
		{
			Name = "menu_adventure";
			TitleStrId = "menu.adventure_title";
			ViewId = "menu_adventure";
			ShowMinimizedChat = true;
		}

		/// <summary>
		/// Bridges are fetched first because the buff button's visibility below already queries
		/// _playerBridge. The VFX holder is added before the title and bars so the clouds render
		/// beneath them; RefreshMap later inserts the map at index 0, below the clouds.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			_missionBridge = Root.GetBridge<MissionBridge>();
			_gameplayBridge = Root.GetBridge<GameplayBridge>();
			_playerBridge = Root.GetBridge<PlayerProfileBridge>();

			mc_vfxHolder = new Ixtarex.Engine.UI.Flash.Media.WorldDisplay
			{
				Name = "mc_vfxHolder"
			};
			AddChild(mc_vfxHolder);

			//// top bar
			mc_title = new Sprite
			{
				Name = "mc_title",
				MouseChildren = false,
				MouseEnabled = false,
				Y = 180
			};
			AddChild(mc_title);
			mc_backgroundTitle = new Components.AssetBase(Assets.menuWorldMap_v2.worldmap_title_bg)
			{
				Name = "mc_backgroundTitle",
				X = -560,
				Y = -70
			};
			mc_title.AddChild(mc_backgroundTitle);

			tf_title = new Components.TextBase
			{
				Name = "tf_title",
				FontSize = 63,
				Width = 200,
				X = -35,
				Y = -19,
				AntiSpillType = AntiSpillType.EMBOLDEN,
				Filters = Config.TextColors.BasicShadow,
				Align = TextFormatAlign.Left
			};
			mc_title.AddChild(tf_title);

			// Placeholder rune image; TabsItemSelectHandler reloads it with the selected
			// scenario's rune.
			mc_icon = new Components.BitmapBase("_loaded/gear/runes/Rune_1.png")
			{
				Name = "Icon",
				X = -160,
				Y = -50,
				ScaleX = 0.5f,
				ScaleY = 0.5f
			};
			mc_icon.Graphics.Clear();
			mc_title.AddChild(mc_icon);

			BitmapBase separator = new Components.BitmapBase(Assets.menuWorldMap_v2.worldmap_set_separator_button)
			{
				Name = "separator",
				X = -66,
				Y = -37
			};
			mc_title.AddChild(separator);

			//// bottom bar
			AssetBase mc_bottomBg = new Components.AssetBase(Assets.commonMisc.bottom_frame)
			{
				Name = "mc_bottomBg",
				Y = Config.Global.Master.Bottom - 108
			};
			AddChild(mc_bottomBg);

			Rectangle listMaskRect = new Rectangle(0, 0, Config.Global.Master.Width, 144);
			// Fixed-strategy tab list whose mask spans the full screen width and 144 pixels of
			// height; each item is a CommonButtonTabWithIcon.
			list_tabs = new ScrollableListBase(ListStrategies.FIXED, typeof(CommonButtonTabWithIcon), listMaskRect, listMaskRect, 1f, 1, verticalSpacing: 20)
			{
				Name = "list_tabs",
				Y = 1018,
				SfxItemTap = "sfx_ui_tabs"
			};

			AddChild(list_tabs);

			btn_difficulty = new AdventureRoundButton(Assets.menuWorldMap_v2.worldmap_btn_difficulty_normal)
			{
				Name = "btn_difficulty",
				X = 105,
				Y = 220
			};
			btn_difficulty.Textfield.Y = 65;
			btn_difficulty.Textfield.FontSize = 40;
			btn_difficulty.Textfield.TextColor = 13295358;
			btn_difficulty.AssetRedDot.X = 50;
			btn_difficulty.AssetRedDot.Y = -48;
			btn_difficulty.AssetRedDot.ScaleX = btn_difficulty.AssetRedDot.ScaleY = 0.95f;
			btn_difficulty.AssetRedDot.SetType(NewsIconType.New);
			btn_difficulty.mc_labelBackground.Height = 37;
			btn_difficulty.mc_labelBackground.Y = 48;
			// Stays hidden until RefreshDisplay assigns the label and art for the current
			// difficulty and makes it visible.
			btn_difficulty.Visible = false;
			AddChild(btn_difficulty);
			btn_buff = new AdventureRoundButton(Assets.menuWorldMap_v2.boostButton)
			{
				Name = "btn_buff",
				X = 105,
				Y = 406,
				LabelID = "menu.common_buff_btn"
			};
			btn_buff.Textfield.Y = 65;
			btn_buff.Textfield.FontSize = 40;
			btn_buff.Textfield.TextColor = 13295358;
			btn_buff.AssetRedDot.X = 50;
			btn_buff.AssetRedDot.Y = -48;
			btn_buff.AssetRedDot.ScaleX = btn_buff.AssetRedDot.ScaleY = 0.95f;
			btn_buff.AssetRedDot.SetType(NewsIconType.New);
			btn_buff.mc_labelBackground.Height = 37;
			btn_buff.mc_labelBackground.Y = 48;
			// Checked only here, so the buff button reflects whether a boost was active when the
			// menu was built.
			btn_buff.Visible = _playerBridge.IsThereABoostActive();
			AddChild(btn_buff);

			TutorialBridgeRef.RegisterTarget("worldmap_btn_difficulty", btn_difficulty, 0, 0);
		}

		/// <summary>
		/// Tears down in order: tutorial targets are unregistered, the pop-up's callbacks are
		/// cleared, the VFX manager is destroyed, and children are removed before base cleanup.
		/// </summary>
		protected override void Destroy()
		{
			Dispose();

			TutorialBridgeRef.UnregisterTarget("worldmap_btn_difficulty");
			TutorialBridgeRef.UnregisterTarget("adventure_list_mission");
			TutorialBridgeRef.UnregisterTarget("worldmap_btn_battle");

			if (mc_missionPopUp != null)
			{
				TutorialBridgeRef.UnregisterTarget("worldmap_btn_battle");
				// Detaching the delegates stops the pop-up from calling UpdateState or
				// GetCurrentState on a destroyed menu.
				mc_missionPopUp.UpdateMenuState = null;
				mc_missionPopUp.GetCurrentMenuState = null;
			}

			// release world object
			Root.VfxManager.Destroy();

			RemoveAllChildren();

			btn_buff = null;

			btn_difficulty = null;

			CurrentScenarioMap = null;

			base.Destroy();
		}

		#endregion

		#region Handlers

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_tabs.ItemData += TabsItemDataHandler;
			list_tabs.ItemSelect += TabsItemSelectHandler;
			list_tabs.ItemDeselect += TabsItemDeselecHandler;
			btn_difficulty.TouchEnd += DifficultyTouchEndHandler;
			btn_buff.TouchEnd += BuffTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_tabs.ItemData -= TabsItemDataHandler;
			list_tabs.ItemSelect -= TabsItemSelectHandler;
			list_tabs.ItemDeselect -= TabsItemDeselecHandler;
			btn_difficulty.TouchEnd -= DifficultyTouchEndHandler;
			btn_buff.TouchEnd -= BuffTouchEndHandler;
		}

		#endregion

		#region Menu Implementation
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			// Falls back to Normal when no difficulty was cached by DifficultyTouchEndHandler.
			Difficulty = Root.GetCachedData<Difficulty>("UI_PrevScenarioDifficulty", Difficulty.Normal);
		}

		protected override void OnPop(object sender, System.EventArgs e)
		{
			// Returns every cloud VFX instance to the manager before the base pop runs.
			ReleaseVFXs();

			base.OnPop(sender, e);
		}

		/// <summary>
		/// Handles three cases: stale data, return from a dialog, and return after a champion-ad
		/// unlock was deferred. Any other return only restores VFX and the tooltip. The stale-data
		/// branch returns early, so the chat-hiding step at the end only runs on the up-to-date
		/// paths.
		/// </summary>
		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);

			GameplayBridge.LevelType = LevelType.SP_ADVENTURE; // consistence for clear tutorial

			if (!IsDataUpToDate)
			{
				// When the current scenario is cleared and another exists, the refresh is left to
				// OnUnlockScenarioHandler once the server answers.
				if (_missionBridge.IsScenarioCleared(_missionBridge.GetCurrentScenarioId()) && _missionBridge.HasNextScenario())
				{
					UnlockNextScenarioRequest();
				}
				else
				{
					RefreshData();
					RefreshDisplay();
					// The cached scenario id is clamped to the player's progress. Example: cached
					// "3" with current index 5 gives Min(5, Max(0, 2)) = 2, the third tab. Cached
					// "9" gives Min(5, 8) = 5, so a later scenario is never selected.
					string requestScenarioKey = Root.GetCachedData<string>("UI_PrevScenarioId", null);
					if (requestScenarioKey != null && requestScenarioKey.Length > 0 && !requestScenarioKey.Equals("unassigned"))
					{
						int index = _gameplayBridge.GetCurrentScenarioIndex(LevelType.SP_ADVENTURE);
						list_tabs.SelectedIndex = Math.Min(index, Math.Max(0, int.Parse(requestScenarioKey) - 1));
					}
					else
					{
						list_tabs.SelectedIndex = _gameplayBridge.GetCurrentScenarioIndex(LevelType.SP_ADVENTURE);
					}
					UpdateState(AdventureMenuState.NORMAL_IDLE);

					IsDataUpToDate = true;
				}
				TutorialBridgeRef.DispatchEnterView(ViewId);
				return;
			}
			else
			{
				// A dialog finished. A claimable mission moves on to reward claiming; otherwise
				// the state is set straight to idle without running UpdateState.
				if (_currentState == AdventureMenuState.DIALOG_RUN)
				{
					if (_missionBridge.IsMissionClaimable(GameplayBridge.ScenarioID, GameplayBridge.MissionID, GameplayBridge.Difficulty))
						UpdateState(AdventureMenuState.OPEN_CHEST_START);
					else
						_currentState = AdventureMenuState.NORMAL_IDLE;
				}
				else if (_currentState == AdventureMenuState.CHAMPION_ADS_RESERVED)
				{
					RefreshData();
					RefreshDisplay();
					list_tabs.SelectedIndex = _gameplayBridge.GetCurrentScenarioIndex(LevelType.SP_ADVENTURE);
					UpdateState(AdventureMenuState.CHAMPION_ADS_START);
				}
				else
				{
					// Re-shows the node VFX hidden in OnFocusOut. The tooltip returns only when
					// mission "1" is still locked at the current difficulty.
					CurrentScenarioMap?.ShowNodeVFXs();
					if (mc_currentScenario != null && !_missionBridge.CheckScenarioMissionUnlock(mc_currentScenario.ScenarioVO.ScenarioID, "1", Difficulty))
					{
						if (mc_tooltip != null)
						{
							mc_tooltip.Show();
						}
					}
				}
			}

			// Keeps the minimized chat hidden while a mission pop-up is open, matching
			// MISSION_POPUP_START.
			if (mc_missionPopUp != null)
			{
				Root.GetControl<MinimizedChat>().Hide();
			}
		}

		protected override void OnFocusOut(object sender, System.EventArgs e)
		{
			base.OnFocusOut(sender, e);

			// Counterpart of the ShowNodeVFXs call in OnFocusIn: the previous node's disc is made
			// visible and node VFXs are hidden while another menu has focus.
			if (CurrentScenarioMap?.PrevNode?.AssetDisc != null)
			{
				CurrentScenarioMap.PrevNode.AssetDisc.Visible = true;
			}
			CurrentScenarioMap?.HideNodeVFXs();
		}


		/// <summary>
		/// Method is changing the difficulty.
		/// </summary>
		private void DifficultyTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Steps to the next enum value and wraps from Legendary back to Normal.
			Difficulty = (Difficulty == Difficulty.Legendary) ?
						   Difficulty.Normal :
						   Difficulty + 1;
			UpdateState(AdventureMenuState.NORMAL_IDLE);

			// update data
			Stage?.World?.TemporaryCache?.SetData("UI_PrevScenarioDifficulty", Difficulty);

			RefreshMap();
			RefreshDisplay();
		}

		private void BuffTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The pop-up is placed on the pop-up layer before Init and Show, and is given every
			// boost from the profile bridge.
			ActiveBuffPopUp popUp = new ActiveBuffPopUp();
			Root.LayerPopUps.AddChild(popUp);
			popUp.Init(_playerBridge.GetAllBoost());
			popUp.Show();
		}

		#endregion

		#region Tabs Handler
		/// <summary>
		/// Fills a recycled tab. The icon file is the scenario drop table's first gear set type
		/// plus one, so type 0 gives Rune_1.png. Locked scenarios keep whatever label the item
		/// already had.
		/// </summary>
		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{

			CommonButtonTabWithIcon cbtwi = e.DisplayItem as CommonButtonTabWithIcon;

			if (cbtwi == null)
			{
				return;
			}
			// The list's SfxItemTap is configured with the tab sound, so the button's own touch
			// sound is cleared.
			cbtwi.SfxTouchEnd = null;

			cbtwi.IsSelected = (list_tabs.SelectedIndex == e.ItemIndex);
			DropTableVO vo = _gameplayBridge.GetDropTableInfo(LevelType.SP_ADVENTURE, _scenarioList[e.ItemIndex]?.ScenarioID);
			cbtwi.AssetIcon.LoadBitmap($"_loaded/gear/runes/Rune_{(int)vo.GearSetList.FirstOrDefault().GearSetType + 1}.png");
			cbtwi.IsUnlocked = _scenarioList[e.ItemIndex].IsUnlocked;
			if (_scenarioList[e.ItemIndex].IsUnlocked)
			{
				cbtwi.LabelID = _scenarioList[e.ItemIndex].ScenarioNameStrID;
			}
		}

		/// <summary>
		/// Makes the tapped tab the current scenario, updates the header rune, remembers the
		/// choice, resets to idle and rebuilds the map.
		/// </summary>
		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			CommonButtonTabWithIcon cbtwi = e.DisplayItem as CommonButtonTabWithIcon;

			if (cbtwi == null)
			{
				return;
			}

			cbtwi.IsSelected = true;

			_currentScenarioVo = _scenarioList[e.ItemIndex];

			DropTableVO vo = _gameplayBridge.GetDropTableInfo(LevelType.SP_ADVENTURE, _currentScenarioVo?.ScenarioID);
			mc_icon.LoadBitmap($"_loaded/gear/runes/Rune_{(int)vo.GearSetList.FirstOrDefault().GearSetType + 1}.png");

			// store the id of current scenario into the cache
			Stage.World.TemporaryCache.SetData("UI_PrevScenarioId", _currentScenarioVo.ScenarioID);

			UpdateState(AdventureMenuState.NORMAL_IDLE);
			RefreshMap();
		}

		private void TabsItemDeselecHandler(object sender, ListViewItemEventArgs e)
		{
			CommonButtonTabWithIcon cbtwi = e.DisplayItem as CommonButtonTabWithIcon;

			if (cbtwi != null)
			{
				cbtwi.IsSelected = false;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Callback for the unlock request. It returns at once when the menu is no longer attached
		/// to a root, and otherwise always ends the throbber transaction begun in
		/// UnlockNextScenarioRequest.
		/// </summary>
		private void OnUnlockScenarioHandler(UserInterfaceRequestResponse obj)
		{
			if (Root == null)
			{
				return;
			}

			Root.GetControl<Throbber>().TransactionEnd("WorldMapUnlock");

			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.CONNECTIVITY)
			{
				Root.TimeoutAlert(true);
				return;
			}

			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				// The champion advertisement is shown only while this menu is on top; otherwise it
				// is reserved for OnFocusIn.
				if (MenuStack.Top == this)
				{
					RefreshData();
					RefreshDisplay();
					list_tabs.SelectedIndex = _gameplayBridge.GetCurrentScenarioIndex(LevelType.SP_ADVENTURE);
					UpdateState(AdventureMenuState.CHAMPION_ADS_START);
				}
				else
				{
					UpdateState(AdventureMenuState.CHAMPION_ADS_RESERVED);
				}

				IsDataUpToDate = true;
			}
			else
			{
				// IsDataUpToDate stays false here, so the next OnFocusIn tries the unlock again.
				Root.UnknownAlert(false);
			}
		}

		/// <summary>
		/// Each VFX child goes back to the manager before the holder is emptied, so pooled
		/// instances are not just dropped.
		/// </summary>
		private void ReleaseVFXs()
		{
			foreach (VFX obj in mc_vfxHolder.Children)
			{
				Root?.VfxManager.ReleaseInstance(obj);
			}

			mc_vfxHolder.RemoveAllChildren();
		}

		/// <summary>
		/// A single hero reward opens the gacha result screen instead of the rewards list.
		/// Otherwise every reward is listed, except PvP currency and champion shards whose amount
		/// is zero. Other types are kept even at zero.
		/// </summary>
		private void ShowReward(List<LevelRewardData> rawDataList)
		{
			// show gacha reward popup for hero reward 
			if (rawDataList.Count == 1 && (object)rawDataList[0] is HeroReward)
			{
				MenuStack.Push(typeof(GachaResult), rawDataList[0]);
				return;
			}

			// credits
			List<RewardVO> rewardList = new List<RewardVO>();
			InventoryBridge inventoryBridge = Root.GetBridge<InventoryBridge>();

			foreach (LevelRewardData lReward in rawDataList)
			{
				RewardVO regularReward = new RewardVO(lReward, inventoryBridge);

				// shouldn't be showing Pvp currency with zero amounts
				if ((regularReward.Type != RewardType.PvpCurrency && regularReward.Type != RewardType.ChampionShards) || regularReward.Amount > 0)
				{
					rewardList.Add(regularReward);
				}

			}
			MenuStack.Push(typeof(UserInterface.Controls.Rewards.Rewards), new RewardsParams(rewardList));
		}

		private void UnlockNextScenarioRequest()
		{
			// Opens a throbber transaction that OnUnlockScenarioHandler closes.
			Root.GetControl<Throbber>().TransactionBegin("WorldMapUnlock");
			_missionBridge.UnlockNextScenarioRequest(OnUnlockScenarioHandler);
		}

		/// <summary>
		/// Each START state does its work and maps to the matching IDLE or RUN state, stored at the
		/// end. States without a case are stored unchanged. DIALOG_START and CHAMPION_ADS_START
		/// store their own state and return, because ShowDialog can call UpdateState(DIALOG_END)
		/// before returning, and the final assignment would otherwise overwrite NORMAL_IDLE.
		/// </summary>
		public void UpdateState(AdventureMenuState nextState, System.Object param = null)
		{
			switch (nextState)
			{
				case AdventureMenuState.NORMAL_START:
					// Marks the data stale so the next OnFocusIn reloads scenarios and may unlock
					// the next one.
					this.IsDataUpToDate = false;
					break;
				case AdventureMenuState.MISSION_POPUP_START:

					AdventureMapNode mapNode = param as AdventureMapNode;

					Root.GetControl<MinimizedChat>().Hide();

					if (mc_missionPopUp != null)
					{
						// Tapping the mission that is already open leaves the pop-up and the state
						// as they are.
						if (mc_missionPopUp.MissionVo.Mission == mapNode.MissionVO.Mission)
						{
							return;
						}

						mc_missionPopUp.Hide();
						TutorialBridgeRef.UnregisterTarget("worldmap_btn_battle");
						mc_missionPopUp = null;
					}

					mc_missionPopUp = new AdventureMissionPopUp
					{
						Name = "mc_missionPopUp",
						UpdateMenuState = UpdateState,
						GetCurrentMenuState = GetCurrentState,
						AdventureMapVo = mapNode.AdventureMapVO,
						AdventureMapNodeVo = mapNode.AdventureMapNodeVO,
						TitleStr = LocalizationManager.FromStringID("menu.scenario_title") + " " + mapNode.AdventureMapNodeVO.NodeNum.ToString("D2"),
						MissionVo = mapNode.MissionVO,
						DifficultyVo = mapNode.DifficultyVO,
						DropTableVo = _gameplayBridge.GetDropTableInfo(LevelType.SP_ADVENTURE, mapNode.ScenarioVO.ScenarioID, mapNode.MissionVO.Mission, mapNode.DifficultyVO.Level)
					};
					// Right-aligns the pop-up 15 pixels from the screen's right edge.
					mc_missionPopUp.X = Config.Global.Master.Right - mc_missionPopUp.Width - 15;
					mc_missionPopUp.Y = 132;

					AddChild(mc_missionPopUp);
					mc_currentScenario.UpdateSelection(mapNode.MissionVO.Mission.ToInt());
					mc_missionPopUp.Show();

					{
						// Pans the background toward nodes on the right. Example with a width of
						// 1920: MAX_DISTANCE is 650, and a node at X 975 gives (975 - 650) / 650 =
						// 0.5. Nodes at 650 or less give 0, and anything from 1300 up is clamped
						// to 1.
						float MAX_DISTANCE = Config.Global.Master.Width * 0.5f - 310;
						float distanceRate = (Math.Max(0, mapNode.X - MAX_DISTANCE)) / MAX_DISTANCE;
						mc_currentScenario.BackgroundPane.PositionRatioX = Math.Max(0, Math.Min(1, distanceRate));
					}

					TutorialBridgeRef.RegisterTarget("worldmap_btn_battle", mc_missionPopUp.BattleButton, 0, 0);
					TutorialBridgeRef.DispatchEnterView("menu_adventure_pop_up");

					nextState = AdventureMenuState.MISSION_POPUP_IDLE;
					break;

				case AdventureMenuState.MISSION_POPUP_END:
					if (mc_missionPopUp != null)
					{
						mc_missionPopUp.Hide();
						mc_missionPopUp = null;
						// Passing -1 clears the highlighted node on the map.
						mc_currentScenario.UpdateSelection(-1);
					}
					Root.GetControl<MinimizedChat>().Show();
					nextState = AdventureMenuState.NORMAL_IDLE;
					break;

				case AdventureMenuState.EDIT_START:
					nextState = AdventureMenuState.EDIT_IDLE;
					break;

				case AdventureMenuState.OPEN_CHEST_START:
					// The state is RUN while the claim request is pending; OnMissionRewardsClaimed
					// moves it on.
					nextState = AdventureMenuState.OPEN_CHEST_RUN;
					ClaimMissionRewards();
					break;

				case AdventureMenuState.DIALOG_START:
					_currentState = AdventureMenuState.DIALOG_RUN;
					ShowDialog();
					return;

				case AdventureMenuState.DIALOG_END:
					nextState = AdventureMenuState.NORMAL_IDLE;
					break;

				case AdventureMenuState.CHAMPION_ADS_START:

					_currentState = AdventureMenuState.CHAMPION_ADS_IDLE;

					// Created hidden on the pop-up layer; it reports back through UpdateMenuState,
					// and CHAMPION_ADS_END only drops the reference.
					mc_championAds = new ChampionAdvertisement
					{
						Name = "mc_championAds"
					};
					mc_championAds.AdventureMapVO = _missionBridge.GetAdventureMapVO(_currentScenarioVo?.ScenarioID);
					mc_championAds.DialogVO = _missionBridge.GetAdvertisementDialogFromCharacter(mc_championAds.AdventureMapVO?.AdsCharacter);
					mc_championAds.UpdateMenuState = UpdateState;
					mc_championAds.GetCurrentMenuState = GetCurrentState;
					mc_championAds.CharacterDialog.VfxManager = Root?.VfxManager;
					mc_championAds.Visible = false;

					Root?.LayerPopUps.AddChild(mc_championAds);
					mc_championAds.RefreshDisplay();

					return;

				case AdventureMenuState.CHAMPION_ADS_END:
					mc_championAds = null;
					nextState = AdventureMenuState.NORMAL_IDLE;
					break;

				case AdventureMenuState.EDIT_NODE_MOVING_START:
					nextState = AdventureMenuState.EDIT_NODE_MOVING_RUN;
					break;
			}

			_currentState = nextState;
		}

		private AdventureMenuState GetCurrentState()
		{
			return _currentState;
		}

		/// <summary>
		/// Reloads every scenario by id string. Example: GetScenarioCount of 3 makes count 4, so
		/// ids "1", "2" and "3" are fetched and the list gets three tabs.
		/// </summary>
		private void RefreshData()
		{

			GameplayBridge.LevelType = LevelType.SP_ADVENTURE;

			_scenarioList = new List<ScenarioVO>();

			int count = _gameplayBridge.GetScenarioCount() + 1;

			for (int i = 1; i < count; i++)
			{
				_scenarioList.Add(_gameplayBridge.GetScenario(GameplayBridge.LevelType, i.ToString()));
			}

			list_tabs.ItemCount = _scenarioList.Count;
		}

		/// <summary>
		/// Discards any open pop-up and the old map, then builds a fresh map for _currentScenarioVo
		/// at the current difficulty. Callers must have set _currentScenarioVo first.
		/// </summary>
		private void RefreshMap()
		{
			if (mc_missionPopUp != null)
			{
				mc_missionPopUp.Hide();
				mc_missionPopUp = null;
			}
			if (CurrentScenarioMap != null)
			{
				RemoveChild(CurrentScenarioMap);
				CurrentScenarioMap = null;

				// The old map's mission list is unregistered before its replacement is registered
				// at the end of this method.
				TutorialBridgeRef.UnregisterTarget("adventure_list_mission"); // avoid missing target from tract manager
			}
			CurrentScenarioMap = new AdventureMap()
			{
				Name = "mc_currentScenario"
			};
			AddChildAt(CurrentScenarioMap, 0);
			CurrentScenarioMap.ScenarioVO = _currentScenarioVo;
			CurrentScenarioMap.AdventureMapVO = _missionBridge.GetAdventureMapVO(_currentScenarioVo.ScenarioID);
			CurrentScenarioMap.UpdateMenuState = UpdateState;
			CurrentScenarioMap.GetCurrentMenuState = GetCurrentState;
			CurrentScenarioMap.Difficulty = Difficulty;
			CurrentScenarioMap.Show();

			tf_title.Width = 1;
			tf_title.StringID = _currentScenarioVo.ScenarioNameStrID;
			mc_title.X = Config.Global.Master.Center.X;
			// Mission "1" being locked at this difficulty means the whole difficulty is locked.
			// The tooltip is created lazily once and reused afterwards.
			if (_missionBridge.CheckScenarioMissionUnlock(mc_currentScenario.ScenarioVO.ScenarioID, "1", Difficulty))
			{
				if (mc_tooltip != null)
				{
					mc_tooltip.Visible = false;
				}
			}
			else
			{
				if (mc_tooltip == null)
				{
					mc_tooltip = new SimpleTooltip(800, 550)
					{
						Name = "mc_tooltip",
						AutoSize = true
					};
					AddChild(mc_tooltip);
				}
				mc_tooltip.X = Config.Global.Master.Center.X - 400;
				mc_tooltip.Y = 210;
				mc_tooltip.TitleAsset.StringID = "worldmap.error_difficulty_locked_title";
				mc_tooltip.BodyTextAsset.StringID = "worldmap.error_difficulty_locked_desc";
				mc_tooltip.Show();
			}

			RefreshMapVFXs();

			// end tutorial setup
			TutorialBridgeRef.RegisterTarget("adventure_list_mission", CurrentScenarioMap.ListMissions, -15);
		}

		/// <summary>
		/// Replaces the cloud effect over the map, and only when a VFX manager is available. A
		/// scenario not yet cleared at this difficulty gets a cloud: current mission id above 6
		/// loads the "half" cloud, otherwise "full". For example, "7" gives half and "3" gives
		/// full, while a non-numeric id parses to 0 and gives full.
		/// </summary>
		private void RefreshMapVFXs()
		{
			VFXManager vfxManager = Root?.VfxManager;

			if (vfxManager != null)
			{
				foreach (VFX obj in mc_vfxHolder.Children)
				{
					vfxManager.ReleaseInstance(obj);
				}
				mc_vfxHolder.RemoveAllChildren();

				if (!_gameplayBridge.IsScenarioCleared(LevelType.SP_ADVENTURE, _currentScenarioVo.ScenarioID, Difficulty))
				{
					string currentMissionId = _gameplayBridge.GetCurrentMissionId(LevelType.SP_ADVENTURE, _currentScenarioVo.ScenarioID, Difficulty);
					int isUnlocked = 0;
					int.TryParse(currentMissionId, out isUnlocked);
					VFX mc_instance = vfxManager.GetInstance($"3d/VFX/menus/worldmap/vfx_menus_worldmap_corrupted_cloud_{(isUnlocked > 6 ? "half" : "full")}.bdae", VFXManager.ReleaseMode.COMPONENT);
					mc_instance.Name = "mc_instance";
					mc_instance.UniformScale = 100;
					mc_instance.Loop = true;

					mc_instance.X = Config.Global.Master.Center.X;
					mc_instance.Y = 525;

					mc_vfxHolder.AddChild(mc_instance);
				}

			}
		}

		/// <summary>
		/// Picks the label and background art for the current difficulty and reveals the button
		/// hidden in Init.
		/// </summary>
		private void RefreshDisplay()
		{
			switch (Difficulty)
			{
				case Difficulty.Normal:
					btn_difficulty.LabelID = "menu.adventure_difficulty_normal";
					btn_difficulty.AssetBackground.Img = Assets.menuWorldMap_v2.worldmap_btn_difficulty_easy;
					break;
				case Difficulty.Epic:
					btn_difficulty.LabelID = "menu.adventure_difficulty_epic";
					btn_difficulty.AssetBackground.Img = Assets.menuWorldMap_v2.worldmap_btn_difficulty_normal;
					break;
				case Difficulty.Legendary:
					btn_difficulty.LabelID = "menu.adventure_difficulty_legendary";
					btn_difficulty.AssetBackground.Img = Assets.menuWorldMap_v2.worldmap_btn_difficulty_hard;
					break;
			}
			btn_difficulty.Visible = true;
		}

		/// <summary>
		/// When new MissionLoad dialogs exist, the Dialog menu is pushed and the state stays
		/// DIALOG_RUN, so OnFocusIn checks for a claimable mission on return. Otherwise the flow
		/// ends at once through DIALOG_END.
		/// </summary>
		private void ShowDialog()
		{
			MissionBridge missionBridge = Root.GetBridge<MissionBridge>();
			if (missionBridge.HasNewDialog())
			{
				var dataList = missionBridge.GetMissionDialogs(dialogTrigger: DialogTrigger.MissionLoad);
				if (dataList.Count > 0)
				{
					Root.MenuStack.Push(typeof(SOLO.Controls.Dialog), DialogTrigger.MissionLoad);
					return;
				}
			}

			UpdateState(AdventureMenuState.DIALOG_END);
		}

		private void ClaimMissionRewards()
		{
			// Opens a throbber transaction that OnMissionRewardsClaimed closes.
			Root.GetControl<Throbber>().TransactionBegin("ClaimMissionRewards");
			_gameplayBridge.ClaimMissionRewards(OnMissionRewardsClaimed);
		}

		/// <summary>
		/// On success, dialog flags are updated and the data is marked stale before the rewards
		/// screen is pushed, so returning to this menu reloads progress. Failures show a timeout or
		/// generic alert.
		/// </summary>
		private void OnMissionRewardsClaimed(ClaimScenarioMissionResult response)
		{
			if (Root == null || response == null)
			{
				return;
			}

			if (response.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				Root.GetBridge<MissionBridge>()?.UpdateDialogFlag();

				UpdateState(AdventureMenuState.NORMAL_START);
				ShowReward(response.Rewards);
			}
			else if (response.Status == UserInterfaceRequestResponse.RequestStatus.CONNECTIVITY)
			{
				Root.TimeoutAlert(false);
			}
			else
			{
				Root.UnknownAlert(false);
			}

			Root.GetControl<Throbber>().TransactionEnd("ClaimMissionRewards");
		}

		#endregion
	}
}

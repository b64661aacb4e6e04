/*
 * Shows the boss dungeon and champion event scenarios as slabs in a horizontally scrolling sloped
 * list, with a boss schedule beside it. Champion events come first in data-index order, followed
 * by dungeon scenarios. Tapping an unlocked slab expands it and tweens the list so the slab sits
 * near screen center, collapsing any slab that was already open. Closing a slab collapses it and
 * shifts the list back within the screen edges. Stage mouse input is switched off while these
 * tweens run and switched back on in their completion callbacks. An unlock response scrolls to the
 * newly unlocked scenario, plays its unlock animation, then opens it as if it had been tapped.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.BossDungeon.Controls;
using UserInterface.Menus.Controls.CommonMisc;
using UserInterface.Menus.SOLO.BossDungeon.Controls;
using UserInterface.Menus.SOLO.WorldMap.Controls;
using UserInterface.Menus.TeamSelection;
using UserInterface.Utilities;

namespace UserInterface.Menus.BossDungeon
{
	public class BossDungeon : MenuBase
	{
		/// <summary>
		/// Dungeon scenario IDs, which fill the data indices after all champion event IDs.
		/// </summary>
		private List<string> _activeScenarioIDs;
		private List<string> _activeChampionEventIDs;
		private GameplayBridge _gameplayBridge;
		/// <summary>
		/// The slab that is currently expanded, or null. Its OnClose is subscribed only while it is
		/// open.
		/// </summary>
		private DungeonScenarioItem _currentScenario;
		private SlopedItemList list_scenarios;
		private BossSchedule _schedule;

		public SlopedItemList ListScenarios
		{
			get
			{
				return this.list_scenarios;
			}
		}

		public BossDungeon()
		{
			this.Name = "menu_boss";
			this.TitleStrId = "menu.bossraids_title";
			this.Mockup = "dh6_story_mission_01.png";
			this.ViewId = "menu_boss_dungeon";
		}

		protected override void Init()
		{
			base.Init();
			// The first rectangle is 1550 wide and is passed as the optional argument. The second
			// spans 16384 units centered on x = 0.
			Rectangle rectangle = new Rectangle(0f, 0f, 1550f, 1026f);
			Rectangle bounds = new Rectangle(-8192f, 0f, 16384f, 1026f);
			this.list_scenarios = new SlopedItemList(new SlopedListAlignStrategy(), typeof(DungeonScenarioItem), bounds, new Rectangle?(rectangle), 1f, 1, 0f, 20f, false, 0f, 0f, 0f, 0f);
			this.list_scenarios.Name = "list_scenarios";
			this.list_scenarios.Y = 128f;
			this.list_scenarios.X = 55f;
			this.list_scenarios.DeselectWhenSelected = false;
			this.list_scenarios.DeselectOldest = false;
			this.list_scenarios.MaxSelectableItems = 0;
			base.AddChild(this.list_scenarios);
			this._schedule = new BossSchedule();
			this._schedule.Name = "schedule";
			this._schedule.X = 2048f;
			this._schedule.Y = 112f;
			base.AddChild(this._schedule);
			// The bridge is fetched once here, so every handler below depends on Init having run
			// first.
			this._gameplayBridge = base.Root.GetBridge<GameplayBridge>();
			// Tutorial target for the scenario list. OnPop unregisters it again.
			TutorialBridgeRef.RegisterTarget("dungeon_list_dungeon", this.list_scenarios, 100f, 0f, null);
		}

		protected override void Destroy()
		{
			base.Destroy();
			this._gameplayBridge = null;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			// These handlers are attached only while the menu has focus. The unregister method
			// below removes the same three.
			this.list_scenarios.ItemData += new ItemDataDelegate(this.ScenariosItemDataHandler);
			this.list_scenarios.ItemTap += new ItemTapDelegate(this.ScenariosItemTapHandler);
			this.list_scenarios.ItemDisposed += new ItemDisposedDelegate(this.ScenariosItemDisposedHandler);
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			this.list_scenarios.ItemData -= new ItemDataDelegate(this.ScenariosItemDataHandler);
			this.list_scenarios.ItemTap -= new ItemTapDelegate(this.ScenariosItemTapHandler);
			this.list_scenarios.ItemDisposed -= new ItemDisposedDelegate(this.ScenariosItemDisposedHandler);
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			GameplayBridge.LevelType = LevelType.Dungeon;
			this._gameplayBridge.ClearUnlockable(LevelType.Dungeon, "");
			this._schedule.AnimateIn();
			// When a slab is still open, the IDs and item count are left untouched, so the
			// expanded slab survives refocus.
			if (this._currentScenario == null)
			{
				this._activeScenarioIDs = this._gameplayBridge.GetActiveDungeonScenarioIDs(true);
				this._activeChampionEventIDs = this._gameplayBridge.GetActiveChampionEventScenarioIDs();
				// The list holds one item per champion event plus one per dungeon scenario.
				this.list_scenarios.ItemCount = this._activeScenarioIDs.Count + this._activeChampionEventIDs.Count;
				// The cached boss ID is released as it is read, so it positions the list only
				// once.
				string prevBossId = this.Root.GetAndReleaseCachedData<string>("UI_PrevDungeonBossId", null);
				if (!string.IsNullOrEmpty(prevBossId) && !prevBossId.Equals("unassigned"))
				{
					int dataIndex = -1;
					// Only dungeon IDs are searched, so a champion event ID leaves the index at -1
					// and falls back to 0. Example: with 2 champion events and the previous boss
					// at position 3 among the scenarios, the data index is 2 + 3 = 5.
					if (this._activeScenarioIDs.Contains(prevBossId))
					{
						dataIndex = this._activeChampionEventIDs.Count + this._activeScenarioIDs.IndexOf(prevBossId);
					}
					if (dataIndex < 0 || dataIndex >= this.list_scenarios.ItemCount)
					{
						dataIndex = 0;
					}
					// DisplayList runs only when a usable cached boss ID exists. Otherwise the
					// list keeps its current position.
					this.list_scenarios.DisplayList(dataIndex);
					return;
				}
			}
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
			TutorialBridgeRef.UnregisterTarget("dungeon_list_dungeon");
			TutorialBridgeRef.UnregisterTarget("dungeon_list_mission");
			if (this._currentScenario != null)
			{
				this._currentScenario.OnClose -= new EventDelegate(this.ScenariosItemCloseHandler);
			}
			// Clears the static mission item pool shared by SoloScenarioItem.
			SoloScenarioItem.missionItemPool.Clear();
		}

		/// <summary>
		/// scenarioIndex is a list data index, which counts champion events first.
		/// </summary>
		public void CenterOnScenario(int scenarioIndex, int missionIndex)
		{
			this.list_scenarios.DisplayList(scenarioIndex);
			(this.list_scenarios.GetItemByDataIndex(scenarioIndex) as SoloScenarioItem).FocusedMissionIndex = missionIndex;
		}

		private void ScenariosItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			DungeonScenarioItem dungeonScenarioItem = e.DisplayItem as DungeonScenarioItem;
			// Indices below the champion event count map straight into the champion event IDs.
			if (e.ItemIndex < this._activeChampionEventIDs.Count)
			{
				dungeonScenarioItem.Day = this._gameplayBridge.DungeonDayOfWeek;
				dungeonScenarioItem.ScenarioVO = this._gameplayBridge.GetScenario(new LevelType?(LevelType.ChampionEvent), this._activeChampionEventIDs[e.ItemIndex]);
				dungeonScenarioItem.RefreshControls();
				return;
			}
			dungeonScenarioItem.Day = this._gameplayBridge.DungeonDayOfWeek;
			// Dungeon items subtract the champion count. Example: with 2 events, item index 4
			// reads scenario ID 2. Only dungeon items get the red dot and the locked string.
			dungeonScenarioItem.ScenarioVO = this._gameplayBridge.GetScenario(new LevelType?(LevelType.Dungeon), this._activeScenarioIDs[e.ItemIndex - this._activeChampionEventIDs.Count]);
			dungeonScenarioItem.RefreshControls();
			dungeonScenarioItem.ShowRedDot = (this._gameplayBridge.IsTodayDungeon(dungeonScenarioItem.ScenarioVO.ScenarioID) && this._gameplayBridge.HasNewDailyDungeon());
			dungeonScenarioItem.LockedStringID = "menu.unlock_condition_Spider";
		}

		/// <summary>
		/// The list disposes an item when it recycles it. An open item is reset to the closed
		/// minimum width so the reused slab does not appear expanded. If it was the tracked open
		/// slab, the reference and its close subscription are dropped.
		/// </summary>
		private void ScenariosItemDisposedHandler(object sender, ListViewItemEventArgs e)
		{
			if (e.DisplayItem != null)
			{
				DungeonScenarioItem dungeonScenarioItem = e.DisplayItem as DungeonScenarioItem;
				if (dungeonScenarioItem.IsOpen)
				{
					dungeonScenarioItem.IsOpen = false;
					dungeonScenarioItem.RefreshControls();
					dungeonScenarioItem.ShowRedDot = false;
					dungeonScenarioItem.BgWidth = DungeonScenarioItem.BG_WIDTH_MIN;
					if (dungeonScenarioItem == this._currentScenario)
					{
						this._currentScenario.OnClose -= new EventDelegate(this.ScenariosItemCloseHandler);
						this._currentScenario = null;
					}
				}
			}
		}

		private void ScenariosItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			if (e.DisplayItem != null)
			{
				DungeonScenarioItem dungeonScenarioItem = e.DisplayItem as DungeonScenarioItem;
				// Locked slabs and slabs that are already open ignore taps.
				if (dungeonScenarioItem.ScenarioVO.IsUnlocked && !dungeonScenarioItem.IsOpen)
				{
					float duration = 150f;
					// Scrolling stays paused until ScenariosItemCloseHandler calls
					// ResumeScrolling.
					this.list_scenarios.PauseScrolling();
					dungeonScenarioItem.OnClose += new EventDelegate(this.ScenariosItemCloseHandler);
					dungeonScenarioItem.IsOpen = true;
					dungeonScenarioItem.RefreshControls();
					dungeonScenarioItem.ShowRedDot = false;
					// Opening today's dungeon while a new daily dungeon is flagged marks that flag
					// as exposed, so the red dot is not set again.
					if (this._gameplayBridge.IsTodayDungeon(dungeonScenarioItem.ScenarioVO.ScenarioID) && this._gameplayBridge.HasNewDailyDungeon())
					{
						this._gameplayBridge.SetNewDailyDungeonAsExposed();
					}
					// -550 is the extra horizontal offset added on top of centering the slab.
					float offsetX = -550f;
					if (this._currentScenario != null)
					{
						this._currentScenario.OnClose -= new EventDelegate(this.ScenariosItemCloseHandler);
						this._currentScenario.IsOpen = false;
						this._currentScenario.RefreshControls();
						Tween.To(this._currentScenario, duration, new
						{
							bgWidth = DungeonScenarioItem.BG_WIDTH_MIN
						}, null);
						// When the previously open slab lies to the left, its collapse moves this
						// slab left by BG_WIDTH_MAX - BG_WIDTH_MIN. That width difference is added
						// to the -550 offset.
						offsetX = ((this._currentScenario.X < dungeonScenarioItem.X) ? (DungeonScenarioItem.BG_WIDTH_MAX - DungeonScenarioItem.BG_WIDTH_MIN + offsetX) : offsetX);
						TutorialBridgeRef.UnregisterTarget("dungeon_list_mission");
					}
					base.Stage.MouseEnabled = false;
					base.Stage.MouseChildren = false;
					base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_extended");
					TutorialBridgeRef.RegisterTarget("dungeon_list_mission", dungeonScenarioItem.ListMissions, 130f, -15f, null);
					// The distance is computed once, before the expand tween starts, from the
					// slab's current center relative to the master center.
					float deltaX = Global.Master.Center.X - dungeonScenarioItem.GetBounds(this).Center.X + offsetX;
					// OnUpdate applies deltaX scaled by the tween ratio, moving the list
					// gradually. OnComplete sets the full value and turns input back on.
					TweenMax.To(dungeonScenarioItem, 150, new
					{
						bgWidth = DungeonScenarioItem.BG_WIDTH_MAX,
						OnComplete = new TweenDelegate(delegate(ITween tween, object param)
						{
							TutorialBridgeRef.DispatchEnterView("menu_boss_dungeon_opened", true);
							this.list_scenarios.DeltaX = deltaX;
							base.Stage.MouseEnabled = true;
							base.Stage.MouseChildren = true;
						}),
						OnUpdate = new TweenDelegate(delegate(ITween tween, object param)
						{
							this.list_scenarios.DeltaX = deltaX * ((TweenMax)tween).Ratio;
						})
					}, int.MinValue, null);
					// Recording the open slab lets the next tap, a disposal or a close collapse
					// it.
					this._currentScenario = dungeonScenarioItem;
					this.list_scenarios.deltaX = 0f;
				}
			}
		}

		/// <summary>
		/// Runs when an open slab raises OnClose. It collapses the slab, restores its red dot, and
		/// tweens the list to a clamped position.
		/// </summary>
		private void ScenariosItemCloseHandler(object sender, Event e)
		{
			DungeonScenarioItem dungeonScenarioItem = sender as DungeonScenarioItem;
			// These references are taken before the list moves. GetItemByDataIndex may return null
			// for the last item, which the bounds check below allows for.
			DungeonScenarioItem firstShownItem = (DungeonScenarioItem)this.list_scenarios.GetAllDisplayItems()[0];
			DungeonScenarioItem lastItem = (DungeonScenarioItem)this.list_scenarios.GetItemByDataIndex(this.list_scenarios.ItemCount - 1);
			dungeonScenarioItem.OnClose -= new EventDelegate(this.ScenariosItemCloseHandler);
			dungeonScenarioItem.IsOpen = false;
			dungeonScenarioItem.RefreshControls();
			dungeonScenarioItem.ShowRedDot = (this._gameplayBridge.IsTodayDungeon(dungeonScenarioItem.ScenarioVO.ScenarioID) && this._gameplayBridge.HasNewDailyDungeon());
			this.list_scenarios.deltaX = 0f;
			// The collapse tween and the input lock run only while attached to a stage and while a
			// slab is still tracked as open.
			if (base.Stage != null && this._currentScenario != null)
			{
				base.Stage.MouseEnabled = false;
				base.Stage.MouseChildren = false;
				TweenMax.To(this._currentScenario, 150, new
				{
					bgWidth = DungeonScenarioItem.BG_WIDTH_MIN,
					OnComplete = new TweenDelegate(delegate(ITween tween, object param)
					{
						base.Stage.MouseEnabled = true;
						base.Stage.MouseChildren = true;
					})
				}, int.MinValue, null);
				TutorialBridgeRef.UnregisterTarget("dungeon_list_mission");
			}
			// widthGrowth is the width the slab loses as it collapses, so it is subtracted when
			// predicting the last item's right edge.
			float shiftX = Global.Master.Center.X - dungeonScenarioItem.GetBounds(this).Center.X;
			float widthGrowth = DungeonScenarioItem.BG_WIDTH_MAX - DungeonScenarioItem.BG_WIDTH_MIN;
			// If centering would push the first shown item right of x = 0, or the list has fewer
			// than 3 items, the first item is aligned at x = 80. Otherwise, if the last item's
			// right edge after the shift and collapse would fall short of 2048, the list is
			// shifted to leave it 54 short of 2048. Example: a predicted edge of 1900 gives 2048 -
			// 1900 - 54 = 94.
			if (firstShownItem.X + shiftX > 0f || this.list_scenarios.ItemCount < 3)
			{
				shiftX = -this.list_scenarios.GetItemByDataIndex(0).X + 80f;
			}
			else if (lastItem != null && lastItem.GetBounds(this).Right + shiftX - widthGrowth < 2048f)
			{
				shiftX = 2048f - (lastItem.GetBounds(this).Right + shiftX - widthGrowth) - 54f;
			}
			Tween.To(this.list_scenarios, 150f, new
			{
				deltaX = shiftX
			}, null);
			// Clearing the tracked slab and resuming scrolling undo the pause made when the slab
			// opened.
			this._currentScenario = null;
			this.list_scenarios.ResumeScrolling();
			base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_reduced");
			TutorialBridgeRef.DispatchExitView("menu_boss_dungeon_opened");
		}

		private void OnUnlockScenarioHandler(UserInterfaceRequestResponse obj)
		{
			// The throbber transaction ends first, whatever the status. ERROR shows a timeout
			// alert, OK starts the unlock flow, and any other status shows an unknown alert.
			base.Root.GetControl<Throbber>().TransactionEnd("BossDungeonUnlock");
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
			{
				base.Root.TimeoutAlert(true, null, null);
				return;
			}
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				this.UnlockNextScenario();
				return;
			}
			base.Root.UnknownAlert(false);
		}

		/// <summary>
		/// Marks the scenario and its first mission's first difficulty as unlocked locally. It then
		/// re-enables input and opens the slab through the tap handler.
		/// </summary>
		private void OnUnlockAnimationCompleteHandler(SoloScenarioItem item)
		{
			item.ScenarioVO.IsUnlocked = true;
			item.ScenarioVO.Missions[0].Unlocked[0] = true;
			base.Stage.MouseEnabled = true;
			base.Stage.MouseChildren = true;
			ListViewItemEventArgs listViewItemEventArgs = new ListViewItemEventArgs(this.list_scenarios.GetItemIndex(item));
			listViewItemEventArgs.DisplayItem = item;
			this.ScenariosItemTapHandler(this.list_scenarios, listViewItemEventArgs);
		}

		private void UnlockNextScenario()
		{
			// Input stays off until PlayUnlockAnimation finds no item, or until the animation
			// completes.
			base.Stage.MouseEnabled = false;
			base.Stage.MouseChildren = false;
			// The bridge index minus one is the current scenario, and the next one is the one
			// unlocked. Example: a returned 4 gives current 3 and unlocked 4. With 5 scenarios, 4
			// is the last, so the list starts from 2 instead of 3. Both indices are offset by the
			// champion event count.
			int currentScenarioIndex = this._gameplayBridge.GetCurrentScenarioIndex(LevelType.Dungeon, null) - 1;
			int unlockedIndex = currentScenarioIndex + 1;
			int index = (unlockedIndex == this._gameplayBridge.GetScenarioCount(null) - 1) ? (currentScenarioIndex - 1) : currentScenarioIndex;
			this.list_scenarios.DisplayList(index + this._activeChampionEventIDs.Count);
			this.PlayUnlockAnimation(this.list_scenarios.GetItemByDataIndex(unlockedIndex + this._activeChampionEventIDs.Count) as SoloScenarioItem);
		}

		private void PlayUnlockAnimation(SoloScenarioItem item)
		{
			// A null item means the unlocked scenario has no displayed SoloScenarioItem, so input
			// is re-enabled right away and nothing animates.
			if (item != null)
			{
				Sprite popupsLayer = (this.Root.GetChildByName("layer_popUps") as Sprite);
				new SoloScenarioUnlockAnimation(item, popupsLayer).PlayAnimation(new Action<SoloScenarioItem>(this.OnUnlockAnimationCompleteHandler));
				return;
			}
			base.Stage.MouseEnabled = true;
			base.Stage.MouseChildren = true;
		}

		/// <summary>
		/// Opens a slab as if it had been tapped. dungeonIndex is a data index that includes
		/// champion events.
		/// </summary>
		public void OpenSlab(int dungeonIndex)
		{
			ListViewItemEventArgs listViewItemEventArgs = new ListViewItemEventArgs(dungeonIndex);
			listViewItemEventArgs.DisplayItem = this.list_scenarios.GetItemByDataIndex(dungeonIndex);
			this.ScenariosItemTapHandler(this.list_scenarios, listViewItemEventArgs);
		}
	}
}

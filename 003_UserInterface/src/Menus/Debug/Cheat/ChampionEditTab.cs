/*
 * Debug cheat tab for editing the champion picked in the inherited portrait list: it can level it
 * up by 1, 5 or 10, set it to max level, add or remove a star, awaken it, remove it, or unlock or
 * remove every champion. Each button handler opens a named Throbber transaction and sends a
 * request through _inventoryBridge. The callback then refreshes the selected portrait or reloads
 * the list, clears the selection and ends the transaction of the same name. Multi-step level-ups
 * are chained one request at a time through DebugLevelUp and OnDebugLevelUped, and Remove All
 * sends an unlock-all request before the remove-all request.
 */
using UserInterface.Assets;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.StarComponent;
using UserInterface.Controls.Throbber;
using Ixtarex.Engine.UI.Flash.Geom;

using Ixtarex.Aspects;

namespace UserInterface.Menus.Debug.Cheat
{
	class ChampionEditTab : AbstractChampionTab
	{
		/// <summary>
		/// Sub-menu buttons; every one of them acts on _targetChampion, the champion currently
		/// selected.
		/// </summary>
		private SimpleButton btn_levelUp;
		private SimpleButton btn_levelUpX5;
		private SimpleButton btn_levelUpX10;
		private SimpleButton btn_maxLevel;
		private SimpleButton btn_starUp;
		private SimpleButton btn_starDown;
		private SimpleButton btn_removeChamp;
		private SimpleButton btn_awake;

		/// <summary>
		/// Buttons on the main content that act on the whole inventory instead of the selection.
		/// </summary>
		private SimpleButton btn_removeAll;
		private SimpleButton btn_unlockAll;

		public ChampionEditTab()
		{
			Name = "mc_championEditTab";
		}

		protected override void Init()
		{
			base.Init();

			// tier filter
			list_tierFilter = new LinearStarComponent(61, true, false);
			list_tierFilter.Name = "list_tierFilter";
			list_tierFilter.X = 50;
			list_tierFilter.Y = 52;
			list_tierFilter.ScaleX = 0.9f;
			list_tierFilter.ScaleY = 0.9f;
			// Caps the tier filter at six star tiers.
			list_tierFilter.TierMax = 6;
			// Shrinks the star component's hit area to a 1x1 rectangle at its origin inside
			// btn_tierFilter.
			list_tierFilter.HitRect = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, 1, 1);
			
			btn_tierFilter.Content.AddChild(list_tierFilter);

			// unlock all button
			btn_unlockAll = new SimpleButton(commonButton.btn_large_red);
			btn_unlockAll.Name = "btn_unlockAll";
			btn_unlockAll.Label = "Unlock All";
			btn_unlockAll.X = 1430;
			btn_unlockAll.Y = 1060;
			btn_unlockAll.ScaleX = 0.6f;
			btn_unlockAll.ScaleY = 0.6f;
			mc_content.AddChild(btn_unlockAll);

			// remove all button
			btn_removeAll = new SimpleButton(commonButton.btn_large_red);
			btn_removeAll.Name = "btn_removeAll";
			btn_removeAll.Label = "Remove All";
			btn_removeAll.X = 1730;
			btn_removeAll.Y = 1060;
			btn_removeAll.ScaleX = 0.6f;
			btn_removeAll.ScaleY = 0.6f;
			mc_content.AddChild(btn_removeAll);
		}

		protected override void InitSubMenu()
		{
			base.InitSubMenu();

			// sub menu background
			var background = new TooltipBackground();
			background.Name = "mc_background";
			mc_subMenu.AddChild(background);

			// create buttons
			var buttonHolder = new CheatButtonHolder();
			buttonHolder.Name = "mc_buttonHolder";
			buttonHolder.X = 0;
			buttonHolder.Y = 0;
			buttonHolder.IndexIncrement = 4;
			buttonHolder.ItemScaleX = 0.5f;
			buttonHolder.ItemScaleY = 0.5f;
			buttonHolder.BackgroundScaleX = 0.8f;
			buttonHolder.DistanceX = 170;
			buttonHolder.DistanceY = 65f;
			mc_subMenu.AddChild(buttonHolder);
			// The three level buttons differ only in label and handler; each handler sets how many
			// level-up requests to chain.
			btn_levelUp = buttonHolder.CreateItem(commonButton.btn_large, "btn_levelUp", "Level  +1", true);
			btn_levelUpX5 = buttonHolder.CreateItem(commonButton.btn_large, "btn_levelUp", "Level  +5", true);
			btn_levelUpX10 = buttonHolder.CreateItem(commonButton.btn_large, "btn_levelUp", "Level +10", true);
			btn_maxLevel = buttonHolder.CreateItem(commonButton.btn_large, "btn_maxLevel", "Level Max", true);
			btn_starUp = buttonHolder.CreateItem(commonButton.btn_large, "btn_starUp", "Star +1", true);
			btn_starDown = buttonHolder.CreateItem(commonButton.btn_large, "btn_starDown", "Star -1", true);
			btn_awake = buttonHolder.CreateItem(commonButton.btn_large, "btn_awake", "Awake", true);
			btn_removeChamp = buttonHolder.CreateItem(commonButton.btn_large, "btn_removeChamp", "Remove", true);

			// set background properties and sizes
			var buttonHolderBounds = buttonHolder.UpdateLocalBounds();
			background.SetProperties(buttonHolder.Width + 50, buttonHolder.Height + 30, 15, 15, 0x88000000, 0xAAFFFFFF, 2, TooltipBackground.Pivot.LEFT, 20, 20, 0.5f);
			background.X = buttonHolderBounds.X - 20;
			background.Y = buttonHolderBounds.Y - 15;
			background.Draw();
		}

		protected override void Destroy()
		{
			// Clears main content, including the two inventory-wide buttons, before the base
			// teardown runs.
			mc_content.RemoveAllChildren();

			base.Destroy();
		}

		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();

			// Every button must already exist here: the eight sub-menu buttons come from
			// InitSubMenu and the other two from Init.
			btn_removeChamp.TouchEnd += OnRemoveChampBtnTouchEnd;
			btn_levelUp.TouchEnd += OnLevelUpBtnTouchEnd;
			btn_levelUpX5.TouchEnd += OnLevelUpX5BtnTouchEnd;
			btn_levelUpX10.TouchEnd += OnLevelUpX10BtnTouchEnd;
			btn_maxLevel.TouchEnd += OnMaxLevelBtnTouchEnd;
			btn_starUp.TouchEnd += OnStarUpBtnTouchEnd;
			btn_starDown.TouchEnd += OnStarDownBtnTouchEnd;
			btn_awake.TouchEnd += OnAwakeBtnTouchEnd;
			btn_removeAll.TouchEnd += OnRemoveAllTouchEnd;
			btn_unlockAll.TouchEnd += OnUnlockAllTouchEnd;
		}

		/// <summary>
		/// Mirrors RegisterEventListeners so that no handler stays attached after teardown.
		/// </summary>
		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			btn_removeChamp.TouchEnd -= OnRemoveChampBtnTouchEnd;
			btn_levelUp.TouchEnd -= OnLevelUpBtnTouchEnd;
			btn_levelUpX5.TouchEnd -= OnLevelUpX5BtnTouchEnd;
			btn_levelUpX10.TouchEnd -= OnLevelUpX10BtnTouchEnd;
			btn_maxLevel.TouchEnd -= OnMaxLevelBtnTouchEnd;
			btn_starUp.TouchEnd -= OnStarUpBtnTouchEnd;
			btn_starDown.TouchEnd -= OnStarDownBtnTouchEnd;
			btn_awake.TouchEnd -= OnAwakeBtnTouchEnd;
			btn_removeAll.TouchEnd -= OnRemoveAllTouchEnd;
			btn_unlockAll.TouchEnd -= OnUnlockAllTouchEnd;
		}

		private void OnRemoveChampBtnTouchEnd(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			// Acts only with a selection. The transaction name used here is the one
			// OnDebugHeroRemovedHandler ends.
			if(_targetChampion != null)
			{
				Root.GetControl<Throbber>().TransactionBegin("CheatRemoveAllChampions", null, true);
				_inventoryBridge.DebugRemoveChampionRequest(_targetChampion, OnDebugHeroRemovedHandler);
			}
		}

		private void OnLevelUpBtnTouchEnd(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			// No selection check here; DebugLevelUp ends the transaction itself when no champion
			// is selected.
			Root.GetControl<Throbber>().TransactionBegin("CheatHeroTransaction", null, true);
			// _transactionCount holds how many level-up requests are left to send. With 5,
			// DebugLevelUp drops it to 4 and sends a request, and each callback sends another
			// until the fifth send leaves it at 0.
			_transactionCount = 1;
			DebugLevelUp();
		}

		private void OnLevelUpX5BtnTouchEnd(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			Root.GetControl<Throbber>().TransactionBegin("CheatHeroTransaction", null, true);
			_transactionCount = 5;
			DebugLevelUp();
		}

		private void OnLevelUpX10BtnTouchEnd(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			Root.GetControl<Throbber>().TransactionBegin("CheatHeroTransaction", null, true);
			_transactionCount = 10;
			DebugLevelUp();
		}

		private void OnDebugLevelUped(bool result)
		{
			// Replaces the selected portrait's data with a fresh copy looked up by UniqueID, so
			// the level check sees the new level.
			var item = (CheatChampionPortraitItem)list_champions.GetItemByDataIndex(list_champions.SelectedIndex);
			item.ChampionVO = _inventoryBridge.GetChampionFromUniqueID(_targetChampion.UniqueID);
			// Stops early at max level even if requests remain, or once the count is used up. In
			// both cases it clears the selection and closes the transaction.
			if(item.ChampionVO.MaxLevel == item.ChampionVO.Level || _transactionCount == 0)
			{
				_targetChampion = null;
				list_champions.SelectedIndex = -1;
				RefreshDisplay();
				Root.GetControl<Throbber>().TransactionEnd("CheatHeroTransaction");
				return;
			}
			else if(_transactionCount > 0)
			{
				// The next request is sent with the refreshed data rather than the stale object.
				_targetChampion = item.ChampionVO;
				DebugLevelUp();
			}
		}

		private void OnMaxLevelBtnTouchEnd(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			if(_targetChampion != null)
			{
				Root.GetControl<Throbber>().TransactionBegin("CheatHeroTransaction", null, true);
				_inventoryBridge.DebugChampionMaxLevelRequest(_targetChampion, OnDebugHeroTransactionHandler);
			}
		}

		private void OnStarUpBtnTouchEnd(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			if(_targetChampion != null)
			{
				Root.GetControl<Throbber>().TransactionBegin("CheatHeroTransaction", null, true);
				_inventoryBridge.DebugChampionStarUpRequest(_targetChampion, OnDebugHeroTransactionHandler);
			}
		}

		private void OnStarDownBtnTouchEnd(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			if(_targetChampion != null)
			{
				Root.GetControl<Throbber>().TransactionBegin("CheatHeroTransaction", null, true);
				_inventoryBridge.DebugChampionStarDownRequest(_targetChampion, OnDebugHeroTransactionHandler);
			}
		}

		private void OnAwakeBtnTouchEnd(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			if(_targetChampion != null)
			{
				Root.GetControl<Throbber>().TransactionBegin("CheatHeroTransaction", null, true);
				// Awakening uses its own callback, which also reloads the list data.
				_inventoryBridge.DebugChampionAwakeRequest(_targetChampion, OnDebugHeroAwakenCompleteHandler);
			}
		}

		private void OnDebugHeroRemovedHandler(bool result)
		{
			// Only RefreshData runs here, which reloads the filtered inventory and resets the item
			// count for the removed champion.
			_targetChampion = null;
			list_champions.SelectedIndex = -1;
			RefreshData();
			Root.GetControl<Throbber>().TransactionEnd("CheatRemoveAllChampions");
		}

		private void OnDebugHeroAwakenCompleteHandler(bool result)
		{
			// Must run before RefreshData because the shared handler reads the current selection
			// and _targetChampion before clearing them.
			OnDebugHeroTransactionHandler(result);
			RefreshData();
		}

		/// <summary>
		/// Reads the selected index and _targetChampion first, so both must still be set when this
		/// runs. The transaction is ended only after the selection has been reset and the display
		/// redrawn.
		/// </summary>
		private void OnDebugHeroTransactionHandler(bool result)
		{
			((CheatChampionPortraitItem)list_champions.GetItemByDataIndex(list_champions.SelectedIndex)).ChampionVO = _inventoryBridge.GetChampionFromUniqueID(_targetChampion.UniqueID);

			_targetChampion = null;
			list_champions.SelectedIndex = -1;
			RefreshDisplay();
			Root.GetControl<Throbber>().TransactionEnd("CheatHeroTransaction");
		}

		private void OnRemoveAllTouchEnd(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			// Needs at least one entry because _championList[0] is passed as the champion argument
			// to both inventory-wide requests.
			if(_championList.Count > 0)
			{
				Root.GetControl<Throbber>().TransactionBegin("CheatRemoveAll", null, true);
				// One "CheatRemoveAll" transaction covers two requests: this unlock-all request,
				// then the remove-all request sent from its callback. OnDebugHeroRemoveAllHandler
				// ends it.
				_inventoryBridge.DebugUnlockChampionAllRequest(_championList[0], OnDebugHeroUnlockAllBeforeRemovingHandler);
			}
		}

		private void OnDebugHeroUnlockAllBeforeRemovingHandler(bool result)
		{
			// Nothing in this class reloads _championList between the two requests, so index 0 is
			// the entry used for the unlock request.
			_inventoryBridge.DebugRemoveChampionAllRequest(_championList[0], OnDebugHeroRemoveAllHandler);
		}

		private void OnUnlockAllTouchEnd(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			if(_championList.Count > 0)
			{
				Root.GetControl<Throbber>().TransactionBegin("CheatUnlockAll", null, true);
				_inventoryBridge.DebugUnlockChampionAllRequest(_championList[0], OnDebugHeroUnlockAllHandler);
			}
		}

		private void OnDebugHeroUnlockAllHandler(bool result)
		{
			// Resets the selection and reloads both the list data and the display after the bulk
			// change.
			_targetChampion = null;
			list_champions.SelectedIndex = -1;
			RefreshData();
			RefreshDisplay();
			Root.GetControl<Throbber>().TransactionEnd("CheatUnlockAll");
		}

		private void OnDebugHeroRemoveAllHandler(bool result)
		{
			_targetChampion = null;
			list_champions.SelectedIndex = -1;
			RefreshData();
			RefreshDisplay();
			Root.GetControl<Throbber>().TransactionEnd("CheatRemoveAll");
		}

		public override void RefreshData()
		{
			// Applies _championFilter; the list's item count always equals the length of the
			// filtered result.
			_championList = _inventoryBridge.GetInventory(_championFilter);
			list_champions.ItemCount = _championList.Count;
		}

		private void DebugLevelUp()
		{
			// Decrements before sending, so the count tells the callback how many requests remain
			// after this one.
			_transactionCount--;
			if(_targetChampion != null)
			{
				_inventoryBridge.DebugChampionLevelUpRequest(_targetChampion, OnDebugLevelUped);
			}
			else
			{
				// With no selection, closes the transaction the button handler opened so the
				// throbber is not left running.
				Root.GetControl<Throbber>().TransactionEnd("CheatHeroTransaction");
			}
		}
	}
}

/*
 * Lets the player choose up to four champions from a scrollable grid of their inventory and
 * mirrors each pick into a four-slot team layout, where slot 0 is the leader whose skill is shown
 * below. Init builds every control once, and InitData must be called afterwards to load the
 * filtered inventory and preselect the saved arena defense loadout. Picks are tracked in two
 * parallel lists, grid indexes and champion unique IDs, which the select, deselect and team-tap
 * handlers keep in step. The set-defense button sends the ID list through the async PVP bridge
 * while a throbber transaction is open.
 */
#pragma warning disable 1591
namespace UserInterface.Menus.Arena.Controls
{
	using Game;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Controls.List;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Engine.UI.Flash.Text;
	using UserInterface.Bridges.AsyncPVP;
	using UserInterface.Bridges.PlayerProfile;
	using UserInterface.Bridges.PlayerProfile.VO;
	using UserInterface.Bridges.Tutorial;
	using UserInterface.Components;
	using UserInterface.Controls.ChampionPortraitItem;
	using UserInterface.Controls.CommonButtons;
	using UserInterface.Controls.Throbber;
	using UserInterface.Controls.TeamLoadoutList;
	using UserInterface.Managers;
	using UserInterface.Menus.Inventory.Controls;
	using UserInterface.Utilities;
	using System.Collections.Generic;
	using System.Linq;
	using UserInterface.Assets;
	using UserInterface.Bridges.Sound;
	using Ixtarex.Aspects;

	public class ArenaDefense : ContainerBase
	{
		#region Controls

		private ScrollableListBase	list_champions;
		private TeamLoadoutList		list_team;

		private Sprite					mc_leaderSkillHolder;
		private ChampionInventorySkillItem	mc_leaderSkillIcon;
		private TextBase				tf_leaderSkillName;
		private TextBase				tf_leaderSkillDesc;

		private SimpleButton			btn_setDefense;

		#endregion

		#region Properties

		public ChampionFilter		Filter { get; set; }
		public List<ChampionVO>		Champions { get; private set; }

		#endregion

		#region Fields

		private InventoryBridge			_inventoryBridge;

		/// <summary>
		/// Parallel to _selectedIDs: position n in both lists describes the same pick, and
		/// TeamItemTouchEndHandler depends on this to map a champion ID back to its grid index.
		/// </summary>
		private List<int>	_selectedIndexes;
		private List<int>	_selectedIDs;

		#endregion

		#region Lifecycle

		public ArenaDefense()
		{
		}

		protected override void Init()
		{
			base.Init();

			DisplayObject rightContent = new BitmapBase(menuArena.arena_defense_ornament);
			rightContent.Name = "mc_leaderBg";
			rightContent.X = 1028f - 0;
			rightContent.Y = 158f - 0;
			rightContent.Alpha = 0.1f;
			AddChild(rightContent);

			Sprite listSeparator = Draw.DrawRectangle(3, 940, 0x5869A1);
			listSeparator.Name = "mc_listSeparator";
			listSeparator.X = 574f;
			listSeparator.Y = 112f;
			AddChild(listSeparator);

			DisplayObject listArrow = new BitmapBase(menuHeroInventory.tab_frame_selection);
			listArrow.Name = "mc_listArrow";
			listArrow.X = 554;
			listArrow.Y = 548;
			AddChild(listArrow);

			mc_leaderSkillHolder = new Sprite();
			mc_leaderSkillHolder.Name = "mc_leaderSkillHolder";
			mc_leaderSkillHolder.X = 625;
			mc_leaderSkillHolder.Y = 786;
			AddChild(mc_leaderSkillHolder);
			DisplayObject leaderSkillBg = new BitmapBase(menuArena.arena_defense_bg_leaderSkill);
			leaderSkillBg.Name = "mc_leaderSkillBg";
			mc_leaderSkillHolder.AddChild(leaderSkillBg);

			tf_leaderSkillDesc = new TextBase();
			tf_leaderSkillDesc.Name = "tf_leaderSkillDesc";
			tf_leaderSkillDesc.X = 245;
			tf_leaderSkillDesc.Y = 95;
			tf_leaderSkillDesc.Width = 640;
			tf_leaderSkillDesc.Height = 120;
			tf_leaderSkillDesc.FontName = "Roboto";
			tf_leaderSkillDesc.FontSize = 30;
			tf_leaderSkillDesc.TextColor = 0x8892C8;
			tf_leaderSkillDesc.Multiline = true;
			tf_leaderSkillDesc.Align = TextFormatAlign.Left;
			tf_leaderSkillDesc.VAlign = TextFormatVAlign.Top;
			mc_leaderSkillHolder.AddChild(tf_leaderSkillDesc);

			tf_leaderSkillName = new TextBase();
			tf_leaderSkillName.Name = "tf_leaderSkillName";
			tf_leaderSkillName.X = 245;
			tf_leaderSkillName.Y = 56;
			tf_leaderSkillName.Width = 640;
			tf_leaderSkillName.FontName = "Roboto-Bold";
			tf_leaderSkillName.FontSize = 30;
			tf_leaderSkillName.TextColor = 0x8892C8;
			tf_leaderSkillName.Align = TextFormatAlign.Left;
			tf_leaderSkillName.IsUpperCase = true;
			tf_leaderSkillName.StringID = "leaderskills.leader_name";
			mc_leaderSkillHolder.AddChild(tf_leaderSkillName);

			mc_leaderSkillIcon = new ChampionInventorySkillItem();
			mc_leaderSkillIcon.Name = "mc_leaderSkill";
			mc_leaderSkillIcon.X = 35;
			mc_leaderSkillIcon.Y = 18;
			mc_leaderSkillIcon.MouseEnabled = false;
			mc_leaderSkillHolder.AddChild(mc_leaderSkillIcon);

			btn_setDefense = new SimpleButton(commonButton.btn_large_orange, false, 0.74f);
			btn_setDefense.Name = "btn_setDefense";
			btn_setDefense.X = 1505;
			btn_setDefense.Y = 875;
			btn_setDefense.Textfield.Y = 64;
			btn_setDefense.LabelID = "menu.arena_btn_set_defense";
			AddChild(btn_setDefense);

			list_team = new TeamLoadoutList();
			list_team.Name = "list_team";
			list_team.X = 1337;
			list_team.Y = 374;
			list_team.Type = LoadoutTypes.PlayerTeam;
			AddChild(list_team);
			// The item count is set after AddChild, and the four slots fetched below are
			// positioned only once it has been set.
			list_team.ItemCount = 4;

			// Slot 0 sits at the list origin at 1.175 scale; slots 1 to 3 form a row 260 below it,
			// spaced 286 apart and centred under slot 0.
			ChampionPortraitItem item = list_team.GetItem(0);
			item.X = (0);
			item.Y = (0);
			item.ScaleX = item.ScaleY = 1.175f;
			item.IsMainSelected = false;	// Leader gets no border outline

			DisplayObject item1 = list_team.GetItem(1);
			item1.X = (0 - 286);
			item1.Y = (260);
			DisplayObject item2 = list_team.GetItem(2);
			item2.X = (0);
			item2.Y = (260);
			DisplayObject item3 = list_team.GetItem(3);
			item3.X = (0 + 286);
			item3.Y = (260);

			Rectangle itemRect = new Rectangle(0, -100, 536, 1065);
			Rectangle maskRect = new Rectangle(0, 0, 536, 865);
			Rectangle extendedMask = new Rectangle(-38, -75, 536f + 38, 935);
			list_champions = new ScrollableListBase(ListStrategies.StrategyGrid, typeof(ChampionPortraitItem), itemRect,
				maskRect, 0.85f, 3, 19, 19, false, 0.1f, 0.1f, 0.75f, 20);
			list_champions.Name = "list_champions";
			list_champions.X = 36f;
			list_champions.Y = 187;
			list_champions.AddMask(extendedMask);
			// Selection is capped at four to match the four team slots, and touching an already
			// selected portrait deselects it.
			list_champions.DeselectWhenSelected = true;
			list_champions.DeselectOldest = false;
			list_champions.MaxSelectableItems = 4;
			AddChild(list_champions);

			_inventoryBridge = Root.GetBridge<InventoryBridge>();
			_selectedIndexes = new List<int>();
			_selectedIDs = new List<int>();
			// InitData reads Filter, so a caller can replace it between Init and InitData to
			// change which champions are listed.
			Filter = new ChampionFilter(showLocked: true, canBeUsedInCombat: true);

			var tutorialBridge = Root.GetBridge<TutorialBridge>();
			// Registered under the same key that Destroy unregisters, so the two strings must stay
			// identical.
			tutorialBridge.RegisterTarget("arena_btn_defense", this.btn_setDefense, 0f, -20f);
		}

		protected override void Destroy()
		{
			var tutorialBridge = Root.GetBridge<TutorialBridge>();
			tutorialBridge.UnregisterTarget("arena_btn_defense");

			_inventoryBridge = null;
			base.Destroy();
		}

		#endregion

		#region Event/listener control

		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();
			btn_setDefense.TouchEnd += SetDefenseTouchEndHandler;
			list_champions.ItemData += ChampionsItemDataHandler;
			list_champions.ItemSelect += ChampionsItemSelectHandler;
			list_champions.ItemDeselect += ChampionsItemDeselectHandler;
			list_team.ItemTouchEnd += TeamItemTouchEndHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			btn_setDefense.TouchEnd -= SetDefenseTouchEndHandler;
			list_champions.ItemData -= ChampionsItemDataHandler;
			list_champions.ItemSelect -= ChampionsItemSelectHandler;
			list_champions.ItemDeselect -= ChampionsItemDeselectHandler;
			list_team.ItemTouchEnd -= TeamItemTouchEndHandler;
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Sends _selectedIDs in the order the champions were picked; the throbber key must match
		/// the one ended in SetDefenseCallback.
		/// </summary>
		private void SetDefenseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetControl<Throbber>().TransactionBegin("SetDefense", null, true);
			var bridge = Root.GetBridge<AsyncPVPBridge>();
			bridge.SetDefense(_selectedIDs, 0, SetDefenseCallback);
		}

		/// <summary>
		/// Only closes the throbber transaction; the response object is not read here.
		/// </summary>
		private void SetDefenseCallback(UserInterfaceRequestResponse obj)
		{
			Root.GetControl<Throbber>().TransactionEnd("SetDefense");
		}

		/// <summary>
		/// Fills a reused grid item for a data index: ElementAtOrDefault yields null past the end
		/// of Champions, and the highlight is restored from _selectedIndexes so portraits that
		/// scroll back into view keep their selected state.
		/// </summary>
		private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as ChampionPortraitItem;
			item.ChampionVO = Champions.ElementAtOrDefault(e.ItemIndex);
			item.IsSelected = _selectedIndexes.Contains(e.ItemIndex);
		}

		/// <summary>
		/// Prefers the champion already bound to the display item and falls back to the data list
		/// when the item is not a portrait or is empty. Nothing is recorded when no champion is
		/// found, but the button and leader panel are still refreshed.
		/// </summary>
		private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as ChampionPortraitItem;
			ChampionVO championVO;

			if (item?.ChampionVO != null)
			{
				item.IsSelected = true;
				championVO = item.ChampionVO;
			}
			else
			{
				championVO = Champions.ElementAtOrDefault(e.ItemIndex);
			}

			if (championVO != null)
			{
				list_team.AddChampion(championVO);
				_selectedIndexes.Add(e.ItemIndex);
				_selectedIDs.Add(championVO.UniqueID);
			}

			RefreshButtonState();
			RefreshLeaderSkillData();
		}

		/// <summary>
		/// Removes the pick from the team first, so the refresh calls below already see the updated
		/// leader slot even though the index and ID lists are trimmed afterwards.
		/// </summary>
		private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (e.DisplayItem as ChampionPortraitItem);
			ChampionVO championVO;

			if (item != null)
			{
				item.IsSelected = false;
				championVO = item.ChampionVO;
			}
			else
			{
				championVO = Champions.ElementAtOrDefault(e.ItemIndex);
			}

			if (championVO != null)
				list_team.RemoveChampion(championVO);
			RefreshButtonState();
			RefreshLeaderSkillData();

			// Removes by value, not by position, which works because each grid index is added at
			// most once.
			_selectedIndexes.Remove(e.ItemIndex);
			if (championVO != null)
				_selectedIDs.Remove(championVO.UniqueID);
		}

		private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			// Return if nothing is there
			if(list_team.Champions[e.ItemIndex] == null)
				return;

			// Deselect the team slot index, and deselect the champions list index
			ChampionVO championVO = list_team.RemoveChampion(e.ItemIndex);
			// Finds the grid index through the parallel lists. For example, with _selectedIDs [12,
			// 7] and _selectedIndexes [5, 2], removing champion 7 gives position 1 and therefore
			// grid index 2.
			int selectedIndex = _selectedIndexes[_selectedIDs.IndexOf(championVO.UniqueID)];
			// The portrait can be null when that index is scrolled out of view; the data state is
			// still cleared below, and ChampionsItemDataHandler draws it unselected later.
			ChampionPortraitItem championPortrait = (ChampionPortraitItem)list_champions.GetItemByDataIndex(selectedIndex);

			if (championPortrait != null)
				championPortrait.IsSelected = false;

			_selectedIndexes.Remove(selectedIndex);
			_selectedIDs.Remove(championVO.UniqueID);
			// Also drops the index from the grid's own selection, so the grid and _selectedIndexes
			// agree on what is picked.
			list_champions.SelectedIndexes.Remove(selectedIndex);

			var bridge = Root.GetBridge<SoundBridge>();
			bridge.PlaySFX("sfx_ui_item_deselect");

			RefreshButtonState();
			RefreshLeaderSkillData();
		}
		#endregion

		/// <summary>
		/// Rebuilds the screen from the current Filter and the saved arena defense loadout; it
		/// needs the bridge and lists created in Init.
		/// </summary>
		public void InitData()
		{
			Champions = _inventoryBridge.GetInventory(Filter);
			// Setting ItemCount makes the grid request data through ChampionsItemDataHandler, so
			// Champions must be assigned first.
			list_champions.ItemCount = Champions.Count;

			// Clear selections
			_selectedIndexes.Clear();
			_selectedIDs.Clear();

			var bridge = Root.GetBridge<PlayerProfileBridge>();
			// The loadout name comes from the arena level type, the literal "unassigned" and the
			// profile's arena defense parameter name.
			var loadout = bridge.GetTeamLoadout(bridge.GetLoadoutName(LevelType.Arena, "unassigned", Root.Profile.ArenaDefenseLoadoutParamName));

			var indexes = new List<int>();

			foreach (var uniqueID in loadout.TeamIds)
			{
				// FindIndex returns -1 for a saved ID that is not in the filtered Champions list,
				// and that value is passed on unchanged.
				indexes.Add(Champions.FindIndex(x => x.UniqueID == uniqueID));
			}
			list_champions.SelectedIndexes = indexes;

			// The button stays disabled until a selection change calls RefreshButtonState.
			btn_setDefense.MouseEnabled = false;
			RefreshLeaderSkillData();
		}

		private void RefreshButtonState()
		{
			// Defense can be submitted only while the leader slot, slot 0, holds a champion.
			btn_setDefense.MouseEnabled = list_team.Champions[0] != null;
		}

		private void RefreshLeaderSkillData()
		{
			var championVO = list_team.Champions[0];

			// With no leader, or a leader without a leader skill, the icon is hidden and both text
			// fields shift left to x 45 to use its space.
			if (championVO == null || !championVO.HasLeaderSkill)
			{
				mc_leaderSkillIcon.Visible = false;
				tf_leaderSkillDesc.Text = LocalizationManager.FromStringID("menu.common_none");
				tf_leaderSkillName.X = tf_leaderSkillDesc.X = 45;
				return;
			}

			mc_leaderSkillIcon.Visible = true;
			tf_leaderSkillDesc.Text = championVO.GetLeaderSkillDescriptionText();
			mc_leaderSkillIcon.SkillVO = championVO.GetLeaderSkill();

			// Back to x 245 so the text clears the icon placed at x 35.
			tf_leaderSkillName.X = tf_leaderSkillDesc.X = 245;
		}
	}
}
#pragma warning restore 1591

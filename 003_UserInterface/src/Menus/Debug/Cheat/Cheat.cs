/*
 * A developer-only cheat menu with a row of seven tabs for adding and editing champions, adding
 * and editing gear, QA and developer tools, and a gacha animation preview. Init builds every
 * control once, RegisterFocusedListeners wires the events, and the first OnFocusIn fills the lists
 * and selects the QA tab. Choosing a tab either swaps in a new child tab container or reuses one
 * shared set of gear filter columns. Everything then runs through RefreshData and RefreshDisplay,
 * which both branch on list_tabs.SelectedIndex. Gear changes go through InventoryBridge debug
 * requests wrapped in Throbber transactions. The gacha tab plays a queued chain of lightning VFX
 * clips and then spawns the tapped champion.
 */
namespace UserInterface.Menus.Debug.Cheat
{
	using Bridges.Animation;
	using Bridges.Mission;
	using Bridges.PlayerProfile;
	using Bridges.PlayerProfile.VO;
	using Components;
	using Config;
	using UserInterface.Controls.Background;
	using UserInterface.Controls.ChampionPortraitItem;
	using UserInterface.Controls.CommonButtons;
	using UserInterface.Controls.FreemiumBar;
	using UserInterface.Controls.GearItem;
	using UserInterface.Controls.GenericAlert;
	using UserInterface.Controls.Throbber;
	using Menus.Shop.Controls;
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using Game;
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Controls.List;
	using static Ixtarex.Engine.UI.Controls.ListView;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Utilities;
	using Tween = Ixtarex.Engine.UI.Animation.Tween;

	public class Cheat : MenuBase
	{
		/// <summary>
		/// Tab indexes in strip order. TabsItemDataHandler labels buttons by these values, and
		/// OnFocusIn sets list_tabs.ItemCount to 7 so that indexes 0 through 6 exist. QA (4) is the
		/// tab selected on first focus.
		/// </summary>
		private const int TAB_IDX_CHAMP_ADD = 0;
		private const int TAB_IDX_CHAMP_EDIT = 1;
		private const int TAB_IDX_GEAR_ADD = 2;
		private const int TAB_IDX_GEAR_EDIT = 3;
		private const int TAB_IDX_QA = 4;
		private const int TAB_IDX_DEV = 5;
		private const int TAB_IDX_GACHA = 6;
		/// <summary>
		/// The three bridges are fetched from Root in Init, so Init must run before any handler
		/// that uses them.
		/// </summary>
		private InventoryBridge _inventoryBridge;
		private PlayerProfileBridge _profileBridge;
		private MissionBridge       _missionBridge;

		/// <summary>
		/// Read only by RefreshDisplay, which shows the matching champion button holder when the
		/// value is non-null and its tab is active.
		/// </summary>
		private ChampionVO _targetChampEdited;
		private ChampionVO _targetChampAdded;
		/// <summary>
		/// The inventory gear chosen in the Edit Gear tab, and the target of the remove and
		/// power-up requests. It is cleared when a filter changes in that tab, when the last
		/// selection is removed, and after every gear request completes.
		/// </summary>
		private GearVO     _targetGear;

		/// <summary>
		/// Compared with list_tabs.SelectedIndex so that selecting the tab already shown doesn't
		/// rebuild it. It starts at the int default of 0.
		/// </summary>
		private int _currentTabIndex;

		/// <summary>
		/// HeroID of the last tapped gacha portrait. It is spawned once the lightning sequence
		/// finishes.
		/// </summary>
		private string _gachaHeroId;
		/// <summary>
		/// Created on the first gacha tap and reused for later taps. RefreshDisplay destroys it and
		/// sets it to null when another tab is shown.
		/// </summary>
		private EmbeddedAnimatorComponent _lightningVfx;
		private AnimationBridge _animationBridge;
		/// <summary>
		/// Three parallel queues holding one entry per clip. PlayLightningAnimation dequeues from
		/// all three at once, so every clip must be enqueued into each queue in the same order.
		/// </summary>
		private readonly Queue<string> _lightningAnimationClips        = new Queue<string>();
		private readonly Queue<int>    _lightningAnimationRepeatCounts = new Queue<int>();
		private readonly Queue<float>  _lightningAnimationTimeScales   = new Queue<float>();
		/// <summary>
		/// Number of clipEnd events still expected for the current clip before the next clip is
		/// dequeued.
		/// </summary>
		private int    _lightningAnimationRepeatCount;

		/// <summary>
		/// The container for the Add Champ, Edit Champ, QA or Dev tab. It is detached from its
		/// parent when another tab is picked.
		/// </summary>
		private ContainerBase      mc_currentTab;
		private Sprite             mc_backgroundOfTop;
		private ScrollableListBase list_tabs;
		private ScrollableListBase list_gachaChampions;
		private ScrollableListBase list_inventoryGears;
		private SimpleButton       btn_addGearTen;
		private ListBase           list_gearSet;
		private ListBase           list_gearSlot;
		private ListBase           list_gearRarity;
		private ListBase           list_gearStar;
		private ListBase           list_gearLevel;
		private SimpleButton       btn_gearMainStatRandom;
		private ListBase           list_gearMainStat;
		private SimpleButton       btn_gearSubStatRandom;
		private ListBase           list_gearSubStat;
		private Sprite             mc_allChampBtnHolder;
		private Sprite             mc_inventoryChampBtnHolder;
		private TooltipBackground  mc_btnHolderBg;
		private ShopGearDetailBody mc_gearDetail;
		private ShopGearDetailBody mc_gearPreview;

		/// <summary>
		/// Duration given to the TweenMax.To timer before the camera pans to the side. The UI comes
		/// back after this value plus 1500.
		/// </summary>
		public int DebugTimeSlideOffset { get; set; } = 2500;

		public int DebugTimeInfoOffset {  get; set; } = 1800;

		public Cheat()
		{
			TitleStrId = "Cheat";
			Name = "menu_cheat";
		}

		//
		// @INIT
		//
		protected override void Init() {
			// Builds every control once. Event wiring is left to RegisterFocusedListeners, so
			// nothing reacts until the menu gains focus.
			base.Init();

			this._inventoryBridge = Root.GetBridge<InventoryBridge>();
			this._missionBridge = Root.GetBridge<MissionBridge>();
			this._profileBridge = Root.GetBridge<PlayerProfileBridge>();

			// Hidden while a gacha animation plays and shown again by PlayChampSpwanAnimation.
			mc_backgroundOfTop = new BitmapBase(Assets.commonMisc.bottom_frame)
			{
				Name = "mc_backgroundOfTop",
				Y = 112f
			};
			AddChild(mc_backgroundOfTop);

			//
			// @list_tabs
			//

			var viewportTabsList = new Rectangle(0f, 0f, 1952f, 144f);

			// The same rectangle is passed twice, so the horizontal tab strip uses one area for
			// both rectangle arguments. It is masked and not looped.
			list_tabs = new ScrollableListBase(ListStrategies.Horizontal,
															typeof(CommonTabButton),
															viewportTabsList,
															viewportTabsList,
															itemScale: 1f,
															indexIncrement: 1,
															horizontalSpacing: 0f, verticalSpacing: 2f,
															looped: false) {
				Name  = "list_tabs",
				X     = 0,
				Y     = 86,
			};
			list_tabs.AddMask();
			list_tabs.SfxItemTap = "sfx_ui_tabs";

			AddChild(list_tabs);
			//
			// @list_gachaChampions
			//

			viewportTabsList = new Rectangle(0f, 0f, Global.Master.Width, 800f);

			// Portraits are laid out horizontally at 0.75 scale. Taps are handled through ItemTap,
			// not selection.
			list_gachaChampions = new ScrollableListBase(ListStrategies.Horizontal, typeof(ChampionPortraitItem), viewportTabsList, viewportTabsList,
														 itemScale: .75f,
														 indexIncrement: 5,
														 horizontalSpacing: 8f, verticalSpacing: 8f,
														 looped: false)
			{
				Name = "list_gachaChampions",
				X = 48.0f,
				Y = 260,
			};
			list_gachaChampions.AddMask();
			list_gachaChampions.MaxSelectableItems = 0;
			list_gachaChampions.DeselectOldest = true;
			list_gachaChampions.DeselectWhenSelected = true;
			AddChild(list_gachaChampions);

			//
			// @list_gears
			//
			viewportTabsList = new Rectangle(0.0f, 0.0f
										, 1350f
										, Global.Master.Bottom - 280f - 10f);
			// The viewport height is Global.Master.Bottom minus 290. At Y 280 this ends the list
			// 10 above the bottom edge. Only one gear can be selected at a time.
			list_inventoryGears = new ScrollableListBase(ListStrategies.Vertical,
														 typeof(GearDetailItem),
														 viewportTabsList,
														 new Rectangle(0.0f, 25f
																	   , 900f
																	   , (Global.Master.Bottom - 280f - 10f)),
														 itemScale: 1f,
														 indexIncrement: 8,
														 horizontalSpacing: 30f, verticalSpacing: 20f,
														 looped: false) {
				Name = "list_inventoryGears",
				X = 640f,
				Y = 280f,
				MaxSelectableItems = 1,
				DeselectOldest = true,
				DeselectWhenSelected = true
			};
			list_inventoryGears.AddMask();
			AddChild(list_inventoryGears);

			//
			// @mc_btnHolderBg
			//

			mc_btnHolderBg = new TooltipBackground(290f, 105f, 30f, 30f,
												   0xFF8892C8u,
												   0xFFEAECF6u,
												   3f,
			                                       TooltipBackground.Pivot.LEFT,
												   20f, 20f, 0.5f) {
													   Name = "mc_btnHolderBg"
													 };
			// Draw is called before Width is read, and X then shifts the background left by half
			// its width and right by 10.
			mc_btnHolderBg.Draw();
			mc_btnHolderBg.X = -mc_btnHolderBg.Width * 0.5f + 10f;

			//
			// @mc_allChampBtnHolder
			//

			mc_allChampBtnHolder = new Sprite() { Name = "mc_allChampBtnHolder" };
			mc_allChampBtnHolder.AddChild(mc_btnHolderBg);
			AddChild(mc_allChampBtnHolder);

			//
			// @mc_invChampBtnHolder
			//

			mc_inventoryChampBtnHolder = new Sprite() { Name = "mc_inventoryChampBtnHolder" };
			// The mc_btnHolderBg field is reassigned to a second, taller background. After Init
			// the field refers to the inventory holder's background, and the first background
			// stays only as a child of mc_allChampBtnHolder.
			mc_btnHolderBg = new TooltipBackground(290f, 605f, 30f, 30f,
												   0xFF8892C8u,
												   0xFFEAECF6u,
												   3f,
			                                       TooltipBackground.Pivot.LEFT,
												   20f, 20f, 0.5f) {
													   Name = "mc_btnHolderBg"
													 };
			mc_btnHolderBg.Draw();
			mc_btnHolderBg.X = -mc_btnHolderBg.Width * 0.5f + 10f;
			mc_inventoryChampBtnHolder.AddChild(mc_btnHolderBg);
			AddChild(mc_inventoryChampBtnHolder);

			// Shown only on the Add Gear tab. It asks the bridge for ten random gears.
			btn_addGearTen = new SimpleButton(Assets.commonButton.btn_large_blue) {
				Name  = "btn_addGearTen",
				Label = "Give 10 Gear",
				ScaleX = 0.75f,
				ScaleY = 0.75f,
				X     = 50f,
				Y     = 1050f
			};
			AddChild(btn_addGearTen);

			// Filter columns sit in a row, each 165 to the right of the previous one. Set is at
			// 58, slot at 223, rarity at 388, star at 553, level at 718, main stat at 883 and sub
			// stat at 1048. Both Random buttons sit at Y 262 above their stat columns, which start
			// at 318.
			float scale = 0.65f;
			float gapX  = 165f;
			// Each ListBase builds its buttons through a CreateItemFunction. OnFocusIn sets the
			// item counts that decide how many buttons each column gets.
			list_gearSet = new ListBase(typeof(SimpleButton))
						   {
							   Name                = "list_gearSet",
							   CreateItemFunction = GearSetCreateItemHandler,
							   X                  = 58f,
							   Y                  = 262f,
							   ScaleX = scale,
							   ScaleY = scale
						   };
			AddChild(list_gearSet);

			list_gearSlot = new ListBase(typeof(SimpleButton))
							{
								Name = "list_gearSlot",
								CreateItemFunction = GearSlotCreateItemHandler,
								X                  = list_gearSet.X + gapX,
								Y                  = 262f,
								ScaleX = scale,
								ScaleY = scale
							};
			AddChild(list_gearSlot);

			list_gearRarity = new ListBase(typeof(SimpleButton))
							  {
								  Name = "list_gearRarity",
								  CreateItemFunction = GearRarityCreateItemHandler,
								  X                  = list_gearSlot.X + gapX,
								  Y                  = 262f,
								  ScaleX = scale,
								  ScaleY = scale
							  };
			AddChild(list_gearRarity);

			list_gearStar = new ListBase(typeof(SimpleButton))
							{
								Name = "list_gearStar",
								CreateItemFunction = GearStarCreateItemHandler,
								X                  = list_gearRarity.X + gapX,
								Y                  = 262f,
								ScaleX = scale,
								ScaleY = scale
							};
			AddChild(list_gearStar);

			// No index is selected here or in OnFocusIn, so the level column starts empty.
			// TakeBtnTouchEndHandler then sends a null level.
			list_gearLevel = new ListBase(typeof(SimpleButton))
							 {
								 Name = "list_gearLevel",
								 CreateItemFunction = GearLevelCreateItemHandler,
								 X                  = list_gearStar.X + gapX,
								 Y                  = 318f,
								 ScaleX = scale,
								 ScaleY = scale,
								 DeselectWhenSelected = true
							 };
			AddChild(list_gearLevel);

			btn_gearMainStatRandom = new SimpleButton(Assets.commonButton.btn_small)
									 {
										 Name = "btn_gearMainStatRandom",
										 ScaleX = scale * 0.9f,
										 ScaleY = scale * 0.9f,
										 X      = list_gearLevel.X + gapX,
										 Y      = 262f,
										 Label  = "Random"
									 };
			AddChild(btn_gearMainStatRandom);

			// The main and sub stat columns share GearStatCreateItemHandler, so both list the same
			// fifteen stats, indexes 0 to 14.
			list_gearMainStat = new ListBase(typeof(SimpleButton))
								{
									Name               = "list_gearMainStat",
									CreateItemFunction = GearStatCreateItemHandler,
									X                  = list_gearLevel.X + gapX,
									Y                  = 318f,
									ScaleX = scale * 0.9f,
									ScaleY = scale * 0.9f,
									DeselectWhenSelected = true
								};
			AddChild(list_gearMainStat);

			btn_gearSubStatRandom = new SimpleButton(Assets.commonButton.btn_small)
									{
										Name = "btn_gearSubStatRandom",
										ScaleX = scale * 0.9f,
										ScaleY = scale * 0.9f,
										X      = list_gearMainStat.X + gapX,
										Y      = 262f,
										Label  = "Random"
									};
			AddChild(btn_gearSubStatRandom);

			// Up to five sub stats can be picked. TakeBtnTouchEndHandler sends each selected index
			// as one sub stat.
			list_gearSubStat = new ListBase(typeof(SimpleButton))
							   {
								   Name               = "list_gearSubStat",
								   CreateItemFunction = GearStatCreateItemHandler,
								   X                  = list_gearMainStat.X + gapX,
								   Y                  = 318f,
								   ScaleX             = scale * 0.9f,
								   ScaleY             = scale * 0.9f,
								   MaxSelectableItems = 5,
								   DeselectWhenSelected = true
							   };
			AddChild(list_gearSubStat);

			// Shows the fake gear built from the filter columns on the Add Gear tab. Only its
			// remove button stays active. It is relabelled and wired to TakeBtnTouchEndHandler, so
			// it adds the gear instead of removing it.
			mc_gearDetail = new ShopGearDetailBody()
							{
								Name = "mc_gearDetail"
							};
			// Right-aligned 90 in from the master right edge, and vertically centred then raised
			// by 60.
			mc_gearDetail.X = Global.Master.Right - mc_gearDetail.Width - 90f;
			mc_gearDetail.Y = Global.Master.Height * 0.5f - mc_gearDetail.Height * 0.5f - 60;
			mc_gearDetail.ScaleX = 1.0f;
			mc_gearDetail.ScaleY = 1.0f;
			mc_gearDetail.ButtonClose.Visible = false;
			mc_gearDetail.ButtonEquip.Visible = false;
			mc_gearDetail.ButtonPowerUp.Visible = false;
			mc_gearDetail.ButtonSell.Visible = false;
			mc_gearDetail.ButtonRemove.Label = "Take it!";
			AddChild(mc_gearDetail);

			// Preview of the inventory gear selected on the Edit Gear tab. Equip is relabelled to
			// run the full power-up, and Remove sends a remove request. Its X and Y are
			// overwritten on every selection.
			mc_gearPreview = new ShopGearDetailBody()
							{
								Name = "mc_gearPreview",
								X = 1520f,
								Y = 420f,
								ScaleX = 0.7f,
								ScaleY = 0.7f
							};
			mc_gearPreview.ButtonClose.Visible = false;
			mc_gearPreview.ButtonSell.Visible = false;
			mc_gearPreview.ButtonPowerUp.Label = "Power Up";
			mc_gearPreview.ButtonEquip.Label = "Full Power";
			mc_gearPreview.ButtonRemove.Label = "Remove";
			AddChild(mc_gearPreview);
		}

		protected override void Destroy()
		{
			// RefreshDisplay already runs this cleanup and clears the fields when another tab is
			// shown. So here the fields are still set only if the menu is destroyed while the
			// gacha tab was active.
			base.Destroy();

			if (_lightningVfx != null)
			{
				_lightningVfx.EventHandlers -= LightningEndHandlers;
				_lightningVfx.GameObject.Destroy();
			}
			if (_animationBridge != null)
			{
				_animationBridge.UnspawnCharacterAt(CharacterPosition.Gacha);
				_animationBridge.SetCurrentRoom(RoomTypes.Gacha, true);
			}
		}

		protected override void RegisterFocusedListeners()
		{
			// Every handler added here has a matching removal in UnregisterFocusedListeners. Keep
			// the two lists paired, or handlers will pile up across focus changes.
			base.RegisterFocusedListeners();
			list_tabs.ItemData   += TabsItemDataHandler;
			list_tabs.ItemSelect += OnTabsItemSelectedHandler;
			list_tabs.ItemDeselect += TabsItemDeselectionHandler;

			list_inventoryGears.ItemData += InventoryGearsItemDataHandler;
			list_inventoryGears.ItemSelect += InventoryGearsItemSelectHandler;
			list_inventoryGears.ItemDeselect += InventoryGearsItemDeselectHandler;

			list_gachaChampions.ItemData += GachaChampionsItemDataHandler;
			list_gachaChampions.ItemTap += GachaChampionsItemTapHandler;

			mc_gearPreview.ButtonPowerUp.TouchEnd += PowerUpBtnTouchEndHandler;
			mc_gearPreview.ButtonEquip.TouchEnd += FullPowerUpBtnTouchEndHandler;
			mc_gearPreview.ButtonRemove.TouchEnd += RemoveGearBtnTouchEndHandler;

			mc_gearDetail.ButtonRemove.TouchEnd += TakeBtnTouchEndHandler;

			btn_addGearTen.TouchEnd += AddGearTenTouchEndHandler;

			list_gearSet.ItemSelect    += FilterItemSelectHandler;
			list_gearSet.ItemDeselect  += FilterItemDeselectHandler;
			list_gearSlot.ItemSelect   += FilterItemSelectHandler;
			list_gearSlot.ItemDeselect += FilterItemDeselectHandler;
			list_gearRarity.ItemSelect += FilterItemSelectHandler;
			list_gearRarity.ItemDeselect += FilterItemDeselectHandler;
			list_gearStar.ItemSelect     += FilterItemSelectHandler;
			list_gearStar.ItemDeselect   += FilterItemDeselectHandler;
			list_gearLevel.ItemSelect    += FilterItemSelectHandler;
			list_gearLevel.ItemDeselect  += FilterItemDeselectHandler;
			list_gearMainStat.ItemSelect += FilterItemSelectHandler;
			list_gearMainStat.ItemDeselect += FilterItemDeselectHandler;
			list_gearSubStat.ItemSelect  += FilterItemSelectHandler;
			list_gearSubStat.ItemDeselect  += FilterItemDeselectHandler;

			btn_gearMainStatRandom.TouchEnd  += GearMainStatRandomTouchEndHandler;
			btn_gearSubStatRandom.TouchEnd  += GearSubStatRandomTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			// Mirrors RegisterFocusedListeners one for one.
			list_tabs.ItemData        -= TabsItemDataHandler;
			list_tabs.ItemSelect      -= OnTabsItemSelectedHandler;
			list_tabs.ItemDeselect    -= TabsItemDeselectionHandler;

			list_inventoryGears.ItemData -= InventoryGearsItemDataHandler;
			list_inventoryGears.ItemSelect    -= InventoryGearsItemSelectHandler;
			list_inventoryGears.ItemDeselect  -= InventoryGearsItemDeselectHandler;

			list_gachaChampions.ItemTap -= GachaChampionsItemTapHandler;
			list_gachaChampions.ItemData -= GachaChampionsItemDataHandler;

			mc_gearPreview.ButtonPowerUp.TouchEnd -= PowerUpBtnTouchEndHandler;
			mc_gearPreview.ButtonEquip.TouchEnd -= FullPowerUpBtnTouchEndHandler;
			mc_gearPreview.ButtonRemove.TouchEnd -= RemoveGearBtnTouchEndHandler;

			mc_gearDetail.ButtonRemove.TouchEnd -= TakeBtnTouchEndHandler;

			btn_addGearTen.TouchEnd -= AddGearTenTouchEndHandler;

			list_gearSet.ItemSelect    -= FilterItemSelectHandler;
			list_gearSet.ItemDeselect  -= FilterItemDeselectHandler;
			list_gearSlot.ItemSelect   -= FilterItemSelectHandler;
			list_gearSlot.ItemDeselect -= FilterItemDeselectHandler;
			list_gearRarity.ItemSelect -= FilterItemSelectHandler;
			list_gearRarity.ItemDeselect -= FilterItemDeselectHandler;
			list_gearStar.ItemSelect     -= FilterItemSelectHandler;
			list_gearStar.ItemDeselect   -= FilterItemDeselectHandler;
			list_gearLevel.ItemSelect    -= FilterItemSelectHandler;
			list_gearLevel.ItemDeselect  -= FilterItemDeselectHandler;
			list_gearMainStat.ItemSelect -= FilterItemSelectHandler;
			list_gearMainStat.ItemDeselect -= FilterItemDeselectHandler;
			list_gearSubStat.ItemSelect  -= FilterItemSelectHandler;
			list_gearSubStat.ItemDeselect  -= FilterItemDeselectHandler;

			btn_gearMainStatRandom.TouchEnd  -= GearMainStatRandomTouchEndHandler;
			btn_gearSubStatRandom.TouchEnd   -= GearSubStatRandomTouchEndHandler;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// Pops the menu when there is no profile or the profile isn't a developer.
			if (Root.Profile == null ||
			    !Root.Profile.IsDeveloper)
			{
				MenuStack.Pop();
			}

			// One-time setup on the first focus. Item counts are one larger than the value range
			// wherever index 0 means All. Set has 12 buttons (All plus 11 types), slot has 7 (All
			// plus Slot1 to Slot6), rarity has 6 (All plus 5 rarities), and star has 7 (All plus
			// Tier 1 to Tier 6). Level has 6 buttons (0 to 15 in steps of 3), and each stat column
			// has 15.
			if (IsDataUpToDate == false)
			{
				IsDataUpToDate = true;
				list_tabs.ItemCount = 7;
				list_tabs.SelectedIndex = TAB_IDX_QA;

				list_gearSet.ItemCount     = 12;
				list_gearSet.SelectedIndex = 1;
				list_gearSlot.ItemCount    = 7;
				list_gearSlot.SelectedIndex = 1;
				list_gearRarity.ItemCount = 6;
				list_gearRarity.SelectedIndex = 1;
				list_gearStar.ItemCount = 7;
				list_gearStar.SelectedIndex = 0;
				list_gearLevel.ItemCount = 6;
				list_gearMainStat.ItemCount = 15;
				list_gearSubStat.ItemCount = 15;

				RefreshData();
				RefreshDisplay();
			}

			// When no tutorial is running, the tutorial layer and the alert blocker are switched
			// off while the menu has focus. OnFocusOut restores them under the same check.
			if (TutorialBridgeRef.IsTutorialRunning == false)
			{
				Root.LayerTutorial.Visible = false;
				TutorialBridgeRef.RegisterExceptionTarget(Root.GetControl<FreemiumBar>());
				Root.GetControl<GenericAlert>().ShowBlocker = false;
			}
		}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.OnFocusOut(sender, e);

			if (TutorialBridgeRef.IsTutorialRunning == false)
			{
				Root.LayerTutorial.Visible = true;
				TutorialBridgeRef.UnregisterExceptionTarget(Root.GetControl<FreemiumBar>());
				Root.GetControl<GenericAlert>().ShowBlocker = true;
			}
		}

		#region Pushing and Popping Events

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
		}
		#endregion
		
		/// <summary>
		/// Index 0 is the All button. Index n is labelled with GearSetData.Type value n-1, so index
		/// 3 shows type 2, matching the minus one applied in RefreshData. Buttons stack downward,
		/// with Y equal to index times button height plus 5.
		/// </summary>
		private DisplayObject GearSetCreateItemHandler(int itemIndex, params object[] args)
		{
			var button = new SimpleButton(Assets.commonButton.btn_small);
			int btn_offset = 5;
			button.Name = "item_" + itemIndex;
			if (itemIndex == 0)
			{
				button.Label = "All";
			}
			else
			{
				GearSetData.Type type = (GearSetData.Type)(itemIndex - 1);
				button.Label = type.ToString();
			}
			button.Y = itemIndex * button.Height + btn_offset;
			return button;
		}
		
		/// <summary>
		/// Index n shows "Slot{n}", so index 2 reads Slot2. RefreshData turns that into slot index
		/// 1.
		/// </summary>
		private DisplayObject GearSlotCreateItemHandler(int itemIndex, params object[] args)
		{
			var button = new SimpleButton(Assets.commonButton.btn_small);
			int btn_offset = 5;
			button.Name = "item_" + itemIndex;
			if (itemIndex == 0)
			{
				button.Label = "All";
			}
			else
			{
				button.Label = $"Slot{itemIndex}";
			}
			button.Y = itemIndex * button.Height + btn_offset;
			return button;
		}

		/// <summary>
		/// Same layout as the set column. Index n is labelled with Rarity.Type value n-1.
		/// </summary>
		private DisplayObject GearRarityCreateItemHandler(int itemIndex, params object[] args)
		{
			var button = new SimpleButton(Assets.commonButton.btn_small);
			int btn_offset = 5;
			button.Name = "item_" + itemIndex;
			if (itemIndex == 0)
			{
				button.Label = "All";
			}
			else
			{
				Rarity.Type type = (Rarity.Type)(itemIndex - 1);
				button.Label = type.ToString();
			}
			button.Y = itemIndex * button.Height + btn_offset;
			return button;
		}
		
		/// <summary>
		/// Index n shows "Tier n". RefreshData passes n-1 as the star, and unlike the other columns
		/// that value is not clamped at zero.
		/// </summary>
		private DisplayObject GearStarCreateItemHandler(int itemIndex, params object[] args)
		{
			var button = new SimpleButton(Assets.commonButton.btn_small);
			int btn_offset = 5;
			button.Name = "item_" + itemIndex;
			if (itemIndex == 0)
			{
				button.Label = "All";
			}
			else
			{
				button.Label = $"Tier {itemIndex}";
			}
			button.Y = itemIndex * button.Height + btn_offset;
			return button;
		}
		
		/// <summary>
		/// Index 0 reads Level0. Index n reads Level 3n, so index 5 shows Level 15. This matches
		/// the SelectedIndex * 3 used in TakeBtnTouchEndHandler.
		/// </summary>
		private DisplayObject GearLevelCreateItemHandler(int itemIndex, params object[] args)
		{
			var button = new SimpleButton(Assets.commonButton.btn_small);
			int btn_offset = 5;
			button.Name = "item_" + itemIndex;
			if (itemIndex == 0)
			{
				button.Label = $"Level{0}";
			}
			else
			{
				button.Label = $"Level {itemIndex * 3}";
			}
			button.Y = itemIndex * button.Height + btn_offset;
			return button;
		}
		
		/// <summary>
		/// The index is cast straight to GearStatsType, and the label is the enum name up to its
		/// first underscore. A name with no underscore is shown in full.
		/// </summary>
		private DisplayObject GearStatCreateItemHandler(int itemIndex, params object[] args)
		{
			var button = new SimpleButton(Assets.commonButton.btn_small);
			int btn_offset = 5;
			button.Name = "item_" + itemIndex;
			button.Label = ((GearStatsType)itemIndex).ToString().Split('_')[0];
			button.Y = itemIndex * button.Height + btn_offset;
			return button;
		}
		
		/// <summary>
		/// Tints the chosen filter button. On Edit Gear the inventory selection and target gear are
		/// dropped, because the filtered list will hold different gear at the same indexes. On Add
		/// Gear the refresh rebuilds the fake gear from the new choice.
		/// </summary>
		private void FilterItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			Colorize.Tint(e.DisplayItem as SimpleButton, 0xFF0033U,20);
			int tabIndex = list_tabs.SelectedIndex;
			switch (tabIndex)
			{
				case TAB_IDX_GEAR_ADD:
					break;
				case TAB_IDX_GEAR_EDIT:
					list_inventoryGears.SelectedIndex = -1;
					_targetGear                       = null;
					break;
			}
			RefreshData();
			RefreshDisplay();
		}
		
		/// <summary>
		/// Resets the colour transform to identity, which undoes the tint from
		/// FilterItemSelectHandler.
		/// </summary>
		private void FilterItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as SimpleButton).ColorTransform = ColorTransform.Identity;
		}

		/// <summary>
		/// Clears the main stat column. With nothing selected, TakeBtnTouchEndHandler sends
		/// (GearStatsType)(-1) as the main stat.
		/// </summary>
		private void GearMainStatRandomTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			list_gearMainStat.SelectedIndex = -1;
		}
		
		/// <summary>
		/// Clears the sub stat column. TakeBtnTouchEndHandler then sends a null sub stat list.
		/// </summary>
		private void GearSubStatRandomTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			list_gearSubStat.SelectedIndex = -1;
		}

		#region Tabs Methods
		/// <summary>
		/// Labels each tab button by index and highlights the one matching the current selection.
		/// The default label would apply only to indexes above 6, which the count of 7 never
		/// produces.
		/// </summary>
		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var btn = e.DisplayItem as CommonTabButton;
			btn.IsSelected = list_tabs.SelectedIndex == e.ItemIndex;
			switch (e.ItemIndex)
			{
				case TAB_IDX_CHAMP_ADD:
					btn.Label = "Add Champ";
					break;
				case TAB_IDX_CHAMP_EDIT:
					btn.Label = "Edit Champ";
					break;
				case TAB_IDX_GEAR_ADD:
					btn.Label = "Add Gear";
					break;
				case TAB_IDX_GEAR_EDIT:
					btn.Label = "Edit Gear";
					break;
				case TAB_IDX_QA:
					btn.Label = "QA";
					break;
				case TAB_IDX_DEV:
					btn.Label = "Dev";
					break;
				case TAB_IDX_GACHA:
					btn.Label = "Gacha Ani";
					break;
				default:
					btn.Label = "Cheat";
					break;
			}
		}

		/// <summary>
		/// The champion holder is hidden on every tab select, and RefreshDisplay decides later
		/// whether it comes back. When the tab actually changes, the old container is detached and
		/// a new instance is built for the champion, QA and Dev tabs, so their state is not kept
		/// between visits. The gear tabs reuse the shared filter columns instead.
		/// </summary>
		private void OnTabsItemSelectedHandler(object sender, ListViewItemEventArgs e)
		{
			var btn = e.DisplayItem as CommonTabButton;
			if (btn != null)
				btn.IsSelected = true;

			mc_allChampBtnHolder.Visible = false;

			if (_currentTabIndex != list_tabs.SelectedIndex)
			{
				mc_currentTab?.Parent?.RemoveChild(mc_currentTab);
				_currentTabIndex = list_tabs.SelectedIndex;
				switch (_currentTabIndex)
				{
					case TAB_IDX_CHAMP_ADD:
						var champAddTab = new ChampionAddTab();
						mc_currentTab   = champAddTab;
						AddChild(mc_currentTab);
						champAddTab.RefreshData();
						champAddTab.RefreshDisplay();
						break;
					case TAB_IDX_CHAMP_EDIT:
						var champEditTab = new ChampionEditTab();
						mc_currentTab    = champEditTab;
						AddChild(mc_currentTab);
						champEditTab.RefreshData();
						champEditTab.RefreshDisplay();
						break;
					// Fake gear needs concrete values, so star is forced to Tier 1, and set, slot
					// and rarity leave All for their first real entry. For example, set index 0
					// becomes 1, which is type 0. The All buttons are then hidden.
					case TAB_IDX_GEAR_ADD:
						list_gearStar.SelectedIndex =1;
						list_gearSet.SelectedIndex = list_gearSet.SelectedIndex == 0 ? 1 : list_gearSet.SelectedIndex;
						list_gearSlot.SelectedIndex = list_gearSlot.SelectedIndex == 0 ? 1 : list_gearSlot.SelectedIndex;
						list_gearRarity.SelectedIndex = list_gearRarity.SelectedIndex == 0 ? 1 : list_gearRarity.SelectedIndex;
						list_gearSet.GetItemByDataIndex(0).Visible = false;
						list_gearSlot.GetItemByDataIndex(0).Visible = false;
						list_gearRarity.GetItemByDataIndex(0).Visible = false;
						list_gearStar.GetItemByDataIndex(0).Visible = false;
						break;
					// Resets set, slot and rarity to All and shows their All buttons, so the
					// inventory list starts unfiltered.
					case TAB_IDX_GEAR_EDIT:
						list_gearSet.SelectedIndex = 0;
						list_gearSlot.SelectedIndex = 0;
						list_gearRarity.SelectedIndex = 0;
						list_gearSet.GetItemByDataIndex(0).Visible = true;
						list_gearSlot.GetItemByDataIndex(0).Visible = true;
						list_gearRarity.GetItemByDataIndex(0).Visible = true;
						break;
					case TAB_IDX_QA:
						mc_currentTab = new QualityAssuranceTab();
						AddChild(mc_currentTab);
						break;
					case TAB_IDX_DEV:
						mc_currentTab = new DeveloperTab();
						AddChild(mc_currentTab);
						break;
				}
				// Shows whichever container mc_currentTab holds, then runs RefreshData and
				// RefreshDisplay for the new tab index.
				mc_currentTab?.Show();
				RefreshData();
				RefreshDisplay();
			}
		}
		
		private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
		{
			var btn = e.DisplayItem as CommonTabButton;
			if (btn != null)
				btn.IsSelected = false;
		}
		#endregion
		
		#region InventoryGears Methods
		private void InventoryGearsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			// Uses the same raw filter indexes, with 0 meaning All, as RefreshInventoryGearsData
			// uses to count items. The count and the per-index lookup must agree or items go
			// missing.
			GearVO gearVO = _inventoryBridge.DebugGetGear(
				index: e.ItemIndex, 
				gearSetIndex: list_gearSet.SelectedIndex, 
				slotIndex: list_gearSlot.SelectedIndex, 
				rarityIndex: list_gearRarity.SelectedIndex);
			var itemControl          = (GearItem)e.DisplayItem;
			itemControl.GearVO       = gearVO;
			itemControl.MouseChildren = true;
			itemControl.MouseEnabled = true;
			// Recomputed on every data bind, so a reused control reflects the real selection and
			// not the highlight of its previous index.
			itemControl.IsSelected   = list_inventoryGears.SelectedIndexes.Contains(e.ItemIndex);
		}
		
		/// <summary>
		/// Stores the gear and places the preview beside the tapped item. It goes to the item's
		/// right when the item's right edge is under 1500, otherwise to its left. For example, a
		/// right edge of 1200 gives X 1200, while a right edge of 1600 gives X equal to the item's
		/// left edge minus the preview width. It is centred vertically on the item.
		/// </summary>
		private void InventoryGearsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			var itemControl = (GearItem)e.DisplayItem;
			if (itemControl != null)
			{
				itemControl.IsSelected = true;
			}
			_targetGear            = itemControl.GearVO;
			mc_gearPreview.GearVO  = _targetGear;
			mc_gearPreview.ButtonEquip.Visible = true;
			var rect = itemControl.GetBounds(this);
			mc_gearPreview.X       = rect.Right < 1500 ?rect.Right: rect.Left - mc_gearPreview.Width;
			mc_gearPreview.Y       = rect.Center.Y - mc_gearPreview.Height * 0.5f;
			RefreshDisplay();
		}

		private void InventoryGearsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			if (e.DisplayItem is GearItem itemControl)
			{
				itemControl.IsSelected = false;
			}
			// The target gear is dropped only when no index remains selected.
			if (list_inventoryGears.SelectedIndex < 0)
			{
				_targetGear = null;
			}
			RefreshDisplay();
		}

		private void AddGearTenTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The transaction name must match the one ended in callback. The list is not refreshed
			// on completion.
			Root.GetControl<Throbber>().TransactionBegin("CheatAddTenGearsTransaction", null, true);
			_inventoryBridge.DebugAddRandomGears(10, callback);
		}

		private void callback(UserInterfaceRequestResponse response)
		{
			Root.GetControl<Throbber>().TransactionEnd("CheatAddTenGearsTransaction");
		}
		#endregion

		#region GachaChampions Methods
		private void GachaChampionsItemDataHandler(object sender, ListViewItemEventArgs e) {
			var item = e.DisplayItem as ChampionPortraitItem;
			item.ShowDebugName = true;
			// Reads the full champion list with arguments 0, 0 and false, the same ones
			// RefreshGacahChampionsData passes when counting.
			item.ChampionVO = _inventoryBridge.DebugGetChampionFromAllList(e.ItemIndex, 0, 0, false);
		}

		/// <summary>
		/// On the first tap, the handler fetches the animation bridge, switches to the gacha room
		/// and awaits a see-through background. On later taps it only unspawns the previous
		/// champion. The tab strip, portrait list, top background and FreemiumBar are hidden until
		/// PlayChampSpwanAnimation restores them.
		/// </summary>
		private async void GachaChampionsItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionPortraitItem item = e.DisplayItem as ChampionPortraitItem;
			_gachaHeroId = item.ChampionVO.HeroID;
			if (_animationBridge == null)
			{
				_animationBridge = Root.GetBridge<AnimationBridge>();
				_animationBridge.SetCurrentRoom(RoomTypes.Gacha, true);
				await Root.GetControl<Background>().SetBackground(BackgroundType.SeeThrough);
			}
			else
			{
				_animationBridge.UnspawnCharacterAt(CharacterPosition.Gacha);
			}
			Root.GetControl<FreemiumBar>().Visible = false;
			list_tabs.Visible = false;
			list_gachaChampions.Visible = false;
			mc_backgroundOfTop.Visible = false;
			if (_lightningVfx == null)
			{
				// Spawned once and set not to loop, so each clip ends and raises the clipEnd event
				// that drives the sequence.
				_lightningVfx = await _animationBridge.SpawnVFXAt(1, "Templates/vfx/menus/gacha/001_vfx_gacha_summon_common/vfx_gacha_summon_common.tx", new Vector3(0.0f, -0.01f, -0.6f));
				_lightningVfx.Loop = false;
			}
			// Subscribed on each tap. LightningEndHandlers removes it when the last queued clip
			// ends.
			_lightningVfx.EventHandlers += LightningEndHandlers;
			// The champion's Star value picks the clip chain. Stars 0 and 1 play turnon_001 then
			// idleon. Star 2 adds summon_001, star 3 also adds summon_002, and stars 4 and 5 also
			// add summon_003. Every clip has a repeat count of 1 and a time scale of 1. Other star
			// values enqueue nothing and start no playback.
			switch (item.ChampionVO.Star)
			{
				case 0:
				{
					_lightningAnimationClips.Enqueue("turnon_001");
					_lightningAnimationClips.Enqueue("idleon");
					
					_lightningAnimationRepeatCounts.Enqueue(1);
					_lightningAnimationRepeatCounts.Enqueue(1);

					_lightningAnimationTimeScales.Enqueue(1);
					_lightningAnimationTimeScales.Enqueue(1);
					PlayLightningAnimation();
					break;
				}
				case 1:
				{
					_lightningAnimationClips.Enqueue("turnon_001");
					_lightningAnimationClips.Enqueue("idleon");

					_lightningAnimationRepeatCounts.Enqueue(1);
					_lightningAnimationRepeatCounts.Enqueue(1);

					_lightningAnimationTimeScales.Enqueue(1);
					_lightningAnimationTimeScales.Enqueue(1);
					PlayLightningAnimation();
					break;
				}
				case 2:
				{
					_lightningAnimationClips.Enqueue("turnon_001");
					_lightningAnimationClips.Enqueue("idleon");
					_lightningAnimationClips.Enqueue("summon_001");

					_lightningAnimationRepeatCounts.Enqueue(1);
					_lightningAnimationRepeatCounts.Enqueue(1);
					_lightningAnimationRepeatCounts.Enqueue(1);

					_lightningAnimationTimeScales.Enqueue(1);
					_lightningAnimationTimeScales.Enqueue(1);
					_lightningAnimationTimeScales.Enqueue(1);
					PlayLightningAnimation();
					break;
				}
				case 3:
				{
					_lightningAnimationClips.Enqueue("turnon_001");
					_lightningAnimationClips.Enqueue("idleon");
					_lightningAnimationClips.Enqueue("summon_001");
					_lightningAnimationClips.Enqueue("summon_002");

					_lightningAnimationRepeatCounts.Enqueue(1);
					_lightningAnimationRepeatCounts.Enqueue(1);
					_lightningAnimationRepeatCounts.Enqueue(1);
					_lightningAnimationRepeatCounts.Enqueue(1);

					_lightningAnimationTimeScales.Enqueue(1);
					_lightningAnimationTimeScales.Enqueue(1);
					_lightningAnimationTimeScales.Enqueue(1);
					_lightningAnimationTimeScales.Enqueue(1);
					PlayLightningAnimation();
					break;
				}
				case 4:
				case 5:
				{
					_lightningAnimationClips.Enqueue("turnon_001");
					_lightningAnimationClips.Enqueue("idleon");
					_lightningAnimationClips.Enqueue("summon_001");
					_lightningAnimationClips.Enqueue("summon_002");
					_lightningAnimationClips.Enqueue("summon_003");

					_lightningAnimationRepeatCounts.Enqueue(1);
					_lightningAnimationRepeatCounts.Enqueue(1);
					_lightningAnimationRepeatCounts.Enqueue(1);
					_lightningAnimationRepeatCounts.Enqueue(1);
					_lightningAnimationRepeatCounts.Enqueue(1);

					_lightningAnimationTimeScales.Enqueue(1);
					_lightningAnimationTimeScales.Enqueue(1);
					_lightningAnimationTimeScales.Enqueue(1);
					_lightningAnimationTimeScales.Enqueue(1);
					_lightningAnimationTimeScales.Enqueue(1);
					PlayLightningAnimation();
					break;
				}
			}
		}

		/// <summary>
		/// Dequeues one entry from each parallel queue and plays a camera animation with the same
		/// clip name. All three queues must be non-empty when this is called.
		/// </summary>
		private void PlayLightningAnimation()
		{
			_lightningVfx.CurrentClipName = _lightningAnimationClips.Dequeue();
			_lightningVfx.TimeScale = _lightningAnimationTimeScales.Dequeue();
			_animationBridge.PlayCameraAnimation(_lightningVfx.CurrentClipName, false);
			_lightningAnimationRepeatCount = _lightningAnimationRepeatCounts.Dequeue();
		}

		/// <summary>
		/// Each clipEnd lowers the repeat count. At zero, the next queued clip plays, or, if none
		/// is left, the end clip plays, the handler unsubscribes and the champion spawns. Above
		/// zero, the current clip name is reassigned to replay it. For example, a count of 2
		/// replays once and then advances.
		/// </summary>
		private void LightningEndHandlers(object sender, AnimatorEventArgs e)
		{
			if (e.Name == "clipEnd")
			{
				_lightningAnimationRepeatCount--;
				if (_lightningAnimationRepeatCount == 0)
				{
					if (_lightningAnimationClips.Count > 0)
					{
						PlayLightningAnimation();
					}
					else
					{
						_lightningVfx.CurrentClipName = "end";
						_animationBridge.PlayCameraAnimation("end", false);
						_lightningVfx.EventHandlers -= LightningEndHandlers;
						PlayChampSpwanAnimation();
					}
				}
				else
				{
					_lightningVfx.CurrentClipName = _lightningVfx.CurrentClipName;
				}
			}
		}

		private void PlayChampSpwanAnimation()
		{
			// Spawns the tapped hero with an egg-shake message.
			_animationBridge.SpawnCharacterAt(_gachaHeroId, 0, MorphemeMessage.EggShaking);

			UserInterface.Utilities.TweenDelegate cam_pan_back = (tween, param) =>
			{
				_animationBridge.PlayCameraAnimation((string)param, false);
			};
			UserInterface.Utilities.TweenDelegate cam_enable = (tween, param) =>
			{
				Root.GetControl<FreemiumBar>().Visible = true;
				list_tabs.Visible = true;
				list_gachaChampions.Visible = true;
				mc_backgroundOfTop.Visible = true;
			};
			// Both TweenMax.To calls only serve as timers through OnComplete. With the default
			// 2500, the camera pans to the side at 2500 and the hidden UI returns at 4000.
			TweenMax.To(this, DebugTimeSlideOffset, new { OnComplete = cam_pan_back, OnCompleteParam = "cam_to_side" });
			TweenMax.To(this, DebugTimeSlideOffset + 1500, new { OnComplete = cam_enable });
		}
		#endregion

		#region GearsEditor Methods
		private void RemoveGearBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Begins the shared gear transaction that OnDebugGearTransactionCompleteHandler ends.
			Root.GetControl<Throbber>().TransactionBegin("CheatGearTransaction", null, true);
			if (_targetGear != null)
			{
				_inventoryBridge.DebugRemoveGearRequest(_targetGear.UniqueID, callback: OnDebugGearTransactionCompleteHandler);
			}
		}
		
		private void PowerUpBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetControl<Throbber>().TransactionBegin("CheatGearTransaction", null,true);
			// Power-up request for the selected gear. It reads _targetGear.UniqueID directly.
			_inventoryBridge.DebugPowerUpGearRequest(_targetGear.UniqueID,  callback: OnDebugGearTransactionCompleteHandler);
		}
		
		private void FullPowerUpBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetControl<Throbber>().TransactionBegin("CheatGearTransaction", null, true);
			// Wired to the preview's Equip button, relabelled Full Power in Init.
			_inventoryBridge.DebugFullPowerUpGearRequest(_targetGear.UniqueID,  callback: OnDebugGearTransactionCompleteHandler);
		}
		
		/// <summary>
		/// Runs after any gear request. It drops the selection and target, recounts the filtered
		/// inventory so removed or changed gear is rebound, and ends the CheatGearTransaction begun
		/// by the button handlers.
		/// </summary>
		private void OnDebugGearTransactionCompleteHandler(bool result)
		{
			_targetGear                       = null;
			list_inventoryGears.SelectedIndex = -1;
			RefreshInventoryGearsData();
			RefreshDisplay();
			Root.GetControl<Throbber>().TransactionEnd("CheatGearTransaction");
		}
		
		private void TakeBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Set, slot, rarity and star come from the fake gear shown in mc_gearDetail, which
			// RefreshData built from the filter columns. Level and stats are read from the columns
			// below.
			GearVO gearVO = mc_gearDetail.GearVO;

			// Null when no level is picked, otherwise index times 3. For example, index 4 gives
			// level 12.
			int? level;
			if ( list_gearLevel.SelectedIndexes.Count == 0 )
				level = null;
			else
				level = list_gearLevel.SelectedIndex * 3;
			
			GearStatsType               mainStat;

			int[] mstat_vals = list_gearMainStat.SelectedIndexes.ToArray();
			if (  mstat_vals.Length == 0 ) // no main 
				mainStat = (GearStatsType)( -1 );
			else
				mainStat = (GearStatsType)list_gearMainStat.SelectedIndex;

			// Null when no sub stat is picked, otherwise one entry per selected index, in
			// SelectedIndexes order.
			List<GearStatsType> subStats = null;
			int[] sstat_vals = list_gearSubStat.SelectedIndexes.ToArray();
			if (sstat_vals.Length != 0)
			{
				subStats = new List<GearStatsType>();
				foreach (int statIndex in sstat_vals)
				{
					subStats.Add((GearStatsType)statIndex);
				}
			}
			
			// Sent without a callback, so the inventory list isn't refreshed from here.
			_inventoryBridge.DebugAddCustomGear(gearVO.GearSetType, gearVO.SlotIndex, gearVO.RarityType, gearVO.Star,
			                                    level, mainStat, subStats);
			// A throwaway GearItem copy flies from the detail panel toward the tab strip. Over
			// 1000 it rises to the strip's Y plus 15 while growing to 2.5. Over 1500 it moves to
			// the strip's X plus 960, with a second scale tween toward 0.5 running alongside. The
			// alpha tween carries an extra 500 argument. The copy is removed at 1500.
			var itemVO = new GearItem();
			itemVO.GearVO = mc_gearDetail.GearVO;
			var rect = mc_gearDetail.GetBounds(this);
			itemVO.X = rect.X;
			itemVO.Y = rect.Y;
			itemVO.ScaleX = 1.5f;
			itemVO.ScaleY = 1.5f;
			AddChild(itemVO);
			rect = list_tabs.GetBounds(this);
			Tween.To(itemVO, 1000, new { y = rect.Y + 15f, scaleX = 2.5f, scaleY = 2.5f });
			Tween.To(itemVO, 1500, new { x = rect.X + 960f });
			Tween.To(itemVO, 1500, new { scaleX = 0.5f, scaleY = 0.5f });
			Tween.To(itemVO, 1000, new { alpha = 0.0f }, 500);
			Tween.DelayedCall(1500,OnTweenGearVFXComplete,itemVO);
		}

		private void ThrowItOut(Sprite parent)
		{
			Stage.MouseEnabled = false;
			Stage.MouseChildren = false;
            Random random = new Random();
            Sprite sprite = new Sprite();
            foreach (DisplayObject child in Children)
            {
                sprite.AddChild(child);
            }

            sprite.X = -sprite.Width * 0.5f;
            sprite.Y = -sprite.Height * 0.5f ;
            AddChild(sprite);

            //Rotation
            X  = Width * 0.5f;
            Y = Height * 0.5f - 100f;

            Tween.To(this, 250, new {
                rotation = 359,
                scaleX = 0.001f,
                scaleY = 0.001f
            });
            Tween.To(this, 350, new
            {
                rotation = 359
            });
            Tween.DelayedCall(350, OnTweenClosingVFXComplete, null);
        }

        private void OnTweenClosingVFXComplete(object sender)
		{
			if (Root == null || Stage == null)
			{
				return;
			}
			Stage.MouseEnabled = true;
			Stage.MouseChildren = true;
			MenuStack.Pop();
		}
		
		/// <summary>
		/// Removes the flying GearItem that TakeBtnTouchEndHandler passed as the DelayedCall
		/// parameter.
		/// </summary>
		private void OnTweenGearVFXComplete(object sender)
		{
			var itemControl = sender as GearItem;
			RemoveChild(itemControl);
		}
		#endregion
		
		private void RefreshData()
		{
			// Only the gear and gacha tabs load data here. The other tabs load their own data when
			// OnTabsItemSelectedHandler creates them.
			switch (list_tabs.SelectedIndex)
			{
				case TAB_IDX_GEAR_ADD:
					mc_gearDetail.ButtonRemove.Label = "Take it!";
					// Column indexes are shifted down by one to skip All and clamped at 0, so set
					// index 1 and index 0 both give type 0. The star is only shifted, so Tier 1
					// becomes 0.
					mc_gearDetail.GearVO = _inventoryBridge.DebugGenerateFakeGear(
						(GearSetData.Type)Math.Max(0, list_gearSet.SelectedIndex - 1),
						Math.Max(0, list_gearSlot.SelectedIndex - 1),
						(Rarity.Type)Math.Max(0, list_gearRarity.SelectedIndex - 1),
						(list_gearStar.SelectedIndex - 1)
					);
					break;
				case TAB_IDX_GEAR_EDIT:
					RefreshInventoryGearsData();
					break;
				case TAB_IDX_GACHA:
					RefreshGacahChampionsData();
					break;
			}
			// The fake gear panel shows only on Add Gear, and the inventory list only on Edit
			// Gear.
			mc_gearDetail.Visible = list_tabs.SelectedIndex == TAB_IDX_GEAR_ADD;
			list_inventoryGears.Visible = list_tabs.SelectedIndex == TAB_IDX_GEAR_EDIT;
		}

		private void RefreshGacahChampionsData()
		{
			// Uses the same arguments as GachaChampionsItemDataHandler, so the count matches the
			// per-index lookup.
			list_gachaChampions.ItemCount = _inventoryBridge.DebugGetAllChampionCount(0, 0, false);
		}

		private void RefreshInventoryGearsData()
		{
			// Uses the same raw filter indexes as InventoryGearsItemDataHandler.
			list_inventoryGears.ItemCount = _inventoryBridge.DebugGetGearInventoryCount(
				gearSetIndex: list_gearSet.SelectedIndex, 
				slotIndex: list_gearSlot.SelectedIndex, 
				rarityIndex: list_gearRarity.SelectedIndex);
		}
		
		private void RefreshDisplay()
		{
			// Each holder or preview needs both its tab to be active and a target to be set.
			bool show = (_targetChampAdded != null);
			mc_allChampBtnHolder.Visible = (list_tabs.SelectedIndex == TAB_IDX_CHAMP_ADD) & show;

			show = (_targetChampEdited != null);
			mc_inventoryChampBtnHolder.Visible = (list_tabs.SelectedIndex == TAB_IDX_CHAMP_EDIT) & show;

			show = (_targetGear != null);
			mc_gearPreview.Visible = (list_tabs.SelectedIndex == TAB_IDX_GEAR_EDIT) & show;
			
			//Gear Editor
			list_gearSet.Visible = (list_tabs.SelectedIndex == TAB_IDX_GEAR_ADD) || (list_tabs.SelectedIndex == TAB_IDX_GEAR_EDIT);
			// Set, rarity and slot filters appear on both gear tabs. Star, level, stats, the
			// Random buttons and Give 10 Gear appear only on Add Gear.
			list_gearRarity.Visible = (list_tabs.SelectedIndex == TAB_IDX_GEAR_ADD) || (list_tabs.SelectedIndex == TAB_IDX_GEAR_EDIT);
			list_gearSlot.Visible = (list_tabs.SelectedIndex == TAB_IDX_GEAR_ADD) || (list_tabs.SelectedIndex == TAB_IDX_GEAR_EDIT);
			list_gearStar.Visible = (list_tabs.SelectedIndex == TAB_IDX_GEAR_ADD);
			list_gearLevel.Visible = (list_tabs.SelectedIndex == TAB_IDX_GEAR_ADD);
			list_gearMainStat.Visible = (list_tabs.SelectedIndex == TAB_IDX_GEAR_ADD);
			list_gearSubStat.Visible = (list_tabs.SelectedIndex == TAB_IDX_GEAR_ADD);
			btn_addGearTen.Visible = (list_tabs.SelectedIndex == TAB_IDX_GEAR_ADD);
			btn_gearMainStatRandom.Visible = (list_tabs.SelectedIndex == TAB_IDX_GEAR_ADD);
			btn_gearSubStatRandom.Visible = (list_tabs.SelectedIndex == TAB_IDX_GEAR_ADD);

			list_gachaChampions.Visible = list_tabs.SelectedIndex == TAB_IDX_GACHA;
			// Any refresh outside the gacha tab tears down the VFX, the spawned champion and the
			// room. The fields are set to null, so the next gacha tap fetches the bridge and sets
			// the background again.
			if (list_tabs.SelectedIndex != TAB_IDX_GACHA)
			{
				if (_lightningVfx != null)
				{
					_lightningVfx.EventHandlers -= LightningEndHandlers;
					_lightningVfx.GameObject.Destroy(); 
					_lightningVfx = null;
				}
				if (_animationBridge != null)
				{
					_animationBridge.UnspawnCharacterAt(0);
					_animationBridge.SetCurrentRoom(RoomTypes.Gacha, true);
					_animationBridge = null;
				}
			}
		}
	}
}

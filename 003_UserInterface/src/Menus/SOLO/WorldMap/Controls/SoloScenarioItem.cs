/*
 * Builds and drives one scenario panel on the solo world map: a skewed card with a bitmap, name
 * text, stars, and either a loot preview while closed or a scrollable mission list with
 * difficulty, drop-info and lore buttons while open. Init builds the whole display tree once. A
 * caller then sets ScenarioVO and IsOpen and calls RefreshControls, which switches visibility and
 * button handlers from the scenario's unlock state and the open flag. The mission list takes rows
 * from a static pool shared by every panel and fills each row from the scenario's Missions on
 * ItemData. Close and tap handlers are attached on AddedToStage and detached on RemovedFromStage.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Assets;
using UserInterface.Config;

using UserInterface.Utilities;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.StarComponent;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Controls.GenericAlert;
using UserInterface.Bridges.Gameplay;

using Game;
using UserInterface.Controls.Rewards;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Menus.SOLO.WorldMap.Controls;
using UserInterface.Menus.Controls.CommonMisc;
using UserInterface.Controls.CommonMisc;
using Ixtarex.Engine;
using UserInterface.Managers;
namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
	public class SoloScenarioItem : Sprite, IHasRedDot
	{
		/// <summary>
		/// Width bounds for the card. _bgWidth starts at the minimum, and the rewards label is
		/// sized to it.
		/// </summary>
		internal static float BG_WIDTH_MIN		= 576;
		internal static float BG_WIDTH_MAX		= 1526;

		public event EventDelegate OnClose;

		protected float _bgWidth				= BG_WIDTH_MIN;
		protected float _bgHeight				= 1010;
		protected uint _bgColor					= 0xffffff;
		protected float _listWidth				= 910;

		protected Difficulty _difficulty			= Difficulty.Normal;
		private bool _isOpen					= false;
		protected ScenarioVO _scenarioVO			= null;

		/// <summary>
		/// Indexed by (int)_difficulty in DifficultyTouchEndHandler, so the entry order must match
		/// the Difficulty enum order.
		/// </summary>
		private string[] _difficullyLocIds		= new string[4] {"menu.adventure_difficulty_normal", "menu.adventure_difficulty_epic", "menu.adventure_difficulty_legendary", ""};
		/// <summary>
		/// Static, so pooled SoloMissionItem instances are shared by every SoloScenarioItem. An
		/// entry counts as free only while its Parent is null.
		/// </summary>
		internal static List<SoloMissionItem> missionItemPool = new List<SoloMissionItem>();

		public int FocusedMissionIndex
		{
			get;
			set;
		}

		protected Sprite mc_holder				= null;
		protected Sprite mc_background			= null;
		protected Sprite mc_mask				= null;
		protected Sprite mc_frame				= null;
		protected Sprite mc_disabled			= null;
		protected Sprite mc_lock				= null;
		protected BitmapBase mc_bitmap			= null;
		protected TextBase tf_scenarioName		= null;
		protected TextBase tf_missionName		= null;
		protected ScrollableListBase list_missions = null;
		protected TextBase tf_rewardsLabel		= null;
		protected Sprite list_loots				= null;
		protected LinearStarComponent mc_starComp = null;
		protected RedDotButton btn_difficulty	= null;
		protected RedDotButton btn_dropInfos	= null;
		protected Sprite btn_close				= null;
		protected BitmapBase mc_rewardsFrame		= null;
		protected ButtonBase btn_lore 			= null;
		protected BitmapBase mc_separator			= null;
		protected NewsIcon mc_newsIcon				= null;

		public SoloScenarioItem()
			: base()
		{
			Init();
		}

		/// <summary>
		/// Virtual so subclasses can change construction. It runs from the constructor, so an
		/// override runs before the subclass's own constructor body and field setup have finished.
		/// </summary>
		protected virtual void Init()
		{
			this.MouseEnabled = false;

			_difficulty = Difficulty.Normal;

			mc_holder = new Sprite();
			mc_holder.MouseEnabled = false;
			mc_holder.Name = "mc_holder";
			AddChild(mc_holder);

			// The mask is drawn at the starting _bgWidth and is later assigned as Mask to the
			// background, bitmap, separator and disabled overlay. BgWidth redraws it when the
			// width changes.
			mc_mask = Draw.DrawRectangle(_bgWidth, _bgHeight, 0, null);
			mc_mask.MouseEnabled = false;
			mc_mask.MouseChildren = false;
			mc_mask.Name = "mc_mask";
			mc_holder.AddChild(mc_mask);

			mc_background = Draw.DrawRectangle(_bgWidth, _bgHeight, 0, null);
			mc_background.Name = "mc_background";
			mc_background.Mask = mc_mask;
			mc_holder.AddChild(mc_background);

			mc_bitmap = new BitmapBase();
			mc_bitmap.X = -120;
			mc_bitmap.Y = 0;
			mc_bitmap.Name = "mc_image";
			mc_bitmap.Mask = mc_mask;
			mc_bitmap.MouseChildren = false;
			mc_bitmap.MouseEnabled = false;
			mc_holder.AddChild(mc_bitmap);

			mc_rewardsFrame = new BitmapBase(menuWorldMap.frame_rewards);
			mc_rewardsFrame.Name = "mc_shadow";
			mc_rewardsFrame.MouseEnabled = false;
			mc_rewardsFrame.MouseChildren = false;
			mc_rewardsFrame.Y = 730;
			mc_rewardsFrame.X = -82;
			mc_rewardsFrame.Alpha = 0.75f;
			this.AddChild(mc_rewardsFrame);

			tf_rewardsLabel = new TextBase();
			tf_rewardsLabel.Name = "tf_rewardsLabel";
			tf_rewardsLabel.MouseEnabled = false;
			tf_rewardsLabel.FontName = "BebasNeue";
			tf_rewardsLabel.FontSize = 50;
			tf_rewardsLabel.Filters = TextColors.BasicShadow;
			tf_rewardsLabel.Width = BG_WIDTH_MIN;
			tf_rewardsLabel.TextColor = 0xFFBE4E;
			tf_rewardsLabel.X = -70;
			tf_rewardsLabel.Y = 825;
			tf_rewardsLabel.StringID = "menu.common_rewards";
			this.AddChild(tf_rewardsLabel);

			list_loots = new Sprite();
			list_loots.Name = "list_rewards";
			list_loots.MouseEnabled = false;
			list_loots.MouseChildren = false;
			list_loots.X = 70;
			list_loots.Y = 920;
			this.AddChild(list_loots);

			mc_separator = new BitmapBase(menuWorldMap.worldMap_separator);
			mc_separator.Name = "mc_separator";
			mc_separator.X = 536;
			mc_separator.Y = 217;
			mc_separator.Mask = mc_mask;
			mc_holder.AddChild(mc_separator);

			tf_scenarioName = new TextBase();
			tf_scenarioName.Name = "tf_zoneName";
			tf_scenarioName.Width = _bgWidth;
			tf_scenarioName.X = 16;
			tf_scenarioName.Y = 62;
			tf_scenarioName.FontName = "BebasNeue";
			tf_scenarioName.FontSize = 80;
			tf_scenarioName.TextColor = 0xEAECF6;
			tf_scenarioName.Width = 530;
			tf_scenarioName.IsUpperCase = true;
			mc_holder.AddChild(tf_scenarioName);

			tf_missionName = new TextBase();
			tf_missionName.Name = "tf_missionName";
			tf_missionName.Width = _bgWidth;
			tf_missionName.X = 18;
			tf_missionName.Y = 140;
			tf_missionName.FontName = "Roboto";
			tf_missionName.FontSize = 30;
			tf_missionName.TextColor = 0xEAECF6;
			tf_missionName.Width = mc_background.Width;
			tf_missionName.IsUpperCase = false;
			tf_missionName.Text = "";
			mc_holder.AddChild(tf_missionName);

			mc_starComp = new LinearStarComponent(61,true,false);
			mc_starComp.MouseEnabled = false;
			mc_starComp.MouseChildren = false;
			mc_starComp.Name = "mc_starComp";
			mc_starComp.Tier = 2;
			mc_starComp.TierMax = 3;
			mc_starComp.X = 204;
			mc_starComp.Y = 124;
			mc_holder.AddChild(mc_starComp);

			// Drawn larger than the card on every side and then clipped by the same mask, so the
			// dim overlay fills the whole skewed shape of a locked scenario.
			mc_disabled = Draw.DrawRectangleWithOutline(-80, -80, _bgWidth + 80, _bgHeight + 80, 0xDD282A35, 0xDD282A35, 0, true);
			mc_disabled.MouseEnabled = false;
			mc_disabled.MouseChildren = false;
			mc_disabled.Alpha = 0.85f;
			mc_disabled.Graphics.EnableAntiAliasing = true;
			mc_disabled.Mask = mc_mask;
			mc_disabled.Name = "mc_background";
			this.AddChild(mc_disabled);

			mc_lock = new BitmapBase(commonIcons.icon_lock_large);
			mc_lock.Name = "mc_lock";
			mc_lock.MouseChildren = false;
			mc_lock.MouseEnabled = false;
			// Centres the lock on the card with a fixed nudge. With the starting 576 x 1010 size,
			// X is 288 minus half the icon width minus 36.
			mc_lock.X = _bgWidth * 0.5f - mc_lock.Width * 0.5f - 36;
			mc_lock.Y = _bgHeight * 0.5f - mc_lock.Height * 0.5f - 30;
			mc_lock.Alpha = 0.5f;
			this.AddChild(mc_lock);

			mc_frame = Draw.DrawOutline(_bgWidth, _bgHeight, 0, 0x1A1824, 3, null);
			mc_frame.Graphics.EnableAntiAliasing = true;
			mc_frame.Name = "mc_cover";
			mc_frame.MouseEnabled = false;
			mc_frame.MouseChildren = false;
			this.AddChild(mc_frame);

			// A transparent rectangle covering the card. It acts as the tap target for both
			// opening (while closed) and closing (while open) through CloseBtnTouchEndHandler.
			btn_close = Draw.DrawRectangleWithOutline(0, 0, _bgWidth, _bgHeight, 0, 0, 0, false, null);
			btn_close.Name = "btn_close";
			mc_holder.AddChild(btn_close);

			btn_lore = new SimpleButton(commonButton.btn_square_small);
			btn_lore.Name = "btn_lore";
			Sprite loreIcon = new BitmapBase(menuWorldMap.worldMap_icon_lore);
			loreIcon.Name = "icon_lore";
			loreIcon.MouseChildren = false;
			loreIcon.MouseEnabled = false;
			loreIcon.X = 25;
			loreIcon.Y = 25;
			btn_lore.Content.AddChild(loreIcon);
			btn_lore.X = 130;
			btn_lore.Y = 682;
			btn_lore.Visible = false;
			mc_holder.AddChild(btn_lore);

			// The angle's negated tangent is written into the M12 term of each shape's matrix.
			// This gives the background, mask, frame, close hit area and disabled overlay the same
			// skew, so their edges line up.
			float TILT = 0.07853982f;
			TILT = (float)Math.Tan(-TILT);
			var m = mc_background.Matrix;
			m.M12 = TILT;
			mc_background.Matrix = m;
			m = mc_mask.Matrix;
			m.M12 = TILT;
			mc_mask.Matrix = m;
			m = mc_frame.Matrix;
			m.M12 = TILT;
			mc_frame.Matrix = m;
			m = btn_close.Matrix;
			m.M12 = TILT;
			btn_close.Matrix = m;
			m = mc_disabled.Matrix;
			m.M12 = TILT;
			mc_disabled.Matrix = m;

			// Rows are created by MissionItemCreateFunction rather than by the list itself, which
			// lets the static pool be reused.
			ListSettings listSettings = new ListSettings(new SlidingListAlignStrategy() {SlidingFactor = -0.09f}, typeof(SoloMissionItem), new Rectangle(120, -150, _listWidth, 921), new Rectangle(120, 0, _listWidth, 721));
			list_missions = new ScrollableListBase(listSettings);
			list_missions.Name = "list_missions";
			list_missions.X = 422;
			list_missions.Y = 257;
			list_missions.CreateItemFunction = MissionItemCreateFunction;

			// Takes the list's own hitzone child, redraws it wider than the list, and skews it
			// with the same TILT. It is then used as the mask of the list's holder, so rows are
			// clipped along the card's slanted edge.
			Sprite hitzone = (Sprite)list_missions.GetChildByName("hitzone");
			Draw.DrawRectangle(90, -20, _listWidth + 20, 741, 0, hitzone);
			hitzone.MouseEnabled = false;
			hitzone.MouseChildren = false;
			hitzone.Name = "mc_mask";
			m = hitzone.Matrix;
			m.M12 = TILT;
			hitzone.Matrix = m;

			Sprite mc_maskHolder = (Sprite)list_missions.GetChildByName("holder");
			mc_maskHolder.Mask = hitzone;
			mc_holder.AddChild(list_missions);

			btn_dropInfos = new RedDotButton(commonButton.btn_large);
			btn_dropInfos.Name = "btn_infos";
			btn_dropInfos.X = 1070;
			btn_dropInfos.Y = 44;
			btn_dropInfos.AssetRedDot.X = 364;
			btn_dropInfos.AssetRedDot.Y = 12;
			btn_dropInfos.Textfield.Y = btn_dropInfos.AssetBackground.Height * 0.5f;
			btn_dropInfos.Textfield.Width = btn_dropInfos.AssetBackground.Width;
			btn_dropInfos.Textfield.FontName = "BebasNeue";
			btn_dropInfos.Textfield.FontSize = 50;
			btn_dropInfos.LabelID = "menu.adventure_loot_information";
			btn_dropInfos.Textfield.Filters = TextColors.BasicShadow;
			btn_dropInfos.Visible = false;
			mc_holder.AddChild(btn_dropInfos);

			btn_difficulty = new RedDotButton(commonButton.btn_large_blue);
			btn_difficulty.Name = "btn_difficulty";
			btn_difficulty.X = 670;
			btn_difficulty.Y = 44;
			btn_difficulty.AssetRedDot.X = 364;
			btn_difficulty.AssetRedDot.Y = 12;
			btn_difficulty.Textfield.Y = btn_difficulty.AssetBackground.Height * 0.5f - 2;
			btn_difficulty.Textfield.Align = TextFormatAlign.Center;
			btn_difficulty.Textfield.Width = 350;
			btn_difficulty.Textfield.TextColor = 0xEAECF6;
			btn_difficulty.Textfield.FontName = "BebasNeue";
			btn_difficulty.Textfield.FontSize = 50;
			btn_difficulty.SfxTouchEnd = "sfx_ui_tabs";
			btn_difficulty.Textfield.Filters = TextColors.BasicShadow;
			btn_difficulty.LabelID = "menu.adventure_difficulty_normal";

			TextBase tf = new TextBase();
			tf.X = 21;
			tf.Y = btn_difficulty.AssetBackground.Height * 0.5f - 2;
			tf.Align = TextFormatAlign.Left;
			tf.Width = 320;
			tf.TextColor = 0xA1BFFE;
			tf.FontName = "BebasNeue";
			tf.FontSize = 41;
			tf.StringID = "menu.adventure_btn_difficulty";
			btn_difficulty.Content.AddChild(tf);
			btn_difficulty.Visible = false;
			mc_holder.AddChild(btn_difficulty);

			// For Arabic, both difficulty labels are raised and the main label is shifted right.
			// This applies to every Arabic panel, because it is decided once at construction.
			if (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode)
			{
				tf.Y -= 10;
				btn_difficulty.Textfield.X = 15;
				btn_difficulty.Textfield.Y -= 18;
			}

			list_missions.Visible = false;

			mc_newsIcon = new NewsIcon(NewsIconType.New);
			mc_newsIcon.Name = "mc_newsIcon";
			mc_newsIcon.ScaleX = 1.35f;
			mc_newsIcon.ScaleY = 1.35f;
			mc_newsIcon.X = 571;
			mc_newsIcon.Y = 5;

			mc_newsIcon.Visible = false;
			AddChild(mc_newsIcon);

			// Only the stage hooks and ItemData are wired here. The difficulty, drop-info and lore
			// buttons get their handlers later from RefreshControls through AddHandlers.
			this.AddedToStage += AddedToStageHandler;
			this.RemovedFromStage += RemovedFromStageHandler;

			list_missions.ItemData += MissionItemDataHandler;
		}

		protected virtual void AddedToStageHandler( object sender, EventArgs e)
		{
			// Init already subscribed ItemData, so removing before adding keeps exactly one
			// subscription. Without this, the first AddedToStage would bind each row twice, and a
			// re-add after removal would stay single.
			list_missions.ItemData -= MissionItemDataHandler;
			list_missions.ItemData += MissionItemDataHandler;

			btn_close.TouchEnd += CloseBtnTouchEndHandler;
			// The capture-phase tap listener lets TouchTapBlocker stop taps that land on the
			// panel's own children before they reach anything else.
			this.CaptureTouchTap += TouchTapBlocker;
		}

		protected virtual void RemovedFromStageHandler(object sender, EventArgs e)
		{
			list_missions.ItemData -= MissionItemDataHandler;

			btn_close.TouchEnd -= CloseBtnTouchEndHandler;
			this.CaptureTouchTap -= TouchTapBlocker;
		}

		/// <summary>
		/// Reuses the first pooled item that has no parent, and only creates and pools a new one
		/// when all are attached somewhere. For example, with two panels showing 5 and 3 rows, the
		/// pool holds at least 8 items.
		/// </summary>
		protected virtual DisplayObject MissionItemCreateFunction(int itemIndex, params object[] args)
		{
			SoloMissionItem item = null;

			foreach (SoloMissionItem i in missionItemPool)
			{
				if (i.Parent == null)
				{
					item = i;
					break;
				}
			}

			if (item == null)
			{
				missionItemPool.Add(item = new SoloMissionItem());
			}

			// Set on reused items too, since a pooled item may still hold another panel's scenario.
			item.ScenarioVO = this._scenarioVO;

			return item;
		}

		/// <summary>
		/// Places reward portraits in a row 150 units apart, so item 2 sits at X = 300.
		/// </summary>
		private DisplayObject RewardsItemCreateHandler(int itemIndex, params object[] args)
		{
			RewardPortrait rewardPortrait = new RewardPortrait()
			{
				Name = "item_" + itemIndex,
				X = 150 * itemIndex
			};

			return rewardPortrait;
		}

		protected virtual void DifficultyTouchEndHandler(object sender, TouchEventArgs touchEven)
		{
			// Steps the enum up by one and wraps Legendary back to Normal. The new value then
			// picks its label from _difficullyLocIds and is written back to the scenario.
			_difficulty = _difficulty == Difficulty.Legendary? Difficulty.Normal : _difficulty + 1;

			btn_difficulty.LabelID = _difficullyLocIds[(int)_difficulty];
			ScenarioVO.Difficulty = _difficulty;

			// MissionCount is read again after the scenario's Difficulty is set, so the list count
			// follows whatever the scenario reports for the new difficulty.
			list_missions.ItemCount = _scenarioVO.MissionCount;
		}

		private void LoreBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			(Stage.GetChildByName(Global.RootName) as RootManager).GetControl<GenericAlert>().Alert("COMING SOON","", "menu.common_btn_ok", "menu.common_btn_cancel");
		}

		protected virtual void DropInfoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			RootManager root = (RootManager)Stage.GetChildByName(Global.RootName);
			// The popup content comes from the gameplay bridge's drop table for this scenario's
			// level type and ID. It is added to the root's popup layer before Show is called.
			DropInfosPopUp drop = new DropInfosPopUp(root.GetBridge<GameplayBridge>().GetDropTableInfo(_scenarioVO.LevelType, _scenarioVO.ScenarioID, "", null));
			root.LayerPopUps.AddChild(drop);
			drop.Show();
		}

		/// <summary>
		/// Binds a row to the mission at the same index, so ItemCount must never exceed the length
		/// of _scenarioVO.Missions.
		/// </summary>
		protected virtual void MissionItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as SoloMissionItem).MissionVO = _scenarioVO.Missions[e.ItemIndex];
		}

		/// <summary>
		/// While open, a tap on the card raises OnClose. While closed, the touch is re-dispatched
		/// as a tap, so a listener outside the panel can react to it, for example to open it.
		/// </summary>
		protected void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (IsOpen)
				OnClose?.Invoke(this, new Event());
			else
				DispatchTouchTap(touchEvent);
		}

		/// <summary>
		/// Walks up from the sender through its parents, stopping early if a SoloMissionItem is
		/// found. It then stops propagation for any tap that neither comes from the panel itself
		/// nor from inside a mission row, so mission rows keep receiving their taps.
		/// </summary>
		private void TouchTapBlocker(object sender, TouchEventArgs touchEvent)
		{
			DisplayObject source = sender as DisplayObject;
			bool onMission = false;

			while (source.Parent != null)
			{
				if (source is SoloMissionItem || source.Parent is SoloMissionItem)
				{
					onMission = true;
					break;
				}

				source = source.Parent;
			}

			if (sender != this && onMission == false)
				touchEvent.StopImmediatePropaggation();
		}

		protected virtual void RefreshBackground()
		{
			if (_scenarioVO == null)
				return;
		}

		/// <summary>
		/// AddHandlers and RemoveHandlers are called from RefreshControls, not from the stage
		/// hooks. Removing a handler that was never added has no effect in C# events, so
		/// RemoveHandlers is safe to call while closed.
		/// </summary>
		protected virtual void AddHandlers()
		{
			btn_difficulty.TouchEnd += DifficultyTouchEndHandler;
			btn_dropInfos.TouchEnd += DropInfoBtnTouchEndHandler;
			btn_lore.TouchEnd += LoreBtnTouchEndHandler;
		}

		protected virtual void RemoveHandlers()
		{
			btn_difficulty.TouchEnd -= DifficultyTouchEndHandler;
			btn_dropInfos.TouchEnd -= DropInfoBtnTouchEndHandler;
			btn_lore.TouchEnd -= LoreBtnTouchEndHandler;
		}

		/// <summary>
		/// Nothing is changed when no scenario is set. A locked scenario only shows the dim overlay
		/// and lock and keeps the other controls as they were. An unlocked one shows either the
		/// mission controls (open) or the loot preview (closed).
		/// </summary>
		public virtual void RefreshControls()
		{
			if (_scenarioVO == null)
				return;

			#region Text Field

			tf_scenarioName.StringID = _scenarioVO.ScenarioNameStrID;
			#endregion
			if (_scenarioVO.IsUnlocked)
			{
				if (IsOpen)
				{
					// UpdatesDisplay is true only when the panel was closed before IsOpen was last
					// set. This means buttons are shown and handlers added once per opening,
					// rather than on every refresh while open.
					if (UpdatesDisplay)
					{
						btn_dropInfos.Visible = btn_dropInfos.MouseChildren = btn_dropInfos.MouseEnabled = true;
						// The difficulty button only appears for SP_ADVENTURE scenarios. The other
						// open-state controls appear for every level type.
						btn_difficulty.Visible = btn_difficulty.MouseChildren = btn_difficulty.MouseEnabled = _scenarioVO.LevelType == LevelType.SP_ADVENTURE;
						list_missions.Visible = list_missions.MouseChildren = list_missions.MouseEnabled = true;
						btn_lore.Visible = btn_lore.MouseChildren = btn_lore.MouseEnabled = true;
						AddHandlers();
					}

					list_loots.Visible = false;
					mc_rewardsFrame.Visible = false;
					tf_rewardsLabel.Visible = false;
				}
				else
				{
					// Dropping the item count to zero empties the list before it is hidden. That
					// frees its rows so their Parent becomes null and the pool can hand them to
					// another panel.
					list_missions.ItemCount = 0;
					btn_difficulty.Visible = btn_difficulty.MouseChildren = btn_difficulty.MouseEnabled = false;
					list_missions.Visible = list_missions.MouseChildren = list_missions.MouseEnabled = false;
					btn_lore.Visible = btn_lore.MouseChildren = btn_lore.MouseEnabled = false;
					btn_dropInfos.Visible = btn_dropInfos.MouseChildren = btn_dropInfos.MouseEnabled = false;

					RemoveHandlers();
					RefreshLoots();
					list_loots.Visible = true;
					mc_rewardsFrame.Visible = true;
					tf_rewardsLabel.Visible = true;
				}

				mc_disabled.Visible = mc_lock.Visible = false;
			}
			else
			{
				mc_disabled.Visible = mc_lock.Visible = true;
			}
		}

		/// <summary>
		/// Rebuilds the preview of up to three drops, in a fixed category order: gear, champions,
		/// champion shards, critters, essences, stones, energy, gems. Each category loop after gear
		/// stops once list_loots holds three children, so earlier categories take precedence.
		/// </summary>
		private void RefreshLoots()
		{
			if (_scenarioVO == null)
			{
				return;
			}

			DropTableVO dropTable = _scenarioVO.DropTable;

			list_loots.RemoveAllChildren();

			int itemMax = 3;
			float itemSpacing = 150;
			float itemWidth = 115;
			float itemHeight = 115;

			for (int i = 0; i < dropTable.GearIconList.Count; i++)
			{
				DropInfosGearItem gearItem = new DropInfosGearItem();
				gearItem.Name = "item_" + i;
				// Items are positioned from the current child count rather than the loop index, so
				// each category continues the row where the previous one ended. The third item
				// therefore sits at 2 * 150 + 18 = 318.
				gearItem.X = list_loots.NumChildren * itemSpacing + 18;
				gearItem.AssetGearIcon.Img = string.Format("_loaded/gear/slots/{0}.png", dropTable.GearIconList[i]);
				gearItem.Width = itemWidth;
				gearItem.Height = itemHeight;
				list_loots.AddChild(gearItem);
			}

			for (int i = 0; i < dropTable.ChampionList.Count; i++)
			{
				if (list_loots.NumChildren >= itemMax)
					break;

				DropInfosChampionItem championGearItem = new DropInfosChampionItem(dropTable.ChampionList[i], true);
				championGearItem.Name = "item_" + list_loots.NumChildren;
				championGearItem.MouseEnabled = false;
				championGearItem.MouseChildren = false;
				championGearItem.X = list_loots.NumChildren * itemSpacing + 18;
				championGearItem.Y = 17.5f;
				championGearItem.Width = itemWidth + 5;
				championGearItem.Height = itemHeight + 5;
				list_loots.AddChild(championGearItem);
			}

			for (int i = 0; i < dropTable.ChampionShardsList.Count; ++i)
			{
				if (list_loots.NumChildren >= itemMax)
				{
					break;
				}
				var championGearItem = new DropInfosChampionShardsItem(dropTable.ChampionShardsList[i], true);
				championGearItem.Name = "item_" + list_loots.NumChildren;
				championGearItem.MouseEnabled = false;
				championGearItem.MouseChildren = false;
				// Shards get a larger left offset (30) than champions and gear (18). Essences and
				// currencies use none.
				championGearItem.X = list_loots.NumChildren * itemSpacing + 30;
				championGearItem.Y = 17.5f;
				championGearItem.Width = itemWidth + 5;
				championGearItem.Height = itemHeight + 5;
				list_loots.AddChild(championGearItem);
			}
			for (int i = 0; i < dropTable.CritterList.Count; i++)
			{
				if (list_loots.NumChildren >= itemMax)
					break;

				DropInfosChampionItem championGearItem = new DropInfosChampionItem(dropTable.CritterList[i], true);
				championGearItem.Name = "item_" + list_loots.NumChildren;
				championGearItem.MouseEnabled = false;
				championGearItem.MouseChildren = false;
				championGearItem.X = list_loots.NumChildren * itemSpacing + 18;
				championGearItem.Y = 17.5f;
				championGearItem.Width = itemWidth + 5;
				championGearItem.Height = itemHeight + 5;
				list_loots.AddChild(championGearItem);
			}

			for (int i = 0; i < dropTable.EssenceList.Count; i++)
			{
				if (list_loots.NumChildren >= itemMax)
					break;
				
				DropInfoEssenceItem essenceItem = new DropInfoEssenceItem(dropTable.EssenceList[i]);
				essenceItem.Name = "item_" + list_loots.NumChildren;
				essenceItem.X = list_loots.NumChildren * itemSpacing;
				essenceItem.Width = itemWidth;
				essenceItem.Height = itemHeight;
				list_loots.AddChild(essenceItem);
			}

			for (int i = 0; i < dropTable.StoneList.Count; i++)
			{
				if (list_loots.NumChildren >= itemMax)
					break;
				
				DropInfoCurrencyItem currency = new DropInfoCurrencyItem(dropTable.StoneList[i]);
				currency.Name = "item_" + list_loots.NumChildren;
				currency.X = list_loots.NumChildren * itemSpacing;
				currency.Width = itemWidth;
				currency.Height = itemHeight;
				list_loots.AddChild(currency);
			}

			for (int i = 0; i < dropTable.EnergyList.Count; i++)
			{
				if (list_loots.NumChildren >= itemMax)
					break;
				
				DropInfoCurrencyItem energy = new DropInfoCurrencyItem(dropTable.EnergyList[i]);
				energy.Name = "item_" + list_loots.NumChildren;
				energy.X = list_loots.NumChildren * itemSpacing;
				energy.Width = itemWidth;
				energy.Height = itemHeight;
				list_loots.AddChild(energy);
			}

			for (int i = 0; i < dropTable.GemList.Count; i++)
			{
				if (list_loots.NumChildren >= itemMax)
					break;
				
				DropInfoCurrencyItem gem = new DropInfoCurrencyItem(dropTable.GemList[i]);
				gem.Name = "item_" + list_loots.NumChildren;
				gem.X = list_loots.NumChildren * itemSpacing;
				gem.Width = itemWidth;
				gem.Height = itemHeight;

				gem.AssetIcon.ScaleX = 0.8f;
				gem.AssetIcon.ScaleY = 0.8f;
				gem.AssetIcon.X = -53;
				gem.AssetIcon.Y = -58;

				list_loots.AddChild(gem);
			}

			// Centres the row by shifting the container 70 units per missing item. Three items
			// give X = 70, two give 140, one gives 210. With zero items, X is left unchanged.
			switch (list_loots.NumChildren)
			{
				case 3:
					list_loots.X = 70;
					break;

				case 2:
					list_loots.X = 140;
					break;

				case 1:
					list_loots.X = 140 + 70;
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// The bounds start at -80, matching the negative X offsets used by the bitmap and rewards
		/// elements. Width and height follow the current _bgWidth and _bgHeight.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return new Rectangle(-80, 0, _bgWidth, _bgHeight);
		}

		public bool IsOpen
		{
			get { return _isOpen; }
			// UpdatesDisplay is computed from the previous _isOpen before it is overwritten. For
			// example, going from closed to open gives true, and setting open again while already
			// open gives false.
			set {
				UpdatesDisplay = !_isOpen;
				_isOpen = value;
			}
		}

		public ScenarioVO ScenarioVO
		{
			get { return _scenarioVO; }
			// Assigning only stores the scenario and calls RefreshBackground. Visible state
			// changes only when RefreshControls is called.
			set
			{
				_scenarioVO = value;
				RefreshBackground();
			}
		}

		public virtual float BgWidth
		{
			get { return _bgWidth; }
			// Only the background, mask and frame are redrawn at the new width. The background is
			// drawn in _bgColor instead of the black used in Init. Setting the width also makes
			// the panel visible.
			set
			{
				_bgWidth = value;

				mc_background.Graphics.Clear();
				mc_mask.Graphics.Clear();
				mc_frame.Graphics.Clear();

				Draw.DrawRectangle(_bgWidth, _bgHeight, _bgColor, mc_background);
				Draw.DrawRectangle(_bgWidth, _bgHeight, 0, mc_mask);
				Draw.DrawOutline(_bgWidth, _bgHeight, 0, 0x1A1824, 3, mc_frame);

				this.Visible = true;
			}
		}

		public bool UpdatesDisplay
		{
			get;
			private set;
		}

		public ButtonBase ButtonDifficulty
		{
			get { return btn_difficulty; }
		}

		public ScrollableListBase ListMissions
		{
			get { return list_missions; }
		}

		public Ixtarex.Engine.UI.Flash.Display.Sprite AssetLock
		{
			get { return this.mc_lock; }
			private set { }
		}

		public Ixtarex.Engine.UI.Flash.Display.Sprite AssetDisabledBG
		{
			get { return this.mc_disabled; }
			private set { }
		}

		public Ixtarex.Engine.UI.Flash.Display.Sprite AssetHolder
		{
			get { return this.mc_holder; }
			private set { }
		}

		public Ixtarex.Engine.UI.Flash.Display.Sprite AssetMask
		{
			get { return this.mc_mask; }
			private set { }
		}

		public NewsIcon AssetRedDot
		{
			get { return mc_newsIcon; }
			set
			{ mc_newsIcon = value; }
		}

		public bool ShowRedDot
		{
			get { return AssetRedDot.Visible; }
			// Acts only when the visibility actually changes, so repeated sets don't restart or
			// release the news icon's animation.
			set
			{
				if (AssetRedDot.Visible != value)
				{
					AssetRedDot.Visible = value;

					if (AssetRedDot.Visible)
						mc_newsIcon.PlayAnimation();
					else
						mc_newsIcon.ReleaseAnimation();
				}

			}
		}
		protected static int aln(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);
	}
}

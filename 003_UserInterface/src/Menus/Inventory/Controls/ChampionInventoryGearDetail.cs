/*
 * Builds and drives a popup that shows one piece of gear: its icon, a name made from localized set
 * and slot strings, the main stat, a list of sub-stats, the set bonus, a battle rating, and the
 * equip, power-up, remove, sell and close buttons. The constructor creates and positions all
 * children once. Assigning GearVO calls RefreshDisplay, which asks the InventoryBridge fetched in
 * OnAdded for stat and set definitions and fills the text fields. Assigning IsEquipped swaps the
 * visible buttons and shifts the header block. The sub-stat list sets its ItemCount from the
 * gear's SubStats, then builds each row with GearStatsCreateItemHandler and fills it with
 * GearStatsItemDataHandler. A token table lets members be read and written by integer through
 * GetFastValue and SetFastValue, and a level number passes unmatched requests up to the base
 * class.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.GearItem;
using UserInterface.Managers;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
namespace UserInterface.Menus.Inventory.Controls
{
    using global::Ixtarex.Aspects;

    /// <summary>
    /// Gear detail popup that implements IFastAccess so each field and property listed in the token
    /// region can also be reached by number instead of by name.
    /// </summary>
    public class ChampionInventoryGearDetail : ContainerBase, IFastAccess
	{
		#region private variables
		
		/// <summary>
		/// Fetched from Root in OnAdded and used by RefreshDisplay, GearStatsItemDataHandler and
		/// RefreshNewsIcons, so none of those can do their lookups before the control has been
		/// added.
		/// </summary>
		private InventoryBridge _inventoryBridge;
		
		/// <summary>
		/// Backing field for GearVO; writing it directly (as token 2 does) skips RefreshDisplay.
		/// </summary>
		private GearVO _gearVO;
		/// <summary>
		/// Backing field for IsEquipped; writing it directly (as token 3 does) leaves button
		/// visibility and positions unchanged.
		/// </summary>
		private bool _isEquipped;
		
		// Components
		private ImageLoaderBase mc_runeIcon;
		private BitmapBase mc_background;
		private BitmapBase mc_separator1;
		private BitmapBase mc_separator2;
		private SimpleButton btn_close;
		/// <summary>
		/// Gear icon widget that receives the same GearVO in RefreshDisplay.
		/// </summary>
		private GearFullInfoItem mc_gear;
		private TextBase tf_equipped;
		private TextBase tf_gearName;
		private TextBase tf_gearMainStat;
		/// <summary>
		/// List of sub-stat rows whose length follows GearVO.SubStats.
		/// </summary>
		private ListBase list_gearStats;
		private TextBase tf_setAmount;
		private TextBase tf_setEffect;
		/// <summary>
		/// Equip and power-up use ChampionInventoryPowerUpButton rather than SimpleButton because
		/// RefreshNewsIcons and ReleaseNewsIcons toggle their ShowRedDot.
		/// </summary>
		private ChampionInventoryPowerUpButton btn_equip;
		private ChampionInventoryPowerUpButton btn_powerUp;
		private SimpleButton btn_remove;
		private SimpleButton btn_sell;
		private BattleRating mc_battleRating;

		/// <summary>
		/// Static token map shared by every instance, built on the first FastAccessInitializer call
		/// and read by all later calls.
		/// </summary>
		private static Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		#endregion
		
		#region property
		/// <summary>
		/// Set effect looked up for the current gear's set type; it is refreshed only inside
		/// RefreshDisplay or through token 21.
		/// </summary>
		public GearSetEffect GearSet { get; private set; }
		
		public GearVO GearVO
		{
			get { return _gearVO; }
			// Setting this always triggers a full RefreshDisplay. A null value stores the null and
			// leaves the old text on screen, because RefreshDisplay returns early.
			set 
			{ 
				_gearVO = value;
				RefreshDisplay();
			}
		}
		
		public bool IsEquipped
		{
			get { return _isEquipped; }
			set
			{
				// Sell and equip are shown only for unequipped gear and remove only for equipped
				// gear. Sell and remove sit at the same spot (390, 330), so exactly one of them
				// shows. The power-up button is not touched here.
				_isEquipped = value;
				
				tf_equipped.Visible = _isEquipped;
				btn_equip.Visible = !_isEquipped;	// EQUIP
				btn_sell.Visible = !_isEquipped;	// SELL
				
				btn_remove.Visible = _isEquipped; // REMOVE
				
				// The equipped layout moves the whole header block down by 10 pixels to leave room
				// for the visible "equipped" label. For example, the name goes from Y 58 to 68 and
				// the battle rating from 129 to 139.
				if (_isEquipped)
				{
					tf_equipped.Y = 28;			// EQUIPPED
					mc_separator1.Y = 98;		// SEPARATOR (under name)
					tf_gearName.Y = 68;			// GEAR NAME
					tf_gearMainStat.Y = 120;	// GEAR DATA STATS
					mc_battleRating.Y = 139;	// BR
				}
				else
				{
					// The constructor places tf_gearMainStat at Y 115 and mc_battleRating at Y
					// 140, which match neither layout. The first IsEquipped assignment therefore
					// settles their final positions.
					tf_equipped.Y = 18;			// EQUIPPED
					mc_separator1.Y = 88;		// SEPARATOR (under name)
					tf_gearName.Y = 58;			// GEAR NAME
					tf_gearMainStat.Y = 110;	// GEAR DATA STATS
					mc_battleRating.Y = 129;	// BR
				}
			}
		}
		
		/// <summary>
		/// Exposed so the owner can attach its own handlers; this class only wires the close
		/// button, to Hide.
		/// </summary>
		public ButtonBase ButtonClose
		{
			get { return btn_close; }
		}
		
		public ChampionInventoryPowerUpButton ButtonEquip
		{
			get { return btn_equip; }
		}
		
		public ChampionInventoryPowerUpButton ButtonPowerUp
		{
			get { return btn_powerUp; }
		}
		
		public ButtonBase ButtonRemove
		{
			get { return btn_remove; }
		}
		
		public ButtonBase ButtonSell
		{
			get { return btn_sell; }
		}
		
		/// <summary>
		/// Raw access to inner text fields and the background so the owner can restyle or read
		/// them.
		/// </summary>
		public TextBase AssetMainStatTF
		{
			get { return tf_gearMainStat; }
		}
		
		public TextBase AssetSetEffect
		{
			get { return tf_setEffect; }
		}
		
		public TextBase AssetSetAmount
		{
			get { return tf_setAmount; }
		}
		
		public BitmapBase AssetBackground
		{
			get { return mc_background; }
		}
		#endregion
		
		#region public functions
		
		/// <summary>
		/// Each child is created, styled and added to mc_content in turn. Children added later draw
		/// above earlier ones, so the close button and the equipped label end up on top.
		/// </summary>
		public ChampionInventoryGearDetail() : base()
		{		
			mc_background = new BitmapBase(menuHeroInventory.gear_popup);
			mc_background.Name = "mc_background";
			// The background is added before mc_content so it sits behind all content. mc_content
			// is then offset by (45, 30), and every later X and Y below is relative to it.
			AddChild(mc_background);
			AddChild(mc_content);
				
			mc_content.X = 45;
			mc_content.Y = 30;
			
			#region mc_content.btn_sell
			// Sell, remove, power-up and equip share one column at X 390, one 0.7 scale, a
			// 50-point label and the same glow filter. Only their Y and label key differ.
			btn_sell = new SimpleButton(commonButton.btn_large);
			btn_sell.Name = "btn_sell";
			btn_sell.X = 390;
			btn_sell.Y = 330;
			btn_sell.ScaleX = 0.7f;
			btn_sell.ScaleY = 0.7f;
			btn_sell.Textfield.FontSize = 50;
			btn_sell.Textfield.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(0x66000000), 6, 6, 2),
			};
			btn_sell.Textfield.IsUpperCase = true;
			btn_sell.LabelID = "menu.champions_gear_btn_sell";

			mc_content.AddChild(btn_sell);
			#endregion
			
			#region mc_content.btn_remove
			btn_remove = new SimpleButton(commonButton.btn_large);
			btn_remove.Name = "btn_remove";
			btn_remove.X = 390;
			btn_remove.Y = 330;
			btn_remove.ScaleX = 0.7f;
			btn_remove.ScaleY = 0.7f;
			btn_remove.Textfield.FontSize = 50;
			btn_remove.Textfield.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(0x66000000), 6, 6, 2),
			};
			btn_remove.Textfield.IsUpperCase = true;
			btn_remove.LabelID = "menu.champions_gear_btn_remove";

			mc_content.AddChild(btn_remove);
			#endregion
			
			#region mc_content.btn_powerUp
			btn_powerUp = new ChampionInventoryPowerUpButton(commonButton.btn_large);
			btn_powerUp.Name = "btn_powerUp";
			btn_powerUp.X = 390;
			btn_powerUp.Y = 245;
			btn_powerUp.ScaleX = 0.7f;
			btn_powerUp.ScaleY = 0.7f;
			btn_powerUp.Textfield.FontSize = 50;
			btn_powerUp.Textfield.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(0x66000000), 6, 6, 2),
			};
			btn_powerUp.Textfield.IsUpperCase = true;
			btn_powerUp.LabelID = "menu.champions_gear_btn_upgrade";

			mc_content.AddChild(btn_powerUp);
			#endregion
			
			#region mc_content.btn_equip
			btn_equip = new ChampionInventoryPowerUpButton(commonButton.btn_large);
			btn_equip.Name = "btn_equip";
			btn_equip.X = 390;
			btn_equip.Y = 160;
			btn_equip.ScaleX = 0.7f;
			btn_equip.ScaleY = 0.7f;
			// Only the red-dot type is chosen here; whether it shows is decided later by
			// RefreshNewsIcons and ReleaseNewsIcons.
			btn_equip.AssetRedDot.SetType(NewsIconType.New);
			btn_equip.Textfield.FontSize = 50;
			btn_equip.Textfield.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(0x66000000), 6, 6, 2),
			};
			btn_equip.Textfield.IsUpperCase = true;
			btn_equip.LabelID = "menu.champions_gear_btn_equip";

			mc_content.AddChild(btn_equip);
			#endregion
			
			#region  mc_content.tf_setEffect
			tf_setEffect = new TextBase();
			tf_setEffect.Name = "tf_setEffect";
			tf_setEffect.X = 40;
			tf_setEffect.Y = 406;
			tf_setEffect.Width = 365;
			tf_setEffect.FontName =  "Roboto";
			tf_setEffect.FontSize = 30;
			tf_setEffect.TextColor = 0x00EAECF6;
			tf_setEffect.Align = TextFormatAlign.Left;
			tf_setEffect.UseDefaultShadow = false;

			mc_content.AddChild(tf_setEffect);
			#endregion
			
			#region  mc_content.tf_setAmount
			tf_setAmount = new TextBase();
			tf_setAmount.Name = "tf_setAmount";
			// The set-bonus line starts at X 30, ten pixels left of the set-effect line below it,
			// and sizes embedded images to 40 so the set icon placed in its text by RefreshDisplay
			// fits the 50-point font.
			tf_setAmount.X = 30;
			tf_setAmount.Y = 370;
			tf_setAmount.Width = 365;
			tf_setAmount.FontName =  "BebasNeue";
			tf_setAmount.FontSize = 50;
			tf_setAmount.TextColor = 0x00A1BFFE;
			tf_setAmount.Align = TextFormatAlign.Left;
			tf_setAmount.EmbedImageSize = 40;
			tf_setAmount.IsUpperCase = false;
			tf_setAmount.UseDefaultShadow = false;

			mc_content.AddChild(tf_setAmount);
			#endregion
			
			#region  mc_content.mc_runeIcon
			mc_runeIcon = new ImageLoaderBase(30f, 30f);
			mc_runeIcon.Name = "mc_runeIcon";
			mc_runeIcon.X = 158;
			mc_runeIcon.Y = 357;
			#endregion
			
			#region  mc_content.list_gearStats
			// Rows are created through CreateItemFunction and filled through the ItemData event,
			// which RegisterEventListeners wires. Both are needed for rows to show real stats.
			list_gearStats = new ListBase(typeof(GearStatItem));
			list_gearStats.Name = "list_gearStats";
			list_gearStats.X =68;
			list_gearStats.Y = 203;
			list_gearStats.CreateItemFunction = GearStatsCreateItemHandler;

			mc_content.AddChild(list_gearStats);
			#endregion
			
			#region  mc_content.tf_gearMainStat
			tf_gearMainStat = new TextBase();
			tf_gearMainStat.Name = "tf_gearMainStat";
			tf_gearMainStat.X = 200;
			tf_gearMainStat.Y = 115;
			tf_gearMainStat.Width = 460;
			tf_gearMainStat.FontName =  "Roboto-Bold";
			tf_gearMainStat.FontSize = 30;
			tf_gearMainStat.TextColor = 0x00EAECF6;
			tf_gearMainStat.Align = TextFormatAlign.Left;
			tf_gearMainStat.UseDefaultShadow = false;

			mc_content.AddChild(tf_gearMainStat);
			#endregion
			
			#region  mc_content.tf_gearName
			tf_gearName = new TextBase();
			tf_gearName.Name = "tf_gearName";
			tf_gearName.X = 193;
			tf_gearName.Y = 58;
			tf_gearName.Width = 408;
			tf_gearName.FontName =  "BebasNeue";
			tf_gearName.FontSize = 50;
			tf_gearName.TextColor = 0x00C1B4EC;
			tf_gearName.Align = TextFormatAlign.Left;
			tf_gearName.IsUpperCase = true;
			tf_gearName.UseDefaultShadow = false;

			mc_content.AddChild(tf_gearName);
			#endregion
			
			#region battleRatingHolder
			mc_battleRating = new BattleRating();
			mc_battleRating.Name =  "battleRatingHolder";
			mc_battleRating.ScaleX = 0.6f;
			mc_battleRating.ScaleY = 0.6f;
			mc_battleRating.X = 200;
			mc_battleRating.Y = 140;
			// Hidden until RefreshDisplay sees a battle rating above zero.
			mc_battleRating.Visible = false;

			mc_content.AddChild(mc_battleRating);
			#endregion
			
			#region  mc_content.mc_separator1
			mc_separator1 = new BitmapBase(menuHeroInventory.gear_popup_separator_01);
			mc_separator1.Name = "mc_separator1";
			mc_separator1.X = 200;
			mc_separator1.Y = 88;

			mc_content.AddChild(mc_separator1);
			#endregion
			
			#region mc_content.mc_separator2
			mc_separator2 = new BitmapBase(menuHeroInventory.gear_popup_separator_02);
			mc_separator2.Name = "mc_separator2";
			mc_separator2.X = 30;
			mc_separator2.Y = 332;

			mc_content.AddChild(mc_separator2);
			#endregion
			
			#region mc_content.mc_gear
			mc_gear = new GearFullInfoItem();
			mc_gear.Name = "mc_gear";
			mc_gear.X = 32;
			mc_gear.Y = 30;
			// Scaled to 90% and given a null touch sound so tapping the icon inside the popup
			// stays silent.
			mc_gear.ScaleX = mc_gear.ScaleY = 0.9f;
			mc_gear.SfxTouchEnd = null;

			mc_content.AddChild(mc_gear);
			#endregion
			
			#region mc_close_btn
			btn_close = new SimpleButton(commonButton.button_close, true);
			btn_close.Name = "btn_close";
			btn_close.ScaleX = 0.75f;
			btn_close.ScaleY = 0.75f;
			btn_close.X = 625;
			btn_close.Y = 45;

			mc_content.AddChild(btn_close);
			#endregion
			
			#region mc_content.tf_equipped
			tf_equipped = new TextBase();
			tf_equipped.Name =  "tf_equipped";
			tf_equipped.X = 200;
			tf_equipped.Y = 18;
			tf_equipped.Width = 135;
			tf_equipped.FontName =  "Roboto";
			tf_equipped.FontSize = 26;
			tf_equipped.TextColor = 0x00FF7E00;
			tf_equipped.UseDefaultShadow = false;
			tf_equipped.Align = TextFormatAlign.Left;
			tf_equipped.StringID = "menu.champions_gear_equipped";
			// Starts hidden; only the IsEquipped setter makes it visible.
			tf_equipped.Visible = false;

			mc_content.AddChild(tf_equipped);
			#endregion
			
			// Action buttons play the confirm sound and the close button plays the back sound.
			btn_equip.SfxTouchEnd = "sfx_ui_confirm";
			btn_sell.SfxTouchEnd = "sfx_ui_confirm";
			btn_powerUp.SfxTouchEnd = "sfx_ui_confirm";
			btn_remove.SfxTouchEnd = "sfx_ui_confirm";

			btn_close.SfxTouchEnd = "sfx_ui_back";
		}
		#endregion
		
		#region protected functions
		
		protected override void OnAdded()
		{
			base.OnAdded();
			
			// The bridge is only available once the control is in a tree with a Root. A non-null
			// GearVO should therefore be assigned after this runs, since RefreshDisplay calls into
			// the bridge at once.
			_inventoryBridge = Root.GetBridge<InventoryBridge>();
		}
		
		protected override void OnRemoved()
		{
			base.OnRemoved();
		}

		/// <summary>
		/// Register and unregister must stay symmetrical so the close and list handlers are
		/// detached when the base class unregisters. Otherwise they would fire again on a reused
		/// popup.
		/// </summary>
		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();
			
			btn_close.TouchEnd += CloseTouchEndHandler;
			list_gearStats.ItemData += GearStatsItemDataHandler;
		}
		
		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			
			btn_close.TouchEnd -= CloseTouchEndHandler;
			list_gearStats.ItemData -= GearStatsItemDataHandler;
		}
		
		/// <summary>
		/// Virtual so a subclass can change what closing does; by default it calls Hide, which also
		/// clears the red dots.
		/// </summary>
		protected virtual void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Hide();
		}
		#endregion
		
		#region public functions
		/// <summary>
		/// Runs the base hide first, then clears both red dots so a stale "new" marker is not shown
		/// the next time the popup opens.
		/// </summary>
		public override void Hide()
		{
			base.Hide();
			ReleaseNewsIcons();
		}
		#endregion
		
		#region private functions
		/// <summary>
		/// Row factory for list_gearStats: row N is placed at N × 36 pixels, so row 3 sits at Y
		/// 108. The stat name and value given here are overwritten once ItemData fires for that
		/// row.
		/// </summary>
		private DisplayObject GearStatsCreateItemHandler(int itemIndex, object[] args)
		{
			var item = new GearStatItem()
			{
				Name = "item_" + itemIndex,
				Y = itemIndex * 36,
				StatName = "Default stat",
				StatValue = "+5%",
			};
			
			return item;
		}
		
		/// <summary>
		/// Called once per visible row. The row index matches the sub-stat index because ItemCount
		/// is set from SubStats.Count in RefreshDisplay. Each sub-stat's type is resolved to a stat
		/// definition whose GameStatsType builds the localization key.
		/// </summary>
		private void GearStatsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			GearStatItem item = (GearStatItem)e.DisplayItem;
			GearStatsDefinition gearStat = _inventoryBridge.GetGearStatsDefinition(GearVO.SubStats[e.ItemIndex].Type);
			
			// set item data
			item.StatName = LocalizationManager.FromStringID("statsName." + gearStat.GameStatsType);
			// A plus sign is prefixed only for values above zero. A value of 0 shows the bare
			// formatted value, and the formatting itself is left to the bridge.
			item.StatValue = (GearVO.SubStats[e.ItemIndex].Value > 0 ? "+" : "") + _inventoryBridge.GetGearFormattedValue( GearVO.SubStats[e.ItemIndex]);
		}
		
		
		/// <summary>
		/// Rebuilds every data-driven part of the popup from GearVO. It does nothing when GearVO is
		/// null, and it relies on _inventoryBridge having been set by OnAdded.
		/// </summary>
		private void RefreshDisplay()
		{
			if (GearVO == null){
				return;
			}
			
			// The set effect is stored in GearSet before its StatsType is used for the set-stat
			// definition on the next line.
			GearSet = _inventoryBridge.GetGearSetEffect(GearVO.GearSetType);
			
			GearStatsDefinition gearSetStats = _inventoryBridge.GetGearStatsDefinition(GearSet.StatsType);
			// Gear without a main stat is looked up as GearStatsType.Unknown instead of
			// dereferencing null.
			GearStatsDefinition gearMainStats = _inventoryBridge.GetGearStatsDefinition(GearVO.MainStats != null ? GearVO.MainStats.Type : GearStatsType.Unknown);
								
			// refresh gear icon
			mc_gear.GearVO = GearVO;
			
			// refresh gear name
			String gearSetName = LocalizationManager.FromStringID("gear.gear_set_" + GearVO.GearSetType.ToString() + "_with_slot");
			// The slot name comes from the gear's own string ID, and the set name from a key built
			// from the set type plus "_with_slot". Both are then merged by the name format string.
			String gearSlotName = LocalizationManager.FromStringID(GearVO.SlotStringID);
			// The name colour follows the gear's current rarity, cast to Rarity.Type for the
			// colour table.
			tf_gearName.TextColor = TextColors.GetColorByGearRarity((Rarity.Type)GearVO.CurrentRarity);
			// The format string receives the two localized parts as the named parameters "gearset"
			// and "gearslot".
			tf_gearName.Text = LocalizationManager.ParseStringID("gear.gear_name_format", new Dictionary<string, object>
			{
				{"gearset", gearSetName},
				{"gearslot", gearSlotName}
			});
			
			// battle rating
			mc_battleRating.Visible = GearVO.BattleRating > 0;
			// The amount is assigned even when it is zero; only visibility depends on it being
			// positive.
			mc_battleRating.BattleRatingAmount = GearVO.BattleRating;
			
			// refresh main stats
			String gearMainValue = (GearVO.MainStats != null && GearVO.MainStats.Value > 0 ? "+" : "");
			// Joins the localized stat name, a space, a plus sign for positive values, and the
			// bridge-formatted value. When MainStats is null the value part is empty.
			tf_gearMainStat.Text = LocalizationManager.FromStringID("statsName." + (gearMainStats?.GameStatsType)) + " " + gearMainValue +
				(GearVO.MainStats != null ? _inventoryBridge.GetGearFormattedValue(GearVO.MainStats) : "");
			
			
			// refresh set effect
			String setIcon = " {icon.gearset" + ((int)GearVO.GearSetType + 1) + "}";
			// The set type's integer value plus one picks the icon token. A set type whose value
			// is 0 gives " {icon.gearset1}", with a leading space, which the localized text embeds
			// next to the number of pieces needed.
			tf_setAmount.Text = LocalizationManager.ParseStringID("menu.champions_gear_equip_set_bonus", new Dictionary<string, object>
			{
				{"gearsetnum", GearSet?.NumGear},
				{"icon", setIcon},
				
			});
			
			// refresh equip set stat mods
			var gearSetValue = GearSet?.StatsValue > 0 ? "+" : "";

			// The set bonus is multiplied by 100 and followed by "%", so a StatsValue of 0.15 is
			// shown as a percentage near 15. The lifted comparison with a null GearSet is false,
			// so no plus sign is added in that case.
			tf_setEffect.Text = String.Format("{0} ", LocalizationManager.FromStringID("statsName." + (gearSetStats?.GameStatsType))) +
				gearSetValue + String.Format("{0}%", GearSet?.StatsValue * 100);
			
			// Setting ItemCount makes the list create and fill that many rows; a null SubStats
			// gives an empty list.
			list_gearStats.ItemCount = GearVO.SubStats?.Count ?? 0;
			
			// Power-up stays clickable only below the maximum level. For example, level 14 of 15
			// is enabled and level 15 of 15 is not.
			btn_powerUp.MouseEnabled = GearVO.Level < GearVO.MaxLevel;
			
		}

		/// <summary>
		/// The power-up dot is always cleared. The equip dot shows only when a champion is passed,
		/// this gear is not equipped, and the bridge reports nothing equipped in that champion's
		/// matching slot. When no champion is given, the short-circuit skips GearVO entirely.
		/// </summary>
		public void RefreshNewsIcons(ChampionVO selectedChampion = null)
		{
			btn_powerUp.ShowRedDot = false;
			btn_equip.ShowRedDot = selectedChampion != null && !GearVO.Equipped && _inventoryBridge.GetEquippedGear(selectedChampion.UniqueID, GearVO.SlotIndex) == null;
		}
		
		/// <summary>
		/// Clears both dots unconditionally; Hide calls it on every close.
		/// </summary>
		public void ReleaseNewsIcons()
		{
			btn_powerUp.ShowRedDot = false;
			btn_equip.ShowRedDot = false;
		}
		#endregion

        #region FastAccess Tokens

        /// <summary>
        /// Member tokens 1 to 32, one per field or property, in declaration order. The same numbers
        /// appear in the initializer map and in both switch statements, so all three must change
        /// together.
        /// </summary>
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_inventoryBridge = 1;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7__gearVO = 2;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7__isEquipped = 3;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_runeIcon = 4;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_background = 5;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_separator1 = 6;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_separator2 = 7;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_close = 8;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_gear = 9;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_equipped = 10;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_gearName = 11;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_gearMainStat = 12;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_list_gearStats = 13;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_setAmount = 14;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_setEffect = 15;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_equip = 16;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_powerUp = 17;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_remove = 18;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_sell = 19;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_battleRating = 20;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_GearSet = 21;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_GearVO = 22;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_IsEquipped = 23;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonClose = 24;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonEquip = 25;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonPowerUp = 26;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonRemove = 27;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonSell = 28;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_AssetMainStatTF = 29;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_AssetSetEffect = 30;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_AssetSetAmount = 31;
        private const int _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_AssetBackground = 32;

        #endregion
	
        #region IFastAccess Members

        /// <summary>
        /// Writes a member by token. A non-zero level means the token belongs to an ancestor, so
        /// the call goes to the base with the level reduced by one. Tokens 22 and 23 go through the
        /// property setters and so trigger RefreshDisplay or the re-layout. Tokens 24 to 32 are
        /// read-only properties and are silently ignored. Any other token throws
        /// FastAccessException.
        /// </summary>
        [FastAccessOverride]
        public new void SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.SetFastValue(token, level - 1, value);
                return;
            }
            switch (token)
            {
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_inventoryBridge: this._inventoryBridge = (InventoryBridge)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7__gearVO: this._gearVO = (GearVO)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7__isEquipped: this._isEquipped = (bool)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_runeIcon: this.mc_runeIcon = (ImageLoaderBase)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_background: this.mc_background = (BitmapBase)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_separator1: this.mc_separator1 = (BitmapBase)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_separator2: this.mc_separator2 = (BitmapBase)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_close: this.btn_close = (SimpleButton)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_gear: this.mc_gear = (GearFullInfoItem)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_equipped: this.tf_equipped = (TextBase)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_gearName: this.tf_gearName = (TextBase)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_gearMainStat: this.tf_gearMainStat = (TextBase)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_list_gearStats: this.list_gearStats = (ListBase)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_setAmount: this.tf_setAmount = (TextBase)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_setEffect: this.tf_setEffect = (TextBase)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_equip: this.btn_equip = (ChampionInventoryPowerUpButton)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_powerUp: this.btn_powerUp = (ChampionInventoryPowerUpButton)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_remove: this.btn_remove = (SimpleButton)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_sell: this.btn_sell = (SimpleButton)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_battleRating: this.mc_battleRating = (BattleRating)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_GearSet: this.GearSet = (GearSetEffect)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_GearVO: this.GearVO = (GearVO)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_IsEquipped: this.IsEquipped = (bool)value; break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonClose: break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonEquip: break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonPowerUp: break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonRemove: break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonSell: break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_AssetMainStatTF: break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_AssetSetEffect: break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_AssetSetAmount: break;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_AssetBackground: break;
                default: throw new FastAccessException(token);
            }
        }
        /// <summary>
        /// Reads a member by token, with the same level handling as SetFastValue. Unlike the
        /// setter, tokens 24 to 32 return their property values.
        /// </summary>
        [FastAccessOverride]
        public new object GetFastValue(int token, int level)
        {
            if (level != 0) return base.GetFastValue(token, level - 1);
            switch (token)
            {
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_inventoryBridge: return this._inventoryBridge;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7__gearVO: return this._gearVO;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7__isEquipped: return this._isEquipped;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_runeIcon: return this.mc_runeIcon;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_background: return this.mc_background;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_separator1: return this.mc_separator1;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_separator2: return this.mc_separator2;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_close: return this.btn_close;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_gear: return this.mc_gear;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_equipped: return this.tf_equipped;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_gearName: return this.tf_gearName;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_gearMainStat: return this.tf_gearMainStat;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_list_gearStats: return this.list_gearStats;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_setAmount: return this.tf_setAmount;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_tf_setEffect: return this.tf_setEffect;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_equip: return this.btn_equip;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_powerUp: return this.btn_powerUp;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_remove: return this.btn_remove;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_btn_sell: return this.btn_sell;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_mc_battleRating: return this.mc_battleRating;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_GearSet: return this.GearSet;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_GearVO: return this.GearVO;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_IsEquipped: return this.IsEquipped;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonClose: return this.ButtonClose;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonEquip: return this.ButtonEquip;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonPowerUp: return this.ButtonPowerUp;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonRemove: return this.ButtonRemove;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_ButtonSell: return this.ButtonSell;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_AssetMainStatTF: return this.AssetMainStatTF;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_AssetSetEffect: return this.AssetSetEffect;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_AssetSetAmount: return this.AssetSetAmount;
                case _TK__T_UserInterface_Menus_Inventory_Controls_ChampionInventoryGearDetail_7_AssetBackground: return this.AssetBackground;
                default: throw new FastAccessException(token);
            }
        }
        #endregion

        #region FastAccess Initialization

        /// <summary>
        /// Resolves a member key to a token. The method is synchronized on the type, so the lazy
        /// map build cannot race. A key found here gets the level shifted into bits 24 and up:
        /// "GearVO" at level 0 gives 22, and at level 1 gives 22 | (1 &lt;&lt; 24) = 16777238. A
        /// key not found is passed to ContainerBase with the level raised by one.
        /// </summary>
        [FastAccessInitializerAttribute]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static new int FastAccessInitializer(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (global::UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail.__FastAccessMap == null) { global::UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail.__FastAccessMap = new Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>(32

) { 
                        {new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "_inventoryBridge"),1 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "_gearVO"),2 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "_isEquipped"),3 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "mc_runeIcon"),4 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "mc_background"),5 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "mc_separator1"),6 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "mc_separator2"),7 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "btn_close"),8 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "mc_gear"),9 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "tf_equipped"),10 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "tf_gearName"),11 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "tf_gearMainStat"),12 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "list_gearStats"),13 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "tf_setAmount"),14 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "tf_setEffect"),15 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "btn_equip"),16 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "btn_powerUp"),17 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "btn_remove"),18 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "btn_sell"),19 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "mc_battleRating"),20 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "GearSet"),21 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "GearVO"),22 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "IsEquipped"),23 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "ButtonClose"),24 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "ButtonEquip"),25 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "ButtonPowerUp"),26 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "ButtonRemove"),27 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "ButtonSell"),28 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "AssetMainStatTF"),29 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "AssetSetEffect"),30 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "AssetSetAmount"),31 },
{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail", "AssetBackground"),32 }

                    }; }
            int tokenValue;
            // A missing key is not an error at this layer; the base class is asked next, and the
            // level grows by one for each class climbed.
            if (!global::UserInterface.Menus.Inventory.Controls.ChampionInventoryGearDetail.__FastAccessMap.TryGetValue(fastTokenKey, out tokenValue))
            {
                tokenValue = ContainerBase.FastAccessInitializer(fastTokenKey, level+1);
            }
            else
            {
                tokenValue |= (level << 24);
            }
            return tokenValue;
        }
        #endregion
		
	}
}

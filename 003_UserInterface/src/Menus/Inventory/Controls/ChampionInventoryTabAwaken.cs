/*
 * Builds and drives the awakening tab of the champion inventory, which shows a champion's current
 * and awakened portraits, the materials needed, an awaken button and a leader-trait bonus panel.
 * OnAdded creates and positions every child, so it must run before any property or method here
 * touches them. A caller then sets ChampionVO and AwakenedVO and the three flags, and calls
 * RefreshDisplay to pick the layout for those flags. DisplayAwakeningBonus fills the bonus panel
 * and reads both VOs, so they must be set first. Animate moves and fades the main elements into
 * place.
 */
using System;

using System.Linq;
using UserInterface.Components;
using static Ixtarex.Engine.UI.Controls.ListView;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// Holds no champion data of its own: each VO lives on a portrait control, and the layout comes
	/// from the three flags read by RefreshDisplay.
	/// </summary>
	public class ChampionInventoryTabAwaken : ContainerBase
	{
		#region Public fields

		/// <summary>
		/// Reads and writes the VO of the left-hand portrait, so it only works after OnAdded has
		/// created cmp_champion; until then the field is null and access throws.
		/// </summary>
		public UserInterface.Bridges.PlayerProfile.VO.ChampionVO ChampionVO
		{
			get
			{
				return cmp_champion.ChampionVO;
			}

			set
			{
				cmp_champion.ChampionVO = value;
			}
		}

		/// <summary>
		/// Goes through the right-hand portrait the same way and has the same precondition on
		/// OnAdded.
		/// </summary>
		public UserInterface.Bridges.PlayerProfile.VO.ChampionVO AwakenedVO
		{
			get
			{
				return cmp_awakened.ChampionVO;
			}

			set
			{
				cmp_awakened.ChampionVO = value;
			}
		}

		/// <summary>
		/// The three flags are plain stored values, and changing them alters nothing on screen
		/// until RefreshDisplay is called.
		/// </summary>
		public bool Awakened { get; set; }

		public bool CanBeAwakened { get; set; }

		public bool HasEnoughMaterials { get; set; }

		/// <summary>
		/// Exposes the material list and awaken button that OnAdded creates, so both are null
		/// before that call.
		/// </summary>
		public UserInterface.Components.ListBase ListMaterials { get { return list_materials; } }
		public ChampionInventoryPowerUpButton ButtonAwaken { get { return btn_awaken; } }

		#endregion

		#region Instance fields

		private UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem cmp_champion;

		private UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem cmp_awakened;

		/// <summary>
		/// Container for the leader-trait skill icon and its two labels, so DisplayAwakeningBonus
		/// can hide all three at once and Animate can move them together.
		/// </summary>
		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_awakeningBonus;

		private UserInterface.Components.TextBase tf_awakeningLabel;

		private UserInterface.Controls.SkillIcon.SkillIcon mc_awakeningSkill;

		private UserInterface.Components.TextBase tf_awakeningSkill;

		private UserInterface.Components.TextBase tf_materialLabel;

		private UserInterface.Components.ListBase list_materials;

		private ChampionInventoryPowerUpButton btn_awaken;

		private UserInterface.Components.TextBase tf_desc;

		private UserInterface.Components.TextBase tf_awakened;

		private UserInterface.Components.BitmapBase mc_arrow;

		private UserInterface.Components.BitmapBase mc_portraitBackground;

		/// <summary>
		/// Groups the portrait background, both portraits and the arrow, so Animate moves and fades
		/// them as one block.
		/// </summary>
		private Ixtarex.Engine.UI.Flash.Display.Sprite portraitHolder;

		/// <summary>
		/// RefreshDisplay makes exactly one of these two separators visible, according to whether
		/// awakening is possible.
		/// </summary>
		private UserInterface.Components.BitmapBase mc_separatorAwaken;

		private UserInterface.Components.BitmapBase mc_separatorCantAwaken;
		#endregion

		protected override void OnAdded()
		{
			base.OnAdded();

			// Starts hidden because the default layout is the one where awakening is possible;
			// RefreshDisplay swaps the two separators.
			this.mc_separatorCantAwaken = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuHeroInventory.awaken_separator_noAwaken);
			this.mc_separatorCantAwaken.Name = "mc_separatorCantAwaken";
			this.mc_separatorCantAwaken.X = 300;
			this.mc_separatorCantAwaken.Y = 504;
			this.mc_separatorCantAwaken.Visible = false;
			this.AddChild(this.mc_separatorCantAwaken);

			this.mc_separatorAwaken = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuHeroInventory.awaken_separator);
			this.mc_separatorAwaken.Name = "mc_separatorAwaken";
			this.mc_separatorAwaken.X = 236;
			this.mc_separatorAwaken.Y = 524;
			this.AddChild(this.mc_separatorAwaken);

            // Children of this holder are placed relative to it, so its Y of -40 shifts the whole
            // portrait block up 40 pixels; Animate tweens it back to this same value.
            portraitHolder = new Ixtarex.Engine.UI.Flash.Display.Sprite();
            portraitHolder.Name = "portraitHolder";
            portraitHolder.Y = -40;
			this.AddChild(portraitHolder);

            mc_portraitBackground = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuHeroInventory.awaken_bg);
            mc_portraitBackground.Name = "portraitBackground";
            mc_portraitBackground.X = 234;
            mc_portraitBackground.Y = 216;
            portraitHolder.AddChild(mc_portraitBackground);

			this.cmp_awakened = new UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem();
			this.cmp_awakened.Name = "cmp_awakened";
			this.cmp_awakened.UseTapEvent = true;
			this.cmp_awakened.X = 742;
			// Works out to Y 355. RefreshDisplay puts cmp_champion back at this same expression
			// when awakening is possible.
			this.cmp_awakened.Y = 650 - 295;
			this.cmp_awakened.HolderScale = 0.68f;
            this.cmp_awakened.SfxTouchEnd = null;
            portraitHolder.AddChild(this.cmp_awakened);

			// Starts at X 370; RefreshDisplay moves it to X 583 when the champion cannot be
			// awakened and back to 370 otherwise.
			this.cmp_champion = new UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem();
			this.cmp_champion.Name = "cmp_champion";
			this.cmp_champion.UseTapEvent = true;
			this.cmp_champion.X = 370;
			this.cmp_champion.Y = 650 - 295;
			this.cmp_champion.HolderScale = 0.68f;
            this.cmp_champion.SfxTouchEnd = null;
            portraitHolder.AddChild(this.cmp_champion);

			this.mc_arrow = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuHeroInventory.awaken_arrow);
			this.mc_arrow.Name = "mc_arrow";
			this.mc_arrow.X = 408;
			this.mc_arrow.Y = 218;
            portraitHolder.AddChild(this.mc_arrow);

			this.tf_awakened = new UserInterface.Components.TextBase();
			this.tf_awakened.Name = "tf_awakened";
			this.tf_awakened.X = 230;
            this.tf_awakened.Y = 1151 - 491;
			this.tf_awakened.Width = 635;
			this.tf_awakened.FontName = "Roboto-Bold";
			this.tf_awakened.FontSize = 30;
			this.tf_awakened.TextColor = 15396086;
			// Default string only; RefreshDisplay replaces the StringID with the cannot-ascend or
			// already-ascended key based on Awakened.
			this.tf_awakened.StringID = "menu.champions_ascend_already_ascended";
            this.AddChild(this.tf_awakened);

            this.tf_desc = new UserInterface.Components.TextBase();
			this.tf_desc.Name = "tf_desc";
			this.tf_desc.X = 230;
			this.tf_desc.Y = 360;
			this.tf_desc.Width = 850;
			this.tf_desc.Height = 160;
			this.tf_desc.Multiline = true;
			this.tf_desc.FontName = "Roboto-Bold";
			this.tf_desc.FontSize = 30;
			this.tf_desc.TextColor = 8950472;
			this.tf_desc.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
			this.tf_desc.StringID = "menu.champions_ascend_tip";
			this.AddChild(this.tf_desc);

			Ixtarex.Engine.UI.Flash.Display.DisplayObject mc_separator = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuHeroInventory.separator01);
			mc_separator.Name = "mc_separator";
			mc_separator.X = 232;
			mc_separator.Y = 1424 - 656;
			mc_separator.Width = 600;

			this.btn_awaken = new ChampionInventoryPowerUpButton(UserInterface.Assets.commonButton.btn_large_orange, false, true, true, 0.74f);
			this.btn_awaken.Name = "btn_awaken";
            this.btn_awaken.Textfield.Y = 64;
            this.btn_awaken.ScaleX = this.btn_awaken.ScaleY = 0.8f;
            this.btn_awaken.X = 202;
            this.btn_awaken.Y = 895 - 91;
            // Enlarges the button's red-dot indicator to 1.5 times and pins it near the top-right
            // of the button.
            this.btn_awaken.AssetRedDot.ScaleX = this.btn_awaken.AssetRedDot.ScaleY = 1.5f;
            this.btn_awaken.AssetRedDot.X = 482;
            this.btn_awaken.AssetRedDot.Y = 10;
            this.btn_awaken.LabelID = "menu.champions_ascend_btn_ascend";
            this.btn_awaken.SfxTouchEnd = "sfx_ui_button_special";
			this.AddChild(this.btn_awaken);

			this.list_materials = new UserInterface.Components.ListBase();
			this.list_materials.Name = "list_materials";
			this.list_materials.X = 232;
			this.list_materials.Y = 610;
			// The list calls MaterialItemCreationHandler once per cell to build each material
			// slot.
			this.list_materials.CreateItemFunction = MaterialItemCreationHandler;
			this.AddChild(this.list_materials);

			this.tf_materialLabel = new UserInterface.Components.TextBase();
			this.tf_materialLabel.Name = "tf_materialLabel";
			this.tf_materialLabel.X = 229;
			this.tf_materialLabel.Y = 498;
			this.tf_materialLabel.Width = 1070;
			this.tf_materialLabel.Height = 130;
			this.tf_materialLabel.Multiline = true;
			this.tf_materialLabel.FontName = "Roboto-Bold";
			this.tf_materialLabel.FontSize = 35;
			this.tf_materialLabel.TextColor = 15396086;
			this.tf_materialLabel.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
			this.tf_materialLabel.StringID = "menu.champions_ascend_materials_label";
			this.AddChild(this.tf_materialLabel);

            // Added with no offset, so its children keep the coordinates set below, and Animate
            // only shifts the container's Y.
            mc_awakeningBonus = new Ixtarex.Engine.UI.Flash.Display.Sprite();
            mc_awakeningBonus.Name = "mc_awakeningBonus";
            this.AddChild(mc_awakeningBonus);

            // awakening bonus skill
            tf_awakeningSkill = new UserInterface.Components.TextBase();
            tf_awakeningSkill.Name = "tf_awakeningSkill";
            tf_awakeningSkill.X = 988;
            tf_awakeningSkill.Y = 548 - 254;
            tf_awakeningSkill.Width = 700;
            tf_awakeningSkill.FontName = "Roboto";
            tf_awakeningSkill.FontSize = 35;
            tf_awakeningSkill.TextColor = 15396086;
            tf_awakeningSkill.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            mc_awakeningBonus.AddChild(tf_awakeningSkill);

            // The icon is built at 162 and then scaled to 0.65, about 105 pixels on screen.
            mc_awakeningSkill = new UserInterface.Controls.SkillIcon.SkillIcon(162f);
            mc_awakeningSkill.Name = "mc_awakeningSkill";
            mc_awakeningSkill.X = 868;
            mc_awakeningSkill.Y = 243;
            mc_awakeningSkill.ScaleX = mc_awakeningSkill.ScaleY = 0.65f;
            mc_awakeningBonus.AddChild(mc_awakeningSkill);

            tf_awakeningLabel = new UserInterface.Components.TextBase();
            tf_awakeningLabel.Name = "tf_awakeningLabel";
            tf_awakeningLabel.X = 864;
            tf_awakeningLabel.Y = 441 - 233;
            tf_awakeningLabel.Width = 500;
            tf_awakeningLabel.FontName = "Roboto";
            tf_awakeningLabel.FontSize = 35;
            tf_awakeningLabel.TextColor = 8950472;
            tf_awakeningLabel.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            tf_awakeningLabel.StringID = "menu.champions_ascend_new_leader_trait";
            tf_awakeningLabel.Filters = UserInterface.Config.TextColors.BasicShadow;
            mc_awakeningBonus.AddChild(tf_awakeningLabel);
        }      
		
		/// <summary>
		/// Builds one row for a vertical list: each row is 66 pixels below the last, so index 3
		/// sits at Y 198. Each row has a 466 by 54 rectangle at 25 percent alpha behind a 400-wide
		/// stat label.
		/// </summary>
		private Ixtarex.Engine.UI.Flash.Display.DisplayObject BenefitsItemCreationHandler(int itemIndex, object[] args)
		{
			Ixtarex.Engine.UI.Flash.Display.Sprite item = new Ixtarex.Engine.UI.Flash.Display.Sprite()
			{
                Name = "item_" + itemIndex,
                X = 20 ,
                Y = (66 * itemIndex)
			};

            Ixtarex.Engine.UI.Flash.Display.Sprite bg = UserInterface.Utilities.Draw.DrawRectangle(466, 54, 4478082, null);
            bg.Alpha = 0.25f;
            item.AddChild(bg);

            UserInterface.Components.TextBase tf_statName = new UserInterface.Components.TextBase();
            tf_statName.Name = "tf_statName";
            tf_statName.X = 12;
            tf_statName.Y = 22;
            tf_statName.FontName	    = "Roboto-Bold";
            tf_statName.FontSize 	    = 30;
            tf_statName.TextColor 	    = 15396086;
            tf_statName.Width           = 400;
            tf_statName.Align 		    = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            item.AddChild(tf_statName);

			return item;
		}

		/// <summary>
		/// Builds one material slot; slots run left to right 180 pixels apart, so index 2 sits at X
		/// 360.
		/// </summary>
		private Ixtarex.Engine.UI.Flash.Display.DisplayObject MaterialItemCreationHandler(int itemIndex, object[] args)
		{
			AwakeningMaterialItem item = new AwakeningMaterialItem("")
			{
				Name = "item_" + itemIndex,
				X = 180*itemIndex
			};
			
			return item;
		}

        /// <summary>
        /// Fills the leader-trait panel. A null bonus hides the whole panel. A bonus with no Skill
        /// shows the panel with its icon and both labels hidden. Otherwise it sets up the icon and
        /// labels and shows the boost gained by awakening.
        /// </summary>
        public void DisplayAwakeningBonus(Game.AwakeningBonusDisplayInfo awakeningBonus, Game.Element championElement = Game.Element.ALL)
        {
            if (awakeningBonus == null)
            {
                mc_awakeningBonus.Visible = false;
                return;
            }

            if (awakeningBonus.Skill == null)
            {
                mc_awakeningSkill.Visible = false;
                tf_awakeningSkill.Visible = false;
                tf_awakeningLabel.Visible = false;
                // Widens the label to 555 while the skill is missing; the visible branch does not
                // reset this width.
                tf_awakeningLabel.Width = 555;
            }
            else
            {
                mc_awakeningSkill.Visible = true;
                tf_awakeningSkill.Visible = true;
                tf_awakeningLabel.Visible = true;
                tf_awakeningLabel.Text = awakeningBonus.DisplayText;
                mc_awakeningSkill.IsTinted = awakeningBonus.Skill.IsTinted;
                // The element comes from the caller rather than from the bonus; it defaults to
                // Game.Element.ALL.
                mc_awakeningSkill.Element = championElement;
                mc_awakeningSkill.IsLeader = awakeningBonus.Skill.IsLeaderSkill;
                mc_awakeningSkill.IconPath = awakeningBonus.Skill.IconPath;

                // The boost is the awakened champion's LeaderTraitPercentageBoost minus the
                // current one, times 100. A rise from 0.10 to 0.15 gives 5, which is passed into
                // the menu.percentage_format string.
                String leaderTraitBoost = UserInterface.Managers.LocalizationManager.ParseStringID("menu.percentage_format", ((AwakenedVO.LeaderTraitPercentageBoost - ChampionVO.LeaderTraitPercentageBoost) * 100).ToString());
                // Adds spacing around the sign. French gets a space on both sides of + or -, other
                // languages only a leading space. A result with % but no sign gets a + in front,
                // and anything else just gets a leading space.
                if (leaderTraitBoost.Contains("+") || leaderTraitBoost.Contains("-"))
                {
                    leaderTraitBoost = leaderTraitBoost.Replace("+", Managers.LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.French.LanguageCode ? " + " : " +");
                    leaderTraitBoost = leaderTraitBoost.Replace("-", Managers.LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.French.LanguageCode ? " - " : " -");
                }
                else if (leaderTraitBoost.Contains("%"))
                {
                    leaderTraitBoost = (Managers.LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.French.LanguageCode ? " + " : " +") + leaderTraitBoost;
                }
                else
                {
                    leaderTraitBoost = " " +leaderTraitBoost;
                }

                // A difference of exactly zero blanks the label, so no 0% boost is shown.
                leaderTraitBoost = (AwakenedVO.LeaderTraitPercentageBoost - ChampionVO.LeaderTraitPercentageBoost) == 0 ? "" : leaderTraitBoost;
                tf_awakeningSkill.Text = leaderTraitBoost;
            }

            mc_awakeningBonus.Visible = true;
        }

		/// <summary>
		/// Sets visibility and layout from Awakened, CanBeAwakened and HasEnoughMaterials, and
		/// should be called again whenever they change.
		/// </summary>
		public void RefreshDisplay()
		{
			// Visibility
            list_materials.Visible = !Awakened && CanBeAwakened;
            // Stays visible when materials are short but stops taking input. For example, Awakened
            // false, CanBeAwakened true and HasEnoughMaterials false shows the button and material
            // list but the button cannot be pressed.
            btn_awaken.MouseEnabled = !Awakened && CanBeAwakened && HasEnoughMaterials;
            // The status text shows when the champion is already awakened or cannot be awakened,
            // and is hidden only while awakening is still available.
            tf_awakened.Visible = Awakened || !CanBeAwakened;
			mc_arrow.Visible = (CanBeAwakened || Awakened);
			tf_desc.Visible = (CanBeAwakened || Awakened);

			// Texts
			if (!Awakened)
			{
				tf_awakened.StringID = "menu.champions_ascend_cannot_ascend";
			}else
			{
				tf_awakened.StringID = "menu.champions_ascend_already_ascended";
			}

            // Only the case of not awakened and not awakenable gets the centred single-portrait
            // layout. Here the champion moves to X 583, Y 465, the target portrait and button are
            // hidden, and the no-awaken separator shows. An already awakened champion keeps the
            // two-portrait layout.
            if (!CanBeAwakened && !Awakened)
            {
                btn_awaken.Visible = false;
                cmp_awakened.Visible = false;
                cmp_champion.X = 583;
                cmp_champion.Y = 1115 - 650;
                tf_awakened.Y = 553;
                tf_materialLabel.Visible = false;
                mc_separatorAwaken.Visible = false;
                mc_separatorCantAwaken.Visible = true;
                mc_portraitBackground.Visible = false;
            }
            else
            {
                btn_awaken.Visible = true;
                cmp_awakened.Visible = true;
                // Restores the OnAdded position, so the layout returns correctly after the
                // cannot-awaken case.
                cmp_champion.X = 370;
                cmp_champion.Y = 650 - 295;
                tf_awakened.Y = 660;
                tf_materialLabel.Visible = true;
                mc_separatorAwaken.Visible = true;
                mc_separatorCantAwaken.Visible = false;
                mc_portraitBackground.Visible = true;
            }
		}

        /// <summary>
        /// Sets each element to a start position just off its target with alpha 0. It then tweens
        /// each to its target Y after a delay of 1 over a duration of 200.
        /// </summary>
        internal void Animate()
        {
            // The holder starts 10 pixels below the -40 it rests at after OnAdded and tweens back
            // up to it.
            portraitHolder.Y = -30;
            tf_desc.Y = 380;
            mc_awakeningBonus.Y = 10;
            tf_awakened.Y = 670;
            list_materials.Y = 630;
            btn_awaken.Y = 820;

            // All six elements start fully transparent, so nothing shows until the tweens below
            // begin.
            portraitHolder.Alpha = tf_desc.Alpha = mc_awakeningBonus.Alpha = tf_awakened.Alpha = list_materials.Alpha = btn_awaken.Alpha = 0;

            UserInterface.Utilities.TweenMax.To(portraitHolder, 200, new { Delay = 1, Y = -40, Alpha = 1 });
            UserInterface.Utilities.TweenMax.To(tf_desc, 200, new { Delay = 1, Y = 370, Alpha = 50});
            UserInterface.Utilities.TweenMax.To(mc_awakeningBonus, 200, new { Delay = 1, Y = 0, Alpha = 100 });
            UserInterface.Utilities.TweenMax.To(tf_awakened, 200, new { Delay = 1, Y = 660, Alpha = 150 });
            UserInterface.Utilities.TweenMax.To(list_materials , 200, new { Delay = 1, Y = 620, Alpha = 150 });
            UserInterface.Utilities.TweenMax.To(btn_awaken, 200, new { Delay = 1, Y = 810, Alpha = 200 });
            
        }

      
    }

}

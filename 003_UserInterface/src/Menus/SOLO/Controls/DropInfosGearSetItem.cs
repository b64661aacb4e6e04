/*
 * Shows a gear-set drop in one of two layouts. When the set carries a slot, a maximum rarity and a
 * maximum tier, it builds a full gear item from them and shows only that. Otherwise it shows the
 * set's rune icon on an outlined square and, unless showIconOnly is set, two text lines to the
 * right: the set name with its piece count, and the stat bonus as a signed percentage. Either way
 * the item ignores pointer input.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Utilities;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Controls;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.GearItem;

namespace UserInterface.Menus.SOLO.Controls
{
    [Aspects.Generation.FastAccessMapping]
    public class DropInfosGearSetItem : Sprite
    {
        private GearSetVO gearSetVO;
		private GearItem mc_gearItem;
		
        private Sprite mc_gearSetIconHolder;

        private TextBase tf_gearSetLabel;

        private TextBase tf_gearSetValue;

        private BitmapBase mc_gearSetIcon;

        private Sprite mc_gearSetBg;
        public DropInfosGearSetItem(GearSetVO gearSetVO, bool showIconOnly = false)
        {
            this.gearSetVO = gearSetVO;

            this.MouseEnabled = false;
            this.MouseChildren = false;

            // All three nullable values are needed to build a GearVO; the early return skips the
            // rune layout and the text, so showIconOnly has no effect on this path.
            if (gearSetVO.GearsMaxRarity != null && gearSetVO.GearsMaxTiers != null && gearSetVO.GearSlot != null)
            {
                GearVO gearVO = new GearVO(gearSetVO.GearSlot.Value, gearSetVO.GearsMaxRarity.Value, gearSetVO.GearSetType, gearSetVO.GearsMaxTiers.Value);
				this.mc_gearItem = new GearFullInfoItem();
				this.mc_gearItem.GearVO = gearVO;
				// Width and Height are read after GearVO is assigned, so the centring reflects the
				// item once its data is set.
				this.mc_gearItem.X = this.mc_gearItem.Width * -0.5f;
                this.mc_gearItem.Y = this.mc_gearItem.Height * -0.5f;
				this.AddChild(this.mc_gearItem);
                return;
            }

            this.mc_gearSetIconHolder = new Sprite();
            this.mc_gearSetIconHolder.Name = "mc_gearSetIconHolder";

                this.mc_gearSetBg = Draw.DrawRectangleWithOutline(0, 0, 100, 100, 0xFF29315C, 0xFF5B80C5, 1, true, null);
                this.mc_gearSetBg.Name = "mc_background";
                // The 100-pixel square drawn at scale 1.5 shows as 150 pixels, and its centring
                // offset is read after scaling so it uses that size.
                this.mc_gearSetBg.ScaleX = 1.5f;
                this.mc_gearSetBg.ScaleY = 1.5f;
                this.mc_gearSetIconHolder.AddChild(this.mc_gearSetBg);
                this.mc_gearSetBg.X = this.mc_gearSetBg.Width * -0.5f;
                this.mc_gearSetBg.Y = this.mc_gearSetBg.Height * -0.5f;

                // Rune files are numbered from 1, so the enum value is shifted: a GearSetType of 0
                // loads Rune_1.png.
                this.mc_gearSetIcon = new BitmapBase(string.Format("_loaded/gear/runes/Rune_{0}.png", (int)gearSetVO.GearSetType + 1));
                this.mc_gearSetIcon.Name = "mc_gearSetIcon";
                this.mc_gearSetIconHolder.AddChild(this.mc_gearSetIcon);
                this.mc_gearSetIcon.X = this.mc_gearSetIcon.Width * -0.5f;
                this.mc_gearSetIcon.Y = this.mc_gearSetIcon.Height * -0.5f;


            this.AddChild(this.mc_gearSetIconHolder);

            if (showIconOnly == false)
            {
                this.tf_gearSetLabel = new TextBase();
                this.tf_gearSetLabel.Name = "tf_gearSetLabel";
                // An X of 90 puts the text just right of the background, whose right edge sits
                // near 75 after centring.
                this.tf_gearSetLabel.X = 90;
                this.tf_gearSetLabel.Y = -50;
                this.tf_gearSetLabel.FontName = "Roboto";
                this.tf_gearSetLabel.FontSize = 30;
                this.tf_gearSetLabel.Align = TextFormatAlign.Left;
                // GearSetEffect must be non-null on this path; for a two-piece effect the label
                // reads as the localized set name followed by "(2):".
                this.tf_gearSetLabel.Text = LocalizationManager.FromStringID("gear.gear_set_" + gearSetVO.GearSetType.ToString()) + String.Format("({0}):", gearSetVO.GearSetEffect.NumGear);
                this.AddChild(this.tf_gearSetLabel);


                this.tf_gearSetValue = new TextBase();
                this.tf_gearSetValue.Name = "tf_gearSetValue";
                this.tf_gearSetValue.X = 90;
                this.tf_gearSetValue.Y = -20;
                this.tf_gearSetValue.Width = 280;
                this.tf_gearSetValue.Height = 130;
                this.tf_gearSetValue.Multiline = true;
                this.tf_gearSetValue.VAlign = TextFormatVAlign.Center;
                this.tf_gearSetValue.FontName = "Roboto";
                this.tf_gearSetValue.FontSize = 30;
                this.tf_gearSetValue.TextColor = 0x8AAEEA;
                this.tf_gearSetValue.Align = TextFormatAlign.Left;
                // Only positive values get a plus sign; negatives carry their own minus and zero
                // gets none. The fraction is shown as a percentage, so a StatsValue of 0.5 yields
                // "+50%" after the stat's localized name.
                string sign = gearSetVO.GearSetEffect.StatsValue > 0 ? "+" : "";
                this.tf_gearSetValue.Text = String.Format("{0} ", LocalizationManager.FromStringID("statsName."+gearSetVO.GearStatsDef.GameStatsType)) + sign + String.Format("{0}%", gearSetVO.GearSetEffect.StatsValue * 100f);
                this.AddChild(this.tf_gearSetValue);
            }
        }
    }
}

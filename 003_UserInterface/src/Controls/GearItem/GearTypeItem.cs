/*
 * Draws a square tile for one gear set type, made of a translucent background, a tinted rune icon,
 * an outline, a count badge, a type label and a "New" marker. Setting GearType swaps the label's
 * string ID and the rune image. HasNewItems and Amount both feed RefreshAmountDisplay, which shows
 * the count badge only for a positive amount while the marker is off. The hit area is a fixed 150
 * by 150 rectangle matching the outline, not the drawn content's bounds.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Controls.GearItem
{
    public class GearTypeItem : ButtonBase
    {
        protected TextBase tf_new;
        protected TextBase tf_gearType;
        protected Sprite mc_amount;
        protected TextBase tf_amount;
        protected ImageLoaderBase mc_runeIcon;
        protected Sprite mc_background;
        protected Sprite mc_amountBg;
        protected Sprite mc_frame;

        #region Properties

        private Game.GearSetData.Type _gearType;
        public Game.GearSetData.Type GearType
        {
            get { return _gearType; }
            set
            {
                _gearType = value;
                RefreshTypeData();
            }
        }

        private bool _hasNewItems;
        public bool HasNewItems
        {
            get { return _hasNewItems; }
            set
            {
                _hasNewItems = value;
                tf_new.Visible = _hasNewItems;
                RefreshAmountDisplay();
            }
        }

        int _amount;
        public int Amount
        {
            get { return _amount; }
            set
            {
                _amount = value;
                RefreshAmountDisplay();
            }
        }

        #endregion

        public GearTypeItem()
        {
            mc_background = Draw.DrawRectangle(0, 0, 149, 149, 0x22264B, null);
            mc_background.Name = "mc_background";
            mc_background.Alpha = 0.25f;
            mc_content.AddChild(mc_background);

            mc_runeIcon = new ImageLoaderBase(120, 120);
            mc_runeIcon.Graphics.Clear();
            mc_runeIcon.X = 15;
            mc_runeIcon.Y = 0;
            mc_runeIcon.Name = "mc_gearRuneIcon";
            // The tint is applied once here and the type setter never changes it, so every gear
            // type shows its rune in this same color.
            Colorize.Tint(mc_runeIcon, 0x96B2EE, 100);
            mc_content.AddChild(mc_runeIcon);

            mc_frame = Draw.DrawOutline(150, 150, 0, 0x3A5F9B, 3, null);
            mc_frame.Name = "mc_frame";
            mc_frame.MouseChildren = false;
            mc_frame.MouseEnabled = false;
            mc_frame.Alpha = 0.25f;
            mc_content.AddChild(mc_frame);

            mc_amount = new Sprite();
            mc_amount.Name = "mc_amount";
            mc_amount.MouseChildren = false;
            mc_amount.MouseEnabled = false;
            mc_amount.X = 22;
            mc_amount.Y = 26;
            mc_content.AddChild(mc_amount);

            // The 40-pixel box is drawn from -20,-20 so it is centered on mc_amount's origin;
            // tf_amount, at X -25 with width 50, straddles that origin the same way.
            mc_amountBg = Draw.DrawRectangleWithOutline(-20, -20, 40, 40, 0x22264B, 0x3A5F9B, 1, true, null);
            mc_amountBg.Name = "mc_amountBg";
            mc_amountBg.Alpha = 0.25f;
            mc_amount.AddChild(mc_amountBg);

            tf_amount = new TextBase();
            tf_amount.Name = "tf_amount";
            tf_amount.TextColor = 0xD0D6F5;
            tf_amount.FontName = "BebasNeue";
            tf_amount.FontSize = 35;
            tf_amount.Width = 50;
            tf_amount.X = -25;
            tf_amount.Y = -2.5f;
            mc_amount.AddChild(tf_amount);

            tf_gearType = new TextBase();
            tf_gearType.Name = "tf_gearType";
            tf_gearType.TextColor = 0xD0D6F5;
            tf_gearType.FontName = "BebasNeue";
            tf_gearType.FontSize = 35;
            tf_gearType.Width = 135;
            tf_gearType.X = 7;
            tf_gearType.Y = 126;
            mc_content.AddChild(tf_gearType);

            tf_new = new TextBase();
            tf_new.Name = "tf_new";
            tf_new.X = 18;
            tf_new.Y = -2;
            tf_new.Width = mc_background.Width - 40;
            tf_new.FontName = "Roboto-Bold";
            tf_new.FontSize = 26;
            tf_new.TextColor = 0xFFFF00;
            tf_new.UseDefaultShadow = true;
            tf_new.IsUpperCase = true;
            tf_new.Text = "New";
            mc_content.AddChild(tf_new);

            // These setters must run after tf_new and tf_amount are created, because both write to
            // them. They start the tile with the marker hidden, the count text "0" and the badge
            // hidden.
            HasNewItems = false;
            Amount = 0;

            HitRect = new Rectangle(0, 0, 150, 150);
        }

        public override Rectangle UpdateLocalBounds()
        {
            return HitRect;
        }

        private void RefreshTypeData()
        {
            // The key is built from the enum member's name, so renaming a member changes which
            // localized string is looked up.
            tf_gearType.StringID = string.Format("gear.gear_set_{0}", _gearType.ToString());
            // Rune file numbers are the enum's integer value plus one, so value 0 loads
            // gear/runes/Rune_1.png and value 4 loads Rune_5.png.
            mc_runeIcon.ImagePath = string.Format("gear/runes/Rune_{0}.png", ((int)_gearType + 1));
        }

        private void RefreshAmountDisplay()
        {
            tf_amount.Text = _amount.ToString();
            // The "New" marker takes precedence. With Amount 3 and HasNewItems true the badge is
            // hidden, and once HasNewItems turns false it shows "3". A zero or negative amount
            // hides it either way, though the text is still updated.
            mc_amount.Visible = (_amount > 0) && (!_hasNewItems);
        }
    }
}

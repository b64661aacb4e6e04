/*
 * Shows one gear slot as a clickable tile. The constructor stacks a background, a hidden selection
 * glow, a slot icon and a rune badge (background, nested frame and icon) inside mc_content.
 * Assigning GearVO stores the value and redraws at once: it shows or hides the slot and rune
 * parts, loads their images from the value's paths, and tints the rune icon and frame by rarity.
 * Selection state lives only in the glow's visibility. Hit testing uses a rectangle taken once
 * from the background's bounds.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Controls.GearItem
{
    public class GearItem : ButtonBase
    {
        protected ImageLoaderBase mc_runeIcon;
        protected Sprite mc_selected;
        protected ImageLoaderBase mc_slotIcon;
        protected BitmapBase mc_background;
        protected BitmapBase mc_runeFrame;
        protected BitmapBase mc_runeBackGround;

        #region Properties

        /// <summary>
        /// Null means an empty slot, in which case the icons and the rune badge are hidden.
        /// </summary>
        private GearVO _gearVO;
        public GearVO GearVO
        {
            get { return _gearVO; }
            set
            {
                _gearVO = value;
                RefreshData();
            }
        }

        /// <summary>
        /// No separate flag is kept: selection is the glow sprite's visibility, so anything that
        /// hides mc_selected directly also clears IsSelected.
        /// </summary>
        public bool IsSelected
        {
            get { return mc_selected.Visible; }
            set { mc_selected.Visible = value; }
        }

        #endregion

        public GearItem()
        {
            mc_background = new BitmapBase(Assets.menuHeroInventory.gear_itemSlot);
            mc_background.Name = "mc_background";
            mc_background.Alpha = 0.9f;
            mc_content.AddChild(mc_background);

            mc_selected = new BitmapBase(Assets.menuHeroInventory.gear_itemSlot_selection_glow);
            mc_selected.Name = "mc_selected";
            // The -30 offset on both axes makes the glow overhang the slot edges, and it ignores
            // the mouse so clicks reach the button beneath.
            mc_selected.X = -30;
            mc_selected.Y = -30;
            mc_selected.MouseChildren = false;
            mc_selected.MouseEnabled = false;
            mc_selected.Visible = false;
            mc_content.AddChild(mc_selected);

            mc_slotIcon = new ImageLoaderBase(145, 145);
            mc_slotIcon.Graphics.Clear();
            mc_slotIcon.Name = "mc_slotIcon";
            mc_slotIcon.X = 13;
            mc_slotIcon.Y = 18;
            mc_content.AddChild(mc_slotIcon);

            mc_runeBackGround = new BitmapBase(Assets.menuHeroInventory.gear_bg_set);
            mc_runeBackGround.Name = "mc_runeBackGround";
            mc_runeBackGround.ScaleX = mc_runeBackGround.ScaleY = .75f;
            mc_runeBackGround.X = 88;
            mc_runeBackGround.Y = -15;
            mc_runeBackGround.MouseChildren = false;
            mc_runeBackGround.MouseEnabled = false;
            mc_runeBackGround.Visible = false;
            mc_content.AddChild(mc_runeBackGround);

            mc_runeFrame = new BitmapBase(Assets.menuHeroInventory.gear_bg_set_border);
            mc_runeFrame.Name = "mc_runeFrame";
            mc_runeFrame.X = mc_runeFrame.Y = 7;
            mc_runeFrame.MouseChildren = false;
            mc_runeFrame.MouseEnabled = false;

            // The frame is parented to mc_runeBackGround rather than mc_content, so it inherits
            // the 0.75 scale and is hidden whenever the rune background is.
            mc_runeBackGround.AddChild(mc_runeFrame);

            mc_runeIcon = new ImageLoaderBase(40, 40);
            mc_runeIcon.Graphics.Clear();
            mc_runeIcon.Name = "mc_runeIcon";
            mc_runeIcon.ScaleX = mc_runeIcon.ScaleY = 1.45f;
            mc_runeIcon.X = 97;
            mc_runeIcon.Y = -5;
            mc_content.AddChild(mc_runeIcon);

            // This runs after all children are added and measures only the background, in this
            // item's own coordinates, so the overhanging glow and rune badge do not enlarge the
            // clickable area; UpdateLocalBounds returns this same rectangle.
            HitRect = mc_background.GetBounds(this);
        }

        public override Rectangle UpdateLocalBounds()
        {
            return HitRect;
        }

        protected virtual void RefreshData()
        {
            // With a null value the parts are hidden but their previous image paths and tint stay
            // as they were, because the branch below is skipped.
            mc_slotIcon.Visible = _gearVO != null;
            mc_runeIcon.Visible = _gearVO != null;
            mc_runeBackGround.Visible = _gearVO != null;
            if (_gearVO != null)
            {
                mc_slotIcon.ImagePath = _gearVO.GearSlotPath;
                mc_runeIcon.ImagePath = _gearVO.GearRunePath;
                RefreshColor();
            }
        }

        protected virtual void RefreshColor()
        {
            // This is reached only from RefreshData after its null check, so _gearVO is set here.
            // Each rarity gives icon and frame the same color, and a rarity matching no case keeps
            // whatever tint was applied before.
            switch (_gearVO.CurrentRarity)
            {
                case (int)Game.Rarity.Type.COMMON:
                    Colorize.Tint(mc_runeIcon, 0xEAECF6, 100);
                    Colorize.Tint(mc_runeFrame, 0xEAECF6, 100);
                    break;

                case (int)Game.Rarity.Type.RARE:
                    Colorize.Tint(mc_runeIcon, 0x01A94F, 100);
                    Colorize.Tint(mc_runeFrame, 0x01A94F, 100);
                    break;

                case (int)Game.Rarity.Type.EPIC:
                    Colorize.Tint(mc_runeIcon, 0x17A2C5, 100);
                    Colorize.Tint(mc_runeFrame, 0x17A2C5, 100);
                    break;

                case (int)Game.Rarity.Type.Legendary:
                    Colorize.Tint(mc_runeIcon, 0xD238EB, 100);
                    Colorize.Tint(mc_runeFrame, 0xD238EB, 100);
                    break;

                case (int)Game.Rarity.Type.ULTRA:
                    Colorize.Tint(mc_runeIcon, 0xE3871A, 100);
                    Colorize.Tint(mc_runeFrame, 0xE3871A, 100);
                    break;
            }
        }
    }
}

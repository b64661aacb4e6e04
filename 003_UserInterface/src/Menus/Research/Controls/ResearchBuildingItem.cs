/*
 * Displays one building's research entry as a fixed-layout tile: a background, a name, an icon, a
 * description, a purchase button and a lock overlay. The constructor builds all children once.
 * Assigning BuildingVO redraws every field through RefreshDisplay, so a recycled tile is updated
 * only by setting its data source again. The lock state decides the description text, whether the
 * button takes input, and whether the overlay or the icon is shown.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges;
using UserInterface.Bridges.Research;
using UserInterface.Bridges.Research.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using Game;
using UserInterface.Utilities;

namespace UserInterface.Menus.Research.Controls
{
    public class ResearchBuildingItem : Sprite
    {
        private BuildingVO _buildingVO;

        protected TextBase tf_name;
        protected ImageLoaderBase mc_icon;
        protected TextBase tf_description;
        protected PurchaseButton btn_purchase;
        protected Sprite mc_locked;
        protected Sprite mc_background;

        /**
         * Data source - building research information for a building
         */
        public BuildingVO BuildingVO
        {
            get
            {
                return _buildingVO;
            }
            set
            {
                // Every assignment refreshes the display, even when the same object is assigned
                // again.
                _buildingVO = value;
                // A null value throws here, because RefreshDisplay reads BuildingVO.Id without
                // checking it.
                RefreshDisplay();
            }
        }

        public ResearchBuildingItem()
        {
            //do background
            mc_background = Draw.DrawRectangle(0, 0, 542, 948, 0x2B293F);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            //do locked overlay
            mc_locked = new Sprite();
            mc_locked.Name = "mc_locked";
            mc_locked.Visible = false;
            AddChild(mc_locked);

            // The small and big overlay pieces and the lock icon are all children of mc_locked.
            // Toggling mc_locked.Visible therefore shows or hides them together.
            Sprite small_overlay = Draw.DrawRoundRectangle(523, 742, 30, 0x000000);
            small_overlay.Name = "mc_lockedBackground";
            mc_locked.AddChild(small_overlay);

            Sprite big_overlay = Draw.DrawRoundRectangle(-167, -190, 374, 380, 0);
            big_overlay.Name = "mc_lockedOutline";
            // The outline is drawn around its own origin, then moved to 262,350. That is the same
            // point the lock icon is centred on below.
            big_overlay.X = 262;
            big_overlay.Y = 350;
            mc_locked.AddChild(big_overlay);

            BitmapBase lockedIcon = new BitmapBase(commonIcons.icon_lock_small);
            lockedIcon.Name = "lockedIcon";
            lockedIcon.Center();
            lockedIcon.X = 262;
            lockedIcon.Y = 350;
            mc_locked.AddChild(lockedIcon);

            BitmapBase dividerbar = new BitmapBase(menuShop.shop_refill_separator);
            dividerbar.Name = "mc_separator";
            dividerbar.X = 44;
            dividerbar.Y = 128;
            AddChild(dividerbar);

            btn_purchase = new PurchaseButton();
            btn_purchase.Name = "btn_purchase";
            btn_purchase.X = 75;
            btn_purchase.Y = 610;
            AddChild(btn_purchase);


            tf_description = new TextBase()
            {
                Name = "tf_description",
                X = 45,
                Y = 556,
                Width = mc_background.Width - 90,
                FontName = "BebasNeue",
                FontSize = 80,
                TextColor = 0xeaecf6,
                UseDefaultShadow = true,
            };
            AddChild(tf_description);

            mc_icon = new ImageLoaderBase(345, 354)
            {
                Name = "mc_icon",
                X = 45,
                Y = 138,
            };
            AddChild(mc_icon);

            //Add the building name
            tf_name = new TextBase()
            {
                Name = "tf_name",
                X = 45,
                Y = 78,
                Width = mc_background.Width - 90,
                FontName = "BebasNeue",
                FontSize = 80,
                TextColor = 0xffdd76,
                UseDefaultShadow = false,
            };
            AddChild(tf_name);

            // The hit area is the purchase button's bounds in this tile's coordinates, so only
            // that region of the tile responds to touch. It is computed once here, from the
            // button's fixed position.
            HitRect = btn_purchase.GetBounds(this);
        }

        /**
         * Update display to show latest data
         */
        private void RefreshDisplay()
        {
            tf_name.Text = BuildingVO.Id;
            mc_icon.ImagePath = "shop/cash_refill_energy_pve.png";

            btn_purchase.CurrencyId = "Hard";
            // Shows the next level's cost; an item at its last level has no next level, so its
            // purchase button is hidden.
            btn_purchase.Visible = BuildingVO.CurrentLevel + 1 < BuildingVO.Levels.Count;
            // Example: with Levels.Count 3 and CurrentLevel 1, the check is 2 < 3, so the button
            // is visible and shows Levels[2].Cost. At CurrentLevel 2 the check is 3 < 3, so the
            // button is hidden and Levels is never indexed past its end.
            if (btn_purchase.Visible)
                btn_purchase.Cost = BuildingVO.Levels[BuildingVO.CurrentLevel + 1].Cost;
            // Only the exact string "unassigned" counts as unlocked. Any other value, including
            // null or empty, takes the locked branch.
            if (BuildingVO.LockingBuildingId != "unassigned")
            {
                tf_description.Text = string.Format("You need to research {0} first!", BuildingVO.LockingBuildingId);
                // When locked, the button ignores input but keeps the visibility set above. The
                // overlay replaces the icon.
                btn_purchase.MouseEnabled = false;
                mc_locked.Visible = true;
                mc_icon.Visible = false;
            }
            else
            {
                // The element is appended in parentheses only when it is not Element.None.
                // Otherwise the second placeholder becomes an empty string.
                tf_description.Text = string.Format("A fancy building increasing {0}{1}", BuildingVO.GetStat(),
                    BuildingVO.Element != Element.None ? $" ({BuildingVO.Element.ToString()})" : "");
                btn_purchase.MouseEnabled = true;
                mc_locked.Visible = false;
                mc_icon.Visible = true;
            }
        }
    }
}

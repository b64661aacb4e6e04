/*
 * A pop-up for the shop that shows one gear item in the inventory detail body, with its equip,
 * power-up, sell and remove buttons hidden. Pushing the menu with a GearVO sets the property,
 * which forwards the item to the body. Init builds the backdrop and a centered content holder,
 * then shows the body.
 */
using Ixtarex.Aspects;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.Shop.Controls
{
    class ShopGearDetailPopUp : PopUpMenu, IFastAccess
    {
        GearVO _gearVO;
        public GearVO GearVO
        {
            get { return _gearVO; }
            // The setter also hands the value to the detail body, so the body shows whichever gear
            // was set last.
            set { _gearVO = value;mc_gearDetail.GearVO = _gearVO; }
        }


        /// <summary>
        /// Holds the ShopGearDetailBody made in the constructor, which the GearVO setter relies on.
        /// </summary>
        ChampionInventoryGearDetail mc_gearDetail; 

        public ShopGearDetailPopUp()
        {
            Name = "mc_gearDetailPopUp";

            // item detail
            mc_gearDetail = new ShopGearDetailBody();
            mc_gearDetail.ButtonEquip.Visible = false;
            mc_gearDetail.ButtonPowerUp.Visible = false;
            mc_gearDetail.ButtonSell.Visible = false;
            mc_gearDetail.ButtonRemove.Visible = false;
            mc_gearDetail.Name = "mc_gearDetail";
        }

        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // A param that is not a GearVO becomes null through as and clears the shown gear.
            if (e.Param != null)
            {
                GearVO = e.Param as GearVO;
            }
        }

        protected override void Init()
        {
            // Building runs only when neither the blocker nor the content exists, so later Init
            // calls reuse them.
            if (mc_content == null && mc_blocker == null)
            {
                mc_blocker = Draw.DrawRectangle(0, 0, 100, 100, 0x1C1F34, null);
                mc_blocker.Name = "mc_blocker";
                mc_blocker.Alpha = BlockerAlpha;
                // Index 0 keeps the blocker below every other child.
                AddChildAt(mc_blocker, 0);


                mc_content = new Ixtarex.Engine.UI.Flash.Display.Sprite();
                mc_content.Name = "mc_content";
                AddChild(mc_content);
                mc_content.AddChild(mc_gearDetail);
                // Centers the body horizontally: Master width 1000 and body width 600 give X =
                // 200.
                mc_content.X = (Master.Width - mc_gearDetail.Width) * .5f;
                ContentY = (Master.Height - mc_gearDetail.Height) * .5f;
            }
            // Runs on every Init, not only on the first build.
            mc_gearDetail.Show();
        }
    }
}

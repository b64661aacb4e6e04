/*
 * Gear detail panel used in the shop, whose close action pops the top menu from the root manager's
 * menu stack. If no root manager is found on the stage, it does nothing.
 */
using UserInterface.Menus.Inventory.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Bridges.Shop;
using UserInterface.Managers;
using UserInterface.Config;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.Shop.Controls
{
    class ShopGearDetailBody : ChampionInventoryGearDetail
    {
        protected override void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var rootManager = (RootManager)Stage.GetChildByName(Global.RootName);

            if (null == rootManager)
                return;

            rootManager.MenuStack.Pop();
        }
    }
}

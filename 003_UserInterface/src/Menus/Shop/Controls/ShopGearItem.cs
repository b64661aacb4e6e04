/*
 * Shop gear tile that opens the gear detail pop-up for its GearVO, on both a tap and a touch-hold,
 * by pushing it onto the root menu stack; the handlers are attached in Init and detached in
 * Destroy.
 */
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Config;
using UserInterface.Controls.GearItem;
using UserInterface.Managers;

using Math = System.Math;

namespace UserInterface.Menus.Shop.Controls
{
	internal class ShopGearItem : GearFullInfoItem
	{
		protected override void Init()
		{
			base.Init();

			TouchHold += TouchHoldHandler;
			TouchTap += TouchTapHandler;
		}

		protected override void Destroy()
		{
			TouchHold -= TouchHoldHandler;
			TouchTap -= TouchTapHandler;

			base.Destroy();
		}

		private void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
		{
			// The root is found by name on the stage at each touch, and if it is absent the touch
			// is ignored.
			var root = (RootManager)Stage.GetChildByName(Global.RootName);
			if (root == null)
			{
				return;
			}

			root.MenuStack.Push(typeof(ShopGearDetailPopUp), GearVO);
		}

		private void TouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
			var root = (RootManager)Stage.GetChildByName(Global.RootName);
			if (root == null)
			{
				return;
			}

			root.MenuStack.Push(typeof(ShopGearDetailPopUp), GearVO);
		}
	}
}

/*
 * Shows one gear slot in a hero's inventory, switching between an equipped look and an empty-slot
 * look. It also shows a "news" badge when better or unequipped gear is available for that slot.
 * Setting IsEquipped redraws the icons and then re-evaluates the badge, and setting SlotIndex
 * picks the empty-slot image. A red-tinted sprite-sheet effect can be played and stopped on
 * demand.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;

using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GearItem;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.GearItem
{
	public class GearSlotItem : GearFullInfoItem
	{
		private bool _isEquipped;

		public bool IsEquipped
		{
			get { return _isEquipped; }
			set
			{
				_isEquipped = value;
				RefreshEquippedDisplay();
			}
		}

		private int _slotIndex;

		public int SlotIndex
		{
			get { return _slotIndex; }
			set
			{
				_slotIndex = value;
				// Slot indexes are inserted after a fixed "0", so slot 3 gives
				// "gear_emptySlot_03.png".
				mc_emptySlotIcon.ImagePath = string.Format("gear/slots/gear_emptySlot_0{0}.png", _slotIndex);
			}
		}

		private SpriteSheetAnimation vfx_instance;

		public SpriteSheetAnimation AssetVfx
		{
			get { return vfx_instance; }
			private set { }
		}

		public GearSlotItem()
		{
			vfx_instance = new SpriteSheetAnimation(menuHeroInventory.fx_menu_gear_better, 4, 4, 10, false);
			vfx_instance.Name = "vfx_instance";
			vfx_instance.Center();
			vfx_instance.X = 128;
			vfx_instance.Y = 25;
			vfx_instance.ScaleX = vfx_instance.ScaleY = 1;
			vfx_instance.Visible = false;
			mc_content.AddChild(vfx_instance);
			// The effect is tinted red at strength 25 and kept hidden until PlayVFX shows it.
			Utilities.Colorize.Tint(vfx_instance, (uint) 0xFF0000, 25);
			vfx_instance.Alpha = 0.9f;

			mc_content.AddChild(mc_runeIcon);

			mc_content.AddChild(mc_newsIcon);

			AnimationEnabled = false;
		}

		~GearSlotItem()
		{
			// The finalizer stops and hides the effect animation.
			ReleaseVFX();
		}

		protected override void RefreshData()
		{
			base.RefreshData();
			MouseEnabled = true;
		}

		private void RefreshEquippedDisplay()
		{
			if (_isEquipped)
			{
				mc_runeIcon.Visible = true;
				mc_slotIcon.Visible = true;
				mc_emptySlotIcon.Visible = false;

				// The badge animation is released before the badge is hidden; RefreshNewsIcon
				// below may show it again if stronger gear exists.
				mc_newsIcon.ReleaseAnimation();
				mc_newsIcon.Visible = false;

				ShowTapToEquip(false);
			}
			else
			{
				mc_runeIcon.Visible = false;
				mc_slotIcon.Visible = false;
				mc_emptySlotIcon.Visible = true;

				ShowTapToEquip(true);
			}
			RefreshNewsIcon();
		}

		public void RefreshNewsIcon()
		{
			// The root manager is found through the stage, so calls made while off-stage leave the
			// badge unchanged.
			if (Stage != null)
			{
				RootManager rootManager = (RootManager)Stage.GetChildByName(Global.RootName);

				// SlotIndex is treated as 1-based here, so slot 1 queries inventory slot 0.
				mc_newsIcon.Visible = !_isEquipped &&
				                      rootManager.GetBridge<InventoryBridge>().HasUnequippedGears(_slotIndex - 1);
				mc_newsIcon.Visible = mc_newsIcon.Visible ||
				                      (_isEquipped &&
				                       rootManager.GetBridge<InventoryBridge>().HasStrongerGears(GearVO));
				// When a selected champion can be resolved, the badge is shown only for champions
				// above one star.
				if (rootManager.GetBridge<InventoryBridge>().SelectedChampionID >= 0)
				{
					ChampionVO champVO =
						rootManager.GetBridge<InventoryBridge>()
							.GetChampionFromUniqueID(rootManager.GetBridge<InventoryBridge>().SelectedChampionID);
					if (champVO != null)
						mc_newsIcon.Visible = mc_newsIcon.Visible && champVO.Star > 1;
				}
				if (mc_newsIcon.Visible) mc_newsIcon.PlayAnimation();
			}
		}

		public void PlayVFX()
		{
			ReleaseVFX();

			vfx_instance.Visible = true;
			vfx_instance.Play();
		}

		public void ReleaseVFX()
		{
			vfx_instance.Visible = false;
			vfx_instance.Stop();
		}
	}
}

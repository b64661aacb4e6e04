/*
 * Shows a reward gear item's stats by wrapping the inventory gear detail panel with all of its
 * action buttons, set display and background hidden, leaving a read-only stat view. Assigning
 * GearVO passes the gear to the panel and then makes the panel visible.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Menus.Inventory.Controls;
using Ixtarex.Aspects;


namespace UserInterface.Menus.ActionResult.Controls
{
	public class VictoryRewardGearStats : Sprite, IFastAccess
	{
		private ChampionInventoryGearDetail mc_gearDetail;
		
		public GearVO GearVO
		{
			get { return mc_gearDetail.GearVO; }
			set
			{
				mc_gearDetail.GearVO = value;
				RefreshDisplay();
			}
		}
		
		public VictoryRewardGearStats()
		{
			mc_gearDetail = new ChampionInventoryGearDetail();
			
			mc_gearDetail.Name = "mc_gearDetail";
			// The hidden buttons and set assets turn the inventory panel into a display with no
			// actions for the reward screen.
			mc_gearDetail.ButtonClose.Visible = false;
			mc_gearDetail.ButtonSell.Visible = false;
			mc_gearDetail.ButtonPowerUp.Visible = false;
			mc_gearDetail.ButtonEquip.Visible = false;
			mc_gearDetail.ButtonRemove.Visible = false;
			mc_gearDetail.AssetSetEffect.Visible = false;
			mc_gearDetail.AssetSetAmount.Visible = false;
			mc_gearDetail.AssetBackground.Visible = false;
			
			AddChild(mc_gearDetail);
		}
		
		private void RefreshDisplay()
		{
			// Shows the panel again on each gear assignment, whatever its visibility was before.
			mc_gearDetail.Visible = true;
		}
	}
}

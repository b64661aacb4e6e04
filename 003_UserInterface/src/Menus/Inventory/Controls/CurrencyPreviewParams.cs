/*
 * Carries the RewardVO a currency preview is built from, given through the constructor.
 */
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.Inventory.Controls
{
	public class CurrencyPreviewParams
	{
		public RewardVO CurrencyType { get; set; }

		public CurrencyPreviewParams(RewardVO currencyType)
		{
			CurrencyType = currencyType;
		}
	}
}

/*
 * Shop item view kinds, from currencies and champions to ads and IAP. The final Count member
 * equals 19.
 */
namespace UserInterface.Bridges.Shop
{
	public enum ShopItemViewTypes
	{
		None,
		Energy,
		RefillEnergy,
		Gold,
		Gem,
		Champion,
		Stone,
		Booster,
		Naming,
		Bundle,
		Unlock,
		Gear,
		XPBooster,
		DailyGems,
		Essence,
		Ads,
		AdsGacha,
		CrmDefined,
		IAP,
		Count
	}
}

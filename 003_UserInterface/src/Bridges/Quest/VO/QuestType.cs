/*
 * Quest objective types. Count is set to 20, which matches None through Arena (0 to 19), so it
 * must be raised when a member is added.
 */
namespace UserInterface.Bridges.Quest.VO
{
	public enum QuestType
	{
		None,
		Moba,
		WorldMap,
		Shop,
		ShopRefill,
		ShopSpecial,
		ShopPvp,
		BlackMarket,
		ShopBundle,
		PowerUp,
		PowerUpGear,
		Summon,
		Boss,
		Friends,
		Gear,
		Evolve,
		Awaken,
		Rivals,
		Tower,
		Arena,
		Count = 20
	}
}

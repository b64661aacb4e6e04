/*
 * Lists challenge categories, from None through shop, guild, combat and ad activities. The final
 * Count member takes the value 29, the number of members before it.
 */
namespace UserInterface.Bridges.Challenge.VO
{
	public enum ChallengeType
	{
		None,
		Moba,
		WorldMap,
		Shop,
		ShopRefill,
		ShopSpecial,
		PVPShop,
		AdShop,
		GuildShop,
		GuildJoin,
		GuildGift,
		GuildCheckin,
		BlackMarket,
		ShopBundle,
		PowerUp,
		PowerUpGear,
		Summon,
		Boss,
		Dungeon,
		Friends,
		UseFriendLending,
		Gear,
		Evolve,
		Awaken,
		Rivals,
		Tower,
		Arena,
		Advertisement,
		ArenaEvents,
		Count
	}
}

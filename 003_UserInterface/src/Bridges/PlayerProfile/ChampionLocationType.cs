/*
 * Lists the sources where a champion can be obtained, such as gacha, dungeon or ads.
 */
namespace UserInterface.Bridges.PlayerProfile
{
	public enum ChampionLocationType
	{
		Gacha,
		Scenario,
		Dungeon,
		BlackMarket,
		PvpShop,
		Critter,
		Event,
		Moba,
		Ads
	}
}

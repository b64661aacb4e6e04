/*
 * Gacha groups are either regular or champion shards.
 */
namespace UserInterface.Bridges.Gacha.VO
{
	public enum GachaGroupType
	{
		Regular,
		ChampionShards
	}
}

namespace UserInterface.Bridges.PlayerProfile.VO
{
	/// <summary>
	/// Reward kinds. The listed members run from 0 to 25, which is why Count is pinned to 26.
	/// Update it if a member is added.
	/// </summary>
	public enum RewardType
	{
		None,
		RefillEnergy,
		Energy,
		SummoningStone,
		RareStone,
		LegendaryStone,
		FireStone,
		WaterStone,
		NatureStone,
		LightDarkStone,
		Shard,
		Hard,
		Soft,
		Essence,
		PvpCurrency,
		PlayerXP,
		GoldBoost,
		XpBoost,
		Champion,
		Gear,
		ChampionShards,
		EnergyMaxUp,
		GuildCurrency,
		HealthPotion,
		WorldBossCurrency,
		ItemShort,
		Count = 26
	}
}

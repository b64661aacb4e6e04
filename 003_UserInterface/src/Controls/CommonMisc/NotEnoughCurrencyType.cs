/*
 * Currency kinds used when a player cannot afford an action, including guild bank and guild
 * currency.
 */
namespace UserInterface.Controls.CommonMisc
{
    internal enum NotEnoughCurrencyType
    {
		Soft,
		Hard,
		Stone,
		Shard,
		Essence,
		PVP,
		Energy,
		EnergyPVP,
		Count,
		GuildBank,
		GuildCurrency
    }
}

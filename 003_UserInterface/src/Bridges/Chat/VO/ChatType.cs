/*
 * Kinds of chat line: regular, notices, enter, leave and warnings. Count equals 9.
 */
namespace UserInterface.Bridges.Chat.VO
{
	public enum ChatType
	{
		RegularChat,
		SystemNotice,
		LootNotice,
		ChampionPromote,
		GearUpgrade,
		Invalid,
		Enter,
		Leave,
		Warning,
		Count
	}
}

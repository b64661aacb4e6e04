/*
 * Arena tabs: attack, rankings, rewards, set defense and rivals.
 */
namespace UserInterface.Menus.Arena
{
	public enum ArenaTab
	{
		Attack,
		Rankings,
		Rewards,
		SetDefense,
		Rivals
	}
}

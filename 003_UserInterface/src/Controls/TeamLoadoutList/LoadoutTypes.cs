/*
 * A team loadout belongs to the player, an NPC team or a boss.
 */
namespace UserInterface.Controls.TeamLoadoutList
{
	public enum LoadoutTypes
	{
		PlayerTeam,
		NPCTeam,
		Boss
	}
}

/*
 * Groups of help pages: team selection, arena, power-up and evolution.
 */
namespace UserInterface.Menus.Help
{
    public enum HelpGroups
	{
		TeamSelection,
        TeamSelectionArena,
        PowerUp,
        Evolution
	}
}

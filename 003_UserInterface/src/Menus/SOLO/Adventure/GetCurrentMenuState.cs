/*
 * A delegate that returns the adventure menu's current state.
 */
namespace UserInterface.Menus.SOLO.Adventure
{
	internal delegate AdventureMenuState GetCurrentMenuState();
}

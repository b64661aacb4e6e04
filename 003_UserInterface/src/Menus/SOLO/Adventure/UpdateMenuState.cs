/*
 * A delegate that asks for a move to nextState, with an optional parameter that defaults to null.
 */
namespace UserInterface.Menus.SOLO.Adventure
{
	internal delegate void UpdateMenuState(AdventureMenuState nextState, object param = null);
}

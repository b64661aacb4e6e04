/*
 * A parameterless delegate for refreshing adventure pathways.
 */
namespace UserInterface.Menus.SOLO.Adventure
{
	internal delegate void UpdatePathways();
}

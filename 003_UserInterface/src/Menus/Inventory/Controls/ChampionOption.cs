/*
 * Champion options in the inventory: lock, represent and lending.
 */
namespace UserInterface.Menus.Inventory.Controls
{
	public enum ChampionOption
	{
		Lock,
		Represent,
		Lending
	}
}

/*
 * Inventory tabs: stats, skills, gear, awaken and rating.
 */
namespace UserInterface.Menus.Inventory
{
	public enum InventoryTab
    {
		Stats,
		Skills,
		Gear,
		Awaken,
		Rating
    }
}

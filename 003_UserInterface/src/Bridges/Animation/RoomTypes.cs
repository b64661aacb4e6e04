/*
 * Names the kinds of room, such as main menu, inventory, gacha or social hub.
 */
namespace UserInterface.Bridges.Animation
{
	public enum RoomTypes
	{
		MainMenu,
		Inventory,
		MobaChampionSelection,
		Gacha,
		SocialHUB,
		CollectionBook
	}
}

/*
 * Display modes for the freemium bar, one for each screen context.
 */
namespace UserInterface.Controls.FreemiumBar
{
	public enum FreemiumDisplayType
	{
		Title,
		Player,
		Champion,
		MobaChampionSelection,
		CollectionBook,
		SocialHub
	}
}

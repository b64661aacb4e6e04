/*
 * Kinds of news icon: new, upgrade or number. Count equals 3.
 */
namespace UserInterface.Controls.CommonMisc
{
	public enum NewsIconType
    {
		New,
		Upgrade,
		Number,
		Count
	}
}

/*
 * Entries in the settings About section, such as privacy, terms and credits.
 */
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Menus.Setting.Controls
{
	internal enum AboutItem
	{
		Privacy,
		Terms,
		EULA,
		ParentalInfo,
		Credits
	}
}

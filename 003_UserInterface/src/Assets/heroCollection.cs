/*
 * Holds PNG paths for a frame and for an experience bar's background and fill layers.
 */
namespace UserInterface.Assets
{
	internal class heroCollection
	{
		public heroCollection()
		{
		}
		public static string frame01 = "heroCollection/frame01.png";
		public static string xpBarBackground = "heroCollection/xpBarBackground.png";
		public static string xpBarFill = "heroCollection/xpBarFill.png";
	}
}

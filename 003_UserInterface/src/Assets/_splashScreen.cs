/*
 * Relative paths to two splash screen images, a default and a wide one, kept as public static
 * strings.
 */
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Assets
{
	public class _splashScreen
	{
		public static string splashScreen_default = "_splashScreen/splashScreen_default.png";
		public static string splashScreen_wide = "_splashScreen/splashScreen_wide.png";
	}
}

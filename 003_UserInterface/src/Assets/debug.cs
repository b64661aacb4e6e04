/*
 * Holds one relative PNG path under the debug folder.
 */
namespace UserInterface.Assets
{
	public class debug
	{
		public debug()
		{
		}
		public static string iphoneXloss = "debug/iphoneXloss.png";
	}
}

namespace UserInterface.Assets
{
	/// <summary>
	/// Font names and the font sizes shared by the menus.
	/// </summary>
	public class commonFonts
	{
		public commonFonts()
		{
		}
		public static string Roboto = "Roboto";
		public static string BebasNeue = "BebasNeue";
		public static int FontSize30 = 30;
		public static int FontSize35 = 35;
		public static int FontSize40 = 40;
		public static int FontSize80 = 80;
	}
}

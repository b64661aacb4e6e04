/*
 * Holds three relative PNG paths under the commonBackgrounds folder: two notification backgrounds
 * and a notification arrow icon.
 */
namespace UserInterface.Assets
{
	public class commonBackgrounds
	{
		public commonBackgrounds()
		{
		}
		public static string background_notification = "commonBackgrounds/background_notification.png";
		public static string background_notification_big = "commonBackgrounds/background_notification_big.png";
		public static string icon_notification_arrow = "commonBackgrounds/icon_notification_arrow.png";
	}
}

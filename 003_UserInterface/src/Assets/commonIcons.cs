/*
 * Maps icon names to relative PNG paths under the commonIcons folder, one public static string per
 * image, read through the type because the constructor does nothing. The names group by prefix
 * into class icons, element icons, lock sizes, arrows and star states.
 */
namespace UserInterface.Assets
{
	public class commonIcons
	{
		public commonIcons()
		{
		}
		public static string emitter_star1 = "commonIcons/emitter_star1.png";
		public static string icon_back = "commonIcons/icon_back.png";
		/// <summary>
		/// Seven class icons share the icon_class_ prefix and differ only by suffix: assassin,
		/// fighter, mage, marksman, powerup, support and tank.
		/// </summary>
		public static string icon_class_assassin = "commonIcons/icon_class_assassin.png";
		public static string icon_class_fighter = "commonIcons/icon_class_fighter.png";
		public static string icon_class_mage = "commonIcons/icon_class_mage.png";
		public static string icon_class_marksman = "commonIcons/icon_class_marksman.png";
		public static string icon_class_powerup = "commonIcons/icon_class_powerup.png";
		public static string icon_class_support = "commonIcons/icon_class_support.png";
		public static string icon_class_tank = "commonIcons/icon_class_tank.png";
		/// <summary>
		/// Six element icons; the dark, fire, light, nature and water suffixes also appear among
		/// the gradientMap paths in commonMisc, while neutral has no match there.
		/// </summary>
		public static string icon_element_dark = "commonIcons/icon_element_dark.png";
		public static string icon_element_fire = "commonIcons/icon_element_fire.png";
		public static string icon_element_light = "commonIcons/icon_element_light.png";
		public static string icon_element_nature = "commonIcons/icon_element_nature.png";
		public static string icon_element_neutral = "commonIcons/icon_element_neutral.png";
		public static string icon_element_water = "commonIcons/icon_element_water.png";
		public static string icon_google_achievement = "commonIcons/icon_google_achievement.png";
		public static string icon_lock_large = "commonIcons/icon_lock_large.png";
		public static string icon_lock_small = "commonIcons/icon_lock_small.png";
		public static string icon_refresh = "commonIcons/icon_refresh.png";
		public static string icon_simple_arrow = "commonIcons/icon_simple_arrow.png";
		public static string icon_simple_arrow_outline = "commonIcons/icon_simple_arrow_outline.png";
		/// <summary>
		/// Five star variants share the icon_star prefix: plain, awaken, empty, scalable and weak.
		/// </summary>
		public static string icon_star = "commonIcons/icon_star.png";
		public static string icon_star_awaken = "commonIcons/icon_star_awaken.png";
		public static string icon_star_empty = "commonIcons/icon_star_empty.png";
		public static string icon_star_scalable = "commonIcons/icon_star_scalable.png";
		public static string icon_star_weak = "commonIcons/icon_star_weak.png";
		public static string icon_video = "commonIcons/icon_video.png";
	}
}

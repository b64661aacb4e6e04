/*
 * Lists relative PNG paths under the commonMisc folder for frames, gradient maps, loader art,
 * tabs, glow lines and experience bars, one public static string each, read through the type. The
 * constructor is empty, so nothing is set per instance.
 */
namespace UserInterface.Assets
{
	public class commonMisc
	{
		public commonMisc()
		{
		}
		public static string bottom_frame = "commonMisc/bottom_frame.png";
		public static string frame_background01 = "commonMisc/frame_background01.png";
		/// <summary>
		/// The boss cinematic frame is split into a top image and a bottom image.
		/// </summary>
		public static string frame_bossCinematic_bottom = "commonMisc/frame_bossCinematic_bottom.png";
		public static string frame_bossCinematic_top = "commonMisc/frame_bossCinematic_top.png";
		public static string frame_energyTimer = "commonMisc/frame_energyTimer.png";
		public static string frame_reward = "commonMisc/frame_reward.png";
		/// <summary>
		/// The four reward glow images are numbered 01 to 04 with two digits, so a caller that
		/// builds the name from a counter must zero-pad it.
		/// </summary>
		public static string frame_reward_glow01 = "commonMisc/frame_reward_glow01.png";
		public static string frame_reward_glow02 = "commonMisc/frame_reward_glow02.png";
		public static string frame_reward_glow03 = "commonMisc/frame_reward_glow03.png";
		public static string frame_reward_glow04 = "commonMisc/frame_reward_glow04.png";
		public static string frame_tooltip = "commonMisc/frame_tooltip.png";
		/// <summary>
		/// There are seven gradient maps: dark, fire, light, nature and water match element
		/// suffixes in commonIcons, and alpha_50 and none have no element icon.
		/// </summary>
		public static string gradientMap_alpha_50 = "commonMisc/gradientMap_alpha_50.png";
		public static string gradientMap_dark = "commonMisc/gradientMap_dark.png";
		public static string gradientMap_fire = "commonMisc/gradientMap_fire.png";
		public static string gradientMap_light = "commonMisc/gradientMap_light.png";
		public static string gradientMap_nature = "commonMisc/gradientMap_nature.png";
		public static string gradientMap_none = "commonMisc/gradientMap_none.png";
		public static string gradientMap_water = "commonMisc/gradientMap_water.png";
		public static string icon_gearScore = "commonMisc/icon_gearScore.png";
		public static string icon_gearScore_big = "commonMisc/icon_gearScore_big.png";
		public static string line_glow = "commonMisc/line_glow.png";
		public static string line_glow_small = "commonMisc/line_glow_small.png";
		/// <summary>
		/// The loader uses three images: a background, a logo and a timer.
		/// </summary>
		public static string loader_bg = "commonMisc/loader_bg.png";
		public static string loader_logo = "commonMisc/loader_logo.png";
		public static string loader_timer = "commonMisc/loader_timer.png";
		public static string locked_frame = "commonMisc/locked_frame.png";
		public static string scrolling01 = "commonMisc/scrolling01.png";
		public static string scrolling_bg = "commonMisc/scrolling_bg.png";
		/// <summary>
		/// There are two tab styles, tab and tab02, and each has a normal and a selected image, so
		/// a caller that switches state picks from the matching pair.
		/// </summary>
		public static string tab02_normal = "commonMisc/tab02_normal.png";
		public static string tab02_selected = "commonMisc/tab02_selected.png";
		public static string tab_normal = "commonMisc/tab_normal.png";
		public static string tab_selected = "commonMisc/tab_selected.png";
		public static string tab_separator = "commonMisc/tab_separator.png";
		public static string tab_separator_glow = "commonMisc/tab_separator_glow.png";
		public static string xpbar_big_blue = "commonMisc/xpbar_big_blue.png";
		public static string xpbar_big_purple = "commonMisc/xpbar_big_purple.png";
	}
}

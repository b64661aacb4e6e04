/*
 * Lists relative PNG paths under the menuArena folder for the reward and top backgrounds, the
 * defense ornament and leader skill art, an empty leader skill slot and the league frames. The
 * league frame has a plain variant and a requirements variant, and there are two separate
 * separators.
 */
namespace UserInterface.Assets
{
	public class menuArena
	{
		public menuArena()
		{
		}
		public static string arena_bg_reward = "menuArena/arena_bg_reward.png";
		public static string arena_bg_top = "menuArena/arena_bg_top.png";
		public static string arena_defense_bg_leaderSkill = "menuArena/arena_defense_bg_leaderSkill.png";
		public static string arena_defense_ornament = "menuArena/arena_defense_ornament.png";
		public static string arena_leaderSkill_empty = "menuArena/arena_leaderSkill_empty.png";
		public static string arena_leagues_frame = "menuArena/arena_leagues_frame.png";
		public static string arena_leagues_frame_requirements = "menuArena/arena_leagues_frame_requirements.png";
		public static string arena_leagues_separator = "menuArena/arena_leagues_separator.png";
		public static string arena_separator_top = "menuArena/arena_separator_top.png";
	}
}

/*
 * Gives the mode-selection slab image paths as static strings of the form "menuSlabs/<field
 * name>.png".
 */
namespace UserInterface.Assets
{
    public class menuSlabs
    {
        public static string frame_rewards = "menuSlabs/frame_rewards.png";
        public static string frame_rewards_separator = "menuSlabs/frame_rewards_separator.png";
        public static string icon_locked = "menuSlabs/icon_locked.png";
        /// <summary>
        /// Slab names split by prefix into three "multi_" modes and five "solo_" modes.
        /// </summary>
        public static string multi_arena = "menuSlabs/multi_arena.png";
        public static string multi_guildwars = "menuSlabs/multi_guildwars.png";
        public static string multi_moba = "menuSlabs/multi_moba.png";
        public static string solo_adventure = "menuSlabs/solo_adventure.png";
        public static string solo_blitz = "menuSlabs/solo_blitz.png";
        public static string solo_bossRaids = "menuSlabs/solo_bossRaids.png";
        public static string solo_cooperation = "menuSlabs/solo_cooperation.png";
        public static string solo_specialEvent = "menuSlabs/solo_specialEvent.png";
    }
}

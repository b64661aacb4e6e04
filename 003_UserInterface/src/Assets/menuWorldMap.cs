/*
 * Collects the relative paths of the world map PNG images in the menuWorldMap folder as public
 * static strings. The fields are plain mutable statics, not const or readonly, so an assignment
 * anywhere changes the path that every later reader sees. Nothing here loads a file or checks that
 * it exists.
 */
namespace UserInterface.Assets
{
  public class menuWorldMap
  {
    public menuWorldMap()
    {
    }

    public static string boss_bg_events = "menuWorldMap/boss_bg_events.png";

    public static string boss_event_separator = "menuWorldMap/boss_event_separator.png";

    /// <summary>
    /// The boss icons come in five element variants, dark, fire, light, nature and water, with no
    /// neutral icon.
    /// </summary>
    public static string boss_icon_dark = "menuWorldMap/boss_icon_dark.png";

    public static string boss_icon_fire = "menuWorldMap/boss_icon_fire.png";

    public static string boss_icon_light = "menuWorldMap/boss_icon_light.png";

    public static string boss_icon_nature = "menuWorldMap/boss_icon_nature.png";

    public static string boss_icon_water = "menuWorldMap/boss_icon_water.png";

    /// <summary>
    /// The bull demon image has six element variants, the five of the icons above plus neutral, so
    /// a neutral boss has an image but no matching boss_icon field.
    /// </summary>
    public static string boss_img_bulldemon_dark = "menuWorldMap/boss_img_bulldemon_dark.png";

    public static string boss_img_bulldemon_fire = "menuWorldMap/boss_img_bulldemon_fire.png";

    public static string boss_img_bulldemon_light = "menuWorldMap/boss_img_bulldemon_light.png";

    public static string boss_img_bulldemon_nature = "menuWorldMap/boss_img_bulldemon_nature.png";

    public static string boss_img_bulldemon_neutral = "menuWorldMap/boss_img_bulldemon_neutral.png";

    public static string boss_img_bulldemon_water = "menuWorldMap/boss_img_bulldemon_water.png";

    /// <summary>
    /// The dragon and spider images carry no element suffix, unlike the bull demon set.
    /// </summary>
    public static string boss_img_dragon = "menuWorldMap/boss_img_dragon.png";

    public static string boss_img_spider = "menuWorldMap/boss_img_spider.png";

    /// <summary>
    /// Each champion image fixes one element in its name, such as archerGirl with dark, and no
    /// other element variants of these champions are listed.
    /// </summary>
    public static string champion_img_archerGirl_dark = "menuWorldMap/champion_img_archerGirl_dark.png";

    public static string champion_img_basilisk_fire = "menuWorldMap/champion_img_basilisk_fire.png";

    public static string champion_img_psychomancer_water = "menuWorldMap/champion_img_psychomancer_water.png";

    public static string champion_img_raptor_nature = "menuWorldMap/champion_img_raptor_nature.png";

    public static string frame_rewards = "menuWorldMap/frame_rewards.png";

    public static string worldMap_frame_border = "menuWorldMap/worldMap_frame_border.png";

    public static string worldMap_frame_boss = "menuWorldMap/worldMap_frame_boss.png";

    public static string worldMap_icon_lore = "menuWorldMap/worldMap_icon_lore.png";

    public static string worldMap_img_collectorsPit = "menuWorldMap/worldMap_img_collectorsPit.png";

    public static string worldMap_mission_frame = "menuWorldMap/worldMap_mission_frame.png";

    /// <summary>
    /// The blue path has plain, boss and locked boss variants, while the orange path below has only
    /// plain and boss, so no worldMap_path_orange_boss_locked field exists.
    /// </summary>
    public static string worldMap_path_blue = "menuWorldMap/worldMap_path_blue.png";

    public static string worldMap_path_blue_boss = "menuWorldMap/worldMap_path_blue_boss.png";

    public static string worldMap_path_blue_boss_locked = "menuWorldMap/worldMap_path_blue_boss_locked.png";

    public static string worldMap_path_glow = "menuWorldMap/worldMap_path_glow.png";

    public static string worldMap_path_icon_lock = "menuWorldMap/worldMap_path_icon_lock.png";

    /// <summary>
    /// The slot icons run from _01 to _06 with two-digit zero padding, so slot 3 is
    /// worldMap_path_icon_slot_03.
    /// </summary>
    public static string worldMap_path_icon_slot_01 = "menuWorldMap/worldMap_path_icon_slot_01.png";

    public static string worldMap_path_icon_slot_02 = "menuWorldMap/worldMap_path_icon_slot_02.png";

    public static string worldMap_path_icon_slot_03 = "menuWorldMap/worldMap_path_icon_slot_03.png";

    public static string worldMap_path_icon_slot_04 = "menuWorldMap/worldMap_path_icon_slot_04.png";

    public static string worldMap_path_icon_slot_05 = "menuWorldMap/worldMap_path_icon_slot_05.png";

    public static string worldMap_path_icon_slot_06 = "menuWorldMap/worldMap_path_icon_slot_06.png";

    public static string worldMap_path_orange = "menuWorldMap/worldMap_path_orange.png";

    public static string worldMap_path_orange_boss = "menuWorldMap/worldMap_path_orange_boss.png";

    public static string worldMap_separator = "menuWorldMap/worldMap_separator.png";

    /// <summary>
    /// The second separator uses _02 while the first has no suffix.
    /// </summary>
    public static string worldMap_separator_02 = "menuWorldMap/worldMap_separator_02.png";
  }
}

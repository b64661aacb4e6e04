/*
 * Lists the relative paths of the PNG images in the menuWorldMap_v2 folder as public static
 * strings, one field per file, each named after the file's stem. The images fall into runs that
 * share a prefix and differ by a number or a state, so any lookup by chapter, mission or state
 * must land on a name that exists here. The fields are mutable statics, so a reassignment affects
 * every later reader, and nothing here verifies that a file is present.
 */
namespace UserInterface.Assets
{
  public class menuWorldMap_v2
  {
    public menuWorldMap_v2()
    {
    }

    /// <summary>
    /// boostButton and the map_, node_ and path fields below carry no worldmap_ prefix, and only
    /// the worldmap_ fields further down do.
    /// </summary>
    public static string boostButton = "menuWorldMap_v2/boostButton.png";

    /// <summary>
    /// The chapter maps run from _01 to _07 with two-digit zero padding, so chapter 4 is
    /// map_chapter_04, and there is no field for an eighth chapter.
    /// </summary>
    public static string map_chapter_01 = "menuWorldMap_v2/map_chapter_01.png";

    public static string map_chapter_02 = "menuWorldMap_v2/map_chapter_02.png";

    public static string map_chapter_03 = "menuWorldMap_v2/map_chapter_03.png";

    public static string map_chapter_04 = "menuWorldMap_v2/map_chapter_04.png";

    public static string map_chapter_05 = "menuWorldMap_v2/map_chapter_05.png";

    public static string map_chapter_06 = "menuWorldMap_v2/map_chapter_06.png";

    public static string map_chapter_07 = "menuWorldMap_v2/map_chapter_07.png";

    /// <summary>
    /// The node bases come in three states, plain, completed and off. The blue node has plain and
    /// off only, and the purple and boss nodes have one image each.
    /// </summary>
    public static string node_base = "menuWorldMap_v2/node_base.png";

    public static string node_base_completed = "menuWorldMap_v2/node_base_completed.png";

    public static string node_base_off = "menuWorldMap_v2/node_base_off.png";

    public static string node_blue = "menuWorldMap_v2/node_blue.png";

    public static string node_blue_off = "menuWorldMap_v2/node_blue_off.png";

    public static string node_boss = "menuWorldMap_v2/node_boss.png";

    /// <summary>
    /// The mission node images run from _01 to _14 with zero padding to two digits, so mission 9 is
    /// node_mission_09 and not node_mission_9.
    /// </summary>
    public static string node_mission_01 = "menuWorldMap_v2/node_mission_01.png";

    public static string node_mission_02 = "menuWorldMap_v2/node_mission_02.png";

    public static string node_mission_03 = "menuWorldMap_v2/node_mission_03.png";

    public static string node_mission_04 = "menuWorldMap_v2/node_mission_04.png";

    public static string node_mission_05 = "menuWorldMap_v2/node_mission_05.png";

    public static string node_mission_06 = "menuWorldMap_v2/node_mission_06.png";

    public static string node_mission_07 = "menuWorldMap_v2/node_mission_07.png";

    public static string node_mission_08 = "menuWorldMap_v2/node_mission_08.png";

    public static string node_mission_09 = "menuWorldMap_v2/node_mission_09.png";

    public static string node_mission_10 = "menuWorldMap_v2/node_mission_10.png";

    public static string node_mission_11 = "menuWorldMap_v2/node_mission_11.png";

    public static string node_mission_12 = "menuWorldMap_v2/node_mission_12.png";

    public static string node_mission_13 = "menuWorldMap_v2/node_mission_13.png";

    public static string node_mission_14 = "menuWorldMap_v2/node_mission_14.png";

    public static string node_purple = "menuWorldMap_v2/node_purple.png";

    /// <summary>
    /// The path images come in an off set and an on set of three each. The first of each set has no
    /// suffix and the next two are _02 and _03, unlike the chapter and mission runs, which start at
    /// _01.
    /// </summary>
    public static string pathOff = "menuWorldMap_v2/pathOff.png";

    public static string pathOff_02 = "menuWorldMap_v2/pathOff_02.png";

    public static string pathOff_03 = "menuWorldMap_v2/pathOff_03.png";

    public static string pathOn = "menuWorldMap_v2/pathOn.png";

    public static string pathOn_02 = "menuWorldMap_v2/pathOn_02.png";

    public static string pathOn_03 = "menuWorldMap_v2/pathOn_03.png";

    public static string worldmap_bg_champion = "menuWorldMap_v2/worldmap_bg_champion.png";

    public static string worldmap_bg_champion_separators = "menuWorldMap_v2/worldmap_bg_champion_separators.png";

    public static string worldmap_bg_popup = "menuWorldMap_v2/worldmap_bg_popup.png";

    /// <summary>
    /// The popup illustrations share the worldmap_bg_popup_img_ prefix followed by a camel-case
    /// name, and a lookup has to match that name exactly, letter case included.
    /// </summary>
    public static string worldmap_bg_popup_img_ancientTemple = "menuWorldMap_v2/worldmap_bg_popup_img_ancientTemple.png";

    public static string worldmap_bg_popup_img_asynch = "menuWorldMap_v2/worldmap_bg_popup_img_asynch.png";

    public static string worldmap_bg_popup_img_blitzColeseum = "menuWorldMap_v2/worldmap_bg_popup_img_blitzColeseum.png";

    public static string worldmap_bg_popup_img_bullDemon = "menuWorldMap_v2/worldmap_bg_popup_img_bullDemon.png";

    public static string worldmap_bg_popup_img_championEvent = "menuWorldMap_v2/worldmap_bg_popup_img_championEvent.png";

    public static string worldmap_bg_popup_img_coralKingdom = "menuWorldMap_v2/worldmap_bg_popup_img_coralKingdom.png";

    public static string worldmap_bg_popup_img_cyberSpider = "menuWorldMap_v2/worldmap_bg_popup_img_cyberSpider.png";

    public static string worldmap_bg_popup_img_dragonSanctuary = "menuWorldMap_v2/worldmap_bg_popup_img_dragonSanctuary.png";

    public static string worldmap_bg_popup_img_elderDrake = "menuWorldMap_v2/worldmap_bg_popup_img_elderDrake.png";

    public static string worldmap_bg_popup_img_junkYard = "menuWorldMap_v2/worldmap_bg_popup_img_junkYard.png";

    public static string worldmap_bg_popup_img_leviathanHunt = "menuWorldMap_v2/worldmap_bg_popup_img_leviathanHunt.png";

    public static string worldmap_bg_popup_img_mobaMission = "menuWorldMap_v2/worldmap_bg_popup_img_mobaMission.png";

    public static string worldmap_bg_popup_img_xinkashiSkyway = "menuWorldMap_v2/worldmap_bg_popup_img_xinkashiSkyway.png";

    public static string worldmap_bg_popup_titleBg = "menuWorldMap_v2/worldmap_bg_popup_titleBg.png";

    public static string worldmap_btn_blitz = "menuWorldMap_v2/worldmap_btn_blitz.png";

    public static string worldmap_btn_close = "menuWorldMap_v2/worldmap_btn_close.png";

    /// <summary>
    /// There are three difficulty button images, easy, normal and hard, and no other level has a
    /// field.
    /// </summary>
    public static string worldmap_btn_difficulty_easy = "menuWorldMap_v2/worldmap_btn_difficulty_easy.png";

    public static string worldmap_btn_difficulty_hard = "menuWorldMap_v2/worldmap_btn_difficulty_hard.png";

    public static string worldmap_btn_difficulty_normal = "menuWorldMap_v2/worldmap_btn_difficulty_normal.png";

    public static string worldmap_btn_empty = "menuWorldMap_v2/worldmap_btn_empty.png";

    public static string worldmap_btn_raid = "menuWorldMap_v2/worldmap_btn_raid.png";

    public static string worldmap_icon_boss_portrait = "menuWorldMap_v2/worldmap_icon_boss_portrait.png";

    public static string worldmap_icon_gameModes_locked = "menuWorldMap_v2/worldmap_icon_gameModes_locked.png";

    /// <summary>
    /// Besides the chest icons, the node icons cover bracer, hands, head, neck and shoulder.
    /// </summary>
    public static string worldmap_icon_nodes_bracer = "menuWorldMap_v2/worldmap_icon_nodes_bracer.png";

    public static string worldmap_icon_nodes_chest = "menuWorldMap_v2/worldmap_icon_nodes_chest.png";

    /// <summary>
    /// The locked and unlocked chest icons each have three variants, plain, _02 and _03, which
    /// follow the suffix pattern of the path images.
    /// </summary>
    public static string worldmap_icon_nodes_chest_locked = "menuWorldMap_v2/worldmap_icon_nodes_chest_locked.png";

    public static string worldmap_icon_nodes_chest_locked_02 = "menuWorldMap_v2/worldmap_icon_nodes_chest_locked_02.png";

    public static string worldmap_icon_nodes_chest_locked_03 = "menuWorldMap_v2/worldmap_icon_nodes_chest_locked_03.png";

    public static string worldmap_icon_nodes_chest_unlocked = "menuWorldMap_v2/worldmap_icon_nodes_chest_unlocked.png";

    public static string worldmap_icon_nodes_chest_unlocked_02 = "menuWorldMap_v2/worldmap_icon_nodes_chest_unlocked_02.png";

    public static string worldmap_icon_nodes_chest_unlocked_03 = "menuWorldMap_v2/worldmap_icon_nodes_chest_unlocked_03.png";

    public static string worldmap_icon_nodes_hands = "menuWorldMap_v2/worldmap_icon_nodes_hands.png";

    public static string worldmap_icon_nodes_head = "menuWorldMap_v2/worldmap_icon_nodes_head.png";

    public static string worldmap_icon_nodes_neck = "menuWorldMap_v2/worldmap_icon_nodes_neck.png";

    public static string worldmap_icon_nodes_shoulder = "menuWorldMap_v2/worldmap_icon_nodes_shoulder.png";

    /// <summary>
    /// There are two separate lock icons here, one for game modes and one for tabs, in addition to
    /// the locked chest variants.
    /// </summary>
    public static string worldmap_icon_tabs_locked = "menuWorldMap_v2/worldmap_icon_tabs_locked.png";

    public static string worldmap_set_separator_button = "menuWorldMap_v2/worldmap_set_separator_button.png";

    /// <summary>
    /// The title background and title decoration are images distinct from worldmap_bg_popup_titleBg
    /// above.
    /// </summary>
    public static string worldmap_title_bg = "menuWorldMap_v2/worldmap_title_bg.png";

    public static string worldmap_title_decoration = "menuWorldMap_v2/worldmap_title_decoration.png";
  }
}

/*
 * Holds the six image paths used by the battle report menu, all under the menuBattleReport folder.
 */
namespace UserInterface.Assets
{
    public class menuBattleReport
    {
        /// <summary>
        /// The three bar paths differ only in their last word: damage, empty and heal.
        /// </summary>
        public static string battleReport_bar_damage = "menuBattleReport/battleReport_bar_damage.png";
        public static string battleReport_bar_empty = "menuBattleReport/battleReport_bar_empty.png";
        public static string battleReport_bar_heal = "menuBattleReport/battleReport_bar_heal.png";
        public static string battleReport_btn = "menuBattleReport/battleReport_btn.png";
        public static string battleReport_separator_horizontal = "menuBattleReport/battleReport_separator_horizontal.png";
        public static string battleReport_separator_vertical = "menuBattleReport/battleReport_separator_vertical.png";
    }
}

/*
 * Gives the level-up screen's image paths as static strings under "menuLevelUp/", including two
 * spark images numbered 01 and 02.
 */
namespace UserInterface.Assets
{
    public class menuLevelUp
    {

        public static string levelup_rewardsBg = "menuLevelUp/levelup_rewardsBg.png";
        public static string levelup_spark_01 = "menuLevelUp/levelup_spark_01.png";
        public static string levelup_spark_02 = "menuLevelUp/levelup_spark_02.png";
        public static string levelup_vfx = "menuLevelUp/levelup_vfx.png";
        public static string levelup_wings = "menuLevelUp/levelup_wings.png";

    }
}

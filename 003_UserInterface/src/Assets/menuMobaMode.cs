/*
 * Gives six MOBA-mode image paths as static strings under "menuMobaMode/". Every name here carries
 * the "bangbang" prefix and the "New" suffix, both kept as they are in the image file names.
 */
namespace UserInterface.Assets
{
    public class menuMobaMode
    {
        public static string bangbangCharacterSelectedNew = "menuMobaMode/bangbangCharacterSelectedNew.png";
        public static string bangbangMatchFoundNew = "menuMobaMode/bangbangMatchFoundNew.png";
        public static string bangbangQueueNew = "menuMobaMode/bangbangQueueNew.png";
        public static string bangbangSelectCharacterNew = "menuMobaMode/bangbangSelectCharacterNew.png";
        public static string bangbangTeamNew = "menuMobaMode/bangbangTeamNew.png";
        public static string bangbangVSNew = "menuMobaMode/bangbangVSNew.png";
    }
}

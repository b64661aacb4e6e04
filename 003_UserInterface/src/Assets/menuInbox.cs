/*
 * Gives the inbox screen's image paths as static strings of the form "menuInbox/<field name>.png".
 */
namespace UserInterface.Assets
{
    public class menuInbox
    {
        /// <summary>
        /// The four frames are numbered 01 to 04 with no unnumbered base image; the side frame has
        /// a plain image and two selected variants.
        /// </summary>
        public static string inbox_frame01 = "menuInbox/inbox_frame01.png";
        public static string inbox_frame02 = "menuInbox/inbox_frame02.png";
        public static string inbox_frame03 = "menuInbox/inbox_frame03.png";
        public static string inbox_frame04 = "menuInbox/inbox_frame04.png";
        public static string inbox_icon_energy = "menuInbox/inbox_icon_energy.png";
        public static string inbox_icon_ixtarex = "menuInbox/inbox_icon_ixtarex.png";
        public static string inbox_icon_shop = "menuInbox/inbox_icon_shop.png";
        public static string inbox_messageBg = "menuInbox/inbox_messageBg.png";
        public static string inbox_sideFrame = "menuInbox/inbox_sideFrame.png";
        public static string inbox_sideFrame_selected = "menuInbox/inbox_sideFrame_selected.png";
        public static string inbox_sideFrame_selected02 = "menuInbox/inbox_sideFrame_selected02.png";
    }
}

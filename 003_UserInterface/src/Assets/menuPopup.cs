/*
 * Gives the popup images' paths as static strings of the form "menuPopup/<field name>.png",
 * covering frames, glows, separators and pictures for several popups.
 */
namespace UserInterface.Assets
{
    public class menuPopup
    {
        public static string popup_boonSister = "menuPopup/popup_boonSister.png";
        public static string popup_bulletPoint = "menuPopup/popup_bulletPoint.png";
        public static string popup_championDetails_separator = "menuPopup/popup_championDetails_separator.png";
        /// <summary>
        /// The double-reward popup has a general frame and a separate frame for currency.
        /// </summary>
        public static string popup_doubleReward_frame = "menuPopup/popup_doubleReward_frame.png";
        public static string popup_doubleReward_frame_currency = "menuPopup/popup_doubleReward_frame_currency.png";
        public static string popup_facebook_login = "menuPopup/popup_facebook_login.png";
        public static string popup_facebook_login_separator = "menuPopup/popup_facebook_login_separator.png";
        /// <summary>
        /// In this name, "02" sits right after "glow" rather than at the end, so it does not sort
        /// next to popup_glow_legalAge.
        /// </summary>
        public static string popup_glow02_legalAge = "menuPopup/popup_glow02_legalAge.png";
        public static string popup_glow_legalAge = "menuPopup/popup_glow_legalAge.png";
        public static string popup_img_moba = "menuPopup/popup_img_moba.png";
        public static string popup_leader = "menuPopup/popup_leader.png";
        public static string popup_notifications = "menuPopup/popup_notifications.png";
        /// <summary>
        /// The stretchable image has a base version and an _02 version, and each field name is
        /// spelled exactly as its image file.
        /// </summary>
        public static string popup_strechable = "menuPopup/popup_strechable.png";
        public static string popup_strechable_02 = "menuPopup/popup_strechable_02.png";
    }
}

/*
 * Gives the settings screen's image paths as static strings of the form "menuSettings/<field
 * name>.png", covering a background, toggles, service icons and a slider.
 */
namespace UserInterface.Assets
{
    public class menuSettings
    {
        public static string settings_bg = "menuSettings/settings_bg.png";
        /// <summary>
        /// The Facebook button comes in on and off images, and the checkbox comes in empty and full
        /// images, so a two-state control swaps between two paths.
        /// </summary>
        public static string settings_btn_facebook_off = "menuSettings/settings_btn_facebook_off.png";
        public static string settings_btn_facebook_on = "menuSettings/settings_btn_facebook_on.png";
        public static string settings_checkbox_empty = "menuSettings/settings_checkbox_empty.png";
        public static string settings_checkbox_full = "menuSettings/settings_checkbox_full.png";
        public static string settings_icon_facebook = "menuSettings/settings_icon_facebook.png";
        /// <summary>
        /// Each account service shown in settings has its own icon entry.
        /// </summary>
        public static string settings_icon_gameCenter = "menuSettings/settings_icon_gameCenter.png";
        public static string settings_icon_googleplaygames = "menuSettings/settings_icon_googleplaygames.png";
        public static string settings_icon_msn = "menuSettings/settings_icon_msn.png";
        /// <summary>
        /// The slider is built from an empty and a full background, a button and a gradient.
        /// </summary>
        public static string settings_slider_bg_empty = "menuSettings/settings_slider_bg_empty.png";
        public static string settings_slider_bg_full = "menuSettings/settings_slider_bg_full.png";
        public static string settings_slider_button = "menuSettings/settings_slider_button.png";
        public static string settings_slider_gradient = "menuSettings/settings_slider_gradient.png";
    }
}

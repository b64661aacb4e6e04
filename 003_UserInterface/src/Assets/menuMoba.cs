/*
 * Gives the MOBA lobby's image paths as static strings of the form "menuMoba/<field name>.png".
 * The names group by screen prefix: loading, partyRoom, queue and resultScreen, plus a close
 * button, a friend invitation frame, a top emblem and a widget. These are separate from the
 * in-game HUD images held in menuHUDmoba.
 */
namespace UserInterface.Assets
{
    public class menuMoba
    {
        public static string moba_btn_close = "menuMoba/moba_btn_close.png";
        public static string moba_frame_friendInvitation = "menuMoba/moba_frame_friendInvitation.png";
        /// <summary>
        /// The loading screen uses a background, a circle, a frame and a portrait frame.
        /// </summary>
        public static string moba_loading_bg = "menuMoba/moba_loading_bg.png";
        public static string moba_loading_circle = "menuMoba/moba_loading_circle.png";
        public static string moba_loading_frame = "menuMoba/moba_loading_frame.png";
        public static string moba_loading_frame_portrait = "menuMoba/moba_loading_frame_portrait.png";
        /// <summary>
        /// Party room images include a background and its glow, an empty slot frame with its own
        /// icon, a friend frame with a button, and tabs in on and off states.
        /// </summary>
        public static string moba_partyRoom_bg = "menuMoba/moba_partyRoom_bg.png";
        public static string moba_partyRoom_bgGlow = "menuMoba/moba_partyRoom_bgGlow.png";
        public static string moba_partyRoom_emptyFrame = "menuMoba/moba_partyRoom_emptyFrame.png";
        public static string moba_partyRoom_emptyFrame_icon = "menuMoba/moba_partyRoom_emptyFrame_icon.png";
        public static string moba_partyRoom_frame = "menuMoba/moba_partyRoom_frame.png";
        public static string moba_partyRoom_friendFrame = "menuMoba/moba_partyRoom_friendFrame.png";
        public static string moba_partyRoom_friendFrame_button = "menuMoba/moba_partyRoom_friendFrame_button.png";
        public static string moba_partyRoom_leftFrame = "menuMoba/moba_partyRoom_leftFrame.png";
        public static string moba_partyRoom_leftFrame_separator = "menuMoba/moba_partyRoom_leftFrame_separator.png";
        public static string moba_partyRoom_portraitFrame = "menuMoba/moba_partyRoom_portraitFrame.png";
        public static string moba_partyRoom_tab_off = "menuMoba/moba_partyRoom_tab_off.png";
        public static string moba_partyRoom_tab_on = "menuMoba/moba_partyRoom_tab_on.png";
        /// <summary>
        /// The queue popup has a separate timer image, and the queue separator is named with
        /// "queue_" rather than "queuePopup_".
        /// </summary>
        public static string moba_queuePopup = "menuMoba/moba_queuePopup.png";
        public static string moba_queuePopup_timer = "menuMoba/moba_queuePopup_timer.png";
        public static string moba_queue_separator = "menuMoba/moba_queue_separator.png";
        /// <summary>
        /// Result screen bars come in blue and red, and player backgrounds come as left and right.
        /// The icons cover kills, deaths, assists, gold and a timer.
        /// </summary>
        public static string moba_resultScreen_bg_blueBar = "menuMoba/moba_resultScreen_bg_blueBar.png";
        public static string moba_resultScreen_bg_playerLeft = "menuMoba/moba_resultScreen_bg_playerLeft.png";
        public static string moba_resultScreen_bg_playerRight = "menuMoba/moba_resultScreen_bg_playerRight.png";
        public static string moba_resultScreen_bg_redBar = "menuMoba/moba_resultScreen_bg_redBar.png";
        public static string moba_resultScreen_button_addFriend = "menuMoba/moba_resultScreen_button_addFriend.png";
        public static string moba_resultScreen_frame_itemEmpty = "menuMoba/moba_resultScreen_frame_itemEmpty.png";
        public static string moba_resultScreen_icon_assists = "menuMoba/moba_resultScreen_icon_assists.png";
        public static string moba_resultScreen_icon_deaths = "menuMoba/moba_resultScreen_icon_deaths.png";
        public static string moba_resultScreen_icon_gold = "menuMoba/moba_resultScreen_icon_gold.png";
        public static string moba_resultScreen_icon_kills = "menuMoba/moba_resultScreen_icon_kills.png";
        public static string moba_resultScreen_icon_timer = "menuMoba/moba_resultScreen_icon_timer.png";
        public static string moba_top_emblem = "menuMoba/moba_top_emblem.png";
        public static string moba_widget = "menuMoba/moba_widget.png";
    }
}

/*
 * Holds image paths for the event currency screen, each under the menuEvent folder. All eight
 * share the event_currency prefix in both field and file name.
 */
namespace UserInterface.Assets
{
    public class menuEvent
    {
        public static string event_currency_bg = "menuEvent/event_currency_bg.png";
        public static string event_currency_frame_goldCount = "menuEvent/event_currency_frame_goldCount.png";
        /// <summary>
        /// The reward frames and progress bar separators come as _off/_on pairs, while the progress
        /// bar itself comes as _empty/_full.
        /// </summary>
        public static string event_currency_frame_reward_off = "menuEvent/event_currency_frame_reward_off.png";
        public static string event_currency_frame_reward_on = "menuEvent/event_currency_frame_reward_on.png";
        public static string event_currency_progressBar_empty = "menuEvent/event_currency_progressBar_empty.png";
        public static string event_currency_progressBar_full = "menuEvent/event_currency_progressBar_full.png";
        public static string event_currency_progressBar_separator_off = "menuEvent/event_currency_progressBar_separator_off.png";
        public static string event_currency_progressBar_separator_on = "menuEvent/event_currency_progressBar_separator_on.png";
    }
}

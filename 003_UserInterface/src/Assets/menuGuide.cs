/*
 * Holds three image paths for the guide menu under the menuGuide folder, a topic frame among them
 * with a selected variant.
 */
namespace UserInterface.Assets
{
    public class menuGuide
    {
        public static string guide_bg = "menuGuide/guide_bg.png";
        public static string guide_frame_topic = "menuGuide/guide_frame_topic.png";
        public static string guide_frame_topic_selected = "menuGuide/guide_frame_topic_selected.png";
    }
}

/*
 * Holds the relative paths of five PNG images in the menuChat folder as public static strings,
 * which callers read through the class name.
 */
namespace UserInterface.Assets
{
  public class menuChat
  {
    public menuChat()
    {
    }

    public static string chat_background = "menuChat/chat_background.png";

    public static string chat_banner = "menuChat/chat_banner.png";

    public static string chat_bottom = "menuChat/chat_bottom.png";

    public static string chat_icon_notice = "menuChat/chat_icon_notice.png";

    public static string chat_separator = "menuChat/chat_separator.png";
  }
}

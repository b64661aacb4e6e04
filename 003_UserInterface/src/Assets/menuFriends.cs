/*
 * Names seven PNG images in the menuFriends folder as public static string paths. Each field name
 * is the image's file name without the .png extension.
 */
namespace UserInterface.Assets
{
  public class menuFriends
  {
    /// <summary>
    /// The constructor is empty, and an instance carries no state because every member here is
    /// static.
    /// </summary>
    public menuFriends()
    {
    }

    public static string friends_addFriends_separator = "menuFriends/friends_addFriends_separator.png";

    public static string friends_frame = "menuFriends/friends_frame.png";

    public static string friends_icon_addFriends = "menuFriends/friends_icon_addFriends.png";

    public static string friends_icon_cancel = "menuFriends/friends_icon_cancel.png";

    public static string friends_icon_gift = "menuFriends/friends_icon_gift.png";

    public static string friends_icon_search = "menuFriends/friends_icon_search.png";

    public static string friends_icon_validate = "menuFriends/friends_icon_validate.png";
  }
}

/*
 * Holds the tab index a caller passes when opening the social menu.
 */
namespace UserInterface.Menus.Social
{
    public class SocialMenuParam
    {
        public int TabIndex;

        public SocialMenuParam(int tabIndex)
        {
            this.TabIndex = tabIndex;
        }
    }
}

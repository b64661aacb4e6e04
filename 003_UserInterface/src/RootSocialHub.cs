/*
 * Defines the social hub root as a RootMeta whose constructor sets SocialHub as its root menu
 * class and m_mainmenu_hub as its music.
 */
using Ixtarex.Aspects;
using UserInterface.Menus.HUD;
using UserInterface.Config;
using UserInterface.Utilities;
using UserInterface.Bridges.Tutorial;

namespace UserInterface
{
    public class RootSocialHub : RootMeta, IFastAccess
    {
        public RootSocialHub()
			: base()
		{
            this.RootClass = typeof(SocialHub);
            this.RootMusic = "m_mainmenu_hub";
        }
    } //eoc
} //eon

/*
 * Builds the loading root. It registers three loading menus on the menu layer, a hints bridge and
 * a sound bridge, and a background and a generic alert. It then chooses which loading menu to push
 * from flags kept in the shared cached data. The splash music is started only when no cached flag
 * says it is already playing and the world is running.
 */
using UserInterface.Bridges.Lore;
using UserInterface.Menus.Loading;
using Ixtarex.Engine;
using UserInterface.Bridges.Sound;
using UserInterface.Managers;
using UserInterface.Controls.Background;
using UserInterface.Controls.GenericAlert;
using UserInterface.Loading;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
    public class RootLoading : RootManager
    {
        public RootLoading() : base()
        {
            Environment = EnvironmentTypes.Loading;
        }

        protected override void RegisterMenus()
        {
            MenuStack.RegisterMenuType(typeof(FirstLoading), layer_menus);
            MenuStack.RegisterMenuType(typeof(LoadingScreen), layer_menus);
            MenuStack.RegisterMenuType(typeof(MobaLoadingScreen), layer_menus);
        }

        protected override void CreateBridges()
        {
            RegisterBridge(typeof(LoadingHintsBridge));
            RegisterBridge(typeof(SoundBridge));
        }

        protected override void CreateControls()
        {
            Background ui_background = new Background();
            ui_background.Name = "ui_background";
            layer_background.AddChild(ui_background);
            RegisterControl(ui_background);

            GenericAlert ui_genericAlert = new GenericAlert();
            ui_genericAlert.Name = "ui_genericAlert";
            layer_popUps.AddChild(ui_genericAlert);
            RegisterControl(ui_genericAlert);
        }

        protected override void InitiateFlow()
        {
            // Setting the flag here makes later roots that check it, such as RootPreLoading, skip
            // this step, so the splash track is not restarted.
            if (!GetCachedData<bool>("UI_IsSplashPlaying", false) && Stage.Component.World.IsRunning)
            {
                SetCachedData<bool>("UI_IsSplashPlaying", true);
                GetBridge<SoundBridge>().PlayLoadingMusic("m_mainmenu_splash");
            }

            // Defaults to true, so with nothing cached the first-loading menu is shown. RootMeta
            // sets this flag to false once the metagame is entered.
            if (GetCachedData<bool>("UI_IsFirstLoading", true))
            {
                MenuStack.Push(typeof(FirstLoading));
            }
            else if (GetCachedData<bool>("UI_IsMobaActionPhase", false))
            {
                MenuStack.Push(typeof(MobaLoadingScreen));
                // The moba flag is released after use, so the next load falls back to the plain
                // loading screen unless the flag is set again.
                ReleaseCachedData("UI_IsMobaActionPhase");
            }
            else if (GetAndReleaseCachedData<bool>("UI_IsPostActionPhase", false))
            {
                MenuStack.Push(typeof(LoadingScreen), true);
            }
            else
            {
                MenuStack.Push(typeof(LoadingScreen));
            }
        }

    }
}

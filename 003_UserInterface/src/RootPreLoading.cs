/*
 * Builds the pre-loading root. It shows the first-loading menu and then checks, once the player
 * profile is available, whether age gating must be shown. If the profile already exists, the check
 * runs at once. Otherwise a ProfileLoaded handler runs it when the world raises that event. This
 * root registers a throbber on its own layer, and age-gating menus on the menu and popup layers.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Game;
using UserInterface.Managers;
using UserInterface.Bridges.Sound;
using UserInterface.Controls.Background;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Loading;
using UserInterface.Menus.Settings;
using UserInterface.Menus.Setting;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
    public class RootPreLoading : RootManager
    {
        public RootPreLoading() : base()
        {
            Environment = EnvironmentTypes.Loading;
        }

        protected override void RegisterMenus()
        {
            MenuStack.RegisterMenuType(typeof(FirstLoading), layer_menus);
            MenuStack.RegisterMenuType(typeof(AgeGating), layer_menus);
            // The birthday-entry menu is registered on the popup layer, so it draws above the menu
            // layer.
            MenuStack.RegisterMenuType(typeof(AgeGatingEnterBirthday), layer_popUps);
        }

        protected override void CreateBridges()
        {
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

            Throbber ui_throbber = new Throbber();
            ui_throbber.Name = "ui_throbber";
            layer_throbber.AddChild(ui_throbber);
            RegisterControl(ui_throbber);
        }

        protected override void InitiateFlow()
        {
            // Same guard as RootLoading: the splash track starts only if no cached flag marks it
            // as playing and the world is running.
            if (!GetCachedData<bool>("UI_IsSplashPlaying", false) && Stage.Component.World.IsRunning)
            {
                SetCachedData<bool>("UI_IsSplashPlaying", true);
                GetBridge<SoundBridge>().PlayLoadingMusic("m_mainmenu_splash");
            }

            // FirstLoading is pushed before the profile is known, so AgeGating, when needed, lands
            // on top of it.
            MenuStack.Push(typeof(FirstLoading));

            if (Stage.World.GetProfile() != null)
            {
                Profile = Stage.World.GetProfile();
                CheckAgeGating();
            }
            else
            {
                // Runs the age check later, when the world raises ProfileLoaded, instead of now.
                Stage.World.AddHandler<Ixtarex.Engine.ProfileComponent.ProfileEventArgs>(Ixtarex.Engine.ProfileComponent.ProfileLoaded, ProfileLoaded);
            }
        }

        void ProfileLoaded(Ixtarex.Util.IRoutedEventNode sender, Ixtarex.Engine.ProfileComponent.ProfileEventArgs e)
        {
            // The handler removes itself only when the sender is the World, so a different sender
            // leaves it registered.
            Ixtarex.Engine.World world = sender as Ixtarex.Engine.World;
            if (world != null)
            {
                world.RemoveHandler<Ixtarex.Engine.ProfileComponent.ProfileEventArgs>(Ixtarex.Engine.ProfileComponent.ProfileLoaded, ProfileLoaded);
            }
            // Profile stays null if the event's profile is not a PlayerProfileComponent, and
            // CheckAgeGating would then fail on Profile.MyUserDetails.
            Profile = (e.Profile as PlayerProfileComponent);
            CheckAgeGating();
        }

        void CheckAgeGating()
        {
            // An age of 0 or a required birthdate triggers the gate. The stored solo exposure
            // lists, the gacha-visited list and the rating-popup values are reset before AgeGating
            // is pushed.
            if (Profile.MyUserDetails.Age == 0 || Profile.IsBirthdateNeeded())
            {
                LocalStorageManager.SetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_NARRATIVE, new List<string>());
                LocalStorageManager.SetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_LOOT_TABLE, new List<string>());
                LocalStorageManager.SetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_SCENARIO_DIFFICULTY, new List<string>());
                LocalStorageManager.SetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_SCENARIO_MISSION, new List<string>());
                LocalStorageManager.SetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_DAILY_DUNGEON, new List<string>());
                LocalStorageManager.SetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_MONTHLY_TOWER, new List<string>());

                LocalStorageManager.SetData<List<bool>>(LocalStorageManager.KEY_GACHA_VISITED, new List<bool>());

                LocalStorageManager.SetData<bool>(LocalStorageManager.KEY_RATING_APP_POPUP_EXPOSED, false);
                LocalStorageManager.SetData<int>("AndroidRatingAtBoardNumber", 0);

                // Save runs once, after all the values are set, so they are written together.
                LocalStorageManager.Save();

                MenuStack.Push(typeof(AgeGating));
            }
        }

    }
}

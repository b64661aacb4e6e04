/*
 * Builds and starts the in-level user interface root. The constructor tags the root with the
 * Action environment. CreateControls places the permanent controls on their layers and registers
 * each one, while CreateDelayedControls adds the background and freemium bar only when a caller
 * invokes it. InitiateFlow runs after the base flow: it picks the HUD class and the game mode,
 * then either pushes the Moba HUD, or sets the current level, preloads images into the Preloaded
 * cache and pushes the regular HUD before starting the tutorial. The cache keeps each requested
 * bitmap by normalized path until ClearPreloaded empties it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Aspects;
using Game;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.NotificationManager;
using UserInterface.Controls.Background;
using UserInterface.Controls.Throbber;
using UserInterface.Utilities;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Tutorial;
using UserInterface.Managers;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Menus.HUD;
using UserInterface.Menus.Debug.DebugDisplayContainer;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface
{
    public class RootAction : RootManager, IFastAccess
    {
        /// <summary>
        /// Bitmaps already requested, keyed by relative path with forward slashes, so PreloadImage
        /// creates one BitmapBase per path and skips repeats.
        /// </summary>
        private Dictionary<string, BitmapBase> Preloaded = new Dictionary<string, BitmapBase>();

        public RootAction()
        {
            Environment = EnvironmentTypes.Action;
        }

        protected override void CreateControls()
        {
            var newGenericAlert = new GenericAlert();
            newGenericAlert.Name = "ui_genericAlert";
            layer_popUps.AddChild(newGenericAlert);
            RegisterControl(newGenericAlert);

            var newMinimizedChat = new MinimizedChat();
            newMinimizedChat.Name = "ui_minimizedChat";
            layer_navigation.AddChild(newMinimizedChat);
            RegisterControl(newMinimizedChat);

            var newTutorialManager = new TutorialManager();
            newTutorialManager.Name = "tutorialManager";
            layer_tutorial.AddChild(newTutorialManager);
            RegisterControl(newTutorialManager);

            var newRedirectionHintManager = new RedirectionHintManager();
            newRedirectionHintManager.Name = "ui_redirectionManager";
            layer_tutorial.AddChild(newRedirectionHintManager);
            RegisterControl(newRedirectionHintManager);

            var newNotificationManager = new NotificationManager();
            newNotificationManager.Name = "ui_notification";
            // Inserted at index 0 instead of appended, so it comes first in the navigation layer's
            // child order, ahead of the minimized chat added above.
            layer_navigation.AddChildAt(newNotificationManager, 0);
            RegisterControl(newNotificationManager);

            var newThrobber = new Throbber();
            newThrobber.Name = "ui_throbber";
            layer_throbber.AddChild(newThrobber);
            RegisterControl(newThrobber);

            var newDebugMenu = new DebugDisplayContainer();
            layer_debug.AddChild(newDebugMenu);
            RegisterControl(newDebugMenu);
        } //eof

        /// <summary>
        /// This is public rather than an override, so these two controls exist only after some
        /// caller invokes it. Each call adds and registers a new background and bar.
        /// </summary>
        public void CreateDelayedControls()
        {
            var newBackground = new Background();
            newBackground.Name = "ui_background";
            layer_background.AddChild(newBackground);
            RegisterControl(newBackground);

            var newFreemiumBar = new FreemiumBar();
            newFreemiumBar.Name = "ui_freemiumBar";
            layer_navigation.AddChild(newFreemiumBar);
            RegisterControl(newFreemiumBar);
        }

        protected override void InitiateFlow()
        {
            // Base setup runs before anything here touches the stage, the menu stack or the
            // bridges.
            base.InitiateFlow();

            FlashEngine.Instance.TouchManager.ActiveStage = this.Stage;

            this.RootClass = typeof(HUD);

            // Derived from the level type held by GameplayBridge, which is the same value that is
            // tested for Arena below.
            this.ActiveGameMode = this.GetActiveGameMode(GameplayBridge.LevelType);

            this.SetPointcutsState(false);

            // In arena levels, the opponent that GetSelectedOpponent currently returns is stored
            // as PreSelectedOpponent.
            if (GameplayBridge.LevelType == LevelType.Arena)
            {
                var visitBridge = this.GetBridge<AsyncPVPBridge>();
                visitBridge.PreSelectedOpponent = visitBridge.GetSelectedOpponent();
            }

            // In Moba mode only the Moba HUD is pushed: no level is set, no images are preloaded
            // and no tutorial is started.
            if (Stage.World.GetGlobalComponent<GameplayComponent>().GameMode == GameMode.Moba)
            {
                MenuStack.Push(typeof(MobaHUD));
            }
            else
            {
                MissionComponent missionComponent = Stage.World.GetGlobalComponent<MissionComponent>();

                // When the world has no MissionComponent, the level descriptor cached under
                // UI_CurrentLevel is used instead.
                if (missionComponent == null)
                {
                    this.GetBridge<GameplayBridge>().SetCurrentLevel(this.GetCachedData<LevelDescriptor>("UI_CurrentLevel"));
                }
                else
                {
                    this.GetBridge<GameplayBridge>().SetCurrentLevel(missionComponent.CurrentLevelDescriptor);
                }

                // The team's hero ids drive which portraits and skill icons get loaded, and this
                // happens before the HUD is pushed.
                PreloadImagesForActionPhase(GetBridge<PlayerProfileBridge>().GetTeamLoadout().TeamIds);

                MenuStack.Push(typeof(HUD));

                this.GetBridge<TutorialBridge>().StartTutorial();
            }

            // Set in both branches, so any pass through the action flow records it.
            this.SetCachedData("UI_HadActionPhase", true);
        }

        public void ClearPreloaded()
        {
            Preloaded.Clear();
        }

        private void PreloadImage(string path)
        {
            // Backslashes become forward slashes, so "a\b.png" and "a/b.png" share one cache key.
            path = path.Replace("\\", "/");

            BitmapBase preview;
            // A path already in the dictionary is neither loaded nor added again, which also keeps
            // Add from throwing on a duplicate key.
            if(!Preloaded.TryGetValue(path, out preview))
            {
                preview = new BitmapBase();
                preview.LoadBitmap(path);

                Preloaded.Add(path, preview);
            }
        }

        private void PreloadImages(string root, string folder)
        {
            foreach (var path in GlfStream.EnumerateFiles(root + folder, "*", true))
            {
                // Paths containing uilow_ are skipped. Each other path has root removed to form a
                // relative key, for example ./Menus/assets/png/menuHUD/bar.png becomes
                // menuHUD/bar.png.
                if (!path.Contains("uilow_"))
                {
                    PreloadImage(path.Replace(root, ""));
                }
            }
        }

        private void PreloadImagesForActionPhase(List<int> loadout)
        {
            PreloadImages("./Menus/assets/png/", "menuHUD");
            PreloadImages("./Menus/assets/png/", "_loaded/buffs");

            // The folder is appended to the same root, so the enumerated paths start with that
            // root followed by ./../../fonts/bitmapFonts/.
            PreloadImages("./Menus/assets/png/", "./../../fonts/bitmapFonts/");

            GameDatabase gameDatabase = Stage.World.GetGameDatabase();

            foreach (int heroId in loadout)
            {
                // Ids that the profile cannot resolve to a hero are skipped without loading
                // anything.
                HeroDef hero = Stage.World.GetProfile().GetHero(heroId);
                if (hero != null)
                {
                    PreloadImage(String.Format("_loaded/heroPortraits/{0}.png", hero.HeroID));

                    // Every skill of the hero in the game database contributes its icon, with
                    // _loaded/ put in front of IconPath.
                    foreach (KeyValuePair<SkillComponent.SkillHudPositionId, SkillData> heroData in gameDatabase.GetHeroData(hero.HeroID).Skills)
                    {
                       PreloadImage("_loaded/" + heroData.Value.IconPath);
                    }
                }
            }

            // These shared portrait backgrounds are loaded whatever the loadout holds.
            PreloadImage("uiHeroPortrait/portrait_bg.png");
            PreloadImage("uiHeroPortrait/portrait_bg_awaken.png");
            PreloadImage("uiHeroPortrait/portrait_bg_grey.png");
        }
    } //eoc
} //eon

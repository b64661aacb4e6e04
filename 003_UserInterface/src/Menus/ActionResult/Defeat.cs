/*
 * Drives the screen shown after a lost mission: it builds the title, tip, energy counter and
 * navigation buttons in Init, then plays a timed intro on first focus. OnFocusIn calls RefreshData
 * to pull the mission name, failure hint and replay cost from GameplayBridge and
 * PlayerProfileBridge, then schedules the title, the tip and either the button slide-in or, for
 * Arena, a tap-to-continue step followed by an arena score panel. Button handlers act only after a
 * touch has begun while the menu had focus (TouchBeginInMenu). They either write redirection keys
 * into Stage.World.TemporaryCache and call LoadHUB when running inside the Action environment, or
 * move within the menu stack. A nearly transparent full-screen blocker holds off input during the
 * intro and while a replay request is pending.
 */
using System;
using System.Collections.Generic;
using Game;
using static Game.HudComponent;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tracking;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.BossDungeon;
using UserInterface.Menus.Gacha;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.PowerUp;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.TeamSelection;
using UserInterface.Menus.Tower;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;



namespace UserInterface.Menus.ActionResult
{
    /// <summary>
    /// Menu for a lost mission that also plays its own VFX through IVFXPlayable; the instances it
    /// spawns are tracked in list_vfxInstances so ReleaseVFX can hand them back.
    /// </summary>
    internal class Defeat : MenuBase, IVFXPlayable
    {
        #region Members

        private GameplayBridge _gameplayBridge;
        private PlayerProfileBridge _playerProfile;
        /// <summary>
        /// Set in OnPush only when the push parameter is a ResultScreenEventArgs; otherwise it
        /// keeps its earlier value, which is null on a fresh menu.
        /// </summary>
        private ResultScreenEventArgs _resultScreenArgs;

        /// <summary>
        /// Full-screen rectangle at alpha 0.01, added above the buttons and tip so it covers them;
        /// visible from OnFocusIn until RemoveBlocker runs.
        /// </summary>
        private Sprite mc_inputBlocker;
        private FreemiumBarCurrencyButton btn_energy;
        private Sprite mc_titleHolder;
        private TextBase tf_defeat;
        private TextBase tf_missionName;
        private TextBase tf_defeatDeco;
        private Sprite mc_decotitleHolder;
        private TextBase tf_decoDefeat;
        private TextBase tf_decoMissionName;
        private Sprite mc_tipHolder;
        private TextBase tf_tipLabel;
        private TextBase tf_tip;
        private SimpleButton btn_mainMenu;
        private SimpleButton btn_mode;
        private SimpleButton btn_link;
        private PurchaseButton btn_replay;
        private SimpleButton btn_report;
        private Controls.ArenaScore mc_arenaScore;
        private TextBase tf_continue;
        /// <summary>
        /// Parent for every VFX spawned by PlayVFX; ReleaseVFX empties it together with
        /// list_vfxInstances, so the two must be changed together.
        /// </summary>
        private WorldDisplay mc_vfxHolder;
        private List<VFX> list_vfxInstances;

        #endregion

        #region Properties

        /// <summary>
        /// Reads the manager from Root on each access, so it is null whenever the menu has no Root.
        /// </summary>
        public VFXManager VfxManager
        {
            get => Root?.VfxManager;
            set
            {
            }
        }

        /// <summary>
        /// Wraps the main title's mission-name field; RefreshData fills it from GameplayBridge on
        /// every focus.
        /// </summary>
        public string MissionName
        {
            get => tf_missionName.Text;
            set => tf_missionName.Text = value;
        }

        /// <summary>
        /// False after each focus-in and set by the stage's capture-phase touch begin; the
        /// touch-end handlers ignore touches that did not start while this menu had focus.
        /// </summary>
        public bool TouchBeginInMenu { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Sets identity and background before Init; the freemium bar is hidden because this menu
        /// adds its own energy button.
        /// </summary>
        public Defeat()
        {
            Name = "menu_defeat";
            ShowFreemiumBar = false;
            base.BackgroundType = UserInterface.Controls.Background.BackgroundType.Default;
            ViewId = "menu_defeat";
			Mockup = "dh6_defeat.png";
        }

        #endregion

        #region MenuBase Implementation

        protected override void Init()
        {
            base.Init();

            // Holder sits at the screen's horizontal centre, and its child fields use X -512 with
            // width 1024, so each text spans 512 on either side of that centre.
            mc_titleHolder = new Sprite
            {
                Name = "mc_titleHolder",
                MouseEnabled = false,
                MouseChildren = false,
                X = UserInterface.Config.Global.Master.Center.X,
                Visible = false,
                Y = 250
            };

            // Starts fully transparent; PlayTitleAnimation fades it in once the title has moved
            // up.
            tf_missionName = new TextBase
            {
                Name = "tf_missionName",
                X = -512,
                Y = 104,
                FontName = "Roboto-Bold",
                FontSize = 36,
                TextColor = 0xD0D6F5,
                Width = 1024,
                IsUpperCase = true,
                Alpha = 0
            };
            mc_titleHolder.AddChild(tf_missionName);

            // Second copy of the defeat word with a wider glow, hidden and transparent here;
            // PlayTitleAnimation pulses its alpha behind tf_defeat.
            tf_defeatDeco = new TextBase
            {
                Name = "tf_DefeatDeco",
                X = -512,
                Y = -6,
                FontName = "BebasNeue",
                FontSize = 200,
                TextColor = 0xEAECF6,
                Width = 1024,
                StringID = "menu.endscenario_defeat",

                Filters = new Filter[]
                {
                        new GlowFilter(Color32.FromARGB(0xCCBF2836), 64, 32, 1f, false)
                },

                Alpha = 0,
                Visible = false
            };
            mc_titleHolder.AddChild(tf_defeatDeco);

            // Main defeat word at the same position and size as tf_defeatDeco, so the two overlap
            // exactly.
            tf_defeat = new TextBase
            {
                Name = "tf_defeat",
                X = -512,
                Y = -6,
                FontName = "BebasNeue",
                FontSize = 200,
                TextColor = 0xEAECF6,
                Width = 1024,

                Filters = new Filter[]
                {
                        new GlowFilter(Color32.FromARGB(0xBBBF2836), 48, 24, 1f, false)
                },

                StringID = "menu.endscenario_defeat"
            };

            mc_titleHolder.AddChild(tf_defeat);

            // Separate title copy at the same centre; it stays at Y 530 while mc_titleHolder is
            // tweened upward, and its glow is animated on its own tween.
            mc_decotitleHolder = new Sprite
            {
                Name = "mc_decotitleHolder",
                MouseEnabled = false,
                MouseChildren = false,
                X = UserInterface.Config.Global.Master.Center.X,
                Y = 250,
                Visible = false
            };

            tf_decoMissionName = new TextBase
            {
                Name = "tf_decoMissionName",
                X = -512,
                Y = 104,
                FontName = "Roboto-Bold",
                FontSize = 36,
                TextColor = 0xD0D6F5,
                Width = 1024,
                IsUpperCase = true
            };
            mc_decotitleHolder.AddChild(tf_decoMissionName);

            tf_decoDefeat = new TextBase
            {
                Name = "tf_decoDefeat",
                X = -512,
                Y = -6,
                FontName = "BebasNeue",
                FontSize = 200,
                TextColor = 0xEAECF6,
                Width = 1024,

                Filters = new Filter[]
                {
                        new GlowFilter(Color32.FromARGB(0xBBBF2836), 48, 24, 1f, false)
                },

                StringID = "menu.endscenario_defeat"
            };
            mc_decotitleHolder.AddChild(tf_decoDefeat);

            // Replay costs energy; RefreshData overwrites CurrencyId and Cost from the current
            // difficulty, and PlayButtonsAnimation decides whether it ever becomes visible.
            btn_replay = new PurchaseButton(Assets.commonButton.btn_large_orange,
                90, 90, 0, 20, 0,
                60,     20, 0, 60, isCentered: true, heightboundRatio: 0.74f)
            { Name = "btn_replay", X = 1531, Y = 978, LabelID = "menu.endscenario_replay", CurrencyId = "Energy", SfxTouchEnd = "sfx_ui_confirm", Visible = false };
            AddChild(btn_replay);

            btn_mode = new SimpleButton(Assets.commonButton.btn_large)
            {
                Name = "btn_worldMap",
                X = 403,
                Y = 1010,
                LabelID = "menu.endscenario_adventure",
                SfxTouchEnd = "sfx_ui_confirm",
                Visible = false
            };
            // Scaled to three quarters; the label font is raised to 50 to stay readable at that
            // scale.
            btn_mode.ScaleX = btn_mode.ScaleY = 0.75f;
            btn_mode.Textfield.FontSize = 50;
            btn_mode.Textfield.Filters = TextColors.BasicShadow;

            AddChild(btn_mode);

            // No label here: RefreshData sets its label from the failure hint, and it stays hidden
            // when the hint matches none of the handled cases.
            btn_link = new SimpleButton(Assets.commonButton.btn_large_blue)
            {
                Name = "btn_link",
                X = 840,
                Y = 990,
                Visible = false,
                SfxTouchEnd = "sfx_ui_confirm"
            };
            btn_link.Textfield.FontSize = 40;
            btn_link.Textfield.Filters = TextColors.BasicShadow;

            AddChild(btn_link);

            btn_mainMenu = new SimpleButton(Assets.commonButton.btn_large)
            {
                Name = "btn_mainMenu",
                X = 88,
                Y = 1010,
                LabelID = "menu.endscenario_mainmenu",
                Visible = false,
                SfxTouchEnd = "sfx_ui_confirm"
            };
            btn_mainMenu.ScaleX = btn_mainMenu.ScaleY = 0.75f;
            btn_mainMenu.Textfield.FontSize = 50;
            btn_mainMenu.Textfield.Filters = TextColors.BasicShadow;

            AddChild(btn_mainMenu);

            // News badge lives inside the main-menu button's content; PlayButtonsAnimation finds
            // it again by the name "mc_news".
            var mc_news = new NewsIcon(NewsIconType.New)
            {
                Name = "mc_news",
                X = 365,
                Y = 8,
                Visible = false,
                MouseChildren = false,
                MouseEnabled = false
            };
            btn_mainMenu.Content.AddChild(mc_news);

            mc_tipHolder = new Sprite
            {
                Name = "mc_tipHolder",
                Visible = false
            };
            AddChild(mc_tipHolder);

            tf_tip = new TextBase
            {
                Name = "tf_tip",
                X = 644,
                Y = 375,
                Width = 890,
                Height = 496,
                Multiline = true,
                FontName = "Roboto",
                FontSize = 30,
                TextColor = 0x8892C8,
                Align = TextFormatAlign.Left
            };
            mc_tipHolder.AddChild(tf_tip);

            tf_tipLabel = new TextBase
            {
                Name = "tf_tipLabel",
                X = 512,
                Y = 460,
                Width = 1024,
                FontName = "BebasNeue",
                FontSize = 80,
                TextColor = 0xEAECF6,
                Align = TextFormatAlign.Center,
                StringID = "menu.endscenario_tip_title"
            };
            mc_tipHolder.AddChild(tf_tipLabel);

            // Defaults to standard energy; RefreshData switches it to PVP energy for Rivals and
            // Arena before reading amounts.
            btn_energy = new FreemiumBarCurrencyButton()
            {
                Name = "btn_energy",
                Currency = Energy.Type.Energy.ToString(),
                IconPath = CurrencyData.GetCurrencyIconPath(Energy.Type.Energy.ToString()),
                X = 1734,
                Y = 32,
            };
            AddChild(btn_energy);

            // Added after the buttons, tip and energy counter so it lies above them in draw order;
            // later children stay touchable above it.
            mc_inputBlocker = Draw.DrawRectangle(UserInterface.Config.Global.Master);
            mc_inputBlocker.Name = "mc_inputBlocker";
            mc_inputBlocker.Alpha = 0.01f;
            AddChild(mc_inputBlocker);

            // Only shown when the menu runs inside the Action environment, where the battle report
            // can be opened.
            btn_report = new SimpleButton(Assets.menuBattleReport.battleReport_btn, true)
            {
                Name = "btn_report",
                X = 1960,
                Y = 85,
                Visible = Root.Environment == Managers.RootManager.EnvironmentTypes.Action
            };
            AddChild(btn_report);

            // X is the centre minus half the 800 width, so the text is centred; it starts
            // transparent and only fades in for Arena.
            tf_continue = new TextBase
            {
                Name = "tf_continue",
                FontSize = 50,
                Width = 800,
                X = UserInterface.Config.Global.Master.Center.X - 400,
                Y = 900,
                StringID = "menu.moba_tap_to_continue",
                Alpha = 0
            };
            AddChild(tf_continue);

            // VFX, deco title and main title are added last, in that order, so the title draws
            // over the emblem effect and both draw above the blocker.
            mc_vfxHolder = new WorldDisplay { Name = "mc_vfxHolder" };
            AddChild(mc_vfxHolder);

            AddChild(mc_decotitleHolder);

            AddChild(mc_titleHolder);

            list_vfxInstances = new List<VFX>();

            // Quest and challenge data are parsed only when the challenge bridge is initialised,
            // before PlayButtonsAnimation later queries both for unclaimed entries.
            var challengeBridge = Root.GetBridge<ChallengeBridge>();
            if (challengeBridge.IsInit)
            {
                Root.GetBridge<QuestBridge>().ParseRawData();
                challengeBridge.ParseRawData();
            }

            // Cached for the callbacks; Destroy clears them, so later code must not assume they
            // are set once the menu is gone.
            _playerProfile = Root.GetBridge<PlayerProfileBridge>();
            _gameplayBridge = Root.GetBridge<GameplayBridge>();

            // Tutorial
            RegisterTutorialTarget("defeat_btn_link", btn_link);
            RegisterTutorialTarget("defeat_btn_main", btn_mainMenu);
        }

        /// <summary>
        /// Drops the cached bridge references after base teardown; the async callbacks guard on
        /// Root and Stage before touching the menu.
        /// </summary>
        protected override void Destroy()
        {
            base.Destroy();

            _playerProfile = null;
            _gameplayBridge = null;
        }

        /// <summary>
        /// Listeners are attached only while focused; every subscription here must have a matching
        /// removal in UnregisterFocusedListeners, or handlers would run twice after the next focus.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            btn_energy.TouchEnd += EnergyTouchEndHandler;
            btn_replay.TouchEnd += ReplayTouchEndHandler;
            btn_link.TouchEnd += LinkTouchEndHandler;
            btn_mode.TouchEnd += AdventureTouchEndHandler;
            btn_mainMenu.TouchEnd += MainMenuTouchEndHandler;
            Root.GetBridge<PlayerProfileBridge>().EnergyChanged += ProfileEnergyChangedHandler;
            Stage.CaptureTouchBegin += StageCaptureTouchBeginHandler;
            btn_report.TouchEnd += ReportTouchEndHandler;
        }

        /// <summary>
        /// Mirrors RegisterFocusedListeners one for one.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_energy.TouchEnd -= EnergyTouchEndHandler;
            btn_replay.TouchEnd -= ReplayTouchEndHandler;
            btn_link.TouchEnd -= LinkTouchEndHandler;
            btn_mode.TouchEnd -= AdventureTouchEndHandler;
            btn_mainMenu.TouchEnd -= MainMenuTouchEndHandler;
            Root.GetBridge<PlayerProfileBridge>().EnergyChanged -= ProfileEnergyChangedHandler;
            Stage.CaptureTouchBegin -= StageCaptureTouchBeginHandler;
            btn_report.TouchEnd -= ReportTouchEndHandler;
        }

        /// <summary>
        /// Defeat music starts on push, not on focus, so returning from a pushed menu such as
        /// StatReport does not restart it.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            Root.GetBridge<SoundBridge>().PlayMusic("m_ui_defeat");

            if (e.Param != null && e.Param is ResultScreenEventArgs)
            {
                _resultScreenArgs = e.Param as ResultScreenEventArgs;
            }

            Root.GetBridge<NotificationBridge>().ResumeNotifications("KEY_ROOT");
        }

        /// <summary>
        /// First focus plays the full intro; later focuses, such as returning from StatReport, only
        /// refresh data and restore the link button.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // RefreshData resets btn_link alpha to 0, which is why both branches below make it
            // visible again.
            RefreshData();
            TouchBeginInMenu = false;
            // The blocker is stretched to the actual stage size each focus, since the rectangle
            // was drawn from the design size.
            PositionUtilities.SetFullScreen(mc_inputBlocker, Stage, true);

            // IsDataUpToDate acts as a first-time flag here: it is set true at the end of this
            // branch, so the intro below runs only once.
            if (!this.IsDataUpToDate)
            {
                PlayVFX("Templates/vfx/menus/defeat/visual/v_vfx_menus_defeat_emblem.tx", 1024, 550, 100f, 0f, 0f);

                // Background fades from 0.1 to 0.8 over 500 while the emblem VFX plays at position
                // 1024, 550 with scale 100.
                Root.GetControl<Background>().Alpha = 0.1f;
                TweenMax.To(Root.GetControl<Background>(), 500, new { Alpha = 0.8F });

                // Timeline: title at 1100, blocker removed at 1500, tip at 2100, then at 2600
                // either the tap-to-continue prompt for Arena or the button slide-in for every
                // other level type.
                Tween.DelayedCall(1100, PlayTitleAnimation, tweenCancellationToken: tweenCancellationToken);
                Tween.DelayedCall(2100, PlayTipAnimation, tweenCancellationToken: tweenCancellationToken);

                Tween.DelayedCall(2600, (GameplayBridge.LevelType == LevelType.Arena) ? new Tween.DelayedDelegate(ShowTapToContine) : PlayButtonsAnimation, tweenCancellationToken: tweenCancellationToken);
                // Flags the post-action phase in the world's shared cache for readers outside this
                // menu.
                Stage.World.TemporaryCache.SetData<bool>("UI_IsPostActionPhase", true);

                this.IsDataUpToDate = true;
            }
            else
            {
                // Return visit: the intro already ran, so the buttons are in place and only the
                // link alpha reset by RefreshData must be undone.
                btn_link.Alpha = 1;
            }

            // Scheduled on every focus, so input unlocks 1500 after focus even when no intro
            // plays; the alpha set next overrides the fade start on first focus.
            Tween.DelayedCall(1500, RemoveBlocker, tweenCancellationToken: tweenCancellationToken);
            Root.GetControl<Background>().Alpha = 0.8F;
        }

        /// <summary>
        /// Restores full background opacity before the base class handles losing focus, so the next
        /// menu does not inherit the dimmed 0.8.
        /// </summary>
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            Root.GetControl<Background>().Alpha = 1F;

            base.OnFocusOut(sender, e);
        }

        /// <summary>
        /// Also used as the failure path of ReplayLevelCallback to give input back after an error.
        /// </summary>
        private void RemoveBlocker(object param)
        {
            mc_inputBlocker.Visible = false;
        }

        /// <summary>
        /// Opens the battle report on top of this menu; returning triggers OnFocusIn again without
        /// the intro.
        /// </summary>
        private void ReportTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Push(typeof(StatReport));
        }
        #endregion

        #region Handlers

        private void EnergyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Shows the blocker and a throbber transaction named "DefeatReplay" before asking for a
        /// replay, so no second request can be sent; ReplayLevelCallback ends that same
        /// transaction.
        /// </summary>
        private void ReplayTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (!TouchBeginInMenu)
            {
                return;
            }

            mc_inputBlocker.Visible = true;
            Root.GetControl<Throbber>().TransactionBegin("DefeatReplay");
            _gameplayBridge.ReplayLevel(ReplayLevelCallback);
            TrackingBridge.StartMissionRedirection = MissionRedirection.DefeatScreen;
        }

        /// <summary>
        /// Returns to the mode the lost level came from.
        /// </summary>
        private void AdventureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (!TouchBeginInMenu)
            {
                return;
            }

            // Inside the Action environment the UI is left through LoadHUB, so the target menu and
            // its context are written to TemporaryCache first; level types outside the switch set
            // no redirection.
            if (Root.Environment == Managers.RootManager.EnvironmentTypes.Action)
            {
                TutorialBridgeRef.DispatchExitView(ViewId);

                switch (GameplayBridge.LevelType)
                {
                    case LevelType.SP_ADVENTURE:
                        Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(UserInterface.Menus.SOLO.Adventure.Adventure));
                        Stage.World.TemporaryCache.SetData<string>("UI_PrevScenarioId", GameplayBridge.ScenarioID);
                        Stage.World.TemporaryCache.SetData<string>("UI_PrevMissionId", GameplayBridge.MissionID);
                        Stage.World.TemporaryCache.SetData<Difficulty>("UI_PrevScenarioDifficulty", GameplayBridge.Difficulty);
                        break;
                    case LevelType.DungeonChallenge:
                    case LevelType.DungeonBossOrTrial:
                        Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(UserInterface.Menus.BossDungeon.BossDungeon));
                        Stage.World.TemporaryCache.SetData<string>("UI_PrevDungeonBossId", GameplayBridge.ScenarioID);
                        Stage.World.TemporaryCache.SetData<string>("UI_PrevMissionId", GameplayBridge.MissionID);
                        break;
                    case LevelType.Tower:
                        Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(UserInterface.Menus.Tower.Tower));
                        Stage.World.TemporaryCache.SetData<string>("UI_PrevTowerId", GameplayBridge.ScenarioID);
                        Stage.World.TemporaryCache.SetData<string>("UI_PrevMissionId", GameplayBridge.MissionID);
                        break;
                    case LevelType.Rivals:
                        Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(UserInterface.Menus.Arena.Rivals));
                        break;
                    case LevelType.Arena:
                        Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(UserInterface.Menus.Arena.Arena));
                        break;
                }

                // Return after LoadHUB so the menu-stack branches below never run in the Action
                // environment.
                _gameplayBridge.LoadHUB();
                return;
            }

            // If Adventure is already on the stack, everything above it is popped instead of
            // pushing a duplicate.
            if (MenuStack.GetMenuIndexInStack(typeof(UserInterface.Menus.SOLO.Adventure.Adventure)) != MenuStack.INVALID_INDEX)
            {
                MenuStack.PopAllAbove(typeof(UserInterface.Menus.SOLO.Adventure.Adventure));
                return;
            }

            // Otherwise SoloModes is pushed first so Adventure has its parent menu below it.
            Root.MenuStack.Push(typeof(SoloModes));
            MenuStack.Push(typeof(UserInterface.Menus.SOLO.Adventure.Adventure));
        }

        /// <summary>
        /// Saves the context of the lost level in TemporaryCache, then goes to the root menu; for
        /// Tower it stores the tower id and difficulty, while the dungeon types store the boss and
        /// mission ids.
        /// </summary>
        private void MainMenuTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (!TouchBeginInMenu)
            {
                return;
            }
            switch (GameplayBridge.LevelType)
            {
                case LevelType.SP_ADVENTURE:
                    Stage.World.TemporaryCache.SetData<string>("UI_PrevScenarioId", GameplayBridge.ScenarioID);
                    Stage.World.TemporaryCache.SetData<string>("UI_PrevMissionId", GameplayBridge.MissionID);
                    Stage.World.TemporaryCache.SetData<Difficulty>("UI_PrevScenarioDifficulty", GameplayBridge.Difficulty);
                    break;
                case LevelType.DungeonChallenge:
                case LevelType.DungeonBossOrTrial:
                    Stage.World.TemporaryCache.SetData<string>("UI_PrevDungeonBossId", GameplayBridge.ScenarioID);
                    Stage.World.TemporaryCache.SetData<string>("UI_PrevMissionId", GameplayBridge.MissionID);
                    break;
                case LevelType.Tower:
                    Stage.World.TemporaryCache.SetData<string>("UI_PrevTowerId", GameplayBridge.ScenarioID);
                    Stage.World.TemporaryCache.SetData<Difficulty>("UI_PrevScenarioDifficulty", GameplayBridge.Difficulty);
                    break;
            }

            // Action environment leaves through LoadHUB; otherwise the root menu is popped back to
            // if present, or pushed.
            if (Root.Environment == Managers.RootManager.EnvironmentTypes.Action)
            {
                TutorialBridgeRef.DispatchExitView(ViewId);
                _gameplayBridge.LoadHUB();
                return;
            }

            if (MenuStack.GetMenuIndexInStack(Root.RootClass) != MenuStack.INVALID_INDEX)
            {
                MenuStack.PopAllAbove(Root.RootClass);
                return;
            }

            MenuStack.Push(Root.RootClass);
        }

        /// <summary>
        /// Refreshes only when the changed currency is the one btn_energy shows, which may be PVP
        /// energy after RefreshData.
        /// </summary>
        private void ProfileEnergyChangedHandler(object sender, EnergyChangedEventArgs args)
        {
            if (args.ChangedEnergy == btn_energy.Currency)
            {
                PlayerProfileBridge playerProfile = Root.GetBridge<PlayerProfileBridge>();
                btn_energy.CurrencyValue = playerProfile.GetCurrencyAmount(btn_energy.Currency);
                btn_energy.MaxEnergyValue = playerProfile.GetEnergyMaxAmount(btn_energy.Currency);
                btn_energy.EnergyRefillTime = playerProfile.GetEnergyRefillTime(btn_energy.Currency);
            }
        }

        /// <summary>
        /// Reply to ReplayLevel; it may arrive after the menu lost Root or Stage, in which case
        /// nothing is touched.
        /// </summary>
        private void ReplayLevelCallback(StartMissionResult obj)
        {
            if (Root == null || Stage == null)
            {
                return;
            }

            // Ended before any branch, so the throbber clears on success, failure and null results
            // alike.
            Root.GetControl<Throbber>().TransactionEnd("DefeatReplay");

            // A null result is treated like an unknown error: alert and unlock input.
            if (obj == null)
            {
                Root.UnknownAlert();
                RemoveBlocker(null);
                return;
            }

            // On success the blocker stays up while the level starts; every failure path calls
            // RemoveBlocker so the player can act again.
            switch (obj.SubStatus)
            {
                case StartMissionStatus.SUCCESS:
                    TutorialBridgeRef.DispatchExitView(ViewId);
                    break;
                // Opens the refill popup for standard energy on the popup layer, above this menu.
                case StartMissionStatus.NOT_ENOUGH_HC:
                    var popUpRefill = new NotEnoughCurrencyPopUp(currencyId: Energy.Type.Energy.ToString(), menuStack: MenuStack, root: Root);
                    popUpRefill.Name = "mc_popUp";
                    Root.LayerPopUps.AddChild(popUpRefill);

                    popUpRefill.Show();

                    RemoveBlocker(null);
                    break;
                // These named failures fall through to default and get the same generic alert.
                case StartMissionStatus.IdNotFound:
                case StartMissionStatus.LevelLocked:
                case StartMissionStatus.TeamNotComplete:
                case StartMissionStatus.Exception:
                case StartMissionStatus.Unknown:

                default:
                    Root.UnknownAlert();
                    RemoveBlocker(null);
                    break;
            }
        }

        /// <summary>
        /// Runs in the capture phase, so any touch starting anywhere on stage while focused arms
        /// the button handlers.
        /// </summary>
        private void StageCaptureTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            TouchBeginInMenu = true;
        }

        /// <summary>
        /// Acts on the hint set by RefreshData; the link button's label was chosen from the same
        /// StringID.
        /// </summary>
        private void LinkTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (Root == null || Stage == null)
            {
                return;
            }

            switch (tf_tip.StringID)
            {
                // Team hint: the current opponent is preserved as PreSelectedOpponent, loading
                // music switches, and TeamSelection is pushed directly; returning skips the HUB
                // and menu-stack steps below.
                case "menu.failure_hints_team_not_full":
                    {
                        var asyncBridge = Root.GetBridge<AsyncPVPBridge>();
                        asyncBridge.PreSelectedOpponent = asyncBridge.GetSelectedOpponent();

                        Root.GetBridge<SoundBridge>().StopLoadingMusic();
                        Root.GetBridge<SoundBridge>().PlayLoadingMusic("m_ui_adventure_mode");
                        MenuStack.Push(typeof(TeamSelection.TeamSelection));
                    }
                    return;
                case "menu.failure_hints_mission":
                    Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(UserInterface.Menus.PowerUp.PowerUp));
                    break;
                case "menu.failure_hints_team_not_fully_geared":
                    {
                        var parameter = new ChampionInventoryParams { Tab = InventoryTab.Gear };
                        Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(ChampionInventory));
                        Stage.World.TemporaryCache.SetData<ChampionInventoryParams>("UI_RedirectionDetail", parameter);
                    }
                    break;
                case "menu.failure_hints_dungeon":
                    Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(UserInterface.Menus.Gacha.Gacha));
                    break;
                case "menu.failure_hints_tower":
                    Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(UserInterface.Menus.Gacha.Gacha));
                    break;
            }

            // The other hints only record a redirection target, which is used by LoadHUB in the
            // Action environment; elsewhere the stack is popped back to the root.
            if (Root.Environment == Managers.RootManager.EnvironmentTypes.Action)
            {
                _gameplayBridge.LoadHUB();
                return;
            }

            MenuStack.PopAllAbove(Root.RootClass);

        }

        /// <summary>
        /// Back key acts like tapping the main-menu button, but only after the buttons have
        /// appeared; it sets TouchBeginInMenu so the handler's guard passes.
        /// </summary>
        public override void OnBackKeyPress()
        {
            if (btn_mainMenu.Visible)
            {
                TouchBeginInMenu = true;
                MainMenuTouchEndHandler(null, null);
            }
        }

        #endregion

        #region VFX
        /// <summary>
        /// Takes the manager argument if given, else the Root manager; with no manager nothing is
        /// spawned. Each instance plays once and is named by its index, so the first is "mc_vfx_0".
        /// </summary>
        public void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
        {
            VfxManager = vfxManager != null ? vfxManager : VfxManager;

            if (VfxManager != null)
            {
                var vfx = VfxManager.GetInstance(filename) as VFX;
                vfx.Name = "mc_vfx_" + list_vfxInstances.Count;
                vfx.UniformScale = scale;
                vfx.Loop = false;
                vfx.X = posX;
                vfx.Y = posY;
                vfx.RotationX = rotationX;
                vfx.RotationY = rotationY;
                mc_vfxHolder.AddChild(vfx);
                list_vfxInstances.Add(vfx);
            }
        }

        /// <summary>
        /// Returns every spawned instance to Root's manager and clears both the list and the
        /// holder; it does nothing when the menu is detached or has no manager.
        /// </summary>
        public void ReleaseVFX()
        {
            if (Stage != null && Root != null && VfxManager != null)
            {
                foreach (var vfx in list_vfxInstances)
                {
                    Root.VfxManager.ReleaseInstance(vfx);
                }
                list_vfxInstances.Clear();
                mc_vfxHolder.RemoveAllChildren();
            }
        }
        #endregion

        /// <summary>
        /// Final intro step; for Arena it runs after the score panel, otherwise from the focus
        /// timeline. It re-enables mouse input that ShowTapToContine may have disabled.
        /// </summary>
        private void PlayButtonsAnimation(object param)
        {
            if (Root == null || Stage == null)
            {
                return;
            }

            // TweenMax.From starts each button at X 1536 and slides it back to the X set in Init.
            TweenMax.From(btn_mainMenu, 300, new { X = 1536, Delay = 0F });
            TweenMax.From(btn_mode, 300, new { X = 1536, Delay = 0F });
            TweenMax.From(btn_replay, 300, new { X = 1536, Delay = 0F });

            btn_link.Alpha = 1;
            TweenMax.From(btn_link, 300, new { X = 1536, Delay = 0F });

            btn_mainMenu.Visible = true;
            btn_mode.Visible = true;

            // The badge shows when either a quest or a challenge has an unclaimed reward, and its
            // animation plays only then.
            var mc_news = btn_mainMenu.Content.GetChildByName("mc_news") as NewsIcon;
            if (mc_news != null && Root != null)
            {
                mc_news.Visible = Root.GetBridge<QuestBridge>().CheckUnclaimedQuest() || Root.GetBridge<ChallengeBridge>().CheckUnclaimedChallenge();
                if (mc_news.Visible)
                {
                    mc_news.PlayAnimation();
                }
            }

            PlayerProfileBridge playerProfile = Root.GetBridge<PlayerProfileBridge>();

            string loadoutName = playerProfile.GetLoadoutName();
            var champions = playerProfile.GetTeamLoadoutVO(loadoutName, _gameplayBridge.IsFriendRepAllowed(GameplayBridge.LevelType));

            // True if any non-null loadout slot is a lent friend champion; for slots [null, own,
            // lent] it ends true. Replay is hidden in that case.
            bool hasFriendChampion = false;
            champions.ForEach(x => hasFriendChampion = hasFriendChampion || (x != null && x.IsFriendLending));

            // Picks the mode button label per level type; for Rivals and Arena btn_replay is never
            // made visible here, so it keeps the hidden state from Init.
            switch (GameplayBridge.LevelType)
            {
                case LevelType.SP_ADVENTURE:
                    btn_mode.LabelID = "menu.endscenario_adventure";
                    btn_replay.Visible = !hasFriendChampion;
                    break;
                case LevelType.DungeonChallenge:
                case LevelType.DungeonBossOrTrial:
                    btn_mode.LabelID = "menu.bossraids_title";
                    btn_replay.Visible = !hasFriendChampion;
                    break;
                case LevelType.Tower:
                    btn_mode.LabelID = "menu.endscenario_tower";
                    btn_replay.Visible = !hasFriendChampion;
                    break;
                case LevelType.Rivals:
                    btn_mode.LabelID = "menu.endscenario_rival";
                    break;
                case LevelType.Arena:
                    btn_mode.LabelID = "menu.arena_title";
                    break;
            }

            MouseEnabled = true;
            MouseChildren = true;
        }

        /// <summary>
        /// Arena path: blocks menu input, fades in the prompt and waits for the next stage touch
        /// end.
        /// </summary>
        private void ShowTapToContine(object obj)
        {
            if (Root == null || Stage == null)
            {
                return;
            }

            MouseEnabled = false;
            MouseChildren = false;
            TweenMax.To(tf_continue, 300, new { Alpha = 1F });
            Stage.TouchEnd += StageTouchEndHandler;

        }

        /// <summary>
        /// Unsubscribes first so the handler runs for one touch only, then builds the arena score
        /// panel.
        /// </summary>
        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Stage.TouchEnd -= StageTouchEndHandler;

            tf_continue.Visible = false;
            var asyncBridge = Root.GetBridge<AsyncPVPBridge>();

            // The opponent side is filled at once from PreSelectedOpponent; the player side waits
            // for GetArenaScore.
            mc_arenaScore = new Controls.ArenaScore()
            { Name = "mc_arenaScore", X = 300, Y = 335 };

            AddChild(mc_arenaScore);
            mc_arenaScore.OpponentArenaScoreItem.AsyncPvpVo = asyncBridge.PreSelectedOpponent;

            asyncBridge.GetArenaScore(OnArenaScoreCallback);
        }

        /// <summary>
        /// Guards against replies after teardown or before the panel exists, then builds the
        /// player's entry with level 0 when no profile is cached.
        /// </summary>
        private void OnArenaScoreCallback(int score)
        {
            if (Root == null || Stage == null || mc_arenaScore == null)
            {
                return;
            }

            var playerAsyncVo = new AsyncOpponentVO(null, null)
            {
                PlayerName = _playerProfile?.GetPlayerName(),
                Score = score,
                Level = _playerProfile?.GetPlayerLevel() ?? 0,
                AvatarPath = _playerProfile?.GetPlayerAvatar()
            };

            mc_arenaScore.PlayerArenaScoreItem.AsyncPvpVo = playerAsyncVo;

            // Only with an ArenaTableComponent present: the player's difference is the profile's
            // failure result or 0, and the opponent gets the negated value, so a result of 12
            // gives 12 and -12.
            if (Root?.Stage?.World.GetGlobalComponent<ArenaTableComponent>() != null)
            {
                mc_arenaScore.PlayerArenaScoreItem.ScoreDifference = _playerProfile.Profile?.ArenaScoreFailureResult ?? 0;
                mc_arenaScore.OpponentArenaScoreItem.AsyncPvpVo.Score -= mc_arenaScore.PlayerArenaScoreItem.ScoreDifference - _playerProfile.Profile.ArenaScoreFailureResult;
                mc_arenaScore.OpponentArenaScoreItem.ScoreDifference = -mc_arenaScore.PlayerArenaScoreItem.ScoreDifference;
            }

            // Shows the panel sliding in from X 2048 while the tip fades out, then the buttons
            // follow 1000 later.
            mc_arenaScore.Show();
            TweenMax.To(mc_tipHolder, 150, new { Alpha = 0 });
            TweenMax.From(mc_arenaScore, 300, new { X = 2048 });

            Tween.DelayedCall(1000, PlayButtonsAnimation, tweenCancellationToken: tweenCancellationToken);
        }

        /// <summary>
        /// Resets alpha before making the holder visible so the fade always starts from 0.
        /// </summary>
        private void PlayTipAnimation(object param)
        {
            mc_tipHolder.Alpha = 0F;

            TweenMax.To(mc_tipHolder, 300, new { Alpha = 1F });
            mc_tipHolder.Visible = true;
        }

        /// <summary>
        /// Places both title holders at Y 530 and resets the alphas, so the tweens below start from
        /// the same state on every run.
        /// </summary>
        private void PlayTitleAnimation(object param)
        {
            mc_titleHolder.Y = 530;
            mc_titleHolder.Alpha = 1;
            mc_titleHolder.Visible = true;
            mc_decotitleHolder.Visible = true;
            mc_decotitleHolder.Y = 530;
            tf_defeatDeco.Alpha = 0;
            tf_missionName.Alpha = 0;

            // Repeat -1 keeps this pulse running; the later tween at delay 725 fades the same
            // field to 0.
            TweenMax.To(tf_defeatDeco, 500, new { Delay = 0, Alpha = 0.6f, alpha_ = 1, Repeat = -1, owner = this });
            TweenMax.From(mc_titleHolder, 200, new { Delay = 0, blurX = 0f, blurY = 4f, blurX_ = 4f, owner = this });
            TweenMax.To(mc_decotitleHolder, 300, new { Delay = 0, blurX = 0f, blurY = 4f, blurX_ = 4f, owner = this });
            // After 750 the main title rises to Y 205 while, at 725, the defeat words fade and, at
            // 800, the mission name fades in.
            TweenMax.To(mc_titleHolder, 275, new { Delay = 750, Y = 205 });

            TweenMax.To(tf_defeat, 100, new { Delay = 725, Alpha = 0 });
            TweenMax.To(tf_defeatDeco, 100, new { Delay = 725, Alpha = 0 });
            TweenMax.To(tf_missionName, 200, new { Delay = 800, Alpha = 1f });
        }

        /// <summary>
        /// Pulls mission name, failure hint, replay cost and energy values into the controls;
        /// OnFocusIn calls it before any animation, so it runs on every focus.
        /// </summary>
        private void RefreshData()
        {

            MissionName = _gameplayBridge.GetMissionName();
            tf_tip.StringID = _gameplayBridge.GetFailureHint();
            btn_link.Visible = false;
            btn_link.Alpha = 0;

            // Each handled hint shows the link button with a matching label; unknown hints leave
            // it hidden.
            switch (tf_tip.StringID)
            {
                case "menu.failure_hints_mission":
                    btn_link.Label = LocalizationManager.FromStringID("menu.endscenario_train");
                    btn_link.Visible = true;
                    break;
                case "menu.failure_hints_team_not_full":
                    btn_link.Label = LocalizationManager.FromStringID("menu.endscenario_bring_more");
                    btn_link.Visible = true;
                    break;
                case "menu.failure_hints_team_not_fully_geared":
                    btn_link.Label = LocalizationManager.FromStringID("menu.endscenario_gear_up");
                    btn_link.Visible = true;
                    break;
                case "menu.failure_hints_dungeon":
                    btn_link.LabelID = "menu.endscenario_summon_more";
                    btn_link.Visible = true;
                    break;
                case "menu.failure_hints_tower":
                    btn_link.LabelID = "menu.endscenario_summon_more";
                    btn_link.Visible = true;
                    break;
            }

            // PVP levels show PVP energy; the counter values below are then read for whichever
            // currency is set.
            if (GameplayBridge.LevelType == LevelType.Rivals || GameplayBridge.LevelType == LevelType.Arena)
            {
                btn_energy.Currency = Energy.Type.EnergyPVP.ToString();
                btn_energy.IconPath = CurrencyData.GetCurrencyIconPath(Energy.Type.EnergyPVP.ToString());
            }

            PlayerProfileBridge playerProfile = Root.GetBridge<PlayerProfileBridge>();
            DifficultyVO difficultyVO = _gameplayBridge.GetDifficulty();

            // Without a difficulty the replay cost falls back to standard energy with a cost of 0.
            btn_replay.CurrencyId = difficultyVO?.EnergyId ?? Energy.Type.Energy.ToString();
            btn_replay.Cost = difficultyVO?.EnergyQty ?? 0;

            btn_energy.CurrencyValue = playerProfile.GetCurrencyAmount(btn_energy.Currency);
            btn_energy.MaxEnergyValue = playerProfile.GetEnergyMaxAmount(btn_energy.Currency);
            btn_energy.EnergyRefillTime = playerProfile.GetEnergyRefillTime(btn_energy.Currency);

        }
    }
}

/*
 * Holds the state and screen elements of the in-game heads-up display, as one part of a partial
 * class. It keeps the list of running transitions and references to external gameplay components.
 * It also has lookup dictionaries and pools that tie champions and other game objects to their
 * portraits, health bars, combat texts and off-screen indicators. The encounter-text properties
 * store a value and then at once replay the encounter animation with the current text. The
 * constructor only sets the menu's identity and turns off the background, freemium bar and
 * minimized chat.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Game;
using Ixtarex.OnlinePlatform;
using System.Collections.Generic;
using UserInterface.Bridges.Gameplay;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonTextfields;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.HUD
{
    public partial class HUD : MenuBase, IFastAccess
    {
        /// <summary>
        /// IsInTransition is true while this list has any entry, so each entry added for a
        /// transition has to be removed when it ends, or the HUD stays in transition.
        /// </summary>
        protected List<TransitionType> TransitionTypes { get; set; } = new List<TransitionType>();

        private const float FULL_SPEED_RATIO = 1.0f;
        private const float HALF_SPEED_RATIO = 0.5f;

        // private variables
        private GameMode _gameMode;

        // external components
        protected HudComponent _hudComponent;
        protected HudGamepadComponent _gamepadComponent;
        protected HudHealthBarsComponent _healthBarsComponent;
        protected OffScreenMarkersComponent _offScreenMarkersComponent;
        protected ControlModeManager _controlModeManager;
        protected TacticalModeComponent _tacticalModeComponent;
        protected CombatTextAnimationComponent _combatTextAnimationComponent;

        protected ICharacterPathProgression _characterPathProgressionComponent;

        protected List<IKillCounter> _killCounterComponents;

        protected PotionManagerComponent _potionManagerComponent;

        protected IDefendMonitor _defendMonitorComponent;
        private HudComponent.ResultScreenEventArgs _resultScreenArgs;

        // subcomponents
        protected ITween tick_buff;

        protected GameObject _selectedChampion;
        /// <summary>
        /// Keyed by the champion's GameObject, so a champion maps to at most one portrait at a
        /// time.
        /// </summary>
        protected Dictionary<GameObject, HUDChampionPortrait> _portraitsByChampion;
        protected Dictionary<string, TextBase> _debugTextByID;

        /// <summary>
        /// Health bars in use are found by the object they follow, while the two pools below hold
        /// instances kept for reuse.
        /// </summary>
        protected Dictionary<GameObject, HUDHealthBar> _healthBarsByGO;
        protected List<HUDHealthBar> _healthBarsPool;
        protected List<HUDCombatText> _combatTextPool;

        protected Dictionary<GameObject, HUDChampionOffScreenIndicator> _offScreenIndicators;

        protected ITween tween_fade;
        protected ITween tween_warning;

        /// <summary>
        /// Token tied to the transition tweens.
        /// </summary>
        protected TweenCancellationToken _transitionCT;

        protected Dictionary<HUDTouchZone, InteractiveObject> _touchMap;
        /// <summary>
        /// Starts at -1 before any touch is assigned to the move input.
        /// </summary>
        protected int _touchMoveTouchID = -1;

        public string TransitionID { get; set; }
        public bool HasBeenPaused { get; set; } = false;

        private float _arenaTimer = 0;

        /// <summary>
        /// Reads false while no HUD component is set, so the property can be checked before that
        /// component exists without a null reference.
        /// </summary>
        public bool IsTacticalModeOn
        {
            get
            {
                if (this._hudComponent == null)
                {
                    return false;
                }
                return this._hudComponent.IsTacticalModeEnabled();
            }
        }

        public bool DebugHasShownTutorial { get; set; } = false;

        public Vector2 HealthBarPositionModifier { get; set; }
        public int IphonexEdgeOffset { get; set; }
        public int IphonexLeftInputOffset { get; set; }
        public int IphonexRightInputOffset { get; set; }

        public int IphonexLeftCameraOffset { get; set; }
        public int IphonexRightCameraOffset { get; set; }

        protected bool IsInTransition
        {
            get { return this.TransitionTypes.Count > 0; }
        }

        /// <summary>
        /// Picks the source by level type: in an ArenaEvent level it returns _arenaTimer, which
        /// starts at 0, whatever the text timer shows. Any other level returns the text timer's
        /// Milliseconds as a float.
        /// </summary>
        public float MissionTimer
        {
            get
            {
                if (GameplayBridge.LevelType == LevelType.ArenaEvent)
                    return this._arenaTimer;
                else
                    return this.tf_timer.Timer.Milliseconds;
            }
        }

        /// <summary>
        /// Backing field for EncounterAnimationDuration, declared here next to EncounterTextSize.
        /// </summary>
        private int _encounterAnimationDuration = 1000;
        /// <summary>
        /// The setter has no backing field of its own and writes straight to the text field's font
        /// size. It then replays ShowEncounterText with the stored text, so a size change shows at
        /// once.
        /// </summary>
        public int EncounterTextSize
        {
            get { return this.tf_encounterText.FontSize; }
            set
            {
                this.tf_encounterText.FontSize = value;
                this.ShowEncounterText(this._encounterText, null);
            }
        }

        private int _encounterAnimationDelay = 0;
        public int EncounterAnimationDelay
        {
            get { return this._encounterAnimationDelay; }
            // Like the other encounter setters, this stores the value before calling
            // ShowEncounterText, so the replay already uses the new value.
            set
            {
                this._encounterAnimationDelay = value;
                this.ShowEncounterText(this._encounterText, null);
            }
        }

        public int EncounterAnimationDuration
        {
            get { return this._encounterAnimationDuration; }
            set
            {
                this._encounterAnimationDuration = value;
                this.ShowEncounterText(this._encounterText, null);
            }
        }

        private float _encounterAnimationScale = 2f;
        public float EncounterAnimationScale
        {
            get { return this._encounterAnimationScale; }
            set
            {
                this._encounterAnimationScale = value;
                this.ShowEncounterText(this._encounterText, null);
            }
        }

        /// <summary>
        /// Text replayed by every encounter setter until EncounterText is set, so changing the
        /// scale, delay or duration alone still shows "Fight".
        /// </summary>
        private string _encounterText = "Fight";
        public string EncounterText
        {
            get { return this._encounterText; }
            // Each assignment replays the animation, even when the new text equals the old one.
            set
            {
                this._encounterText = value;
                this.ShowEncounterText(this._encounterText, null);
            }
        }

        /// <summary>
        /// Hands out the pool list itself, not a copy, so a caller that adds or removes entries
        /// changes the HUD's own pool.
        /// </summary>
        public List<HUDCombatText> CombatTextsPool
        {
            get { return this._combatTextPool; }
        }

        public Sprite TouchMap
        {
            get { return this.mc_touchMap; }
        }

        /// <summary>
        /// Sets identity and display options only; the components, pools and elements above are not
        /// created here.
        /// </summary>
        public HUD() : base()
        {
            this.Name = "menu_HUD";
            this.Mockup = "dh6_hud.png";
            this.BackgroundType = UserInterface.Controls.Background.BackgroundType.None;
            this.ShowFreemiumBar = false;
            this.ShowMinimizedChat = false;

            this.ViewId = "menu_hud";
        }

        // elements
        protected Sprite mc_touchMap;
        protected Sprite mc_mapBlocker;
        protected TextBase tf_encounterText;
        protected Sprite mc_blocker;
        protected SimpleButton btn_skipTransition;
        protected Sprite mc_fade;
        protected HUDCharacterIntro mc_characterIntro;
        protected Sprite mc_interfaceHolder;
        protected ContainerBase mc_tacticalMode;
        protected TextBase tf_tacticalMode;
        protected TimerText tf_timer;
        protected TextBase tf_fps;
        protected FadingText tf_skillError;
        protected Sprite mc_warning;
        protected TextBase tf_warning;
        protected HUDSkillDetail mc_skillDetail;
        protected ListBase list_champions;
        protected ListBase list_speedBtns;
        protected HUDTacticalButton btn_tacticalMode;
        protected SimpleButton btn_pause;
        protected AssetBase mc_timerSeparator;
        protected PlaceholderButton btn_debug;

        protected PlaceholderButton btn_activeFPS;

        protected PlaceholderButton btn_onlineDisconnect;
        
        protected ProgressBar cmp_channelingBar;
        protected Sprite mc_debuffBar;
        protected Sprite mc_debuffBarFill;
        protected ImageLoaderBase mc_debuffIcon;
        protected HUDAutomodeButton btn_autoMode;
        protected SimpleButton btn_slowMode;

        protected HUDKillCount mc_killcount;
        protected HUDKillRaceScore mc_killRace;
        protected HUDEscort mc_escort;
        protected HUDObjectives mc_objectives;
        protected HUDChaseBar mc_chaseBar;
        protected HUDDefence mc_crystalDefence;
        protected HUDComboText mc_comboText;

        /// <summary>
        /// Parent sprite for the input controls listed after it: the skill and attack buttons, the
        /// cancel and AI-lock drag zones, the potion button and the joystick.
        /// </summary>
        protected Sprite mc_inputsHolder;
        protected HUDSkillButton btn_skill1;
        protected HUDSkillButton btn_skill2;
        protected HUDSkillButton btn_skill3;
        protected HUDSkillButton btn_attack;
        protected HUDDragZone mc_cancelZone;
        protected HUDDragZone mc_AILockZone;
        protected HUDPotionButton btn_potion;
        protected HUDJoystickButton btn_move;

        protected Sprite mc_debugTextHolder;
        protected Sprite mc_healthBarsHolder;
        protected HUDBossHealthBar mc_bossHealthBar;
        protected Sprite mc_offScreenIndicatorsHolder;
        /// <summary>
        /// Passes both arguments unchanged to brk and returns its result.
        /// </summary>
        protected static int aua(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => brk(fastTokenKey, level);
    }
}

/*
 * Draws an overhead health widget for one character: a health bar with shield, a delayed chip
 * fill, notch marks and a channel bar, plus rows of buff and debuff icons and floating combat
 * texts. Health values flow in through Percent and PercentOfShield, which rescale the fill bitmaps
 * and start a chip tween that shrinks toward the new value and fades the widget once health
 * reaches zero. Buff icons are kept in step with a BuffComponent through its added and removed
 * events, or rebuilt in full by RefreshBuffsData. Combat texts are borrowed from a shared pool,
 * animated, and returned when their animation completes, and AnimationEndHandler fires once none
 * remain active.
 */
using System;
using System.Collections.Generic;
using Game;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;
using System.Collections.Concurrent;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDHealthBar : Sprite
    {
        /// <summary>
        /// Copied into FullChipDuration by the constructor, so changing it later affects only bars
        /// built afterwards.
        /// </summary>
        public static int DefaultFullChipDuration { get; set; } = 2000;
        /// <summary>
        /// Chip gaps smaller than this snap at once instead of tweening; at 0.0 every drop in
        /// health is animated.
        /// </summary>
        public static float ChipDisplayThreshold { get; set; } = 0.0f;

        /// <summary>
        /// Flipped in sign by each debug spawn, so test texts alternate between +0.5 and -0.5 on X.
        /// </summary>
        public float DebugDirection { get; set; } = 0.5f;

        protected Sprite mc_buffsHolder;
        protected Sprite mc_debuffsHolder;
        protected TextBase tf_debug;
        protected Sprite mc_combatTextsHolder;
        protected Sprite mc_barHolder;
        protected ElementIcon mc_element;
        protected Sprite mc_channelingBar;
        protected BitmapBase mc_channelingBarFill;
        protected BitmapBase mc_channelingBarBg;
        protected Sprite mc_bar;
        protected BitmapBase mc_barFill;
        protected BitmapBase mc_barShield;
        protected BitmapBase mc_barChippedFill;
        protected BitmapBase mc_barChippedFillOveray;
        protected BitmapBase mc_barBackground;
        protected BitmapBase mc_barBackgroundNoElement;
        protected Sprite mc_notches;
        protected Sprite mc_dotHealCanvas;
        protected Sprite mc_dotDamageCanvas;
        protected TweenLite tween_isInvulnerable;

        /// <summary>
        /// Buffs with the Id "Invulnerability" or "Immunity"; while this list is not empty the fill
        /// runs the tween_isInvulnerable effect.
        /// </summary>
        private List<BuffData> InvulnerableList = new List<BuffData>();
        private List<CombatTextType> _damageTypes = new List<CombatTextType> { CombatTextType.Damage_Magic, CombatTextType.Damage_Physical };
        /// <summary>
        /// Icon path of the first CC debuff, refreshed by UpdateBuffProgress and returned by
        /// GetCCDebuffIcon.
        /// </summary>
        private string CCDebuffIconPath = "";
        /// <summary>
        /// Debuff Ids that count as crowd control; a matching debuff goes into CCList only when the
        /// buff component's ApplicationRole reports IsClientOffline.
        /// </summary>
        private static readonly List<string> _ccNames = new List<string>()
        {
            "Stun",
            "Sleep",
            "Fear",
            "Provoke",
            "Silence",
            "Blind",
            "Immobilized",
        };

        public CombatTextAnimationComponent CombatTextAnimationComponent { get; set; }
        /// <summary>
        /// True while CCList holds any entry; the setter is empty, so the value always comes from
        /// the list.
        /// </summary>
        public bool HasGotCC
        {
            get { return CCList.Count > 0; }
            private set { }
        }
        public List<BuffData> CCList = new List<BuffData>();
        /// <summary>
        /// Milliseconds the chip fill would take to drain the whole bar; a partial drop tweens for
        /// this times the size of the drop.
        /// </summary>
        public int FullChipDuration { get; set; }
        public float AmountPerSmallNotch { get; set; }
        public float AmountPerLargeNotch { get; set; }

        /// <summary>
        /// Elapsed fraction of the first CC debuff, in the same form as the debuff icon's progress
        /// ScaleY.
        /// </summary>
        private float PercentOfRemainedCCDebuff;

        /// <summary>
        /// Texts currently on screen; IsAnimating and the end callback in ClearCombatText depend on
        /// this count.
        /// </summary>
        private List<HUDCombatText> _activeCombatTexts;
        /// <summary>
        /// Shared with the caller through the constructor, so several bars can draw texts from and
        /// return them to one list.
        /// </summary>
        private List<HUDCombatText> _combatTextPool;
        /// <summary>
        /// Dirty flag set by the notch setters so RefreshNotches redraws only after a count has
        /// changed.
        /// </summary>
        private bool isNotchChanged;

        public List<HUDHealthBarBuff> BuffList = new List<HUDHealthBarBuff>();
        public List<HUDHealthBarBuff> DebuffList = new List<HUDHealthBarBuff>();

        private TweenCancellationToken _cancellationToken;
        private float _percent;
        /// <summary>
        /// Set by PercentOfShield so that Percent redraws even when the health value itself is
        /// unchanged.
        /// </summary>
        private bool _isShieldChanged;
        private float _percentOfShield;
        private Vector2 _positionOfTop;
        private float _largeNotches;
        private float _smallNotches;
        private CharacterRole _characterRole;
        private bool _elementVisible;
        private float _channelingRemainingRatio;
        private bool _debugSpawnCombatTexts;
        #region Public variables
        public float Percent 
        {
            get
            {
                return _percent;
            }
            set
            {
                // Skips redundant work unless the shield also changed; set PercentOfShield before
                // Percent so a shield-only change still redraws.
                if (_percent == value && !_isShieldChanged)
                {
                    return;
                }

                // Clamps to [0, 1], e.g. 1.3 becomes 1.0 and -0.2 becomes 0.0.
                _percent = Math.Max(0.0f, Math.Min(1.0f, value));
                // Ensure Enabled and Visibility
                if (_percent > 0.0f)
                {
                    // Undoes the fade started by CheckIfDead when a character that reached zero
                    // gets health back.
                    Alpha = 1.0f;
                }

                // The fill shows health minus shield while the shield bitmap, drawn beneath it,
                // spans the full value; with 0.8 health and 0.2 shield the fill scales to 0.6 and
                // the shield shows from 0.6 to 0.8.
                mc_barFill.Bitmap.ScaleX = _percent - _percentOfShield;
                mc_barShield.Bitmap.ScaleX = _percent;

                // Compares the new value with the chip fill, which still holds the previous
                // health, to choose between snapping and tweening.
                RefreshChippedDisplay();
            }
        }
        public float PercentOfShield
        {
            get
            {
                return _percentOfShield;
            }
            set
            {
                // Records whether the value differs so the next Percent assignment cannot be
                // skipped by its equality check.
                _isShieldChanged = !(_percentOfShield == value);
                _percentOfShield = value;
                mc_barShield.Visible = value > 0.0f;
            }
        }
        /// <summary>
        /// Backed by the chip bitmap's ScaleX rather than a field, so running chip tweens change
        /// what this returns.
        /// </summary>
        public float ChippedPercent 
        {
            get
            {
                return mc_barChippedFill.Bitmap.ScaleX;
            }
            set
            {
                // The white chip fill and its role-tinted overlay are always kept at the same
                // width.
                mc_barChippedFill.Bitmap.ScaleX   = value;
                mc_barChippedFillOveray.Bitmap.ScaleX = value;
            } 
        }
        public Vector2 PositionOfTop
        {
            get
            {
                return _positionOfTop;
            }
            set
            {
                _positionOfTop = value;
                // Moves the whole widget; PositionOfBottom is stored only and is used when combat
                // texts are placed.
                X = _positionOfTop.X;
                Y = _positionOfTop.Y;
            }
        }
        public Vector2 PositionOfBottom { get; set; }
        public float LargeNotches 
        { 
            get
            {
                return _largeNotches;
            }
            set
            {
                // Once set, the flag stays true until RefreshNotches clears it, even if a later
                // assignment is equal.
                isNotchChanged = isNotchChanged || _largeNotches != value;
                _largeNotches = value;
            }
        }
        public float SmallNotches
        {
            get
            {
                return _smallNotches;
            }
            set
            {
                isNotchChanged = isNotchChanged || _smallNotches != value;
                _smallNotches = value;
            }
        }
        public Game.HudHealthBarsComponent.HealthBarType CharacterType { get; set; }
        public CharacterRole CharacterRole 
        {
            get { return _characterRole; }
            set
            {
                _characterRole = value;
            }
        }
        public Element Element { get { return mc_element.Element; } set { mc_element.Element = value; } }
        public bool HealthBarVisible { get { return mc_bar.Visible; } set { mc_bar.Visible = value; } }
        public bool BuffsVisible 
        {
            get
            {
                return mc_buffsHolder.Visible;
            }
            set
            {
                mc_buffsHolder.Visible = mc_debuffsHolder.Visible = value;
            }
        }
        public bool ElementVisible 
        { 
            get
            {
                return _elementVisible;
            }
            set
            {
                _elementVisible = value;
                RefreshElementDisplay();
            }
        }
        /// <summary>
        /// This 0-1 percentage describes how long an entity has to channel inverse, such that
        /// .5 means half of the channel is done, and 0 channel means done, and so on.
        /// </summary>
        public float ChannelingRemainingRatio 
        {
            get
            {
                return _channelingRemainingRatio;
            }
            set
            {
                if (_channelingRemainingRatio == value)
                {
                    return;
                }

                _channelingRemainingRatio = value;
                // The channel bar shows only for the Client role and only strictly between 0 and
                // 1; 0.5 shows it half full, while exactly 0 or 1 hides it.
                if (CharacterRole == CharacterRole.Client && _channelingRemainingRatio < 1.0f && _channelingRemainingRatio > 0.0f)
                {
                    mc_channelingBarFill.Bitmap.ScaleX = _channelingRemainingRatio;
                    mc_channelingBar.Visible = true;
                }
                else
                {
                    mc_channelingBar.Visible = false;
                }
            }
        }
        public string DebugText { get { return tf_debug.HtmlText; } set { tf_debug.HtmlText = value; } }
        public bool DebugSpawnCombatTexts
        {
            get
            {
                return _debugSpawnCombatTexts;
            }
            set
            {
                _debugSpawnCombatTexts = value;
                // Turning this on starts the debug spawn loop at once; turning it off stops the
                // loop at its next scheduled call.
                SpawnCombatText();
            }
        }
        /// <summary>
        /// Counts only active texts, not pooled ones.
        /// </summary>
        public bool IsAnimating { get { return _activeCombatTexts.Count > 0; } }
        #endregion
        #region Events
        /// <summary>
        /// Called by ClearCombatText once the last active text finishes; cleared whenever the
        /// widget enters or leaves the stage.
        /// </summary>
        public Action<HUDHealthBar> AnimationEndHandler { get; set; }
        #endregion
        #region Native visual accessors
        public Sprite BarHolder { get { return mc_barHolder; } }
        #endregion

        #region Buff
        public virtual BuffComponent BuffComponent
        {
            get
            {
                return _buffComponent;
            }
            set
            {
                // Skipping the same instance avoids subscribing the handlers twice.
                if (_buffComponent == value)
                {
                    return;
                }

                if (_buffComponent != null)
                {
                    // Unsubscribes from the old component so its events no longer change this
                    // bar's icons.
                    _buffComponent.OnBuffAdded -= OnBuffAddedHandler;
                    _buffComponent.OnBuffRemoved -= OnBuffRemovedHandler;
                }

                _buffComponent = value;
                if (_buffComponent != null)
                {
                    // Only future add and remove events arrive here; call RefreshBuffsData to show
                    // buffs that are already present.
                    _buffComponent.OnBuffAdded += OnBuffAddedHandler;
                    _buffComponent.OnBuffRemoved += OnBuffRemovedHandler;
                }
            }
        }
        protected BuffComponent _buffComponent;

        #endregion Buff

        public HUDHealthBar(List<HUDCombatText> combatTextPool)
        {
            _combatTextPool = combatTextPool;
            // Child order sets the draw order: each bitmap added later draws over the earlier
            // ones, so the fill covers the shield, the shield covers the chip layers, and the chip
            // layers cover the background.
            mc_barHolder = new Sprite();
            mc_barHolder.Name = "mc_barHolder";
            AddChild(mc_barHolder);

#region Right side HP bar
            mc_bar = new Sprite();
            mc_bar.Name = "mc_bar";
            mc_bar.Y = 50;

            mc_barHolder.AddChild(mc_bar);

            mc_barBackground = new BitmapBase(menuHUD.hud_bar_life_empty01);
            mc_barBackground.Center();
            mc_barBackground.Name = "mc_barBackground";
            mc_bar.AddChild(mc_barBackground);
            // Hacky solution - element icon makes the bar background a smaller and smaller quad.
            // Instead you have this - they'll share the same visibility so I don't have to check too often later.
            mc_barBackgroundNoElement = new BitmapBase(menuHUD.hud_bar_life_empty01);
            mc_barBackgroundNoElement.Center();
            mc_barBackgroundNoElement.Name = "mc_barBackgroundNoElement";
            mc_barBackgroundNoElement.Visible = false;
            mc_bar.AddChild(mc_barBackgroundNoElement);

            mc_barChippedFill = new BitmapBase(menuHUD.hud_enemy_lifeBar_full_white);
            mc_barChippedFill.Center();
            mc_barChippedFill.Name = "mc_barChippedFill";
            mc_bar.AddChild(mc_barChippedFill);
            // The overlay is retinted per role in RefreshBar and drawn over the white chip fill at
            // reduced alpha.
            mc_barChippedFillOveray = new BitmapBase(menuHUD.hud_enemy_lifeBar_full_white);
            mc_barChippedFillOveray.Center();
            mc_barChippedFillOveray.Name = "mc_barChippedFillOveray";
            mc_bar.AddChild(mc_barChippedFillOveray);

            mc_barShield = new BitmapBase(menuHUD.hud_lifeBar_shield);
            mc_barShield.Name = "mc_barShield";
            mc_barShield.Center();
            mc_barShield.Visible = false;
            mc_bar.AddChild(mc_barShield);

            mc_barFill = new BitmapBase(menuHUD.hud_enemy_lifeBar_full);
            mc_barFill.Name = "mc_barFill";
            mc_barFill.Center();
            mc_bar.AddChild(mc_barFill);

            // Sits in mc_barHolder rather than mc_bar, so the role-based scale set on mc_bar does
            // not apply to it.
            mc_channelingBar = new Sprite();
            mc_channelingBar.Name = "mc_channelingBar";
            mc_channelingBar.Y = 15;
            mc_channelingBar.ScaleX = 1.6f;
            mc_channelingBar.ScaleY = 1.6f;
            mc_channelingBar.Visible = false;
            mc_barHolder.AddChild(mc_channelingBar);

            mc_channelingBarBg = new BitmapBase(menuHUD.hud_chanelingBar_empty);
            mc_channelingBarBg.Center();
            mc_channelingBarBg.Name = "mc_channelingBarBg";
            mc_channelingBar.AddChild(mc_channelingBarBg);
            mc_channelingBarFill = new BitmapBase(menuHUD.hud_chanelingBar_full);
            mc_channelingBarFill.Center();
            mc_channelingBarFill.Name = "mc_channelingBarFill";
            mc_channelingBar.AddChild(mc_channelingBarFill);
#endregion
#region Notches
            mc_notches = new Sprite();
            mc_notches.Name = "mc_notches";
            // Aligns the notch canvas with the fill bitmap's origin so marks drawn from x 0 to 151
            // fall across the fill.
            mc_notches.X = mc_barFill.Bitmap.X;
            mc_notches.Y = mc_barFill.Bitmap.Y;
            mc_bar.AddChild(mc_notches);
            // A rectangle outline the size of the notch area, shown only while a debuff with the
            // Id "DamageOverTime" is present.
            mc_dotDamageCanvas = new Sprite();
            mc_dotDamageCanvas.Name = "mc_dotDamageCanvas";
            mc_dotDamageCanvas.X = mc_barFill.Bitmap.X;
            mc_dotDamageCanvas.Y = mc_barFill.Bitmap.Y;
            mc_dotDamageCanvas.Graphics.LineStyle(0xFF0000, 1.0f);
            mc_dotDamageCanvas.Graphics.MoveTo(0, 0);
            mc_dotDamageCanvas.Graphics.LineTo(151, 0);
            mc_dotDamageCanvas.Graphics.LineTo(151, 15);
            mc_dotDamageCanvas.Graphics.LineTo(0, 15);
            mc_dotDamageCanvas.Graphics.LineTo(0, 0);
            mc_dotDamageCanvas.Visible = false;
            mc_bar.AddChild(mc_dotDamageCanvas);
#endregion
#region Buffs:
            mc_buffsHolder = new Sprite();
            mc_buffsHolder.Name = "mc_buffsHolder";
            mc_buffsHolder.ScaleX = 0.9f;
            mc_buffsHolder.ScaleY = 0.9f;
            mc_buffsHolder.X = 0;
            mc_buffsHolder.Y = -18.0f;
            AddChild(mc_buffsHolder);

            mc_debuffsHolder = new Sprite();
            mc_debuffsHolder.Name = "mc_debuffsHolder";
            mc_debuffsHolder.ScaleX = 0.9f;
            mc_debuffsHolder.ScaleY = 0.9f;
            mc_debuffsHolder.Y = -18.0f;
            AddChild(mc_debuffsHolder);
#endregion

#region Element
            mc_element = new ElementIcon();
            mc_element.Name = "mc_element";
            // Hidden until ElementVisible is set, which also switches the bar backgrounds.
            mc_element.ScaleX = mc_element.ScaleY = 0.4f;
            mc_element.X = 46;
            mc_element.Y = mc_element.Y = 46;
            mc_element.Visible = false;
            mc_barHolder.AddChild(mc_element);
#endregion

            tf_debug = new TextBase();
            tf_debug.Name = "tf_debug";
            tf_debug.X = -120;
            tf_debug.Y = 0;
            tf_debug.Width = 250.0f;
            tf_debug.FontSize = 32;
            tf_debug.TextColor = 0xEAECF6;
            tf_debug.Align = TextFormatAlign.Center;
            tf_debug.VAlign = TextFormatVAlign.Center;
            tf_debug.Multiline = true;
            tf_debug.AntiSpillType = AntiSpillType.None;
            tf_debug.Multiline = true;
            AddChild(tf_debug);

            mc_combatTextsHolder = new Sprite();
            mc_combatTextsHolder.Name = "mc_combatTextsHolder";
            // Hidden origin markers; AddChildAt index 0 keeps them beneath every text added later.
            var statusOrigin = Draw.DrawCircle(15, 0x00ff00);
            statusOrigin.Name = "statusOrigin";
            statusOrigin.Visible = false;
            mc_combatTextsHolder.AddChildAt(statusOrigin, 0);
            var damageOrigin = Draw.DrawCircle(15, 0xff0000);
            damageOrigin.Name = "damageOrigin";
            damageOrigin.X = 0;
            // Marks a point 140 below the status marker.
            damageOrigin.Y = 140;
            damageOrigin.Alpha = 0.4f;
            damageOrigin.Visible = false;
            mc_combatTextsHolder.AddChildAt(damageOrigin, 0);
            AddChild(mc_combatTextsHolder);

            _activeCombatTexts = new List<HUDCombatText>();

            // Both handlers drop AnimationEndHandler so a callback left from earlier use of this
            // widget never fires.
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;

            MouseEnabled = MouseChildren = false; // So we don't click behind the widget
            // Each bar takes a snapshot of the static default when it is built.
            FullChipDuration = DefaultFullChipDuration;
            _cancellationToken = new TweenCancellationToken();

            // Does nothing at this point because DebugSpawnCombatTexts starts out false.
            SpawnCombatText();
        }
        public HUDHealthBar(List<HUDCombatText> combatTextPool, CombatTextAnimationComponent combatTextAnimationComponent)
            : this (combatTextPool)
        {
            CombatTextAnimationComponent = combatTextAnimationComponent;
        }

        #region Event handlers
        private void AddedToStageHandler(object sender, EventArgs e)
        {
            AnimationEndHandler = null;
        }
        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            AnimationEndHandler = null;
        }
        #endregion Event handlers

        #region Public methods
        public void Clear()
        {
            // Setting this to false stops the debug spawn chain, because the next delayed call
            // returns without rescheduling.
            DebugSpawnCombatTexts = false;
            while (_activeCombatTexts.Count > 0)
            {
                // ClearCombatText hides each text and returns it to the shared pool, and may call
                // AnimationEndHandler when the last one goes.
                ClearCombatText(_activeCombatTexts.Pop());
            }

            // Stops the invulnerability tween and removes the fill's filters before the icon lists
            // are emptied.
            KillTweens();
            ClearBuffIcons();
        }

        public void RefreshNotches()
        {
            if (!isNotchChanged)
            {
                return;
            }

            mc_notches.Graphics.Clear();
            // SecondaryTarget bars and counts of 1 or fewer get no marks, but the canvas is still
            // cleared.
            if (_smallNotches > 1 && CharacterType != Game.HudHealthBarsComponent.HealthBarType.SecondaryTarget)
            {
                // Worked example: 10 small notches and 2 large ones give a 15.1 spacing and an
                // interval of 5, so marks go at i = 1 to 9 and only i = 5 is a full-height mark.
                float fMarkWidth = 151.0f / _smallNotches;
                float fMarkCount = _smallNotches / _largeNotches;

                mc_notches.Graphics.LineStyle(0x1E2425, 2.0f);
                int interval = (int)Math.Round(fMarkCount);
                // Starts at 1 and stops before _smallNotches, so no mark is drawn on either end of
                // the bar.
                for (int i = 1; i < _smallNotches; i++)
                {
                    bool isLargeMark = (i % interval) == 0;
                    if (isLargeMark)
                    {
                        mc_notches.Graphics.MoveTo(fMarkWidth * i, 0);
                        mc_notches.Graphics.LineTo(fMarkWidth * i, 15);
                    }
                    else
                    {
                        mc_notches.Graphics.MoveTo(fMarkWidth * i, 0);
                        mc_notches.Graphics.LineTo(fMarkWidth * i, 6);
                    }
                }
            }

            isNotchChanged = false;
        }

        public virtual void RefreshBar()
        {
            // The texture swaps below and RefreshAllyOrEnemyBar reset the fills to full width for
            // centring, so the current widths are saved here and restored at the end.
            float kCurrentScalePercent = mc_barFill.Bitmap.ScaleX;
            float kCurrentShieldPercent = mc_barShield.Bitmap.ScaleX;
            float kCurrentChippedPercent = mc_barChippedFill.Bitmap.ScaleX;

            if (CharacterType == Game.HudHealthBarsComponent.HealthBarType.PlayerCharacter)
            {
                // Player character bars show neither the bar nor the buff rows, and the saved
                // widths are not restored.
                mc_bar.Visible = false;
                mc_debuffsHolder.Visible = false;
                mc_buffsHolder.Visible = false;
                return;
            }

            mc_bar.Visible = true;
            switch (_characterRole)
            {
                case CharacterRole.Enemy:
                    mc_barBackground.Img = menuHUD.hud_bar_life_empty01;
                    mc_barBackgroundNoElement.Img = menuHUD.hud_bar_life_empty01;
                    mc_barFill.Img = menuHUD.hud_enemy_lifeBar_full;
                    mc_barChippedFillOveray.Img = menuHUD.hud_enemy_lifeBar_full;
                    // The overlay takes the role's fill texture at low alpha, so the chip region
                    // reads as a faded version of the bar colour.
                    mc_barChippedFillOveray.Alpha = 0.3f;
                    RefreshAllyOrEnemyBar();
                    break;
                case CharacterRole.CombatPet:
                    mc_barBackground.Img = menuHUD.hud_bar_life_empty01;
                    mc_barBackgroundNoElement.Img = menuHUD.hud_bar_life_empty01;
                    mc_barFill.Img = menuHUD.hud_bar_life_red;
                    mc_barChippedFillOveray.Img = menuHUD.hud_bar_life_red;
                    mc_barChippedFillOveray.Alpha = 0.2f;
                    RefreshAllyOrEnemyBar();
                    break;
                case CharacterRole.Client:
                    mc_barBackground.Img = menuHUD.hud_bar_life_special;
                    mc_barBackgroundNoElement.Img = menuHUD.hud_bar_life_special;
                    mc_barFill.Img = menuHUD.hud_bar_life_green;
                    mc_barChippedFillOveray.Img = menuHUD.hud_bar_life_green;
                    mc_barChippedFillOveray.Alpha = 0.3f;
                    RefreshAllyOrEnemyBar();
                    break;
                default:
                    // Roles other than the three listed hide the bar but still get their saved
                    // widths restored below.
                    mc_bar.Visible = false;
                    break;
            }

            mc_barFill.Bitmap.ScaleX = kCurrentScalePercent;
            mc_barShield.Bitmap.ScaleX = kCurrentShieldPercent;
            mc_barChippedFill.Bitmap.ScaleX = kCurrentChippedPercent;
            mc_barChippedFillOveray.Bitmap.ScaleX = kCurrentChippedPercent;
        }

        private void RefreshAllyOrEnemyBar()
        {
            mc_barBackground.Center();
            mc_barBackgroundNoElement.Center();

            // Center() runs at full width so the fills are centred on their full size rather than
            // on the current health width.
            mc_barFill.Bitmap.ScaleX = 1.0f;
            mc_barFill.Center();
            mc_barChippedFillOveray.Bitmap.ScaleX = 1.0f;
            mc_barChippedFillOveray.Center();

            if (CharacterType == Game.HudHealthBarsComponent.HealthBarType.PrimaryTarget)
            {
                // A primary target's bar is drawn at twice the size of other bars.
                mc_bar.ScaleX = mc_bar.ScaleY = 1.6f;
            }
            else
            {
                mc_bar.ScaleX = mc_bar.ScaleY = 0.8f;
            }
        }

        public virtual void AddCombatTexts(List<CombatText> combatTexts)
        {
            AddCombatText(combatTexts);
        }

        protected void AddCombatText(IEnumerable<CombatText> combatTexts, bool showArrowIcon = true)
        {
            // Nothing is shown without an animation component, since every text needs its
            // animation data.
            if (combatTexts.Count() == 0 || CombatTextAnimationComponent == null)
            {
                return;
            }

            var direction = new Vector2(0.0f, 1.0f);
            CombatTextAnimationData animationData = null;
            int yOffset = 0;
            foreach (var combatText in combatTexts)
            {
                // Keys combine the text type, this bar's role and the source's role.
                int key = CombatTextAnimationData.GetKey(combatText.Type, CharacterRole, combatText.SourceCharacterRole);
                if (!CombatTextAnimationComponent.ContainsKey(key))
                {
                    // Combinations with no animation data fall back to the Combat_Log_You data for
                    // player on player.
                    key = CombatTextAnimationData.GetKey(CombatTextType.Combat_Log_You, CharacterRole.Player, CharacterRole.Player);
                }

                animationData = CombatTextAnimationComponent.GetCombatTextAnimationData(key).FirstOrDefault();
                direction = combatText.Direction;

                // The pool result is null-coalesced, so a new text is created when the pool gives
                // nothing back.
                var sprite = _combatTextPool.Pop() ?? new HUDCombatText();
                sprite.CombatTextAnimationComponent = CombatTextAnimationComponent;
                mc_combatTextsHolder.AddChild(sprite);
                _activeCombatTexts.Add(sprite);
                sprite.Name = "combatText_" + _activeCombatTexts.Count;
                sprite.X = 0.0f;
                // Texts stack upward from a base 250 above the top-to-bottom gap: with a gap of
                // 200 the first damage text sits at -50 and the next at -100, while status texts
                // step by 25.
                sprite.Y = PositionOfBottom.Y - PositionOfTop.Y - 250.0f - (combatText.Type == CombatTextType.Status ? 25 : 50) * yOffset++;
                sprite.IsBitmapFont = animationData != null && animationData.ImageFont;
                // Unsubscribed in ClearCombatText, so a reused text never calls this handler
                // twice.
                sprite.CombatTextAnimationComplete += CombatTextAnimationCompleteHandler;
                // The colour is set only when animationData is present, as the line above also
                // guards against null.
                if (animationData != null)
                {
                    sprite.TextColor = animationData.FontColor;
                }
                // Only status texts may contain embedded images.
                sprite.TextSupportsEmbeddedImage = combatText.Type == CombatTextType.Status;
                sprite.CombatText = combatText.Text;
                sprite.Animate(combatText.Type, CharacterRole, combatText.SourceCharacterRole, Element, combatText.SourceCharacterElement, direction, showArrowIcon);
                sprite.Visible = true;
            }
        }

        #endregion
        #region Helpers
        private void CombatTextAnimationCompleteHandler(object sender, EventArgs e)
        {
            // The event sender is the finished text, which is returned to the pool.
            ClearCombatText((HUDCombatText)sender);
        }
        
        private void ClearCombatText(HUDCombatText combatText)
        {
            combatText.Visible = false;
            combatText.CombatTextAnimationComplete -= CombatTextAnimationCompleteHandler;
            // After Pop in Clear the text is already gone from the list, so this Remove has
            // nothing to find there.
            _activeCombatTexts.Remove(combatText);
            _combatTextPool.Add(combatText);
            mc_combatTextsHolder.RemoveChild(combatText);

            // AnimationEndHandler runs only when the last active text has finished.
            if (!IsAnimating)
            {
                if (AnimationEndHandler != null)
                {
                    AnimationEndHandler(this);
                }
            }
        }

        private void RefreshElementDisplay()
        {
            // Exactly one background is visible, matching whether the element icon is shown.
            mc_element.Visible = ElementVisible;
            mc_barBackground.Visible = ElementVisible;
            mc_barBackgroundNoElement.Visible = !ElementVisible;
        }

        private void RefreshChippedDisplay()
        {
            if (Percent == ChippedPercent)
            {
                return;
            }
            else if (Percent > ChippedPercent || (ChippedPercent - Percent) < ChipDisplayThreshold)
            {
                ChippedPercent = Percent;
                // Cancels any running chip tween so it cannot later pull the chip fill back below
                // the snapped value.
                ClearChippedTween();
                CheckIfDead();
            }
            else
            {
                ClearChippedTween();
                // Duration scales with the size of the drop: from 0.7 to 0.4 with the default 2000
                // gives 600 ms. Both tweens share _cancellationToken, so ClearChippedTween stops
                // them together.
                TweenLite.To(mc_barChippedFill.Bitmap, (int)(FullChipDuration * (ChippedPercent - Percent)), new TweenLiteArgs(null, null, Percent, null, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, Linear.EaseNone), int.MinValue, _cancellationToken);
                // Only the overlay tween calls CheckIfDead on completion, so the dead check runs
                // once per drain.
                TweenLite.To(mc_barChippedFillOveray.Bitmap, (int)(FullChipDuration * (ChippedPercent - Percent)), new TweenLiteArgs(null, null, Percent, null, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, Linear.EaseNone, CheckIfDead), int.MinValue, _cancellationToken);
            }
        }

        private void ClearChippedTween()
        {
            TweenMax.KillAllByCancelationToken(_cancellationToken);
        }

        private void CheckIfDead(UserInterface.Utilities.ITween tween = null, object param = null)
        {
            // At zero health the icons are hidden and the whole widget tweens toward 0 over 300
            // ms; the Percent setter resets Alpha to 1 if health returns.
            if (Percent <= 0)
            {
                HideBuffItems();
                TweenLite.To(this, 300, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 0.0f));
            }
        }

        private void HideBuffItems()
        {
            foreach (var item in BuffList)
            {
                item.Visible = false;
            }
            foreach (var item in DebuffList)
            {
                item.Visible = false;
            }
        }

        private void OnBuffAddedHandler(object sender, BuffComponent.BuffEventArgs e)
        {
            var buff = e.Buff;
            // A missing component or buff only re-centres the icon rows.
            if (_buffComponent == null || buff == null)
            {
                RefreshBuffsDisplay();
                return;
            }

            HUDHealthBarBuff buffItem = null;
            Sprite holder = null;

            switch (buff.Type)
            {
                case BuffType.Buff:
                    // A buff with an Id already shown only updates its stack count and returns
                    // before the relayout.
                    buffItem = BuffList.Find(x => x.BuffData.Id == buff.Id);
                    if (buffItem != null)
                    {
                        buffItem.BuffStack = _buffComponent.GetBuffInstances(buff).Count;
                        return;
                    }

                    buffItem = GetBuffItem(buff.Type, BuffList.Count);
                    buffItem.BuffData = buff;
                    buffItem.Visible = true;
                    // The progress overlay is hidden on buffs; only debuffs show elapsed time.
                    buffItem.AssetDebuffProgress.Visible = false;
                    if (buff.Id.Equals("Invulnerability") || buff.Id.Equals("Immunity"))
                    {
                        InvulnerableList.Add(buff);
                    }
                    holder = mc_buffsHolder;
                    break;
                case BuffType.Debuff:
                    buffItem = DebuffList.Find(x => x.BuffData.Id == buff.Id);
                    if (buffItem != null)
                    {
                        buffItem.BuffStack = _buffComponent.GetBuffInstances(buff).Count;
                        return;
                    }

                    buffItem = GetBuffItem(buff.Type, DebuffList.Count);
                    buffItem.BuffData = buff;
                    buffItem.Visible = true;
                    // CC debuffs are tracked only when the application role is offline client, so
                    // online clients never report CC here.
                    if (_ccNames.Contains(buff.Id) && _buffComponent.ApplicationRole.IsClientOffline)
                    {
                        CCList.Add(buff);
                    }
                    if (!mc_dotDamageCanvas.Visible && buff.Id.Equals("DamageOverTime"))
                    {
                        mc_dotDamageCanvas.Visible = true;
                    }
                    buffItem.AssetDebuffProgress.Visible = true;
                    holder = mc_debuffsHolder;
                    break;
            }

            // Lays the holder's children out 52 units apart in child order, hidden reusable items
            // included.
            if (holder != null)
            {
                for (int i = 0; i < holder.NumChildren; i++)
                {
                    holder.Children[i].X = (float)i * 52;
                }
            }

            if (buffItem != null)
            {
                buffItem.IconPath = buff.Icon;
                buffItem.BuffType = buff.Type;
                // The stack shows how many instances of this buff the component holds.
                buffItem.BuffStack = _buffComponent.GetBuffInstances(buff).Count;
                buffItem.Visible = true;
            }
            // The invulnerability effect starts once and is not restarted for further invulnerable
            // buffs.
            if (InvulnerableList.Count > 0 && tween_isInvulnerable == null)
            {
                tween_isInvulnerable = TweenLite.To(mc_barFill, 250, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, null, 0.4f, null, null, null, null, 0, -1, false, true));
            }
            RefreshBuffsDisplay();
        }

        private void OnBuffRemovedHandler(object sender, BuffComponent.BuffEventArgs e)
        {
            var buff = e.Buff;
            Sprite holder = null;
            List<HUDHealthBarBuff> list = null;
            if (_buffComponent == null || buff == null)
            {
                RefreshBuffsDisplay();
                return;
            }

            HUDHealthBarBuff buffItem = null;
            // Fetched before the switch because any remaining instance means the icon stays and
            // only its stack changes.
            List<BuffInstance> buffInstances = _buffComponent.GetBuffInstances(buff);
            switch (buff.Type)
            {
                case BuffType.Buff:
                    if (buffInstances.Count > 0)
                    {
                        buffItem = BuffList.Find(x => x.BuffData.Id == buff.Id);
                        if(buffItem != null)
                            buffItem.BuffStack = buffInstances.Count;
                        return;
                    }
                    list = BuffList;
                    holder = mc_buffsHolder;
                    // The effect tween keeps running until the last invulnerable buff is removed,
                    // checked after the switch.
                    if (InvulnerableList.Contains(buff))
                    {
                        InvulnerableList.Remove(buff);
                    }
                    break;
                case BuffType.Debuff:
                    if (buffInstances.Count > 0)
                    {
                        buffItem = DebuffList.Find(x => x.BuffData.Id == buff.Id);
                        if(buffItem != null)
                            buffItem.BuffStack = buffInstances.Count;
                        return;
                    }
                    list = DebuffList;
                    holder = mc_debuffsHolder;
                    if (CCList.Contains(buff))
                    {
                        CCList.Remove(buff);
                    }
                    break;
            }

            if (list != null)
            {
                // Icons are matched by Id, the same key used when they were added.
                buffItem = list.Find(x => x.BuffData.Id == buff.Id);
                if (buffItem != null)
                {
                    buffItem.Visible = false;
                    list.Remove(buffItem);
                    if (mc_dotDamageCanvas.Visible && buff.Id.Equals("DamageOverTime"))
                    {
                        mc_dotDamageCanvas.Visible = false;
                    }
                    if (holder != null)
                    {
                        // The hidden item goes back through AddChild before the holder's children
                        // are spaced out again, so the holder keeps it as a slot GetBuffItem can
                        // reuse.
                        holder.AddChild(buffItem);
                        for (int i = 0; i < holder.NumChildren; i++)
                        {
                            holder.Children[i].X = (float)i * 52;
                        }
                    }
                }
            }
            // Killing the tween also clears the fill's filters, ending the invulnerable look.
            if (InvulnerableList.Count == 0 && tween_isInvulnerable != null)
            {
                KillTweens();
            }

            RefreshBuffsDisplay();
        }

        public void RefreshBuffsData()
        {
            // Rebuilds from scratch: the lists and CC tracking are emptied and old icons hidden
            // but kept in the holders for reuse.
            ClearBuffIcons();
            mc_dotDamageCanvas.Visible = false;
            if (_buffComponent == null)
            {
                RefreshBuffsDisplay();
                return;
            }

            var buffsDictionary = _buffComponent.Buffs;
            foreach (var buff in buffsDictionary.Keys)
            {
                // Entries whose instance list is null or empty are skipped and get no icon.
                if (buffsDictionary[buff] == null || buffsDictionary[buff].Count == 0)
                {
                    continue;
                }

                HUDHealthBarBuff buffItem = null;
                Sprite holder = null;

                switch (buff.Type)
                {
                    case BuffType.Buff:
                        buffItem = BuffList.Find(x => x.BuffData.Id == buff.Id);
                        if (buffItem != null)
                        {
                            buffItem.BuffStack = _buffComponent.GetBuffInstances(buff).Count;
                            // This return leaves the whole method, so the rest of the dictionary
                            // and the final RefreshBuffsDisplay are skipped when an Id repeats.
                            return;
                        }

                        buffItem = GetBuffItem(buff.Type, BuffList.Count);
                        buffItem.BuffData = buff;
                        buffItem.Visible = true;
                        buffItem.AssetDebuffProgress.Visible = false;
                        if (buff.Id.Equals("Invulnerability") || buff.Id.Equals("Immunity"))
                        {
                            InvulnerableList.Add(buff);
                        }
                        holder = mc_buffsHolder;
                        break;
                    case BuffType.Debuff:
                        buffItem = DebuffList.Find(x => x.BuffData.Id == buff.Id);
                        if (buffItem != null)
                        {
                            buffItem.BuffStack = _buffComponent.GetBuffInstances(buff).Count;
                            return;
                        }

                        buffItem = GetBuffItem(buff.Type, DebuffList.Count);
                        buffItem.BuffData = buff;
                        buffItem.Visible = true;
                        if (_ccNames.Contains(buff.Id) && _buffComponent.ApplicationRole.IsClientOffline)
                        {
                            CCList.Add(buff);
                        }
                        if (!mc_dotDamageCanvas.Visible && buff.Id.Equals("DamageOverTime"))
                        {
                            mc_dotDamageCanvas.Visible = true;
                        }
                        buffItem.AssetDebuffProgress.Visible = true;
                        holder = mc_debuffsHolder;
                        break;
                }

                if (holder != null)
                {
                    for (int i = 0; i < holder.NumChildren; i++)
                    {
                        holder.Children[i].X = i * 52;
                    }
                }

                if(buffItem != null)
                {
                    buffItem.IconPath = buff.Icon;
                    buffItem.BuffType = buff.Type;
                    buffItem.BuffStack = _buffComponent.GetBuffInstances(buff).Count;
                    buffItem.Visible = true;
                }

                
                if (InvulnerableList.Count > 0 && tween_isInvulnerable == null)
                {
                    tween_isInvulnerable = TweenLite.To(mc_barFill, 250, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, null, 0.4f, null, null, null, null, 0, -1, false, true));
                }
            }
            
            RefreshBuffsDisplay();
        }

        private void RefreshBuffsDisplay()
        {
            float bufferX = 52;
            // Centres the combined row on the widget: with 2 buffs and 1 debuff the buff row
            // starts at 52 * 3 * -0.5 + 11 = -67.
            mc_buffsHolder.X = (float)((bufferX * (BuffList.Count + DebuffList.Count)) * -0.5f + 11);
            // Debuffs follow right after the buffs, at -67 + 104 - 4 = 33 in that example, or 4
            // left of the buff row when no buffs are shown.
            mc_debuffsHolder.X = (float)(((BuffList.Count == 0) ? mc_buffsHolder.X : mc_buffsHolder.X + (int)(bufferX * BuffList.Count)) - 4);
        }

        public void UpdateBuffProgress()
        {

            foreach (var item in DebuffList)
            {
                // Sums over every instance of the debuff so a stacked debuff shows one combined
                // progress.
                List<BuffInstance> buffs = _buffComponent.GetBuffInstances(item.BuffData);
                float remainTime = 0;
                float maxTime = 0;
                foreach (BuffInstance buff in buffs)
                {
                    // Instances lacking either a remaining time or a duration add nothing to the
                    // sums.
                    if (buff.RemainingTime != null)
                    {
                        if (buff.Duration != null)
                        {
                            // This sums the total milliseconds of each TimeSpan.
                            remainTime += (float)buff.RemainingTime.Value.TotalMilliseconds;
                            maxTime += (float)buff.Duration.Value.TotalMilliseconds;
                        }
                    }
                }

                // Elapsed fraction: instances with 2000 and 1000 ms left of 4000 each give (8000 -
                // 3000) / 8000 = 0.625.
                item.AssetDebuffProgress.ScaleY = (maxTime - remainTime) / maxTime;
                // Only the first entry in CCList feeds the values read by GetCCDebuffIcon and
                // GetCCDebuffProgress.
                if (HasGotCC)
                    if (CCList.FirstOrDefault() == item.BuffData)
                    {
                        CCDebuffIconPath = item.IconPath;
                        PercentOfRemainedCCDebuff = item.AssetDebuffProgress.ScaleY;
                    }
            }
        }

        internal string GetCCDebuffIcon() 
        {
            return CCDebuffIconPath;
        }

        internal float GetCCDebuffProgress() 
        {
            // Holds the value from the last UpdateBuffProgress call and is not reset when CCList
            // empties.
            return PercentOfRemainedCCDebuff;
        }

        public void ClearBuffIcons()
        {
            BuffList.Clear();
            DebuffList.Clear();
            InvulnerableList.Clear();
            CCList.Clear();
            // Icons are hidden, not removed, so GetBuffItem can reuse them by index.
            foreach (var item in mc_buffsHolder.Children)
            {
                item.Visible = false;
            }
            foreach (var item in mc_debuffsHolder.Children)
            {
                item.Visible = false;
            }
        }

        private HUDHealthBarBuff GetBuffItem(BuffType type, int index)
        {
            Sprite buffHolder = null;
            List<HUDHealthBarBuff> buffItems = null;
            if (type == BuffType.Buff)
            {
                buffHolder = mc_buffsHolder;
                buffItems = BuffList;
            }
            else
            {
                buffHolder = mc_debuffsHolder;
                buffItems = DebuffList;
            }

            // The index passed in is the list's current count, so the holder child at that
            // position is reused if it exists, otherwise a new icon is added to the holder.
            if (buffHolder.NumChildren <= index)
            {
                var buffItem = new HUDHealthBarBuff();
                buffItem.Name = "buffItem";
                buffHolder.AddChild(buffItem);
            }
            if (buffItems.Count <= index)
            {
                // Appends the holder's child at the same index, keeping list positions matched to
                // child positions; e.g. three hidden children and an empty list give child 0 for
                // the first buff.
                buffItems.Add(buffHolder.Children[index] as HUDHealthBarBuff);
            }

            return buffItems[index];
        }
        #endregion Helpers

        private void KillTweens()
        {
            if (tween_isInvulnerable != null)
            {
                tween_isInvulnerable.Kill();
                tween_isInvulnerable = null;
                // Setting an empty filter array removes any filter left on the fill by the
                // invulnerability effect.
                mc_barFill.Filters = new Filter[0];
            }
        }

        private void SpawnCombatText(object sender = null)
        {
            if (!DebugSpawnCombatTexts)
            {
                return;
            }

            CombatText combatText = new CombatText();
            // The assignment flips DebugDirection before it is used, so successive texts alternate
            // sides.
            combatText.Direction = new Vector2(DebugDirection = DebugDirection * -1, 0);
            combatText.Text = "10,000";
            combatText.Type = CombatTextType.Damage_Physical;
            AddCombatText(new List<CombatText> { combatText });

            // Reschedules itself every 1000 ms until DebugSpawnCombatTexts is turned off.
            Tween.DelayedCall(1000f, SpawnCombatText);
        }
    }
}

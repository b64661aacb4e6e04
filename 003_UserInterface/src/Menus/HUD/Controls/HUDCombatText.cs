/*
 * Shows one floating combat number: it builds a holder sprite holding a text field, a bitmap-font
 * text and two arrow icons, then moves the holder through a chain of tween steps. Animate looks up
 * the list of animation steps for the combat type and the two character roles, stamps the flight
 * direction on each step, decides which arrow icon to show, and starts the chain. PlayTween
 * handles one step at a time, then waits that step's Delay and calls itself again with the same
 * list. When the list runs out, CombatTextAnimationComplete is raised. DebugGetEasing turns a
 * step's ease type and behavior into the easing function the tween uses.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Filters;
using Game;
using static Ixtarex.Engine.UI.Animation.Tween;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// A display sprite whose child mc_holder is the part that actually moves, fades and scales.
	/// Its position, alpha and scale are overwritten at the start of every step.
	/// </summary>
	[Weave]
    public class HUDCombatText : Sprite
	{
		#region public members

        /// <summary>
        /// Raised once per Animate call, after the last step's tween and its trailing Delay have
        /// both finished.
        /// </summary>
        public event CombatTextAnimationEventHandler CombatTextAnimationComplete;

        public delegate void CombatTextAnimationEventHandler(object sender, EventArgs e);

        /// <summary>
        /// These static settings are shared by every HUDCombatText, so changing one affects all
        /// instances.
        /// </summary>
        public static float AnimationDuration { get; set; } = 800;
        public static float AnimationDistanceX { get; set; } = 200;
        public static float AnimationDistanceY { get; set; } = 100;
        public static float AnimationFallOffDistanceY { get; set; } = 50;
        public static float AnimationInitialScale { get; set; } = 0.9f;
        public static float AnimationFinalScale { get; set; } = 0.8f;

        public static CombatTextEasingTypes AnimationEasing { get; set; } = CombatTextEasingTypes.Sine;
        public static EaseDelegate AnimationEaseDelegate { get; set; } = Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone;

        /// <summary>
        /// Selects the branch PlayTween takes: true draws with mc_combatText using a bitmap font,
        /// and false draws with tf_combatText using the step's FontName.
        /// </summary>
        public bool IsBitmapFont { get; set; }

        /// <summary>
        /// Must be assigned before Animate is called. Animate calls ContainsKey and
        /// GetCombatTextAnimationData on it directly.
        /// </summary>
        public CombatTextAnimationComponent CombatTextAnimationComponent { get; set; }

        public Vector2 AnimationDirection { get; set; }

        /// <summary>
        /// Stored only in tf_combatText. In bitmap mode PlayTween copies this string into
        /// mc_combatText, so it must be set before the animation starts.
        /// </summary>
        public string CombatText
        {
            get
            {
                return this.tf_combatText.Text;
            }
            set
            {
                this.tf_combatText.Text = value;
            }
        }

        public const float DEFAULT_ANIMATION_DURATION = 600f;

        public const float DEFAULT_ANIMATION_DISTANCE = 150f;

        /// <summary>
        /// The setter returns early when the value is unchanged. The color reaches the screen only
        /// in PlayTween's non-bitmap branch, at the start of each step.
        /// </summary>
        public uint TextColor
        {
            get
            {
                return this._textColor;
            }
            set
            {
                if (this._textColor == value)
                {
                    return;
                }
                this._textColor = value;
            }
        }

        public bool TextSupportsEmbeddedImage
        {
            get
            {
                return this.tf_combatText.SupportsEmbeddedImage;
            }
            set
            {
                this.tf_combatText.SupportsEmbeddedImage = value;
            }
        }

        // Empty Constructor
        public HUDCombatText()
            : this("")
        { }

        /// <summary>
        /// Builds the child tree as holder, then background, text field, bitmap text, strong icon
        /// and weak icon, in that order, so later children draw above earlier ones. Elements are
        /// centered on the holder's origin, so tweening mc_holder moves them around a single point.
        /// </summary>
        public HUDCombatText(string combatText, float animationDuration = DEFAULT_ANIMATION_DURATION, float animationDistance = DEFAULT_ANIMATION_DISTANCE)
        {
            this.mc_holder = new Sprite();
            this.mc_holder.Name = "mc_holder";
            base.AddChild(this.mc_holder);

            this.mc_combatTextBg = new Sprite();
            this.mc_combatTextBg.Graphics.BeginFill(Ixtarex.Engine.UI.Flash.Color32.FromARGB(0U));
            // An 800 by 80 rectangle that matches the text field's 800 width.
            this.mc_combatTextBg.Graphics.DrawRect(0f, 0f, 800f, 80f);
            this.mc_combatTextBg.Graphics.EndFill();
            this.mc_combatTextBg.Name = "mc_combatTextBg";
            this.mc_holder.AddChild(this.mc_combatTextBg);

            this.tf_combatText = new TextBase();
            this.tf_combatText.Name = "tf_combatText";
            TextFormat textFormat = this.tf_combatText.TextFormat;
            textFormat.FontSize = 80;
            textFormat.FontName = "Roboto-Bold";
            textFormat.Color = 15396086U;
            textFormat.Valign = TextFormatVAlign.Center;
            this.tf_combatText.TextFormat = textFormat;
            this.tf_combatText.Width = 800f;
            // Shifts the text field left by half its width: 800 * -0.5 = -400. This puts the
            // horizontal center of the text on the holder's origin.
            this.tf_combatText.X = this.tf_combatText.Width * -0.5f;
            this.tf_combatText.Y = 0f;
            this.tf_combatText.Filters = new Filter[]
            {
                new GlowFilter(Ixtarex.Engine.UI.Flash.Color32.FromARGB(2130706432U), 6f, 6f, 5f, false)
            };
            this.tf_combatText.AntiSpillType = AntiSpillType.NO_ANTI_SPILL;
            this.tf_combatText.SupportsEmbeddedImage = false;
            this.mc_holder.AddChild(this.tf_combatText);

            this.mc_combatText = new BitmapText();
            this.mc_combatText.Name = "mc_combatText";
            this.mc_holder.AddChild(this.mc_combatText);

            this.mc_strongDamage = new AssetBase(Assets.menuHUD.hud_scrollingCombatText_element_up);
            this.mc_strongDamage.Name = "mc_strongDamage";
            // Each icon is offset by minus half its width and height, which centers it on the
            // holder's origin. In bitmap mode PlayTween later moves its Y above or below the text.
            this.mc_strongDamage.X = this.mc_strongDamage.Width * -0.5f;
            this.mc_strongDamage.Y = this.mc_strongDamage.Height * -0.5f;
            this.mc_holder.AddChild(this.mc_strongDamage);

            this.mc_weakDamage = new AssetBase(Assets.menuHUD.hud_scrollingCombatText_element_down);
            this.mc_weakDamage.Name = "mc_weakDamage";
            this.mc_weakDamage.X = this.mc_weakDamage.Width * -0.5f;
            this.mc_weakDamage.Y = this.mc_weakDamage.Height * -0.5f;
            this.mc_holder.AddChild(this.mc_weakDamage);

            this.CombatText = combatText;
            // Mouse handling is turned off on both the sprite and its children, so the floating
            // text never takes input meant for the HUD underneath.
            base.MouseChildren = false;
            base.MouseEnabled = false;
        }

        /// <summary>
        /// Plays the scrolling combat text animation.
        /// </summary>
        /// <param name="type">Combat text type (damage, heal, block...)</param>
        /// <param name="targetCharacter">Target character (player, AI...)</param>
        /// <param name="sourceCharacter">Source character (player, AI...)</param>
        /// <param name="targetCharacterElement">Target character element (fire, wind...)</param>
        /// <param name="sourceCharacterElement">Source character element (fire, wind...)</param>
        /// <param name="direction">Flying animation direction (flat, up, down...)</param>
        /// <param name="showArrowIcon">Shows the up/down effect.</param>
        public void Animate(CombatTextType type, CharacterRole targetCharacter, CharacterRole sourceCharacter, Element targetCharacterElement, Element sourceCharacterElement, Vector2 direction, bool showArrowIcon = true)
        {
            // The key combines the combat type with the target and source roles. If the component
            // has no steps for that exact combination, the code falls back to the
            // Default/Default/Default key. That fallback key is not itself checked.
            int combatTextAnimationDataKey = CombatTextAnimationData.GetKey(type, targetCharacter, sourceCharacter);
            if (!CombatTextAnimationComponent.ContainsKey(combatTextAnimationDataKey))
            {
                combatTextAnimationDataKey = CombatTextAnimationData.GetKey(CombatTextType.Default, CharacterRole.Default, CharacterRole.Default);
            }

            // The steps are copied into a new list because PlayTween consumes entries from the
            // list it is given. The component's own collection is not the list being consumed.
            List<CombatTextAnimationData> list_props = new List<CombatTextAnimationData>();
            list_props.AddRange(CombatTextAnimationComponent.GetCombatTextAnimationData(combatTextAnimationDataKey));

            list_props.ForEach(
                                (x) => 
                                {
                                    // Every step gets the same direction. PlayTween only looks at
                                    // the sign of Direction.X to mirror X positions.
                                    x.Direction = direction;
                                }
                                );
            
            // Initial hide
            mc_strongDamage.Visible = false;
            // Both arrow icons start hidden on every call, so an icon left over from an earlier
            // animation of this object does not carry over.
            mc_weakDamage.Visible = false;

            if(showArrowIcon)
            {
                // Arrows are considered only for SimpleDamage or CriticalDamage, and only when the
                // player hits an AI. Every other case leaves both icons hidden.
                if (type == CombatTextType.SimpleDamage || type == CombatTextType.CriticalDamage)
                {
                    // Player deals damage to AI
                    if (targetCharacter == CharacterRole.AI && sourceCharacter == CharacterRole.Player)
                    {
                        // Source element against target element decides the icon. Fire shows weak
                        // against Wind and strong against Earth. Wind shows strong against Fire
                        // and weak against Earth. Earth shows weak against Fire and strong against
                        // Wind. WATER and Holy each show strong against the other. Any other pair
                        // shows nothing. For example, a Player with Fire hitting an AI with Earth
                        // sets mc_strongDamage visible.
                        switch (sourceCharacterElement)
                        {
                            case Element.Fire:
                            {
                                switch(targetCharacterElement)
                                {
                                    case Element.Wind:
                                        this.mc_weakDamage.Visible = true;
                                        break;
                                     case Element.Earth:
                                        this.mc_strongDamage.Visible = true;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                            case Element.Wind:
                            {
                                if(targetCharacterElement == Element.Fire)
                                {
                                    this.mc_strongDamage.Visible = true;
                                }
                                else if(targetCharacterElement == Element.Earth)
                                {
                                    this.mc_weakDamage.Visible = true;
                                }
                            }
                            break;
                            case Element.Earth:
                            {
                                switch(targetCharacterElement)
                                {
                                    case Element.Fire:
                                        this.mc_weakDamage.Visible = true;
                                        break;
                                    
                                    case Element.Wind:
                                        this.mc_strongDamage.Visible = true;
                                        break;

                                    default:
                                        break;
                                }
                            }
                            break;
                            case Element.WATER:
                            {
                                if(targetCharacterElement == Element.Holy)
                                {
                                    this.mc_strongDamage.Visible = true;
                                }
                            }
                            break;
                            case Element.Holy:
                            {
                                if(targetCharacterElement == Element.WATER)
                                {
                                    this.mc_strongDamage.Visible = true;
                                }
                            }
                            break;
                            default:
                            break;

                        }
                    }
                }
            }

            // Play animation
            this.PlayTween(null, list_props);
        }

        #endregion


        #region private members

        private uint _textColor;
        private Sprite mc_holder;
        private AssetBase mc_strongDamage;
        private AssetBase mc_weakDamage;
        private Sprite mc_combatTextBg;
        private TextBase tf_combatText;
        private BitmapText mc_combatText;

		#region API
		
        /// <summary>
        /// Plays one step and schedules the next. Each step tweens the holder from its start values
        /// to its end values, then a second tween waits Delay, and its completion either re-enters
        /// PlayTween or raises the completion event. The list must not be empty on entry.
        /// </summary>
        public void PlayTween(ITween tween, object param)
        {
            List<CombatTextAnimationData> list_props = param as List<CombatTextAnimationData>;
            // The chain below keeps going while list_props.Count > 0. It ends only because Shift
            // removes the entry it returns from the list.
            CombatTextAnimationData props = list_props.Shift();

            if (IsBitmapFont)
            {
                this.mc_combatText.Visible = true;
                this.tf_combatText.Visible = false;

                // Only the names CombatCrit, CombatHeal and ComboNormal select their own bitmap
                // font. Any other FontName, including a misspelled one, falls back to
                // CombatNormal.
                if (props.FontName == "CombatCrit")
                {
                    mc_combatText.FontName = BitmapFont.CombatCrit;
                }
                else if (props.FontName == "CombatHeal")
                {
                    mc_combatText.FontName = BitmapFont.CombatHeal;
                }
                else if (props.FontName == "ComboNormal")
                {
                    mc_combatText.FontName = BitmapFont.ComboNormal;
                }
                else
                {
                    mc_combatText.FontName = BitmapFont.CombatNormal;
                }

                mc_combatText.FontSize = props.FontSize;
                mc_combatText.Text = this.tf_combatText.Text;

                // The text is centered after its font, size and string are set, because Width and
                // Height depend on them. For example, a height of 60 gives Y = -30.
                this.mc_combatText.X = this.mc_combatText.Width * -0.5f;
                this.mc_combatText.Y = this.mc_combatText.Height * -0.5f;

                // The strong icon sits with its bottom edge on the text's top, and the weak icon
                // starts 10 above the text's bottom. With text Y -30, text height 60 and icon
                // height 40, the strong icon's Y is -70 and the weak icon's Y is -30 + 60 - 10 =
                // 20.
                this.mc_strongDamage.Y = this.mc_combatText.Y - this.mc_strongDamage.Height;
                this.mc_weakDamage.Y = this.mc_combatText.Y + this.mc_combatText.Height - 10;
            }
            else
            {
                // The string is read before the format is replaced and written back afterwards.
                // The displayed text stays the same while it picks up the step's font size and
                // name.
                String currentText = this.tf_combatText.Text;

                this.mc_combatText.Visible = false;
                this.tf_combatText.Visible = true;
                this.tf_combatText.TextColor = _textColor;
                TextFormat textFormat = this.tf_combatText.TextFormat;
                textFormat.FontSize = props.FontSize;
                textFormat.FontName = props.FontName;
                this.tf_combatText.TextFormat = textFormat;
                this.tf_combatText.Text = currentText;
            }

            // Start X is mirrored by the direction's sign: positive Direction.X keeps it, and zero
            // or negative flips it. For example, StartX 50 with Direction.X -1 or 0 gives X = -50.
            this.mc_holder.X = props.StartX * (props.Direction.X > 0f ? 1f : -1f);
            this.mc_holder.Y = props.StartY;
            this.mc_holder.Alpha = props.StartAlpha;
            this.mc_holder.ScaleX = this.mc_holder.ScaleY = props.StartScale;

            // Runs once, after the final step's delay, because it is passed as the completion
            // callback only when no steps remain.
            TweenDelegate onAllAnimationComplete = delegate (ITween x, object p1)
            {
                CombatTextAnimationComplete?.Invoke(this, new EventArgs());
            };

            TweenDelegate eventOnComplete;

            // Runs after a step's main tween. It starts a tween with no target values that only
            // waits props.Delay before its callback fires. The callback is chosen when this
            // delegate runs, after Shift, so Count reflects the steps still left.
            eventOnComplete = delegate (ITween y, object p2)
            {
                // Play next animation
                TweenLite.To(mc_holder, (int)props.Delay, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null,
                                        list_props.Count > 0 ? new TweenDelegate(PlayTween) : onAllAnimationComplete,
                                        list_props));
            };


            // Two points for the tween: a control point (BezierX, BezierY) and the end point
            // (EndX, EndY). Both X values are mirrored by the direction sign just like StartX, so
            // the whole path flips sideways together.
            float[] bezier = new float[]
            {
                props.BezierX * (props.Direction.X > 0f ? 1f : -1f),
                props.BezierY,
                props.EndX * (props.Direction.X > 0f ? 1f : -1f),
                props.EndY
            };

            // EaseType and EaseBehavior are cast to the easing enums, so any numeric value passes.
            // An unknown type ends up as linear.
            EaseDelegate easing = DebugGetEasing((CombatTextEasingTypes)props.EaseType, (CombatTextEasingBehaviorTypes)props.EaseBehavior);

            // The scale target goes into both the X and Y slots with the same EndScale, which
            // keeps the text's proportions. The completion callback gets list_props as its
            // parameter.
            TweenLiteArgs args = new TweenLiteArgs(null, null, props.EndScale, props.EndScale, null, null, null, null, null, props.EndAlpha, null, null, null, null, bezier, 0, 0, false, false, easing, eventOnComplete, list_props);

            // IsBackward picks TweenLite.From instead of TweenLite.To for this step. Both use the
            // same args, duration and callback.
            if (props.IsBackward)
            {
                TweenLite.From(mc_holder, (int)props.Duration, args);
            }
            else
            {
                TweenLite.To(mc_holder, (int)props.Duration, args);
            }
        }
		
		#endregion

        #region DEBUG ZONE
        /// <summary>
        /// Each easing family is chosen by easingType. Within a family, In and InOut are matched
        /// explicitly, and every other behavior value returns the Out variant. Linear ignores the
        /// behavior, and a type not listed here also returns Linear.EaseNone. For example, Cubic
        /// with In gives Cubic.EaseIn, while Cubic with any non-In, non-InOut value gives
        /// Cubic.EaseOut.
        /// </summary>
        public static EaseDelegate DebugGetEasing(CombatTextEasingTypes easingType, CombatTextEasingBehaviorTypes easingBehavior)
        {
            switch (easingType)
            {
                case CombatTextEasingTypes.Back:
                {
                    if (easingBehavior == CombatTextEasingBehaviorTypes.In)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Back.EaseIn;
                    }
                    else if (easingBehavior == CombatTextEasingBehaviorTypes.InOut)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Back.EaseInOut;
                    }
                    else
                    {
                        // Default to? Out
                        return Ixtarex.Engine.UI.Animation.Easing.Back.EaseOut;
                    }
                }
                case CombatTextEasingTypes.Bounce:
                {
                    if (easingBehavior == CombatTextEasingBehaviorTypes.In)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Bounce.EaseIn;
                    }
                    else if (easingBehavior == CombatTextEasingBehaviorTypes.InOut)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Bounce.EaseInOut;
                    }
                    else
                    {
                        // Default to? Out
                        return Ixtarex.Engine.UI.Animation.Easing.Bounce.EaseOut;
                    }
                }
                case CombatTextEasingTypes.Circular:
                {
                    if (easingBehavior == CombatTextEasingBehaviorTypes.In)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Circular.EaseIn;
                    }
                    else if (easingBehavior == CombatTextEasingBehaviorTypes.InOut)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Circular.EaseInOut;
                    }
                    else
                    {
                        // Default to? Out
                        return Ixtarex.Engine.UI.Animation.Easing.Circular.EaseOut;
                    }
                }
                case CombatTextEasingTypes.Cubic:
                {
                    if (easingBehavior == CombatTextEasingBehaviorTypes.In)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Cubic.EaseIn;
                    }
                    else if (easingBehavior == CombatTextEasingBehaviorTypes.InOut)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Cubic.EaseInOut;
                    }
                    else
                    {
                        // Default to? Out
                        return Ixtarex.Engine.UI.Animation.Easing.Cubic.EaseOut;
                    }
                }
                case CombatTextEasingTypes.Elastic:
                {
                    if (easingBehavior == CombatTextEasingBehaviorTypes.In)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Elastic.EaseIn;
                    }
                    else if (easingBehavior == CombatTextEasingBehaviorTypes.InOut)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Elastic.EaseInOut;
                    }
                    else
                    {
                        // Default to? Out
                        return Ixtarex.Engine.UI.Animation.Easing.Elastic.EaseOut;
                    }
                }
                case CombatTextEasingTypes.Exponential:
                {
                    if (easingBehavior == CombatTextEasingBehaviorTypes.In)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn;
                    }
                    else if (easingBehavior == CombatTextEasingBehaviorTypes.InOut)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseInOut;
                    }
                    else
                    {
                        // Default to? Out
                        return Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseOut;
                    }
                }
                case CombatTextEasingTypes.Linear:
                {
                    // Linear has a single curve, so easingBehavior is not consulted.
                    return Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone;
                }
                case CombatTextEasingTypes.Quadratic:
                {
                    if (easingBehavior == CombatTextEasingBehaviorTypes.In)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Quadratic.EaseIn;
                    }
                    else if (easingBehavior == CombatTextEasingBehaviorTypes.InOut)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Quadratic.EaseInOut;
                    }
                    else
                    {
                        // Default to? Out
                        return Ixtarex.Engine.UI.Animation.Easing.Quadratic.EaseOut;
                    }
                }
                case CombatTextEasingTypes.Quartic:
                {
                    if (easingBehavior == CombatTextEasingBehaviorTypes.In)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Quartic.EaseIn;
                    }
                    else if (easingBehavior == CombatTextEasingBehaviorTypes.InOut)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Quartic.EaseInOut;
                    }
                    else
                    {
                        // Default to? Out
                        return Ixtarex.Engine.UI.Animation.Easing.Quartic.EaseOut;
                    }
                }
                case CombatTextEasingTypes.Quintic:
                {
                    if (easingBehavior == CombatTextEasingBehaviorTypes.In)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Quintic.EaseIn;
                    }
                    else if (easingBehavior == CombatTextEasingBehaviorTypes.InOut)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Quintic.EaseInOut;
                    }
                    else
                    {
                        // Default to? Out
                        return Ixtarex.Engine.UI.Animation.Easing.Quintic.EaseOut;
                    }
                }
                case CombatTextEasingTypes.Sine:
                {
                    if (easingBehavior == CombatTextEasingBehaviorTypes.In)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Sine.EaseIn;
                    }
                    else if (easingBehavior == CombatTextEasingBehaviorTypes.InOut)
                    {
                        return Ixtarex.Engine.UI.Animation.Easing.Sine.EaseInOut;
                    }
                    else
                    {
                        // Default to? Out
                        return Ixtarex.Engine.UI.Animation.Easing.Sine.EaseOut;
                    }
                }
                default:
                // Falls out of the switch to the final return, so an unmatched type gets the same
                // easing as Linear.
                break;
            }

            return Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone;
        }
        #endregion
        #endregion

	}
}

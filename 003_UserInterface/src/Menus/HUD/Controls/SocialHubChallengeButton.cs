/*
 * Builds a clickable mission card for the social hub. The card shows an objective title and
 * description or, once a mission is complete, a reward preview with a claim button. The
 * constructor assembles a fixed display tree under mc_holder and wires touch events on mc_content
 * to tweens that scale and offset mc_holder, so its content stays centred. Every animation method
 * first kills all running tweens, so only one tween drives the holder at a time. Setting RewardVo
 * redraws the preview through RefreshReward, and HasUnclaimedChallange switches between the
 * objective and claim layouts. The FastAccess region maps member names to integer tokens and reads
 * or writes members by token, passing unknown names and higher levels to the base class.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GearItem;
using UserInterface.Controls.Tutorial;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
    /// <summary>
    /// Implements IHasRedDot through ShowRedDot and AssetRedDot, and IFastAccess through the
    /// explicit token methods at the end. Both layouts live in one display tree built once in the
    /// constructor and are switched by visibility rather than rebuilt.
    /// </summary>
    internal class SocialHubChallengeButton : Control, IHasRedDot, IFastAccess
    {
        #region public members

        /// <summary>
        /// Forwards to the description field's string ID, so the shown text comes from whatever the
        /// field resolves for that ID. Description below writes the same field's text directly.
        /// </summary>
        public string DescriptionID
        {
            get
            {
                return tf_description.StringID;
            }
            set
            {
                tf_description.StringID = value;
            }
        }

        /// <summary>
        /// Reads and writes the description field's text directly, bypassing the string ID. The
        /// field is hidden while HasUnclaimedChallange is true.
        /// </summary>
        public string Description
        {
            get
            {
                return tf_description.Text;
            }
            set
            {
                tf_description.Text = value;
            }
        }

        /// <summary>
        /// Assigning only replaces the field reference. Nothing is added to or removed from the
        /// display list here, and HasUnclaimedChallange and DisplayPulse act on whatever object the
        /// field holds when they run.
        /// </summary>
        public SimpleButton ClaimButton
        {
            get
            {
                return btn_claim;
            }
            set
            {
                btn_claim = value;
            }
        }

        /// <summary>
        /// Exposes the near-transparent hit rectangle. As with ClaimButton, assigning only swaps
        /// the reference that HasUnclaimedChallange and DisplayPulse use.
        /// </summary>
        public Sprite ChallengeButton
        {
            get
            {
                return mc_hitzone;
            }
            set
            {
                mc_hitzone = value;
            }
        }

        public bool HasUnclaimedChallange
        {
            // Reports the claim button's visibility, so a visibility change made to the button
            // through ClaimButton is reflected here too.
            get
            {
                return btn_claim.Visible;
            }
            // Switches between the claim view and the objective view. The claim view shows the
            // reward, the completion text, the claim button and the alternate frame. The objective
            // view shows the hit zone, the title and description, and turns on mouse input and
            // touch animation. RefreshReward also sets mc_rewardHolder.Visible from RewardVo, so
            // whichever of the two runs last decides whether the reward shows.
            set
            {
                mc_rewardHolder.Visible = tf_missionComplete.Visible = btn_claim.Visible = value;
                mc_hitzone.Visible = !value;
                // While claimable, the animation methods still kill any running tween on a touch,
                // but they start no new one.
                AnimateOnMouseEvents = !value;
                tf_description.Visible = !value;
                tf_title.Visible = !value;
                MouseEnabled = !value;
                // The frame image is the only visual that changes between the two states rather
                // than being shown or hidden.
                mc_background.Img = value ? Assets.menuSocialHub.socialHub_frame_missions_02 : Assets.menuSocialHub.socialHub_frame_missions;
            }
        }

        public bool ShowRedDot
        {
            get
            {
                return mc_news.Visible;
            }
            set
            {
                // Returning on an unchanged value keeps repeated assignments from restarting the
                // red dot animation or releasing it twice.
                if (mc_news.Visible == value) return;
                mc_news.Visible = value;

                if (mc_news.Visible)
                {
                    mc_news.PlayAnimation();
                }
                else
                {
                    mc_news.ReleaseAnimation();
                }
            }
        }

        /// <summary>
        /// When null, the press and release animations measure mc_holder's own bounds in this
        /// control's space. Setting a rectangle fixes the values used in the offset calculation.
        /// </summary>
        public Rectangle? AnimationBounds { get; set; }

        /// <summary>
        /// Replacing the icon only changes which NewsIcon ShowRedDot toggles. The new icon is not
        /// added to mc_holder here.
        /// </summary>
        public NewsIcon AssetRedDot
        {
            get
            {
                return mc_news;
            }
            set
            {
                mc_news = value;
            }
        }

        public RewardVO RewardVo
        {
            get
            {
                return _rewardVo;
            }
            set
            {
                // Every assignment redraws the reward preview immediately, including null or the
                // same object.
                _rewardVo = value;
                RefreshReward();
            }
        }

        /// <summary>
        /// Press and release durations are passed straight to TweenLite.To as the length of each
        /// tween.
        /// </summary>
        public int PressAnimationDuration { get; set; } = 200;

        public int ReleaseAnimationDuration { get; set; } = 80;

        public int OverAnimationDuration { get; set; } = 200;

        public int OutAnimationDuration { get; set; } = 80;

        /// <summary>
        /// A press scale below 1 shrinks the holder while pressed. ReleaseAnimationScale above 1
        /// grows it slightly past rest size on release.
        /// </summary>
        public float PressAnimationScale { get; set; } = 0.95f;

        public float ReleaseAnimationScale { get; set; } = 1.05f;
        #endregion

        #region private/protected members

        /// <summary>
        /// Gate for starting new tweens. HasUnclaimedChallange clears it while the claim layout is
        /// shown and sets it again for the objective layout.
        /// </summary>
        bool AnimateOnMouseEvents = true;

        /// <summary>
        /// Every animation method kills all four before starting its own, so this class never
        /// leaves two of its tweens driving mc_holder together. The press and release completion
        /// callbacks null their fields, so a finished tween is not killed again.
        /// </summary>
        protected ITween tween_press;
        protected ITween tween_release;
        protected ITween tween_over;
        protected ITween tween_out;

        private RewardVO _rewardVo;
        /// <summary>
        /// Root of everything animated. The tweens scale and move this sprite, so content, claim
        /// button and red dot all move together.
        /// </summary>
        private Sprite mc_holder;
        private SimpleButton btn_claim;
        private Sprite mc_hitzone;
        private NewsIcon mc_news;
        private BitmapBase mc_background;
        /// <summary>
        /// Holds the background, texts, reward preview and hit zone, and receives the touch
        /// handlers. The claim button and red dot are its siblings under mc_holder, not its
        /// children.
        /// </summary>
        private Sprite mc_content;
        /// <summary>
        /// Container for the reward preview. RefreshReward decides which of its children show and
        /// where the amount text sits.
        /// </summary>
        private Sprite mc_rewardHolder;
        private BitmapBase mc_rewardIcon;
        private ChampionPortraitItem mc_portrait;
        private GearFullInfoItem mc_gearItem;
        private TextBase tf_rewardAmount;
        private BitmapBase mc_currencyBackground;
        private TextBase tf_description;
        private TextBase tf_title;
        private SpriteSheetAnimation mc_frameAnimation;
        /// <summary>
        /// Created by DisplayPulse and cleared by RemovePulse; it is null while no pulse has been
        /// added.
        /// </summary>
        private TutorialHighlight mc_pulse;
        private TextBase tf_missionComplete;

        /// <summary>
        /// Built lazily by awg on its first call. It maps each member's type-qualified name to a
        /// token from 1 to 38.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion

        /// <summary>
        /// Builds the tree in a fixed order. Child order sets drawing order, so inside mc_content
        /// the hit zone, added after the texts, lies over them. The claim button and red dot, added
        /// to mc_holder after mc_content, lie over all content.
        /// </summary>
        public SocialHubChallengeButton() : base()
        {
            mc_holder = new Sprite();
            mc_holder.Name = "mc_holder";
            this.AddChild(mc_holder);
            mc_content = new Sprite();
            mc_content.Name = "mc_content";
            mc_holder.AddChild(mc_content);
            // Starts with the objective frame. HasUnclaimedChallange swaps between this image and
            // the alternate frame.
            mc_background = new BitmapBase(Assets.menuSocialHub.socialHub_frame_missions);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);
            tf_missionComplete = new TextBase();
            tf_missionComplete.Name = "tf_missionComplete";
            tf_missionComplete.X = 178;
            tf_missionComplete.Y = 30;
            tf_missionComplete.Multiline = true;
            tf_missionComplete.Width = 250;
            tf_missionComplete.Height = 90;
            tf_missionComplete.FontName = "BebasNeue";
            tf_missionComplete.FontSize = 42;
            tf_missionComplete.Align = TextFormatAlign.Right;
            tf_missionComplete.TextColor = 0xEAECF6;
            tf_missionComplete.AntiSpillType = AntiSpillType.Outer;
            tf_missionComplete.IsUpperCase = true;
            tf_missionComplete.StringID = "menu.main_mission_complete";
            tf_missionComplete.Filters = TextColors.LightSkyBlueShadowLarge;
            mc_content.AddChild(tf_missionComplete);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.MouseEnabled = false;
            tf_title.X = 40;
            tf_title.Y = 3;
            tf_title.Multiline = false;
            tf_title.Width = 380;
            tf_title.Height = 90;
            tf_title.FontName = "Roboto";
            tf_title.FontSize = 30;
            tf_title.Align = TextFormatAlign.Right;
            tf_title.TextColor = 0xEAECF6;
            tf_title.AntiSpillType = AntiSpillType.Outer;
            tf_title.IsUpperCase = true;
            tf_title.StringID = "menu.main_mission_objectives";
            mc_content.AddChild(tf_title);
            tf_description = new TextBase();
            tf_description.Name = "tf_description";
            tf_description.MouseEnabled = false;
            tf_description.X = 40;
            tf_description.Y = 65;
            tf_description.Multiline = true;
            tf_description.Width = 380;
            tf_description.Height = 90;
            tf_description.FontName = "Roboto";
            tf_description.FontSize = 30;
            tf_description.Align = TextFormatAlign.Right;
            tf_description.TextColor = 0x8AAEEA;
            tf_description.AntiSpillType = AntiSpillType.Both;
            mc_content.AddChild(tf_description);
            // Starts hidden. RefreshReward and HasUnclaimedChallange both set its visibility
            // later.
            mc_rewardHolder = new Sprite();
            mc_rewardHolder.Name = "mc_rewardHolder";
            mc_rewardHolder.X = 40;
            mc_rewardHolder.Y = 35;
            mc_rewardHolder.Visible = false;
            mc_content.AddChild(mc_rewardHolder);
            // Framed backdrop shown behind currency-style rewards and hidden for shard, essence,
            // champion and gear rewards.
            mc_currencyBackground = new BitmapBase(Assets.commonMisc.frame_reward);
            mc_currencyBackground.Name = "mc_currencyBackground";
            mc_currencyBackground.ScaleX = mc_currencyBackground.ScaleY = 0.65f;
            mc_currencyBackground.X = -14;
            mc_currencyBackground.Y = -8;
            mc_rewardHolder.AddChild(mc_currencyBackground);
            // Its image, size and centring are set per reward type in RefreshReward.
            mc_rewardIcon = new BitmapBase();
            mc_rewardIcon.Name = "mc_rewardIcon";
            mc_rewardIcon.ScaleX = mc_rewardIcon.ScaleY = 0.7f;
            mc_rewardIcon.X = 71;
            mc_rewardIcon.Y = 67;
            mc_rewardHolder.AddChild(mc_rewardIcon);
            // Shown only for champion rewards, with the champion taken from the reward VO.
            mc_portrait = new ChampionPortraitItem();
            mc_portrait.Name = "mc_portrait";
            mc_portrait.ScaleX = 0.7f;
            mc_portrait.ScaleY = 0.7f;
            mc_portrait.X = 88;
            mc_portrait.Y = 82;
            mc_portrait.Visible = false;
            mc_portrait.UseTapEvent = true;
            mc_rewardHolder.AddChild(mc_portrait);
            // Shown only for gear rewards, with the gear taken from the reward VO.
            mc_gearItem = new GearFullInfoItem();
            mc_gearItem.Name = "mc_gearItem";
            mc_gearItem.ScaleX = mc_gearItem.ScaleY = 0.75f;
            mc_gearItem.X = 5;
            mc_gearItem.Visible = false;
            mc_rewardHolder.AddChild(mc_gearItem);
            // RefreshReward moves and realigns this field per reward type, so the position set
            // here is only the starting one.
            tf_rewardAmount = new TextBase();
            tf_rewardAmount.Name = "tf_rewardAmount";
            tf_rewardAmount.MouseEnabled = false;
            tf_rewardAmount.X = -10;
            tf_rewardAmount.Y = 125;
            tf_rewardAmount.FontName = "BebasNeue";
            tf_rewardAmount.FontSize = 40;
            tf_rewardAmount.Width = 140;
            tf_rewardAmount.Align = TextFormatAlign.Center;
            mc_rewardHolder.AddChild(tf_rewardAmount);
            // Drawn from the background's bounds in this control's coordinates, so it must be
            // created after the background is in the tree. An alpha of 0.001 keeps the rectangle
            // nearly invisible over the card.
            mc_hitzone = Utilities.Draw.DrawRectangle(mc_background.GetBounds(this), 0, null);
            mc_hitzone.Name = "mc_hitzone";
            mc_hitzone.Alpha = 0.001f;
            mc_content.AddChild(mc_hitzone);
            // Hidden until HasUnclaimedChallange is set to true.
            btn_claim = new SimpleButton(Assets.commonButton.btn_large_orange, true, 0.74f);
            btn_claim.Name = "btn_claim";
            btn_claim.X = 300;
            btn_claim.Y = 168;

            btn_claim.AssetBackground.ScaleX = 0.47f;
            btn_claim.AssetBackground.ScaleY = 0.47f;
            btn_claim.HeightBoundRatio = 0.74f;
            btn_claim.Center();
            btn_claim.Visible = false;
            btn_claim.LabelID = "menu.common_btn_claim";
            btn_claim.Textfield.Filters = TextColors.BasicShadow;
            btn_claim.Textfield.Width = 230;
            btn_claim.Textfield.X = -113;
            btn_claim.Textfield.Y = -13;

            btn_claim.Textfield.FontSize = 40;
            btn_claim.SfxTouchEnd = "sfx_ui_button_claim_reward";
            // The sprite sheet effect goes inside the claim button's content, so it moves, shows
            // and hides with the button.
            mc_frameAnimation = new SpriteSheetAnimation(Assets.commonButton.fx_menu_collect_button, 2, 4, 50, true);
            mc_frameAnimation.Name = "mc_vfx";

            mc_frameAnimation.ScaleX = 3.75f;
            mc_frameAnimation.ScaleY = 3.5f;
            mc_frameAnimation.X = -120;
            mc_frameAnimation.Y = -68;
            mc_frameAnimation.Alpha = 0.9f;
            btn_claim.Content.AddChild(mc_frameAnimation);
            mc_holder.AddChild(btn_claim);

            // Mouse input is off on the icon and its children, so the icon does not take touches.
            mc_news = new NewsIcon(NewsIconType.New);
            mc_news.Name = "icon_news";
            mc_news.X = 450;
            mc_news.Y = 20;
            mc_news.Visible = false;
            mc_news.MouseChildren = false;
            mc_news.MouseEnabled = false;
            mc_holder.AddChild(mc_news);
            // Puts mc_holder at 0,0 and scale 1 before any touch handler is attached.
            ResetAnimation();

            // Handlers sit on mc_content, so touches on the claim button or red dot, which are
            // outside it, do not start these tweens.
            mc_content.TouchBegin += MainChallengeButton_TouchBegin;

            mc_content.TouchEnd += MainChallengeButton_TouchEnd;

            mc_content.TouchOver += MainChallengeButton_TouchOver;

            mc_content.TouchOut += MainChallengeButton_TouchOut;
        }

        /// <summary>
        /// Kills any running tween and returns the holder to rest, then detaches the four touch
        /// handlers added in the constructor.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            ResetAnimation();
            mc_content.TouchBegin -= MainChallengeButton_TouchBegin;

            mc_content.TouchEnd -= MainChallengeButton_TouchEnd;

            mc_content.TouchOver -= MainChallengeButton_TouchOver;

            mc_content.TouchOut -= MainChallengeButton_TouchOut;
        }

        /// <summary>
        /// Kills all four tweens, clears their fields and returns mc_holder to 0,0 at scale 1.
        /// Called from the constructor and Dispose; it is virtual, so a subclass can reset more
        /// state.
        /// </summary>
        protected virtual void ResetAnimation()
        {

            if (tween_press != null)
            {
                tween_press.Kill();
                tween_press = null;
            }


            if (tween_release != null)
            {
                tween_release.Kill();
                tween_release = null;
            }


            if (tween_over != null)
            {
                tween_over.Kill();
                tween_over = null;
            }


            if (tween_out != null)
            {
                tween_out.Kill();
                tween_out = null;
            }

            mc_holder.X = mc_holder.Y = 0;

            mc_holder.ScaleX = mc_holder.ScaleY = 1;
        }

        /// <summary>
        /// Shrinks the holder toward PressAnimationScale while shifting it so the scaled content
        /// stays centred. Called on touch begin and, through OverAnimation, on hover.
        /// </summary>
        protected void PressAnimation()
        {

            if (tween_press != null)
            {

                tween_press.Kill();

            }
            tween_press = null;

            if (tween_release != null)
            {

                tween_release.Kill();

            }
            tween_release = null;

            if (tween_out != null)
            {

                tween_out.Kill();

            }
            tween_out = null;

            if (tween_over != null)
            {

                tween_over.Kill();

            }
            tween_over = null;

            // Returns only after the kills, so with animation off a touch still stops any tween
            // already running.
            if (!AnimateOnMouseEvents)
                return;

            // Every press starts from scale 1 at a one-pixel offset, whatever state an earlier
            // tween stopped in.
            mc_holder.ScaleX = 1;

            mc_holder.ScaleY = 1;

            mc_holder.X = 1;

            mc_holder.Y = 1;

            // Uses AnimationBounds when set; otherwise it uses the holder's own bounds, measured
            // after the reset above.
            var bounds = AnimationBounds ?? mc_holder.GetBounds(this);

            var targetScale = PressAnimationScale;

            var targetScaleY = PressAnimationScale;

            // The offset is half of the width lost to scaling, plus a term from the left edge.
            // With a width of 480, a left edge of 0 and scale 0.95, moveX is (480 + 0) * 0.05 *
            // 0.5 = 12. The holder moves 12 right while its width shrinks by 24, so the content
            // stays centred.
            var moveX = (mc_holder.Width + bounds.Left * 2) * (1 - PressAnimationScale) * 0.5f;

            var moveY = (mc_holder.Height + bounds.Top * 2) * (1 - PressAnimationScale) * 0.5f;
            // Clears the field when the tween finishes, so a later kill does not touch a finished
            // tween.
            var onComplete = new TweenDelegate((ITween tween, Object param) =>
            {
                tween_press = null;
                return;
            });

            // Tweens mc_holder to the offset and scale computed above over PressAnimationDuration.
            tween_press = TweenLite.To(mc_holder, PressAnimationDuration, new TweenLiteArgs(moveX, moveY, targetScale, targetScaleY,
                null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, onComplete,
                null, null, null, null, null, null, null, null), int.MinValue, null);
        }

        /// <summary>
        /// Follows the same kill-then-tween pattern as PressAnimation, but toward
        /// ReleaseAnimationScale. Unlike press, it resets the holder to scale 1 at the one-pixel
        /// offset before checking AnimateOnMouseEvents. So a release with animation off still snaps
        /// the holder back to rest size.
        /// </summary>
        protected void ReleaseAnimation()
        {

            if (tween_release != null)
            {

                tween_release.Kill();
            }
            tween_release = null;

            if (tween_press != null)
            {

                tween_press.Kill();

            }
            tween_press = null;

            if (tween_out != null)
            {

                tween_out.Kill();

            }
            tween_out = null;

            if (tween_over != null)
            {

                tween_over.Kill();

            }
            tween_over = null;

            mc_holder.ScaleX = 1;

            mc_holder.ScaleY = 1;

            mc_holder.X = 1;

            mc_holder.Y = 1;

            var bounds = AnimationBounds ?? mc_holder.GetBounds(this);

            var targetScale = ReleaseAnimationScale;

            // With the default 1.05, the factor (1 - 1.05) is negative. For a width of 480 and a
            // left edge of 0, moveX = 480 * -0.05 * 0.5 = -12, so the holder moves left as it
            // grows and its centre stays put.
            var moveX = (mc_holder.Width + bounds.Left * 2) * (1 - targetScale) * 0.5f;

            var moveY = (mc_holder.Height + bounds.Top * 2) * (1 - targetScale) * 0.5f;

            if (!AnimateOnMouseEvents)
                return;

            var onComplete = new TweenDelegate((ITween tween, Object param) =>
            {
                tween_release = null;
                return;
            });

            // Uses the same scale on both axes, and its completion callback clears tween_release.
            tween_release = TweenLite.To(mc_holder, ReleaseAnimationDuration, new TweenLiteArgs(moveX, moveY, targetScale, targetScale,
                null, null, null, null, null, null, null, null, null, null, null, 0, 1, false, true, null, onComplete,
                null, null, null, null, null, null, null, null), int.MinValue, null);
        }

        /// <summary>
        /// Hover reuses the press animation unchanged, so hovering shrinks the card by
        /// PressAnimationScale over PressAnimationDuration.
        /// </summary>
        protected void OverAnimation()
        {
            PressAnimation();
        }

        /// <summary>
        /// Kills every tween and, when animation is on, tweens the holder back to 0,0 and scale 1
        /// over OutAnimationDuration. No completion callback is passed, so tween_out keeps its
        /// reference until the next animation or reset kills it.
        /// </summary>
        protected void OutAnimation()
        {

            if (tween_release != null)
            {

                tween_release.Kill();

            }
            tween_release = null;

            if (tween_press != null)
            {

                tween_press.Kill();

            }
            tween_press = null;

            if (tween_out != null)
            {

                tween_out.Kill();

            }
            tween_out = null;

            if (tween_over != null)
            {

                tween_over.Kill();

            }
            tween_over = null;

            if (!AnimateOnMouseEvents)
                return;

            tween_out = TweenLite.To(mc_holder, OutAnimationDuration, new TweenLiteArgs(0f, 0f, 1f, 1f,
                null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, null,
                null, null, null, null, null, null, null, null), int.MinValue, null);
        }

        /// <summary>
        /// The four touch handlers map events on mc_content one to one onto the animation methods:
        /// out, over, end to release and begin to press.
        /// </summary>
        void MainChallengeButton_TouchOut(Object sender, TouchEventArgs touchEvent)
        {
            OutAnimation();
        }


        void MainChallengeButton_TouchOver(Object sender, TouchEventArgs touchEvent)
        {
            OverAnimation();
        }

        void MainChallengeButton_TouchEnd(Object sender, TouchEventArgs touchEvent)
        {
            ReleaseAnimation();
        }

        void MainChallengeButton_TouchBegin(Object sender, TouchEventArgs touchEvent)
        {
            PressAnimation();
        }

        /// <summary>
        /// Adds a highlight centred on what the player should tap: the claim button when it is
        /// visible, otherwise the hit zone. Each call creates a new highlight and stores it in
        /// mc_pulse, the one RemovePulse detaches.
        /// </summary>
        public void DisplayPulse()
        {
            // Skips while a tutorial runs. If the control has no root yet, the null-conditional
            // yields null, ?? turns that into false, and the pulse is still added.
            if (this.GetRoot()?.GetBridge<TutorialBridge>().IsTutorialRunning ?? false) return;

            Vector2 center;

            // The centre is taken in this control's coordinates, the same space the pulse uses as
            // a direct child of this control. Because the pulse is not inside mc_holder, it does
            // not scale with the tweens.
            if (btn_claim.Visible)
                center = btn_claim.GetBounds(this).Center;
            else
                center = mc_hitzone.GetBounds(this).Center;

            mc_pulse = new TutorialHighlight();
            mc_pulse.Name = "mc_pulse";
            mc_pulse.X = center.X;
            mc_pulse.Y = center.Y;

            AddChild(mc_pulse);

            mc_pulse.Show();
        }

        public void RemovePulse()
        {
            // Does nothing when no pulse exists or it has no parent; the field is cleared either
            // way.
            mc_pulse?.Parent?.RemoveChild(mc_pulse);
            mc_pulse = null;
        }

        /// <summary>
        /// Redraws the reward preview from RewardVo. There are two layouts: a framed, centred
        /// currency layout and an unframed, right-aligned item layout. Each reward type picks its
        /// icon, size and amount position.
        /// </summary>
        public void RefreshReward()
        {
            // When RewardVo is null, the whole preview is hidden and its children are left as they
            // were.
            mc_rewardHolder.Visible = RewardVo != null;
            if (RewardVo != null)
            {
                // Resets every element to hidden and the amount to shown, so each case only turns
                // on what its type uses. Essence, for example, never shows the currency frame,
                // because nothing turns it back on.
                mc_portrait.Visible = false;
                mc_gearItem.Visible = false;
                mc_rewardIcon.Visible = false;
                tf_rewardAmount.Visible = true;
                mc_currencyBackground.Visible = false;

                // Cases that end in return finish their own layout. Energy, Hard and PlayerXP
                // break instead and fall to the generic sizing after the switch. So does any
                // reward type without a case, which keeps whatever image the icon already had.
                switch (RewardVo.Type)
                {
                    case RewardType.PvpCurrency:
                        mc_rewardIcon.Img = Assets._loaded.Pvp;
                        // The icon is sized to a 145 square and centred at that size, and only
                        // afterwards is the height set to 147.
                        mc_rewardIcon.Bitmap.Width = 145;
                        mc_rewardIcon.Bitmap.Height = 145;
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Bitmap.Height = 147;
                        mc_rewardIcon.Visible = true;
                        mc_currencyBackground.Visible = true;
                        // Currency layout: the amount is centred under the framed icon at (-15,
                        // 122).
                        tf_rewardAmount.Text = Utilities.TextUtilities.FormatNumber(RewardVo.Amount, 4, 2, 1);
                        tf_rewardAmount.X = -15;
                        tf_rewardAmount.Y = 122;
                        tf_rewardAmount.Align = TextFormatAlign.Center;
                        return;

                    case RewardType.Energy:
                        // Energy takes its icon path from the VO itself, not from a fixed asset.
                        mc_rewardIcon.Img = RewardVo.IconPath;
                        mc_currencyBackground.Visible = true;
                        tf_rewardAmount.Text = Utilities.TextUtilities.FormatNumber(RewardVo.Amount, 4, 2, 1);
                        tf_rewardAmount.X = -15;
                        tf_rewardAmount.Y = 122;
                        tf_rewardAmount.Align = TextFormatAlign.Center;
                        break;

                    case RewardType.Hard:
                        mc_rewardIcon.Img = Assets._loaded.icon_hard;
                        mc_currencyBackground.Visible = true;
                        tf_rewardAmount.Text = Utilities.TextUtilities.FormatNumber(RewardVo.Amount, 4, 2, 1);
                        tf_rewardAmount.X = -15;
                        tf_rewardAmount.Y = 122;
                        tf_rewardAmount.Align = TextFormatAlign.Center;
                        break;

                    case RewardType.Soft:
                        mc_rewardIcon.Img = Assets._loaded.icon_soft;
                        mc_rewardIcon.Bitmap.Width = 145;
                        mc_rewardIcon.Bitmap.Height = 145;
                        mc_rewardIcon.Center();
                        // After centring, the bitmap is moved 2 pixels up and left.
                        mc_rewardIcon.Bitmap.X -= 2;
                        mc_rewardIcon.Bitmap.Y -= 2;
                        mc_rewardIcon.Bitmap.Height = 147;
                        mc_rewardIcon.Visible = true;
                        mc_currencyBackground.Visible = true;
                        tf_rewardAmount.Text = Utilities.TextUtilities.FormatNumber(RewardVo.Amount, 4, 2, 1);
                        tf_rewardAmount.X = -15;
                        tf_rewardAmount.Y = 122;
                        tf_rewardAmount.Align = TextFormatAlign.Center;
                        return;

                    case RewardType.PlayerXP:
                        mc_rewardIcon.Img = Assets._loaded.icon_doubleXP;
                        mc_currencyBackground.Visible = true;
                        tf_rewardAmount.Text = Utilities.TextUtilities.FormatNumber(RewardVo.Amount, 4, 2, 1);
                        tf_rewardAmount.X = -15;
                        tf_rewardAmount.Y = 122;
                        tf_rewardAmount.Align = TextFormatAlign.Center;
                        break;

                    case RewardType.SummoningStone:
                    case RewardType.RareStone:
                    case RewardType.LegendaryStone:
                    case RewardType.FireStone:
                    case RewardType.WaterStone:
                    case RewardType.NatureStone:
                    case RewardType.LightDarkStone:
                        // Stone icons are looked up by reward Id and prefixed with the
                        // loaded-assets folder. They use a larger 170 square.
                        mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(RewardVo.Id);
                        mc_rewardIcon.Bitmap.Width = 170;
                        mc_rewardIcon.Bitmap.Height = 170;
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Bitmap.Height = 172;
                        mc_rewardIcon.Visible = true;
                        mc_currencyBackground.Visible = true;
                        tf_rewardAmount.Text = Utilities.TextUtilities.FormatNumber(RewardVo.Amount, 4, 2, 1);
                        tf_rewardAmount.X = -15;
                        tf_rewardAmount.Y = 122;
                        tf_rewardAmount.Align = TextFormatAlign.Center;
                        return;

                    case RewardType.Shard:
                        mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(RewardVo.Id);
                        mc_rewardIcon.Bitmap.Width = 150;
                        mc_rewardIcon.Bitmap.Height = 150;
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Bitmap.Height = 152;
                        mc_rewardIcon.Visible = true;
                        // Item layout: there is no frame, and the amount is right-aligned lower
                        // down at (-10, 150).
                        mc_currencyBackground.Visible = false;
                        tf_rewardAmount.Text = Utilities.TextUtilities.FormatNumber(RewardVo.Amount, 4, 2, 1);
                        tf_rewardAmount.Align = TextFormatAlign.Right;
                        tf_rewardAmount.X = -10;
                        tf_rewardAmount.Y = 150;
                        return;

                    case RewardType.Essence:
                        mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(RewardVo.Id);
                        mc_rewardIcon.Bitmap.Width = 140;
                        mc_rewardIcon.Bitmap.Height = 140;
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Bitmap.Height = 142;
                        mc_rewardIcon.Visible = true;
                        tf_rewardAmount.Text = Utilities.TextUtilities.FormatNumber(RewardVo.Amount, 4, 2, 1);
                        tf_rewardAmount.Align = TextFormatAlign.Right;
                        tf_rewardAmount.X = -10;
                        tf_rewardAmount.Y = 150;
                        return;

                    case RewardType.Champion:
                        // Champion rewards show the portrait instead of an icon and keep the item
                        // layout for the amount.
                        mc_portrait.ChampionVO = RewardVo.ChampionVO;
                        mc_portrait.Visible = true;
                        tf_rewardAmount.Text = Utilities.TextUtilities.FormatNumber(RewardVo.Amount, 4, 2, 1);
                        tf_rewardAmount.Align = TextFormatAlign.Right;
                        tf_rewardAmount.X = -10;
                        tf_rewardAmount.Y = 150;
                        return;

                    case RewardType.Gear:
                        // Gear rewards show the gear item instead of an icon, with the same item
                        // layout.
                        mc_gearItem.GearVO = RewardVo.GearVO;
                        mc_gearItem.Visible = true;
                        tf_rewardAmount.Text = Utilities.TextUtilities.FormatNumber(RewardVo.Amount, 4, 2, 1);
                        tf_rewardAmount.Align = TextFormatAlign.Right;
                        tf_rewardAmount.X = -10;
                        tf_rewardAmount.Y = 150;
                        return;

                    case RewardType.GuildCurrency:
                        mc_rewardIcon.Img = Assets._loaded.GuildCurrency_small;
                        mc_rewardIcon.Bitmap.Width = 145;
                        mc_rewardIcon.Bitmap.Height = 145;
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Bitmap.X -= 2;
                        mc_rewardIcon.Bitmap.Y -= 2;
                        mc_rewardIcon.Bitmap.Height = 147;
                        mc_rewardIcon.Visible = true;
                        mc_currencyBackground.Visible = true;
                        tf_rewardAmount.Text = Utilities.TextUtilities.FormatNumber(RewardVo.Amount, 4, 2, 1);
                        tf_rewardAmount.X = -15;
                        tf_rewardAmount.Y = 122;
                        tf_rewardAmount.Align = TextFormatAlign.Center;
                        return;
                }

                // Generic sizing for the cases that break: the icon is shown at a 160 square,
                // centred, then given a height of 162.
                mc_rewardIcon.Visible = true;
                mc_rewardIcon.Bitmap.Width = 160;
                mc_rewardIcon.Bitmap.Height = 160;
                mc_rewardIcon.Center();
                mc_rewardIcon.Bitmap.Height = 162;
            }
        }

        #region FastAccess

        /// <summary>
        /// Level 0 addresses this class's own members. Any higher level goes to the base class's
        /// handler with the level reduced by one.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            // Tokens 1 to 23 write fields directly and skip any side effect. Token 6 sets
            // _rewardVo without a redraw, while token 38 goes through RewardVo and calls
            // RefreshReward, and token 28 redoes the layout. A value of the wrong type, or null
            // for a Boolean, Int32 or Single token, makes the cast throw. An unknown token throws
            // FastAccessException.
            switch (token)
            {
                case 1: this.tween_press = (UserInterface.Utilities.ITween)value; break;
                case 2: this.tween_release = (UserInterface.Utilities.ITween)value; break;
                case 3: this.tween_over = (UserInterface.Utilities.ITween)value; break;
                case 4: this.tween_out = (UserInterface.Utilities.ITween)value; break;
                case 5: this.AnimateOnMouseEvents = (Boolean)value; break;
                case 6: this._rewardVo = (UserInterface.Bridges.PlayerProfile.VO.RewardVO)value; break;
                case 7: this.mc_holder = (Ixtarex.Engine.UI.Flash.Display.Sprite)value; break;
                case 8: this.btn_claim = (UserInterface.Controls.CommonButtons.SimpleButton)value; break;
                case 9: this.mc_hitzone = (Ixtarex.Engine.UI.Flash.Display.Sprite)value; break;
                case 10: this.mc_news = (UserInterface.Controls.CommonMisc.NewsIcon)value; break;
                case 11: this.mc_background = (UserInterface.Components.BitmapBase)value; break;
                case 12: this.mc_content = (Ixtarex.Engine.UI.Flash.Display.Sprite)value; break;
                case 13: this.mc_rewardHolder = (Ixtarex.Engine.UI.Flash.Display.Sprite)value; break;
                case 14: this.mc_rewardIcon = (UserInterface.Components.BitmapBase)value; break;
                case 15: this.mc_portrait = (UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem)value; break;
                case 16: this.mc_gearItem = (UserInterface.Controls.GearItem.GearFullInfoItem)value; break;
                case 17: this.tf_rewardAmount = (UserInterface.Components.TextBase)value; break;
                case 18: this.mc_currencyBackground = (UserInterface.Components.BitmapBase)value; break;
                case 19: this.tf_description = (UserInterface.Components.TextBase)value; break;
                case 20: this.tf_title = (UserInterface.Components.TextBase)value; break;
                case 21: this.mc_frameAnimation = (UserInterface.Controls.CommonMisc.SpriteSheetAnimation)value; break;
                case 22: this.mc_pulse = (UserInterface.Controls.Tutorial.TutorialHighlight)value; break;
                case 23: this.tf_missionComplete = (UserInterface.Components.TextBase)value; break;
                case 24: this.DescriptionID = (System.String)value; break;
                case 25: this.Description = (System.String)value; break;
                case 26: this.ClaimButton = (UserInterface.Controls.CommonButtons.SimpleButton)value; break;
                case 27: this.ChallengeButton = (Ixtarex.Engine.UI.Flash.Display.Sprite)value; break;
                case 28: this.HasUnclaimedChallange = (Boolean)value; break;
                case 29: this.ShowRedDot = (Boolean)value; break;
                case 30: this.AnimationBounds = (System.Nullable<Ixtarex.Engine.UI.Flash.Geom.Rectangle>)value; break;
                case 31: this.PressAnimationDuration = (System.Int32)value; break;
                case 32: this.ReleaseAnimationDuration = (System.Int32)value; break;
                case 33: this.OverAnimationDuration = (System.Int32)value; break;
                case 34: this.OutAnimationDuration = (System.Int32)value; break;
                case 35: this.PressAnimationScale = (System.Single)value; break;
                case 36: this.ReleaseAnimationScale = (System.Single)value; break;
                case 37: this.AssetRedDot = (UserInterface.Controls.CommonMisc.NewsIcon)value; break;
                case 38: this.RewardVo = (UserInterface.Bridges.PlayerProfile.VO.RewardVO)value; break;
                default: throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Reads members with the same token numbers as SetFastValue. Boolean, Int32, Single and
        /// nullable values come back boxed, and unknown tokens throw FastAccessException.
        /// </summary>
        Object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0) return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            switch (token)
            {
                case 1: return this.tween_press;
                case 2: return this.tween_release;
                case 3: return this.tween_over;
                case 4: return this.tween_out;
                case 5: return this.AnimateOnMouseEvents;
                case 6: return this._rewardVo;
                case 7: return this.mc_holder;
                case 8: return this.btn_claim;
                case 9: return this.mc_hitzone;
                case 10: return this.mc_news;
                case 11: return this.mc_background;
                case 12: return this.mc_content;
                case 13: return this.mc_rewardHolder;
                case 14: return this.mc_rewardIcon;
                case 15: return this.mc_portrait;
                case 16: return this.mc_gearItem;
                case 17: return this.tf_rewardAmount;
                case 18: return this.mc_currencyBackground;
                case 19: return this.tf_description;
                case 20: return this.tf_title;
                case 21: return this.mc_frameAnimation;
                case 22: return this.mc_pulse;
                case 23: return this.tf_missionComplete;
                case 24: return this.DescriptionID;
                case 25: return this.Description;
                case 26: return this.ClaimButton;
                case 27: return this.ChallengeButton;
                case 28: return this.HasUnclaimedChallange;
                case 29: return this.ShowRedDot;
                case 30: return this.AnimationBounds;
                case 31: return this.PressAnimationDuration;
                case 32: return this.ReleaseAnimationDuration;
                case 33: return this.OverAnimationDuration;
                case 34: return this.OutAnimationDuration;
                case 35: return this.PressAnimationScale;
                case 36: return this.ReleaseAnimationScale;
                case 37: return this.AssetRedDot;
                case 38: return this.RewardVo;
                default: throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Synchronized locks on the type, so concurrent first calls build the map only once. The
        /// new modifier hides the base class's method of the same name.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static new int awg(FastTokenKey fastTokenKey, int level)
        {
            // The map is filled on the first call only. Later calls go straight to the lookup.
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>();
                // These token numbers must stay in step with the switch cases in SetFastValue and
                // GetFastValue. Adding a duplicate key throws.
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "tween_press"), 1);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "tween_release"), 2);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "tween_over"), 3);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "tween_out"), 4);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "AnimateOnMouseEvents"), 5);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "_rewardVo"), 6);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "mc_holder"), 7);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "btn_claim"), 8);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "mc_hitzone"), 9);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "mc_news"), 10);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "mc_background"), 11);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "mc_content"), 12);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "mc_rewardHolder"), 13);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "mc_rewardIcon"), 14);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "mc_portrait"), 15);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "mc_gearItem"), 16);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "tf_rewardAmount"), 17);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "mc_currencyBackground"), 18);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "tf_description"), 19);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "tf_title"), 20);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "mc_frameAnimation"), 21);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "mc_pulse"), 22);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "tf_missionComplete"), 23);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "DescriptionID"), 24);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "Description"), 25);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "ClaimButton"), 26);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "ChallengeButton"), 27);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "HasUnclaimedChallange"), 28);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "ShowRedDot"), 29);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "AnimationBounds"), 30);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "PressAnimationDuration"), 31);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "ReleaseAnimationDuration"), 32);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "OverAnimationDuration"), 33);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "OutAnimationDuration"), 34);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "PressAnimationScale"), 35);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "ReleaseAnimationScale"), 36);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "AssetRedDot"), 37);
                __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.SocialHubChallengeButton", "RewardVo"), 38);
            }
            int result;
            // On a miss, the lookup moves to Control's resolver with level + 1.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                result = Control.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                // On a hit, the level goes into the bits from 24 up and the token stays in the low
                // bits. For example, token 28 at level 2 gives 28 | (2 << 24) = 33554460.
                result |= (level << 24);
            }
            return result;
        }

        #endregion
    }
}

/*
 * Shows a character introduction overlay in which two cinematic stripes and a tilted name title
 * slide in from opposite edges of the screen, creep to rest, then slide out. On its first addition
 * to the stage the sprite builds the three children at the viewport's size and stores their rest X
 * positions through the three X properties. Animate must run after that. It chains PlaySlideIn,
 * PlayHangIn and PlaySlideOut through tween onComplete callbacks that share one cancellation
 * token. AnimationComplete ends a run, either from a final timer tween or from the token's
 * cancellation event.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Utilities;
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDCharacterIntro : Sprite
    {
        /// <summary>
        /// Animate sets this to true and AnimationComplete clears it. While it is true, the X
        /// setters only store values and the debug triggers do nothing.
        /// </summary>
        public bool IsAnimating { get; set; }

        public string CharacterName
        {
            // tf_characterName is created only in AddedToStageHandler, so this property can be
            // used only after the sprite has been added to the stage.
            get { return tf_characterName.StringID; }
            set { tf_characterName.StringID = value; }
        }

        // Easing Animation properties
        public Action OnComplete { get; set; }

        /// <summary>
        /// This holds the token from the latest Animate call. Every tween in all three phases is
        /// registered against it.
        /// </summary>
        private TweenCancellationToken _cancellationToken;
        /// <summary>
        /// DurationDelay staggers the tweens. During slide-in and slide-out the bottom stripe waits
        /// one delay and the name waits two. During hang-in both of them wait one.
        /// </summary>
        public int DurationDelay { get; set; } = 200;
        public int DurationSlideIn { get; set; } = 250;
        public int DurationHangIn { get; set; } = 4000;
        public int DurationSlideOut { get; set; } = 250;
        /// <summary>
        /// This is a fraction of the gap between the viewport's right edge and BottomStripeX. For
        /// example, with a right edge of 1920 and BottomStripeX at 0, distance = 1920 * 0.02 =
        /// 38.4.
        /// </summary>
        public float DistanceHangIn { get; set; } = 0.02f;

        // Debug Properties
        private float _textFieldX;
        /// <summary>
        /// Phase methods read this value when they create their tweens, so a change made during a
        /// run affects the phases that have not started yet.
        /// </summary>
        public float TextFieldX
        {
            get { return _textFieldX; }
            set
            {
                _textFieldX = value;
                if (!IsAnimating) tf_characterName.X = _textFieldX;
            }
        }

        private float _topStripeX;
        public float TopStripeX
        {
            get { return _topStripeX; }
            set
            {
                _topStripeX = value;
                if (!IsAnimating) mc_topStripe.X = _topStripeX;
            }
        }

        private float _bottomStripeX;
        public float BottomStripeX
        {
            get { return _bottomStripeX; }
            set
            {
                _bottomStripeX = value;
                if (!IsAnimating) mc_bottomStripe.X = _bottomStripeX;
            }
        }

        /// <summary>
        /// Setting any value starts a run with a fresh token that nothing else holds. Such a run
        /// can end only through its final timer tween.
        /// </summary>
        public bool DebugPlayAnimation
        {
            get { return !IsAnimating; }
            set { if (!IsAnimating) Animate(new TweenCancellationToken { }); }
        }

        /// <summary>
        /// Setting any value snaps all three children to their rest positions, but only when no run
        /// is active.
        /// </summary>
        public bool DebugPlayHanginPosition
        {
            get { return !IsAnimating; }
            set { if (!IsAnimating) DebugShowHanginPosition(); }
        }

        private TextBase tf_characterName;
        private BitmapBase mc_topStripe;
        private BitmapBase mc_bottomStripe;

        public HUDCharacterIntro()
        {
            // AddedToStageHandler removes itself after running, so adding the sprite to the stage
            // again does not rebuild the children.
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            AddedToStage -= AddedToStageHandler;
            // This converts the stage rectangle into this sprite's local space, so placement stays
            // correct wherever the sprite sits.
            var viewport = GlobalToLocal(Stage.StageRect);

            // Bottom strip
            mc_bottomStripe = new BitmapBase(commonMisc.frame_bossCinematic_bottom)
            {
                Name = "mc_bottomStripe",
                Width = viewport.Width,
            };
            // Width was set to the viewport's width. Copying ScaleX into ScaleY keeps the bitmap's
            // aspect ratio.
            mc_bottomStripe.ScaleY = mc_bottomStripe.ScaleX;
            mc_bottomStripe.Y = viewport.Bottom - mc_bottomStripe.Height;
            AddChild(mc_bottomStripe);

            // Top Strip
            mc_topStripe = new BitmapBase(commonMisc.frame_bossCinematic_top)
            {
                Name = "mc_topStripe",
                Width = viewport.Width,
            };
            mc_topStripe.ScaleY = mc_topStripe.ScaleX;
            mc_topStripe.Y = viewport.Y;
            AddChild(mc_topStripe);

            // Character Name
            tf_characterName = new TextBase
            {
                Name = "tf_characterName",
                Y = viewport.Bottom - 65,
                Width = viewport.Width - 180,
                RotationZ = -5.6f,
                FontName = "BebasNeue",
                FontSize = 160,
                TextColor = 0xD5B7FF,
                Filters = TextColors.DeepPurpleShadowLarge,
                Text = "AlexanderTheOkay",
            };
            AddChild(tf_characterName);

            // Debug properties
            TextFieldX = viewport.Width * .1f;
            TopStripeX = viewport.X;
            BottomStripeX = viewport.Right - mc_bottomStripe.Width;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            // This drops the callback, so a run that finishes or is cancelled after removal
            // notifies no one.
            OnComplete = null;
        }

        public void Animate(TweenCancellationToken ct)
        {
            // The token is stored before any tweens are made because the phase methods read this
            // field.
            _cancellationToken = ct;

            // Start in starting position
            IsAnimating = true;
            var viewport = GlobalToLocal(Stage.StageRect);
            // The run starts with every child off screen. The name sits 50 units further left than
            // its own width, the top stripe sits left of the viewport, and the bottom stripe sits
            // past the right edge.
            tf_characterName.X = viewport.X - tf_characterName.Width - 50;
            mc_topStripe.X = viewport.X - mc_topStripe.Width;
            mc_bottomStripe.X = viewport.Right;
            float distance = (viewport.Right - BottomStripeX) * DistanceHangIn;
            PlaySlideIn(distance, viewport);
            // A cancellation event routes to AnimationComplete.
            _cancellationToken.CancellationEvent += AnimationCancelHandler;
        }

        private void PlaySlideIn(float distance, Rectangle viewport)
        {
            // Each child stops short of its rest position by distance. Only the name's tween,
            // which ends last after two delays plus the slide-in, starts the next phase.
            TweenLite.To(
                mc_topStripe,
                DurationSlideIn,
                new TweenLiteArgs(
                    x: TopStripeX - distance,
                    ease: Quintic.EaseIn
                ),
                cancellationToken: _cancellationToken);

            TweenLite.To(
                mc_bottomStripe,
                DurationSlideIn,
                new TweenLiteArgs(
                    x: BottomStripeX + distance,
                    delay: DurationDelay,
                    ease: Quintic.EaseIn
                ),
                cancellationToken: _cancellationToken);

            TweenLite.To(
               tf_characterName,
               DurationSlideIn,
               new TweenLiteArgs(
                   x: TextFieldX - distance,
                   delay: DurationDelay * 2,
                   ease: Quintic.EaseIn,
                   onComplete: (tween, param) => PlayHangIn(distance, viewport)
               ),
               cancellationToken: _cancellationToken);
        }

        private void PlayHangIn(float distance, Rectangle viewport)
        {
            // Each child closes the remaining distance with a linear creep lasting DurationHangIn.
            // The name's completion starts the slide-out.
            TweenLite.To(
                mc_topStripe,
                DurationHangIn,
                new TweenLiteArgs(
                    x: TopStripeX,
                    ease: Linear.EaseNone
                ),
                cancellationToken: _cancellationToken);

            TweenLite.To(
                mc_bottomStripe,
                DurationHangIn,
                new TweenLiteArgs(
                    x: BottomStripeX,
                    delay: DurationDelay,
                    ease: Linear.EaseNone
                ),
                cancellationToken: _cancellationToken);

            TweenLite.To(
               tf_characterName,
               DurationHangIn,
               new TweenLiteArgs(
                   x: TextFieldX,
                   delay: DurationDelay,
                   ease: Linear.EaseNone,
                   onComplete: (tween, param) => PlaySlideOut(distance, viewport)
               ),
               cancellationToken: _cancellationToken);
        }

        private void PlaySlideOut(float distance, Rectangle viewport)
        {
            // The top stripe leaves to the left. The bottom stripe and the name leave past the
            // right edge.
            TweenLite.To(
                mc_topStripe,
                DurationSlideOut,
                new TweenLiteArgs(
                    x: viewport.X - mc_topStripe.Width,
                    ease: Quintic.EaseOut
                ),
                cancellationToken: _cancellationToken);

            TweenLite.To(
                mc_bottomStripe,
                DurationSlideOut,
                new TweenLiteArgs(
                    x: viewport.Right,
                    delay: DurationDelay,
                    ease: Quintic.EaseOut
                ),
                cancellationToken: _cancellationToken);

            TweenLite.To(
               tf_characterName,
               DurationSlideOut,
               new TweenLiteArgs(
                   x: viewport.Right,
                   delay: DurationDelay * 2,
                   ease: Quintic.EaseOut
               ),
               cancellationToken: _cancellationToken);

            // A tween on this sprite with no target values works as a timer. Its duration,
            // DurationDelay * 2 + DurationSlideOut, matches the name title's delay plus its
            // slide-out, so OnComplete fires once the title's slide-out has run its own length.
            TweenLite.To(
                this,
                DurationDelay * 2 + DurationSlideOut,
                new TweenLiteArgs(
                    onComplete: AnimationComplete
                ),
                cancellationToken: _cancellationToken);
        }

        private void AnimationCancelHandler(object sender, EventArgs e)
        {
            // AnimationComplete does not use its arguments, so nulls are passed.
            AnimationComplete(null, null);
        }

        private void AnimationComplete(ITween tween, object param)
        {
            // This guard lets OnComplete fire at most once per run, even if both the timer tween
            // and a cancellation reach this method.
            if (!IsAnimating) return;
            IsAnimating = false;
            // This detaches the cancel handler from the currently stored token.
            _cancellationToken.CancellationEvent -= AnimationCancelHandler;
            OnComplete?.Invoke();
        }

        public void DebugShowHanginPosition()
        {
            // This moves the children directly and ignores IsAnimating. The check happens only in
            // the DebugPlayHanginPosition setter.
            tf_characterName.X = TextFieldX;
            mc_topStripe.X = TopStripeX;
            mc_bottomStripe.X = BottomStripeX;
        }
    }
}

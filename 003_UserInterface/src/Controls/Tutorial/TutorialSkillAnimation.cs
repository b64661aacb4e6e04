using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;

namespace UserInterface.Controls.Tutorial
{
    /// <summary>
    /// A hand showing how to use a skill button, repeated until the animation is removed:
    /// StartAnimation presses the button (and drags upward from it for a directional skill),
    /// StartCancelAnimation drags from the button into its cancel zone. Root and SkillButton must
    /// be set and this sprite must be on the stage before either starts.
    /// </summary>
    public class TutorialSkillAnimation : Sprite
    {
        private const int MOVE_DURATION = 800;
        private const float DIRECTIONAL_DRAG = 250f;

        private BitmapBase mc_hand;
        private TweenLite _tween;

        public RootManager Root { get; set; }

        public HUDSkillButton SkillButton { get; set; }

        public TutorialSkillAnimation()
        {
            MouseEnabled = false;
            MouseChildren = false;

            mc_hand = new BitmapBase(menuTutorial.hud_hand);
            mc_hand.Name = "mc_hand";
            mc_hand.Visible = false;
            AddChild(mc_hand);

            RemovedFromStage += (sender, e) => StopAnimation();
        }

        public void StartAnimation()
        {
            if (SkillButton == null)
            {
                return;
            }
            Vector2 from = CenterOf(SkillButton);
            Vector2 to = SkillButton.IsDirectionalButton ? new Vector2(from.X, from.Y - DIRECTIONAL_DRAG) : from;
            Animate(from, to);
        }

        public void StartCancelAnimation()
        {
            if (SkillButton == null)
            {
                return;
            }
            Vector2 from = CenterOf(SkillButton);
            Vector2 to = SkillButton.CancelZone != null ? CenterOf(SkillButton.CancelZone) : from;
            Animate(from, to);
        }

        /// <summary>
        /// The hand lands on from pressed (scaled down), then moves to to; the move repeats.
        /// </summary>
        private void Animate(Vector2 from, Vector2 to)
        {
            StopAnimation();
            mc_hand.Visible = true;
            mc_hand.X = from.X;
            mc_hand.Y = from.Y;
            mc_hand.ScaleX = mc_hand.ScaleY = 0.8f;
            _tween = TweenLite.To(mc_hand, MOVE_DURATION, new TweenLiteArgs(x: to.X, y: to.Y, delay: MOVE_DURATION / 2, repeat: -1, cancellationToken: this));
        }

        private void StopAnimation()
        {
            if (_tween != null)
            {
                _tween.Kill();
                _tween = null;
            }
        }

        /// <summary>
        /// The middle of target's bounds in this sprite's units.
        /// </summary>
        private Vector2 CenterOf(DisplayObject target)
        {
            Rectangle bounds = target.GetBounds(this);
            return new Vector2(bounds.X + bounds.Width * 0.5f, bounds.Y + bounds.Height * 0.5f);
        }
    }
}

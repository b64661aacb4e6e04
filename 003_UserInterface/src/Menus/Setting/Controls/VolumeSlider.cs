/*
 * Horizontal volume slider whose filled track is revealed by a mask rectangle that follows the
 * handle's x position, with a gradient image ending at the handle. Setting Value and dragging both
 * resize the mask, move the gradient and reset HitRect to the handle's bounds.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.Setting.Controls
{
	[Weave] public class VolumeSlider : ScrollSliderBase
	{
		public new float Value
		{
			get { return base.Value; }
			set
			{
				base.Value = value;
				// The mask width equals the handle's x position, so a handle at x 0 gives a
				// zero-width mask whose scale is then raised to 0.001 so it never stays at zero.
				mc_mask.Width = handle.X;
				mc_gradation.X = handle.X;
				if (mc_mask.ScaleX == 0)
				{
					mc_mask.ScaleX = 0.001f;
				}
				HitRect = mc_handle.GetBounds(this);
			}
		}

		[Bind] private BitmapBase mc_track;
		[Bind] private BitmapBase mc_handle;
		[Bind] private BitmapBase mc_gradation;
		[Bind] private Sprite mc_filledTrack;
		[Bind] private Sprite mc_mask;

		public VolumeSlider() : base(new BitmapBase(UserInterface.Assets.menuSettings.settings_slider_bg_empty), new BitmapBase(UserInterface.Assets.menuSettings.settings_slider_button))
		{
			mc_track = slot as BitmapBase;
			mc_handle = handle as BitmapBase;

			mc_track.Name = "mc_track";
			mc_handle.Name = "mc_handle";

			mc_handle.Center();
			mc_track.CenterV();

			mc_filledTrack = new Sprite();
			mc_filledTrack.Name = "mc_filledTrack";
			var bg = new BitmapBase(UserInterface.Assets.menuSettings.settings_slider_bg_full);
			bg.Name = "mc_bgAsset";
			bg.CenterV();
			mc_filledTrack.AddChild(bg);
			mc_gradation = new BitmapBase(UserInterface.Assets.menuSettings.settings_slider_gradient);
			mc_gradation.Name = "mc_gradation";
			mc_gradation.CenterV();
			// The gradient bitmap is shifted left by its own width, so its right edge lies at
			// mc_gradation.X, which is the handle position.
			mc_gradation.Bitmap.X = -mc_gradation.Bitmap.Width;
			mc_filledTrack.AddChild(mc_gradation);

			// The mask covers the track bitmap's rectangle but starts 1 pixel wide, so the filled
			// track begins almost hidden.
			mc_mask = Draw.DrawRectangle(mc_track.Bitmap.X, mc_track.Bitmap.Y, mc_track.Bitmap.Width, mc_track.Bitmap.Height);
			mc_mask.Name = "mc_mask";
			mc_mask.Width = 1;
			mc_filledTrack.Mask = mc_mask;
			AddChild(mc_mask);
			AddChild(mc_filledTrack);
			// The handle is moved to the top of its parent's children so it draws above the filled
			// track and mask.
			mc_handle.Parent.SetChildIndex(mc_handle, mc_handle.Parent.NumChildren - 1);

			HitRect = mc_handle.GetBounds(this);

			YScroll = false;
		}

		protected override void GetBoundsAndMoveItAllAround()
		{
			// The handle travels from the left edge to the right edge of the track's bounds,
			// measured in this slider's coordinates.
			Rectangle bounds = slot.GetBounds(this);
			minPos = bounds.Left;
			maxPos = bounds.Right;
		}

		protected override void StartDraggingHandle(Vector2 deltaPos)
		{
			base.StartDraggingHandle(deltaPos);
			// While dragging, the mask width stays at least 1, whereas the Value setter uses
			// handle.X directly.
			mc_mask.Width = GameMath.Max(1, handle.X);
			if (mc_mask.ScaleX == 0)
			{
				mc_mask.ScaleX = 0.001f;
			}
			mc_gradation.X = handle.X;

			HitRect = mc_handle.GetBounds(this);
		}
	}
}

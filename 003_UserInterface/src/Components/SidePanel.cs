using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Config;

namespace UserInterface.Components
{
	/// <summary>
	/// Slides a content panel in from the left or right edge over 300 units, and slides it back
	/// out. Once the slide-out finishes, the panel is hidden. The panel's width comes from Bounds,
	/// which is measured from the content on the first Show if still unset. Toggle picks Show or
	/// Hide from the current visibility.
	/// </summary>
	public class SidePanel : ContainerBase
	{
		public enum SidePanelSide
		{
			Left,
			Right
		}

		protected Tween _tween;

		public SidePanelSide Side { get; set; }

		public Rectangle Bounds { get; set; }

		public SidePanel()
		{
			mc_content.Y = 102f;
		}

		public override void Show()
		{
			base.Show();
			// A zero width means Bounds was never set, so it is measured once from the content.
			if (Bounds.Width == 0)
			{
				Bounds = mc_content.GetBounds(this);
			}

			if (Side == SidePanelSide.Left)
			{
				// The content starts just past the left edge and tweens to X 0.
				mc_content.X = -Bounds.Width;
				Tween.To(mc_content, 300, new TweenProperties(new { X = 0 }));
			}
			else
			{
				mc_content.X = Config.Global.Master.Right;
				Tween.To(mc_content, 300, new TweenProperties(new { X = Config.Global.Master.Right - Bounds.Width }));
			}
		}

		public override void Hide()
		{
			if (Side == SidePanelSide.Left)
			{
				_tween = Tween.To(mc_content, 300, new TweenProperties(new { X = -mc_content.Width }));
			}
			else
			{
				_tween = Tween.To(mc_content, 300, new TweenProperties(new { X = Config.Global.Master.Right }));
			}
			// Visible becomes false only when the slide-out tween completes, not at once.
			_tween.Complete += HideCompleteHandler;
		}

		private void HideCompleteHandler(object sender)
		{
			// The handler detaches itself and clears the tween so a later Hide starts clean.
			_tween.Complete -= HideCompleteHandler;
			_tween = null;
			Visible = false;
		}

		public void Toggle()
		{
			if (Visible) Hide();
			else Show();
		}
		protected static int brp(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => brj(fastTokenKey, level);
	}
}

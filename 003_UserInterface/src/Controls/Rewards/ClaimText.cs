/*
 * Builds a "claimed" stamp: a centered glow image plus a rotated, localized label inside a holder
 * sprite. Only the holder is scaled by Animate, so the glow keeps its size while the label shrinks
 * from triple size back to normal.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Controls.Rewards {
	public class ClaimText : Sprite, IFastAccess {
		private Sprite mc_holder;
		private TextBase tf_claimed;

		#region Properties

		[AspectFastToken]
		public bool Claim {
			// Claimed state is just this sprite's visibility; there is no separate flag.
			get { return Visible; }
			set {
				Visible = value;

				// The pop-in replays on every assignment, including when the stamp is being
				// hidden.
				Animate();
			}
		}

		#endregion

		public ClaimText() {
			// Glow
			{
				BitmapBase glow = new BitmapBase(menuDaily.daily_glow);
				glow.Name = "mc_glow";
				glow.Center();

				AddChild(glow);
			}

			// Holder
			{
				mc_holder = new Sprite();
				mc_holder.Name = "mc_holder";

				AddChild(mc_holder);
			}

			// Text
			{
				tf_claimed = new TextBase();
				tf_claimed.Name = "tf_claimed";
				// An X of -100 with a width of 200 spans -100 to 100, centering the label on the
				// holder's origin.
				tf_claimed.X = -100f;
				tf_claimed.Y = 12f;
				tf_claimed.Width = 200f;
				tf_claimed.Height = 40f;
				tf_claimed.FontName = "BebasNeue";
				tf_claimed.FontSize = 50;
				tf_claimed.TextColor = 0xc4f6ff;
				tf_claimed.StringID = "menu.calendar_claimed";
				tf_claimed.RotationZ = -20f;

				mc_holder.AddChild(tf_claimed);
			}
		}

		#region Público

		public void Animate() {
			// Scale is forced to 3 first so the tween always starts from the same size, even if a
			// previous tween is still running.
			mc_holder.ScaleX = mc_holder.ScaleY = 3f;

			Tween.To(mc_holder, 350f, new { ScaleX = 1, ScaleY = 1 });
		}

		#endregion

	}
}

/*
 * A pop-up that shows a centred LogoThrobber over a blocker and keeps it spinning while it is
 * shown. Show turns the blocker on at 0.6 alpha, places the content and starts the spin. Hide and
 * Destroy both go through ClearTween, which stops the logo's spin and kills this class's own
 * _tween if one is set. Shown only records whether Show or Hide ran last, and writing DebugShow
 * calls one of them.
 */
using System.Collections.Generic;

using Ixtarex.Aspects;

using UserInterface.Components;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;

namespace UserInterface.Controls.Throbber
{
	#region Class declaration ..................................................
	public class SimpleThrobber : PopUp {
	#endregion
		#region Declarations..........................................................
		protected Tween _tween;
		protected int _currentIndex;
		protected float _newAlpha;

		#endregion

		#region References to visual assets ......................................
		LogoThrobber mc_logoThrobber;
		#endregion
		#region Public references ................................................
		
		public bool Shown
		{
			get; set;
		}

		public bool DebugShow {
			get { return Shown; }
			set {
				if(value)
					Show();
				else
					Hide();
			}
		}

		protected List<BitmapBase> _animatedParts = new List<BitmapBase>();
				
		public int AnimationSpeedSwitch
		{
			get; set;
		} = 200;

		public int AnimationSpeedParts
		{
			get; set;
		} = 600;
		#endregion

		#region Public   api .......................................................

		public SimpleThrobber()
		{
		    mc_logoThrobber = new LogoThrobber();
			mc_logoThrobber.Name = "mc_logoThrobber";
			// Offsetting by half the logo's size centres it on the content's origin, so the
			// position set in Show is where its centre lands.
			mc_logoThrobber.X = -mc_logoThrobber.Width / 2f;
			mc_logoThrobber.Y = -mc_logoThrobber.Height / 2f;
            mc_content.AddChild(mc_logoThrobber);
			
			SFXShow = string.Empty;
		}

		public override void Show()
		{
			base.Show();
			Shown = true;
			ShowBlocker = true;
			BlockerAlpha = 0.6f;
			// The content origin is set to this fixed point on every Show.
			mc_content.X = 1024;
			mc_content.Y = 577;

			mc_logoThrobber.StartAnimation();
		}

		public override void Hide()
		{
			base.Hide();
			Shown = false;
			ClearTween();
		}

		protected override void Destroy()
		{
			base.Destroy();
			ClearTween();
		}

		/// <summary>
		/// Repeated calls do nothing further, because LogoThrobber.ClearTween and the null check
		/// below both skip work once the tweens are gone.
		/// </summary>
		private void ClearTween() {
			mc_logoThrobber.ClearTween();

			if(_tween != null) {
				_tween.Kill(false);
				_tween = null;
			}
		}
		#endregion   //PublicApi
	#region Class end ..........................................................
	}
	#endregion
}

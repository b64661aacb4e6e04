/*
 * Adds mouse-input blocking and an optional delayed reveal to Throbber's keyed transactions. When
 * alwaysVisible is false, ShowWithDelay is scheduled after a delay of 1000 under
 * _cancellationToken; it then shows the content and fades the blocker to 0.6. TransactionEnd
 * restores input and invokes that token once no keys remain.
 */
using Ixtarex.Engine.UI.Animation;

namespace UserInterface.Controls.Throbber
{
	#region Class declaration ..................................................
	public class SystemThrobber : Throbber {
	#endregion

	#region Public   api .......................................................
		public void TransactionBegin(string key, bool alwaysVisible = true) {
			// Stage mouse input is turned off only when the HUD is on top of the menu stack.
			if (Root.MenuStack.Top is UserInterface.Menus.HUD.HUD) {
				Stage.MouseChildren = false;
				Stage.MouseEnabled = false;
			}

			base.TransactionBegin(key, null, alwaysVisible);

			if (!alwaysVisible)
				Tween.DelayedCall(1000, ShowWithDelay, null, _cancellationToken);
		}

		public override void TransactionEnd(string key) {
			base.TransactionEnd(key);

			// Input returns only after the last key ends: if keys A and B are open, ending A
			// leaves a count of 1 and input stays off.
			if (KeyStack.Count == 0) {
				Stage.MouseChildren = true;
				Stage.MouseEnabled = true;
			}


			if (KeyStack.Count == 0)
				InvokeCancellationToken();
		}

		void ShowWithDelay(object param) {
			mc_content.Visible = true;
			BlockerAlpha = 0.6f;
			Tween.To(mc_blocker, 300, new TweenProperties(new { alpha = BlockerAlpha }), _cancellationToken);
		}
		#endregion   //PublicApi

	#region Class end ..........................................................
	}
	#endregion
}

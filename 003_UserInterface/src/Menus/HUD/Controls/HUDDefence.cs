/*
 * Shows a defence objective panel with an icon and a "current / total" counter underneath.
 * Changing either count reformats the text, and assigning an unchanged value does nothing. The
 * constructor does not write the counter, so it stays unset until a setter sees a new value.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDDefence : HUDObjectives
	{
		private int _currentTargets;

		/// <summary>
		/// Defaults to 50, so setting CurrentTargets to 12 shows "12 / 50" until TotalTargets is
		/// assigned.
		/// </summary>
		private int _totalTargets = 50;

		protected AssetBase mc_target;

		private TextBase tf_value;

		public int CurrentTargets
		{
			get
			{
				return this._currentTargets;
			}
			set
			{
				if (this._currentTargets == value)
				{
					return;
				}
				this._currentTargets = value;
				this.RefreshDisplay();
			}
		}

		public int TotalTargets
		{
			get
			{
				return this._totalTargets;
			}
			set
			{
				if (this._totalTargets == value)
				{
					return;
				}
				this._totalTargets = value;
				this.RefreshDisplay();
			}
		}

		public HUDDefence()
		{
			// Stretches the inherited background to 200 so the icon at Y 60 and the counter at Y
			// 120 fit inside it.
			this.mc_background.ResizedHeight = 200f;
			this.mc_target = new AssetBase(Assets.menuHUD.hud_chase_icon_crystal);
			DisplayObject target = this.mc_target;
			target.Name = "mc_target";
			target.Y = 60f;
			target.X = 240f;
			this.mc_content.AddChild(target);
			this.tf_value = new TextBase();
			DisplayObject valueText = this.tf_value;
			valueText.Name = "tf_value";
			this.tf_value.FontName = "BebasNeue";
			this.tf_value.FontSize = 50;
			valueText.Width = 100f;
			valueText.X = 128f;
			valueText.Y = 120f;
			this.mc_content.AddChild(valueText);
		}

		private void RefreshDisplay()
		{
			// Writes both counts on every change, e.g. 7 and 50 give "7 / 50".
			this.tf_value.Text = string.Format("{0} / {1}", this._currentTargets, this._totalTargets);
		}
	}
}

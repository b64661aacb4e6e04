/*
 * Shows a kill-count objective panel with a localized label and a "kills / required" value on one
 * row below the inherited objective text, which is moved to Y 35. The value text changes only when
 * one of the two numbers changes.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDKillCount : HUDObjectives
	{
		private int _killCount;

		/// <summary>
		/// Defaults to 50, but the value text stays unset until KillCount or RequiredAmount takes a
		/// new value.
		/// </summary>
		private int _requiredAmount = 50;

		private TextBase tf_label;

		private TextBase tf_value;

		public int KillCount
		{
			get
			{
				return this._killCount;
			}
			set
			{
				if (this._killCount == value)
				{
					return;
				}
				this._killCount = value;
				this.RefreshDisplay();
			}
		}

		public int RequiredAmount
		{
			get
			{
				return this._requiredAmount;
			}
			set
			{
				if (this._requiredAmount == value)
				{
					return;
				}
				this._requiredAmount = value;
				this.RefreshDisplay();
			}
		}

		public HUDKillCount()
		{
			this.mc_background.ResizedHeight = 125f;
			this.tf_objectives.Y = 35f;
			this.tf_label = new TextBase();
			DisplayObject labelText = this.tf_label;
			labelText.Name = "tf_label";
			this.tf_label.FontName = "BebasNeue";
			this.tf_label.FontSize = 40;
			labelText.Width = 240f;
			labelText.Y = 80f;
			this.tf_label.Align = TextFormatAlign.Center;
			this.tf_label.StringID = "hud.hud_killcount";
			this.mc_content.AddChild(labelText);
			this.tf_value = new TextBase();
			DisplayObject valueText = this.tf_value;
			valueText.Name = "tf_value";
			this.tf_value.FontName = "BebasNeue";
			this.tf_value.FontSize = 45;
			valueText.Width = 160f;
			valueText.Y = 80f;
			// Sets the value box's right edge 90 units in from the background's right edge, using
			// the background width at this point. With a 500-wide background, X = 500 - 160 - 90 =
			// 250.
			valueText.X = this.mc_background.Width - valueText.Width - 90f;
			this.mc_content.AddChild(valueText);
		}

		private void RefreshDisplay()
		{
			// Formats both numbers, e.g. 30 kills of 50 give "30 / 50".
			this.tf_value.Text = string.Format("{0} / {1}", this._killCount, this._requiredAmount);
		}
	}
}

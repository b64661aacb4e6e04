/*
 * Shows an escort objective panel with one portrait at three-quarter scale. The hero ID and health
 * are passed straight to that portrait, and the health value is kept only there.
 */
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDEscort : HUDObjectives
	{
		private string _heroID;

		private HUDChampionPortrait mc_portrait;

		public string HeroID
		{
			get
			{
				return this._heroID;
			}
			set
			{
				if (this._heroID == value)
				{
					return;
				}
				this._heroID = value;
				this.mc_portrait.HeroID = this._heroID;
			}
		}

		public float HealthPercent
		{
			get
			{
				return this.mc_portrait.HealthPercent;
			}
			set
			{
				if (this.mc_portrait.HealthPercent == value)
				{
					return;
				}
				this.mc_portrait.HealthPercent = value;
				// Any health at or below zero marks the portrait dead, e.g. 0 gives false and 0.01
				// gives true.
				this.mc_portrait.IsAlive = (value > 0f);
			}
		}

		public HUDEscort()
		{
			this.mc_background.ResizedHeight = 245f;
			this.tf_objectives.Y = 35f;
			this.mc_portrait = new HUDChampionPortrait();
			DisplayObject portrait = this.mc_portrait;
			portrait.Name = "mc_portrait";
			portrait.ScaleX = 0.75f;
			portrait.ScaleY = 0.75f;
			portrait.X = 220f;
			portrait.Y = 70f;
			this.mc_portrait.SfxTouchEnd = "";
			this.mc_content.AddChild(portrait);
		}
	}
}

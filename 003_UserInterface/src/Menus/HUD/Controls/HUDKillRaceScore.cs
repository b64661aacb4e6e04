/*
 * Builds a versus kill-race scoreboard from a frame asset, two score texts and two half-scale
 * portraits, all placed at fixed offsets in the content container. Each public property updates
 * its child only when the value changes. The anchor bounds come from the frame alone, so placement
 * follows the frame and not the portraits, which start above it at Y -7.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDKillRaceScore : ContainerBase
	{
		/// <summary>
		/// Starts null, so assigning null never reaches the portrait.
		/// </summary>
		private string _playerHeroID;

		private string _opponentHeroID;

		/// <summary>
		/// Starts at -1 instead of 0, so a first assignment of 0 still counts as a change and
		/// writes "0". The opponent score works the same way.
		/// </summary>
		private int _playerScore = -1;

		private int _opponentScore = -1;

		private AssetBase mc_background;

		private TextBase tf_playerScore;

		private TextBase tf_opponentScore;

		private HUDkillRacePortrait mc_playerPortrait;

		private HUDkillRacePortrait mc_opponentPortrait;

		public int PlayerScore
		{
			get
			{
				return this._playerScore;
			}
			set
			{
				if (this._playerScore == value)
				{
					return;
				}
				this._playerScore = value;
				this.tf_playerScore.Text = this._playerScore.ToString();
			}
		}

		public int OpponentScore
		{
			get
			{
				return this._opponentScore;
			}
			set
			{
				if (this._opponentScore == value)
				{
					return;
				}
				this._opponentScore = value;
				this.tf_opponentScore.Text = this._opponentScore.ToString();
			}
		}

		public string PlayerHeroID
		{
			get
			{
				return this._playerHeroID;
			}
			set
			{
				if (this._playerHeroID == value)
				{
					return;
				}
				this._playerHeroID = value;
				this.mc_playerPortrait.HeroID = this._playerHeroID;
			}
		}

		public string OpponentHeroID
		{
			get
			{
				return this._opponentHeroID;
			}
			set
			{
				if (this._opponentHeroID == value)
				{
					return;
				}
				this._opponentHeroID = value;
				this.mc_opponentPortrait.HeroID = this._opponentHeroID;
			}
		}

		public HUDKillRaceScore()
		{
			this.mc_background = new AssetBase(Assets.menuHUD.hud_frame_killcount_versus);
			DisplayObject background = this.mc_background;
			background.Name = "mc_background";
			this.mc_content.AddChild(background);
			this.tf_playerScore = new TextBase();
			DisplayObject playerScoreText = this.tf_playerScore;
			playerScoreText.Name = "tf_playerScore";
			playerScoreText.Width = 100f;
			// The two 100-wide score boxes sit at X 123 and 250, between the portraits at X 20 and
			// 439.
			playerScoreText.X = 123f;
			playerScoreText.Y = 26f;
			this.tf_playerScore.FontName = "LatinTitle";
			this.tf_playerScore.FontSize = 50;
			this.mc_content.AddChild(playerScoreText);
			this.tf_opponentScore = new TextBase();
			DisplayObject opponentScoreText = this.tf_opponentScore;
			opponentScoreText.Name = "tf_opponentScore";
			opponentScoreText.Width = 100f;
			opponentScoreText.X = 250f;
			opponentScoreText.Y = 26f;
			this.tf_opponentScore.FontName = "LatinTitle";
			this.tf_opponentScore.FontSize = 50;
			this.mc_content.AddChild(opponentScoreText);
			this.mc_playerPortrait = new HUDkillRacePortrait();
			DisplayObject playerPortrait = this.mc_playerPortrait;
			playerPortrait.Name = "mc_playerPortrait";
			playerPortrait.ScaleX = 0.5f;
			playerPortrait.ScaleY = 0.5f;
			playerPortrait.X = 20f;
			playerPortrait.Y = -7f;
			this.mc_content.AddChild(playerPortrait);
			this.mc_opponentPortrait = new HUDkillRacePortrait();
			DisplayObject opponentPortrait = this.mc_opponentPortrait;
			opponentPortrait.Name = "mc_opponentPortrait";
			// Switches only this portrait to its opponent variant; the player portrait keeps the
			// default setup.
			this.mc_opponentPortrait.SetAsOpponent();
			opponentPortrait.ScaleX = 0.5f;
			opponentPortrait.ScaleY = 0.5f;
			opponentPortrait.X = 439f;
			opponentPortrait.Y = -7f;
			this.mc_content.AddChild(opponentPortrait);
			// Runs after every child has been added. It measures the frame in this control's own
			// space, so the portraits that stick out beyond it do not enlarge the anchor area.
			base.AnchorBounds = this.mc_background.GetBounds(this);
		}
	}
}

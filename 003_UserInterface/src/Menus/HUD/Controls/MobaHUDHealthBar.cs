/*
 * Draws a world-space health bar that adds a circular experience gauge with a level number and an
 * optional player name on top of the base health bar. The constructor builds the level holder,
 * name text, level background, gauge sprite and level text. After that, the property setters only
 * touch the parts they own. `XpPercent` redraws the gauge arc from the full-frame bitmap on every
 * change. `PlayerName` moves the buff and debuff holders between -35 and -18 as the name is shown
 * or hidden. `RefreshBar` re-skins and rescales the bar for the character's role while keeping the
 * current fill, shield and chipped-fill widths.
 */
using System.Collections.Generic;

using Game;

using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Menus.HUD.Controls
{
	internal class MobaHUDHealthBar : HUDHealthBar
	{
		private int _characterLevel;
		private BitmapData bd_xpGaugeSource;
		private string _playerName;
		private float _xpPercent;

		private Sprite mc_levelHolder;
		private BitmapBase mc_levelBg;
		private Sprite mc_xpGauge;
		private TextBase tf_level;
		private TextBase tf_playerName;
		public override BuffComponent BuffComponent
		{
			get { return _buffComponent; }
			set
			{
				if (_buffComponent == value)
				{
					return;
				}
				_buffComponent = value;
			}
		}

		public Sprite AssetLevelHolder
		{
			get { return mc_levelHolder; }
			private set { }
		}

		public int CharacterLevel
		{
			get { return _characterLevel; }
			set
			{
				// `_characterLevel` starts at 0, so setting 0 before any other level returns here
				// and leaves `tf_level` without text.
				if (_characterLevel == value)
				{
					return;
				}
				_characterLevel = value;
				tf_level.Text = _characterLevel.ToString();
			}
		}

		public float XpPercent
		{
			get { return _xpPercent; }
			set
			{
				// `_xpPercent` starts at 0, so an initial value of 0 returns here and draws no
				// arc.
				if (_xpPercent == value)
				{
					return;
				}
				_xpPercent = value;
				// The gauge is cleared first so successive arcs do not pile up. `360 * XpPercent`
				// turns the value into degrees, so 0.25 gives a 90-degree sweep.
				mc_xpGauge.Graphics.Clear();
				Draw.DrawArc(bd_xpGaugeSource, bd_xpGaugeSource.Width * 0.5f, 0, 360 * XpPercent, true, 5f, mc_xpGauge);
			}
		}

		public string PlayerName
		{
			get { return _playerName; }
			set
			{
				// `_playerName` starts null, so setting null first returns here and leaves the
				// constructor's layout in place: name text attached, holders at -35.
				if (_playerName == value)
				{
					return;
				}
				_playerName = value;

				// Setting Player
				if (tf_playerName.Parent == null)
				{
					tf_playerName.Text = _playerName;
					mc_buffsHolder.Y = -35;
					mc_debuffsHolder.Y = -35;

					AddChildAt(tf_playerName, 1);
				}
				else if(_playerName == null)
				{
					// A null name clears and detaches the text, and the holders drop to -18 to
					// close the gap.
					tf_playerName.Text = "";
					RemoveChild(tf_playerName);
					mc_buffsHolder.Y = -18;
					mc_debuffsHolder.Y = -18;
				}
				else
				{
					tf_playerName.Text = _playerName;
					// The text is already attached, so only its text and position are refreshed,
					// with Y matching the constructor's value.
					tf_playerName.Y = 16;
					mc_buffsHolder.Y = -35;
					mc_debuffsHolder.Y = -35;
				}
			}
		}

		public MobaHUDHealthBar(List<HUDCombatText> combatTextPool)
			: base(combatTextPool)
		{
			// Bg
			mc_levelHolder = new Sprite();
			mc_levelHolder.Name = "mc_levelHolder";
			mc_levelHolder.Y = 50;
			mc_levelHolder.X = -152;
			mc_levelHolder.ScaleX = 1.3f;
			mc_levelHolder.ScaleY = 1.3f;
			AddChildAt(mc_levelHolder, 1);//at 1 because the bar must be behind the level

			tf_playerName = new TextBase();
			tf_playerName.Name = "tf_playerName";
			tf_playerName.FontName = "Roboto";
			tf_playerName.FontSize = 30;
			tf_playerName.Width = 240;
			tf_playerName.X = -120;
			tf_playerName.Y = 16;
			mc_buffsHolder.Y = -35;
			mc_debuffsHolder.Y = -35;
			// Also inserted at index 1, ahead of the level holder added just before it, so the
			// name draws beneath the level display.
			AddChildAt(tf_playerName, 1);

			tf_debug.Y = -16;
			tf_debug.TextColor = 0x3A3532;

			mc_levelBg = new BitmapBase(menuHUDmoba.hudmoba_hpBar_xpFrame_empty02);
			mc_levelBg.Name = "mc_levelBg";
			mc_levelBg.Center();
			mc_levelHolder.AddChild(mc_levelBg);

			// Only the `BitmapData` of the full frame is kept. It is never added to the display
			// and serves as the source image for the gauge arc.
			bd_xpGaugeSource = new BitmapBase(menuHUDmoba.hudmoba_hpBar_xpFrame_full).Bitmap.BitmapData;

			mc_xpGauge = new Sprite();
			mc_xpGauge.Name = "mc_xpGauge";
			mc_levelHolder.AddChild(mc_xpGauge);

			tf_level = new TextBase();
			tf_level.Name = "tf_level";
			tf_level.FontSize = 30;
			tf_level.TextColor = 0xEAECF6;
			tf_level.Width = 100;
			tf_level.X = -50;
			tf_level.Y = -1.5f;
			mc_levelHolder.AddChild(tf_level);
		}

		public override void AddCombatTexts(List<CombatText> combatTexts)
		{
			AddCombatText(combatTexts, false);
		}

		public override void RefreshBar()
		{
			// These widths hold the current health and shield proportions. The role switch and the
			// chipped-fill reset below set `ScaleX` to 1 to center new images, so they are
			// restored at the end.
			float lastScaleXBarFill = mc_barFill.Bitmap.ScaleX;
			float lastScaleXBarShield = mc_barShield.Bitmap.ScaleX;
			float lastScaleXBarChippedFill = mc_barChippedFill.Bitmap.ScaleX;
			// Allies and standard enemy or neutral bars use 1.6. Non-standard enemy and neutral
			// types shrink to 0.8.
			float scaleBar = 1.6f;

			mc_bar.Visible = true;
			mc_barBackground.Img = menuHUD.hud_bar_life_empty01;
			mc_barBackgroundNoElement.Img = menuHUD.hud_bar_life_empty01;
			mc_barBackground.Center();
			mc_barBackgroundNoElement.Center();
			switch (CharacterRole)
			{
			case CharacterRole.CHARACTERROLE_ENEMY:
				mc_barFill.Img = menuHUD.hud_enemy_lifeBar_full;
				mc_barFill.Bitmap.ScaleX = 1;
				mc_barFill.Center();
				Colorize.Tint(mc_barChippedFill, 0xFF, strength: 20);
				scaleBar = CharacterType == HudHealthBarsComponent.HealthBarType.HEALTHBAR_STANDARD ? 1.6f : 0.8f;
				break;
			case CharacterRole.CHARACTERROLE_NEUTRAL:
				mc_barFill.Img = menuHUD.hud_bar_life_red;
				mc_barFill.Bitmap.ScaleX = 1;
				mc_barFill.Center();
				Colorize.Tint(mc_barChippedFill, 0xFF0000, strength: 20);
				scaleBar = CharacterType == HudHealthBarsComponent.HealthBarType.HEALTHBAR_STANDARD ? 1.6f : 0.8f;
				break;
			case CharacterRole.CHARACTERROLE_ALLY:
				mc_barFill.Img = menuHUD.hud_bar_life_green;
				mc_barFill.Bitmap.ScaleX = 1;
				mc_barFill.Center();
				Colorize.Tint(mc_barChippedFill, 0xFF00, strength: 35);
				break;
			default:
				// An unknown role hides the bar, but the scale below is still applied.
				mc_bar.Visible = false;
				break;
			}
			mc_bar.ScaleX = scaleBar;
			mc_bar.ScaleY = scaleBar;
 
			mc_barChippedFill.Img = menuHUD.hud_enemy_lifeBar_full_white;
			mc_barChippedFill.Bitmap.ScaleX = 1;
			mc_barChippedFill.Center();
			mc_barFill.Bitmap.ScaleX = lastScaleXBarFill;
			mc_barShield.Bitmap.ScaleX = lastScaleXBarShield;
			mc_barChippedFill.Bitmap.ScaleX = lastScaleXBarChippedFill;
		}
	}
}

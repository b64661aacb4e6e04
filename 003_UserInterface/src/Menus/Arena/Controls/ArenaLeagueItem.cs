/*
 * Builds one row of the arena league list: a sprite that shows a league's icon, name, optional
 * rank requirement, trophy threshold and reward. The constructor creates and places every child
 * once. RefreshDisplay then fills them from an ArenaLeagueVO and moves some of them, depending on
 * whether rank, champion and currency rewards are present. The league icon loads asynchronously,
 * so it can appear after the texts have been set.
 */
using System;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Managers;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Controls.CommonMisc;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Assets;

namespace UserInterface.Menus.Arena.Controls
{
	public class ArenaLeagueItem : Sprite
	{
		private ImageLoaderBase mc_leagueIcon;
		private TextBase tf_leagueName;
		private TextBase tf_leagueRank;
		private BitmapBase mc_trophiesIcon;
		private TextBase tf_leagueTrophies;
		private UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem mc_championReward;
		private CurrencyIcon mc_rewardIcon;
		private TextBase tf_rewardAmount;

		/// <summary>
		/// Set by RefreshDisplay, so the row keeps the league data it currently shows.
		/// </summary>
		public ArenaLeagueVO ArenaLeagueVO { get; set; }

		public ArenaLeagueItem()
		{
			// Background

			var bg = new BitmapBase(menuArena.arena_leagues_frame);
			bg.Name = "mc_background";
			AddChild(bg);

			var trophyBg = new BitmapBase(menuArena.arena_leagues_frame_requirements);
			trophyBg.Name = "mc_trophyBackground";
			// This backing sits behind the trophy icon and the trophy count placed further down.
			trophyBg.X = 588;
			trophyBg.Y = 37;
			AddChild(trophyBg);

			// League reward

			tf_rewardAmount = new TextBase();
			tf_rewardAmount.Name = "tf_rewardAmount";
			tf_rewardAmount.X = 1113;
			tf_rewardAmount.Y = 84;
			tf_rewardAmount.Width = 200;
			tf_rewardAmount.FontName = "BebasNeue";
			tf_rewardAmount.FontSize = 50;
			tf_rewardAmount.TextColor = 0xEAECF6;
			tf_rewardAmount.Align = TextFormatAlign.Left;
			AddChild(tf_rewardAmount);

			// The bounds are a 140-pixel square centred on the icon's own origin, so X and Y give
			// the icon's centre.
			mc_rewardIcon = new CurrencyIcon(new Rectangle(-70, -70, 140, 140));
			mc_rewardIcon.Name = "mc_rewardIcon";
			mc_rewardIcon.X = 1033;
			mc_rewardIcon.Y = 84;
			AddChild(mc_rewardIcon);

			mc_championReward = new UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem();
			mc_championReward.Name = "mc_championReward";
			mc_championReward.X = 1018;
			mc_championReward.Y = 106;
			// The champion portrait is shown at three-quarter size and stays visible only when the
			// league has a champion reward.
			mc_championReward.ScaleX = mc_championReward.ScaleY = .75f;
			mc_championReward.UseTapEvent = true;
			AddChild(mc_championReward);

			// Trophies

			tf_leagueTrophies = new TextBase();
			tf_leagueTrophies.Name = "tf_leagueTrophies";
			tf_leagueTrophies.X = 728;
			tf_leagueTrophies.Y = 85;
			tf_leagueTrophies.Width = 120;
			tf_leagueTrophies.FontName = "BebasNeue";
			tf_leagueTrophies.FontSize = 50;
			tf_leagueTrophies.TextColor = 0xEAECF6;
			tf_leagueTrophies.Align = TextFormatAlign.Left;
			AddChild(tf_leagueTrophies);

			mc_trophiesIcon = new BitmapBase(_loaded.AsyncPVPTrophy);
			mc_trophiesIcon.Name = "mc_trophiesIcon";
			mc_trophiesIcon.X = 680;
			mc_trophiesIcon.Y = 80;
			mc_trophiesIcon.Center();
			AddChild(mc_trophiesIcon);

			// League name

			tf_leagueRank = new TextBase();
			tf_leagueRank.Name = "tf_leagueRank";
			tf_leagueRank.X = 230;
			tf_leagueRank.Y = 112;
			tf_leagueRank.Width = 312;
			tf_leagueRank.FontName = "Roboto";
			tf_leagueRank.FontSize = 30;
			tf_leagueRank.TextColor = 0x8892C8;
			tf_leagueRank.Align = TextFormatAlign.Left;
			AddChild(tf_leagueRank);

			tf_leagueName = new TextBase();
			tf_leagueName.Name = "tf_leagueName";
			tf_leagueName.X = 228;
			tf_leagueName.Y = 68;
			tf_leagueName.Width = 312;
			tf_leagueName.FontName = "BebasNeue";
			tf_leagueName.FontSize = 60;
			tf_leagueName.TextColor = 0xEAECF6;
			tf_leagueName.Align = TextFormatAlign.Left;
			AddChild(tf_leagueName);

			// League icon

			mc_leagueIcon = new ImageLoaderBase();
			mc_leagueIcon.Name = "mc_leagueIcon";
			mc_leagueIcon.X = 88;
			mc_leagueIcon.Y = 90;

			mc_leagueIcon.ScaleMode = Ixtarex.Engine.UI.Controls.ImageLoader.ScaleModes.SizeFit;
			mc_leagueIcon.ScaleX = mc_leagueIcon.ScaleY = .7f;
			AddChild(mc_leagueIcon);
		}

		/// <summary>
		/// Returns a fixed 1286 by 168 size instead of measuring the children, so the row keeps its
		/// size when parts are hidden or the icon is still loading.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return new Rectangle(0, 0, 1286, 168);
		}

		public void RefreshDisplay(ArenaLeagueVO data)
		{
			ArenaLeagueVO = data;
			LoadLeagueIcon(data);
			tf_leagueName.StringID = data.LeagueNameStrId;
			tf_leagueTrophies.Text = "" + data.MinimumPoints;

			// A MinimumRank of zero or less means there is no rank requirement. The rank line is
			// then hidden, and the name drops from Y 68 to 86 to fill the space. A rank of 1 uses
			// the "top" string; any other rank, such as 5, goes into the general description as
			// its argument.
			if (data.MinimumRank > 0)
			{
				tf_leagueRank.Text = LocalizationManager.ParseStringID(
					data.MinimumRank == 1
					? "menu.arena_league_description_top"
					: "menu.arena_league_description",
					data.MinimumRank
				);
				tf_leagueRank.Visible = true;
				tf_leagueName.Y = 68;
			}
			else
			{
				tf_leagueRank.Visible = false;
				tf_leagueName.Y = 86;
			}

			// Only the first champion reward and the first non-champion reward are shown; any
			// further rewards are not displayed.
			RewardVO championReward = data.Rewards.FirstOrDefault(x => x.Type == RewardType.Champion);
			RewardVO currencyReward = data.Rewards.FirstOrDefault(x => x.Type != RewardType.Champion);

			mc_rewardIcon.Visible = tf_rewardAmount.Visible = currencyReward != null;

			// With a champion reward, the currency icon shrinks to 0.75 and moves to X 1133, and
			// the amount moves to X 1183 with width 96, so both fit beside the portrait. Without
			// one, they go back to the constructor's positions, with width 166.
			if (championReward != null)
			{
				mc_championReward.ChampionVO = championReward.ChampionVO;
				mc_championReward.Visible = true;

				mc_rewardIcon.ScaleX = mc_rewardIcon.ScaleY = .75f;
				mc_rewardIcon.X = 1133;
				tf_rewardAmount.X = 1183;
				tf_rewardAmount.Width = 96;
			}
			else
			{
				mc_championReward.Visible = false;

				mc_rewardIcon.ScaleX = mc_rewardIcon.ScaleY = 1;
				mc_rewardIcon.X = 1033;
				tf_rewardAmount.X = 1113;
				tf_rewardAmount.Width = 166;
			}

			// With no currency reward, the icon path and amount keep their earlier values but stay
			// hidden, as set above.
			if (currencyReward != null)
			{
				mc_rewardIcon.IconPath = currencyReward.IconPath;
				tf_rewardAmount.Text = currencyReward.Amount.ToString();
			}
		}

		/// <summary>
		/// RefreshDisplay does not wait for this load, so it returns before the icon is ready.
		/// </summary>
		private async void LoadLeagueIcon(ArenaLeagueVO data)
		{
			await mc_leagueIcon.Load(data.LeagueIcon);

			// Shifting the bitmap by half its size centres it on the loader's position (88, 90).
			// For example, a 200 by 200 bitmap is placed at (-100, -100).
			mc_leagueIcon.Bitmap.X = mc_leagueIcon.Bitmap.Width * -.5f;
			mc_leagueIcon.Bitmap.Y = mc_leagueIcon.Bitmap.Height * -.5f;
		}
	}
}

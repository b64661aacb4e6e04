/*
 * A list row for one arena rival. The constructor builds a fixed layout: a background frame and a
 * content holder with the name, level, portrait, two reward icons with their amounts and a refresh
 * countdown. It adds a battle button that shows an energy icon and a cost of "1", an incentivize
 * button that starts hidden at the same spot, and a locked overlay. Assigning RivalVO calls
 * RefreshDisplay, which picks the locked or unlocked layout and fills it in. RefreshCooldown is
 * called with the server time, and again when the countdown ends, and chooses between the battle
 * button and the countdown with the incentivize button.
 */
namespace UserInterface.Menus.Arena.Controls
{
	using Bridges.MOBA.VO;
	using Bridges.Mission.VO;
	using Bridges.PlayerProfile;
	using Components;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Engine.UI.Flash.Text;
	using Managers;
	using System.Collections.Generic;
	using UserInterface.Controls.CommonButtons;
	using Utilities;
	using Assets = Assets;

	public class RivalItem : Sprite
	{
		private RivalVO _rivalVO;


		private Sprite mc_locked;
		private Sprite mc_content;
		private AssetBase mc_portrait;
		private TextBase tf_locked;
		private TextBase tf_rivalName;
		private TextBase tf_rivalLevel;
		private Sprite mc_rewardsHolder;
		private TextBase tf_firstReward;
		private TextBase tf_secondReward;
		private ImageLoaderBase mc_firstReward;
		private ImageLoaderBase mc_secondReward;
		private TextBase tf_refreshLabel;
		private TimerText tf_refreshTime;
		private SimpleButton btn_battle;
		private IncentivizeButton btn_incentivize;
		private BitmapBase mc_background;

		/// <summary>
		/// Written by RefreshCooldown (next available time has passed) and forced false by
		/// RefreshDisplay for a locked rival; nothing in this class reads it.
		/// </summary>
		public bool IsAvailable
		{
			get; set;
		}

		public RivalVO RivalVO
		{
			get { return _rivalVO; }
			// Redraws at once but does not touch the cooldown, so callers still need
			// RefreshCooldown. Assigning null keeps the previous display, because RefreshDisplay
			// ignores null.
			set
			{
				_rivalVO = value;

				RefreshDisplay();
			}
		}

		public IncentivizeButton ButtonIncentivize
		{
			get { return this.btn_incentivize; }
		}

		/// <summary>
		/// Captured once in the constructor from the background frame only, so the reported bounds
		/// never include the buttons or later size changes.
		/// </summary>
		private Rectangle boundsRect
		{
			get;
			set;
		}

		public RivalItem()
		{
			// Background

			mc_background = new BitmapBase(Assets.menuRivals.challenger_frame);
			mc_background.Name = "mc_background";
			AddChild(mc_background);

			mc_content = new Sprite();
			mc_content.Name = "mc_holder";
			AddChild(mc_content);

			tf_refreshTime = new TimerText();
			tf_refreshTime.Name = "tf_refreshTime";
			tf_refreshTime.X = 710;
			tf_refreshTime.Y = 65;
			tf_refreshTime.Width = 326;
			tf_refreshTime.IsRewinding = true;

			tf_refreshTime.Textfield.FontName = "BebasNeue";
			tf_refreshTime.Textfield.FontSize = 50;
			tf_refreshTime.Textfield.TextColor = 0x00EAECF6;
			tf_refreshTime.Textfield.UseDefaultShadow = false;

			mc_content.AddChild(tf_refreshTime);

			tf_refreshLabel = new TextBase();
			tf_refreshLabel.Name = "tf_refreshLabel";
			tf_refreshLabel.X = 715;
			tf_refreshLabel.Y = 35;
			tf_refreshLabel.Width = 326;

			tf_refreshLabel.FontName = "Roboto";
			tf_refreshLabel.FontSize = 30;
			tf_refreshLabel.TextColor = 0x008892C8;
			tf_refreshLabel.UseDefaultShadow = false;

			tf_refreshLabel.StringID = "menu.shop_blackmarket_refresh_in";
			mc_content.AddChild(tf_refreshLabel);

			// Rewards 

			// MC
			mc_rewardsHolder = new Sprite();
			mc_rewardsHolder.Name = "mc_rewardsHolder";
			mc_rewardsHolder.X = 420;
			mc_rewardsHolder.Y = 15;
			mc_content.AddChild(mc_rewardsHolder);
			// BG
			var iconsBG = new BitmapBase(Assets.menuRivals.rivals_frame_rewards);
			iconsBG.Name = "mc_background";
			mc_rewardsHolder.AddChild(iconsBG);

			// ICONS
			mc_secondReward = new ImageLoaderBase(-40, -40, 80, 80);
			mc_secondReward.Name = "mc_secondReward";
			mc_secondReward.X = 228;
			mc_secondReward.Y = 48;
			mc_rewardsHolder.AddChild(mc_secondReward);

			mc_firstReward = new ImageLoaderBase(-60, -60, 120, 120);
			mc_firstReward.Name = "mc_firstReward";
			mc_firstReward.X = 76;
			mc_firstReward.Y = 46;
			mc_rewardsHolder.AddChild(mc_firstReward);

			// VALUES
			tf_secondReward = new TextBase();
			tf_secondReward.Name = "tf_secondReward";
			tf_secondReward.X = 272;
			tf_secondReward.Y = 46;
			tf_secondReward.Width = 60;

			tf_secondReward.FontName = "BebasNeue";
			tf_secondReward.FontSize = 50;
			tf_secondReward.TextColor = 0x008892C8;
			tf_secondReward.UseDefaultShadow = false;
			tf_secondReward.Align = TextFormatAlign.Left;
			mc_rewardsHolder.AddChild(tf_secondReward);

			tf_firstReward = new TextBase();
			tf_firstReward.Name = "tf_firstReward";
			tf_firstReward.X = 126;
			tf_firstReward.Y = 46;
			tf_firstReward.Width = 60;

			tf_firstReward.FontName = "BebasNeue";
			tf_firstReward.FontSize = 50;
			tf_firstReward.TextColor = 0x008892C8;
			tf_firstReward.UseDefaultShadow = false;
			tf_firstReward.Align = TextFormatAlign.Left;
			mc_rewardsHolder.AddChild(tf_firstReward);

			// Opponent 
			tf_rivalLevel = new TextBase();
			tf_rivalLevel.Name = "tf_userLevel";
			tf_rivalLevel.X = 164;
			tf_rivalLevel.Y = 84;
			tf_rivalLevel.Width = 252;

			tf_rivalLevel.FontName = "Roboto";
			tf_rivalLevel.FontSize = 30;
			tf_rivalLevel.TextColor = 0x008892C8;
			tf_rivalLevel.UseDefaultShadow = false;
			tf_rivalLevel.Align = TextFormatAlign.Left;

			mc_content.AddChild(tf_rivalLevel);

			tf_rivalName = new TextBase();
			tf_rivalName.Name = "tf_userName";
			tf_rivalName.X = 162;
			tf_rivalName.Y = 45;
			tf_rivalName.Width = 252;

			tf_rivalName.FontName = "BebasNeue";
			tf_rivalName.FontSize = 50;
			tf_rivalName.TextColor = 0x00EAECF6;
			tf_rivalName.UseDefaultShadow = false;
			tf_rivalName.IsUpperCase = true;
			tf_rivalName.Align = TextFormatAlign.Left;

			mc_content.AddChild(tf_rivalName);


			// Portrait 
			mc_portrait = new AssetBase();
			mc_portrait.Name = "mc_portrait";
			mc_portrait.X = 8;
			mc_portrait.Y = 4;
			mc_content.AddChild(mc_portrait);

			// The battle and incentivize buttons share position and scale; RefreshCooldown keeps
			// at most one of them visible.
			btn_battle = new SimpleButton(Assets.commonButton.btn_large_orange, false, 0.74f);
			btn_battle.Name = "btn_battle";
			btn_battle.X = 972;
			btn_battle.Y = 18;
			btn_battle.ScaleX = btn_battle.ScaleY = 0.7f;
			btn_battle.Textfield.Y = 62f;
			btn_battle.Textfield.Width = 370f;
			btn_battle.Textfield.FontSize = 80;
			btn_battle.Textfield.UseDefaultShadow = true;
			btn_battle.LabelID = "menu.common_btn_battle";
			AddChild(btn_battle);


			var btn_icon = new ImageLoaderBase(100,100);
			btn_icon.Name = "mc_currency";
			btn_icon.X = 300;
			btn_icon.Y = 15;
			btn_icon.ImagePath = CurrencyData.GetCurrencyIconPath("EnergyPVP");
			btn_battle.Content.AddChild(btn_icon);

			var tf_currency = new TextBase();
			tf_currency.Name = "tf_currency";
			tf_currency.X = 410;
			tf_currency.Y = 62;
			tf_currency.Width = 80;

			tf_currency.FontName = "BebasNeue";
			tf_currency.FontSize = 80;
			tf_currency.TextColor = 0x00EAECF6;
			tf_currency.Align = TextFormatAlign.Left;
			tf_currency.UseDefaultShadow = true;
			tf_currency.Text = "1";
			btn_battle.Content.AddChild(tf_currency);

			//IA button
			btn_incentivize = new IncentivizeButton();
			btn_incentivize.Name = "btn_incentivize";
			btn_incentivize.X = 972;
			btn_incentivize.Y = 18;
			btn_incentivize.ScaleX = btn_incentivize.ScaleY = 0.7f;
			btn_incentivize.ShowRefreshIcon = true;
			btn_incentivize.LabelID = "menu.common_incentivize_watch_ad";
			btn_incentivize.Visible = false;
			btn_incentivize.Pointcut = "pointcut_skip_challenger";
			AddChild(btn_incentivize);

			// Locked Background
			mc_locked = new Sprite();
			mc_locked.Name = "mc_locked";
			AddChild(mc_locked);

			var mc_locked_bg = new BitmapBase(Assets.menuRivals.rivals_icon_locked);
			mc_locked_bg.Name = "mc_lockIcon";
			mc_locked_bg.X = 67;
			mc_locked_bg.Y = 63;
			mc_locked_bg.Center();

			tf_locked = new TextBase();
			tf_locked.Name = "tf_locked";
			tf_locked.X = 155;
			tf_locked.Y = 0;
			tf_locked.Width = 800;
			// Matches the frame's height so the locked text spans the whole row.
			tf_locked.Height = mc_background.Height;
			tf_locked.MouseEnabled = false;

			tf_locked.FontName = "BebasNeue";
			tf_locked.FontSize = 50;
			tf_locked.TextColor = 0x008892C8;
			tf_locked.UseDefaultShadow = false;
			tf_locked.IsUpperCase = true;
			tf_locked.Align = TextFormatAlign.Left;

			mc_locked.AddChild(tf_locked);

			// Other stuff
			this.boundsRect = mc_background.GetBounds(this);
			// Tap handling runs in the capture phase, so TouchTapBlocker sees taps before the
			// children do.
			CaptureTouchTap += new TouchEventHandler(TouchTapBlocker);
			tf_refreshTime.TimerComplete += new TimerText.TimerEventDelegate(onTimerCompleteHandler);
		}

		/// <summary>
		/// When the countdown ends, the state is re-checked with the current server time so the
		/// battle button can appear. Nothing happens if the item is not attached under a
		/// RootManager.
		/// </summary>
		private void onTimerCompleteHandler(object sender, object param)
		{
			RootManager root = DisplayObjectUtilities.GetRoot(this);

			if (root != null)
			{
				RefreshCooldown(root.Profile.GetServerTime());
			}
		}

		private void TouchTapBlocker(object sender, TouchEventArgs touchEvent)
		{
			// A tap is stopped unless its sender is a button or one of its children, so taps
			// elsewhere on the row go no further. The sender must be a DisplayObject for the cast.
			if (!DisplayObjectUtilities.IsDisplayObjectOrChildOf((DisplayObject)sender, btn_battle))
			{
				if (!DisplayObjectUtilities.IsDisplayObjectOrChildOf((DisplayObject)sender, btn_incentivize))
				{
					touchEvent.StopImmediatePropaggation();
				}
			}
		}

		public override void Dispose()
		{
			base.Dispose();

			// Removing a new delegate instance works because delegates compare equal by target and
			// method.
			tf_refreshTime.TimerComplete -= new TimerText.TimerEventDelegate(onTimerCompleteHandler);
			CaptureTouchTap -= new TouchEventHandler(TouchTapBlocker);
		}

		/// <summary>
		/// RivalVO must be set first, since NextAvailableTime is read from it without a null check.
		/// </summary>
		public void RefreshCooldown(System.DateTime serverTime)
		{
			// The assignment stores the comparison in IsAvailable and branches on it. The
			// comparison is strict, so equal times still count as cooling down. For example, next
			// time 12:00:30 and server time 12:00:00 give the else branch with a 30000 ms timer.
			if (IsAvailable = (RivalVO.NextAvailableTime < serverTime))
			{
				// For a locked rival, IsAvailable can still become true here while both buttons
				// stay hidden.
				btn_battle.Visible = RivalVO?.IsLocked == false;
				btn_incentivize.Visible = false;

				tf_refreshLabel.Visible = false;
				tf_refreshTime.Visible = false;

				// Zeroing and pausing the timer stops it from counting, so the countdown does not
				// finish again while the rival is available.
				tf_refreshTime.Timer = Ixtarex.Engine.Time.Zero;
				tf_refreshTime.PauseTimer();
			}
			else
			{
				btn_battle.Visible = false;
				btn_incentivize.Visible = RivalVO?.IsLocked == false;

				tf_refreshLabel.Visible = true;
				tf_refreshTime.Visible = true;

				// The remaining span is converted to float milliseconds; a 90 second gap gives
				// 90000.
				tf_refreshTime.Timer = Ixtarex.Engine.Time.FromMilliseconds((float)(RivalVO.NextAvailableTime - serverTime).TotalMilliseconds);
				tf_refreshTime.ResumeTimer();
			}
		}

		public void RefreshDisplay()
		{
			// A null RivalVO leaves every child as it was.
			if (RivalVO != null)
			{
				if (RivalVO.IsLocked)
				{
					mc_background.Img = Assets.menuRivals.challenger_frame_off;

					tf_locked.Text = LocalizationManager.ParseStringID(
						"menu.challengers_unlocks_at_level",
						new Dictionary<string, dynamic>()
						{
							{ "level", RivalVO.UnlockLevel }
						});

					mc_locked.Visible = true;
					mc_content.Visible = false;

					// The timer is zeroed but not paused here; the countdown widgets sit inside
					// the hidden content holder.
					tf_refreshTime.Timer = Ixtarex.Engine.Time.Zero;

					btn_battle.Visible = false;
					btn_incentivize.Visible = false;

					IsAvailable = false;
				}
				else
				{
					mc_background.Img = Assets.menuRivals.challenger_frame;

					mc_locked.Visible = false;
					mc_content.Visible = true;

					// A found avatar is forced to 118 by 118. The placeholder keeps its own size.
					if (mc_portrait.Exists($"./_loaded/{RivalVO.Avatar}"))
					{
						mc_portrait.LoadBitmap($"./_loaded/{RivalVO.Avatar}");
						mc_portrait.Width = 118;
						mc_portrait.Height = 118;
					}
					else
					{
						mc_portrait.LoadBitmap($"./_loaded/heroPortraits/{"placeholder/default_water.png"}");
					}

					tf_rivalName.StringID = RivalVO.NameStrId;
					// The localized level word, a space and the number, for example "<word> 12".
					tf_rivalLevel.Text = LocalizationManager.FromStringID("menu.common_level_lower") + " " + RivalVO.Level;

					// Rewards needs at least two entries. Any further entries are not shown.
					mc_firstReward.ImagePath = CurrencyData.GetCurrencyIconPath(RivalVO.Rewards[0].Id);
					mc_secondReward.ImagePath = CurrencyData.GetCurrencyIconPath(RivalVO.Rewards[1].Id);

					tf_firstReward.Text = RivalVO.Rewards[0].Amount.ToString();
					tf_secondReward.Text = RivalVO.Rewards[1].Amount.ToString();
				}
			}
		}

		/// <summary>
		/// Returns the frame bounds stored in the constructor rather than measuring the children.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return boundsRect;
		}
	}
}

/*
 * Builds a social hub boost panel in the constructor from a frame, a countdown timer, an icon, an
 * ad incentive button and a label. IsActivated drives RefreshDisplay, which swaps the frame image
 * and shows and runs the timer only while active; when the timer completes, IsActivated is set
 * back to false. Timer and touch handlers are attached only while the control is on stage, which
 * is also when root is cached. Touching the button either raises an alert for an unusable ad state
 * or opens the shop on its ads tab.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using static Game.GameAdsComponent;
using UserInterface.Assets;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.Shop;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Shop;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
	public class SocialHubIncentivizedBoost : ControlBase
	{
		private RootManager	root;

		private TextBase tf_label;

		private IncentivizeButton btn_incentivize;

		private ImageLoaderBase mc_icon;

		private TimerText mc_timer;
		private BitmapBase mc_background;
		private bool _isActivated;
		public bool	IsActivated {
			get{ return _isActivated; }
			set
			{
				// Returning early on an unchanged value keeps RefreshDisplay from resuming or
				// pausing the timer again for no change.
				if( _isActivated == value )
					return;
			
				_isActivated = value;
				RefreshDisplay();
			}
		}
		
		/// <summary>
		/// Reads and writes the timer's value directly, so setting it while inactive only stores
		/// the time until RefreshDisplay resumes it.
		/// </summary>
		public Time RemainingTime {
			get { return mc_timer.Timer; }
			set { mc_timer.Timer = value; }
		}

		public Rectangle Hitbounds	{ get; private set; }

		public IncentivizeButton ButtonIncentivize {
			get { return btn_incentivize; }
		}

		public SocialHubIncentivizedBoost()
		{
			mc_background		   = new BitmapBase(menuSocialHub.socialHub_frame_buff_off);
			mc_background.Name	   = "mc_background";
			AddChild(mc_background);
			mc_timer			   = new TimerText();
			mc_timer.Name		   = "mc_timer";
			mc_timer.X			   = 215;
			mc_timer.Y			   = 90;
			mc_timer.Textfield.FontSize = 50;
			// The timer is hidden here and starts paused in effect, because RefreshDisplay only
			// resumes it once IsActivated turns true.
			mc_timer.IsRewinding   = true;
			mc_timer.Visible	   = false;
			AddChild(mc_timer);

			mc_icon				= new ImageLoaderBase(160, 160);
			mc_icon.Name		= "mc_icon";
			mc_icon.X			= 285;
			mc_icon.Y			= -12;
			mc_icon.ImagePath	= "../" + _loaded.icon_hard;
			AddChild(mc_icon);

			btn_incentivize						 					= new IncentivizeButton();
			btn_incentivize.Name	   					    		= "btn_incentivize";
			btn_incentivize.X							  			= 64;
			btn_incentivize.Y							  			= 68;
			// Each chained assignment sets both scales to the same value, keeping the background
			// and the icon undistorted.
			btn_incentivize.AssetBackground.ScaleX = btn_incentivize.AssetBackground.ScaleY = 0.42f;
			btn_incentivize.IconIncentivize.ScaleX = btn_incentivize.IconIncentivize.ScaleY = 0.55f;			
			btn_incentivize.IconIncentivize.X		  				= 81;
			btn_incentivize.IconIncentivize.Y		  				= 6;
			btn_incentivize.Textfield.FontSize    	  				= 35;
			btn_incentivize.Textfield.X							  	= 35;
			btn_incentivize.Textfield.Y							    = 25;
			btn_incentivize.Textfield.Align			  				= TextFormatAlign.Left;
			btn_incentivize.Textfield.Width			     			= 120;
			btn_incentivize.Label				  					= "";

			AddChild(btn_incentivize);

			tf_label		 = new TextBase();
			tf_label.Name	 = "tf_label";
			tf_label.X		 = 38;
			tf_label.Y		 = 8;
			tf_label.Width	 = 275;
			tf_label.Height	 = 52;
			tf_label.FontName = "BebasNeue";
			tf_label.FontSize = 50;
			tf_label.TextColor = 0xEAECF6;
			tf_label.Filters = TextColors.DeepPurpleShadowLarge;
			tf_label.StringID = "menu.main_incentivize_shop_button";
			AddChild(tf_label);

			// Measured once here, in this control's coordinates, from the background alone, so the
			// icon drawn above it at Y -12 lies outside these bounds.
			Hitbounds = mc_background.GetBounds(this);

			// Subscribing in AddedToStageHandler and unsubscribing in RemovedFromStageHandler
			// pairs each += with a -=, so repeated stage entries never stack handlers.
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		private void AddedToStageHandler(object sender, System.EventArgs e)
		{
			root = this.GetRoot ();

			mc_timer.TimerComplete				 += TimerCompleteHandler;
			btn_incentivize.TouchEnd			 += IncentivizeTouchEndHandler;
		}

		private void RemovedFromStageHandler(object sender, System.EventArgs e)
		{
			// Clearing root lets the ad callback see that the control has left the stage and skip
			// its alerts.
			root = null;

			mc_timer.TimerComplete				 -= TimerCompleteHandler;
			btn_incentivize.TouchEnd			 -= IncentivizeTouchEndHandler;
		}

		/// <summary>
		/// Returns the stored background bounds instead of measuring the children, so touch and
		/// layout use only the frame's area.
		/// </summary>
		public override Rectangle UpdateLocalBounds ()
		{
			return Hitbounds;
		}

		private void TimerCompleteHandler(object sender, object param)
		{
			IsActivated = false;
		}

		private void IncentivizeTouchEndHandler (object sender, TouchEventArgs touchEvent)
		{
			// Disable shows the ad limit alert and NotAvailable shows the unavailable alert; any
			// other state opens the shop instead.
			if(btn_incentivize.State == AdState.Disable)
			{
				root?.GetControl<GenericAlert> ().Alert("menu.shop_ads_popup_fail_limit_body", "menu.shop_ads_popup_fail_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel");
			}
			else if(btn_incentivize.State == AdState.NotAvailable)
			{
				root?.GetControl<GenericAlert> ().Alert("menu.shop_ads_popup_fail_notAvailable_body", "menu.shop_ads_popup_fail_notAvailable_title", "menu.common_btn_ok", "menu.common_btn_cancel");
			}
			else
			{
				// The shop receives its starting tab as the index that ShopBridge reports for the
				// ads category name.
				var shopSettings = new Dictionary<string, object> { { "tabIndex", root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_ads") } };
				root.MenuStack.Push(typeof(ShopView), shopSettings);
			}
		}

		private void IncentivizeConfirm (object sender, PopUpAnswer args)
		{
			// Only a Confirm answer requests an ad; any other answer does nothing.
			if(args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				root?.GetBridge<LiveOpsBridge> ().RequestAd ("pointcut_xp_boost", IncentivizedBoostCallback);  
			}
		}

		private void IncentivizedBoostCallback (AdsRequestResponse obj)
		{
			if(root == null)
				return;
			
			// Ends the throbber transaction under the same key that was used for the ad request,
			// so both must stay in step.
			root?.GetControl<Throbber>().TransactionEnd("pointcut_xp_boost");

			// A timeout gets its own alert and any other failure gets a generic one; an OK status
			// passes with no further action here.
			if( obj.Status != AdsRequestResponse.RequestStatus.OK)
			{
				if( obj.Status == AdsRequestResponse.RequestStatus.Timeout)
					root?.TimeoutAlert();
				else
					root?.UnknownAlert();
				return;
			}
		}

		public void RefreshDisplay()
		{
			// When active, the icon moves up 46 units (from -12 to -58) and the frame moves up 28,
			// matching the swapped "on" frame image.
			if(IsActivated)
			{
				mc_icon.Y						  = -58;
				mc_timer.ResumeTimer();
				mc_timer.Visible				  = true;
				mc_background.Img				  = menuSocialHub.socialHub_frame_buff_on;
				mc_background.Y					  = -28;
			}
			else
			{
				mc_icon.Y						  = -12;
				mc_timer.PauseTimer();
				mc_timer.Visible				  = false;
				mc_background.Img				  = menuSocialHub.socialHub_frame_buff_off;
				mc_background.Y					  = 0;
			}
		}

		/// <summary>
		/// Converts between float seconds and the timer's Time, for example setting 90 stores
		/// Time.FromSeconds(90).
		/// </summary>
		public float DebugRemainingSeconds {
			get
			{
				return mc_timer.Timer.Seconds;
			}
			set
			{
				mc_timer.Timer = Time.FromSeconds(value);
			}
		}

		/// <summary>
		/// Works the same way in hours, so setting 1.5 stores Time.FromHours(1.5).
		/// </summary>
		public float DebugRemainingHours {
			get
			{
				return mc_timer.Timer.Hours;
			}
			set
			{
				mc_timer.Timer = Time.FromHours(value);
			}
		}
	}
}

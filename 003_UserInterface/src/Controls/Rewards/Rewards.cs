/*
 * A reward popup shows the rewards passed in when it is pushed, then plays a timed intro: the
 * chest appears and flashes, opens, the title drops in, rays and portraits play, and the buttons
 * slide up. OnPush stores the reward list, and OnFocusIn fills the lists from it and fades the
 * menu in. When the fade finishes, PlayAnimation starts a set of delay tweens that fire each step.
 * Any touch sets a skip flag, and OnAnimationUpdate uses it to cut the remaining delays to zero.
 * When the only reward is gear, a stats panel is shown, and a sell button is offered if the
 * Victory menu is on the stack.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;

using UserInterface.Assets;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;

using UIDraw = UserInterface.Utilities.Draw;

using Game;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Controls.Rewards
{
	/// <summary>
	/// The member names here are plain strings, so the compiler does not keep them in step with the
	/// fields and properties below. A renamed member must be renamed in this list as well.
	/// </summary>
	[FastAccess(
		PropertyName = new string[] {
			"_inventoryBridge",
			"_rewards",
			"_playerBoosts",
			"isSkipped",
			"mc_titleHolder",
			"mc_scrollPane",
			"tf_title",
			"mc_btnHolder",
			"mc_screenFlash",
			"btn_close",
			"btn_sell",
			"mc_glowLine",
			"mc_chestHolder",
			"mc_chestTop",
			"mc_chestBottom",
			"list_boosters",
			"list_rewardItems",
			"mc_vfxTriangle",
			"mc_vfxRay",
			"mc_vfxLinePulse",
			"DELAY_FOR_LINE_PULSE",
			"DELAY_FOR_LINE_FLASH",
			"DELAY_FOR_SCREEN_FLASH",
			"DELAY_FOR_CHEST_TRANSITION",
			"DELAY_FOR_TITLE_TRANSITION",
			"DELAY_FOR_TITLE_FLASH",
			"DELAY_FOR_RAYS",
			"DELAY_FOR_GEAR_INFO",
			"DELAY_FOR_BUTTION_TRANSITION"
		}
	)]
	public class Rewards : MenuBase
	{
		// Resolved once at the end of Init. The sell flow and the gear info panel use it for
		// prices and for the sale request.
		private InventoryBridge                                                    _inventoryBridge;

		// Set from the push parameters in OnPush. The index of each entry matches the item index
		// in list_rewardItems, which is how the data and tap handlers find their reward.
		protected List<RewardVO>                                                        _rewards;
		// Rebuilt on each RefreshData, with one entry per Essence or PvpCurrency reward. It is
		// indexed by booster-list item, not by reward index, and an entry may be null when the
		// player has no matching boost.
		List<PlayerBoost> _playerBoosts;

		private Sprite                                                    mc_titleHolder;
		protected ScrollPane                                                        mc_scrollPane;
		private TextBase                                                    tf_title;
		private Sprite                                                    mc_btnHolder;
		private Sprite                                                    mc_screenFlash;
		protected SimpleButton  btn_close;
		private PurchaseButton2	btn_sell;

		// The glow bar on the chest seam. It stays hidden until PlayLineFlash shrinks it in from
		// eight times its size.
		private BitmapBase mc_glowLine;

		private Sprite mc_chestHolder;
		private Sprite mc_chestTop;
		private Sprite mc_chestBottom;
		
		private ScrollableListBase list_boosters;
		protected ListBase      list_rewardItems;

		protected WorldDisplay mc_vfxTriangle;
		protected WorldDisplay mc_vfxRay;
		
		private WorldDisplay mc_vfxLinePulse;

		// Set by any touch on the menu, and nothing in this class clears it. While it is true,
		// OnAnimationUpdate zeroes the duration of each running delay tween.
		private bool				isSkipped = false;

		public int DELAY_FOR_LINE_PULSE { get; set; } = 200;
		// Each delay is counted from the moment PlayAnimation runs, because every step's tween
		// starts at the same time. For example, the screen flash fires at 900 and the chest opens
		// at 1000, one tenth later.
		public int DELAY_FOR_LINE_FLASH { get; set; } = 900;
		public int DELAY_FOR_SCREEN_FLASH { get; set; } = 900;

		public int DELAY_FOR_CHEST_TRANSITION { get; set; } = 1000;
		public int DELAY_FOR_TITLE_TRANSITION { get; set; } = 1000;
		public int DELAY_FOR_TITLE_FLASH { get; set; } = 1300;

		// The rays at 1200 fire before the title flash at 1300. The gear panel and the buttons
		// both fire at 2100.
		public int DELAY_FOR_RAYS { get; set; } = 1200;
		public int DELAY_FOR_GEAR_INFO { get; set; } = 2100;
		public int DELAY_FOR_BUTTION_TRANSITION { get; set; } = 2100;

		public Rewards() : base()
		{
			TitleStrId = "Rewards";
			Name = "menu_rewards";
			ShowFreemiumBar = false;

			// The same id is sent to the tutorial bridge in OnPop when the popup closes.
			ViewId = "menu_victory_rewardPopup";
		}

		protected override void Init()
		{
			base.Init();

			// The chest holder sits at the screen centre. Its top and bottom halves start
			// overlapping there and are pulled apart by PlayChestTransition.
			mc_chestHolder = new Sprite() { Name = "mc_chestHolder", X = Global.Master.Center.X, Y = Global.Master.Center.Y, Visible = false };
			AddChild(mc_chestHolder);

			mc_chestTop = new Sprite() { Name = "mc_chestTop" };
			mc_chestHolder.AddChild(mc_chestTop);

			BitmapBase mc_bg = new BitmapBase(menuVictory.reward_top) { Name = "mc_chestTopBg" }; mc_bg.CenterH();
			// Shifting the top bitmap up by its own height makes it end at the holder's origin, so
			// the two halves meet on one seam line.
			mc_bg.Bitmap.Y = -mc_bg.Bitmap.Height;
			mc_chestTop.AddChild(mc_bg);

			BitmapBase mc_separator = new BitmapBase(menuMoba.moba_queue_separator) { Name = "mc_separator", Width = 1792, Height = 3 }; mc_separator.CenterH();
			mc_separator.Bitmap.Y = -3;
			// The top separator is rotated 180 degrees so that it mirrors the bottom one across
			// the seam.
			mc_separator.RotationZ = 180;
			Colorize.Tint(mc_separator, 0xE47FFF);
			mc_separator.Alpha = 0.4f;
			mc_chestTop.AddChild(mc_separator);

			mc_chestBottom = new Sprite() { Name = "mc_chestBottom" };
			mc_chestHolder.AddChild(mc_chestBottom);

			mc_bg = new BitmapBase(menuVictory.reward_bottom) { Name = "mc_chestBottomBg" }; mc_bg.CenterH();
			mc_chestBottom.AddChild(mc_bg);

			mc_separator = new BitmapBase(menuMoba.moba_queue_separator) { Name = "mc_separator", Width = 1792, Height = 3 }; mc_separator.CenterH();
			mc_separator.Bitmap.Y = -3;
			Colorize.Tint(mc_separator, 0xE47FFF);
			mc_separator.Alpha = 0.4f;
			mc_chestBottom.AddChild(mc_separator);

			mc_glowLine = new BitmapBase(menuVictory.reward_glow);
			mc_glowLine.Center();
			mc_glowLine.Visible = false;
			mc_chestTop.AddChild(mc_glowLine);

			mc_vfxLinePulse = new WorldDisplay() { Name = "mc_vfxLinePulse" };
			AddChild(mc_vfxLinePulse);
			
			mc_vfxRay = new WorldDisplay() { Name = "mc_vfxRay", Y = -80f };
			AddChild(mc_vfxRay);
			
			mc_vfxTriangle = new WorldDisplay() { Name = "mc_vfxTriangle" };
			AddChild(mc_vfxTriangle);

			mc_titleHolder = new Sprite() { Name = "mc_titleHolder", X = Global.Master.Center.X, Y = 200, Visible = false };
			AddChild(mc_titleHolder);

			// ThrowMultiplier is zero and vertical scrolling is off, so the pane can only be
			// dragged sideways. Horizontal scrolling is switched on later by RefreshData.
			mc_scrollPane = new ScrollPane() { Name = "mc_scrollPane", ThrowMultiplier = 0, ScrollVertically = false, X = 100, Y = Global.Master.Center.Y - 200 };
			DisplayObject mc_bounds = mc_scrollPane.GetChildByName ("mc_bounds") as Sprite;
			mc_bounds.Width = Global.Master.Width - 250;
			mc_bounds.Height = 500f;
			// The bounds sprite is kept visible but fully transparent, so it sets the pane's size
			// of screen width minus 250 by 500 without being drawn.
			mc_bounds.Alpha = 0f;
			mc_bounds.Visible = true;
			AddChild(mc_scrollPane);

			// The pane's mask is cleared and the mask sprite hidden, so portraits and their
			// effects are drawn outside the pane's rectangle.
			mc_scrollPane.Content.Mask = null;

			list_rewardItems = new ListBase{Name = "list_rewardItems", Y = 100, CreateItemFunction = RewardPortraitCreateHandler};
			mc_scrollPane.Content.AddChild(list_rewardItems);
			mc_scrollPane.GetChildByName("mc_mask").Visible=false;

			tf_title = new TextBase() { Name = "tf_title", Width=800, X = 800 * -0.5f, FontSize = 100, FontName="BebasNeue"};
			tf_title.TextColor = 0xEAECF6;
			// Arabic gets no filters at all. Every other language gets a purple glow on the title.
			tf_title.Filters = LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode ? new Filter[] { } : new Filter[] { new GlowFilter(Color32.FromARGB(0xFFE47FFF)) };
			tf_title.IsUpperCase = true;
			tf_title.StringID = "menu.endscenario_rewards";
			mc_titleHolder.AddChild(tf_title);

			// The button holder starts hidden. It is shown by PlayButtonTransition, and
			// OnBackKeyPress checks this same visibility before it closes the menu.
			mc_btnHolder = new Sprite() { Name = "mc_btnHolder", X = Global.Master.Width * 0.5f, Y = 790, Visible = false};
			AddChild(mc_btnHolder);

			Rectangle rect = new Rectangle(0, 0, 2048, 256);

			// The booster row ignores input and stays hidden until PlayButtonTransition. It is
			// shown then only when RefreshData found at least one boost.
			list_boosters = new ScrollableListBase(ListStrategies.List, typeof(BoosterIcon), rect, rect, 1, 1, 0, 20);
			list_boosters.Name = "list_tabs";
			list_boosters.Y = 25;
			list_boosters.X = 25;
			list_boosters.IsLocked = false;
			list_boosters.MouseChildren = false;
			list_boosters.MouseEnabled = false;
			list_boosters.Visible = false;
			AddChild(list_boosters);

			btn_close = new SimpleButton(commonButton.btn_large_orange, true, 0.74f) { Name = "btn_close", Y = 18, ScaleX = 0.8f, ScaleY = 0.8f };
			btn_close.Textfield.Y = -26;
			btn_close.Textfield.FontSize = 70;
			btn_close.Textfield.Filters = TextColors.BasicShadow;
			btn_close.LabelID = "menu.common_btn_ok";
			btn_close.SfxTouchEnd = "sfx_ui_confirm";
			mc_btnHolder.AddChild(btn_close);

			btn_sell = new PurchaseButton2() { Name = "btn_sell", Y = -50, ScaleX = 0.8f, ScaleY = 0.8f, Visible = false };
			mc_btnHolder.AddChild(btn_sell);

			// The full-screen rectangle starts invisible with alpha 0. PlayScreenFlash makes it
			// visible and fades it from 0.45 back down to that zero.
			mc_screenFlash = UIDraw.DrawRectangle(Global.Master);
			mc_screenFlash.Name = "mc_screenFlash";
			mc_screenFlash.Visible = false;
			mc_screenFlash.Alpha = 0f;
			mc_screenFlash.MouseChildren = false;
			mc_screenFlash.MouseEnabled = false;
			AddChild(mc_screenFlash);

			_inventoryBridge = Root.GetBridge<InventoryBridge>();
		}

		// The VFX instances added by PlayRays and PlayLinePulse are removed from their containers
		// here.
		protected override void Destroy()
		{
			base.Destroy();
			
			mc_vfxRay.RemoveAllChildren();
			mc_vfxTriangle.RemoveAllChildren();
			mc_vfxLinePulse.RemoveAllChildren();
		}

		// Each subscription here has a matching removal in UnregisterFocusedListeners. The two
		// methods must be kept in step.
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			btn_close.TouchEnd += CloseBtnTouchEndHandler;
			btn_sell.TouchEnd += GearSellTouchEndHandler;

			list_rewardItems.ItemData += RewardItemsItemDataHandler;
			list_rewardItems.ItemTap += RewardItemTapHandler;

			list_boosters.ItemData += ListBoostersItemDataHandler;

			// The skip handler is attached to the whole menu, so a touch anywhere on it, including
			// on a button, marks the intro as skipped.
			this.TouchEnd += SkipTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			btn_close.TouchEnd -= CloseBtnTouchEndHandler;
			btn_sell.TouchEnd -= GearSellTouchEndHandler;

			list_rewardItems.ItemData -= RewardItemsItemDataHandler;
			list_rewardItems.ItemTap -= RewardItemTapHandler;

			list_boosters.ItemData -= ListBoostersItemDataHandler;

			this.TouchEnd -= SkipTouchEndHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);

			// The parameter is expected to be a RewardsParams. Its reward list is kept by
			// reference.
			RewardsParams parameters = e.Param as RewardsParams;
			_rewards = parameters.Rewards;

			// The menu is kept invisible until OnFocusIn runs its fade-in.
			Alpha = 0f;

			Root.GetBridge<SoundBridge>().PushSnapshot("REWARDS");
			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_rewards_anim");
			
			// Notifications are suspended under this menu's Name. OnPop resumes them with the same
			// Name, so the two calls pair up.
			Root.GetBridge<NotificationBridge>().SuspendNotifications(Name);
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);

			// Kills every tween created with this menu as its cancellation token. This includes
			// the pending delay tweens, so no intro step fires after the popup has closed.
			TweenMax.KillAllByCancelationToken(this);
			
			Root.GetBridge<NotificationBridge>().ResumeNotifications(Name);
			
			Root?.GetBridge<TutorialBridge>().DispatchExitView("menu_victory_rewardPopup");
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// The refresh and the intro run only when the data is marked stale. A later focus-in
			// with fresh data does not replay the animation.
			if(!IsDataUpToDate)
			{
				IsDataUpToDate = true;
				RefreshData();

				Alpha = 0f;
				// A 500-long fade from 0 to 1 whose completion starts the timed intro.
				TweenMax.To(this, 500, new { Alpha = 1f, OnComplete = new TweenDelegate(PlayAnimation), CancellationToken = this });
			}
		}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
			// Turns off mouse input for the entire stage when this menu loses focus.
			Stage.MouseChildren = false;
			Stage.MouseEnabled = false;
		}

		private void ListBoostersItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			// Non-booster display items and null or non-modifier entries in _playerBoosts are
			// skipped, so their icons keep whatever they showed before.
			BoosterIcon item = e.DisplayItem as BoosterIcon;
            if (item == null)
            {
                return;
            }

			PlayerStatBoostModifier boost = _playerBoosts[e.ItemIndex] as PlayerStatBoostModifier;
            if (boost == null)
            {
                return;
            }

			// Turns a percentage bonus into a multiplier. For example, Percent 25 gives (25 + 100)
			// / 100 = 1.25, and 0 gives 1.
			item.Multiplier = (boost.Percent + 100f) / 100f;
			item.BoosterType = boost.Type;
			item.RefreshDisplay();
		}

		protected virtual DisplayObject RewardPortraitCreateHandler(int itemIndex, object[] args)
		{
			// Portraits are laid out by index, 280 apart. Index 3 is placed at X 840.
			DisplayObject ret = new RewardPortrait(){Name = "item_" + itemIndex, X = 280 * itemIndex};
			
			return ret;
		}

		private void RewardItemsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as RewardPortrait).RewardVO = _rewards[e.ItemIndex];
		}

		// Opens the detail view for the tapped reward, which is found by the item's index in
		// _rewards.
		private void RewardItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			Root.GetBridge<PlayerProfileBridge>().ShowRewardDetails(_rewards[e.ItemIndex]);
		}

		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Closes this popup. OnPop then kills the intro tweens and resumes notifications.
			MenuStack.Pop();
		}

		private void SkipTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			isSkipped = true;
		}

		// Runs on each update of the delay tweens. When the menu has been skipped, it sets the
		// tween's duration to 0 so the wait ends and its step fires at once. The first tween, for
		// the chest appearance, has no update callback because its duration is already 0.
		private void OnAnimationUpdate(ITween tween, object param)
		{
			TweenMax tw = tween as TweenMax;
			if (tw != null && isSkipped)
			{
				tw.Duration = 0;
			}
		}

		private void GearSellTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Selling applies only when exactly one reward is shown and it is gear, the same
			// condition PlayGearInfo uses to show the sell button.
			if(list_rewardItems.ItemCount == 1)
			{
				RewardPortrait portrait = list_rewardItems.GetItemByDataIndex(0) as RewardPortrait;
				if (portrait.RewardVO.Type == RewardType.Gear)
				{
                    // The price pairs a currency id (Key) with an amount (Value).
                    KeyValuePair<string, int> price = _inventoryBridge.GetGearSellPrice(portrait.RewardVO.GearVO);

                    string currencyName = CurrencyData.GetCurrencyLocId(price.Key);
                    // When the currency has no localization id, a single space is used as its name
                    // in the confirmation text.
                    currencyName = string.IsNullOrEmpty(currencyName)? " " : LocalizationManager.FromStringID(currencyName);

					Root.GetControl<GenericAlert.GenericAlert>().Alert(LocalizationManager.ParseStringID("menu.champions_gear_popup_sell_body", new Dictionary<string, object>{{"cost", price.Value},{"currencyname", currencyName}}), 
																LocalizationManager.FromStringID("menu.champions_gear_popup_sell_title"),
																LocalizationManager.FromStringID("menu.common_btn_sell"),
																LocalizationManager.FromStringID("menu.common_cancel"),
																GearSellConfirmationHandler);
				}
			}
		}

		private void GearSellConfirmationHandler(object sender, PopUpAnswer args)
		{
			// The reward count and type are checked again on confirmation before anything is sold.
			// The request is sent only if the inventory bridge exists.
			if (args.Action == PopUpAnswer.PopUpAction.Confirm && list_rewardItems.ItemCount == 1)
			{
				RewardPortrait portrait = list_rewardItems.GetItemByDataIndex(0) as RewardPortrait;
				if(portrait.RewardVO.Type == RewardType.Gear && _inventoryBridge != null)
				{
					// Starts a throbber transaction named InventorySellGear on the sell button.
					// GearSellCallbackHandler ends it under the same name.
					Root?.GetControl<Throbber.Throbber>().TransactionBegin("InventorySellGear",btn_sell);
					_inventoryBridge.SellGear(portrait.RewardVO.GearVO.UniqueID, GearSellCallbackHandler);
				}
				
			}
		}

		private void GearSellCallbackHandler(UserInterfaceRequestResponse obj)
		{
			// A null Root means the menu is no longer attached. In that case the callback does
			// nothing, not even ending the throbber transaction.
			if (Root == null) { return; }

			Root.GetControl<Throbber.Throbber>().TransactionEnd("InventorySellGear");

			// A timeout shows the shared timeout alert, and any other non-OK status shows its
			// error message or a generic text.
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert();
			}
			else if(obj.Status != UserInterfaceRequestResponse.RequestStatus.OK)
			{
				Root.GetControl<GenericAlert.GenericAlert>().Alert(obj.ErrorMessage != null? obj.ErrorMessage : "Unspecified error", "", "menu.common_btn_ok", "menu.common_btn_cancel");
			}

			// The popup closes whatever the outcome: success, timeout or error.
			MenuStack.Pop();
		}

		public override void OnBackKeyPress()
		{
			// The back key closes the popup only once the button holder is visible, which is from
			// the button step of the intro onward.
			if(mc_btnHolder.Visible)
			{
				CloseBtnTouchEndHandler(null, null);
			}
		}

		protected virtual void RefreshData()
		{
			// Setting ItemCount sizes the reward list before its width is measured for centring.
			list_rewardItems.ItemCount = _rewards.Count;
			// Centres the list with a 5-pixel left shift and clamps it to 95. For example, with a
			// centre of 1000 and a measured width of 2240 (eight portraits at 280), X would be
			// -125, so it becomes 95.
			list_rewardItems.X = Global.Master.Center.X - list_rewardItems.GetBounds(this).Width * 0.5f - 5;
			if(list_rewardItems.X<95) list_rewardItems.X = 95;
			// With 280 per portrait, horizontal dragging is enabled only from the eighth reward
			// on.
			mc_scrollPane.ScrollHorizontally = _rewards.Count > 7;

			List<PlayerBoost> lstBoost = Root.GetBridge<PlayerProfileBridge>().GetAllBoost();
			_playerBoosts = new List<PlayerBoost>();

			// Each Essence or PvpCurrency reward adds the first boost of the matching stat type.
			// Two Essence rewards add the same boost twice, and a missing boost adds null. Other
			// reward types add nothing.
			foreach(RewardVO vo in _rewards)
			{
				switch (vo.Type)
				{
					case RewardType.Essence:
						PlayerBoost essenceBoost = lstBoost.Find(x => ((PlayerStatBoostModifier)x).Type == PlayerStats.Type.ESSENCE_DROP_CHANCE_BOOST);
						_playerBoosts.Add(essenceBoost);
						break;
					case RewardType.PvpCurrency:
						PlayerBoost pvpBoost = lstBoost.Find(x => ((PlayerStatBoostModifier)x).Type == PlayerStats.Type.PVP_CURRENCY_BOOST);
						_playerBoosts.Add(pvpBoost);
						break;
				}
			}
			// The booster list gets one icon slot per entry, including null entries, which the
			// data handler leaves unfilled.
			list_boosters.ItemCount = _playerBoosts.Count;
		}

		// Every step tween starts now on this menu, with its delay as its duration and a
		// completion callback that runs the step. Because they run in parallel, the delays are
		// absolute times rather than gaps between steps. All of them share this menu as
		// cancellation token, so OnPop can stop them.
		private void PlayAnimation(ITween t, object o)
		{
			TweenDelegate playChestAppearanceCallback = (ITween tween, object param) => PlayChestAppearance();
			TweenDelegate playLineFlashCallback = (ITween tween, object param) => PlayLineFlash();
			TweenDelegate playScreenFlashCallback = (ITween tween, object param) => PlayScreenFlash();
			TweenDelegate playChestTransitionCallback = (ITween tween, object param) => PlayChestTransition();
			TweenDelegate playTitleTransitionCallback = (ITween tween, object param) => PlayTitleTransition();
			TweenDelegate playTitleFlashCallback = (ITween tween, object param) => PlayTitleFlash();
			TweenDelegate playRaysCallback = (ITween tween, object param) => PlayRays();
			TweenDelegate playButtonTransitionCallback = (ITween tween, object param) => PlayButtonTransition();
			TweenDelegate playGearInfoCallback = (ITween tween, object param) => PlayGearInfo();

			// This tween has a zero duration and no update callback, so the chest appears at once
			// even when the menu is not skipped.
			TweenMax.To(this, 0, new { OnComplete = playChestAppearanceCallback, CancellationToken = this });
			TweenMax.To(this, DELAY_FOR_LINE_FLASH, new { OnUpdate = new TweenDelegate(OnAnimationUpdate), OnComplete = playLineFlashCallback, CancellationToken = this });
			TweenMax.To(this, DELAY_FOR_SCREEN_FLASH, new { OnUpdate = new TweenDelegate(OnAnimationUpdate), OnComplete = playScreenFlashCallback, CancellationToken = this });
			TweenMax.To(this, DELAY_FOR_CHEST_TRANSITION, new { OnUpdate = new TweenDelegate(OnAnimationUpdate), OnComplete = playChestTransitionCallback, CancellationToken = this });
			TweenMax.To(this, DELAY_FOR_TITLE_TRANSITION, new { OnUpdate = new TweenDelegate(OnAnimationUpdate), OnComplete = playTitleTransitionCallback, CancellationToken = this });
			TweenMax.To(this, DELAY_FOR_TITLE_FLASH, new { OnUpdate = new TweenDelegate(OnAnimationUpdate), OnComplete = playTitleFlashCallback, CancellationToken = this });
			TweenMax.To(this, DELAY_FOR_RAYS, new { OnUpdate = new TweenDelegate(OnAnimationUpdate), OnComplete = playRaysCallback, CancellationToken = this });
			TweenMax.To(this, DELAY_FOR_BUTTION_TRANSITION, new { OnUpdate = new TweenDelegate(OnAnimationUpdate), OnComplete = playButtonTransitionCallback, CancellationToken = this });
			TweenMax.To(this, DELAY_FOR_GEAR_INFO, new { OnUpdate = new TweenDelegate(OnAnimationUpdate), OnComplete = playGearInfoCallback, CancellationToken = this });
		}

		private void PlayChestAppearance()
		{
			// From tweens animate from the given values to the object's current ones. Here the
			// chest fades from alpha 0.1 up to its own alpha over 300.
			TweenMax.From(mc_chestHolder, 300, new { Alpha = 0.1f, CancellationToken = this });
			mc_chestHolder.Visible = true;
		}

		// Adds a centred line-pulse effect, scaled by 100, to its own container. Destroy clears
		// that container.
		private void PlayLinePulse()
		{
			VFX linePulse = Root.VfxManager.GetInstance("3d/VFX/menus/reward/vfx_menus_reward_intro_line.bdae", VFXManager.ReleaseMode.InOut);
			linePulse.X = Global.Master.Center.X;
			linePulse.Y = Global.Master.Center.Y;
			linePulse.UniformScale = 100f;
			mc_vfxLinePulse.AddChild(linePulse);
		}

		private void PlayLineFlash()
		{
			// The glow bar shrinks from eight times its size to its set scale over 1400.
			TweenMax.From(mc_glowLine, 1400, new { ScaleX = 8.0f, ScaleY = 8.0f, CancellationToken = this });
			mc_glowLine.Visible = true;
		}

		private void PlayScreenFlash()
		{
			TweenMax.From(mc_screenFlash, 650, new { Alpha = 0.45f, CancellationToken = this });
			mc_screenFlash.Visible = true;
		}

		private void PlayChestTransition()
		{
			// Opens the chest by moving the top half to Y -300 and the bottom half to Y +300 from
			// the shared centre.
			TweenMax.To(mc_chestTop, 400, new { Y = -300.0f, CancellationToken = this });
			TweenMax.To(mc_chestBottom, 400, new { Y = 300.0f, CancellationToken = this });
		}

		private void PlayTitleTransition()
		{
			// The title falls from Y 400 at eight times its scale and alpha 0.4 to its holder's
			// place at Y 200, easing out along a sine curve.
			TweenMax.From(mc_titleHolder, 200, new { Alpha = 0.4f, Y = 400, ScaleX = 8, ScaleY = 8, Ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Sine.EaseOut), CancellationToken = this });
			mc_titleHolder.Visible = true;
		}

		private void PlayTitleFlash()
		{
			// Drives the title's colour channels to 1 and, with one yoyo repeat, back again. This
			// gives a single flash out and back.
			TweenMax.To(mc_titleHolder, 400, new { ColorR = 1.0f, ColorG = 1.0f, ColorB = 1.0f, Repeat = 1, UseYoyo = true, CancellationToken = this });
		}

		protected virtual void PlayRays()
		{
			VFX rayAnimation = Root.VfxManager.GetInstance("3d/VFX/menus/reward/vfx_menus_reward_screen_rays.bdae", VFXManager.ReleaseMode.InOut);
			rayAnimation.X = Global.Master.Center.X;
			rayAnimation.Y = Global.Master.Center.Y;
			rayAnimation.UniformScale = 100f;
			// The rays and triangles loop until Destroy removes them. The ray container is offset
			// 80 upward.
			rayAnimation.Loop = true;
			mc_vfxRay.AddChild(rayAnimation);

			VFX triangleAnimation = Root.VfxManager.GetInstance("3d/VFX/menus/reward/vfx_menus_reward_screen_triangles.bdae", VFXManager.ReleaseMode.InOut);
			triangleAnimation.X = Global.Master.Center.X;
			triangleAnimation.Y = Global.Master.Center.Y;
			triangleAnimation.UniformScale = 100f;
			triangleAnimation.Loop = true;
			mc_vfxTriangle.AddChild(triangleAnimation);

			for (int i = 0; i < list_rewardItems.ItemCount; ++i)
			{
				RewardPortrait portrait = list_rewardItems.GetItemByDataIndex(i) as RewardPortrait;
				if (portrait != null)
				{
					// Portrait animations are staggered by 150 per index. For example, the third
					// portrait (i = 2) starts 300 after the first.
					portrait.PlayAnimation(Root.VfxManager, 150 * i);
				}
			}
		}

		private void PlayButtonTransition()
		{
			mc_btnHolder.Visible = true;
			// The buttons become visible at once, but they ignore input until their 400-long slide
			// from Y 850 and alpha 0.1 has finished. This keeps a tap during the slide from
			// closing or selling.
			mc_btnHolder.MouseEnabled = false;
			mc_btnHolder.MouseChildren = false;
			TweenMax.From(mc_btnHolder, 400, new { Y = 850, Alpha = 0.1f, CancellationToken = this, OnComplete = new TweenDelegate((ITween tween, object param) => { mc_btnHolder.MouseEnabled = true; mc_btnHolder.MouseChildren = true; }) });
			// The booster row appears together with the buttons, and only if RefreshData produced
			// any entries.
			list_boosters.Visible = list_boosters.ItemCount > 0;
			
		}

		private void PlayGearInfo()
		{
			// The gear panel is built only for a single gear reward. For any other reward it
			// returns without changes.
			if (list_rewardItems.ItemCount == 1)
			{
				RewardPortrait portrait = list_rewardItems.GetItemByDataIndex(0) as RewardPortrait;
				if (portrait.RewardVO.Type == RewardType.Gear)
				{
					GearVO gear = portrait.RewardVO.GearVO;

					// The panel starts off to the right at X 1800 and fully transparent. It later
					// slides to X 1050 while the reward list moves to X 800, making room beside
					// it.
					Sprite container = new Sprite() { Name = "mc_gearInfo", X = 1800, Y = 325, Alpha = 0 };
					AddChild(container);
					BitmapBase bg = new BitmapBase(menuVictory.reward_bg_stats) { Name = "mc_bg" };
					container.AddChild(bg);
					ListBase list_stats = new ListBase(typeof(GearStatItem)) { Name = "list_gearStats", X = 68, Y = 180, CreateItemFunction = GearStatsCreateItemHandler };
					container.AddChild(list_stats);
					BitmapBase separator = new BitmapBase(menuHeroInventory.gear_popup_separator_01) { Name = "mc_separator", X = 50, Y = 88 };
					container.AddChild(separator);
					TextBase tf_mainStat = new TextBase() { Name = "tf_gearMainStat", X = 50, Y = 115, Width = 460, FontName = "Roboto-Bold", FontSize = 30, TextColor = 0xEAECF6, Align = TextFormatAlign.Left, UseDefaultShadow = false};
					container.AddChild(tf_mainStat);
					TextBase tf_gearName = new TextBase() { Name = "tf_gearName", X = 40, Y = 58, Width = 408, FontName = "BebasNeue", FontSize = 50, TextColor = 0xC1B4EC, Align = TextFormatAlign.Left, IsUpperCase = true, UseDefaultShadow = false };
					container.AddChild(tf_gearName);

					InventoryBridge bridge = Root.GetBridge<InventoryBridge>();
					GearStatsDefinition mainDef = bridge.GetGearStatsDefinition(gear.MainStats.Type);
					tf_gearName.TextColor = TextColors.GetColorByGearRarity(gear.RarityType);
					string setName = LocalizationManager.FromStringID("gear.gear_set_" + gear.GearSetType + "_with_slot");
					string slotName = LocalizationManager.FromStringID(gear.SlotStringID);
					// The name joins the gear prefix, a space, the localized set-and-slot name,
					// and a level tag when Level is above 0. For example, with DisplayLevel 3 the
					// tag is " (+3)".
					tf_gearName.Text = (string.IsNullOrEmpty(gear.Prefix) ? "" : gear.Prefix) + ' ' + LocalizationManager.ParseStringID("gear.gear_name_format", new Dictionary<string, object>{{"gearset", setName},{"gearslot", slotName}}) + (gear.Level > 0? string.Format(" (+{0})", gear.DisplayLevel) : "");
					// Positive values get a plus sign, followed by a space in French. For example,
					// a value of 5 formatted as 5% shows as "+5%", or "+ 5%" in French.
					string signal = gear.MainStats.Value > 0 ? "+" + (LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.French.LanguageCode? " " : "") : "";
					tf_mainStat.Text = LocalizationManager.FromStringID("statsName." + mainDef.GameStatsType) + ' ' + signal + bridge.GetGearFormattedValue(gear.MainStats);

					// The data handler is attached before ItemCount is set. It reads each sub-stat
					// by item index from the same single gear reward.
					list_stats.ItemData += GearStatsItemDataHandler;
					list_stats.ItemCount = gear.SubStats.Count;

					TweenLite.To(list_rewardItems, 300, new TweenLiteArgs { X = 800 });
					TweenLite.To(container, 300, new TweenLiteArgs { X = 1050, Alpha = 1 });

					// The sell button is offered only when a Victory menu is on the stack. It is
					// then placed at X -430 and the OK button moved to X 230 so the two sit side
					// by side.
					if (MenuStack.GetMenuIndexInStack(typeof(Victory)) != MenuStack.INVALID_INDEX)
					{
						KeyValuePair<string, int> price = _inventoryBridge.GetGearSellPrice(gear);
						btn_sell.CostAsset.FontSize = 70;
						btn_sell.LabelAsset.FontSize = 70;
						btn_sell.LabelID = "menu.common_btn_sell";
						btn_sell.LabelAsset.Visible = true;
						btn_sell.Visible = true;
						btn_sell.Cost = price.Value;
						btn_sell.CurrencyId = price.Key;
						btn_sell.X = -430;
						btn_close.X = 230;
					}

				}
			}
		}

		private void GearStatsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			// The gear is read again from the first and only reward portrait, the same one
			// PlayGearInfo checked.
			GearVO gear = (list_rewardItems.GetItemByDataIndex(0) as RewardPortrait).RewardVO.GearVO;
			InventoryBridge bridge = Root.GetBridge<InventoryBridge>();
			GearStatItem item = (GearStatItem)e.DisplayItem;
			GearStatsDefinition statDef = bridge.GetGearStatsDefinition(gear.SubStats[e.ItemIndex].Type);
			item.StatName = LocalizationManager.FromStringID("statsName." + statDef.GameStatsType);
			item.StatValue = (gear.SubStats[e.ItemIndex].Value > 0 ? "+" + (LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.French.LanguageCode? " " : "") : "") + bridge.GetGearFormattedValue(gear.SubStats[e.ItemIndex]);
		}

		private DisplayObject GearStatsCreateItemHandler(int itemIndex, object[] args)
		{
			// Stat rows are stacked 36 apart. The placeholder name and value are replaced by
			// GearStatsItemDataHandler.
			return new GearStatItem() { Name = "item_" + itemIndex, Y = itemIndex * 36, StatName = "Default stat", StatValue = "+5%" };
		}
	}
}

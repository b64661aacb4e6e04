/*
 * Builds one card of a shop grid and fills it from a ShopItemVO. The constructor creates the fixed
 * child controls. RefreshDisplay then reads the assigned item and picks one of two layouts: a
 * locked-slot layout, or a normal layout with price, bonus, purchase limits, discount badge and
 * promotion timer. A tap on the purchase button is passed on through OnItemPurchase; a tap on the
 * incentivize button requests an ad through the LiveOps bridge, blocks input on the parent while
 * the request runs, and answers with an alert or a rewards menu. The item must be assigned through
 * ItemVO before RefreshDisplay or the ItemAmount setter runs, since both read its Type.
 * SetFastValue, GetFastValue and aoc reach fields and properties by integer token, using a table
 * built once and shared by every instance.
 */
namespace UserInterface.Menus.Shop.Controls
{
	using UserInterface.Assets;
	using UserInterface.Bridges.LiveOps;
	using UserInterface.Bridges.PlayerProfile.VO;
	using UserInterface.Bridges.Shop;
	using UserInterface.Bridges.Shop.VO;
	using UserInterface.Components;
	using UserInterface.Config;
	using UserInterface.Controls.ChampionPortraitItem;
	using UserInterface.Controls.CommonButtons;
	using UserInterface.Controls.GearItem;
	using UserInterface.Controls.Rewards;
	using UserInterface.Controls.Throbber;
	using UserInterface.Managers;
	using UserInterface.Utilities;
	using UserInterface.Controls.GenericAlert;

	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Flash.Filters;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Engine.UI.Animation;
	using Ixtarex.Engine;
	using Ixtarex.Aspects;
	
	using System;
	using System.Collections.Generic;
	
	public class ShopItemView : Sprite, IFastAccess
	{
		/// <summary>
		/// Raised with this view after a purchase tap, once any first-seen flag for the tapped item
		/// has been stored; when it is null the tap does nothing further.
		/// </summary>
		public Action<ShopItemView> OnItemPurchase;

		#region Children
		
		protected Sprite mc_strike;
		protected Sprite mc_promo;
		protected TextBase tf_promo;
		protected TextBase tf_name;
		protected Sprite mc_iconHolder;
		protected ShopItemIcon mc_icon;
		protected TextBase tf_amount;
		protected TextBase tf_bonus;
		protected Sprite mc_discount;
		protected TextBase tf_discount;
		protected ShopPurchaseButton btn_purchase;
		protected IncentivizeButton btn_incentivize;
		protected BitmapBase mc_background;
		protected Sprite icon_lock;
		protected TextBase tf_unlock;
		protected TextBase tf_limitation;
		protected TextBase tf_reset;
		protected BitmapBase mc_timerIcon;
		protected TimerText tf_timer;
		
		#endregion
		
		/// <summary>
		/// Item currently shown. RefreshDisplay, the ItemAmount setter and both tap handlers read
		/// it, and only the ad callback checks it for null, so it must be set before any of the
		/// others run.
		/// </summary>
		protected ShopItemVO _itemVO;
		/// <summary>
		/// Raw number last given to ItemAmount, so the getter returns the number rather than the
		/// formatted text.
		/// </summary>
		protected int _itemAmount;
		/// <summary>
		/// Last numeric cost given to ItemCost; real-money items write DisplayPrice straight to the
		/// button instead.
		/// </summary>
		protected float _itemCost;

		/// <summary>
		/// Maps a type-and-member key to its token; aoc builds it on its first call, and all
		/// instances then share it.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		#region Constructors

		/// <summary>
		/// Children must exist before the stage handlers can subscribe to their buttons.
		/// CreatePromoAssets runs second because it puts the discount badge inside
		/// btn_purchase.Content.
		/// </summary>
		public ShopItemView ()
		{
			CreateControl();
			CreatePromoAssets();

			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;

		}

		~ShopItemView()
		{
			AddedToStage -= AddedToStageHandler;
			RemovedFromStage -= RemovedFromStageHandler;
		}

		#endregion
		
		#region Handler

		/// <summary>
		/// Subscribing here and unsubscribing in RemovedFromStageHandler means the buttons respond
		/// only while the card is on stage, and repeated add and remove cycles do not stack
		/// handlers.
		/// </summary>
		private void AddedToStageHandler(object sender, EventArgs e)
		{
			btn_purchase.TouchEnd += PurchaseTouchTapHandler;
			btn_incentivize.TouchEnd += IncentivizeTouchEndHandler;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			btn_purchase.TouchEnd -= PurchaseTouchTapHandler;
			btn_incentivize.TouchEnd -= IncentivizeTouchEndHandler;
		}

		/// <summary>
		/// Adds children back to front, since later AddChild calls draw over earlier ones. The
		/// method is virtual, but CreatePromoAssets still needs btn_purchase to exist once it
		/// returns.
		/// </summary>
		protected virtual void CreateControl()
		{
			mc_background = new BitmapBase(menuShop.shop_frame_01);
			mc_background.Name = "mc_background";
			mc_background.MouseChildren = false;
			mc_background.MouseEnabled = false;
			AddChild(mc_background);

			mc_iconHolder = new Sprite();
			mc_iconHolder.MouseChildren = false;
			mc_iconHolder.MouseEnabled = false;
			mc_iconHolder.Name = "mc_iconHolder";
			AddChild(mc_iconHolder);

			// The icon sits inside mc_iconHolder so that RefreshDisplay can move the holder for
			// each item type and swap its contents for champion and gear items.
			mc_icon = new ShopItemIcon(500, 500);
			mc_icon.Name = "mc_icon";
			mc_iconHolder.AddChild(mc_icon);

			
			// Buttons
			btn_purchase = new ShopPurchaseButton(commonButton.btn_large_orange, 100, 100, 0, 15, 0, 64, 10, 0, 64, true, 0.74f);
			btn_purchase.Name = "btn_purchase";
			btn_purchase.X = 36;
			btn_purchase.Y = 748;
			btn_purchase.ScaleX = btn_purchase.ScaleY = 0.9f;
			AddChild(btn_purchase);
			btn_incentivize = new IncentivizeButton();
			btn_incentivize.Name = "btn_incentivize";
			btn_incentivize.X = 10;
			btn_incentivize.Y = 738;
			btn_incentivize.Visible = false;
			AddChild(btn_incentivize);

			tf_amount = new TextBase();
			tf_amount.Name = "tf_amount";
			tf_amount.X = 45;
			tf_amount.Y = 635;
			// X 45 with the background width minus 90 leaves a 45 margin on each side; tf_bonus,
			// tf_limitation and tf_name use the same margins.
			tf_amount.Width = mc_background.Width - 90;
			tf_amount.FontName = "BebasNeue";
			tf_amount.FontSize = 80;
			tf_amount.TextColor = 0xEAECF6;
			tf_amount.UseDefaultShadow = false;
			AddChild(tf_amount);

			tf_bonus = new TextBase();
			tf_bonus.Name = "tf_bonus";
			tf_bonus.X = 45;
			tf_bonus.Y = 665;
			tf_bonus.Width = mc_background.Width - 90;
			tf_bonus.FontName = "BebasNeue";
			tf_bonus.FontSize = 80;
			tf_bonus.TextColor = 0x6FFEA8;
			tf_bonus.UseDefaultShadow = false;
			tf_bonus.Filters = TextColors.UncommonGreenShadowLarge;
			AddChild(tf_bonus);

			tf_limitation = new TextBase();
			tf_limitation.Name = "tf_limitation";
			tf_limitation.X = 45;
			tf_limitation.Y = 700;
			tf_limitation.Width = mc_background.Width - 90;
			tf_limitation.FontName = "Roboto";
			tf_limitation.FontSize = 30;
			tf_limitation.TextColor = 0x8892C8;
			tf_limitation.Text = "";
			tf_limitation.UseDefaultShadow = false;
			AddChild(tf_limitation);

			tf_name = new TextBase();
			tf_name.Name = "tf_name";
			tf_name.X = 45;
			tf_name.Y = 90;
			tf_name.Width = mc_background.Width - 90;
			tf_name.FontName = "BebasNeue";
			tf_name.FontSize = 80;
			tf_name.TextColor = 0xA1BFFE;
			tf_name.UseDefaultShadow = false;
			AddChild(tf_name);
		}

		/// <summary>
		/// Builds the promotion banner, timer, timer icon, discount badge and strike overlay, which
		/// start hidden or empty until RefreshDisplay turns them on.
		/// </summary>
		protected virtual void CreatePromoAssets()
		{
			mc_promo = new Sprite();
			mc_promo.Name = "mc_promo";
			mc_promo.Y = 124;
			mc_promo.Visible = false;
			AddChild(mc_promo);

			BitmapBase promoBg = new BitmapBase(menuShop.shop_promo_banner);
			promoBg.Name = "promoBg";
			promoBg.Width = 550;
			mc_promo.AddChild(promoBg);
			
			tf_promo = new TextBase();
			tf_promo.Name = "tf_promo";
			tf_promo.X = 20;
			tf_promo.Y = 84;
			tf_promo.Width = 250;
			tf_promo.FontName = "BebasNeue";
			tf_promo.FontSize = 50;
			tf_promo.TextColor = 0x71491D;
			tf_promo.StringID = "menu.shop_promo_banner";
			mc_promo.AddChild(tf_promo);
			
			tf_timer = new TimerText();
			tf_timer.Name = "tf_timer";
			tf_timer.X = 300;
			tf_timer.Y = 59;
			tf_timer.Textfield.Width = 250;
			tf_timer.Textfield.Height = 50;
			tf_timer.Textfield.FontName = "BebasNeue";
			tf_timer.Textfield.FontSize = 50;
			tf_timer.Textfield.TextColor = 0x71491D;
			tf_timer.IsRewinding = true;
			tf_timer.Visible = false;
			mc_promo.AddChild(tf_timer);

			mc_timerIcon = new BitmapBase(menuHeroInventory.cooldownIcon);
			mc_timerIcon.Name = "mc_timerIcon";
			mc_timerIcon.X = tf_timer.X;
			mc_timerIcon.Y = 85;
			Colorize.Tint(mc_timerIcon, 0x71491D, 100);
			mc_timerIcon.Center();
			
			mc_promo.AddChild(mc_timerIcon);

			mc_discount = new Sprite();
			mc_discount.Name = "mc_discount";
			mc_discount.X = 470;
			mc_discount.Y = -5;
			mc_discount.Visible = false;
			// The badge goes into the button's content, so it moves and scales with the purchase
			// button (scale 0.9) rather than with the card.
			btn_purchase.Content.AddChild(mc_discount);

			BitmapBase discountBg = new BitmapBase(menuShop.shop_promo_frame);
			discountBg.Name = "mc_discountBg";
			discountBg.Center();
			mc_discount.AddChild(discountBg);
			
			tf_discount = new TextBase();
			tf_discount.Name = "tf_discount";
			// Right-aligned in a 125-wide field that starts at -63, the text ends at 62 around the
			// badge's x = 0, and the 12-degree rotation tilts it with the badge.
			tf_discount.X = -63;
			tf_discount.Y = -14;
			tf_discount.Width = 125;
			tf_discount.Align = TextFormatAlign.Right;   
			tf_discount.FontName = "BebasNeue";
			tf_discount.FontSize = 50;
			tf_discount.TextColor = 0x71491D;
			tf_discount.RotationZ = 12;
			mc_discount.AddChild(tf_discount);

			tf_reset = new TextBase();
			tf_reset.Name = "tf_reset";
			tf_reset.X = 140;
			tf_reset.Y = 120;
			tf_reset.Width = 250;
			tf_reset.Height = 50;
			tf_reset.FontName = "BebasNeue";
			tf_reset.FontSize = 30;
			tf_reset.TextColor = 0xC1B4EC;
			tf_reset.Align = TextFormatAlign.Center;
			// RefreshDisplay toggles this field's visibility together with the timer.
			tf_reset.StringID = "menu.main_left";
			tf_reset.Visible = false;

			// Added last among the constructor's children, so the line drawn by DrawStrike sits
			// above tf_amount.
			mc_strike = new Sprite();
			mc_strike.Name = "mc_strike";
			AddChild(mc_strike);
		}

		#endregion
		
		#region Handlers
		
		/// <summary>
		/// For two specific item IDs, stores in local storage that the item has been seen and hides
		/// the red dot before raising OnItemPurchase. RefreshDisplay reads the first of these flags
		/// and does not show the dot again for that item.
		/// </summary>
		private void PurchaseTouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
			if (_itemVO.ID == "pvp_shop_critterskill_neutral")
			{
				LocalStorageManager.SetData<bool>(LocalStorageManager.KEY_TUTOR_FUZZLEPUFF_EXPOSED, true);
				btn_purchase.ShowRedDot = false;
			}
			else if (_itemVO.ID == "special_summoner_pack")
			{
				LocalStorageManager.SetData<bool>(LocalStorageManager.KEY_SUMMONER_PACK_EXPOSED, true);
				btn_purchase.ShowRedDot = false;
			}

			OnItemPurchase?.Invoke(this);
		}

		/// <summary>
		/// Requests an ad for the item's Pointcut. IncentivizeCallback ends the throbber
		/// transaction with the same Pointcut, so the two must match.
		/// </summary>
		private void IncentivizeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			RootManager root = DisplayObjectUtilities.GetRoot(this);
			if (root == null)
			{
				return;
			}

			// Disable clicking for several seconds until the callback is actually processed.
			Parent.MouseEnabled = false;
			// Blocking the parent stops taps on this card and its siblings while the ad request is
			// pending; PostIncentivizeCallback turns input back on.
			Parent.MouseChildren = false;

			// TransactionBegin pairs with TransactionEnd at the end of IncentivizeCallback, keyed
			// by the same Pointcut.
			root?.GetControl<Throbber>().TransactionBegin(ItemVO.Pointcut);

			root?.GetBridge<LiveOpsBridge>()?.RequestAd(ItemVO.Pointcut, IncentivizeCallback);
		}

		/// <summary>
		/// Handles the ad result. It first schedules PostIncentivizeCallback, then shows a timeout
		/// alert, shows an error alert chosen by AdState, or, for Ads and AdsGacha items with a
		/// reward response, pushes the Rewards menu. Every path that passes the null check ends the
		/// throbber transaction.
		/// </summary>
		private void IncentivizeCallback(Game.GameAdsComponent.AdsRequestResponse obj)
		{
			RootManager root = DisplayObjectUtilities.GetRoot(this);
			if(root == null || ItemVO == null)
			{
				return;
			}

			// Reactivate mouse after few seconds.
			if (Parent != null)
			{
				Parent.MouseEnabled = false;
				Parent.MouseChildren = false;
			}

			// When the delay ends, PostIncentivizeCallback re-enables the parent's input.
			Tween.DelayedCall(1500, PostIncentivizeCallback);
			
			if(obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				root?.TimeoutAlert(false);
			}
			else if(obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.ERROR)
			{
				// REF_LIMIT and NotAvailable each get their own alert with OK and Cancel labels;
				// every other error state falls to the generic unknown alert.
				if (obj.AdState == Game.GameAdsComponent.AdState.REF_LIMIT)
				{
					root?.GetControl<GenericAlert>().Alert("menu.shop_ads_popup_fail_limit_body", "menu.shop_ads_popup_fail_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel");
				}
				else if(obj.AdState == Game.GameAdsComponent.AdState.NotAvailable)
				{
					root?.GetControl<GenericAlert>().Alert("menu.shop_ads_popup_fail_notAvailable_body", "menu.shop_ads_popup_fail_notAvailable_title", "menu.common_btn_ok", "menu.common_btn_cancel");
				}
				else
				{
					root?.UnknownAlert(false);
				}
			}
			else
			{
				if(ItemVO.Type == ShopItemViewTypes.AdsGacha || ItemVO.Type == ShopItemViewTypes.Ads)
				{
					// Only a reward response carries a Reward; any other successful response shows
					// nothing but still ends the transaction.
					if(obj is Game.GameAdsComponent.AdsRewardReceivedRequestResponse)
					{
						Game.GameAdsComponent.AdsRewardReceivedRequestResponse adResp = (obj as Game.GameAdsComponent.AdsRewardReceivedRequestResponse);

						// Wraps the single received reward, together with the inventory bridge, in
						// a one-item list and pushes the Rewards menu onto the menu stack.
						RewardsParams rewardEquipment = new RewardsParams(new List<RewardVO> { new RewardVO(adResp.Reward, root.GetBridge<Bridges.PlayerProfile.InventoryBridge>(), false) });
						root?.MenuStack.Push(typeof(Rewards), rewardEquipment);
					}
				}
			}	

			root?.GetControl<Throbber>().TransactionEnd(ItemVO.Pointcut);
		}

		/// <summary>
		/// Runs from the delayed call; the Parent check covers a card that was removed from its
		/// container during the wait.
		/// </summary>
		private void PostIncentivizeCallback(object param)
		{
			if (Parent != null)
			{
				Parent.MouseEnabled = true;
				Parent.MouseChildren = true;
			}
		}
		#endregion

		/// <summary>
		/// Only stores the item; nothing is redrawn until RefreshDisplay runs.
		/// </summary>
		public virtual ShopItemVO ItemVO

		{
			set {
				_itemVO = value;
			}

			get { return _itemVO; }
		}

		/// <summary>
		/// The name field holds a localization string ID, not display text.
		/// </summary>
		public string ItemName
		{
			set { tf_name.StringID = value; }
			get { return tf_name.StringID; }
		}
		
		public string ItemIcon
		{
			set { mc_icon.ImagePath = value; }
			get { return mc_icon.ImagePath; }
		}
		
		/// <summary>
		/// Formats the amount by item type: RefillEnergy shows "Max", the listed visual types show
		/// nothing, DailyGems puts the localized daily label before "+", and all other types put
		/// "+" before the formatted number. It changes only the text, not the bonus layout.
		/// </summary>
		public virtual int ItemAmount
		{
			set
			{
				_itemAmount = value;
				switch(_itemVO.Type)
				{
					case ShopItemViewTypes.RefillEnergy:
						tf_amount.Text = "Max";
					break;

					case ShopItemViewTypes.Stone:
					case ShopItemViewTypes.Booster:
					case ShopItemViewTypes.Naming:
					case ShopItemViewTypes.Bundle:
					case ShopItemViewTypes.Gear:
					case ShopItemViewTypes.Champion:
					case ShopItemViewTypes.AdsGacha:
						tf_amount.Text = "";
					break;					
					    
					case ShopItemViewTypes.DailyGems:
						tf_amount.Text = LocalizationManager.FromStringID ("menu.common_daily") + " +" + TextUtilities.FormatNumber (_itemAmount, 4, 2, 1);
						break;

					default:
						tf_amount.Text = "+" + TextUtilities.FormatNumber (_itemAmount, 4, 2, 1);
						break;
				}
			}
			
			get { return _itemAmount;           }
		}
		
		public float ItemCost
		{
			set {
				_itemCost = value;
				// Sends the number to the button, which displays it.
				btn_purchase.Cost = _itemCost;
			}
			get { return _itemCost; }
		}
		
		public string ItemCurrency
		{
			set { btn_purchase.CurrencyId = value; }
			get { return btn_purchase.CurrencyId; }
		}

		public ShopPurchaseButton AssetPurchaseButton
		{
			get {return btn_purchase;}
		}

		/// <summary>
		/// Redraws the card from _itemVO. An Unlock item gets a dimmed background, a lock icon, an
		/// unlock tip and its price with an empty label. Any other item drops that overlay and sets
		/// name, prices, bonus, icon, red dot, purchase limit, discount and promotion timer.
		/// Without root, the red-dot check and the promotion timer are both skipped. The method can
		/// run again on the same card: while the card stays locked, the lock overlay objects are
		/// created once and reused.
		/// </summary>
		public virtual void RefreshDisplay (RootManager root = null)
		{
			if (_itemVO.Type == ShopItemViewTypes.Unlock)
			{
				mc_background.Alpha = 0.4f;

				if (icon_lock == null)
				{
					icon_lock = new BitmapBase(commonIcons.icon_lock_large);
				}
				icon_lock.MouseChildren = false;
				icon_lock.MouseEnabled = false;
				icon_lock.Name = "icon_lock";
				icon_lock.Alpha = 0.75f;
				// Centers the icon horizontally and raises it 30 above the vertical center; for
				// example, a 540-wide background and a 100-wide icon give X = 270 - 50 = 220.
				icon_lock.X = mc_background.Width * 0.5f - icon_lock.Width * 0.5f;
				icon_lock.Y = mc_background.Height * 0.5f - icon_lock.Height * 0.5f - 30;
				AddChild(icon_lock);

				if (tf_unlock == null)
				{
					tf_unlock = new TextBase();
				}
				tf_unlock.Name = "tf_unlock";
				tf_unlock.Height = 100;
				tf_unlock.Width = 547;
				tf_unlock.TextColor = 0x8892C8;
				tf_unlock.FontName = "Roboto";
				tf_unlock.FontSize = 35;
				tf_unlock.Multiline = true;
				tf_unlock.IsUpperCase = false;
				tf_unlock.Y = 620;
				tf_unlock.StringID = "menu.shop_blackmarket_new_slot_tip";
				AddChild(tf_unlock);

				mc_icon.Visible = false;
				tf_amount.Text = "";
				if (tf_bonus != null)
				{
					tf_bonus.Text = "";
				}
				tf_name.StringID = "menu.shop_blackmarket_new_slot_title";
				ItemCurrency = _itemVO.Currency;
				// Real-money prices use the preformatted DisplayPrice text instead of the numeric
				// Cost.
				if (_itemVO.Currency == "RealMoney")
				{
					btn_purchase.CostAsset.Text = _itemVO.DisplayPrice;
				}
				else
				{
					ItemCost = _itemVO.Cost;
				}
				btn_purchase.LabelID = "";
			}
			else
			{
				mc_background.Alpha = 0.9f;

				// Remove previously existing locked overlay
				if (icon_lock != null)
				{
					RemoveChild(icon_lock);
					// Dropping the reference makes the next Unlock refresh create a new lock icon.
					icon_lock = null;
				}
				if (tf_unlock != null)
				{
					RemoveChild(tf_unlock);
					tf_unlock = null;
				}

				mc_background.Visible = true;
				mc_icon.Visible = true;

				ItemName = _itemVO.LocID;
				btn_purchase.MouseEnabled = !_itemVO.IsLocked;
				btn_purchase.MouseChildren = !_itemVO.IsLocked;
				// Locked items get a purchase button that ignores input and has a recolored
				// matrix; when the item is unlocked all three values are zero.
				Colorize.SetColorMatrix(btn_purchase, _itemVO.IsLocked ? -0.2f : 0f, 0f, _itemVO.IsLocked ? -1f : 0f);

				// Set after ItemVO, so the amount setter sees this item's Type.
				ItemAmount = _itemVO.Amount;
				ItemCurrency = _itemVO.Currency;

				// Hide the buy button if viewtype is Ads
				btn_purchase.Visible = !(_itemVO.Type == ShopItemViewTypes.Ads || _itemVO.Type == ShopItemViewTypes.AdsGacha);
				btn_incentivize.Visible = _itemVO.Type == ShopItemViewTypes.Ads || _itemVO.Type == ShopItemViewTypes.AdsGacha;

				btn_incentivize.Pointcut = _itemVO.Pointcut;

				// OldCost is set only when ReplacedPrice exists, is positive and differs from
				// Cost. For example, ReplacedPrice 200 with Cost 150 gives 200, while 150 with
				// Cost 150, or a ReplacedPrice of 0 or null, gives null.
				btn_purchase.OldCost = (ItemVO.ReplacedPrice != null && ItemVO.ReplacedPrice > 0 && ItemVO.ReplacedPrice != ItemVO.Cost) ?(float?) ItemVO.ReplacedPrice : null;
				if (_itemVO.Currency == "RealMoney")
				{
					btn_purchase.CostAsset.Text = _itemVO.DisplayPrice;
					btn_purchase.OldCostDisplay = ItemVO.DisplayReplacedPrice;
				}
				else
				{
					// Non-real-money items show the replaced price as plain numeric text, or null
					// when there is none.
					btn_purchase.OldCostDisplay = ItemVO.ReplacedPrice?.ToString();
					ItemCost = _itemVO.Cost;
				}

				if (tf_bonus != null)
				{
					// With a bonus, the base amount shrinks to 0.7 scale and alpha and is struck
					// through, while tf_bonus shows the base amount plus the bonus. Both fields
					// are left-aligned and centered as a pair with a gap of 10.
					if (_itemVO.BonusAmount.HasValue)
					{
						tf_amount.Width = mc_background.Width * 0.5f;
						tf_amount.Align = TextFormatAlign.Left;
						tf_amount.ScaleX = 0.7f;
						tf_amount.ScaleY = 0.7f;
						tf_amount.Alpha = 0.7f;

						tf_bonus.Width = mc_background.Width * 0.5f;
						tf_bonus.Align = TextFormatAlign.Left;
						// For example, Amount 100 with BonusAmount 20 shows "+" followed by 120 as
						// formatted by FormatNumber.
						tf_bonus.Text = "+" + TextUtilities.FormatNumber(_itemVO.BonusAmount.Value + _itemVO.Amount, 4, 2, 1);

						// Example: a 540-wide background with text widths of 100 and 120 gives
						// finalWidth 230, tf_amount.X = (540 - 230) * 0.5 = 155 and tf_bonus.X =
						// 155 + 100 + 10 = 265.
						float finalWidth = tf_amount.TextWidth + 10 + tf_bonus.TextWidth;
						tf_amount.X = (mc_background.Width - finalWidth) * 0.5f;
						tf_bonus.X = tf_amount.X + tf_amount.TextWidth + 10;
						
						// Runs after X is set, since DrawStrike starts from tf_amount.X.
						DrawStrike();
						mc_strike.Visible = true;
					}
					else
					{
						// Undoes what the bonus branch changed, so a card reused for an item
						// without a bonus goes back to full-width, right-aligned amount text.
						tf_amount.X = 45;
						tf_amount.Width = mc_background.Width - 90;
						tf_amount.Align = TextFormatAlign.Right;
						tf_amount.ScaleX = 1;
						tf_amount.ScaleY = 1;
						tf_amount.Alpha = 1;

						tf_bonus.Text = string.Empty;
						mc_strike.Visible = false;
					}
				}

				if (_itemVO.Currency == "RealMoney")
				{
					btn_purchase.Label = LocalizationManager.FromStringID("menu.journal_promo_get_now");
				}
				// Cleared on every refresh; within this method, only the Champion case can turn it
				// back on.
				btn_purchase.ShowRedDot = false;

				switch (_itemVO.Type)
				{
					case ShopItemViewTypes.Stone:
					{
						// A downloaded icon path wins; otherwise the path is built from the
						// bundled asset folder, the icon's PrefixPath and the item's Icon name.
						ItemIcon = _itemVO.DownloadedIcon != null ? _itemVO.DownloadedIcon : "./Menus/assets/png/_loaded/" + mc_icon.PrefixPath + _itemVO.Icon;
						mc_iconHolder.X = 260;
						mc_iconHolder.Y = 440;
						mc_iconHolder.MouseChildren = false;
						mc_iconHolder.MouseEnabled = false;
						// Re-adds mc_icon in case an earlier Champion or Gear refresh removed it
						// with RemoveAllChildren.
						mc_iconHolder.AddChild(mc_icon);
					}
					break;

					case ShopItemViewTypes.Champion:
					{
						// Clears the holder, mc_icon included; every refresh of a champion item
						// creates a new portrait.
						mc_iconHolder.RemoveAllChildren();
						ChampionPortraitItem itemPortrait = new ChampionPortraitItem();
						itemPortrait.Name = "mc_portrait";
						itemPortrait.UseTapEvent = true;
						itemPortrait.ChampionVO = _itemVO.AdditionalVO as ChampionVO;

						itemPortrait.ScaleX = 1.8f;
						itemPortrait.ScaleY = 1.8f;
						mc_iconHolder.X = 320;
						mc_iconHolder.Y = 520;
						// The holder accepts input here so the portrait's tap events can reach it,
						// unlike in the Stone and default layouts.
						mc_iconHolder.MouseChildren = true;
						mc_iconHolder.MouseEnabled = true;

						tf_name.StringID = _itemVO.LocID;
						
						mc_iconHolder.AddChild(itemPortrait);
						
						// The red dot shows only for this item ID, and only when root is given,
						// the player can afford the item (Cost is cast to int, so 99.9 is checked
						// as 99), and the first-seen flag that PurchaseTouchTapHandler sets is
						// still false.
						if (_itemVO.ID == "pvp_shop_critterskill_neutral" && root != null && root.GetBridge<Bridges.PlayerProfile.PlayerProfileBridge>().HasEnoughCurrency(_itemVO.Currency, (int)_itemVO.Cost)
						&& !LocalStorageManager.GetData<bool>(LocalStorageManager.KEY_TUTOR_FUZZLEPUFF_EXPOSED))
						{
							btn_purchase.ShowRedDot = true;
						}
					}
					break;

					case ShopItemViewTypes.Gear:
					{
						mc_iconHolder.RemoveAllChildren();
						ShopGearItem item = new ShopGearItem();
						item.Name = "mc_gear";
						item.GearVO = _itemVO.AdditionalVO as Bridges.PlayerProfile.VO.GearVO;
						item.ScaleX = 2.2f;
						item.ScaleY = 2.2f;
						mc_iconHolder.X = 100;
						mc_iconHolder.Y = 280;
						mc_iconHolder.MouseChildren = true;
						mc_iconHolder.MouseEnabled = true;
						mc_iconHolder.AddChild(item);
					}
					break;

					default:
					{
						ItemIcon = _itemVO.DownloadedIcon != null ? _itemVO.DownloadedIcon : "./Menus/assets/png/_loaded/" + mc_icon.PrefixPath + _itemVO.Icon;
						mc_iconHolder.X = 260;
						mc_iconHolder.Y = 415;
						mc_iconHolder.MouseChildren = false;
						mc_iconHolder.MouseEnabled = false;
						mc_iconHolder.AddChild(mc_icon);
					}
					break;
				}

				// Over the buy limit, the button is disabled and desaturated; otherwise it is
				// enabled and its filters are replaced with an empty array.
				if (ItemVO.IsOverBuyLimit)
				{
					btn_purchase.MouseEnabled = false;
					btn_purchase.MouseChildren = false;
					Colorize.Desaturate(btn_purchase);
				}
				else
				{
					btn_purchase.MouseEnabled = true;
					btn_purchase.MouseChildren = true;
					btn_purchase.Filters = new Filter[0];
				}

				// The string ID is "menu.shop_" plus the lowercased LimitationTime name. When
				// LimitationDays is positive, "_x" is appended and a numdays argument is passed;
				// LimitationCount fills numpurchase or num.
				if (ItemVO.LimitationTime != Game.BuyLimitation.NoBuyLimit)
				{
					if (ItemVO.LimitationDays > 0)
					{
						tf_limitation.Text = LocalizationManager.ParseStringID("menu.shop_" + ItemVO.LimitationTime.ToString().ToLower() + "_x", new Dictionary<string, object>() { { "numpurchase", ItemVO.LimitationCount }, { "numdays", ItemVO.LimitationDays } });
					}
					else 
					{
						tf_limitation.Text = LocalizationManager.ParseStringID("menu.shop_" + ItemVO.LimitationTime.ToString().ToLower(), new Dictionary<string, object>() { { "num", ItemVO.LimitationCount } });
					}
				}

				// Hidden first, then shown again if a price promotion or a running promotion timer
				// applies.
				mc_promo.Visible = false;

				if (ItemVO.PricePromoPercent != null)
				{
					tf_discount.Text = LocalizationManager.ParseStringID("menu.shop_promo_price_percent_reduction", ItemVO.PricePromoPercent);
					mc_discount.Visible = true;
					mc_promo.Visible = true;
				}

				if (ItemVO.PromotionEndDate != null && root != null)
				{
					// Remaining time is the promotion end minus the server time from the shop
					// bridge profile. For example, 3600 seconds left starts a one-hour countdown,
					// while zero or less hides the timer pieces and stops the timer.
					TimeSpan diff = (DateTime)ItemVO.PromotionEndDate - root.GetBridge<ShopBridge>().Profile.GetServerTime();
					if (diff.TotalSeconds > 0)
					{
						tf_timer.Visible = true;
						tf_reset.Visible = true;
						mc_timerIcon.Visible = true;
						tf_timer.Timer = Time.FromSeconds((float)diff.TotalSeconds);
						tf_timer.ResumeTimer();
						// Example: timer X 300, field width 250, text width 150 and icon width 40
						// give 300 + 50 - 20 - 15 = 315.
						mc_timerIcon.X = tf_timer.X + (tf_timer.Textfield.Width - tf_timer.Textfield.TextWidth) * 0.5f - mc_timerIcon.Width * 0.5f - 15;
						mc_promo.Visible = true;
					}
					else
					{
						mc_timerIcon.Visible = false;
						tf_timer.Visible = false;
						tf_reset.Visible = false;
						tf_timer.StopTimer();
					}
				}
				// While the banner shows, the name moves 20 to the right and gives up 40 more
				// width: X 65 and background width minus 130, against 45 and minus 90.
				tf_name.X = mc_promo.Visible ? 65 : 45;
				tf_name.Width = mc_promo.Visible ? mc_background.Width - 130 : mc_background.Width - 90;
			}
		}

		/// <summary>
		/// Clears, then draws one red line from 5 left of tf_amount.X and 4 above its Y to 4 below
		/// its Y, spanning 0.7 of the text width plus 15. For example, X 155 with text width 100
		/// draws from (150, Y-4) to (235, Y+4); clearing first keeps redraws from stacking lines.
		/// </summary>
		private void DrawStrike()
		{
			float startingX = tf_amount.X;
			startingX -= 5;
			
			mc_strike.Graphics.Clear();
			mc_strike.Graphics.EnableAntiAliasing = true;
			mc_strike.Graphics.LineStyle(Color32.Red, 3.3f);
			mc_strike.Graphics.MoveTo(startingX, tf_amount.Y - 4);
			mc_strike.Graphics.LineTo(startingX + (tf_amount.TextWidth * 0.7f + 15), tf_amount.Y + 4);
		}

		/// <summary>
		/// Reports fixed 542 by 948 bounds, whatever the children actually cover, such as the
		/// rotated discount badge or a scaled portrait.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return new Rectangle (0, 0, 542, 948);
		}


		/// <summary>
		/// Writes a field or property by token. A nonzero level forwards the call with the level
		/// reduced by one. At level 0, tokens 1 to 23 write fields directly, while 24 to 29 go
		/// through the property setters and their side effects; for example, 27 reformats the
		/// amount text and needs _itemVO. Token 30 is accepted and ignored, and unknown tokens
		/// throw FastAccessException.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			} else
			{

				switch (token)
				{
				case 30:
					break;

				case 1:
					OnItemPurchase = (Action<ShopItemView>)value;
					break;
				
				case 2:
					_itemVO = (ShopItemVO)value;
					break;
				
				case 3:
					_itemAmount = (int)value;
					break;
				
				case 4:
					_itemCost = (float)value;
					break;
				
				case 5:
					mc_strike = (Sprite)value;
					break;
				
				case 6:
					mc_promo = (Sprite)value;
					break;
				
				case 7:
					tf_promo = (TextBase)value;
					break;
				
				case 8:
					tf_name = (TextBase)value;
					break;
				
				case 9:
					mc_iconHolder = (Sprite)value;
					break;
				
				case 10:
					mc_icon = (ShopItemIcon)value;
					break;
				
				case 11:
					tf_amount = (TextBase)value;
					break;
				
				case 12:
					tf_bonus = (TextBase)value;
					break;
				
				case 13:
					mc_discount = (Sprite)value;
					break;
				
				case 14:
					tf_discount = (TextBase)value;
					break;
				
				case 15:
					btn_purchase = (ShopPurchaseButton)value;
					break;
				
				case 16:
					btn_incentivize = (IncentivizeButton)value;
					break;
				
				case 17:
					mc_background = (BitmapBase)value;
					break;
				
				case 18:
					icon_lock = (Sprite)value;
					break;
				
				case 19:
					tf_unlock = (TextBase)value;
					break;
				
				case 20:
					tf_limitation = (TextBase)value;
					break;
				
				case 21:
					tf_reset = (TextBase)value;
					break;
				
				case 22:
					mc_timerIcon = (BitmapBase)value;
					break;
				
				case 23:
					tf_timer = (TimerText)value;
					break;
				
				case 24:
					ItemVO = (ShopItemVO)value;
					break;
				
				case 25:
					ItemName = (string)value;
					break;
				
				case 26:
					ItemIcon = (string)value;
					break;
				
				case 27:
					ItemAmount = (int)value;
					break;
				
				case 28:
					ItemCost = (float)value;
					break;
				
				case 29:
					ItemCurrency = (string)value;
					break;
				
				default:
					throw new FastAccessException(token);
				}
			}
		}

		/// <summary>
		/// Reads by token, mirroring SetFastValue; token 30 returns AssetPurchaseButton, and
		/// value-type fields are returned boxed.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			object returnValue;
			if (level != 0)
			{
				returnValue = __n7e112281d370f3d69a0cd4d1(token, level - 1);
			} else
			{

				switch (token)
				{
				case 1:
					returnValue = OnItemPurchase;
					break;
				
				case 2:
					returnValue = _itemVO;
					break;
				
				case 3:
					returnValue = _itemAmount;
					break;
				
				case 4:
					returnValue = _itemCost;
					break;
				
				case 5:
					returnValue = mc_strike;
					break;
				
				case 6:
					returnValue = mc_promo;
					break;
				
				case 7:
					returnValue = tf_promo;
					break;
				
				case 8:
					returnValue = tf_name;
					break;
				
				case 9:
					returnValue = mc_iconHolder;
					break;
				
				case 10:
					returnValue = mc_icon;
					break;
				
				case 11:
					returnValue = tf_amount;
					break;
				
				case 12:
					returnValue = tf_bonus;
					break;
				
				case 13:
					returnValue = mc_discount;
					break;
				
				case 14:
					returnValue = tf_discount;
					break;
				
				case 15:
					returnValue = btn_purchase;
					break;
				
				case 16:
					returnValue = btn_incentivize;
					break;
				
				case 17:
					returnValue = mc_background;
					break;
				
				case 18:
					returnValue = icon_lock;
					break;
				
				case 19:
					returnValue = tf_unlock;
					break;
				
				case 20:
					returnValue = tf_limitation;
					break;
				
				case 21:
					returnValue = tf_reset;
					break;
				
				case 22:
					returnValue = mc_timerIcon;
					break;
				
				case 23:
					returnValue = tf_timer;
					break;
				
				case 24:
					returnValue = ItemVO;
					break;
				
				case 25:
					returnValue = ItemName;
					break;
				
				case 26:
					returnValue = ItemIcon;
					break;
				
				case 27:
					returnValue = ItemAmount;
					break;
				
				case 28:
					returnValue = ItemCost;
					break;
				
				case 29:
					returnValue = ItemCurrency;
					break;
				
				case 30:
					returnValue = AssetPurchaseButton;
					break;
				
				default:
					throw new FastAccessException(token);
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Synchronized on a static method, so the call locks on the type and concurrent first
		/// callers cannot build the map twice. A key found here gets the level stored from bit 24
		/// upward: "_itemVO" gives 2 at level 0 and 2 | (1 &lt;&lt; 24) = 16777218 at level 1. A
		/// key not found is passed to Sprite's lookup with the level raised by one.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static int aoc(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				// Each key pairs the assembly-qualified type name with a member name, and its
				// token matches the cases in SetFastValue and GetFastValue; the capacity of 30
				// equals the number of entries.
				__FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(30)
				{
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "OnItemPurchase"),
						1
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "_itemVO"),
						2
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "_itemAmount"),
						3
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "_itemCost"),
						4
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "mc_strike"),
						5
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "mc_promo"),
						6
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "tf_promo"),
						7
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "tf_name"),
						8
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "mc_iconHolder"),
						9
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "mc_icon"),
						10
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "tf_amount"),
						11
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "tf_bonus"),
						12
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "mc_discount"),
						13
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "tf_discount"),
						14
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "btn_purchase"),
						15
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "btn_incentivize"),
						16
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "mc_background"),
						17
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "icon_lock"),
						18
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "tf_unlock"),
						19
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "tf_limitation"),
						20
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "tf_reset"),
						21
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "mc_timerIcon"),
						22
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "tf_timer"),
						23
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "ItemVO"),
						24
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "ItemName"),
						25
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "ItemIcon"),
						26
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "ItemAmount"),
						27
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "ItemCost"),
						28
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "ItemCurrency"),
						29
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopItemView", "AssetPurchaseButton"),
						30
					}
				}
				;
			}
			int returnValue;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out returnValue))
			{
				returnValue = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			} else
			{
				returnValue |= level << 24;
			}
			return returnValue;
		}
	}
}

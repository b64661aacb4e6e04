/*
 * Renders a promo card for one shop bundle: a title, a large image, up to three bundle rows and a
 * purchase button. Assigning ItemVO fills the title and image and sets the row count. The list
 * then asks ItemCreationHandler to build each row by index. IsMainItem only switches the title
 * color. The purchase handler is attached while the card is on stage and opens the shop on its
 * special tab.
 */
using System;
using System.Linq;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.ActivityJournal.Controls
{
	public class ShopPromo : Sprite
	{
		private ShopItemVO _itemVO;

		private bool _isFirstItem;

		private TextBase tf_name;

		private ImageLoaderBase mc_icon;

		private ListBase list_items;

		private UserInterface.Controls.CommonButtons.SimpleButton btn_purchase;

		public ShopItemVO ItemVO
		{
			get
			{
				return _itemVO;
			}
			set
			{
				_itemVO = value;
				RefreshDisplay();
			}
		}

		/// <summary>
		/// The value is stored in _isFirstItem. Until this property is first assigned, the title
		/// keeps the color set in the constructor.
		/// </summary>
		public bool IsMainItem
		{
			get
			{
				return _isFirstItem;
			}
			set
			{
				_isFirstItem = value;
				RefreshTextColor();
			}
		}

		public ShopPromo()
		{
			BitmapBase bitmapBase = new BitmapBase(Assets.menuAchievements.achievement_frame_bundle);
			bitmapBase.Name = "mc_background";
			AddChild(bitmapBase);

			btn_purchase = new UserInterface.Controls.CommonButtons.SimpleButton(Assets.commonButton.btn_large_orange, false, 0.74f);
			btn_purchase.Name = "btn_purchase";
			btn_purchase.X = 28f;
			btn_purchase.Y = 732f;
			btn_purchase.AssetBackground.ScaleX = btn_purchase.AssetBackground.ScaleY = 0.7f;
			btn_purchase.Textfield.Width = 320f;
			btn_purchase.Textfield.X = 24f;
			btn_purchase.Textfield.Y = 44f;
			btn_purchase.LabelID = "menu.journal_promo_get_now";
			AddChild(btn_purchase);

			list_items = new ListBase();
			list_items.Name = "list_items";
			list_items.X = 52f;
			list_items.Y = 444f;
			list_items.CreateItemFunction = ItemCreationHandler;
			AddChild(list_items);

			mc_icon = new ImageLoaderBase(350f, 350f);
			mc_icon.Name = "mc_icon";
			mc_icon.X = 39f;
			mc_icon.Y = 95f;
			AddChild(mc_icon);

			tf_name = new TextBase();
			tf_name.Name = "tf_name";
			tf_name.X = 15f;
			tf_name.Y = 75f;
			// The width comes from the background bitmap's width minus 30, which leaves a 15-unit
			// margin on each side given X = 15.
			tf_name.Width = bitmapBase.Width - 30f;
			tf_name.FontName = "BebasNeue";
			tf_name.FontSize = 50;
			tf_name.TextColor = 15396086u;
			AddChild(tf_name);

			// TouchEnd is subscribed on stage entry and unsubscribed on removal, so a card that is
			// off stage does not react to the button.
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
			btn_purchase.TouchEnd += PurchaseTouchEndHandler;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			btn_purchase.TouchEnd -= PurchaseTouchEndHandler;
		}

		private void PurchaseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Finds the index of the "menu.shop_tab_special" category through ShopBridge and
			// passes it as "tabIndex" when ShopView is pushed onto the menu stack.
			UserInterface.Managers.RootManager root = UserInterface.Utilities.DisplayObjectUtilities.GetRoot(Stage);
			System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
			dictionary["tabIndex"] = root.GetBridge<UserInterface.Bridges.Shop.ShopBridge>().GetCategoryIndex("menu.shop_tab_special");
			root.MenuStack.Push(typeof(UserInterface.Menus.Shop.ShopView), dictionary);
		}

		/// <summary>
		/// The list calls this for each index below ItemCount. It returns an empty Sprite when
		/// there is no item or no bundle data. Rows are spaced 74 apart, so index 2 sits at Y =
		/// 148, and only the first row's amount gets the highlight color.
		/// </summary>
		private DisplayObject ItemCreationHandler(int itemIndex, object[] args)
		{
			if (ItemVO == null)
			{
				return new Sprite();
			}
			if (ItemVO.BundleItems == null || ItemVO.BundleItems.Count == 0)
			{
				return new Sprite();
			}
			ShopItemVO itemVO = ItemVO;
			ShopBundleItemVO currentBundle = null;
			if (itemVO != null)
			{
				if (itemVO.BundleItems != null)
				{
					// ElementAtOrDefault yields null when the index is out of range, so
					// ShopPromoItem can receive null.
					currentBundle = itemVO.BundleItems.ElementAtOrDefault(itemIndex);
				}
			}
			ShopPromoItem instance = new ShopPromoItem(currentBundle);
			instance.Name = "item_" + itemIndex;
			instance.Y = (float)(itemIndex * 74);
			if (itemIndex == 0)
			{
				instance.TextAmount.TextColor = 16760398u;
			}
			return instance;
		}

		private void RefreshDisplay()
		{
			if (ItemVO == null)
			{
				return;
			}
			// Returning early keeps the previous title, image and rows on screen.
			if (ItemVO.BundleItems == null || ItemVO.BundleItems.Count == 0)
			{
				return;
			}
			tf_name.StringID = ItemVO.LocID;
			mc_icon.ImagePath = ItemVO.Icon;
			// The row count is capped at three: five bundle items give 3 rows, and two give 2.
			list_items.ItemCount = ((ItemVO.BundleItems?.Count <= 3) ? ItemVO.BundleItems.Count : 3);
		}

		private void RefreshTextColor()
		{
			tf_name.TextColor = (uint)(_isFirstItem ? 16760398 : 8950472);
		}
	}
}

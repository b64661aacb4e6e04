/*
 * Pop-up showing the starter packs as a horizontal list of at most two items, with a title, a
 * description and a close button. Init builds the widgets and fetches the shop bridge. The list
 * and CRM listeners are attached only while the menu is focused. On focus-in, and on each CRM
 * refresh, the bridge is refreshed and the item count is reset, which makes the list request item
 * data. Each item then gets its ItemVO from the bridge by its index.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.Shop.Controls;
using UserInterface.Assets;

namespace UserInterface.Menus.Shop
{
	public class ShopStarterPacks : PopUpMenu
	{
		private ShopBridge _shopBridge;
		// UI elements
		private TextBase tf_title;
		private TextBase tf_desc;
		private ListBase list_items;
		private SimpleButton btn_close;

		public ShopStarterPacks()
		{
			Name = "menu_starterPacks";
			BlockerAlpha = .9f;
			ViewId = "menu_starterPack";
			Mockup = "dh6_img_packs01.png";
		}

		protected override void Init()
		{
			base.Init();

			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 250;
			tf_title.Y = 115;
			// Width is the master width less twice X, which leaves equal 250 margins so the text
			// spans the centre.
			tf_title.Width = Global.Master.Width - tf_title.X * 2;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 100;
			tf_title.TextColor = 0xEAECF6;
			tf_title.Filters = TextColors.LightBlueShadowLarge;
			// Uses the CRM tier title when one is returned, and otherwise falls back to the
			// generic title ID.
			tf_title.StringID = Stage.World.CRM.GetUserComponent<Game.GameCrmComponent>().GetStarterPackTierLocId() ?? "menu.main_popup_starter_packs_title";
			mc_content.AddChild(tf_title);

			tf_desc = new TextBase();
			tf_desc.Name = "tf_desc";
			tf_desc.X = 250;
			tf_desc.Y = 195f;
			tf_desc.Width = Global.Master.Width - tf_desc.X * 2;
			tf_desc.FontName = "Roboto";
			tf_desc.FontSize = 35;
			tf_desc.TextColor = 0x8892C8;
			tf_desc.StringID = "menu.main_popup_starter_packs_each_package_once";
			mc_content.AddChild(tf_desc);

			btn_close = new SimpleButton(commonButton.button_close);
			btn_close.Name = "btn_close";
			btn_close.X = 1886;
			btn_close.Y = 48f;
			btn_close.SfxTouchEnd = "";
			mc_content.AddChild(btn_close);

			list_items = new ListBase();
			list_items.Name = "list_items";
			list_items.X = 65f;
			list_items.Y = 260;
			list_items.CreateItemFunction = StarterPackItemCreateHandler;
			mc_content.AddChild(list_items);

			// Fetched in Init; the focus and CRM handlers depend on it, so Init must run before
			// focus-in.
			_shopBridge = Root.GetBridge<ShopBridge>();
		}

		protected override void Destroy()
		{
			base.Destroy();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_items.ItemData += ItemsItemDataHandler;
			btn_close.TouchEnd += CloseTouchEndHandler;
			// Registered only while focused, so CRM refreshes are ignored while another menu
			// covers this one.
			Root.GlobalEventDispatcher.OnCrmRefreshed += OnCrmRefreshedHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_items.ItemData -= ItemsItemDataHandler;
			btn_close.TouchEnd -= CloseTouchEndHandler;
			Root.GlobalEventDispatcher.OnCrmRefreshed -= OnCrmRefreshedHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			if (!IsDataUpToDate)
			{
				IsDataUpToDate = true;
			}
			_shopBridge.Refresh();
			// The count is capped at two: five packs from the bridge still show two items.
			list_items.ItemCount = Math.Min(_shopBridge.GetStarterPackItems().Count, 2);
		}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.OnFocusOut(sender, e);
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
		}

		private void OnCrmRefreshedHandler(Ixtarex.Engine.UI.Flash.Events.EventDispatcher sender,
		                                   Ixtarex.Engine.UI.Flash.Events.Event e)
		{
			_shopBridge.Refresh();
			// Same refresh as on focus-in, so the packs stay in step with new CRM data while the
			// pop-up is open.
			list_items.ItemCount = Math.Min(_shopBridge.GetStarterPackItems().Count, 2);
		}

		private DisplayObject StarterPackItemCreateHandler(int itemIndex, object[] args)
		{
			return new ShopStarterPackItem()
			       {
						Name = "item_" + itemIndex,
						X = itemIndex * 980,
				   };
		}

		private void ItemsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			// The cast relies on StarterPackItemCreateHandler having created every list item.
			var item = e.DisplayItem as ShopStarterPackItem;
			item.ItemIndex = e.ItemIndex;
			item.ItemVO = _shopBridge.GetStarterPackItem(e.ItemIndex);
		}


		private void CloseTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_back");
			MenuStack.Pop();
		}

		public override void OnBackKeyPress()
		{
			// Passes nulls because the close handler does not read its arguments.
			CloseTouchEndHandler(null, null);
		}

		
	}
}

/*
 * A debug popup that lists every string constant of LiveOpsRedirections as buttons in a horizontal
 * scrolling list and sends the chosen one to LiveOpsBridge.DebugRedirect. The list is rebuilt each
 * time the popup gains focus, and the accept button is enabled only while an item is selected.
 * Accepting closes all menus above the root class before redirecting, and cancelling pops just
 * this popup.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Bridges.LiveOps;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Debug
{
	[NativeClassStart]
	public class WelcomeRedirection : PopUpMenu
	{
		private ScrollableListBase list_redirections;
		
		/// <summary>
		/// Filled from the LiveOpsRedirections constants on each focus-in; list item indices map
		/// straight onto it.
		/// </summary>
		public List<string> Redirections { get; set; }

		private SimpleButton btn_confirm;
		
		private SimpleButton btn_cancel;

		private NineSliceBase mc_background;

		public WelcomeRedirection()
		{
			Name = "menu_language";
		}

		protected override void Init()
		{
			base.Init();
			
			// Init background
			mc_background = new NineSliceBase(menuPopup.popup_strechable, 1320, 1065, 2);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);

			// Init confirm button
			btn_confirm = new SimpleButton(commonButton.btn_large);
			btn_confirm.Name = "btn_confirm";
			btn_confirm.X = 600;
			btn_confirm.Y = 848;
			btn_confirm.LabelID = "menu.common_btn_accept";
			mc_content.AddChild(btn_confirm);

			// Init cancel button
			btn_cancel = new SimpleButton(commonButton.btn_large_red);
			btn_cancel.Name = "btn_cancel";
			// The red cancel button takes the accept button's background size, then is recentred
			// and its label refreshed so the text fits the new size.
			btn_cancel.AssetBackground.Bitmap.Width = btn_confirm.AssetBackground.Bitmap.Width;
			btn_cancel.AssetBackground.Bitmap.Height = btn_confirm.AssetBackground.Bitmap.Height;
			btn_cancel.Center();
			btn_cancel.RefreshTextField();
			btn_cancel.X = 200;
			btn_cancel.Y = 848;
			btn_cancel.LabelID = "menu.common_btn_cancel";
			mc_content.AddChild(btn_cancel);

			// Init list
			var rect = new Rectangle(0, 0, 1000, 600);
			// Items are SimpleButton instances; the item count comes from Redirections on
			// focus-in, and labels are set in LanguageItemDataHandler.
			list_redirections = new ScrollableListBase(ListStrategies.Horizontal, typeof(SimpleButton), rect, rect, 0.75f, 3, 20, 20, false, 0.1f, 0.1f, 0.75f, 20);
			list_redirections.Name = "list_langugages";
			list_redirections.X = 160;
			list_redirections.Y = 200;
			list_redirections.AddMask();
			mc_content.AddChild(list_redirections);
			
			Center();
		}
		

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			
			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
			btn_cancel.TouchEnd += CancelTouchEndHandler;
			
			list_redirections.ItemData += LanguageItemDataHandler;
			list_redirections.ItemSelect += LanguageItemSelectHandler;
			list_redirections.ItemDeselect += LanguageItemDeselectHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			
			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
			btn_cancel.TouchEnd -= CancelTouchEndHandler;
			
			list_redirections.ItemData -= LanguageItemDataHandler;
			list_redirections.ItemSelect -= LanguageItemSelectHandler;
			list_redirections.ItemDeselect -= LanguageItemDeselectHandler;
		}
		
		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);

			Redirections = ReflectionUtilities.GetConstantsValues<string>(typeof(LiveOpsRedirections));
			list_redirections.ItemCount = Redirections.Count;
            
            // Accept starts disabled because nothing is selected yet; the select and deselect
            // handlers toggle it.
            btn_confirm.MouseEnabled = false;
		}
		
		private void ConfirmTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			// Root is kept in a local before PopAllAbove closes the menus, and the bridge is then
			// looked up through that local.
			RootManager root = Root;
			MenuStack.PopAllAbove(Root.RootClass);
			LiveOpsBridge liveOpsBridge = root.GetBridge<LiveOpsBridge>();
			// SelectedIndex indexes Redirections directly, since list item order matches the order
			// of the constants.
			liveOpsBridge.DebugRedirect(Redirections[list_redirections.SelectedIndex]);
		}

		private void CancelTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}

		private void LanguageItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as SimpleButton;
			item.Label = Redirections[e.ItemIndex];
			// Each filled item gets the plain background, so a reused item does not keep the blue
			// selected look.
			item.AddBackground(commonButton.btn_large, false, true);
		}

		private void LanguageItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as SimpleButton;
			// Blue marks the selected item, and only now can the choice be accepted.
			item.AddBackground(commonButton.btn_large_blue, false, true);
            
            btn_confirm.MouseEnabled = true;
		}

		private void LanguageItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as SimpleButton;
			// Restores the plain background and turns accept off again until another item is
			// selected.
			item.AddBackground(commonButton.btn_large, false, true);
            
            btn_confirm.MouseEnabled = false;
		}
	}
}

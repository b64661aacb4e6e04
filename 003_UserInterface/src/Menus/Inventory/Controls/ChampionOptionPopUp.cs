/*
 * A modal pop-up for one champion with three check rows (lock, rep and lending) and save, close
 * and unsummon buttons. Init builds the layout. Show, which needs ChampionVO set first, copies the
 * champion's flags into OptionValues and sizes the list, and the list builds each row on demand
 * from those values. Tapping a row flips its value and its checkmark. Save passes the values to
 * OnClosedCallback and removes the pop-up, while Close removes it without calling back. Unsummon
 * runs through a confirmation alert, a throbber transaction and a bridge request, and Destroy
 * clears both callbacks.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory.Controls
{
	public class ChampionOptionPopUp : PopUp
	{
		private CloseButton btn_close;

		private SimpleButton btn_update;

		private SimpleButton btn_unsummon;

		private ListBase list_options;

		private TextBase tf_title;

		private TextBase tf_message;

		private NineSliceBase mc_background;

		/// <summary>
		/// Must be assigned before Show, which reads its flags; the row builder and the unsummon
		/// request also read it.
		/// </summary>
		public ChampionVO ChampionVO { get; set; }

		/// <summary>
		/// Receives the OptionValues list itself, in the order lock, rep, lending.
		/// </summary>
		public Action<List<bool>> OnClosedCallback { get; set; }

		public Action UnsummonCallback { get; set; }

		public List<bool> OptionValues { get; set; }

		public ChampionOptionPopUp()
		{
			Name = "ui_championOptions";
		}

		protected override void Init()
		{
			base.Init();
			BlockerAlpha = 0.9f;
			// A 1000 by 800 background; the message width (900) and the centring in Init are
			// derived from its size.
			mc_background = new NineSliceBase(menuPopup.popup_strechable, 1000f, 800f);
			mc_background.Name = "mc_background";
			mc_background.MouseChildren = false;
			mc_background.MouseEnabled = false;
			mc_content.AddChild(mc_background);
			btn_unsummon = new SimpleButton(commonButton.btn_large_red);
			btn_unsummon.AssetBackground.ScaleX = (btn_unsummon.AssetBackground.ScaleY = 0.8f);
			btn_unsummon.RefreshTextField();
			btn_unsummon.Name = "btn_unsummon";
			btn_unsummon.ScaleX = 0.75f;
			btn_unsummon.ScaleY = 0.75f;
			btn_unsummon.X = 140f;
			btn_unsummon.Y = 680f;
			btn_unsummon.LabelID = "menu.champions_btn_unsummon";
			mc_content.AddChild(btn_unsummon);
			btn_update = new SimpleButton(commonButton.btn_large);
			btn_update.Name = "btn_update";
			btn_update.ScaleX = 0.75f;
			btn_update.ScaleY = 0.75f;
			btn_update.X = 600f;
			btn_update.Y = 680f;
			btn_update.LabelID = "menu.champions_info_popup_options_save";
			btn_update.SfxTouchEnd = "sfx_ui_confirm";
			tf_message = new TextBase();
			tf_message.Name = "tf_message";
			tf_message.FontName = "Roboto";
			tf_message.FontSize = 30;
			tf_message.TextColor = 13686517u;
			tf_message.Align = TextFormatAlign.Center;
			tf_message.Multiline = true;
			tf_message.MouseEnabled = false;
			tf_message.Width = mc_background.Width - 100f;
			tf_message.Height = 150f;
			tf_message.X = 55f;
			tf_message.Y = 540f;
			tf_message.StringID = "menu.champions_info_popup_options_body";
			mc_content.AddChild(tf_message);
			list_options = new ListBase();
			list_options.Name = "list_options";
			list_options.X = 270f;
			list_options.Y = 180f;
			list_options.CreateItemFunction = OptionItemCreateHandler;
			list_options.SfxItemTouchEnd = "sfx_ui_move";
			mc_content.AddChild(list_options);
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 80;
			tf_title.TextColor = 13686517u;
			tf_title.MouseEnabled = false;
			tf_title.Y = 80f;
			tf_title.Width = mc_background.Width;
			tf_title.StringID = "menu.champions_info_popup_options_title";
			mc_content.AddChild(tf_title);
			btn_close = new CloseButton();
			btn_close.Name = "btn_close";
			btn_close.ScaleX = 1.2f;
			btn_close.ScaleY = 1.2f;
			btn_close.X = 925f;
			btn_close.Y = 75f;
			mc_content.AddChild(btn_close);
			mc_content.AddChild(btn_update);
			// Centres the content on Master, then moves it 25 down: X = Center.X - 500, Y =
			// Center.Y - 400 + 25.
			mc_content.X = Master.Center.X - mc_background.Width * 0.5f;
			mc_content.Y = Master.Center.Y - mc_background.Height * 0.5f + 25f;
		}

		protected override void Destroy()
		{
			base.Destroy();
			// The callbacks are cleared so a destroyed pop-up can no longer call out to its owner.
			OnClosedCallback = null;
			UnsummonCallback = null;
		}

		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();
			list_options.ItemTouchEnd += OptionItemTouchEndHandler;
			btn_close.TouchEnd += CancelBtnTouchEnd;
			btn_update.TouchEnd += SaveBtnTouchEnd;
			btn_unsummon.TouchEnd += UnsummonTouchEndHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			list_options.ItemTouchEnd -= OptionItemTouchEndHandler;
			btn_close.TouchEnd -= CancelBtnTouchEnd;
			btn_update.TouchEnd -= SaveBtnTouchEnd;
			btn_unsummon.TouchEnd -= UnsummonTouchEndHandler;
		}

		public override void Show()
		{
			base.Show();
			// Index order here must match the switch in OptionItemCreateHandler: 0 is lock, 1 is
			// rep, 2 is lending.
			OptionValues = new List<bool>
			{
				ChampionVO.IsLocked,
				ChampionVO.IsRep,
				ChampionVO.IsLending
			};
			list_options.ItemCount = OptionValues.Count;
			// Unsummon is enabled only when none of the three flags is true; for example, IsLocked
			// true makes IndexOf return 0, which disables it. This check runs only on Show, so
			// toggling rows afterwards does not change it.
			btn_unsummon.MouseEnabled = OptionValues.IndexOf(item: true) < 0;
		}

		private DisplayObject OptionItemCreateHandler(int itemIndex, object[] args)
		{
			Sprite row = new Sprite();
			row.Name = "mc_checkBox" + itemIndex;
			BitmapBase child = new BitmapBase(menuSettings.settings_checkbox_empty);
			child.Name = "mc_empty";
			row.AddChild(child);
			BitmapBase full = new BitmapBase(menuSettings.settings_checkbox_full);
			full.Name = "mc_full";
			// The filled checkbox sits over the empty one and shows only while this row's value is
			// true.
			full.Visible = OptionValues[itemIndex];
			row.AddChild(full);
			TextBase label = new TextBase();
			label.Name = "tf_label";
			label.X = 115f;
			label.Y = 40f;
			label.Width = 600f;
			label.TextColor = 9869556u;
			label.FontName = "Roboto";
			label.IsUpperCase = false;
			label.Align = TextFormatAlign.Left;
			row.AddChild(label);
			switch (itemIndex)
			{
			case 0:
				label.StringID = "menu.champions_info_popup_options_lock_champion";
				break;
			case 1:
				label.StringID = "menu.champions_info_popup_options_rep_champion";
				// A champion that is already rep gets a dimmed, untouchable row, so that flag
				// cannot be changed here.
				if (ChampionVO.IsRep)
				{
					row.Alpha = 0.5f;
					row.MouseEnabled = false;
					row.MouseChildren = false;
				}
				break;
			case 2:
				label.StringID = "menu.champions_info_popup_options_lending_champion";
				// The lending row is locked when the champion cannot be used in combat or is
				// already lending.
				if (!ChampionVO.CanBeUsedInCombat || ChampionVO.IsLending)
				{
					row.Alpha = 0.5f;
					row.MouseEnabled = false;
					row.MouseChildren = false;
				}
				break;
			}
			// Rows stack 138 apart: indices 0, 1 and 2 sit at Y 0, 138 and 276.
			row.Y = 138 * itemIndex;
			// The row's hit area is the empty checkbox's bounds in row coordinates.
			row.HitRect = child.GetBounds(row);
			return row;
		}

		private void OptionItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			Sprite obj = e.DisplayItem as Sprite;
			// Flips the stored value with no state check of its own; disabled rows are kept out
			// only by their MouseEnabled settings.
			OptionValues[e.ItemIndex] = !OptionValues[e.ItemIndex];
			obj.GetChildByName("mc_full").Visible = OptionValues[e.ItemIndex];
		}

		private void SaveBtnTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			// The callback gets the edited values before the pop-up removes itself from its
			// parent.
			OnClosedCallback?.Invoke(OptionValues);
			base.Parent.RemoveChild(this);
		}

		private void UnsummonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetControl<GenericAlert>().Alert("menu.champions_unsummon_warning_body", "menu.champions_unsummon_warning_title", "menu.champions_btn_unsummon", "menu.common_btn_cancel", UnsummonConfirmHandler, showCloseButton: true, iconPath: null, callbackParam: null, showConfirmButton: true);
		}

		private void UnsummonConfirmHandler(object sender, PopUpAnswer args)
		{
			// Any answer other than Confirm does nothing and leaves the pop-up open.
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				// The transaction name must match the one ended in UnsummonCallbackHandler.
				Root.GetControl<Throbber>().TransactionBegin("UnsummonChampion");
				Root.GetBridge<InventoryBridge>().UnsummonChampion(ChampionVO.UniqueID, UnsummonCallbackHandler);
			}
		}

		private void UnsummonCallbackHandler(UnsummonRequestResponse obj)
		{
			// The throbber transaction is ended first so every response path below closes it.
			Root.GetControl<Throbber>().TransactionEnd("UnsummonChampion");
			// A connectivity failure shows the timeout alert and keeps the pop-up open.
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.CONNECTIVITY)
			{
				Root.TimeoutAlert();
				return;
			}
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				UnsummonCallback?.Invoke();
				base.Parent.RemoveChild(this);
				return;
			}
			// INVALID gets the generic unknown alert. Any other sub-status picks its message key
			// from the enum name ("G" format), so each such member needs a matching
			// "menu.champions_unsummon_error_" string.
			if (obj.SubStatus == UnsummonStatus.INVALID)
			{
				Root.UnknownAlert();
				return;
			}
			Root.GetControl<GenericAlert>().Alert("menu.champions_unsummon_error_" + obj.SubStatus.ToString("G"), "menu.champions_unsummon_error_title");
		}

		private void CancelBtnTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			// Closing discards any toggles, because OnClosedCallback is not called.
			base.Parent.RemoveChild(this);
		}
	}
}

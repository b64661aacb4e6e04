/*
 * A pop-up that lets the player enter a new name, strips punctuation from it, checks its length
 * and sends it through a swappable transaction delegate. Init builds the layout and points
 * TransactionFunction at the player profile bridge, and the PopUpMenu focus hooks attach and
 * detach the input, hitzone and keyboard handlers. RefreshDisplay keeps the placeholder and the
 * confirm button in step with the typed text. A confirm tap goes from ConfirmTouchEndHandler to
 * TransactionFunction and then to ChangeNameCallback. That callback ends the throbber transaction
 * started before the call, hands the response to Callback, and then shows an alert or closes the
 * menu.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;

using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Config;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.PlayerProfile;

using Game;

using Ixtarex.Engine;
using Ixtarex.Engine.UI;

namespace UserInterface.Menus.Shop
{
	public class ChangeName : PopUpMenu
	{
		// Class delegates ---------------------------------------------
		public delegate void ChangePlayerNameDelegate(string playerName, Action<PlayerProfileComponent.ChangePlayerNameResponse> callback);


		// Class properties --------------------------------------------
		public ChangePlayerNameDelegate TransactionFunction { get; set; }
		/// <summary>
		/// Receives every response before this menu handles it itself, and is cleared in Destroy.
		/// </summary>
		public Action<PlayerProfileComponent.ChangePlayerNameResponse> Callback { get; set; }
		/// <summary>
		/// Inclusive bounds on the sanitized name length. Init reads both values into the
		/// instruction text and the input's MaxChars, so changing them after Init only affects
		/// validation.
		/// </summary>
		public int MinLength { get; set; } = 4;
		public int MaxLength { get; set; } = 12;


		// Class members -----------------------------------------------
		private TextBase tf_title;

		private TextBase tf_input;
		/// <summary>
		/// Placeholder text that is shown only while the input is empty.
		/// </summary>
		private TextBase tf_empty;
		private TextBase tf_instructions;

		private SimpleButton btn_confirm;
		/// <summary>
		/// A nearly transparent rectangle over the input background that catches taps meant to
		/// focus the input.
		/// </summary>
		private Sprite mc_inputHitzone;


		// Constructor -------------------------------------------------
		public ChangeName() : base()
		{
			Name = "menu_changeName";
			IsKeepingBelowVisible = true;

			ViewId = "menu_changeName";
		}


		// From AssetsMenu ---------------------------------------------
		protected override void Init()
		{
			base.Init();

			// Background and title
			var hpx_background = new BitmapBase(Assets.menuPopup.popup_strechable);
			hpx_background.Name = "mc_background";
			mc_content.AddChild(hpx_background);

			// Input
			var input_bg = Draw.DrawRoundRectangle(
				width: 894f,
				height: 88f,
				ellipse: 30f,
				color: 0xffffff,
				target: null
			);
			input_bg.Name = "mc_inputBg";
			input_bg.X = 52f;
			input_bg.Y = 194f;
			mc_content.AddChild(input_bg);

			// Confirm Button
			btn_confirm = new SimpleButton(Assets.commonButton.btn_large);
			btn_confirm.Name = "btn_confirm";
			// Centres the button horizontally within the background's width.
			btn_confirm.X = (hpx_background.Width - btn_confirm.Width) * 0.5f;
			btn_confirm.Y = 379f;
			btn_confirm.LabelID = "menu.common_btn_ok";
			btn_confirm.SfxTouchEnd = "sfx_ui_confirm";
			mc_content.AddChild(btn_confirm);


			// Texts ---------------------------------------------------

			// Instruction text
			tf_instructions = new TextBase();
			tf_instructions.Name = "tf_instructions";
			tf_instructions.X = 52f;
			tf_instructions.Y = 330f;
			tf_instructions.Width = 894f;
			tf_instructions.FontName = "Roboto";
			tf_instructions.FontSize = 30;
			tf_instructions.TextColor = 0x8892c8;
			// Passes the minimum and maximum lengths as arguments into the localized instruction
			// string.
			tf_instructions.Text = LocalizationManager.ParseStringID("menu.changeName_instructions", new object[]{ MinLength.ToString(), MaxLength.ToString() });
			mc_content.AddChild(tf_instructions);

			// Empty text
			tf_empty = new TextBase();
			tf_empty.Name = "tf_empty";
			tf_empty.X = 72f;
			tf_empty.Y = 236f;
			tf_empty.Width = 874f;
			tf_empty.FontName = "Roboto";
			tf_empty.FontSize = 30;
			tf_empty.TextColor = 0x8892c8;
			tf_empty.Align = TextFormatAlign.Left;
			tf_empty.StringID = "menu.changeName_empty";
			mc_content.AddChild(tf_empty);

			// Input text
			tf_input = new TextBase();
			tf_input.Name = "tf_input";
			tf_input.X = 72f;
			tf_input.Y = 218f;
			tf_input.Height = 39f;
			tf_input.Width = 874f;
			tf_input.FontName = "Roboto";
			tf_input.FontSize = 30;
			tf_input.TextColor = 0x3a3532;
			tf_input.TextfieldType = TextfieldType.Input;
			tf_input.Align = TextFormatAlign.Left;
			// Caps the raw typed text at MaxLength characters, so the sanitized text can only be
			// shorter than this.
			tf_input.MaxChars = MaxLength;
			mc_content.AddChild(tf_input);

			// Input hitzone
			mc_inputHitzone = new Sprite();
			mc_inputHitzone.Name = "mc_inputHitzone";
			mc_inputHitzone.Graphics.BeginFill(0xff0000);
			// Sizes the hitzone to the input background's bounds as measured relative to this
			// menu.
			mc_inputHitzone.Graphics.DrawRect(input_bg.GetBounds(this));
			mc_inputHitzone.Graphics.EndFill();
			// Alpha is kept just above zero so the rectangle is effectively invisible but still
			// drawn.
			mc_inputHitzone.Alpha = 0.001f;
			mc_content.AddChild(mc_inputHitzone);

			// Title
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 62f;
			tf_title.Y = 77f;
			tf_title.Width = 874f;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 50;
			tf_title.TextColor = 0xeaecf6;
			tf_title.StringID = "menu.changeName_title";
			mc_content.AddChild(tf_title);

			// Position menu -------------------------------------------

			// Hpx portrait
			var hpxPortrait = new BitmapBase(Assets.menuPopup.popup_boonSister);
			hpxPortrait.Name = "mc_portrait";
			// The bitmap is shifted left by its own width and the container is placed at the
			// master's right edge, so the portrait's right edge lines up with the screen's right
			// edge.
			hpxPortrait.Bitmap.X = -hpxPortrait.Width;
			hpxPortrait.X = Global.Master.Width;
			hpxPortrait.Y = 31f;
			hpxPortrait.HitRect = new Rectangle(0f, 0f, 10f, 10f);
			AddChild(hpxPortrait);

			// Runs after every child has been added so that the measured content size includes all
			// of them.
			mc_content.X = (Global.Master.Width - mc_content.Width) * 0.5f;
			ContentY = (Global.Master.Height - mc_content.Height) * 0.5f;

			BlockerAlpha = 0.95f;


			// Assigned at the end of Init, so it replaces any delegate set on this menu before
			// Init ran.
			TransactionFunction = Root.GetBridge<PlayerProfileBridge>().ChangePlayerName;
		}


		// From Menu ---------------------------------------------------
		protected override void Destroy()
		{
			// Clearing Callback means a response that arrives after Destroy is not forwarded to
			// the caller.
			Callback = null;

			base.Destroy();
		}


		// From PopUpMenu ----------------------------------------------
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
			// Captures every touch on the stage so that a tap outside the input removes its focus.
			Stage.CaptureTouchBegin += HitzoneTouchBeginHandler;
			mc_inputHitzone.TouchEnd += HitzoneTouchEndHandler;
			tf_input.TextChanged += TextChangedHandler;

			// The keyboard events are subscribed only on iOS, and the same check in
			// UnregisterFocusedListeners keeps subscribe and unsubscribe paired.
			if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IOS)
			{
				InputManager.KeyboardWillShow += DeviceKeyboardWillShow;
				InputManager.KeyboardWillHide += DeviceKeyboardWillHide;
			}
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
			Stage.CaptureTouchBegin -= HitzoneTouchBeginHandler;
			mc_inputHitzone.TouchEnd -= HitzoneTouchEndHandler;
			tf_input.TextChanged -= TextChangedHandler;

			if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IOS)
			{
				InputManager.KeyboardWillShow -= DeviceKeyboardWillShow;
				InputManager.KeyboardWillHide -= DeviceKeyboardWillHide;
			}
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// Brings the placeholder and the confirm button in line with the current text whenever
			// the menu regains focus.
			RefreshDisplay();
		}


		// Event Handlers ----------------------------------------------
		private void HitzoneTouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			// A touch on the hitzone itself is ignored so that the tap meant to focus the input
			// does not immediately unfocus it.
			if (touchEvent != null && touchEvent.Target as Sprite == mc_inputHitzone)
				return;

			tf_input.DispatchFocusOut(new FocusEventArgs(true, false));
		}

		private void HitzoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// On iOS a synthetic touch-end is sent to the field, while other platforms get a
			// focus-in event.
			if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IOS)
				tf_input.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.END, true, true, 0, false, default(Vector2), default(Vector2)));
			else
				tf_input.DispatchFocusIn(new FocusEventArgs(true, false));
		}

		private void TextChangedHandler(object sender, EventArgs args)
		{
			RefreshDisplay();
		}

		private void InputFocusInHandler(object sender, FocusEventArgs e)
		{
			this.tf_empty.Visible = false;

			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_generic_frame");
		}

		private void InputFocusOutHandler(object sender, FocusEventArgs e)
		{
			RefreshDisplay();
		}

		private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// prepare & sanitize text
			string inputText = tf_input.PlainText;
			// Removes every run of spaces and ASCII punctuation. For example, "Jo hn_42!" becomes
			// "John42", which is 6 characters and passes the default 4–12 check. By contrast, "a b
			// c" becomes "abc", which is 3 characters and is rejected.
			inputText = Regex.Replace(inputText,
				"[ !\"#$%\\&'()*+,-./:;<=>?@\\[\\]\\^_`\\{|\\}~]+",
				"", RegexOptions.Compiled);

			// validate instruction text
			if (inputText.Length < MinLength || inputText.Length > MaxLength)
			{
				// On failure the instructions turn red and no transaction starts.
				tf_instructions.TextColor = 0xff6f75;
				return;
			}
			else
			{
				tf_instructions.TextColor = 0x8892c8;
			}

			// Must be started before the call; ChangeNameCallback ends it using the same
			// "ChangeName" key.
			Root.GetControl<Throbber>().TransactionBegin("ChangeName");

			// call function
			if (TransactionFunction != null)
			{
				TransactionFunction.Invoke(inputText, ChangeNameCallback);
				return;
			}

			Root.GetControl<GenericAlert>().Alert("Unspecified Transaction Function",
				"",
				"menu.common_btn_ok", "menu.common_btn_cancel",
				null,
				false, false);
		}

		private void ChangeNameCallback(PlayerProfileComponent.ChangePlayerNameResponse obj)
		{
			// A null Root means the menu is no longer attached, so nothing else here can run.
			if (Root == null)
			{
				return;
			}

			Root.GetControl<Throbber>().TransactionEnd("ChangeName");

			if (Callback != null)
			{
				// The external callback runs before any of this menu's own alerts or navigation.
				Callback(obj);
			}

			// ERROR shows a timeout alert and OK updates the name and closes the menu. Any other
			// status shows the unknown-error alert unless the sub-status is ERROR_INVALID_NAME, in
			// which case the menu simply stays open.
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
			{
				Root.TimeoutAlert();
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				// update HUD & LocalStorage
				// hud name

				Root.GetControl<FreemiumBar>().PlayerName =
					Root.GetBridge<PlayerProfileBridge>().GetPlayerName();

				// The flag is stored for every successful change, whatever the legal profile.
				LocalStorageManager.SetData<bool>(LocalStorageManager.KEY_COPPA_CHANGE_NAME_PASSED, true);
				// COPPA - Show legal alert for 'name change'
				if (this.Root.Profile.MyLegalProfile == PlayerProfileComponent.LegalProfile.Child)
				{
					Dictionary<string, object> textValues = new Dictionary<string, object>();
					// The profile alias fills the "name" placeholder in the localized alert body.
					textValues["name"] = Stage.World.GetProfile().Alias;

					Root.GetControl<GenericAlert>().Alert(
						LocalizationManager.ParseStringID("menu.ageGating_coppa_popup_playername_body", textValues),
						"",
						"menu.common_btn_ok", "menu.common_btn_cancel",
						CoppaAlertLegal,
						false, false);
				}
				else
				{
					// Non-child profiles close the menu at once, while child profiles close it in
					// CoppaAlertLegal.
					MenuStack.Pop();
				}
			}
			else
			{
				// subStatus errors
				if (obj.SubStatus != PlayerProfileComponent.ChangePlayerNameResponse.ResultStatus.ERROR_INVALID_NAME)
				{
					Root.UnknownAlert();
				}
			}
		}

		private void CoppaAlertLegal(object sender, PopUpAnswer args)
		{
			// Closes the menu once the alert is answered, whichever answer was chosen.
			MenuStack.Pop();
		}

		private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e)
		{
			mc_content.X = (Global.Master.Width - mc_content.Width) * 0.5f;
			// While the device keyboard is showing, the content sits at the top of the screen;
			// DeviceKeyboardWillHide re-centres it with the same formula Init uses.
			mc_content.Y = 0;
		}

		private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
		{
			mc_content.X = (Global.Master.Width - mc_content.Width) * 0.5f;
			mc_content.Y = (Global.Master.Height - mc_content.Height) * 0.5f;
		}


		// Publics Methods ---------------------------------------------
		public override void OnBackKeyPress()
		{
			// The back key never closes this menu; it only shows the cannot-go-back message.
			MenuManager.ShowCannotGoBack();
		}


		// Privates Methods --------------------------------------------
		private void RefreshDisplay()
		{
			// The placeholder checks the raw text length, but the button requires at least one
			// non-whitespace character. For example, "   " hides the placeholder and leaves the
			// button disabled, while "!!!!" enables the button but becomes empty after sanitizing
			// and fails validation.
			tf_empty.Visible = tf_input.PlainText.Length == 0;
			btn_confirm.MouseEnabled = tf_input.PlainText.Trim().Length > 0;
		}
	}
}

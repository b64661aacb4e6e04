/*
 * Shows a pop-up that asks for a birth month and year, sends them as a birth date to the player
 * profile, and reacts to the reply. Init builds the widgets and leaves the confirm button
 * disabled. Each text change or field blur re-runs the two range checks, and the button is enabled
 * only while both pass. A confirm tap starts a busy-indicator transaction that AgeGatingCallback
 * closes. While the menu has focus, two tween chains pulse the glow behind each input field. The
 * fast-access members map tokens to the fields, and any token not found here is passed on to the
 * base menu.
 */
using Game;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Utilities;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using static Ixtarex.Engine.UI.Flash.Text.NativeTextfield;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using static UserInterface.Config.Global;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;

namespace UserInterface.Menus.Setting
{
	internal class AgeGatingEnterBirthday : PopUpMenu, IFastAccess
	{
		private NineSliceBase mc_background;

		private TextBase tf_title;

		private TextBase tf_message;

		private Sprite mc_monthHolder;

		private TextBase tf_enterMonth;

		private TextBase tf_monthInput;

		private Sprite mc_inputMonthBox;

		private BitmapBase mc_monthGlow;

		private TweenMax tween1;

		private Sprite mc_yearHolder;

		private TextBase tf_enterYear;

		private TextBase tf_yearInput;

		private Sprite mc_inputYearBox;

		private BitmapBase mc_yearGlow;

		private TweenMax tween2;

		private SimpleButton btn_confirm;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public AgeGatingEnterBirthday()
		{
			base.Name = "menu_ageGatingEnterBirthday";
		}

		protected override void Init()
		{
			base.Init();
			// The pop-up is centred from the background's size; with a 1920×1080 stage, X = (1920
			// − 1200) / 2 = 360 and Y = (1080 − 900) / 2 = 90. DeviceKeyboardWillHide restores the
			// same Y.
			this.mc_background = new NineSliceBase(menuPopup.popup_strechable, 1200f, 900f, 2f);
			this.mc_background.Name = "mc_background";
			this.mc_content.AddChild(this.mc_background);
			this.mc_content.X = (Master.Width - this.mc_background.Width) * 0.5f;
			this.mc_content.Y = (Master.Height - 900f) * 0.5f;
			this.tf_title = new TextBase();
			this.tf_title.Name = "tf_title";
			this.tf_title.X = 0f;
			this.tf_title.Y = 75f;
			this.tf_title.Width = 1200f;
			this.tf_title.FontName = "BebasNeue";
			this.tf_title.FontSize = 80;
			this.tf_title.TextColor = 15396086u;
			this.tf_title.StringID = "menu.ageGating_coppa_birthday_title";
			this.mc_content.AddChild(this.tf_title);
			this.tf_message = new TextBase();
			this.tf_message.Name = "tf_message";
			this.tf_message.FontName = "Roboto";
			this.tf_message.FontSize = 35;
			this.tf_message.TextColor = 13686517u;
			this.tf_message.Multiline = true;
			this.tf_message.MouseEnabled = false;
			this.tf_message.AntiSpillType = AntiSpillType.Shrink;
			this.tf_message.VAlign = TextFormatVAlign.Center;
			this.tf_message.Width = 1000f;
			this.tf_message.Height = 260f;
			this.tf_message.X = 100f;
			this.tf_message.Y = 250f;
			this.tf_message.StringID = "menu.ageGating_coppa_birthday_body";
			this.mc_content.AddChild(this.tf_message);
			// The month widgets sit in their own holder so they move together. The year holder
			// below repeats the same child layout, shifted 390 to the right.
			this.mc_monthHolder = new Sprite();
			this.mc_monthHolder.Name = "mc_monthHolder";
			this.mc_monthHolder.Y = 200f;
			this.mc_content.AddChild(this.mc_monthHolder);
			this.tf_enterMonth = new TextBase();
			this.tf_enterMonth.Name = "tf_enterMonth";
			this.tf_enterMonth.X = 200f;
			this.tf_enterMonth.Y = 183f;
			this.tf_enterMonth.Width = 414f;
			this.tf_enterMonth.Height = 54f;
			this.tf_enterMonth.FontName = "Roboto";
			this.tf_enterMonth.FontSize = 30;
			this.tf_enterMonth.TextColor = 9088746u;
			this.tf_enterMonth.StringID = "menu.ageGating_coppa_month";
			this.mc_monthHolder.AddChild(this.tf_enterMonth);
			// The rectangle, glow and input field are added in that order, so the input text draws
			// above the glow and the glow above the box.
			this.mc_inputMonthBox = Draw.DrawRectangle(206f, 86f, 2043746u, null);
			this.mc_inputMonthBox.Name = "mc_inputMonthBox";
			this.mc_inputMonthBox.X = 302f;
			this.mc_inputMonthBox.Y = 251f;
			this.mc_monthHolder.AddChild(this.mc_inputMonthBox);
			this.mc_monthGlow = new BitmapBase(menuPopup.popup_glow02_legalAge);
			this.mc_monthGlow.Name = "mc_monthGlow";
			this.mc_monthGlow.X = 271f;
			this.mc_monthGlow.Y = 224f;
			this.mc_monthHolder.AddChild(this.mc_monthGlow);
			this.tf_monthInput = new TextBase();
			this.tf_monthInput.Name = "tf_monthInput";
			this.tf_monthInput.TextfieldType = TextfieldType.Input;
			this.tf_monthInput.KeyboardType = SoftKeyboardType.NumberPad;
			this.tf_monthInput.X = 324f;
			this.tf_monthInput.Y = 251f;
			this.tf_monthInput.Width = 164f;
			this.tf_monthInput.Height = 86f;
			this.tf_monthInput.FontName = "Roboto";
			this.tf_monthInput.FontSize = 30;
			this.tf_monthInput.TextColor = 9088746u;
			// MaxChars and Restrict limit the month to two digits, but digits alone do not make a
			// valid month. CheckBirthMonth still rejects values such as "0" or "13".
			this.tf_monthInput.MaxChars = 2;
			this.tf_monthInput.Restrict = "0-9";
			this.mc_monthHolder.AddChild(this.tf_monthInput);
			this.mc_yearHolder = new Sprite();
			this.mc_yearHolder.Name = "mc_yearHolder";
			this.mc_yearHolder.X = 390f;
			this.mc_yearHolder.Y = 200f;
			this.mc_content.AddChild(this.mc_yearHolder);
			this.tf_enterYear = new TextBase();
			this.tf_enterYear.Name = "tf_enterYear";
			this.tf_enterYear.X = 200f;
			this.tf_enterYear.Y = 183f;
			this.tf_enterYear.Width = 414f;
			this.tf_enterYear.Height = 54f;
			this.tf_enterYear.FontName = "Roboto";
			this.tf_enterYear.FontSize = 30;
			this.tf_enterYear.TextColor = 9088746u;
			this.tf_enterYear.StringID = "menu.ageGating_coppa_year";
			this.mc_yearHolder.AddChild(this.tf_enterYear);
			this.mc_inputYearBox = Draw.DrawRectangle(206f, 86f, 2043746u, null);
			this.mc_inputYearBox.Name = "mc_inputYearBox";
			this.mc_inputYearBox.X = 302f;
			this.mc_inputYearBox.Y = 251f;
			this.mc_yearHolder.AddChild(this.mc_inputYearBox);
			this.mc_yearGlow = new BitmapBase(menuPopup.popup_glow02_legalAge);
			this.mc_yearGlow.Name = "mc_yearGlow";
			this.mc_yearGlow.X = 271f;
			this.mc_yearGlow.Y = 224f;
			this.mc_yearHolder.AddChild(this.mc_yearGlow);
			this.tf_yearInput = new TextBase();
			this.tf_yearInput.Name = "tf_yearInput";
			this.tf_yearInput.TextfieldType = TextfieldType.Input;
			this.tf_yearInput.KeyboardType = SoftKeyboardType.NumberPad;
			this.tf_yearInput.X = 324f;
			this.tf_yearInput.Y = 251f;
			this.tf_yearInput.Width = 164f;
			this.tf_yearInput.Height = 86f;
			this.tf_yearInput.FontName = "Roboto";
			this.tf_yearInput.FontSize = 30;
			this.tf_yearInput.TextColor = 9088746u;
			// Four digits at most. CheckBirthYear adds the leading-zero and range checks.
			this.tf_yearInput.MaxChars = 4;
			this.tf_yearInput.Restrict = "0-9";
			this.mc_yearHolder.AddChild(this.tf_yearInput);
			this.btn_confirm = new SimpleButton(commonButton.btn_large);
			this.btn_confirm.Name = "btn_confirm";
			this.btn_confirm.X = 408f;
			this.btn_confirm.Y = 660f;
			this.btn_confirm.LabelID = "menu.ageGating_coppa_enter";
			// The button starts untouchable and becomes usable only through the validation
			// handlers once both fields hold valid values.
			this.btn_confirm.MouseChildren = (this.btn_confirm.MouseEnabled = false);
			this.mc_content.AddChild(this.btn_confirm);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			// Both fields share InputTextChangedHandler, so a change in either one re-runs both
			// checks.
			this.tf_monthInput.FocusIn += this.InputMonthFocusInHandler;
			this.tf_monthInput.FocusOut += this.InputMonthFocusOutHandler;
			this.tf_monthInput.TextChanged += this.InputTextChangedHandler;
			this.tf_yearInput.FocusIn += this.InputYearFocusInHandler;
			this.tf_yearInput.FocusOut += this.InputYearFocusOutHandler;
			this.tf_yearInput.TextChanged += this.InputTextChangedHandler;
			this.btn_confirm.TouchEnd += this.ConfirmTouchEndHandler;
			// InputManager events are static, so these subscriptions must be removed in
			// UnregisterFocusedListeners. Otherwise the handlers would keep firing after the menu
			// loses focus.
			InputManager.KeyboardWillShow += this.DeviceKeyboardWillShow;
			InputManager.KeyboardWillHide += this.DeviceKeyboardWillHide;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			this.tf_monthInput.FocusIn -= this.InputMonthFocusInHandler;
			this.tf_monthInput.FocusOut -= this.InputMonthFocusOutHandler;
			this.tf_monthInput.TextChanged -= this.InputTextChangedHandler;
			this.tf_yearInput.FocusIn -= this.InputYearFocusInHandler;
			this.tf_yearInput.FocusOut -= this.InputYearFocusOutHandler;
			this.tf_yearInput.TextChanged -= this.InputTextChangedHandler;
			this.btn_confirm.TouchEnd -= this.ConfirmTouchEndHandler;
			InputManager.KeyboardWillShow -= this.DeviceKeyboardWillShow;
			InputManager.KeyboardWillHide -= this.DeviceKeyboardWillHide;
			// The glow chains re-create themselves on every completion, so they must be killed
			// here to stop them running while the menu is unfocused.
			this.tween1.Kill();
			this.tween2.Kill();
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// Starts each glow pulse by fading it to 0.25 over 750. When that tween completes, the
			// chain alternates between GlowMonthFadeIn and GlowMonthFadeOut (or the year pair)
			// with no end, and tween1 and tween2 always hold the tween currently running.
			this.tween1 = TweenMax.To(this.mc_monthGlow, 750, new
			{
				Alpha = 0.25f,
				OnComplete = new TweenDelegate(this.GlowMonthFadeIn)
			});
			this.tween2 = TweenMax.To(this.mc_yearGlow, 750, new
			{
				Alpha = 0.25f,
				OnComplete = new TweenDelegate(this.GlowYearFadeIn)
			});
		}

		private void GlowMonthFadeIn(ITween tween, object param)
		{
			// Fades to full opacity, then hands off to the fade-out, so the glow swings between
			// 0.25 and 1.
			this.tween1 = TweenMax.To(this.mc_monthGlow, 750, new
			{
				Alpha = 1,
				OnComplete = new TweenDelegate(this.GlowMonthFadeOut)
			});
		}

		private void GlowMonthFadeOut(ITween tween, object param)
		{
			// Replaces tween1 so that a later Kill on focus stops whichever step is currently
			// running.
			this.tween1 = TweenMax.To(this.mc_monthGlow, 750, new
			{
				Alpha = 0.25f,
				OnComplete = new TweenDelegate(this.GlowMonthFadeIn)
			});
		}

		private void GlowYearFadeIn(ITween tween, object param)
		{
			// Year counterpart of GlowMonthFadeIn; it keeps tween2 pointing at the live step.
			this.tween2 = TweenMax.To(this.mc_yearGlow, 750, new
			{
				Alpha = 1,
				OnComplete = new TweenDelegate(this.GlowYearFadeOut)
			});
		}

		private void GlowYearFadeOut(ITween tween, object param)
		{
			// Year counterpart of GlowMonthFadeOut, fading back to 0.25 and looping.
			this.tween2 = TweenMax.To(this.mc_yearGlow, 750, new
			{
				Alpha = 0.25f,
				OnComplete = new TweenDelegate(this.GlowYearFadeIn)
			});
		}

		private bool CheckBirthMonth()
		{
			int result = 0;
			// Accepts 1 to 12 inclusive; leading zeros are allowed here. For example, "07" gives 7
			// and passes, "0" and "13" fail, and an empty field fails before any parse.
			return this.tf_monthInput.PlainText.Length != 0 && int.TryParse(this.tf_monthInput.PlainText, out result) && 0 < result && result < 13;
		}

		private bool CheckBirthYear()
		{
			int result = 0;
			// Requires no leading zero and a value above 1900 up to 2018 inclusive. For example,
			// "1985" passes, while "0198", "1900" and "2019" fail.
			return this.tf_yearInput.PlainText.Length != 0 && !this.tf_yearInput.PlainText.StartsWith("0") && int.TryParse(this.tf_yearInput.PlainText, out result) && 1900 < result && result <= 2018;
		}

		private void ShowResultScreenCallback(object sender, PopUpAnswer args)
		{
			// Used as the answer handler of the zero-age alert, so dismissing that alert also
			// closes this menu.
			base.MenuStack.Pop();
		}

		private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e)
		{
			// Raises the pop-up by half the keyboard's share of the stage height. For example, a
			// keyboard 600 high on a 2400 screen is 0.25 of it; on a 1080 stage the content moves
			// 0.25 × 1080 × 0.5 = 135 above its centred position.
			this.mc_content.Y = Master.Center.Y - this.mc_background.Height * 0.5f - (float)e.KeyboardHeight / (float)e.ScreenHeight * Master.Height * 0.5f;
		}

		private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
		{
			this.mc_content.Y = (Master.Height - 900f) * 0.5f;
		}

		private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			int year;
			// The TryParse results are not checked here, because the button can only be tapped
			// after both fields passed validation. With those values, the DateTime below receives
			// a year in 1901–2018 and a month in 1–12.
			int.TryParse(this.tf_yearInput.PlainText, out year);
			int month;
			int.TryParse(this.tf_monthInput.PlainText, out month);
			// Opens the "EnterBirthday" busy transaction. Each status branch in AgeGatingCallback
			// ends it under that same key.
			base.Root.GetControl<Throbber>().TransactionBegin("EnterBirthday", null, true);
			UserDetails userDetails = new UserDetails();
			// Only the month and year are collected, so the day is fixed to the first. For
			// example, month 7 and year 1985 become 1 July 1985.
			DateTime birthdate = new DateTime(year, month, 1);
			userDetails.Birthdate = new DateTime?(birthdate);
			base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
			// The request completes asynchronously through AgeGatingCallback, which may run after
			// this menu has been torn down.
			base.Stage.World.GetProfile().SetUserDetails(userDetails, new Action<SetUserDetailsResponse>(this.AgeGatingCallback));
		}

		private void AgeGatingCallback(SetUserDetailsResponse obj)
		{
			// Bail out if the menu is no longer on a stage or attached to a root, since every
			// branch below needs both. In this case the busy transaction is not ended here.
			if (base.Stage == null || base.Root == null)
			{
				return;
			}
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				// A successful save can still leave the profile's computed Age at 0. That case
				// shows an error alert, and ShowResultScreenCallback pops the menu once the alert
				// is answered.
				if (base.Stage.World.GetProfile().MyUserDetails.Age == 0)
				{
					base.Root.GetControl<Throbber>().TransactionEnd("EnterBirthday");
					base.Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_error_body", "menu.ageGating_coppa_error_title", "menu.common_btn_ok", "menu.common_btn_cancel", new PopUpAnswerHandler(this.ShowResultScreenCallback), false, false, null, null, true, true);
					return;
				}
				base.Root.GetControl<Throbber>().TransactionEnd("EnterBirthday");
				// Normal success: announce that age gating is done through the global component,
				// then remove this pop-up.
				base.Stage.World.GetGlobalComponent<AgeGatingComponent>().DispatchAgeGatingDone();
				base.MenuStack.Pop();
				return;
			}
			else
			{
				// An invalid-age error shows an alert with no answer handler, so the menu stays
				// open and the player can edit the date and try again.
				if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR && obj.SetUserDetailsResult == SetUserDetailsResultType.InvalidAge)
				{
					base.Root.GetControl<Throbber>().TransactionEnd("EnterBirthday");
					base.Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_error_body_2", "menu.ageGating_coppa_error_title_2", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
					return;
				}
				if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
				{
					base.Root.GetControl<Throbber>().TransactionEnd("EnterBirthday");
					// Timeouts and every other non-OK status, including errors other than
					// InvalidAge, end up in the same timeout alert.
					base.Root.TimeoutAlert(false, null, null);
					return;
				}
				base.Root.GetControl<Throbber>().TransactionEnd("EnterBirthday");
				base.Root.TimeoutAlert(false, null, null);
				return;
			}
		}

		private void InputYearFocusInHandler(object sender, FocusEventArgs e)
		{
			base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_select");
			// Stops the pulsing and hides the glow while the player is typing in the field.
			this.tween2.Kill();
			this.mc_yearGlow.Alpha = 0f;
		}

		private void InputYearFocusOutHandler(object sender, FocusEventArgs e)
		{
			// An empty field restarts its pulse at the fade-to-full step. A field with text
			// instead re-evaluates whether the confirm button may be used.
			if (this.tf_yearInput.PlainText.Length == 0)
			{
				this.tween2 = TweenMax.To(this.mc_yearGlow, 750, new
				{
					Alpha = 1,
					OnComplete = new TweenDelegate(this.GlowYearFadeOut)
				});
				return;
			}
			// The assignment chain sets MouseEnabled and MouseChildren to the same combined result
			// of both checks.
			this.btn_confirm.MouseChildren = (this.btn_confirm.MouseEnabled = (this.CheckBirthYear() && this.CheckBirthMonth()));
		}

		private void InputMonthFocusInHandler(object sender, FocusEventArgs e)
		{
			base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_select");
			// Month counterpart of InputYearFocusInHandler; it kills tween1 and hides the month
			// glow.
			this.tween1.Kill();
			this.mc_monthGlow.Alpha = 0f;
		}

		private void InputMonthFocusOutHandler(object sender, FocusEventArgs e)
		{
			// Same rule as the year field: an empty field restarts the glow loop, otherwise the
			// button state is refreshed.
			if (this.tf_monthInput.PlainText.Length == 0)
			{
				this.tween1 = TweenMax.To(this.mc_monthGlow, 750, new
				{
					Alpha = 1,
					OnComplete = new TweenDelegate(this.GlowMonthFadeOut)
				});
				return;
			}
			this.btn_confirm.MouseChildren = (this.btn_confirm.MouseEnabled = (this.CheckBirthYear() && this.CheckBirthMonth()));
		}

		private void InputTextChangedHandler(object sender, EventArgs args)
		{
			// Runs on every keystroke in either field, so the button's state tracks the current
			// text even before the field loses focus.
			this.btn_confirm.MouseChildren = (this.btn_confirm.MouseEnabled = (this.CheckBirthYear() && this.CheckBirthMonth()));
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Level 0 addresses this class's own fields. Any higher level is handed to the base
			// with the level reduced by one, so a chain of classes can share one token scheme.
			if (level != 0)
			{
				base.SetBaseFastValue(token, level - 1, value);
				return;
			}
			switch (token)
			{
			// The token numbers here must match those assigned in GetFastToken and in GetFastValue
			// below. An unknown token throws FastAccessException.
			case 1:
				this.mc_background = (NineSliceBase)value;
				break;
			case 2:
				this.tf_title = (TextBase)value;
				break;
			case 3:
				this.tf_message = (TextBase)value;
				break;
			case 4:
				this.mc_monthHolder = (Sprite)value;
				break;
			case 5:
				this.tf_enterMonth = (TextBase)value;
				break;
			case 6:
				this.tf_monthInput = (TextBase)value;
				break;
			case 7:
				this.mc_inputMonthBox = (Sprite)value;
				break;
			case 8:
				this.mc_monthGlow = (BitmapBase)value;
				break;
			case 9:
				this.tween1 = (TweenMax)value;
				break;
			case 10:
				this.mc_yearHolder = (Sprite)value;
				break;
			case 11:
				this.tf_enterYear = (TextBase)value;
				break;
			case 12:
				this.tf_yearInput = (TextBase)value;
				break;
			case 13:
				this.mc_inputYearBox = (Sprite)value;
				break;
			case 14:
				this.mc_yearGlow = (BitmapBase)value;
				break;
			case 15:
				this.tween2 = (TweenMax)value;
				break;
			case 16:
				this.btn_confirm = (SimpleButton)value;
				break;
			default:
				throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			object result;
			// Mirrors SetFastValue: level 0 reads a field of this class by token, and other levels
			// are delegated downward with level − 1.
			if (level != 0)
			{
				result = base.GetBaseFastValue(token, level - 1);
			}
			else
			{
				switch (token)
				{
				case 1:
					result = this.mc_background;
					break;
				case 2:
					result = this.tf_title;
					break;
				case 3:
					result = this.tf_message;
					break;
				case 4:
					result = this.mc_monthHolder;
					break;
				case 5:
					result = this.tf_enterMonth;
					break;
				case 6:
					result = this.tf_monthInput;
					break;
				case 7:
					result = this.mc_inputMonthBox;
					break;
				case 8:
					result = this.mc_monthGlow;
					break;
				case 9:
					result = this.tween1;
					break;
				case 10:
					result = this.mc_yearHolder;
					break;
				case 11:
					result = this.tf_enterYear;
					break;
				case 12:
					result = this.tf_yearInput;
					break;
				case 13:
					result = this.mc_inputYearBox;
					break;
				case 14:
					result = this.mc_yearGlow;
					break;
				case 15:
					result = this.tween2;
					break;
				case 16:
					result = this.btn_confirm;
					break;
				default:
					throw new FastAccessException(token);
				}
			}
			return result;
		}

		/// <summary>
		/// Synchronized locks the method, so concurrent first calls cannot build the map twice.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int GetFastToken(FastTokenKey fastTokenKey, int level)
		{
			if (AgeGatingEnterBirthday.__FastAccessMap == null)
			{
				// Built lazily on the first call; it maps each field of this class, keyed by
				// assembly, type and field name, to a token from 1 to 16.
				AgeGatingEnterBirthday.__FastAccessMap = new Dictionary<FastTokenKey, int>(16)
				{

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "mc_background"),
						1
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "tf_title"),
						2
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "tf_message"),
						3
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "mc_monthHolder"),
						4
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "tf_enterMonth"),
						5
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "tf_monthInput"),
						6
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "mc_inputMonthBox"),
						7
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "mc_monthGlow"),
						8
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "tween1"),
						9
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "mc_yearHolder"),
						10
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "tf_enterYear"),
						11
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "tf_yearInput"),
						12
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "mc_inputYearBox"),
						13
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "mc_yearGlow"),
						14
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "tween2"),
						15
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AgeGatingEnterBirthday", "btn_confirm"),
						16
					}
				};
			}
			int fastToken;
			// Names not owned by this class are looked up in PopUpMenu one level deeper, so the
			// returned token also carries which class in the chain owns the field.
			if (!AgeGatingEnterBirthday.__FastAccessMap.TryGetValue(fastTokenKey, out fastToken))
			{
				fastToken = PopUpMenu.GetPopUpMenuFastToken(fastTokenKey, level + 1);
			}
			else
			{
				// The level is packed into bit 24 and up, above the token number. For example,
				// tf_monthInput asked at level 1 yields 6 | (1 << 24) = 16777222, while at level 0
				// it is just 6.
				fastToken |= level << 24;
			}
			return fastToken;
		}
	}
}

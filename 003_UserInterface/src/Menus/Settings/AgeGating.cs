/*
 * Shows a blocking pop-up that asks the player for an age and a gender, then saves them to the
 * player profile. Init builds the whole layout once. RegisterFocusedListeners and
 * UnregisterFocusedListeners attach and remove the input handlers only while the menu has focus.
 * OnFocusIn resets the checkboxes and warnings and starts a pulsing glow around the age box; the
 * tween1 field is shared by OnFocusIn, the text handler and the unregister step. Confirm checks
 * the input and sends a new UserDetails through SetUserDetails. AgeGatingCallback then opens the
 * birthday menu, shows the under-13 alert, shows a timeout alert, or reports completion and pops
 * the menu.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using static Ixtarex.Engine.UI.Flash.Text.NativeTextfield;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.Setting;
using UserInterface.Menus.Setting.Controls;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.Settings
{
    /// <summary>
    /// Age and gender pop-up; the layout is built in Init and the handlers are live only while it
    /// is focused.
    /// </summary>
    public class AgeGating : PopUpMenu, IFastAccess
    {
        private TextBase tf_title;
        private TextBase tf_enterAge;
        private TextBase tf_selectGender;
        private TextBase tf_input;
        private TextBase tf_inputDefault;
        private Sprite mc_inputBox;
        private AgeGatingCheckbox mc_checkBoxFemale;
        private AgeGatingCheckbox mc_checkBoxMale;
        private TextBase tf_invalidAge;
        private Sprite mc_validAge;
        private TextBase tf_disclaimer;
        private SimpleButton btn_privacy;
        private SimpleButton btn_terms;
        private SimpleButton btn_eula;
        private SimpleButton btn_confirm;
        private NineSliceBase mc_background;
        private BitmapBase mc_ageGlow;
        /// <summary>
        /// Pulsing alpha tween on mc_ageGlow. OnFocusIn and InputTextChangedHandler replace it, and
        /// UnregisterFocusedListeners kills it.
        /// </summary>
        private Utilities.TweenMax tween1;
        private TextBase tf_invalidGender;
        /// <summary>
        /// Overrides the platform rule in IsGenderOptional whenever it holds a value.
        /// </summary>
        public bool? DebugGenderOptional { get; set; }
        public bool IsGenderOptional
        {
            get
            {
                // With no override, gender is optional only on STEAM_WIN. An override of false
                // makes gender required even on Steam, and true makes it optional on every
                // platform.
                if (!DebugGenderOptional.HasValue)
                {
                    return PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.STEAM_WIN;
                }
                return DebugGenderOptional.GetValueOrDefault();
            }
        }

        public AgeGating()
        {
            Name = "menu_ageGating";
        }

        protected override void Init()
        {
            base.Init();

            // Inserted at child index 1 of the menu itself rather than into mc_content, so the
            // centering of mc_content at the end of Init does not move it.
            var mc_portrait = new BitmapBase(Assets.menuRivals.rivals_picture);
            mc_portrait.Name = "mc_portrait";
            mc_portrait.X = 1200;
            mc_portrait.Y = 20;
            AddChildAt(mc_portrait, 1);


            // The 1320x1065 background sets the size that the separator widths and the centering
            // at the end of Init are computed from.
            mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1320, 1065, 2);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);


            var mc_glow = new BitmapBase(Assets.menuPopup.popup_glow_legalAge);
            mc_glow.Name = "mc_glow";
            mc_glow.X = 50;
            mc_glow.Y = 20;
            mc_content.AddChild(mc_glow);


            var mc_bottomSeparator = new BitmapBase(Assets.menuHeroInventory.awaken_separator);
            mc_bottomSeparator.Name = "mc_bottomSeparator";
            mc_bottomSeparator.X = 47;
            mc_bottomSeparator.Y = 784;
            // The separator spans the background minus a 47 margin on each side: 1320 - 2 * 47 =
            // 1226.
            mc_bottomSeparator.Width = mc_background.Width - mc_bottomSeparator.X * 2;
            mc_content.AddChild(mc_bottomSeparator);


            var mc_topSeparator = new BitmapBase(Assets.menuHeroInventory.awaken_separator);
            mc_topSeparator.Name = "mc_topSeparator";
            mc_topSeparator.X = 47;
            mc_topSeparator.Y = 395;
            mc_topSeparator.Width = mc_background.Width - mc_topSeparator.X * 2;
            mc_content.AddChild(mc_topSeparator);


            // The confirm button goes into mc_content directly, outside the mc_validAge group.
            btn_confirm = new SimpleButton(Assets.commonButton.btn_large_orange, false, 0.74f);
            btn_confirm.Name = "btn_confirm";
            btn_confirm.X = 400;
            btn_confirm.Y = 848;
            btn_confirm.Textfield.Y = 65;
            btn_confirm.LabelID = "menu.common_btn_accept";
            mc_content.AddChild(btn_confirm);


            // Container for the disclaimer and the three legal-document buttons, so they sit
            // together as one group.
            mc_validAge = new Sprite();
            mc_validAge.Name = "mc_validAge";
            mc_content.AddChild(mc_validAge);


            btn_eula = new SimpleButton(Assets.commonButton.btn_large_grey);
            btn_eula.Name = "btn_eula";
            btn_eula.X = 876;
            btn_eula.Y = 622;
            btn_eula.Width = 370;
            // The width is set to 370 first; copying ScaleX into ScaleY then keeps the button's
            // aspect ratio.
            btn_eula.ScaleY = btn_eula.ScaleX;
            btn_eula.LabelID = "menu.ageGating_eula";
            btn_eula.SfxTouchEnd = "sfx_ui_confirm";
            mc_validAge.AddChild(btn_eula);


            btn_terms = new SimpleButton(Assets.commonButton.btn_large_grey);
            btn_terms.Name = "btn_terms";
            btn_terms.X = 474;
            btn_terms.Y = 622;
            btn_terms.Width = 370;
            btn_terms.ScaleY = btn_terms.ScaleX;
            btn_terms.LabelID = "menu.ageGating_terms_of_use";
            btn_terms.SfxTouchEnd = "sfx_ui_confirm";
            mc_validAge.AddChild(btn_terms);


            btn_privacy = new SimpleButton(Assets.commonButton.btn_large_grey);
            btn_privacy.Name = "btn_privacy";
            btn_privacy.X = 70;
            btn_privacy.Y = 622;
            btn_privacy.Width = 370;
            btn_privacy.ScaleY = btn_privacy.ScaleX;
            btn_privacy.LabelID = "menu.ageGating_privacy_policy";
            btn_privacy.SfxTouchEnd = "sfx_ui_confirm";
            mc_validAge.AddChild(btn_privacy);


            tf_disclaimer = new TextBase();
            tf_disclaimer.Name = "tf_disclaimer";
            tf_disclaimer.X = 70;
            tf_disclaimer.Y = 410;
            tf_disclaimer.Width = 1175;
            tf_disclaimer.Height = 195;
            tf_disclaimer.FontName = "Roboto";
            tf_disclaimer.FontSize = 30;
            tf_disclaimer.TextColor = 9088746;
            tf_disclaimer.Multiline = true;

            // Android shows its own disclaimer string; every other platform uses the shared menu
            // string.
            if(PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android)
            {
                tf_disclaimer.StringID = "android.GATING_INFO_AND";
            }
            else
            {
                tf_disclaimer.StringID = "menu.ageGating_disclaimer";
            }

            mc_validAge.AddChild(tf_disclaimer);


            // Age warning: hidden on focus-in, shown by DisplayInvalid, hidden again by
            // DisplayValid.
            tf_invalidAge = new TextBase();
            tf_invalidAge.Name = "tf_invalidAge";
            tf_invalidAge.X = 30;
            tf_invalidAge.Y = 325;
            tf_invalidAge.Width = 755;
            tf_invalidAge.Height = 75;
            tf_invalidAge.FontName = "Roboto";
            tf_invalidAge.FontSize = 30;
            tf_invalidAge.TextColor = 16740213;
            tf_invalidAge.Multiline = true;
            tf_invalidAge.StringID = "menu.ageGating_age_warning";
            mc_content.AddChild(tf_invalidAge);

            // Gender warning on the same row as the age warning, right-aligned. Confirm sets its
            // visibility from IsValidGender.
            tf_invalidGender = new TextBase();
            tf_invalidGender.Name = "tf_invalidGender";
            tf_invalidGender.X = 550;
            tf_invalidGender.Y = 325;
            tf_invalidGender.Width = 755;
            tf_invalidGender.Height = 75;
            tf_invalidGender.FontName = "Roboto";
            tf_invalidGender.FontSize = 30;
            tf_invalidGender.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Right;
            tf_invalidGender.TextColor = 16740213;
            tf_invalidGender.Multiline = true;
            tf_invalidGender.StringID = "android.STR_AG_IOS_TITLE2_AND";
            mc_content.AddChild(tf_invalidGender);


            // Male checkbox at a fixed X. The female checkbox is placed relative to it.
            mc_checkBoxMale = new AgeGatingCheckbox();
            mc_checkBoxMale.Name = "mc_checkBoxMale";
            mc_checkBoxMale.X = 1024;
            mc_checkBoxMale.Y = 251;
            mc_checkBoxMale.LabelID = "menu.ageGating_gender_male";
            mc_content.AddChild(mc_checkBoxMale);


            mc_checkBoxFemale = new AgeGatingCheckbox();
            mc_checkBoxFemale.Name = "mc_checkBoxFemale";
            // This must run after the male label is set, because it reads that label's rendered
            // width. The female box sits to the left of the male box, with a 140 gap beyond the
            // label width.
            mc_checkBoxFemale.X = mc_checkBoxMale.X - mc_checkBoxMale.TextField.TextWidth - 140;
            mc_checkBoxFemale.Y = 251;
            mc_checkBoxFemale.LabelID = "menu.ageGating_gender_female";
            mc_content.AddChild(mc_checkBoxFemale);


            // 206x86 filled box behind the age field. DisplayValid and DisplayInvalid redraw it at
            // the same size, with the valid or the error fill.
            mc_inputBox = Utilities.Draw.DrawRectangle(206, 86, 2043746, null);
            mc_inputBox.Name = "mc_inputBox";
            mc_inputBox.X = 302;
            mc_inputBox.Y = 251;
            mc_content.AddChild(mc_inputBox);


            mc_ageGlow = new BitmapBase(Assets.menuPopup.popup_glow02_legalAge);
            mc_ageGlow.Name = "mc_ageGlow";
            mc_ageGlow.X = 271;
            mc_ageGlow.Y = 224;
            mc_content.AddChild(mc_ageGlow);


            // Placeholder text at the same spot as tf_input. Its color changes with the validation
            // state.
            tf_inputDefault = new TextBase();
            tf_inputDefault.Name = "tf_inputDefault";
            tf_inputDefault.X = 324;
            tf_inputDefault.Y = 251;
            tf_inputDefault.Width = 164;
            tf_inputDefault.Height = 86;
            tf_inputDefault.FontName = "Roboto";
            tf_inputDefault.FontSize = 45;
            tf_inputDefault.TextColor = 3887775;
            tf_inputDefault.StringID = "menu.ageGating_input_default";


            tf_input = new TextBase();
            tf_input.Name = "tf_input";
            tf_input.X = 324;
            tf_input.Y = 251;
            tf_input.Width = 164;
            tf_input.Height = 86;
            tf_input.FontName = "Roboto";
            tf_input.FontSize = 30;
            tf_input.TextColor = 9088746;
            // Two digits only, so the field holds at most 99. Because confirm rejects a leading
            // zero, the accepted ages run from 1 to 99.
            tf_input.MaxChars = 2;
            tf_input.Restrict = "0-9";
            tf_input.TextfieldType = TextfieldType.Input;
            tf_input.KeyboardType = SoftKeyboardType.NumberPad;
            mc_content.AddChild(tf_input);


            tf_selectGender = new TextBase();
            tf_selectGender.Name = "tf_selectGender";
            tf_selectGender.X = 630;
            tf_selectGender.Y = 183;
            tf_selectGender.Width = 572;
            tf_selectGender.Height = 54;
            tf_selectGender.FontName = "Roboto";
            tf_selectGender.FontSize = 30;
            tf_selectGender.TextColor = 9088746;

            // IsGenderOptional is read here, during Init, so DebugGenderOptional must be set
            // before Init for this label to match the confirm logic.
            if (IsGenderOptional)
            {
                tf_selectGender.StringID = "menu.ageGating_select_gender_optional";
            }
            else
            {
                tf_selectGender.StringID = "menu.ageGating_select_gender";
            }

            mc_content.AddChild(tf_selectGender);


            tf_enterAge = new TextBase();
            tf_enterAge.Name = "tf_enterAge";
            tf_enterAge.X = 206;
            tf_enterAge.Y = 183;
            tf_enterAge.Width = 414;
            tf_enterAge.Height = 54;
            tf_enterAge.FontName = "Roboto";
            tf_enterAge.FontSize = 30;
            tf_enterAge.TextColor = 9088746;
            tf_enterAge.StringID = "menu.ageGating_enter_age";
            mc_content.AddChild(tf_enterAge);


            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.X = 116;
            tf_title.Y = 39;
            tf_title.Width = 1094;
            tf_title.Height = 84;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 15396086;
            tf_title.StringID = "menu.ageGating_welcome";
            tf_title.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0xBB808CFE), 36, 28, 3, false) };
            mc_content.AddChild(tf_title);

            // Centers the popup on the master stage. For example, a stage 1920 wide gives (1920 -
            // 1320) * 0.5 = 300.
            mc_content.X = (Global.Master.Width - mc_background.Width) * .5f;
            ContentY = (Global.Master.Height - mc_background.Height) * .5f;

            // Near-opaque blocker, so the screen behind the popup is almost hidden.
            BlockerAlpha = .95f;

            // Subscribed in Init and removed in Destroy, so the filler is redrawn on every resize
            // while the menu is on the stage.
            Stage.StageResized += OnStageResized;
        }

        /// <summary>
        /// Removes the resize subscription added in Init before the base teardown, so
        /// OnStageResized cannot run on a destroyed menu.
        /// </summary>
        protected override void Destroy()
        {
            Stage.StageResized -= OnStageResized;
            base.Destroy();
        }

        /// <summary>
        /// Touch and text handlers are attached on focus and removed in UnregisterFocusedListeners,
        /// so the popup ignores input while another menu sits above it.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            tf_input.TextChanged += InputTextChangedHandler;
            mc_checkBoxMale.TouchEnd += MaleTouchEndHandler;
            mc_checkBoxFemale.TouchEnd += FemaleTouchEndHandler;
            btn_privacy.TouchEnd += PrivacyTouchEndHandler;
            btn_terms.TouchEnd += TermsTouchEndHandler;
            btn_eula.TouchEnd += EulaTouchEndHandler;
            btn_confirm.TouchEnd += ConfirmTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            tf_input.TextChanged -= InputTextChangedHandler;
            mc_checkBoxMale.TouchEnd -= MaleTouchEndHandler;
            mc_checkBoxFemale.TouchEnd -= FemaleTouchEndHandler;
            btn_privacy.TouchEnd -= PrivacyTouchEndHandler;
            btn_terms.TouchEnd -= TermsTouchEndHandler;
            btn_eula.TouchEnd -= EulaTouchEndHandler;
            btn_confirm.TouchEnd -= ConfirmTouchEndHandler;

            // Stops the glow pulse when focus is lost; OnFocusIn starts a new one.
            tween1.Kill();
        }

        /// <summary>
        /// Every focus-in clears both checkboxes and hides both warnings. The typed age is not
        /// cleared. The glow restarts from 0.25 and yoyos to 1 over 750, repeating with no end.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            mc_checkBoxFemale.Checked = false;
            mc_checkBoxMale.Checked = false;
            tf_invalidAge.Visible = false;
            tf_invalidGender.Visible = false;

            mc_ageGlow.Alpha = 0.25f;
            tween1 = Utilities.TweenMax.To(mc_ageGlow, 750, new
            {
                Alpha = 1,
                Repeat = -1,
                UseYoyo = true,
            });
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // Draws the filler behind the popup; OnStageResized redraws it whenever the stage size
            // changes.
            Root.ShowFiller();

            UserDetails myUserDetails = Stage.World.GetProfile().MyUserDetails;

            // If the profile already holds a positive age but still needs a birthdate, the
            // birthday menu is pushed at once on top of this one.
            if (myUserDetails.Age > 0 && Stage.World.GetProfile().IsBirthdateNeeded())
            {
                ShowBirthdayPopup();
            }
        }

        /// <summary>
        /// The glow pulses only while the field is empty. Once a digit is typed it stays dim at
        /// 0.25, and clearing the field restarts the pulse.
        /// </summary>
        void InputTextChangedHandler(object sender, EventArgs args)
        {
            // Kills the old tween first, so two tweens never drive the same Alpha at once.
            if (tween1 != null)
            {
                tween1.Kill();
            }

            if (tf_input.PlainText.Length == 0)
            {
                mc_ageGlow.Alpha = 0.25f;
                tween1 = Utilities.TweenMax.To(mc_ageGlow, 750, new
                {
                    Alpha = 1,
                    Repeat = -1,
                    UseYoyo = true
                });
            }
            else
            {
                mc_ageGlow.Alpha = 0.25f;
            }
        }

        /// <summary>
        /// The checkboxes act as a radio pair: if this tap leaves both checked, the other one is
        /// unticked. Both may still be left unchecked.
        /// </summary>
        void MaleTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_move");
            if (mc_checkBoxMale.Checked && mc_checkBoxFemale.Checked)
            {
                mc_checkBoxFemale.Toggle();
            }
        }

        /// <summary>
        /// Mirror of MaleTouchEndHandler, unticking the male box when both end up checked.
        /// </summary>
        void FemaleTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_move");
            if (mc_checkBoxMale.Checked && mc_checkBoxFemale.Checked)
            {
                mc_checkBoxMale.Toggle();
            }
        }

        void PrivacyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Stage.World.Browser.ShowPrivacyPolicy();
        }

        void TermsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Stage.World.Browser.ShowTermsOfUse();
        }

        void EulaTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Stage.World.Browser.ShowEULA();
        }

        void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            int age = 0;
            bool validate = false;
            // Examples: "07" fails the leading-zero test; "" fails TryParse; "12" fails when the
            // profile's ShowAgeBlock is set (under 13) and passes when it is not; "0" fails both
            // the leading-zero test and age > 0.
            validate = !tf_input.PlainText.StartsWith("0") && Int32.TryParse(tf_input.PlainText, out age) && age > 0 && !(Stage.World.GetProfile().ShowAgeBlock && age < 13);
            // Age and gender are checked separately, so when either fails the user sees each
            // warning on its own.
            if (IsValidGender() && validate)
            {
                DisplayValid();
                // Opens the "AgeGating" throbber transaction on the confirm button.
                // AgeGatingCallback ends it on the birthdate, connectivity and error paths.
                Root.GetControl<Throbber>().TransactionBegin("AgeGating", btn_confirm, true);
                // A fresh UserDetails with only Age and Gender set is sent to the profile. The
                // result arrives in AgeGatingCallback.
                UserDetails userDetails = new UserDetails();
                userDetails.Age = age;
                userDetails.Gender = GetGender();
                Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                Stage.World.GetProfile().SetUserDetails(userDetails, AgeGatingCallback);
            }
            else
            {
                // A valid age is still shown as valid when only the gender is missing, and the
                // gender warning is set on its own line below.
                if (validate)
                {
                    DisplayValid();
                }
                else
                {
                    DisplayInvalid();
                }
                tf_invalidGender.Visible = !IsValidGender();

                Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_reduced");
            }
        }

        /// <summary>
        /// Returns early when Root is null, because every branch below uses Root for the throbber,
        /// alerts or menu stack.
        /// </summary>
        void AgeGatingCallback(SetUserDetailsResponse obj)
        {
            if (Root == null)
            {
                return;
            }

            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                // The server asked for a birthdate, so the throbber is ended and the birthday menu
                // is pushed above this one.
                if (obj.IsBirthdateNeeded)
                {
                    Root.GetControl<Throbber>().TransactionEnd("AgeGating");
                    MenuStack.Push(typeof(AgeGatingEnterBirthday));
                }
                else
                {
                    // An under-13 confirmed legal profile gets the COPPA alert instead of
                    // completing, and this menu stays on the stack.
                    if (Stage.World.GetProfile().MyLegalProfile == PlayerProfileComponent.LegalProfile.UNDER_13_CONFIRMED)
                    {
                        Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_error_body", "menu.ageGating_coppa_error_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    }
                    else
                    {
                        // The completion event is dispatched before this menu is popped.
                        Stage.World.GetGlobalComponent<AgeGatingComponent>().DispatchAgeGatingDone();
                        MenuStack.Pop();
                    }
                }
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.CONNECTIVITY)
            {
                // Connectivity failures and every other non-OK status are handled the same way:
                // the throbber ends and a timeout alert is shown.
                Root.GetControl<Throbber>().TransactionEnd("AgeGating");
                Root.TimeoutAlert(false);
            }
            else
            {
                Root.GetControl<Throbber>().TransactionEnd("AgeGating");
                Root.TimeoutAlert(false);
            }
        }

        /// <summary>
        /// Returns "female" or "male" when exactly one box is checked. Otherwise it returns
        /// "unspecified", which confirm only accepts when gender is optional, since both boxes
        /// checked is prevented by the touch handlers.
        /// </summary>
        string GetGender()
        {
            if (mc_checkBoxFemale.Checked && !mc_checkBoxMale.Checked)
            {
                return "female";
            }
            if (!mc_checkBoxFemale.Checked && mc_checkBoxMale.Checked)
            {
                return "male";
            }
            return "unspecified";
        }

        void ShowBirthdayPopup()
        {
            MenuStack.Push(typeof(AgeGatingEnterBirthday));
        }

        void OnStageResized(object sender, EventArgs e)
        {
            Root.ShowFiller();
        }

        /// <summary>
        /// The back key never closes this menu; it only shows the cannot-go-back notice.
        /// </summary>
        public override void OnBackKeyPress()
        {
            MenuManager.ShowCannotGoBack();
        }

        /// <summary>
        /// Redraws the input box with the normal fill, hides the age warning and sets the normal
        /// text colors. The typed text is read before the recolor and written back after it.
        /// </summary>
        void DisplayValid()
        {
            mc_inputBox.Graphics.Clear();
            mc_inputBox.Graphics.BeginFill(2043746);
            mc_inputBox.Graphics.DrawRect(0, 0, 206, 86);
            mc_inputBox.Graphics.EndFill();

            tf_invalidAge.Visible = false;

            string value = tf_input.PlainText;

            tf_input.TextColor = 0x8AAEEA;
            tf_inputDefault.TextColor = 0x3B529F;
            tf_input.PlainText = value;

            tf_invalidAge.Visible = false;
        }

        /// <summary>
        /// Redraws the input box with the error fill, turns both text fields to the warning color
        /// while keeping the typed value, and shows the age warning.
        /// </summary>
        void DisplayInvalid()
        {
            mc_inputBox.Graphics.Clear();
            mc_inputBox.Graphics.BeginFill(6167841);
            mc_inputBox.Graphics.DrawRect(0, 0, 206, 86);
            mc_inputBox.Graphics.EndFill();


            string value = tf_input.PlainText;
            tf_input.TextColor = 0xFF6F75;
            tf_inputDefault.TextColor = 0xFF6F75;
            tf_input.PlainText = value;

            tf_invalidAge.Visible = true;
        }

        /// <summary>
        /// A gender counts as given when either box is checked, or when gender is optional on this
        /// platform or through the debug override.
        /// </summary>
        private bool IsValidGender()
        {
            return mc_checkBoxMale.Checked || mc_checkBoxFemale.Checked || IsGenderOptional;
        }
    }
}

/*
 * Popup for switching the game language. It lists every entry of LanguageInfo.Languages as buttons
 * in a horizontal scrolling list, and it preselects the current language each time it gains focus.
 * Selecting an item records it in SelectedLanguage and turns its button blue. Confirm applies that
 * language and pops the menu, while cancel only pops it. Init builds all children inside
 * mc_content. Event handlers are attached only while the popup is focused.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine;
using UserInterface.Controls;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

namespace UserInterface.Menus.Debug
{
    public class ChangeLanguage : PopUpMenu
    {
        // List of languages
        private ScrollableListBase list_langugages;

        // Confirm button
        private SimpleButton btn_confirm;

        // Cancel button
        private SimpleButton btn_cancel;

        private NineSliceBase mc_background;

        // Currently selected language
        public LanguageInfo SelectedLanguage { get; set; }

        public ChangeLanguage()
            : base()
        {
            Name = "menu_language";
        }


        #region Layout and listeners
        protected override void Init()
        {
            base.Init();
            // The background is added to mc_content before the buttons and the list, so it is
            // drawn beneath them.
            mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1320, 1065, 2f);
            mc_background.Name = "mc_background";

            mc_content.AddChild(mc_background);
            btn_cancel = new SimpleButton(Assets.commonButton.btn_large_red);
            // Only the cancel button is scaled to 0.8. RefreshTextField is called after the scale
            // change and before the label is set.
            btn_cancel.AssetBackground.ScaleX = btn_cancel.AssetBackground.ScaleY = 0.8f;
            btn_cancel.RefreshTextField();

            btn_cancel.Name = "btn_cancel";
            btn_cancel.X = 200;
            btn_cancel.Y = 848;
            btn_cancel.LabelID = "menu.common_btn_cancel";
            mc_content.AddChild(btn_cancel);
            btn_confirm = new SimpleButton(Assets.commonButton.btn_large);
            btn_confirm.Name = "btn_confirm";
            btn_confirm.X = 600;
            btn_confirm.Y = 848;
            btn_confirm.LabelID = "menu.common_btn_accept";
            mc_content.AddChild(btn_confirm);
            var rect = new Rectangle(0, 0, 1000, 600);
            // The item type is SimpleButton, and all three item handlers below cast DisplayItem to
            // SimpleButton, so these two must match. The list creates the item views, and their
            // content comes only from LanguageItemDataHandler.
            list_langugages = new ScrollableListBase(ListStrategies.Horizontal, typeof(SimpleButton), rect, rect, 0.75f, 3, 20, 20, false, 0.1f, 0.1f, 0.75f, 20f);
            list_langugages.Name = "list_langugages";
            list_langugages.X = 160;
            list_langugages.Y = 200;
            list_langugages.AddMask();
            mc_content.AddChild(list_langugages);

            Center();
        }

        /// <summary>
        /// Each handler added here has a matching removal in UnregisterFocusedListeners. Keep the
        /// two methods in step so handlers do not pile up when the popup gains focus again.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            btn_confirm.TouchEnd += ConfirmTouchEndHandler;
            btn_cancel.TouchEnd += CancelTouchEndHandler;
            list_langugages.ItemData += LanguageItemDataHandler;
            list_langugages.ItemSelect += LanguageItemSelectHandler;
            list_langugages.ItemDeselect += LanguageItemDeselectHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
            btn_cancel.TouchEnd -= CancelTouchEndHandler;
            list_langugages.ItemData -= LanguageItemDataHandler;
            list_langugages.ItemSelect -= LanguageItemSelectHandler;
            list_langugages.ItemDeselect -= LanguageItemDeselectHandler;
        }
        #endregion

        protected override void  OnFocusIn(object sender, EventArgs e)
        {
 	        base.OnFocusIn(sender, e);
            // ItemCount is set before SelectedIndex, so the index of the current language falls
            // within the list's range. IndexOf gives -1 when the current language is not in
            // Languages.
            list_langugages.ItemCount = LanguageInfo.Languages.Count;
            list_langugages.SelectedIndex = LanguageInfo.Languages.IndexOf(LocalizationManager.CurrentLanguage);
        }

        private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The chosen language is applied only here. Cancelling or closing leaves the current
            // language unchanged.
            LocalizationManager.LocalizationComponent.SetLanguage(SelectedLanguage);
            MenuStack.Pop();
        }

        private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Pop();
        }

        private void LanguageItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var simpleButton = e.DisplayItem as SimpleButton;
            // The label shows the exonym followed by the code in brackets. For example, an exonym
            // "French" with code "fr" gives "French (fr)". Each filled item starts with the plain
            // btn_large background.
            simpleButton.Label = string.Format("{0} ({1})", LanguageInfo.Languages[e.ItemIndex].Exonym, LanguageInfo.Languages[e.ItemIndex].LanguageCode);
            simpleButton.AddBackground(Assets.commonButton.btn_large, false, true);
        }

        private void LanguageItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var simpleButton = e.DisplayItem as SimpleButton;
            // The blue background marks the selected item. SelectedLanguage is read from Languages
            // at the same ItemIndex that the data handler used for this button.
            simpleButton.AddBackground(Assets.commonButton.btn_large_blue, false, true);

            SelectedLanguage = LanguageInfo.Languages[e.ItemIndex];
        }

        private void LanguageItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var simpleButton = e.DisplayItem as SimpleButton;
            // This restores the same plain background that LanguageItemDataHandler gives each
            // item.
            simpleButton.AddBackground(Assets.commonButton.btn_large, false, true);
        }
    }
}

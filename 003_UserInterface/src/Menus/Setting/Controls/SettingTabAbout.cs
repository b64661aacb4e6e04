/*
 * Builds the About tab of the settings menu: a title text and a list of buttons for legal pages,
 * parental information and credits. The constructor only sets up the empty list. RefreshData sets
 * the item count to the number of AboutItem values, and the list then calls LegalItemCreateHandler
 * once per index. Touch handling is active only between RegisterFocusedListeners and
 * UnregisterFocusedListeners. Init must run before any touch, because Credits and parental info
 * use the menu stack and root manager it stores.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using UserInterface.Assets;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Bridges.Setting;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Menus.Setting;

namespace UserInterface.Menus.Setting.Controls
{
    [FastAccess]
    class SettingTabAbout : Sprite
    {
		ListBase list_legal;
        TextBase tf_legal;

        private MenuStack menuStack;
        private RootManager rootManager;
        private SettingBridge settingBridge;

        /// <summary>
        /// The list starts empty because it gets no item count until RefreshData runs.
        /// </summary>
        public SettingTabAbout() : base()
        {
            #region title

            tf_legal = new TextBase();
            tf_legal.Name = "tf_legal";
            tf_legal.MouseEnabled = false;
            tf_legal.FontName = "BebasNeue";
            tf_legal.FontSize = 80;
            tf_legal.X = 675;
            tf_legal.Y = 204;
            tf_legal.Width = 700;
            tf_legal.StringID = "menu.settings_legal";
            tf_legal.IsUpperCase = true;
            tf_legal.Filters = TextColors.LightBlueShadowLarge;

            AddChild(tf_legal);

            #endregion

            #region list_legal

            list_legal = new ListBase();
            list_legal.Name = "list_legal";
            list_legal.X = 0;
            list_legal.Y = 340;
            // The list calls this back for each index from 0 to ItemCount minus 1, with the index
            // as the argument.
            list_legal.CreateItemFunction = LegalItemCreateHandler;
            AddChild(list_legal);

            #endregion
        }

        public void Init(MenuStack newMenuStack, RootManager newRootManager)
        {
            this.menuStack = newMenuStack;
            this.rootManager = newRootManager;
            this.settingBridge = rootManager.GetBridge<SettingBridge>();
        }

        public void RegisterFocusedListeners()
        {
            // C# events stack, so registering twice without unregistering would run the handler
            // twice per touch.
            list_legal.ItemTouchEnd += LegalItemTouchEndHandler;
        }

        public void UnregisterFocusedListeners()
        {
            list_legal.ItemTouchEnd -= LegalItemTouchEndHandler;
        }

        #region Create Item

        /// <summary>
        /// The index is cast straight to AboutItem, so button order follows the enum's numeric
        /// values. An index with no matching case yields an unlabelled button at the default
        /// position. Buttons form two rows: Privacy, Terms and EULA at X 185, 840 and 1495 with the
        /// default Y, then ParentalInfo and Credits at X 185 and 840 with Y 150.
        /// </summary>
        private DisplayObject LegalItemCreateHandler(int itemIndex, object[] args)
        {
            SimpleButton item = new SimpleButton(commonButton.btn_large);
            item.Name = "btn_legal" + itemIndex;
            item.SfxTouchEnd = "sfx_ui_confirm";
            item.Textfield.Filters = TextColors.BasicShadow;

            AboutItem legalItem = (AboutItem)itemIndex;
            switch (legalItem)
            {
                case AboutItem.Privacy:
                    item.LabelID = "menu.settings_privacy_policy";
                    item.X = 185;
                    break;
                case AboutItem.Terms:
                    item.LabelID = "menu.settings_terms_of_use";
                    item.X = 840;
                    break;
                case AboutItem.EULA:
                    item.LabelID = "menu.settings_eula";
                    // The EULA label drops from size 50 to 35 only when Thai is the current
                    // language.
                    item.Textfield.FontSize = LocalizationManager.CurrentLanguage == LanguageInfo.Thai ? 35 : 50;
                    item.X = 1495;
                    break;
                case AboutItem.ParentalInfo:
                    item.LabelID = "menu.settings_parental_info";
                    item.X = 185;
                    item.Y = 150;
                    break;
                case AboutItem.Credits:
                    item.LabelID = "menu.settings_credits";
                    item.X = 840;
                    item.Y = 150;
                    break;
            }

            return item;
        }


        #endregion
        #region Handlers

        private void LegalItemTouchEndHandler(Object sender, ListViewItemEventArgs e)
        {
            // The same index-to-enum cast as in creation maps each touched button back to its
            // action.
            AboutItem item = (AboutItem)e.ItemIndex;
            
            switch (item)
            {
                case AboutItem.Privacy:
                    Stage.World.Browser.ShowPrivacyPolicy();
                    break;
                case AboutItem.Terms:
                    Stage.World.Browser.ShowTermsOfUse();
                    break;
                case AboutItem.EULA:
                    Stage.World.Browser.ShowEULA();
                    break;
                case AboutItem.ParentalInfo:
                    ShowParentalInfo();
                    break;
                case AboutItem.Credits:
                    // The push uses the menu stack stored by Init, so a touch before Init would
                    // fail here.
                    this.menuStack.Push(typeof(Credits), null);
                    break;
            }
        }

        /// <summary>
        /// The popup is added to the pop-up layer before its text is filled in and shown.
        /// </summary>
        private void ShowParentalInfo()
        {
            ParentalInfoPopUp popup = new ParentalInfoPopUp("menu.settings_parental_info");
            popup.Name = "mc_parentalInfoPopUp";
            rootManager.LayerPopUps.AddChild(popup);

            string text;
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android)
            {
                // On Android every "<br>" is replaced with a newline, so the split below finds
                // nothing to split. For example, "A<br>B" becomes one entry, "A\nB".
                text = LocalizationManager.FromStringID(LocalizationManager.FromStringID("android.HELP_PARENTAL_AND")).Replace("<br>", "\n");
            }
            else
            {
                // If CRM is null the component is null too, and the text without IAP restrictions
                // is used.
                GameCrmComponent crm = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
                if (crm != null && crm.HasIapLimitations())
                {
                    text = LocalizationManager.FromStringID(LocalizationManager.FromStringID("settings.parentalInfo"));
                }
                else
                {
                    text = LocalizationManager.FromStringID(LocalizationManager.FromStringID("settings.parentalInfo_no_IAP_restriction"));
                }
            }

            // On other platforms "A<br>B" splits into two entries, "A" and "B".
            popup.TextLines = text.Split(new string[] { "<br>" }, StringSplitOptions.None);

            popup.Show();
        }

        #endregion

        public void RefreshData()
        {
            // Each refresh makes the list length equal to the number of AboutItem values, which
            // drives how many times the list calls LegalItemCreateHandler.
            this.list_legal.ItemCount = Enum.GetValues(typeof(AboutItem)).Length;
            this.list_legal.MaxSelectableItems = 0;
        }

    }
}

/*
 * Shows a popup with a close button and a Facebook button that connects or disconnects the
 * account. Init builds the background, title, close button and Facebook button inside mc_content,
 * and sets the Facebook button's logged-in state from SettingBridge. While the popup has focus,
 * tapping the Facebook button starts a "snsConnect" throbber transaction and calls Login or Logout
 * on the bridge. The callback ends that transaction, reads the login state again and shows an
 * alert keyed by the result. Cancel pops the menu stack.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using UserInterface.Menus.Shop;
using UserInterface.Utilities;
using Ixtarex.Engine;
using UserInterface.Controls.GenericAlert;
using UserInterface.Bridges;
using Ixtarex.Util;
using UserInterface.Bridges.Setting;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Controls;

namespace UserInterface.Menus.HUD
{
    public partial class HUD : UserInterface.Components.MenuBase
    {
    }

namespace Controls
{
    /// <summary>
    /// Its layout is built in code in Init rather than read from the view named by ViewId.
    /// </summary>
    internal class CoppaLegalPlayerConnectFacebook : UserInterface.Components.PopUpMenu
    {
        #region Members                
        private Components.NineSliceBase mc_background;
        private Components.TextBase tf_title;      
        private UserInterface.Controls.CommonButtons.CloseButton btn_cancel;

        /// <summary>
        /// Its IsLoggedIn value decides whether a tap logs in or logs out.
        /// </summary>
        private UserInterface.Menus.Setting.Controls.SocialNetworkButton btn_facebook;
        #endregion Members
        
        #region Constructors
        
        public CoppaLegalPlayerConnectFacebook()
        {            
            TitleStrId = ""; //make title string empty, so that there is not 2 titles
            Name = "menu_connect_facebook";
            ViewId = "ui_connect_facebook";
        }

        #endregion Constructors

        /// <summary>
        /// Base.Init runs first, since the code below uses mc_blocker and mc_content.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // Tints the modal blocker behind the popup; BlockerAlpha then sets it to 90% opacity.
            UserInterface.Utilities.Colorize.Tint(mc_blocker, 0x1E2136, 100);
            BlockerAlpha = 0.9f;

            // A 1200 by 700 nine-slice panel with mouse input off, so it does not take touches
            // from the buttons added after it.
            mc_background = new Components.NineSliceBase(Assets.menuPopup.popup_strechable,1200,700,2);
            mc_background.MouseChildren = false;
            mc_background.MouseEnabled = false;
            mc_background.Name = "mc_background";
            this.mc_content.AddChild(mc_background);

            tf_title = new Components.TextBase();
            tf_title.Name = "tf_title";
			tf_title.X = 80;
			tf_title.Y = 78;
            tf_title.Width = 1050;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 0xEAECF6;
            tf_title.StringID = "menu.ageGating_coppa_popup_anniversary_2_title";            
            this.mc_content.AddChild(tf_title);

            btn_cancel = new UserInterface.Controls.CommonButtons.CloseButton();
            btn_cancel.Name = "btn_cancel";
            // Puts the close button against the background's right edge. If Width reports 1200 and
            // the button is 100 wide, X is 1100. Y is offset from the top by the button's own
            // height.
            btn_cancel.X = mc_background.Width - btn_cancel.Width;
            btn_cancel.Y = btn_cancel.Height;
            this.mc_content.AddChild(btn_cancel);            

            btn_facebook = new UserInterface.Menus.Setting.Controls.SocialNetworkButton(Assets.menuSettings.settings_icon_facebook);
            btn_facebook.Name = "btn_facebook";
            btn_facebook.ScaleX = 0.9f;
            btn_facebook.ScaleY = 0.9f;
            btn_facebook.X = 400;
            btn_facebook.Y =  340;
            btn_facebook.ConnectedStrId = "menu.settings_facebook_btn_already_connected";
            btn_facebook.DisconnectedStrId = "menu.settings_facebook_btn_connect";
            this.mc_content.AddChild(btn_facebook);
            // IsLoggedIn is read here and read again after each login or logout completes.
            btn_facebook.IsLoggedIn = Root.GetBridge<SettingBridge>().IsSocialNetworkLoggedIn(Sns.FB);

            // Called last in Init, after every child has been added.
            Center();
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// These subscriptions must match the ones removed in UnregisterFocusedListeners, or a
        /// handler could be added twice.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            btn_cancel.TouchEnd += CancelTouchEndHandler;
            btn_facebook.TouchEnd += FacebookTouchEndHander;
        }
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_cancel.TouchEnd -= CancelTouchEndHandler;
            btn_facebook.TouchEnd -= FacebookTouchEndHander;
        }  

        #region handlers

        /// <summary>
        /// Closes the popup without changing the Facebook connection.
        /// </summary>
        private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Pop();
        }

        /// <summary>
        /// IsLoggedIn can be null. Only an explicit false starts a login. Null and true both lead
        /// to Logout, so a tap while the state is unknown logs out. The throbber transaction
        /// started here is ended by whichever callback runs.
        /// </summary>
        private void FacebookTouchEndHander(object sender, TouchEventArgs touchEvent)
        {
            //show throbber before login begins
            Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin("snsConnect");
            //if facebook is already connected, disconnect it, else connect it
            if (btn_facebook.IsLoggedIn != null && btn_facebook.IsLoggedIn == false)
                Root.GetBridge<SettingBridge>().Login(Sns.FB, FacebookLoginCallback);
            else
                Root.GetBridge<SettingBridge>().Logout(Sns.FB, FacebookLogoutCallback);
        }

        /// <summary>
        /// The result's ToString text is appended to the alert body key, so each possible result
        /// needs its own "menu.settings_facebook_disconnect_body_" string.
        /// </summary>
        private void FacebookLogoutCallback(SnsResult obj)
        {
            //hide throbber when logout completed
            Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("snsConnect");
            // The button takes the state the bridge now reports, not one guessed from the result,
            // so it stays correct when the logout fails.
            btn_facebook.IsLoggedIn = Root.GetBridge<SettingBridge>().IsSocialNetworkLoggedIn(Sns.FB);

            //show generic alert with social network connection result
            Root.GetControl<GenericAlert>().Alert("menu.settings_facebook_disconnect_body_" + obj.ToString(), "menu.settings_facebook_disconnect_title", "menu.common_btn_ok"
                    , "menu.common_btn_cancel", null, false, false, null, null, true, true);
        }

        /// <summary>
        /// Mirrors FacebookLogoutCallback but uses the connect title and body keys. The result text
        /// is appended to the body key in the same way.
        /// </summary>
        private void FacebookLoginCallback(SnsResult obj)
        {
            //hide throbber when login completed
            Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("snsConnect");
            // The bridge is queried again here too, so a failed login leaves the button showing
            // the disconnected state.
            btn_facebook.IsLoggedIn = Root.GetBridge<SettingBridge>().IsSocialNetworkLoggedIn(Sns.FB);

            //show generic alert with social network connection result
            Root.GetControl<GenericAlert>().Alert("menu.settings_facebook_connect_body_" + obj.ToString(), "menu.settings_facebook_connect_title", "menu.common_btn_ok"
                    , "menu.common_btn_cancel", null, false, false, null, null, true, true);
        }

        #endregion 
        
    }
}
}

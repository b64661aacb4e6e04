/*
 * Shows a pop-up where the player picks one of two conflicting accounts, then passes that choice
 * back through the completion source that came with the menu push. OnPush stores the pushed
 * ConflictEventData. OnFocusIn hides both profile panels and asks SettingBridge for the
 * conflicting profile by its FedId. ProfileRequestCallback then fills the left panel from that
 * reply and the right panel from PlayerProfileBridge. Each of the three buttons starts a
 * "snsConnect" throbber transaction, sets one ConflictResolution on the stored completion source
 * and pops the menu. The fast-access members map field names to numeric tokens and read or write
 * fields by token.
 */
using System.Collections.Generic;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

using static Game.GameSocialComponent;
using static Ixtarex.Engine.SocialComponent;

using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Setting;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.Setting.Controls;


namespace UserInterface.Menus.Setting
{
    public class AccountConflict : PopUpMenu, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Set in OnPush only when the push parameter is a ConflictEventData, and cleared in
        /// Destroy. RefreshData and all three button handlers dereference it, so the menu must be
        /// pushed with that parameter before it gains focus or is tapped.
        /// </summary>
        private ConflictEventData _conflictData;

        #region Elements

        private CloseButton btn_cancel;
        private TextBase tf_title;
        private TextBase tf_desc;
        private AccountConflictItem mc_oldProfile;
        private AccountConflictItem mc_playerProfile;

        #endregion Elements

        /// <summary>
        /// Built on the first call to InternalLookupFastToken and shared by every instance. It maps
        /// each (type, field name) key to one of the tokens 1–6 that SetFastValue and GetFastValue
        /// switch on.
        /// </summary>
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        public AccountConflict()
        {
            Name = "menu_accountConflict";
            Mockup = "dh6_sns_conflict.png";
        }

        protected override void Init()
        {
            base.Init();
            // The 1330 by 930 background sets the popup's extent. The cancel button's X of 1330
            // minus its width aligns it to this right edge, so change both numbers together.
            var mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1330, 930, 2);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            // Children are added in this order, so later ones draw over earlier ones: the
            // background first, then the profile panels, the text, and the cancel button on top.
            this_mc_newProfile_mc();
            this_mc_oldProfile_mc();
            this_tf_desc_tf();
            this_tf_title_tf();
            this_btn_cancel_btn();

            Center();
        }

        #region Elements Creation

        protected void this_mc_newProfile_mc()
        {
            // The panel created with true sits on the right at X 694, and ProfileRequestCallback
            // fills it from the local player. The panel created with false, at X 80, shows the
            // conflicting account.
            mc_playerProfile = new AccountConflictItem(true);
            mc_playerProfile.Name = "mc_newProfile";
            mc_playerProfile.X = 694;
            mc_playerProfile.Y = 331;
            mc_content.AddChild(mc_playerProfile);
        }

        protected void this_mc_oldProfile_mc()
        {
            mc_oldProfile = new AccountConflictItem(false);
            mc_oldProfile.Name = "mc_oldProfile";
            mc_oldProfile.X = 80;
            mc_oldProfile.Y = 331;
            mc_content.AddChild(mc_oldProfile);
        }

        protected void this_tf_desc_tf()
        {
            // No StringID is set here, because RefreshData assigns the description key each time
            // the menu gains focus.
            tf_desc = new TextBase();
            tf_desc.Name = "tf_desc";
            tf_desc.X = 80;
            tf_desc.Y = 160;
            tf_desc.Width = 1170;
            tf_desc.Height = 140;
            tf_desc.FontName = "Roboto";
            tf_desc.FontSize = 30;
            tf_desc.TextColor = 0x8892c8;
            tf_desc.Multiline = true;
            mc_content.AddChild(tf_desc);
        }

        protected void this_tf_title_tf()
        {
            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.X = 80;
            tf_title.Y = 78;
            tf_title.Width = 1170;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 0xeaecf6;
            tf_title.StringID = "menu.settings_facebook_conflict_title";
            mc_content.AddChild(tf_title);
        }

        protected void this_btn_cancel_btn()
        {
            btn_cancel = new CloseButton();
            btn_cancel.Name = "btn_cancel";
            btn_cancel.X = 1330 - btn_cancel.Width;
            btn_cancel.Y = 0 + btn_cancel.Height;
            mc_content.AddChild(btn_cancel);
        }

        #endregion Elements Creation

        protected override void Destroy()
        {
            base.Destroy();

            // Drops the reference to the push parameter and its completion source once the menu is
            // torn down.
            _conflictData = null;
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            btn_cancel.TouchEnd += CancelTouchEndHandler;
            mc_oldProfile.ButtonAction.TouchEnd += OldProfileTouchEndHandler;
            mc_playerProfile.ButtonAction.TouchEnd += NewProfileTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            
            btn_cancel.TouchEnd -= CancelTouchEndHandler;
            mc_oldProfile.ButtonAction.TouchEnd -= OldProfileTouchEndHandler;
            mc_playerProfile.ButtonAction.TouchEnd -= NewProfileTouchEndHandler;
        }

        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // Any other parameter leaves _conflictData unchanged, which on a first push means it
            // stays null.
            if (e.Param != null && e.Param is ConflictEventData)
            {
                _conflictData = e.Param as ConflictEventData;
            }
            // Registered here and unregistered in OnPop, so the pair brackets the menu's time on
            // the stack.
            TutorialBridgeRef.RegisterExceptionTarget(this);
        }

        protected override void OnFocusIn(object sender, System.EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // The profile request is sent again every time the popup regains focus, not only on
            // the first push.
            RefreshData();
        }

        protected override void OnPop(object sender, System.EventArgs e)
        {
            TutorialBridgeRef.UnregisterExceptionTarget(this);
            base.OnPop(sender, e);
        }

        private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // All three handlers share this shape: begin the "snsConnect" throbber transaction,
            // resolve the completion source, then pop. They differ only in the value: Cancel here,
            // UseExisting for the left panel and UseLocal for the right one.
            Root.GetControl<Throbber>().TransactionBegin("snsConnect", null, true);
            _conflictData.CompletionSource.SetResult(ConflictResolution.Cancel);
            MenuStack.Pop();
        }

        private void OldProfileTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("snsConnect", null, true);
            _conflictData.CompletionSource.SetResult(ConflictResolution.UseExisting);
            MenuStack.Pop();
        }

        private void NewProfileTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("snsConnect", null, true);
            _conflictData.CompletionSource.SetResult(ConflictResolution.UseLocal);
            MenuStack.Pop();
        }
        
        private void RefreshData()
        {
            // Because the type is fixed here, the key built below is always
            // "menu.settings_facebook_conflict_body_ConflictPreviousLinked".
            ConflictType type = ConflictType.ConflictPreviousLinked;
            
            tf_desc.StringID = "menu.settings_facebook_conflict_body_" + type.ToString();
            
            // Both panels stay hidden until ProfileRequestCallback receives the conflicting
            // profile, so the pair only appears once both sides can be filled.
            mc_oldProfile.Visible = false;
            mc_playerProfile.Visible = false;
            // The conflicting account's FedId is cast to string for the request, and the reply is
            // delivered to ProfileRequestCallback.
            Root.GetBridge<SettingBridge>().GetConflictingProfile((string)_conflictData.Infos.ConflictingAccount.AccountInfo.FedId, ProfileRequestCallback);
        }
        
        private void ProfileRequestCallback(ProfileInfoResponse obj)
        {
            mc_oldProfile.Visible = true;
            mc_playerProfile.Visible = true;
            mc_oldProfile.Avatar = obj.ProfileInfo.Avatar;
            mc_oldProfile.PlayerName = obj.ProfileInfo.Name;
            mc_oldProfile.PlayerLevel = obj.ProfileInfo.Level;
            // Only the local panel shows level progress. The response supplies avatar, name and
            // level but no percent, while PlayerProfileBridge provides all four for the local
            // player.
            mc_oldProfile.ShowLevelPercent = false;

            PlayerProfileBridge pfBridge = Root.GetBridge<PlayerProfileBridge>();
            
            mc_playerProfile.Avatar = pfBridge.GetPlayerAvatar();
            mc_playerProfile.PlayerName = pfBridge.GetPlayerName();
            mc_playerProfile.PlayerLevel = pfBridge.GetPlayerLevel();
            mc_playerProfile.PlayerLevelPercent = pfBridge.GetPlayerLevelPercent();
            mc_playerProfile.ShowLevelPercent = true;
        }
        #region Fast Access
        /// <summary>
        /// At level 0 the token picks one of this class's six fields and casts the value to that
        /// field's type. A higher level is passed to the base class with one level removed. An
        /// unknown token at level 0 falls out of the switch and throws FastAccessException.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1:
                        _conflictData = (ConflictEventData) value;
                        return;
                    case 2:
                        btn_cancel = (CloseButton) value;
                        return;
                    case 3:
                        tf_title = (TextBase) value;
                        return;
                    case 4:
                        tf_desc = (TextBase) value;
                        return;
                    case 5:
                        mc_oldProfile = (AccountConflictItem) value;
                        return;
                    case 6:
                        mc_playerProfile = (AccountConflictItem) value;
                        return;
                    default:
                        break;
                }
            }
            else
            {
                base.InternalSetFastValue(token, level - 1, value);
                return;
            }

            throw new Ixtarex.Aspects.FastAccessException(token);
        }

        /// <summary>
        /// Reads use the same token numbers, the same level forwarding to the base class and the
        /// same exception as SetFastValue.
        /// </summary>
        object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1:
                        return _conflictData;
                    case 2:
                        return btn_cancel;
                    case 3:
                        return tf_title;
                    case 4:
                        return tf_desc;
                    case 5:
                        return mc_oldProfile;
                    case 6:
                        return mc_playerProfile;
                    default:
                        break;
                }
            }
            else
            {
                return base.InternalGetFastValue(token, level - 1);
            }

            throw new Ixtarex.Aspects.FastAccessException(token);
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls cannot
        /// build __FastAccessMap twice.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static new int InternalLookupFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>(6)
                                  {
                                      {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AccountConflict", "_conflictData"), 1},
                                      {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AccountConflict", "btn_cancel"), 2},
                                      {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AccountConflict", "tf_title"), 3},
                                      {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AccountConflict", "tf_desc"), 4},
                                      {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AccountConflict", "mc_oldProfile"), 5},
                                      {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.AccountConflict", "mc_playerProfile"), 6},
                                  };
            }

            int token;
            if (__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                // On a match, the field index stays in the low bits and the lookup level goes into
                // bits 24 and up. For example, "tf_title" at level 1 gives 3 | (1 << 24) =
                // 16777219.
                token |= level << 24;
            }
            else
            {
                // Keys not declared here are looked up in PopUpMenu's map with the level raised by
                // one. SetFastValue and GetFastValue later undo this by forwarding to the base
                // class with the level lowered by one.
                token = PopUpMenu.InternalLookupFastToken(fastTokenKey, level + 1);
            }

            return token;
        }
        #endregion Fast Access
    }
}

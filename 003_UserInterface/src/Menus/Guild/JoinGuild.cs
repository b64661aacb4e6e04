/*
 * Runs the screen where the player browses a list of clans, types a search, and joins the clan
 * picked from the list. Init builds every display object. OnFocusIn asks the clan component for
 * the default result set. The scrollable list then pulls each visible row through
 * GuildsItemDataHandler. Selecting a row copies its data into the info panel, and the panel's join
 * button sends the join request. The FromSearch flag is shared state: it chooses which of the
 * component's result sets the counts and rows come from, so it must be set before each search
 * request and must match the list's ItemCount. Each network call is wrapped in a Throbber
 * transaction whose key ("SearchGuild" or "JoinGuild") the matching callback closes.
 */
using Game;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Guild.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Vector2 = Ixtarex.Engine.UI.Flash.Geom.Vector2;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using Newtonsoft.Json.Linq;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Guild
{
    [FastAccessProvider]
    class JoinGuild : MenuBase
    {
        #region Members

        #region Game Data

        /// <summary>
        /// Looked up in Init by the profile's FedId and may be null; most handlers return early
        /// when it is.
        /// </summary>
        private GameClanComponent guildComponent;
        /// <summary>
        /// Passed to GetSearchedClanCount and GetSearchedClanAtIndex to pick a result set: true
        /// only after SearchTouchEndHandler starts a typed search, false for the default set
        /// requested on focus-in, on refresh, and in the fallback branches of both search
        /// callbacks.
        /// </summary>
        private bool FromSearch;

        #endregion

        #region Graphic data

        //SEARCH BAR
        private Sprite mc_searchHolder;
        private Sprite mc_searchBg;
        private Sprite mc_searchLabel;
        private TextBase tf_inputLabel;
        private TextBase tf_input;
        private SimpleButton btn_search;
        private SimpleButton btn_refresh;
        private TextBase tf_emptyList;

        //GUILD LIST

        private ScrollableListBase list_guildItems;

        /// <summary>
        /// Detail panel for the selected clan; its Data stays null until a row is selected or after
        /// an empty start, and JoinGuildEndTouchHandler does nothing while it is null.
        /// </summary>
        private GuildSearchInfo mc_guildInfo;

        /// <summary>
        /// Invisible touch target laid over the search field; its touches are forwarded to tf_input
        /// by HitzoneTouchEndHandler.
        /// </summary>
        private Sprite mc_inputHitzone;

        #endregion

        #endregion

        #region Methods

        #region Constructors

        /// <summary>
        /// Only sets identifiers; display objects are created later in Init, so fields are null
        /// before Init runs.
        /// </summary>
        public JoinGuild()
        {
            Name = "menu_guildJoin";
            TitleStrId = "guild.join_guild_title";
            ViewId = "menu_joinGuild";
        }
        #endregion

        #region Overrides of Menu
        protected override void Init()
        {
            base.Init();
            // May return null; Init itself never reads it, and the handlers below test it before
            // use.
            guildComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);

            #region GuildList

            // Rows are SearchGuildItem instances left empty here; their content is filled on
            // demand when the list raises ItemData.
            list_guildItems = new ScrollableListBase(
              ListStrategies.List_vertical,
              typeof(SearchGuildItem),
              new Rectangle(-3f, -3f, 1955f, 878f),
              new Rectangle(0f, 0f, 1952f, 875f),
              itemScale: 1f
              , indexIncrement: 1, verticalSpacing: 28f
              , horizontalSpacing: 0
              , looped: false
              , toNearestMultiplier: 0.1f
              , valueToValueMultiplier: 0.1f
              , throwMultiplier: 0.75f
              , elasticBoundsDistance: 20f);

            list_guildItems.Name = "list_guildItems";
            list_guildItems.X = 48;
            list_guildItems.Y = 330;
            // The mask is narrower than the list's own rectangles so rows clip before the info
            // panel: its right edge sits at 48 + (-40 + 1555) = 1563, just left of mc_guildInfo at
            // X 1575.
            list_guildItems.AddMask(new Rectangle(-40f, -20f, 1555f, 875f));
            // Starts transparent; OnPush fades it in.
            list_guildItems.Alpha = 0;

            AddChild(list_guildItems);

            #endregion

            #region EmptyList
            // Hidden by default and shown only by searchCallBackAtStart when the default set comes
            // back empty; no code in this class hides it again.
            tf_emptyList = new TextBase();
            tf_emptyList.Name = "tf_emptyList";
            tf_emptyList.X = 480;
            tf_emptyList.Y = 670;
            tf_emptyList.Visible = false;
            tf_emptyList.FontSize = 50;
            tf_emptyList.FontName = "Roboto";
            tf_emptyList.Width = 600;
            tf_emptyList.StringID = "guild.recommended_guild_void";
            AddChild(tf_emptyList);
            #endregion

            #region SearchBar
            mc_searchHolder = new Sprite();
            mc_searchHolder.Name = "mc_searchHolder";
            mc_searchHolder.Y = 10f;
            // Starts transparent and 10 px low; OnPush tweens it to Alpha 1 and Y 0, so it slides
            // up as it appears.
            mc_searchHolder.Alpha = 0;
            AddChild(mc_searchHolder);

            mc_searchBg = Draw.DrawRectangle(0, 0, 920, 89, 0xFFFFFF);
            mc_searchBg.Name = "mc_searchBg";

            mc_searchBg.X = 48f;
            mc_searchBg.Y = 176f;

            mc_searchHolder.AddChild(mc_searchBg);

            btn_search = new SimpleButton(commonButton.btn_large);
            btn_search.Name = "btn_search";
            btn_search.X = 1010f;
            btn_search.Y = 168f;
            btn_search.LabelID = "menu.social_btn_search";
            // Disabled until the field holds non-blank text; RefreshInputState toggles both flags
            // together.
            btn_search.MouseEnabled = btn_search.MouseChildren = false;

            mc_searchHolder.AddChild(btn_search);

            btn_refresh = new SimpleButton(commonButton.btn_square_small, true);
            btn_refresh.Name = "btn_refresh";

            BitmapBase icon_refresh = new BitmapBase(menuGuild.guild_icon_refresh);
            icon_refresh.Name = "mc_refreshIcon";
            icon_refresh.Center();
            icon_refresh.ScaleX = icon_refresh.ScaleY = 1.3f;

            btn_refresh.Content.AddChild(icon_refresh);

            btn_refresh.X = 1475f;
            btn_refresh.Y = 221f;
            btn_refresh.Width = 108;
            btn_refresh.Height = 103;

            mc_searchHolder.AddChild(btn_refresh);

            mc_searchLabel = new Sprite();
            mc_searchLabel.Name = "mc_searchLabel";
            mc_searchLabel.X = 94;
            mc_searchLabel.Y = 219;

            mc_searchLabel.MouseChildren = false;
            mc_searchLabel.MouseEnabled = false;

            tf_inputLabel = new TextBase();
            tf_inputLabel.Name = "tf_searchLabel";
            tf_inputLabel.FontName = "Roboto";
            tf_inputLabel.FontSize = 30;
            tf_inputLabel.TextColor = 0x5D6C9F;
            tf_inputLabel.X = 30;
            tf_inputLabel.StringID = "guild.search_for_guild";

            mc_searchLabel.AddChild(tf_inputLabel);

            BitmapBase searchIcon = new BitmapBase(menuGuild.guild_icon_search);
            searchIcon.Name = "mc_icon";
            searchIcon.Center();
            // Nudged 2 px down after Center to line up with the label text.
            searchIcon.Y = searchIcon.Y + 2;

            mc_searchLabel.AddChild(searchIcon);

            mc_searchHolder.AddChild(mc_searchLabel);

            tf_input = new TextBase();
            tf_input.Name = "tf_input";
            tf_input.FontName = "Roboto";
            tf_input.FontSize = 50;
            tf_input.TextColor = 0x3A3532;
            tf_input.Align = TextFormatAlign.Left;
            tf_input.X = 144;
            tf_input.Y = 198;
            tf_input.Width = 820;
            tf_input.Height = 39;
            // Caps a search query at 12 characters.
            tf_input.MaxChars = 12;
            tf_input.TextfieldType = TextfieldType.Input;
            mc_searchHolder.AddChild(tf_input);

            mc_inputHitzone = new Sprite();
            mc_inputHitzone.Name = "mc_inputHitzone";
            mc_inputHitzone.Graphics.BeginFill(0xff0000);
            // The rectangle is measured with GetBounds(this), so it is in this menu's coordinates
            // as they stand during Init, while the holder still sits at Y 10.
            mc_inputHitzone.Graphics.DrawRect(mc_searchBg.GetBounds(this));
            mc_inputHitzone.Graphics.EndFill();
            // Near-zero alpha keeps the fill from being seen over the field.
            mc_inputHitzone.Alpha = 0.001f;

            // Added last, so it is drawn above the label and tf_input inside the holder and
            // receives touches on that area first.
            mc_searchHolder.AddChild(mc_inputHitzone);


            #endregion

            #region GuildInfo
            mc_guildInfo = new GuildSearchInfo();

            mc_guildInfo.Name = "mc_guildInfo";

            mc_guildInfo.X = 1575;
            mc_guildInfo.Y = 340;
            // Stays transparent until a row selection replays its tween or searchCallBackAtStart
            // shows it empty.
            mc_guildInfo.Alpha = 0;

            AddChild(mc_guildInfo);
            #endregion

            // Destroy removes this same "guild_join_button" key.
            TutorialBridgeRef.RegisterTarget("guild_join_button", mc_guildInfo.JoinButton);
        }

        /// <summary>
        /// Subscriptions live only while the menu is focused; every one added here has its matching
        /// removal in UnregisterFocusedListeners, and any new one needs both.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            mc_guildInfo.JoinButton.TouchEnd += JoinGuildEndTouchHandler;

            list_guildItems.ItemData += GuildsItemDataHandler;
            list_guildItems.ItemSelect += GuildsItemSelectDataHandler;
            // Selection and deselection share one handler because it recomputes IsSelected from
            // SelectedIndex rather than trusting which event fired.
            list_guildItems.ItemDeselect += GuildsItemSelectDataHandler;

            // A stage-level capture, so it sees touches anywhere on the stage, not only on this
            // menu.
            Stage.CaptureTouchBegin += HitzoneTouchBeginHandler;
            mc_inputHitzone.TouchEnd += HitzoneTouchEndHandler;
            tf_input.TextChanged += InputTextChangedHandler;

            btn_search.TouchEnd += SearchTouchEndHandler;
            btn_refresh.TouchEnd += RefreshTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            mc_guildInfo.JoinButton.TouchEnd -= JoinGuildEndTouchHandler;

            list_guildItems.ItemData -= GuildsItemDataHandler;
            list_guildItems.ItemSelect -= GuildsItemSelectDataHandler;
            list_guildItems.ItemDeselect -= GuildsItemSelectDataHandler;

            Stage.CaptureTouchBegin -= HitzoneTouchBeginHandler;
            mc_inputHitzone.TouchEnd -= HitzoneTouchEndHandler;
            tf_input.TextChanged -= InputTextChangedHandler;
            btn_search.TouchEnd -= SearchTouchEndHandler;
            btn_refresh.TouchEnd -= RefreshTouchEndHandler;
        }

        protected override void Destroy()
        {
            base.Destroy();

            TutorialBridgeRef.UnregisterTarget("guild_join_button");
        }
        #endregion

        #region Handlers

        void HitzoneTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // Touches that land on the hitzone keep the field focused; any other touch on the
            // stage sends a focus-out to tf_input.
            if (touchEvent != null && touchEvent.Target as Sprite == mc_inputHitzone)
            {
                return;
            }

            tf_input.DispatchFocusOut(new FocusEventArgs());
        }

        void HitzoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // On iOS a synthetic click is sent to the text field; on other platforms focus-in is
            // dispatched to it directly.
            if (Ixtarex.Engine.PlatformInfo.CurrentPlatform == Ixtarex.Engine.PlatformInfo.PlatformType.IOS)
            {
                tf_input.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.CLICK, true, true, 0, false, default(Vector2), default(Vector2)));
            }
            else
            {
                tf_input.DispatchFocusIn(new FocusEventArgs());
            }
        }
        #endregion

        #region Handlers


        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // Opens the "SearchGuild" transaction that searchCallBackAtStart closes.
            if (guildComponent != null)
                Root.GetControl<Throbber>().TransactionBegin("SearchGuild", null, true);

            // Left empty, with no "input" key, unlike the dictionary SearchTouchEndHandler sends.
            Dictionary<string, object> dictionary_1 = new Dictionary<string, object>();

            // When the component is missing no throbber transaction is opened and no request is
            // made.
            FromSearch = false;
            // Whenever OnFocusIn runs, the default set is requested again and FromSearch is
            // cleared first, so the answer is read from the default set.
            guildComponent?.SearchClan(dictionary_1, searchCallBackAtStart);
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // Delays of 100 and 150 stagger the search bar and the list fades.
            TweenMax.To(mc_searchHolder, 200, new { Alpha = 1, Y = 0, Delay = 100 });
            TweenMax.To(list_guildItems, 200, new { Alpha = 1, Delay = 150 });
        }

        /// <summary>
        /// Placeholder shows and search is disabled when the trimmed text is empty, e.g. "   "
        /// trims to length 0, so the label is visible and btn_search ignores touches; "abc" hides
        /// the label and enables it.
        /// </summary>
        void RefreshInputState()
        {
            tf_inputLabel.Visible = tf_input.PlainText.Trim().Length == 0;
            btn_search.MouseEnabled = btn_search.MouseChildren = !tf_inputLabel.Visible;
        }

        /// <summary>
        /// Handles answers to a typed search; when it returns no clans it alerts the player and
        /// falls back to the default set instead of leaving the list empty.
        /// </summary>
        void searchCallBack(ClanOperationRequestResponse obj)
        {
            if (guildComponent == null) return;

            Root.GetControl<Throbber>().TransactionEnd("SearchGuild");
            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.OK:
                    // FromSearch is still true here when the request came from
                    // SearchTouchEndHandler, so this counts the search results.
                    int CountSearchClan = guildComponent.GetSearchedClanCount(FromSearch);
                    if (CountSearchClan > 0)
                    {
                        list_guildItems.ItemCount = CountSearchClan;
                        // The first row becomes the selected one.
                        list_guildItems.SelectedIndex = 0;
                    }
                    else
                    {
                        Root.GetControl<GenericAlert>().Alert("guild.search_guild_void", "menu.social_addfriend_error_search_empty_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                        FromSearch = false;
                        list_guildItems.ItemCount = guildComponent.GetSearchedClanCount(FromSearch);
                        list_guildItems.SelectedIndex = 0;
                    }
                    break;
                // On a connectivity failure only the timeout alert is shown; ItemCount and
                // FromSearch are left as they were.
                case UserInterfaceRequestResponse.RequestStatus.CONNECTIVITY:
                    Root.TimeoutAlert();
                    break;
                // Any other status reverts the list to the default set.
                default:
                    FromSearch = false;
                    list_guildItems.ItemCount = guildComponent.GetSearchedClanCount(FromSearch);
                    list_guildItems.SelectedIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Handles the answer to the default request from OnFocusIn; it also returns when Root is
        /// null, and on an empty result it shows tf_emptyList and an empty info panel instead of an
        /// alert.
        /// </summary>
        void searchCallBackAtStart(ClanOperationRequestResponse obj)
        {
            if (guildComponent == null || Root == null) return;

            Root.GetControl<Throbber>().TransactionEnd("SearchGuild");
            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.OK:
                    int CountSearchClan = guildComponent.GetSearchedClanCount(FromSearch);
                    if (CountSearchClan > 0)
                    {
                        list_guildItems.ItemCount = CountSearchClan;
                        list_guildItems.SelectedIndex = 0;
                    }
                    else
                    {
                        tf_emptyList.Visible = true;
                        FromSearch = false;
                        list_guildItems.ItemCount = 0;
                        // With Data null the join button's handler returns at once, so joining is
                        // off until a row exists.
                        mc_guildInfo.Data = null;
                        mc_guildInfo.Alpha = 1;
                        mc_guildInfo.RefreshDisplay();
                    }
                    break;
                case UserInterfaceRequestResponse.RequestStatus.CONNECTIVITY:
                    Root.TimeoutAlert();
                    break;
                default:
                    FromSearch = false;
                    list_guildItems.ItemCount = guildComponent.GetSearchedClanCount(FromSearch);
                    list_guildItems.SelectedIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Closes the "JoinGuild" transaction and turns the result into an alert; statuses other
        /// than OK, CONNECTIVITY and ERROR show nothing.
        /// </summary>
        void JoinClanCallack(ClanOperationRequestResponse obj)
        {

            if (Root == null)
                return;
            Root.GetControl<Throbber>().TransactionEnd("JoinGuild");
            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.OK:
                    // On success the alert's answer leads to ShowResultScreenCallback, which opens
                    // the clan screen.
                    Root.GetControl<GenericAlert>().Alert("guild.join_guild_confirmation", "guild.join_guild_title", "menu.common_btn_ok", "menu.common_btn_cancel", ShowResultScreenCallback);
                    break;
                case UserInterfaceRequestResponse.RequestStatus.CONNECTIVITY:
                    Root.GetControl<GenericAlert>().Alert("guild.join_guild_fail_timeout_body", "guild.recently_kicked_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    break;
                case UserInterfaceRequestResponse.RequestStatus.ERROR:
                    if (obj.ClanOperationResult == GameClanOperationResult.USER_IS_BANNED)
                    {
                        // Looks up the player's kick time in the selected clan's kicked-members
                        // object, falling back to DateTime.MinValue when there is no entry.
                        JObject bannedMembers = mc_guildInfo.Data.GetClanKickedMembers();
                        DateTime bannedTime = (DateTime)((bannedMembers[Root.Profile.FedId] != null) ? bannedMembers[Root.Profile.FedId]?.Value<DateTime>() : DateTime.MinValue);
                        // Remaining wait is kick time plus the clan's KickHours minus server time;
                        // e.g. kicked at 10:00 with KickHours 24 and server time 09:00 the next
                        // day gives 1 hour, passed to FormatTime as 3,600,000 ms.
                        TimeSpan canJoinIn = bannedTime.AddHours(guildComponent.GetClanSpecs().KickHours) - Root.Profile.GetServerTime();
                        String body = LocalizationManager.FromStringID("guild.recently_kicked_body") + "<br>" + LocalizationManager.FromStringID("menu.ultimateblitz_reset_label") + " " + TextUtilities.FormatTime(canJoinIn.TotalMilliseconds);
                        Root.GetControl<GenericAlert>().Alert(body, "guild.recently_kicked_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    }
                    else if (obj.ClanOperationResult == GameClanOperationResult.TARGET_NOT_FOUND)
                    {
                        Root.GetControl<GenericAlert>().Alert("guild.join_guild_fail_full_body", "guild.recently_kicked_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    }
                    else if (obj.ClanOperationResult == GameClanOperationResult.JOIN1_DENIED_KICKED_TOO_RECENT)
                    {
                        // This case takes the wait from the profile's NextAvailableClanJoin rather
                        // than from the clan's kicked list.
                        TimeSpan canJoinIn = Root.Profile.NextAvailableClanJoin - Root.Profile.GetServerTime();
                        String body = LocalizationManager.FromStringID("guild.recently_kicked_body") + "<br>" + LocalizationManager.FromStringID("menu.ultimateblitz_reset_label") + " " + TextUtilities.FormatTime(canJoinIn.TotalMilliseconds);
                        Root.GetControl<GenericAlert>().Alert(body, "guild.recently_kicked_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    }
                    else
                    {
                        Root.GetControl<GenericAlert>().Alert("guild.join_guild_error", "guild.recently_kicked_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    }

                    break;
            }
        }

        /// <summary>
        /// Pops every menu above the root class, then pushes GuildInfo; the alert answer in args is
        /// not read, which is why JoinGuildEndTouchHandler can call it with two nulls.
        /// </summary>
        private void ShowResultScreenCallback(object sender, PopUpAnswer args)
        {
            if (Root == null)
            {
                return;
            }

            var menuStack = MenuStack;
            menuStack?.PopAllAbove(Root.RootClass);

            menuStack?.Push(typeof(GuildInfo));
        }

        void JoinGuildEndTouchHandler(object sender, TouchEventArgs touchEvent)
        {
            // Does nothing until a clan is selected.
            if (guildComponent == null || mc_guildInfo.Data == null)
                return;

            // A player already in a clan skips the request and goes straight to the clan screen.
            if (guildComponent.HasClan)
            {
                ShowResultScreenCallback(null, null);
                return;
            }
            else
            {
                // The transaction is tied to the join button under the "JoinGuild" key that
                // JoinClanCallack closes.
                Root.GetControl<Throbber>().TransactionBegin("JoinGuild", mc_guildInfo.JoinButton, true);

                guildComponent.JoinClan(mc_guildInfo.Data.Id, JoinClanCallack);
            }
        }

        /// <summary>
        /// Fills a row for e.ItemIndex from the result set chosen by the current FromSearch, so
        /// ItemCount must have been set from that same set; each field calls GetSearchedClanAtIndex
        /// again with the same arguments.
        /// </summary>
        void GuildsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            if (guildComponent == null)
                return;

            SearchGuildItem item = e.DisplayItem as SearchGuildItem;
            item.Level = guildComponent.GetSearchedClanAtIndex(e.ItemIndex, FromSearch).GetClanLevel();
            item.Alias = guildComponent.GetSearchedClanAtIndex(e.ItemIndex, FromSearch).GetClanAlias();
            item.Data = guildComponent.GetSearchedClanAtIndex(e.ItemIndex, FromSearch);
            item.GuildBattleRating = guildComponent.GetSearchedClanAtIndex(e.ItemIndex, FromSearch).GetClanBattleRating();
            // Recomputed on every fill so a reused row does not keep an old highlight.
            item.IsSelected = list_guildItems.SelectedIndex == e.ItemIndex;
            item.RefreshDisplay();
        }

        /// <summary>
        /// Copies the row's fields into the info panel, then replays its entrance: reset to Alpha 0
        /// at Y 340 and tween to Alpha 1 at Y 330 over 300 with a 100 delay, a 10 px upward drift.
        /// </summary>
        void GuildsItemSelectDataHandler(object sender, ListViewItemEventArgs e)
        {
            SearchGuildItem item = e.DisplayItem as SearchGuildItem;
            if (item == null)
            {
                return;
            }

            item.IsSelected = list_guildItems.SelectedIndex == e.ItemIndex;

            mc_guildInfo.Alias = item.Alias;
            mc_guildInfo.Level = item.Level;
            mc_guildInfo.Data = item.Data;
            mc_guildInfo.GuildBattleRating = item.GuildBattleRating;
            mc_guildInfo.RefreshDisplay();

            mc_guildInfo.Alpha = 0.0f;
            mc_guildInfo.Y = 340;
            TweenMax.To(mc_guildInfo, 300, new { Alpha = 1, Y = 330, Delay = 100 });
        }

        /// <summary>
        /// Plays the confirm sound and hides the placeholder as soon as the field gains focus.
        /// </summary>
        void InputTextFocusInHandler(object sender, FocusEventArgs e)
        {
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
            tf_inputLabel.Visible = false;
        }

        void InputTextFocusOutHandler(object sender, FocusEventArgs e)
        {
            RefreshInputState();
        }

        void InputTextChangedHandler(object sender, EventArgs args)
        {
            RefreshInputState();
        }

        /// <summary>
        /// Sends the trimmed text under the "input" key; FromSearch is set to true before the
        /// request so searchCallBack counts the search results.
        /// </summary>
        void SearchTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (guildComponent == null || Root == null)
                return;

            // The transaction is tied to btn_search and closed by searchCallBack.
            Root.GetControl<Throbber>().TransactionBegin("SearchGuild", btn_search, true);

            FromSearch = true;

            Dictionary<string, object> dictionary_1 = new Dictionary<string, object>();

            dictionary_1["input"] = tf_input.PlainText.Trim();

            guildComponent.SearchClan(dictionary_1, searchCallBack);
        }

        void RefreshTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (guildComponent == null)
                return;

            // No request is made: the list is rebuilt from the default set the component already
            // holds, and the input text is cleared.
            FromSearch = false;
            list_guildItems.ItemCount = guildComponent.GetSearchedClanCount(FromSearch);
            list_guildItems.SelectedIndex = 0;

            this.tf_input.PlainText = " ";
            this.tf_input.Text = "";
        }


        #endregion
        #endregion
    }
}

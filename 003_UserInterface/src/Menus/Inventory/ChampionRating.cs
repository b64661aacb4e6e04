/*
 * Implements a pop-up menu for rating a champion, with two panels in one content sprite: a view
 * panel that lists the current rating percentages and a rate panel where the player picks a vote
 * and submits it. OnPush reads the champion, mode and obtained flag from the push parameters. Init
 * builds the whole display tree once. OnFocusIn then loads data through the profile bridge and
 * picks the starting panel. Submitting a vote runs through RateActionTouchEndHandler, the bridge's
 * asynchronous RateChampion and RateCallback, which either hands the result to a ChampionInventory
 * on the menu stack or refreshes this menu in place. A FastAccess token table exposes every field
 * and property by number.
 */
namespace UserInterface.Menus.Inventory
{
    using UserInterface;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using UserInterface.Bridges.PlayerProfile;
    using UserInterface.Components;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Controls.GenericAlert;
    using UserInterface.Controls.Throbber;
    using UserInterface.Managers;
    using UserInterface.Menus.Inventory.Controls;
    using Game;
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Controls.List;
    using Ixtarex.Engine.UI.Flash.Display;

    public class ChampionRating : PopUpMenu, IFastAccess
    {
        private PlayerProfileBridge _profileBridge;
        private CloseButton btn_close;
        private TextBase tf_title;
        private Sprite mc_rateChampion;
        private TextBase tf_rateInstruction;
        private ListBase list_ratingActions;
        private SimpleButton btn_backToRating;
        private SimpleButton btn_rateAction;
        private Sprite mc_viewRating;
        private TextBase tf_viewSubtitle;
        private ListBase list_viewRatings;
        private SimpleButton btn_exit;
        private SimpleButton btn_gotoRate;
        private Sprite mc_background;
        /// <summary>
        /// Built lazily by ResolveFastToken and shared by every instance; it maps a member key to
        /// its token, 1 through 19.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// True when the menu should open on the view panel rather than the rate panel, and when
        /// Back should return to the view panel instead of closing the menu.
        /// </summary>
        public bool ShowStats { get; set; }

        /// <summary>
        /// When false, RefreshData hides the button that leads from the view panel to the rate
        /// panel.
        /// </summary>
        public bool IsObtained { get; set; }

        public string ChampionID { get; set; }

        public HeroVote UserVote { get; set; }

        /// <summary>
        /// Share for each vote type, read by ViewRatingsItemDataHandler. An empty dictionary makes
        /// every row show zero.
        /// </summary>
        public Dictionary<HeroVote, float> Rating { get; set; }

        public ChampionRating()
        {
            this.Name = "menu_championRating";
        }

        /// <summary>
        /// Back goes to the view panel only if the menu has one to return to. A menu opened
        /// straight into rate mode has nothing to go back to, so Back closes it.
        /// </summary>
        private void BackToRatingTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.ShowStats)
            {
                this.SwitchMode(false);
            }
            else
            {
                base.MenuStack.Pop();
            }
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            base.MenuStack.Pop();
        }

        private void GotoRateTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.SwitchMode(true);
        }

        protected override void Destroy()
        {
            base.Destroy();
            this._profileBridge = null;
        }

        /// <summary>
        /// Token numbers must match the order of memberNames in ResolveFastToken. A nonzero level
        /// means the member belongs to an ancestor, so the call is passed to the base with one
        /// level fewer. An unknown token at level 0 throws.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.SetInheritedFastValue(token, level - 1, value);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        this._profileBridge = (PlayerProfileBridge)value;
                        return;

                    case 2:
                        this.btn_close = (CloseButton)value;
                        return;

                    case 3:
                        this.tf_title = (TextBase)value;
                        return;

                    case 4:
                        this.mc_rateChampion = (Sprite)value;
                        return;

                    case 5:
                        this.tf_rateInstruction = (TextBase)value;
                        return;

                    case 6:
                        this.list_ratingActions = (ListBase)value;
                        return;

                    case 7:
                        this.btn_backToRating = (SimpleButton)value;
                        return;

                    case 8:
                        this.btn_rateAction = (SimpleButton)value;
                        return;

                    case 9:
                        this.mc_viewRating = (Sprite)value;
                        return;

                    case 10:
                        this.tf_viewSubtitle = (TextBase)value;
                        return;

                    case 11:
                        this.list_viewRatings = (ListBase)value;
                        return;

                    case 12:
                        this.btn_exit = (SimpleButton)value;
                        return;

                    case 13:
                        this.btn_gotoRate = (SimpleButton)value;
                        return;

                    case 14:
                        this.mc_background = (Sprite)value;
                        return;

                    case 15:
                        this.ShowStats = (bool)value;
                        return;

                    case 0x10:
                        this.IsObtained = (bool)value;
                        return;

                    case 0x11:
                        this.ChampionID = (string)value;
                        return;

                    case 0x12:
                        this.UserVote = (HeroVote)value;
                        return;

                    case 0x13:
                        this.Rating = (Dictionary<HeroVote, float>)value;
                        return;
                }
                throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Mirror of SetFastValue, using the same token numbering and the same level handling.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.GetInheritedFastValue(token, level - 1);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        return this._profileBridge;

                    case 2:
                        return this.btn_close;

                    case 3:
                        return this.tf_title;

                    case 4:
                        return this.mc_rateChampion;

                    case 5:
                        return this.tf_rateInstruction;

                    case 6:
                        return this.list_ratingActions;

                    case 7:
                        return this.btn_backToRating;

                    case 8:
                        return this.btn_rateAction;

                    case 9:
                        return this.mc_viewRating;

                    case 10:
                        return this.tf_viewSubtitle;

                    case 11:
                        return this.list_viewRatings;

                    case 12:
                        return this.btn_exit;

                    case 13:
                        return this.btn_gotoRate;

                    case 14:
                        return this.mc_background;

                    case 15:
                        return this.ShowStats;

                    case 0x10:
                        return this.IsObtained;

                    case 0x11:
                        return this.ChampionID;

                    case 0x12:
                        return this.UserVote;

                    case 0x13:
                        return this.Rating;
                }
                throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Synchronized locks the method for all callers, so the shared map is built by only one
        /// thread and reads never see it half built.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int ResolveFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                const string typeKey = "[UserInterface.dll]UserInterface.Menus.Inventory.ChampionRating";
                // The position in this array sets the token: index 0 ("_profileBridge") becomes
                // token 1 and index 18 ("Rating") becomes token 19, matching the switch cases in
                // the get and set methods.
                string[] memberNames = new string[]
                {
                    "_profileBridge", "btn_close", "tf_title", "mc_rateChampion", "tf_rateInstruction",
                    "list_ratingActions", "btn_backToRating", "btn_rateAction", "mc_viewRating", "tf_viewSubtitle",
                    "list_viewRatings", "btn_exit", "btn_gotoRate", "mc_background", "ShowStats",
                    "IsObtained", "ChampionID", "UserVote", "Rating"
                };
                // 0x13 is 19, the number of member names, so the map is sized up front.
                Dictionary<FastTokenKey, int> map = new Dictionary<FastTokenKey, int>(0x13);
                for (int i = 0; i < memberNames.Length; i++)
                {
                    map[new FastTokenKey(typeKey, memberNames[i])] = i + 1;
                }
                __FastAccessMap = map;
            }
            int token;
            // Keys this class does not know are resolved by PopUpMenu with level + 1, so the
            // returned token records how far up the hierarchy the member lives.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = PopUpMenu.ResolvePopUpMenuFastToken(fastTokenKey, level + 1);
            }
            else
            {
                // A local hit puts the level in bits 24 and up, so one int carries both the token
                // and the level. For example, token 5 at level 1 becomes 5 | 0x1000000.
                token |= level << 24;
            }
            return token;
        }

        protected override void Init()
        {
            base.Init();
            // This X is temporary; the content is centred against the master size at the end of
            // Init, once all children exist.
            this.mc_content.X = 360f;
            base.ContentY = 174;
            // The 1000 by 650 background sets the size from which the buttons and text widths
            // below are placed.
            this.mc_background = new NineSliceBase(UserInterface.Assets.menuPopup.popup_strechable, 1000f, 650f, 2f);
            this.mc_background.Name = "mc_background";
            this.mc_content.AddChild(this.mc_background);
            this.mc_viewRating = new Sprite();
            this.mc_viewRating.Name = "mc_viewRating";
            this.mc_content.AddChild(this.mc_viewRating);
            this.btn_gotoRate = new SimpleButton(UserInterface.Assets.commonButton.btn_large, true);
            this.btn_gotoRate.Name = "btn_gotoRate";
            // With the 1000-wide background this is 750 - 30 = 720. The cancel button mirrors it
            // at 250 + 30 = 280, so the pair sits around the middle.
            this.btn_gotoRate.X = (this.mc_background.Width * 0.75f) - 30f;
            // Bottom-aligns the button with the background.
            this.btn_gotoRate.Y = this.mc_background.Height - this.btn_gotoRate.Height;
            this.btn_gotoRate.LabelID = "menu.champion_rating_goto_rate";
            this.mc_viewRating.AddChild(this.btn_gotoRate);
            this.btn_exit = new SimpleButton(UserInterface.Assets.commonButton.btn_large_red, true);
            this.btn_exit.Name = "btn_exit";
            // Copies the green button's bitmap size so both buttons match. Center and
            // RefreshTextField then relayout the button for the new size before it is positioned.
            this.btn_exit.AssetBackground.Bitmap.Width = this.btn_gotoRate.AssetBackground.Bitmap.Width;
            this.btn_exit.AssetBackground.Bitmap.Height = this.btn_gotoRate.AssetBackground.Bitmap.Height;
            this.btn_exit.Center();
            this.btn_exit.RefreshTextField();
            this.btn_exit.X = (this.mc_background.Width * 0.25f) + 30f;
            this.btn_exit.Y = this.mc_background.Height - this.btn_exit.Height;
            this.btn_exit.LabelID = "menu.common_btn_cancel";
            this.btn_exit.SfxTouchEnd = "sfx_ui_back";
            this.mc_viewRating.AddChild(this.btn_exit);
            this.list_viewRatings = new ListBase();
            this.list_viewRatings.Name = "list_viewRatings";
            this.list_viewRatings.X = 340f;
            this.list_viewRatings.Y = 230f;
            this.list_viewRatings.CreateItemFunction = new ListView.CreateItemDelegate(this.ViewRatingItemCreationHandler);
            // One list row per HeroVote name minus one; an enum with four names would give three
            // rows. Each row maps its index to a vote through GetRatingType.
            this.list_viewRatings.ItemCount = Enum.GetNames(typeof(HeroVote)).Length - 1;
            this.mc_viewRating.AddChild(this.list_viewRatings);
            this.tf_viewSubtitle = new TextBase();
            this.tf_viewSubtitle.Name = "tf_viewSubtitle";
            this.tf_viewSubtitle.X = 50f;
            this.tf_viewSubtitle.Y = 185f;
            this.tf_viewSubtitle.Width = this.mc_background.Width - 100f;
            this.tf_viewSubtitle.FontName = "BebasNeue";
            this.tf_viewSubtitle.FontSize = 35;
            this.tf_viewSubtitle.TextColor = 0xeaecf6;
            this.tf_viewSubtitle.StringID = "menu.champion_rating_subtitle";
            this.mc_viewRating.AddChild(this.tf_viewSubtitle);
            this.mc_rateChampion = new Sprite();
            this.mc_rateChampion.Name = "mc_rateChampion";
            this.mc_content.AddChild(this.mc_rateChampion);
            this.btn_rateAction = new SimpleButton(UserInterface.Assets.commonButton.btn_large, true);
            this.btn_rateAction.Name = "btn_rateAction";
            this.btn_rateAction.X = (this.mc_background.Width * 0.75f) - 30f;
            this.btn_rateAction.Y = this.mc_background.Height - this.btn_rateAction.Height;
            this.btn_rateAction.LabelID = "menu.champion_rating_rate";
            this.btn_rateAction.SfxTouchEnd = "sfx_ui_confirm";
            this.mc_rateChampion.AddChild(this.btn_rateAction);
            this.btn_backToRating = new SimpleButton(UserInterface.Assets.commonButton.btn_large_red, true);
            this.btn_backToRating.Name = "btn_backToRating";
            this.btn_backToRating.AssetBackground.Bitmap.Width = this.btn_rateAction.AssetBackground.Bitmap.Width;
            this.btn_backToRating.AssetBackground.Bitmap.Height = this.btn_rateAction.AssetBackground.Bitmap.Height;
            this.btn_backToRating.Center();
            this.btn_backToRating.RefreshTextField();
            this.btn_backToRating.X = (this.mc_background.Width * 0.25f) + 30f;
            this.btn_backToRating.Y = this.mc_background.Height - this.btn_backToRating.Height;
            this.btn_backToRating.LabelID = "menu.common_btn_cancel";
            this.btn_backToRating.SfxTouchEnd = "sfx_ui_back";
            this.mc_rateChampion.AddChild(this.btn_backToRating);
            this.list_ratingActions = new ListBase();
            this.list_ratingActions.Name = "list_ratingActions";
            this.list_ratingActions.X = 630f;
            this.list_ratingActions.Y = 270f;
            // With this set, tapping the selected row deselects it. That fires
            // RatingActionItemDeselectHandler and disables the submit button again.
            this.list_ratingActions.DeselectWhenSelected = true;
            this.list_ratingActions.CreateItemFunction = new ListView.CreateItemDelegate(this.RatingActionItemCreationHandler);
            this.list_ratingActions.ItemCount = Enum.GetNames(typeof(HeroVote)).Length - 1;
            this.list_ratingActions.SfxItemSelect = "sfx_ui_item_select";
            this.mc_rateChampion.AddChild(this.list_ratingActions);
            this.tf_rateInstruction = new TextBase();
            this.tf_rateInstruction.Name = "tf_rateInstruction";
            this.tf_rateInstruction.X = 50f;
            this.tf_rateInstruction.Y = 200f;
            this.tf_rateInstruction.Width = this.mc_background.Width - 100f;
            this.tf_rateInstruction.FontName = "Roboto";
            this.tf_rateInstruction.FontSize = 35;
            this.tf_rateInstruction.TextColor = 0x8892c8;
            this.mc_rateChampion.AddChild(this.tf_rateInstruction);
            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.X = 30f;
            this.tf_title.Y = 82f;
            this.tf_title.Width = this.mc_background.Width - 60f;
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 80;
            this.tf_title.TextColor = 0xeaecf6;
            this.mc_content.AddChild(this.tf_title);
            this.btn_close = new CloseButton();
            this.btn_close.Name = "btn_close";
            this.btn_close.X = 1245f;
            this.btn_close.Y = 85f;
            this.btn_close.SfxTouchEnd = "sfx_ui_back";
            this.btn_close.AssetBackground.ScaleX = this.btn_close.AssetBackground.ScaleY = 1f;
            // Centres the content in the master area: a 1000-wide content in a 1920-wide master
            // gets X = 460.
            this.mc_content.X = (UserInterface.Config.Global.Master.Width - this.mc_content.Width) * 0.5f;
            this.mc_content.Y = (UserInterface.Config.Global.Master.Height - this.mc_content.Height) * 0.5f;
            // Every data load and vote goes through this bridge; Destroy releases it.
            this._profileBridge = Root.GetBridge<PlayerProfileBridge>();
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // Data loads only when marked stale, so returning focus does not reset the panel or
            // selection the player is on. ShowStats true opens the view panel; false opens the
            // rate panel.
            if (!base.IsDataUpToDate)
            {
                this.RefreshData();
                this.SwitchMode(!this.ShowStats);
                base.IsDataUpToDate = true;
            }
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // The `is` test alone already rejects null. Without valid parameters there is no
            // champion to show, so the player gets an alert and the menu removes itself.
            if ((e.Param != null) && (e.Param is ChampionRatingParams))
            {
                ChampionRatingParams param = e.Param as ChampionRatingParams;
                this.ChampionID = param.HeroID;
                this.ShowStats = param.ShowStats;
                this.IsObtained = param.IsObtained;
            }
            else
            {
                Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("No champion selected.", "Error", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
                base.MenuStack.Pop();
            }
        }

        private void RateActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The once-a-day limit is checked locally before any request is made.
            if (this._profileBridge.CanVoteToday(this.ChampionID))
            {
                // Blocks input on the rate button until RateCallback ends the transaction, which
                // must use the same "RateChampion" key.
                Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin("RateChampion", this.btn_rateAction, true);
                // The selected row index becomes a vote type through the same GetRatingType
                // mapping used to build the rows.
                this._profileBridge.RateChampion(this.ChampionID, PlayerProfileBridge.GetRatingType(this.list_ratingActions.SelectedIndex), new Action<PlayerProfileComponent.VoteResult>(this.RateCallback));
            }
            else
            {
                Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("menu.champion_rating_error_once_per_day", "menu.champion_rating_error_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
            }
        }

        /// <summary>
        /// The submit button is usable only while a vote row is selected; this handler and the
        /// select handler below keep the two in step.
        /// </summary>
        private void RatingActionItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as ChampionRatingActionItem).IsSelected = false;
            this.btn_rateAction.MouseEnabled = false;
        }

        private void RatingActionItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as ChampionRatingActionItem).IsSelected = true;
            this.btn_rateAction.MouseEnabled = true;
        }

        private DisplayObject RatingActionItemCreationHandler(int itemIndex, object[] args)
        {
            // Rows are laid out leftward from the list origin, 200 apart: row 0 at 0, row 2 at
            // -400.
            return new ChampionRatingActionItem(PlayerProfileBridge.GetRatingType(itemIndex)) { 
                Name = "item" + itemIndex,
                X = -200 * itemIndex,
                IsSelected = false,
                IgnoreSpamDisable = true
            };
        }

        /// <summary>
        /// Listeners are attached only while the menu has focus. UnregisterFocusedListeners must
        /// remove exactly this set, or handlers pile up each time focus returns.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            this.btn_exit.TouchEnd += new TouchEventHandler(this.CloseTouchEndHandler);
            this.btn_close.TouchEnd += new TouchEventHandler(this.CloseTouchEndHandler);
            this.btn_gotoRate.TouchEnd += new TouchEventHandler(this.GotoRateTouchEndHandler);
            this.btn_rateAction.TouchEnd += new TouchEventHandler(this.RateActionTouchEndHandler);
            this.btn_backToRating.TouchEnd += new TouchEventHandler(this.BackToRatingTouchEndHandler);
            this.list_viewRatings.ItemData += new ItemDataDelegate(this.ViewRatingsItemDataHandler);
            this.list_ratingActions.ItemSelect += new ItemSelectDelegate(this.RatingActionItemSelectHandler);
            this.list_ratingActions.ItemDeselect += new ItemDeselectDelegate(this.RatingActionItemDeselectHandler);
        }

        private void RateCallback(PlayerProfileComponent.VoteResult obj)
        {
            // The throbber transaction is ended first, so input is unblocked whatever the outcome.
            Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("RateChampion");
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
            {
                Root.TimeoutAlert(false, null, null);
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                // Records the vote in the local profile so later reads see it without a new fetch.
                this._profileBridge.Profile.Vote(obj.HeroId, obj.HeroVote);
                // When the inventory menu is on the stack, it is marked stale and told the new
                // vote, and this menu closes. The vote is read from the list selection, which
                // still holds the value that was sent. Otherwise this menu reloads and shows the
                // view panel with the new numbers.
                ChampionInventory inventory = base.MenuStack.GetMenuByType(typeof(ChampionInventory)) as ChampionInventory;
                if (inventory != null)
                {
                    inventory.IsDataUpToDate = false;
                    base.MenuStack.Pop();
                    inventory.UpdateRating(PlayerProfileBridge.GetRatingType(this.list_ratingActions.SelectedIndex));
                }
                else
                {
                    this.RefreshData();
                    this.SwitchMode(false);
                }
            }
            else
            {
                // Every status other than Timeout and OK is reported as an offline transaction
                // error.
                Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("menu.error_transaction_offline_body", "menu.error_transaction_offline_title_ratings", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
            }
        }

        private void RefreshData()
        {
            // UserVote and Rating must be set before the DisplayList calls, because rebuilding the
            // view list runs ViewRatingsItemDataHandler, which reads Rating.
            this.UserVote = this._profileBridge.GetUserRating(this.ChampionID);
            this.Rating = this._profileBridge.GetChampionRating(this.ChampionID);
            // The champion name is passed as a string ID built from ChampionID, for the
            // localization manager to resolve.
            this.tf_rateInstruction.Text = LocalizationManager.ParseStringID("menu.champion_rating_instruction", new object[] { "champions.name_" + this.ChampionID });
            this.list_viewRatings.DisplayList();
            this.list_ratingActions.DisplayList();
            // The button state is taken from the selection left after the rebuild, and only then
            // is the selection moved to the player's existing vote.
            this.btn_rateAction.MouseEnabled = this.list_ratingActions.SelectedIndex >= 0;
            this.list_ratingActions.SelectedIndex = PlayerProfileBridge.GetRatingIndex(this.UserVote);
            // A player with no vote yet sees the plain rate label; one who has voted sees the
            // other label.
            if (this.UserVote == HeroVote.None)
            {
                this.btn_rateAction.LabelID = "menu.champion_rating_rate";
            }
            else
            {
                this.btn_rateAction.LabelID = "menu.champion_rating_goto_rate";
            }
            // Hides the route to the rate panel and moves the cancel button to half the background
            // width (500). Nothing here shows the button again, so this depends on a fresh
            // instance for each champion.
            if (!this.IsObtained)
            {
                this.btn_gotoRate.Visible = false;
                this.btn_exit.X = this.mc_background.Width * 0.5f;
            }
        }

        /// <summary>
        /// Shows exactly one of the two panels and sets the matching title; true shows the rate
        /// panel.
        /// </summary>
        private void SwitchMode(bool isAction)
        {
            if (isAction)
            {
                this.tf_title.StringID = "menu.champion_rating_title_action";
                this.mc_rateChampion.Visible = true;
                this.mc_viewRating.Visible = false;
            }
            else
            {
                this.tf_title.StringID = "menu.champion_rating_title_view";
                this.mc_rateChampion.Visible = false;
                this.mc_viewRating.Visible = true;
            }
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            // Removing a new delegate instance works because C# delegate equality compares target
            // and method.
            this.btn_exit.TouchEnd -= new TouchEventHandler(this.CloseTouchEndHandler);
            this.btn_close.TouchEnd -= new TouchEventHandler(this.CloseTouchEndHandler);
            this.btn_gotoRate.TouchEnd -= new TouchEventHandler(this.GotoRateTouchEndHandler);
            this.btn_rateAction.TouchEnd -= new TouchEventHandler(this.RateActionTouchEndHandler);
            this.btn_backToRating.TouchEnd -= new TouchEventHandler(this.BackToRatingTouchEndHandler);
            this.list_viewRatings.ItemData -= new ItemDataDelegate(this.ViewRatingsItemDataHandler);
            this.list_ratingActions.ItemSelect -= new ItemSelectDelegate(this.RatingActionItemSelectHandler);
            this.list_ratingActions.ItemDeselect -= new ItemDeselectDelegate(this.RatingActionItemDeselectHandler);
        }

        private DisplayObject ViewRatingItemCreationHandler(int itemIndex, object[] args)
        {
            // Rows stack downward 82 units apart: row 0 at Y 0, row 3 at Y 246.
            return new ChampionRatingItem(PlayerProfileBridge.GetRatingType(itemIndex)) { 
                Name = "item_" + itemIndex,
                X = 0f,
                Y = 82 * itemIndex
            };
        }

        private void ViewRatingsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ChampionRatingItem displayItem = e.DisplayItem as ChampionRatingItem;
            // An empty rating dictionary means no data, so every row shows zero. Otherwise each
            // row looks up its vote type directly.
            if (this.Rating.Count != 0)
            {
                displayItem.Percent = this.Rating[PlayerProfileBridge.GetRatingType(e.ItemIndex)];
            }
            else
            {
                displayItem.Percent = 0f;
            }
        }
    }
}

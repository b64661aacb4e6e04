/*
 * Shows the missions page of the journal, one chapter of challenges at a time, in a grid fed by
 * ChallengeBridge. When focus returns and the data is stale, the bridge re-parses its raw data and
 * the current chapter is picked. Each list then pulls every challenge from the bridge through its
 * ItemData event, using the chapter index and the item index. Two lists take turns: to page, the
 * neighbouring chapter is loaded into list_items2 and both lists slide. When the slide ends, the
 * list references and chapter indices swap, so list_items1 holds the chapter on screen again.
 * Debug buttons follow the profile's cheat flag.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Game;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using UserInterface.Assets;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Menus.Challenge.Controls;
using UserInterface.Menus.Help;
using UserInterface.Utilities;


namespace UserInterface.Menus.Challenge
{
    public class Challenge : JournalMenu
    {
        /// <summary>
        /// Source of all chapter and challenge data; fetched in Init and cleared in Destroy, so
        /// every handler assumes Init has run.
        /// </summary>
        private ChallengeBridge _challengeBridge;

        /// <summary>
        /// Zero-based chapter shown in list_items1; the title shows it plus one.
        /// </summary>
        private int _chapterIndex;
        /// <summary>
        /// Chapter loaded into list_items2 while paging; swapped with _chapterIndex when the slide
        /// ends.
        /// </summary>
        private int _nextChapterIndex;

        private PlaceholderButton btn_debugCompleteActive;
        private PlaceholderButton btn_debugCompleteActiveX8;
        private PlaceholderButton btn_debugClaimAll;
        /// <summary>
        /// The two list fields swap objects after each page turn, so neither name is tied to one
        /// list instance.
        /// </summary>
        private ScrollableListBase list_items1;
        private ScrollableListBase list_items2;
        private SimpleButton btn_prev;
        private SimpleButton btn_next;
        private ListBase list_pageIndicator;
        private SimpleButton btn_hint;
        /// <summary>
        /// Number of debug completion requests still to send; each response lowers it by one, and
        /// the view refreshes when it reaches zero.
        /// </summary>
        private int _debugCompleteLoopCnt;

        /// <summary>
        /// Set once the item of the unclaimed challenge has been given a pulse; items bound after
        /// that get no new pulse. Cleared only when data is re-fetched on focus-in.
        /// </summary>
        private bool _pulseDisplayed;

        public Challenge()
        {
            this.Name = "menu_challenge";
            this.TitleStrId = "menu.missions_title";

            this.Mockup = "dh6_missions_02.png";
            this.ViewId = "menu_challenge";
            this.Tab = JournalTab.Missions;
        }

        /// <summary>
        /// Builds both chapter lists, the page indicator, the two arrows, the hidden debug buttons
        /// and the hint button, and registers the tutorial targets.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            this._challengeBridge = this.Root.GetBridge<ChallengeBridge>();

            this.list_items1 = this.CreateList();
            this.list_items1.Name = "list_items1";

            this.list_items2 = this.CreateList();
            this.list_items2.Name = "list_items2";

            this.AddChild(this.list_items1);
            this.AddChild(this.list_items2);

            // The second list exists only to hold the incoming chapter during a slide.
            this.list_items2.Visible = false;

            this.list_pageIndicator = new ListBase();
            this.list_pageIndicator.Name = "list_pageIndicator";
            this.list_pageIndicator.X = 1180f;
            this.list_pageIndicator.Y = 173f;

            this.list_pageIndicator.CreateItemFunction = new CreateItemDelegate(PageIndicatorCreateHandler);
            this.list_pageIndicator.Visible = false;

            this.AddChild(this.list_pageIndicator);

            this.btn_prev = new SimpleButton(menuMissions.mission_icon_arrow, true);
            this.btn_prev.Name = "btn_prev";
            this.btn_prev.X = 80;
            this.btn_prev.Y = 585;

            this.btn_prev.SfxTouchEnd = "sfx_ui_move";

            this.AddChild(this.btn_prev);

            this.btn_next = new SimpleButton(menuMissions.mission_icon_arrow, true);
            this.btn_next.Name = "btn_next";
            // Uses the same arrow asset as btn_prev, turned 180 degrees to point the other way.
            this.btn_next.RotationZ = 180;
            this.btn_next.X = 1968;
            this.btn_next.Y = 585;
            this.btn_next.SfxTouchEnd = "sfx_ui_move";

            this.AddChild(this.btn_next);

            this.btn_debugClaimAll = new PlaceholderButton();
            this.btn_debugClaimAll.Name = "btn_debugClaimAll";
            // The chained assignment gives ScaleX and ScaleY the same 0.6 value.
            this.btn_debugClaimAll.ScaleX = 
            this.btn_debugClaimAll.ScaleY = 0.6f;
            this.btn_debugClaimAll.X = 1280;
            this.btn_debugClaimAll.Y = 130;
            this.btn_debugClaimAll.Label = "Claim All";
            // All three debug buttons start hidden; OnFocusIn sets their visibility from
            // Profile.ShowCheatMenus each time the menu gains focus.
            this.btn_debugClaimAll.Visible = false;
            this.AddChild(this.btn_debugClaimAll);

            this.btn_debugCompleteActive = new PlaceholderButton();
            this.btn_debugCompleteActive.Name = "btn_debug";
            this.btn_debugCompleteActive.ScaleX =
                this.btn_debugCompleteActive.ScaleY = 0.6f;
            this.btn_debugCompleteActive.X = 1540;
            this.btn_debugCompleteActive.Y = 130;
            this.btn_debugCompleteActive.Label = "Complete active";
            this.btn_debugCompleteActive.Visible = false;
            this.AddChild(this.btn_debugCompleteActive);

            this.btn_debugCompleteActiveX8 = new PlaceholderButton();
            this.btn_debugCompleteActiveX8.Name = "btn_debugX8";
            this.btn_debugCompleteActiveX8.ScaleX =
                this.btn_debugCompleteActiveX8.ScaleY = 0.6f;
            this.btn_debugCompleteActiveX8.X = 1800;
            this.btn_debugCompleteActiveX8.Y = 130;
            this.btn_debugCompleteActiveX8.Label = "Complete x8";
            this.btn_debugCompleteActiveX8.Visible = false;
            this.AddChild(this.btn_debugCompleteActiveX8);

            this.btn_hint = new SimpleButton(commonButton.button_help, true);
            this.btn_hint.Name = "btn_hint";
            this.btn_hint.X = 1980;
            this.btn_hint.Y = 175;
            // Visible only when at least one hint description id exists for "missions"; if DescID
            // is null, the lifted comparison is false and the button stays hidden.
            btn_hint.Visible = LocalizationManager.GetHintStringIdsList("missions").DescID?.Count > 0;
            this.AddChild(btn_hint);

            // These targets are bound to the list object list_items1 holds at this moment, not to
            // the field, with the given offsets.
            TutorialBridgeRef.RegisterTarget("challenge_listbtn_start", list_items1, 70, 125);
            TutorialBridgeRef.RegisterTarget("challenge_listbtn_claim", list_items1, 0, 125);
        }

        /// <summary>
        /// Removes the two tutorial targets added in Init and drops the bridge reference.
        /// </summary>
        protected override void Destroy()
        {
            base.Destroy();

            TutorialBridgeRef.UnregisterTarget("challenge_listbtn_start");

            TutorialBridgeRef.UnregisterTarget("challenge_listbtn_claim");
            this._challengeBridge = null;


        }

        /// <summary>
        /// Builds one non-scrolling grid of ChallengeItem displays, clipped by a 1786 by 955
        /// rectangle mask, and returns it.
        /// </summary>
        private ScrollableListBase CreateList()
        {
            // The mask sprite ignores input so touches pass through to the items beneath it.
            Sprite tempSprite = Draw.DrawRectangle(1786, 955, 0);
            tempSprite.Name = "mc_mask";
            tempSprite.X = 132;
            tempSprite.Y = 100;
            tempSprite.MouseChildren = false;
            tempSprite.MouseEnabled = false;

            ScrollableListBase result = new ScrollableListBase(ListStrategies.Grid, typeof(ChallengeItem), new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, 1500, 900), new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, 1500, 900), 1, 4, 33, 20);
            result.X = 142;
            result.Y = 150;
            // Scrolling is off, so the arrow buttons are the only way to move between chapters.
            result.IsScrollable = false;
            result.PreventsTouchEndPropagation = false;
            // Zero selectable items means touching a card selects nothing; the card's own controls
            // handle the touch.
            result.MaxSelectableItems = 0;
            result.AddChild(tempSprite);
            result.Mask = tempSprite;
            base.AddChild(result);

            Sprite background = new Sprite();
            background.Name = "mc_background";
            background.MouseChildren = false;
            background.MouseEnabled = false;
            // Inserted at index 0 so it is drawn behind every item.
            result.AddChildAt(background, 0);

            return result;
        }
        
        /// <summary>
        /// Handlers are attached only while the menu has focus; each one added here must also be
        /// removed in UnregisterFocusedListeners.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            this.list_items1.ItemData += this.ItemsListItemDataHandler;
            this.list_items2.ItemData += this.ItemsListItemDataHandler;
            this.list_pageIndicator.ItemData += this.PageIndicatorItemDataHandler;

            this.btn_next.TouchEnd += this.NextBtnTouchEndHandler;
            this.btn_prev.TouchEnd += this.PrevBtnTouchEndHandler;
            this.btn_debugCompleteActive.TouchEnd += this.DebugCompleteActiveHandler;
            this.btn_debugCompleteActiveX8.TouchEnd += this.DebugCompleteActiveX8Handler;
            this.btn_debugClaimAll.TouchEnd += this.DebugClaimAllTouchEndHandler;
            this.btn_hint.TouchEnd += this.HelpTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            this.list_items1.ItemData -= this.ItemsListItemDataHandler;
            this.list_items2.ItemData -= this.ItemsListItemDataHandler;
            this.list_pageIndicator.ItemData -= this.PageIndicatorItemDataHandler;

            this.btn_next.TouchEnd -= this.NextBtnTouchEndHandler;
            this.btn_prev.TouchEnd -= this.PrevBtnTouchEndHandler;
            this.btn_debugCompleteActive.TouchEnd -= this.DebugCompleteActiveHandler;
            this.btn_debugCompleteActiveX8.TouchEnd -= this.DebugCompleteActiveX8Handler;
            this.btn_debugClaimAll.TouchEnd -= this.DebugClaimAllTouchEndHandler;
            this.btn_hint.TouchEnd -= this.HelpTouchEndHandler;
        }

        /// <summary>
        /// Reloads only when IsDataUpToDate is false. OnFocusOut keeps the flag set when a popup is
        /// opened, so returning from a popup keeps the shown chapter and pulse state.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            if (!IsDataUpToDate)
            {
                // Cleared before the lists rebind, so a pulse can be shown again on fresh data.
                _pulseDisplayed = false;

                // The bridge must re-parse before the current chapter is read, or the index would
                // come from old data.
                _challengeBridge.ParseRawData();
                _chapterIndex = _challengeBridge.GetCurrentChapterIndex();

                this.RefreshData();
                this.RefreshDisplay();

                IsDataUpToDate = true;
            }

            // Runs on every focus-in, even when no reload happens, so a change to the cheat
            // setting shows at once.
            this.btn_debugCompleteActive.Visible = Root.Profile.ShowCheatMenus;
            this.btn_debugCompleteActiveX8.Visible = Root.Profile.ShowCheatMenus;
            this.btn_debugClaimAll.Visible = Root.Profile.ShowCheatMenus;

        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);

            if (!(MenuStack.TargetMenu is PopUpMenu))
            {
                IsDataUpToDate = false;
            }
        }

        /// <summary>
        /// Creates one empty, input-ignoring sprite per chapter, spaced 50 pixels apart; item 3,
        /// for example, sits at X = 150.
        /// </summary>
        private DisplayObject PageIndicatorCreateHandler(int itemIndex, object[] args)
        {
            Sprite item = new Sprite()
            {
                Name = "item_" + itemIndex,
                MouseChildren = false,
                MouseEnabled = false,
            };

            item.X += itemIndex*50;

            return item;
        }

        /// <summary>
        /// Picks the chapter from whichever list raised the event: the list in list_items2 shows
        /// _nextChapterIndex, the other shows _chapterIndex. Because the fields swap, the sender is
        /// compared with the field's current value.
        /// </summary>
        private void ItemsListItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            int index;

            if (sender == this.list_items2)
            {
                index = _nextChapterIndex;
            }
            else
            {
                index = _chapterIndex;
            }

            ChallengeItem item = e.DisplayItem as ChallengeItem;
            item.ItemVO = _challengeBridge.GetItem(index, e.ItemIndex);
            item.Index = e.ItemIndex;

            // The item is redrawn before the pulse is set, so the pulse settings below come after
            // this redraw.
            item.RefreshDisplay();

            ChallengeItemVO unclaimedChallenge = _challengeBridge.GetUnclaimedChallenge();

            // During a tutorial the pulse logic is skipped, and ShowPulse keeps whatever value the
            // item already had.
            if (Root.GetBridge<TutorialBridge>().IsTutorialRunning)
            {
                return;
            }

            // Items bind in index order. If the unclaimed challenge is item 2, ready or
            // in-progress items 0 and 1 pulse. Item 2 pulses and sets the flag. Ready or
            // in-progress items after it get ShowPulse false, and other items keep their earlier
            // value.
            if (unclaimedChallenge != null && unclaimedChallenge.Id == item.ItemVO.Id)
            {
                item.ShowPulse = !_pulseDisplayed;
                _pulseDisplayed = true;
            }
            else
            {
                if (item.ItemVO.IsReady || item.ItemVO.IsInProgress)
                {
                    item.ShowPulse = !_pulseDisplayed;
                }

            }
        }

        private void PageIndicatorItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// Stops at the last chapter: with 5 chapters, index 4 returns at once.
        /// </summary>
        private void NextBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_chapterIndex >= _challengeBridge.GetChapterCount() - 1)
            {
                return;
            }

            _nextChapterIndex = _chapterIndex + 1;

            // Setting the count makes list_items2 bind the incoming chapter through
            // ItemsListItemDataHandler.
            list_items2.ItemCount = _challengeBridge.GetChallengeCount(_nextChapterIndex);
            // Input on the whole stage stays off until OnPagingCompleteHandler turns it back on,
            // so a second tap cannot start an overlapping slide.
            this.Stage.MouseChildren = false;
            this.Stage.MouseEnabled = false;
            // Starts the incoming list off-screen to the right.
            this.list_items2.X = 1945;
            this.list_items2.Visible = true;

            TweenDelegate delegateMethodPrev = delegate
            {
                list_items2.X = list_items1.X + list_items1.Width - 110;
            };

            // This tween animates no property; its OnUpdate only keeps list_items2 at the right
            // edge of list_items1 minus 110 on every frame while the first list slides left.
            TweenMax.To(this.list_items2, 200, new { OnUpdate = delegateMethodPrev });
            TweenMax.To(this.list_items1, 200, new { X = -1665, OnComplete = new TweenDelegate(OnPagingCompleteHandler) });
        }

        /// <summary>
        /// Mirrors NextBtnTouchEndHandler: stops at chapter 0, starts the incoming list off-screen
        /// left and keeps it at the left edge of list_items1 plus 110 while that list slides right.
        /// </summary>
        private void PrevBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_chapterIndex <= 0)
            {
                return;
            }

            _nextChapterIndex = _chapterIndex - 1;

            list_items2.ItemCount = _challengeBridge.GetChallengeCount(_nextChapterIndex);
            this.Stage.MouseChildren = false;
            this.Stage.MouseEnabled = false;
            this.list_items2.X = -1665;
            this.list_items2.Visible = true;

            TweenDelegate delegateMethodNext = delegate
            {
                list_items2.X = list_items1.X - list_items1.Width + 110;
            };

            TweenMax.To(this.list_items2, 200, new { OnUpdate = delegateMethodNext });
            TweenMax.To(this.list_items1, 200, new { X = 1945, OnComplete = new TweenDelegate(OnPagingCompleteHandler) });
        }

        /// <summary>
        /// Runs when the outgoing list's slide ends. The incoming list is snapped to X = 132 and
        /// becomes list_items1. The old list becomes list_items2 and is hidden where it stopped.
        /// The chapter indices swap the same way.
        /// </summary>
        private void OnPagingCompleteHandler(ITween tween, object param)
        {
            ScrollableListBase temp = this.list_items2;

            this.list_items2.X = 132;
            this.list_items2 = this.list_items1;
            this.list_items1 = temp;

            this.list_items2.Visible = false;

            int temp2 = _nextChapterIndex;
            _nextChapterIndex = _chapterIndex;
            _chapterIndex = temp2;

            // Must follow the index swap so the arrows and title reflect the new chapter.
            RefreshDisplay();

            this.list_pageIndicator.ItemCount = _challengeBridge.GetChapterCount();

            // Restores the input that the paging handlers turned off.
            this.Stage.MouseChildren = true;
            this.Stage.MouseEnabled = true;
        }

        /// <summary>
        /// Draws a filled rectangle of the given size and colour into a new named sprite placed at
        /// x, y.
        /// </summary>
        private Sprite DrawLine(float x, float y, float width, float height, uint color, string name)
        {
            Sprite result = new Sprite();
            result.Name = name;
            Draw.DrawRectangle(0, 0, width, height, color, result);
            result.X = x;
            result.Y = y;

            return result;
        }

        /// <summary>
        /// Tints the 50 percent alpha gradient bitmap with the given colour, then stretches,
        /// rotates and places it.
        /// </summary>
        private Sprite DrawBitmapLine(float x, float y, float width, float height, float rotation, uint color, string name)
        {

            BitmapBase result = new BitmapBase(commonMisc.gradientMap_alpha_50);
            result.Name = name; 
            Colorize.Tint(result, color);
            result.Width = width;
            result.Height = height;
            result.RotationZ = rotation;
            result.X = x;
            result.Y = y;

            return result;
        }

        /// <summary>
        /// Sets the visible list's item count, which drives ItemsListItemDataHandler, and the page
        /// indicator's chapter count.
        /// </summary>
        private void RefreshData()
        {
            this.list_items1.ItemCount = _challengeBridge.GetChallengeCount(_chapterIndex);
            this.list_pageIndicator.ItemCount = _challengeBridge.GetChapterCount();

            foreach (ChallengeItem item in this.list_items1.GetAllDisplayItems())
            {
                // Outside tutorials, each pulsing item is added again to its own parent. In the
                // Flash display model this API follows, that moves the item to the top of the draw
                // order, above its neighbours.
                if (!Root.GetBridge<TutorialBridge>().IsTutorialRunning && item.ShowPulse && item.Parent != null)
                {
                    item.Parent.AddChild(item);
                }
            }
        }

        /// <summary>
        /// Dims each arrow to 0.25 alpha and blocks its input at the ends of the range. With 3
        /// chapters, index 0 disables prev and index 2 disables next. Then rebuilds the title with
        /// the chapter number.
        /// </summary>
        private void RefreshDisplay()
        {
            if (_chapterIndex <= 0)
            {
                btn_prev.Alpha = 0.25f;
                btn_prev.MouseChildren = false;
                this.btn_prev.MouseEnabled = false;
            }
            else
            {
                btn_prev.Alpha = 1;
                btn_prev.MouseChildren = true;
                this.btn_prev.MouseEnabled = true;
            }

            if (_chapterIndex >= _challengeBridge.GetChapterCount() - 1)
            {
                btn_next.Alpha = 0.25f;
                btn_next.MouseChildren = false;
                this.btn_next.MouseEnabled = false;
            }
            else
            {
                btn_next.Alpha = 1;
                btn_next.MouseChildren = true;
                this.btn_next.MouseEnabled = true;
            }

            // The chapter number is passed to the localized string as chapter_num, so index 0
            // shows as chapter 1.
            TitleStrId = LocalizationManager.FromStringID("menu.missions_title") + " {icon.separator} <font color='#b5affe'>" + LocalizationManager.ParseStringID("menu.missions_chapter", new Dictionary<string, object>() { { "chapter_num", _chapterIndex + 1 } }) + "</font>";

            // The bar may be absent, so the title is pushed to it only when it exists.
            FreemiumBar freemium = Root?.GetControl<FreemiumBar>();

            if (freemium != null)
            {
                freemium.Title = TitleStrId;
            }
        }

        /// <summary>
        /// Shows the throbber and sends the claim-all request, then waits a fixed 4000 delay
        /// instead of a response before reloading.
        /// </summary>
        private void DebugClaimAllTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("DebugClaimAllTouchEndHandler");
            _challengeBridge.DebugClaimAllRequest();
            Ixtarex.Engine.UI.Animation.Tween.DelayedCall(4000, DebugClaimAllCallback);
        }

        private void DebugClaimAllCallback(object param)
        {
            // Returns without touching anything if the menu has left the stage during the wait.
            if (Root == null || Stage == null)
            {
                return;
            }
            
            // Ends the transaction with the same key used in DebugClaimAllTouchEndHandler.
            Root.GetControl<Throbber>().TransactionEnd("DebugClaimAllTouchEndHandler");

            this._challengeBridge.ParseRawData();

            _chapterIndex = _challengeBridge.GetCurrentChapterIndex();
            this.RefreshData();
            this.RefreshDisplay();
        }
        
        /// <summary>
        /// Both completion buttons share one throbber key; this one sends one request.
        /// </summary>
        private void DebugCompleteActiveHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("ChallengeDebugCompleteActive");
            _debugCompleteLoopCnt = 1;
            DebugCompleteActiveChallengeRequest();
        }

        /// <summary>
        /// Requests are sent one after another; the next goes out only from the previous request's
        /// callback.
        /// </summary>
        private void DebugCompleteActiveChallengeRequest()
        {
            _challengeBridge.DebugCompleteActiveChallenge(DebugCompleteActiveCallback);
        }

        /// <summary>
        /// Sends eight completion requests in sequence, then refreshes once after the eighth
        /// response.
        /// </summary>
        private void DebugCompleteActiveX8Handler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("ChallengeDebugCompleteActive");
            _debugCompleteLoopCnt = 8;
            DebugCompleteActiveChallengeRequest();
        }

        /// <summary>
        /// Lowers the remaining count. At zero it ends the throbber, re-parses data and refreshes
        /// the view; otherwise it sends the next request. This callback never reads the response.
        /// </summary>
        private void DebugCompleteActiveCallback(UserInterfaceRequestResponse reponse)
        {
            _debugCompleteLoopCnt--;
            if (_debugCompleteLoopCnt == 0)
            {
                Root.GetControl<Throbber>().TransactionEnd("ChallengeDebugCompleteActive");
                _challengeBridge.ParseRawData();
                _chapterIndex = _challengeBridge.GetCurrentChapterIndex();
                
                RefreshData();
                RefreshDisplay();
            }
            else
            {
                DebugCompleteActiveChallengeRequest();
            }
        }

        /// <summary>
        /// Opens the hints menu with the "missions" key, the same key used in Init to decide
        /// whether this button is visible.
        /// </summary>
        private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            HintParams hintParams = new HintParams("missions");

            MenuStack.Push(typeof(Hints), hintParams);
        }
    }
}

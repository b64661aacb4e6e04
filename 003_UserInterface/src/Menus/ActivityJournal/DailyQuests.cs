/*
 * Runs the daily-quests page of the activity journal. Init builds the quest list, the complete-all
 * row, a shop promo and a debug claim-all button, then fetches the quest and player-profile
 * bridges. While the page has focus, the list fills each row through QuestItemDataHandler, and
 * quest-bridge events either rebuild the data or open the level-up popup. The IFastAccess members
 * map field names to numeric tokens and read or write those fields by token, passing higher levels
 * to the base class.
 */
using System;
using System.Collections.Generic;

using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

using UserInterface.Components;
using UserInterface.Controls.Throbber;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Controls.LevelUp;
using UserInterface.Menus.ActivityJournal.Controls;

using UserInterface.Controls.CommonButtons;


namespace UserInterface.Menus.ActivityJournal
{
    public class DailyQuests : JournalMenu, IFastAccess
    {
        #region Properties
        /// <summary>
        /// Category index passed to both GetQuestCount and GetItem, so the row count and the row
        /// contents always come from the same quest category.
        /// </summary>
        private const int DAILY_QUEST_INDEX = 0;

        private QuestBridge _questBridge;
        private PlayerProfileBridge _playerProfileBridge;

        private ShopPromo mc_promo;
        private ScrollableListBase list_quests;
        private QuestItem item_completeAll;
        private LevelUpPopUp mc_levelUpPopUp;

        // CHEAT
        private PlaceholderButton btn_debugClaimAll;

        /// <summary>
        /// Name-to-token table shared by all instances, built on the first GetFastToken call and
        /// never rebuilt.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion

        #region Constructor

        public DailyQuests() : base()
        {
            Name = "menu_dailyQuests";

            TitleStrId = "menu.quests_title_daily";
            Tab = JournalTab.Dailies;
            Mockup = "dh6_dailies.png";
        }
        #endregion

        /// <summary>
        /// Children are built before the bridges are fetched, and both bridges must be set here
        /// because the focus listeners and OnFocusIn dereference _questBridge directly.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // List Quests
            Rectangle viewRect = new Rectangle(-3, -3, 1952, 743);
            Rectangle maskRect = new Rectangle(0, 0, 1952, 605);
            // QuestItem is the display type the list creates for its rows; row content is not set
            // here but arrives later through the ItemData event.
            list_quests = new ScrollableListBase(ListStrategies.StrategyVerticalGrid, typeof(QuestItem), viewRect, maskRect, 1, 1, 24);
            {
                list_quests.Name        = "list_quests";
                list_quests.X           = 32;
                list_quests.Y           = 355;

                // This outer mask runs from y -36 to 692 relative to the list, which is larger
                // than the 605-tall mask rectangle passed to the constructor.
                Rectangle maskGlobal = new Rectangle(0, -36, 1952, 728);
                list_quests.AddMask(maskGlobal);

                AddChild(list_quests);
            }

            // Complete all item
            item_completeAll = new QuestAllItem();
            {
                item_completeAll.Name           = "item_completeAll";
                item_completeAll.X              = 0;
                item_completeAll.Y              = 112;
                AddChild(item_completeAll);
            }

            // Mc_promo
            mc_promo = new ShopPromo();
            {
                mc_promo.Name                   = "mc_promo";
                mc_promo.X                      = 1592;
                mc_promo.Y                      = 144;
                AddChild(mc_promo);
            }

            // - - CHEAT - - //
            btn_debugClaimAll                               = new PlaceholderButton();
            {
                btn_debugClaimAll.Name                      = "btn_debugClaimAll";
                btn_debugClaimAll.ScaleX = btn_debugClaimAll.ScaleY = 0.8f;
                btn_debugClaimAll.X                         = 1630;
                btn_debugClaimAll.Y                         = 150;
                btn_debugClaimAll.Label                     = "Claim All";
                AddChild(btn_debugClaimAll);
            }


            // Bridges are looked up once per Init and cleared again in Destroy.
            _questBridge            = Root.GetBridge<QuestBridge>();
            _playerProfileBridge    = Root.GetBridge<PlayerProfileBridge>();
        }

        protected override void Destroy()
        {
            _questBridge            = null;
            _playerProfileBridge    = null;

            base.Destroy();
        }

        #region Event listeners

        /// <summary>
        /// Every handler added here has a matching removal in UnregisterFocusedListeners; adding
        /// one without the other would leave it firing after focus is lost or registering it twice
        /// on refocus.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            list_quests.ItemData    += QuestItemDataHandler;
            _questBridge.OnQuestEvent += QuestEventHandler;

            // - - CHEAT - - //
            btn_debugClaimAll.TouchEnd += DebugClaimAllTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            list_quests.ItemData    -= QuestItemDataHandler;
            _questBridge.OnQuestEvent -= QuestEventHandler;

            // - - CHEAT - - //
            btn_debugClaimAll.TouchEnd -= DebugClaimAllTouchEndHandler;
        }
        
        /// <summary>
        /// The order matters: ParseRawData runs before CheckLevelUp and RefreshData so that both
        /// read freshly parsed bridge data, while the full refresh is skipped when IsDataUpToDate
        /// is already true.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            _questBridge.ParseRawData();
            _questBridge.CheckLevelUp();
            if (!IsDataUpToDate)
            {
                RefreshData();
                IsDataUpToDate = true;
            }

            // - - CHEAT - - //
            btn_debugClaimAll.Visible = Root.Profile.ShowCheatMenus;
        }


        /// <summary>
        /// Called by the list for each row it needs; e.ItemIndex is the row position, so row 2 gets
        /// the third daily quest. The cast relies on the list creating only QuestItem displays, as
        /// set up in Init.
        /// </summary>
        private void QuestItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            QuestItem quest = e.DisplayItem as QuestItem;
            quest.ItemVO = _questBridge.GetItem(DAILY_QUEST_INDEX, e.ItemIndex);
            quest.Icon = _questBridge.GetAchievementIcon(quest.ItemVO.Type);
            quest.ShowCheat = Root.Profile.ShowCheatMenus;
            quest.RefreshDisplay();
        }

        /// <summary>
        /// RefreshData events reparse before rebuilding, unlike OnFocusIn, which refreshes only
        /// when the data is marked stale; other event types are ignored.
        /// </summary>
        private void QuestEventHandler(object sender, QuestEventArgs args)
        {
            switch (args.Type)
            {
                case QuestEventType.RefreshData:
                    _questBridge.ParseRawData();
                    RefreshData();
                    break;

                case QuestEventType.ShowPlayerLevelUp:
                    ShowLevelUp(); // show LevelUp popup
                    break;
            }
        }


        /// <summary>
        /// When the popup's close button is released, Energies is reset to the single "Energy"
        /// entry and the freemium bar is redrawn. The handler then detaches and drops the popup, so
        /// a later level-up creates a new one.
        /// </summary>
        private void LevelUpEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Energies = new List<string>(new string[] { "Energy" });
            RefreshFreemiumBarDisplay();
            mc_levelUpPopUp.CloseButton.TouchEnd -= LevelUpEndHandler;
            mc_levelUpPopUp = null;
        }

        /// <summary>
        /// The close handler is attached before the popup is shown, and the popup is parented to
        /// Root's "layer_popUps" sprite, not to this menu.
        /// </summary>
        private void ShowLevelUp()
        {
            mc_levelUpPopUp = new LevelUpPopUp();
            mc_levelUpPopUp.Name = "mc_levelUpPopUp";

            mc_levelUpPopUp.CloseButton.TouchEnd += LevelUpEndHandler;

            mc_levelUpPopUp.LevelUpVO = _playerProfileBridge.PlayerLevelUpData;

            (Root.GetChildByName("layer_popUps") as Sprite).AddChild(mc_levelUpPopUp);

            mc_levelUpPopUp.Show();
            mc_levelUpPopUp.PlayAnimation();
            // Clearing the profile bridge's level-up data after handing it to the popup keeps the
            // check in DebugClaimAllCallback from opening a second popup for the same level-up.
            _playerProfileBridge.PlayerLevelUpData = null;
        }
        #endregion

        /// <summary>
        /// Marks the data fresh and pushes the current bridge state into the list count, the
        /// complete-all row and the promo.
        /// </summary>
        private void RefreshData()
        {
            IsDataUpToDate = true;

            // The row count uses the same category index that QuestItemDataHandler uses to fetch
            // each row.
            list_quests.ItemCount = _questBridge.GetQuestCount(DAILY_QUEST_INDEX);

            item_completeAll.ItemVO = _questBridge.GetTheCompleteAllItem();
            item_completeAll.Icon = "../" + Assets.menuAchievements.achievement_icon_champion;
            item_completeAll.RefreshDisplay();
            item_completeAll.ShowCheat = Root.Profile.ShowCheatMenus;

            mc_promo.ItemVO = Root.GetBridge<ShopBridge>().GetPromoBundle();
        }


        /* --- CHEAT --- */

        private void DebugClaimAllTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Throbber
            Root.GetControl<Throbber>().TransactionBegin("DebugClaimAllTouchEndHandler");

            // Request to the core in order to claim all the quests rewards
            _questBridge.DebugClaimAllRequest(AchievementType.DAILY);

            // The request's reply is not awaited; the callback simply runs after a fixed 4000
            // delay. The throbber transaction opened above is closed there under the same key
            // string, so the two strings must stay identical.
            Tween.DelayedCall(4000f, DebugClaimAllCallback);
        }

        private void DebugClaimAllCallback(object param)
        {
            // Returns early when the menu is no longer attached to Root or to the stage by the
            // time the delay ends.
            if (Root == null || Stage == null) return;

            // Throbber
            Root.GetControl<Throbber>().TransactionEnd("DebugClaimAllTouchEndHandler");

            _questBridge.ParseRawData();
            RefreshData();

            // The event goes back out through the quest bridge and reaches QuestEventHandler only
            // while this page's focused listeners are registered.
            if (Root.GetBridge<PlayerProfileBridge>().PlayerLevelUpData != null) _questBridge.DispatchEvent(this, QuestEventType.ShowPlayerLevelUp);
        }

        #region IFastAccess

        /// <summary>
        /// Level 0 addresses this class's own fields, using tokens 1 to 7 as assigned in
        /// GetFastToken. Any other level is passed to the base class with the level reduced by one,
        /// and an unknown token throws FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1: this._questBridge = (QuestBridge)value; break;
                    case 2: this._playerProfileBridge = (PlayerProfileBridge)value; break;
                    case 3: this.mc_promo = (ShopPromo)value; break;
                    case 4: this.list_quests = (ScrollableListBase)value; break;
                    case 5: this.item_completeAll = (QuestItem)value; break;
                    case 6: this.mc_levelUpPopUp = (LevelUpPopUp)value; break;
                    case 7: this.btn_debugClaimAll = (PlaceholderButton)value; break;
                    default: throw new FastAccessException(token);
                }
            }
            else
                base.SetFastValue(token, level - 1, value);
        }

        /// <summary>
        /// Mirrors SetFastValue: the same token numbers and level forwarding, but it returns the
        /// field's value.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1: return this._questBridge;
                    case 2: return this._playerProfileBridge;
                    case 3: return this.mc_promo;
                    case 4: return this.list_quests;
                    case 5: return this.item_completeAll;
                    case 6: return this.mc_levelUpPopUp;
                    case 7: return this.btn_debugClaimAll;
                    default: throw new FastAccessException(token);
                }
            }
            else
                return base.GetFastValue(token, level - 1);
        }

        /// <summary>
        /// Synchronized, so concurrent first calls cannot build the map twice. A key found here
        /// returns its token ORed with level &lt;&lt; 24, for example list_quests at level 2 gives
        /// 4 | 33554432 = 33554436. A key not found here is looked up in JournalMenu with level +
        /// 1, so Tab queried at level 0 returns 1 | (1 &lt;&lt; 24) = 16777217.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static new int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(7)
                {
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.DailyQuests", "_questBridge"), 1 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.DailyQuests", "_playerProfileBridge"), 2 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.DailyQuests", "mc_promo"), 3 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.DailyQuests", "list_quests"), 4 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.DailyQuests", "item_completeAll"), 5 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.DailyQuests", "mc_levelUpPopUp"), 6 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.DailyQuests", "btn_debugClaimAll"), 7 }
                };
            }
            int value;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out value)) { value = JournalMenu.GetFastToken(fastTokenKey, level + 1); }
            else { value |= (level << 24); }
            return value;
        }
        #endregion
    }
}

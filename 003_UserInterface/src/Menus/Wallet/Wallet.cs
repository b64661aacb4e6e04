/*
 * Builds a pop-up wallet menu that lists every energy, currency and champion ID held by the player
 * profile bridge and lets the player add or reset amounts through the bridge's debug calls. Init
 * lays out the background, list, title and buttons and fetches the bridge; handlers are attached
 * only while the menu is focused. Each focus-in resizes the list to the combined count of the
 * three ID lists, and the list then asks CurrenciesItemDataHandler to fill each row. Row indices
 * map onto energies first, then currencies, then champions, and the take, tap and data handlers
 * all share this mapping.
 */
using System;

using UserInterface;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Main.Controls;
using UserInterface.Utilities;

using Game;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.Wallet
{
    public class Wallet : PopUpMenu
    {
        #region Fields

        /// <summary>
        /// Fetched in Init and cleared in Destroy; every handler reads the ID lists and amounts
        /// through it.
        /// </summary>
        private PlayerProfileBridge _playerProfile;

        private TextBase tf_title;

        private CloseButton btn_close;
        private SimpleButton btn_takeAll;
        private SimpleButton btn_resetAll;
        private ScrollableListBase list_currencies;

        #endregion Fields

        #region Constructor

        public Wallet()
        {
            Name = "menu_wallet";
        }       // Constructor

        #endregion Constructor

        #region Stage Workflow

        /// <summary>
        /// Every element is placed relative to the background sprite, so base.Init must run first
        /// for mc_content to exist, and the background must be positioned before anything reads its
        /// X and Y.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // Background
            Sprite spr_bg = Utilities.Draw.DrawRoundRectangle(0.0f, 0.0f, 1600.0f, 950.0f, 30.0f,
                                                                  0x2B201C, null);
            spr_bg.Name = "mc_background";
            // Centres the background on the master stage; the list, title and buttons are then
            // offset from this corner.
            spr_bg.X = (Global.Master.Width - spr_bg.Width) * 0.5f;
            spr_bg.Y = (Global.Master.Height - spr_bg.Height) * 0.5f;
            mc_content.AddChild(spr_bg);

            // Currency item list
            Rectangle rect = new Rectangle(0, 0, 1500, 650);
            // Each row is a WalletCurrencyItem inside a 1500 by 650 area, which fits inside the
            // 1600 by 950 background once offset by 50 and 150.
            ListSettings listSettings = new ListSettings(
                new TopAlignedList(),
                typeof(WalletCurrencyItem),
                rect, rect,
                1.0f, 4,
                55.0f, 115.0f, false,
                0.1f,
                0.1f,
                0.75f,
                20.0f);

            list_currencies = new ScrollableListBase(listSettings);
            list_currencies.Name = "list_currencies";
            list_currencies.X = spr_bg.X + 50.0f;
            list_currencies.Y = spr_bg.Y + 150.0f;
            mc_content.AddChild(list_currencies);

            // Title
            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.X = spr_bg.X + 10.0f;
            tf_title.Y = spr_bg.Y + 50.0f;
            tf_title.Width = spr_bg.Width - 100.0f;
            tf_title.FontSize = 52;
            tf_title.TextColor = 0xD5CCB2;
            tf_title.Text = "Currencies and Energies";
            mc_content.AddChild(tf_title);

            // Take all button
            btn_takeAll = new SimpleButton(commonButton.btn_large);
            btn_takeAll.Name = "btn_takeAll";
            btn_takeAll.X = spr_bg.X + 40.0f;
            btn_takeAll.Y = spr_bg.Y + 40.0f;
            btn_takeAll.ScaleX = 0.6f;
            btn_takeAll.ScaleY = 0.6f;
            btn_takeAll.Label = "Take All";
            mc_content.AddChild(btn_takeAll);

            // Reset button
            btn_resetAll = new SimpleButton(commonButton.btn_large);
            btn_resetAll.Name = "btn_resetAll";
            // Right-aligns the button by subtracting its own width and a 40 margin from the
            // background's right edge.
            btn_resetAll.X = spr_bg.X + spr_bg.Width - btn_resetAll.Width - 40.0f;
            btn_resetAll.Y = spr_bg.Y + 40.0f;
            btn_resetAll.ScaleX = 0.6f;
            btn_resetAll.ScaleY = 0.6f;
            btn_resetAll.Label = "Reset All";
            mc_content.AddChild(btn_resetAll);

            // Close button
            btn_close = new CloseButton();
            btn_close.Name = "btn_close";
            btn_close.X = spr_bg.X + spr_bg.Width - 50.0f;
            btn_close.Y = spr_bg.Y + 50.0f;
            mc_content.AddChild(btn_close);

            // Shift content up
            mc_content.Y = -100.0f;

            // The bridge is only assigned here, so the handlers and RefreshCurrencyList depend on
            // Init having run.
            _playerProfile = Root.GetBridge<PlayerProfileBridge>();

            // TEMPORARY
            Sprite tempIconBg = Utilities.Draw.DrawRectangle(225.0f, 225.0f, 0x000000);
            tempIconBg.Name = "bg";
            tempIconBg.X = 1823.0f;
            tempIconBg.Y = 400.0f;

            AddChild(tempIconBg);

            UserInterface.Controls.SkillIcon.SkillIcon tempSkillIcon = new UserInterface.Controls.SkillIcon.SkillIcon(205.0f, 205.0f);
            tempSkillIcon.Name = "mc_skillIcon";
            tempSkillIcon.X = 1833.0f;
            tempSkillIcon.Y = 410.0f;
            tempSkillIcon.Element = Element.TWILIGHT;
            tempSkillIcon.IsTinted = true;
            tempSkillIcon.IconPath = "skills/skandengine/skandengine_gorge.png";

            AddChild(tempSkillIcon);
        }       // Init()

        /// <summary>
        /// Drops the bridge reference after base teardown, so no handler may run after Destroy.
        /// </summary>
        protected override void Destroy()
        {
            base.Destroy();

            _playerProfile = null;
        }       // Destroy()

        #endregion Stage Workflow

        #region Frame Workflow

        /// <summary>
        /// Handlers are attached only while focused, and UnregisterFocusedListeners removes exactly
        /// the same five so that repeated focus changes never stack duplicates.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            btn_close.TouchEnd += CloseTouchEndHandler;
            btn_takeAll.TouchEnd += TakeTouchEndHandler;
            btn_resetAll.TouchEnd += ResetTouchEndHandler;

            list_currencies.ItemData += CurrenciesItemDataHandler;
            list_currencies.ItemTap += CurrenciesItemTapHandler;
        }       // RegisterFocusedListeners()

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_close.TouchEnd -= CloseTouchEndHandler;
            btn_takeAll.TouchEnd -= TakeTouchEndHandler;
            btn_resetAll.TouchEnd -= ResetTouchEndHandler;

            list_currencies.ItemData -= CurrenciesItemDataHandler;
            list_currencies.ItemTap -= CurrenciesItemTapHandler;
        }       // UnregisterFocusedListeners()

        /// <summary>
        /// Records the resting Y, for example -100 after Init, drops the content 300 lower to 200,
        /// and tweens it back up to -100.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // Slide up the menu
            float mainY = mc_content.Y;
            mc_content.Y += 300.0f;
            Tween.To(mc_content, 300.0f, new { Y = mainY });
        }       // OnPush()

        /// <summary>
        /// Refreshing on every focus-in makes the row count follow changes to the profile's ID
        /// lists made elsewhere.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            RefreshCurrencyList();
        }       // OnFocusIn()

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Pop();
        }       // CloseTouchEndHandler()

        /// <summary>
        /// Walks every row index from ItemCount - 1 down to 0 and adds an amount to the matching
        /// ID, 10 for energies and champions and 9999 for currencies. The row count is the one set
        /// at the last refresh. Only the profile is changed here; the displayed row values are not
        /// touched.
        /// </summary>
        private void TakeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            int DEBUG_AMOUNT = 9999;

            int countDown = list_currencies.ItemCount;
            // The pre-decrement means an ItemCount of 9 visits indices 8 through 0 and stops
            // without using -1.
            while (--countDown >= 0)
            {
                if (countDown < _playerProfile.EnergyIDs.Count)
                {
                    _playerProfile.DebugAddCurrency(_playerProfile.EnergyIDs[countDown], 10);
                }
                else if (countDown < _playerProfile.EnergyIDs.Count + _playerProfile.CurrencyIDs.Count)
                {
                    string currency = _playerProfile.CurrencyIDs[countDown - _playerProfile.EnergyIDs.Count];
                    _playerProfile.DebugAddCurrency(currency, DEBUG_AMOUNT);
                }
                else
                {
                    string champion = _playerProfile.ChampionIDs[countDown - (_playerProfile.EnergyIDs.Count + _playerProfile.CurrencyIDs.Count)];
                    _playerProfile.DebugAddCurrency(champion, 10);
                }
            }
        }       // TakeTouchEndHandler()

        /// <summary>
        /// Resets through the bridge only; the visible row values are not updated by this handler.
        /// </summary>
        private void ResetTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            _playerProfile.DebugResetAllCurrencies();
        }       // ResetTouchEndHandler()

        /// <summary>
        /// Fills a recycled row from its flat index. With 3 energies and 2 currencies, index 1 is
        /// energy 1, index 4 is currency 4 - 3 = 1, and index 6 is champion 6 - 5 = 1. Every branch
        /// then reads the icon path and current amount for the chosen ID.
        /// </summary>
        private void CurrenciesItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            WalletCurrencyItem item = (WalletCurrencyItem)e.DisplayItem;

            if (e.ItemIndex < _playerProfile.EnergyIDs.Count)
            {
                item.Currency = _playerProfile.EnergyIDs[e.ItemIndex];
                item.IconPath = CurrencyData.GetCurrencyIconPath(item.Currency);
                item.CurrencyValue = _playerProfile.GetCurrencyAmount(item.Currency);
            }
            else if (e.ItemIndex < _playerProfile.EnergyIDs.Count +_playerProfile.CurrencyIDs.Count)
            {
                item.Currency = _playerProfile.CurrencyIDs[e.ItemIndex - _playerProfile.EnergyIDs.Count];
                item.IconPath = CurrencyData.GetCurrencyIconPath(item.Currency);
                item.CurrencyValue = _playerProfile.GetCurrencyAmount(item.Currency);
            }
            else
            {
                item.Currency = _playerProfile.ChampionIDs[e.ItemIndex - (_playerProfile.EnergyIDs.Count +_playerProfile.CurrencyIDs.Count)];
                item.IconPath = CurrencyData.GetCurrencyIconPath(item.Currency);
                item.CurrencyValue = _playerProfile.GetCurrencyAmount(item.Currency);
            }
        }       // CurrenciesItemDataHandler()

        /// <summary>
        /// Adds to the profile and to the row's shown value by the same amount, so the tapped row
        /// matches the profile without rebinding the list. Energies and champions get 10, the
        /// "Soft" currency 1000 and other currencies 100.
        /// </summary>
        private void CurrenciesItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            WalletCurrencyItem item = e.DisplayItem as WalletCurrencyItem;

            if (e.ItemIndex < _playerProfile.EnergyIDs.Count)
            {
                _playerProfile.DebugAddCurrency(_playerProfile.EnergyIDs[e.ItemIndex], 10);
                item.CurrencyValue += 10;
            }
            else if (e.ItemIndex < _playerProfile.EnergyIDs.Count + _playerProfile.CurrencyIDs.Count)
            {
                string currency = _playerProfile.CurrencyIDs[e.ItemIndex - _playerProfile.EnergyIDs.Count];
                if (currency == "Soft")
                {
                    _playerProfile.DebugAddCurrency(currency, 1000);
                    item.CurrencyValue += 1000;
                }
                else
                {
                    _playerProfile.DebugAddCurrency(currency, 100);
                    item.CurrencyValue += 100;
                }
            }
            else
            {
                // Uses the same offset as the data handler, subtracting both earlier list counts
                // to get the champion index.
                string champion = _playerProfile.ChampionIDs[e.ItemIndex - (_playerProfile.EnergyIDs.Count + _playerProfile.CurrencyIDs.Count)];
                _playerProfile.DebugAddCurrency(champion, 10);
                item.CurrencyValue += 10;
            }
        }       // CurrenciesItemTapHandler()

        /// <summary>
        /// The total must equal the sum of all three lists, because the index mapping falls through
        /// to ChampionIDs for any index beyond energies and currencies.
        /// </summary>
        private void RefreshCurrencyList()
        {
            list_currencies.ItemCount = _playerProfile.CurrencyIDs.Count +_playerProfile.EnergyIDs.Count + _playerProfile.ChampionIDs.Count;
        }       // RefreshCurrencyList()

        /// <summary>
        /// Routes the back key through the close handler, which ignores both arguments, so passing
        /// nulls pops the menu exactly like the close button.
        /// </summary>
        public override void OnBackKeyPress()
        {
            CloseTouchEndHandler(null, null);
        }       // OnBackKeyPress()

        #endregion Frame Workflow
    }       // Wallet
}       // namespace UserInterface.Menus.Wallet

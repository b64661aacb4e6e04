/*
 * Shows a post-victory popup that offers a larger reward in exchange for watching an ad, with the
 * current and multiplied rewards side by side. OnPush copies the reward list, multiplier, ignore
 * duration and result callback from the push parameter. OnFocusIn then sizes both reward lists,
 * which build their rows through the two creation handlers. The close button reports false and
 * pops. The incentivize button starts a throbber transaction and requests an ad, and
 * RequestAdCallback ends it, then either reports true and pops or shows an alert. The ignore
 * checkbox is only read in OnPop, where a checked box disables the ad reward multiplier on the
 * profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Setting.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActionResult
{
    /// <summary>
    /// The layout uses fixed pixel positions relative to mc_content, which Init later centers on
    /// the screen.
    /// </summary>
    public class VictoryIncentivizeRewards : PopUpMenu
    {
        private CloseButton btn_close;
        private TextBase tf_title;
        private TextBase tf_disclaimer;
        private TextBase tf_currentLabel;
        private TextBase tf_increasedLabel;
        private ListBase list_currentRewards;
        private ListBase list_increasedRewards;
        private AgeGatingCheckbox mc_ignore;
        private TextBase tf_ignore;
        private IncentivizeButton btn_incentivize;

        /// <summary>
        /// Rewards drives the row count of both lists and is read by index when each row is
        /// created, so it must stay unchanged while the popup is focused.
        /// </summary>
        public List<LevelRewardData> Rewards { get; set; }
        public float Multiplier { get; set; }
        public Time IgnoreDuration { get; set; }
        /// <summary>
        /// Called with true only after an ad request returns OK, and with false when the close
        /// button is used; a null callback is skipped in both cases.
        /// </summary>
        public Action<bool> IncentivizeCallback { get; set; }

        public VictoryIncentivizeRewards()
        {
            Name = "menu_doubleRewardIncentive";
            Mockup = "dh6_popup_doubleReward_01.png";
        }

        protected override void Init()
        {
            base.Init();

            // The background's 1330 by 918 size also sets the content position at the end of Init.
            var mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1330, 918)
            {
                Name = "mc_background"
            };
            mc_content.AddChild(mc_background);

            var mc_increaseBg = new BitmapBase(Assets.menuPopup.popup_doubleReward_frame)
            {
                Name = "mc_increaseBg",
                X = 698,
                Y = 263
            };
            mc_content.AddChild(mc_increaseBg);

            var mc_currentBg = new BitmapBase(Assets.menuPopup.popup_doubleReward_frame)
            {
                Name = "mc_currentBg",
                X = 85,
                Y = 263
            };
            mc_content.AddChild(mc_currentBg);

            var mc_arrow = new BitmapBase(Assets.menuGuild.guild_upgrade_arrow)
            {
                Name = "mc_arrow",
                X = 532,
                Y = 377
            };
            mc_content.AddChild(mc_arrow);

            btn_incentivize = new IncentivizeButton(Assets.commonButton.btn_large)
            {
                Name = "btn_incentivize",
                X = 880,
                Y = 754
            };
            btn_incentivize.Textfield.X = 10;
            btn_incentivize.Textfield.Y = 52;
            btn_incentivize.Textfield.Width = 225;
            // The label sits to the left of the icon: the textfield spans x 10 to 235 and the icon
            // starts at x 248.
            btn_incentivize.LabelID = "menu.common_incentivize_watch_ad";

            btn_incentivize.IconIncentivize.ScaleX = btn_incentivize.IconIncentivize.ScaleY = 0.9f;
            btn_incentivize.IconIncentivize.X = 248;
            btn_incentivize.IconIncentivize.Y = 20;
            btn_incentivize.ThrobberY = 54;
            mc_content.AddChild(btn_incentivize);

            tf_ignore = new TextBase
            {
                Name = "tf_ignore",
                X = 195,
                Y = 750,
                Width = 670,
                Height = 103,
                FontName = "Roboto",
                FontSize = 30,
                TextColor = 0x8892C8,
                Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left
            };
            mc_content.AddChild(tf_ignore);

            mc_ignore = new AgeGatingCheckbox
            {
                Name = "mc_ignore",
                X = 84,
                Y = 763
            };
            mc_content.AddChild(mc_ignore);

            // Rows for this list come from IncreasedRewardItemCreationHandler, which scales each
            // amount by Multiplier.
            list_increasedRewards = new ListBase
            {
                Name = "list_increasedRewards",
                X = 878,
                Y = 390,
                CreateItemFunction = IncreasedRewardItemCreationHandler
            };
            mc_content.AddChild(list_increasedRewards);

            list_currentRewards = new ListBase
            {
                Name = "list_currentRewards",
                X = 260,
                Y = 390,
                CreateItemFunction = CurrentRewardItemCreationHandler
            };
            mc_content.AddChild(list_currentRewards);

            tf_increasedLabel = new TextBase
            {
                Name = "tf_increasedLabel",
                X = 732,
                Y = 328,
                Width = 490,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0x65FA23,
                StringID = "menu.endscenario_incentivize_increased_label"
            };
            mc_content.AddChild(tf_increasedLabel);

            tf_currentLabel = new TextBase
            {
                Name = "tf_currentLabel",
                X = 122,
                Y = 328,
                Width = 490,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xEAECF6,
                StringID = "menu.endscenario_incentivize_current_label"
            };
            mc_content.AddChild(tf_currentLabel);

            tf_disclaimer = new TextBase
            {
                Name = "tf_disclaimer",
                X = 122,
                Y = 195,
                Width = 1100,
                FontName = "Roboto",
                FontSize = 35,
                TextColor = 0x8892C8,
                StringID = "menu.endscenario_incentivize_disclaimer"
            };
            mc_content.AddChild(tf_disclaimer);

            tf_title = new TextBase
            {
                Name = "tf_title",
                X = 142,
                Y = 78,
                Width = 1060,
                FontName = "BebasNeue",
                FontSize = 80,
                TextColor = 0xEAECF6,
                Filters = TextColors.GetShadowByColor(0x5549F0, 3),
                StringID = "menu.endscenario_inceitivize_title"
            };
            mc_content.AddChild(tf_title);

            btn_close = new CloseButton(0.85f)
            {
                Name = "btn_close",
                X = 1250,
                Y = 83
            };
            mc_content.AddChild(btn_close);

            // Centers the content using the background's size: on a 1920-wide master, X = (1920 -
            // 1330) * 0.5 = 295.
            mc_content.X = (Global.Master.Width - mc_background.Width) * 0.5f;
            mc_content.Y = (Global.Master.Height - mc_background.Height) * 0.5f;
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            // Touch handlers are attached only while the menu has focus, and
            // UnregisterFocusedListeners removes the same three.
            btn_close.TouchEnd += CloseTouchEndHandler;
            btn_incentivize.TouchEnd += IncentivizeTouchEndHandler;
            mc_ignore.TouchEnd += IgnoreTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_close.TouchEnd -= CloseTouchEndHandler;
            btn_incentivize.TouchEnd -= IncentivizeTouchEndHandler;
            mc_ignore.TouchEnd -= IgnoreTouchEndHandler;
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // If the parameter is of another type, the properties keep whatever values they
            // already had; a null Rewards is then handled by OnFocusIn popping the menu.
            if (e.Param is VictoryIncentivizeParams)
            {
                var param = e.Param as VictoryIncentivizeParams;
                Rewards = param.Rewards;
                Multiplier = param.Multiplier;
                IgnoreDuration = param.IgnoreDuration;
                IncentivizeCallback = param.IncentivizeCallback;
            }
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // With no rewards there is nothing to compare, so the popup removes itself before
            // touching the lists.
            if (Rewards == null)
            {
                MenuStack.Pop();
                return;
            }

            var time = TextUtilities.FormatTime(IgnoreDuration, true);
            tf_ignore.Text = LocalizationManager.ParseStringID("menu.endscenario_incentivize_ignore_label", time);
            // Both lists get the same count, so row i in each column shows the same reward before
            // and after multiplying.
            list_currentRewards.ItemCount = list_increasedRewards.ItemCount = Rewards.Count;
            // The checkbox is reset on every focus, so an earlier choice does not carry over into
            // a later showing.
            mc_ignore.Checked = false;
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            // This runs on every pop, whether it follows a close, a successful ad, or any other
            // pop, so a checked box always disables the multiplier.
            if (mc_ignore.Checked)
            {
                Root.Profile.DisableAdRewardMultiplier();
            }
            base.OnPop(sender, e);
        }

        void IgnoreTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // This handler only plays a sound; the checkbox state itself is read later in OnPop.
            var bridge = Root.GetBridge<SoundBridge>();
            bridge.PlaySFX("sfx_ui_tabs");
        }

        void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (IncentivizeCallback != null)
            {
                // Reports that the larger reward was declined before the menu leaves the stack.
                IncentivizeCallback(false);
            }
            MenuStack.Pop();
        }

        void IncentivizeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The same pointcut string must be passed to TransactionEnd in RequestAdCallback so
            // the throbber shown on the button is closed.
            Root.GetControl<Throbber>().TransactionBegin("pointcut_endmission_double_reward", btn_incentivize, false);
            Root.GetBridge<LiveOpsBridge>().RequestAd("pointcut_endmission_double_reward", RequestAdCallback);
        }

        void RequestAdCallback(Game.GameAdsComponent.AdsRequestResponse obj)
        {
            // The ad response arrives later through a callback, so it is ignored when Root is
            // null, and nothing below runs.
            if (Root == null)
            {
                return;
            }

            Root.GetControl<Throbber>().TransactionEnd("pointcut_endmission_double_reward");

            // The popup pops only on OK; on a timeout or any other status it stays open after the
            // alert, so the player can retry or close it.
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                if (IncentivizeCallback != null)
                {
                    IncentivizeCallback(true);
                }
                MenuStack.Pop();
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
            {
                Root.TimeoutAlert();
            }
            else
            {
                Root.UnknownAlert();
            }
        }

        /// <summary>
        /// Each row sits 106 pixels below the previous one (index 2 gives Y = 212).
        /// ElementAtOrDefault returns null past the end of Rewards, which passes a null id to the
        /// icon lookup and shows an amount of 0.
        /// </summary>
        DisplayObject CurrentRewardItemCreationHandler(int itemIndex, object[] args)
        {
            var item = new VictoryIncentivizeCurrency(false)
            {
                Name = "item_" + itemIndex,
                X = 0,
                Y = 106 * itemIndex,
                IconPath = CurrencyData.GetCurrencyIconPath(Rewards.ElementAtOrDefault(itemIndex)?.Id),
                CurrencyValue = Rewards.ElementAtOrDefault(itemIndex)?.Amount ?? 0
            };
            return item;
        }

        /// <summary>
        /// Rows match the current list's spacing, but the amount is multiplied and rounded with
        /// Math.Round's default to-even rule: 125 × 1.5 = 187.5 becomes 188, while 75 × 1.5 = 112.5
        /// becomes 112. A missing reward yields null, which becomes 0.
        /// </summary>
        DisplayObject IncreasedRewardItemCreationHandler(int itemIndex, object[] args)
        {
            var item = new VictoryIncentivizeCurrency(true)
            {
                Name = "item_" + itemIndex,
                X = 0,
                Y = 106 * itemIndex,
                IconPath = CurrencyData.GetCurrencyIconPath(Rewards.ElementAtOrDefault(itemIndex)?.Id),
                CurrencyValue = (int)Math.Round((Rewards.ElementAtOrDefault(itemIndex)?.Amount * Multiplier) ?? 0)
            };
            return item;
        }
    }
}

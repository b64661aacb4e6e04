/*
 * Shows one currency-spending event in the activity journal: a countdown, the amount spent, the
 * next target, a progress bar with milestone markers and a scrollable row of rewards. The
 * constructor only builds the fixed layout. The first Show copies the event data into the
 * properties, whose setters refresh their own text and icons, then sets both lists' item counts.
 * The list handlers then bind each item by index against Milestones, CurrencySpent and
 * NextRewardAmount, so those must hold the event's values before the lists ask for item data.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

using Ixtarex.Engine;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Geom;

using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;

using Game;

namespace UserInterface.Menus.ActivityJournal.Controls
{
    public class JournalTodayCurrencyEvent : ContainerBase, IFastAccess
    {
        /// <summary>
        /// Guards the one-time data fill in Show; while true, later calls to Show do not reread
        /// EventInfos.
        /// </summary>
        public bool IsDataInitialized { get; set; }

        public PlayerProfileComponent.SpendingEventInfo EventInfos { get; set; }

        /// <summary>
        /// Skips unchanged values; otherwise swaps the currency icon and rebuilds the spent label
        /// with the currency's localized name.
        /// </summary>
        public string Currency { get { return _currency; }
            set
            {
                if (_currency == value)
                    return;

                _currency = value;
                mc_currency.ImagePath = CurrencyData.GetCurrencyIconPath(_currency);
                tf_currentLabel.Text = LocalizationManager.ParseStringID("menu.currency_event_currency_spent", CurrencyData.GetCurrencyLocId(_currency));
            }
        }
        private string _currency;

        /// <summary>
        /// The new value is stored before the server time is read, so when Root or the server time
        /// is missing the timer is not started, and assigning the same end time again returns
        /// early.
        /// </summary>
        public DateTime EndTime
        {
            get { return _endTime; }
            set
            {
                if (_endTime == value)
                    return;

                _endTime = value;
                
                DateTime? time = Root?.Profile.GetServerTime();
                if (!time.HasValue)
                    return;

                // Remaining time is end minus server time, for example an end 90 seconds after
                // server time gives 90000 ms; an end already passed gives a negative value.
                mc_timer.Timer = Time.FromMilliseconds((float)(_endTime - time.Value).TotalMilliseconds);
                mc_timer.ResumeTimer();
            }
        }
        private DateTime _endTime;

        /// <summary>
        /// Unlike the other setters there is no equality check, so every assignment reformats the
        /// amount text.
        /// </summary>
        public int CurrencySpent
        {
            get { return _currencySpent; }
            set
            {
                _currencySpent = value;
                tf_currentAmount.Text = _currencySpent.FormatNumber();
            }
        }
        private int _currencySpent;

        /// <summary>
        /// Zero means no milestone lies above the spent amount, and the label then shows the
        /// maxed-out text instead of a target.
        /// </summary>
        public int NextRewardAmount
        {
            get { return _nextRewardAmount; }
            set
            {
                if (_nextRewardAmount == value)
                    return;

                _nextRewardAmount = value;

                if (_nextRewardAmount > 0)
                    tf_nextRewardAmount.Text = LocalizationManager.ParseStringID("menu.currency_event_next_reward", _nextRewardAmount.FormatNumber());
                else
                    tf_nextRewardAmount.Text = LocalizationManager.FromStringID("menu.currency_event_reward_maxed");
            }
        }
        private int _nextRewardAmount;

        public List<PlayerProfileComponent.SpendingEventInfo.Milestone> Milestones { get; set; }

        #region visual elements

        private ImageLoaderBase mc_currency;
        private TextBase tf_description;

        private TextBase tf_timerLabel;
        private TimerText mc_timer;
        
        private TextBase tf_currentLabel;
        private TextBase tf_currentAmount;
        private TextBase tf_nextRewardAmount;

        private ListBase list_milestones;
        private ProgressBar mc_progression;
        private ScrollableListBase list_rewards;

        #endregion

        /// <summary>
        /// Indexes whose claim effect has already run on this instance, so rebinding the same
        /// reward item while scrolling does not play it again.
        /// </summary>
        private List<int> ClaimedIndexes = new List<int>();
        /// <summary>
        /// Horizontal gap between milestone markers, set in Show to the progress bar width divided
        /// by the milestone count.
        /// </summary>
        private float MilestoneOffset;

        /// <summary>
        /// Only stores the event data and builds the visual tree; nothing from eventInfos is shown
        /// until the first Show.
        /// </summary>
        public JournalTodayCurrencyEvent(PlayerProfileComponent.SpendingEventInfo eventInfos)
        {
            EventInfos = eventInfos;

            #region construction

            BitmapBase mc_topBg = new BitmapBase(Assets.menuEvent.event_currency_bg);
            {
                mc_topBg.Name = "mc_topBg";
                mc_topBg.X = 0;
                mc_topBg.Y = 163f;
                AddChild(mc_topBg);
            }

            NineSliceBase mc_currencyBg = new NineSliceBase(Assets.commonMisc.frame_reward, 264f, 276f);
            {
                mc_currencyBg.Name = "mc_currencyBg";
                mc_currencyBg.X = 24f;
                mc_currencyBg.Y = 150f;
                AddChild(mc_currencyBg);
            }

            Rectangle listMask = new Rectangle(0, 0, 1932f, 450);
            // The visible clip is shifted 16 up and left, 14 narrower and 26 taller than the list
            // area, giving 1918 by 476 at (-16, -16).
            Rectangle listMaskInner = new Rectangle(listMask.X - 16, listMask.Y - 16, listMask.Width - 14, listMask.Height + 26);
            list_rewards = new ScrollableListBase(ListStrategies.ListStrategiesFixed, typeof(CurrencyEventRewardItem), listMask, null, 1f, 1, 0f, 17f, false, 0.1f, 0.1f, 0.75f, 20);
            {
                list_rewards.Name = "list_rewards";
                list_rewards.X = 55f;
                list_rewards.Y = 514f;
                list_rewards.AddMask(listMaskInner);
                AddChild(list_rewards);
            }

            mc_progression = new ProgressBar(Assets.menuEvent.event_currency_progressBar_empty, Assets.menuEvent.event_currency_progressBar_full);
            {
                mc_progression.Name = "mc_progression";
                mc_progression.X = 298f;
                mc_progression.Y = 328f;
                AddChild(mc_progression);
            }

            list_milestones = new ListBase();
            {
                list_milestones.Name = "list_milestones";
                list_milestones.X = 302f;
                // Placed 4 to the right of and 4 below the progress bar, so marker X values are
                // measured along the bar.
                list_milestones.Y = 332f;
                // Items come from MilestoneItemCreationHandler, which positions each marker from
                // MilestoneOffset.
                list_milestones.CreateItemFunction = MilestoneItemCreationHandler;
                AddChild(list_milestones);
            }

            // Holder for the count frame and its three texts, whose coordinates are relative to
            // it.
            Sprite mc_countHolder = new Sprite();
            {
                mc_countHolder.Name = "mc_countHolder";
                mc_countHolder.X = 1417;
                mc_countHolder.Y = 157;
                AddChild(mc_countHolder);
            }

            NineSliceBase mc_countBg = new NineSliceBase(Assets.menuEvent.event_currency_frame_goldCount, 505f, 159f);
            {
                mc_countBg.Name = "mc_countBg";
                mc_countHolder.AddChild(mc_countBg);
            }

            tf_nextRewardAmount = new TextBase();
            {
                tf_nextRewardAmount.Name = "tf_nextRewardAmount";
                tf_nextRewardAmount.X = 18;
                tf_nextRewardAmount.Y = 112f;
                tf_nextRewardAmount.Width = 475f;
                tf_nextRewardAmount.FontName = "Roboto";
                tf_nextRewardAmount.FontSize = 30;
                tf_nextRewardAmount.TextColor = 8950472U;
                mc_countHolder.AddChild(tf_nextRewardAmount);
            }

            tf_currentAmount = new TextBase();
            {
                tf_currentAmount.Name = "tf_currentAmount";
                tf_currentAmount.X = 285f;
                tf_currentAmount.Y = 54f;
                tf_currentAmount.Width = 205;
                tf_currentAmount.FontName = "BebasNeue";
                tf_currentAmount.FontSize = 80;
                tf_currentAmount.TextColor = 15396086U;
                tf_currentAmount.Align = TextFormatAlign.Left;
                tf_currentAmount.Filters = Config.TextColors.GetShadowByColor(0x1175A3, 3);
                mc_countHolder.AddChild(tf_currentAmount);
            }

            tf_currentLabel = new TextBase();
            {
                tf_currentLabel.Name = "tf_currentLabel";
                tf_currentLabel.X = 18f;
                tf_currentLabel.Y = 60f;
                tf_currentLabel.Width = 260;
                tf_currentLabel.FontName = "BebasNeue";
                tf_currentLabel.FontSize = 50;
                tf_currentLabel.TextColor = 16763672U;
                tf_currentLabel.Align = TextFormatAlign.Center;
                mc_countHolder.AddChild(tf_currentLabel);
            }

            mc_timer = new TimerText();
            {
                mc_timer.Name = "mc_timer";
                mc_timer.X = 1174f;
                mc_timer.Y = 225f;
                mc_timer.Textfield.Width = 246;
                mc_timer.Textfield.FontName = "BebasNeue";
                mc_timer.Textfield.FontSize = 80;
                mc_timer.Textfield.TextColor = 16741151U;
                mc_timer.IsRewinding = true;
                AddChild(mc_timer);
            }

            tf_timerLabel = new TextBase();
            {
                tf_timerLabel.Name = "tf_timerLabel";
                tf_timerLabel.X = 977f;
                tf_timerLabel.Y = 252f;
                tf_timerLabel.Width = 188;
                tf_timerLabel.FontName = "Roboto";
                tf_timerLabel.FontSize = 40;
                tf_timerLabel.TextColor = 15396086U;
                tf_timerLabel.Align = TextFormatAlign.Center;
                tf_timerLabel.StringID = "menu.common_ends_in";
                AddChild(tf_timerLabel);
            }

            tf_description = new TextBase();
            {
                tf_description.Name = "tf_description";
                tf_description.X = 294f;
                tf_description.Y = 178f;
                tf_description.Width = 677f;
                tf_description.Height = 130;
                tf_description.FontName = "Roboto";
                tf_description.FontSize = 35;
                tf_description.TextColor = 8950472U;
                tf_description.Align = TextFormatAlign.Left;
                tf_description.Multiline = true;
                AddChild(tf_description);
            }

            mc_currency = new ImageLoaderBase(200, 200);
            {
                mc_currency.Name = "mc_currency";
                mc_currency.X = 58f;
                mc_currency.Y = 186f;
                AddChild(mc_currency);
            }

            #endregion
        }

        public override void Show()
        {
            base.Show();

            if (!IsDataInitialized)
            {
                IsDataInitialized = true;

                #region initialize data

                Currency = EventInfos.Currency;
                EndTime = EventInfos.EndDate;
                CurrencySpent = EventInfos.Amount;
                
                // Takes the first milestone in list order whose objective exceeds the spent
                // amount, or 0 if there is none; with objectives 100, 250, 500 and 300 spent this
                // gives 500.
                NextRewardAmount = EventInfos.Milestones.FirstOrDefault(x => x.Objective > CurrencySpent)?.Objective ?? 0;
                Milestones = EventInfos.Milestones;
                // MilestoneOffset is set before the item counts, so it is in place when markers
                // are created and positioned with it.
                MilestoneOffset = mc_progression.Width / Milestones.Count;

                list_rewards.ItemCount = Milestones.Count;
                list_milestones.ItemCount = Milestones.Count;

                tf_description.Text = EventInfos.Text;

                // FindLastIndex gives -1 when no milestone is reached, and ElementAtOrDefault(-1)
                // yields null, so the base objective falls back to 0.
                int lastMilestoneIndex = EventInfos.Milestones.FindLastIndex(x => x.Objective <= CurrencySpent);
                int lastMilestoneObjective = EventInfos.Milestones.ElementAtOrDefault(lastMilestoneIndex)?.Objective ?? 0;

                // Fraction of the way from the last reached objective to the next one; with
                // objectives 100, 250, 500 and 300 spent this is (300 - 250) / (500 - 250) = 0.2.
                float percentInBetweenMilestones = NextRewardAmount > 0
                    ? (float)(CurrencySpent - lastMilestoneObjective) / (float)(NextRewardAmount - lastMilestoneObjective)
                    : 0f;
                float percentPerMilestone = 1.0f / Milestones.Count;
                // Each milestone owns an equal slice of the bar: in the example, 1/3 * 2 + 1/3 *
                // 0.2 = 0.733; once all are reached the index term alone gives 1.
                mc_progression.Percent = percentPerMilestone * (lastMilestoneIndex + 1) + percentPerMilestone * percentInBetweenMilestones;

                #endregion
            }
        }

        /// <summary>
        /// The data handlers are added here and removed in UnregisterEventListeners, so each
        /// registration is paired with one removal.
        /// </summary>
        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            list_milestones.ItemData += MilestoneItemDataHandler;
            list_rewards.ItemData += RewardItemDataHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            list_milestones.ItemData -= MilestoneItemDataHandler;
            list_rewards.ItemData -= RewardItemDataHandler;
        }

        /// <summary>
        /// Marker i sits at (i + 1) * MilestoneOffset, so with a bar 1000 wide and 4 milestones the
        /// markers land at 250, 500, 750 and 1000, the last at the bar's end.
        /// </summary>
        private DisplayObject MilestoneItemCreationHandler(int itemIndex, object[] args)
        {
            return new CurrencyEventMilestoneItem()
            {
                Name = "item_" + itemIndex,
                X = (itemIndex + 1) * MilestoneOffset
            };
        }

        /// <summary>
        /// Binds a marker's label and state from the milestone at the item's index.
        /// </summary>
        private void MilestoneItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            CurrencyEventMilestoneItem milestoneItem = e.DisplayItem as CurrencyEventMilestoneItem;
            int amount = Milestones.ElementAtOrDefault(e.ItemIndex).Objective;
            milestoneItem.Milestone = amount.FormatNumber();

            // With objectives 100, 250, 500 and 300 spent, 100 and 250 are Claimed, 500 is Next,
            // and anything above 500 is Further.
            if (amount <= CurrencySpent)
            {
                milestoneItem.State = MilestoneState.Claimed;
            }
            else if (amount <= NextRewardAmount)
            {
                milestoneItem.State = MilestoneState.Next;
            }
            else
            {
                milestoneItem.State = MilestoneState.Further;
            }
        }

        /// <summary>
        /// Binds one reward card: its objective, the event currency icon, whether it has been
        /// reached, and its reward.
        /// </summary>
        private void RewardItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            CurrencyEventRewardItem rewardItem = e.DisplayItem as CurrencyEventRewardItem;
            PlayerProfileComponent.SpendingEventInfo.Milestone milestone = Milestones.ElementAtOrDefault(e.ItemIndex);
            rewardItem.IsClaimed = milestone.Objective <= CurrencySpent;
            rewardItem.MilestoneAmount = milestone.Objective;
            rewardItem.MilestoneCurrencyPath = CurrencyData.GetCurrencyIconPath(Currency);
            // Only the first reward of each milestone is shown on the card.
            rewardItem.Reward = new RewardVO(milestone.Rewards.FirstOrDefault(), Root.GetBridge<InventoryBridge>(), true);

            // The claim effect runs only for a reached milestone not flagged as Displayed, and at
            // most once per index on this instance.
            if (rewardItem.IsClaimed && !milestone.Displayed && !ClaimedIndexes.Contains(e.ItemIndex))
            {
                ClaimedIndexes.Add(e.ItemIndex);
                rewardItem.Claim();
            }
        }
    }
}

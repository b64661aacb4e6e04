/*
 * Shows a daily login reward calendar: a horizontal list of day rewards, a large final champion
 * reward portrait with glow art, description and day text, and an animated character. RefreshData
 * reads the reward count, today's index and the final reward from the player profile bridge once.
 * The list then fills each item on demand through its ItemData event. ClaimReward starts a chain
 * of delayed calls that all share the container's cancellation token. For a normal day it marks
 * today's list item claimed and calls back into the JournalToday menu. For the last day it
 * overlays the final portrait, shows claim text and pushes the Rewards menu.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using UserInterface.Assets;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Managers;
using UserInterface.Menus;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Utilities;

namespace UserInterface.Controls.Rewards.Controls
{
    public class DailyRewardCalendarEvent : ContainerBase, IDailyLoginCalendar
    {
        // VFX
        [IFastAccess]
        private DialogCharacter mc_character;

        // Filler elements
        [IFastAccess]
        private ScrollableListBase list_rewards;
        [IFastAccess]
        private TextBase tf_description;
        [IFastAccess]
        private ChampionPortraitItem.ChampionPortraitItem mc_finalReward;
        [IFastAccess]
        private TextBase tf_finalReward;
        [IFastAccess]
        private TextBase tf_elapsedDays;

        /// <summary>
        /// Looked up from Root on every access and null while Root is null; the handlers and
        /// RefreshData use it without a null check, so they only work while the control is
        /// attached.
        /// </summary>
        [IFastAccess] private PlayerProfileBridge ProfileBridge { get { return Root?.GetBridge<PlayerProfileBridge>(); } }

        #region IDailyLoginCalendar implementation

        public bool IsInitialized { get; set; }
        public bool IsFirstLogin { get; set; }
        public string CalendarId { get; set; }
        public string CalendarSemId { get; set; }
        /// <summary>
        /// Zero-based position of today's reward, read from the bridge with CalendarSemId; it
        /// decides which list items appear claimed and whether ClaimReward takes the final-reward
        /// path.
        /// </summary>
        public int DailyRewardIndex { get; set; }
        public int RewardCount { get; set; }
        public string TitleStrId { get; set; }
        public string DescriptionStrId { get; set; }

        #endregion

        /// <summary>
        /// Delays handed to Tween.DelayedCall: the pre delay runs before the claim animation, the
        /// post delay before the follow-up step.
        /// </summary>
        public int ClaimPreDelay { get; set; } = 1000;
        public int ClaimPostDelay { get; set; } = 2000;

        protected override void Init()
        {
            base.Init();

            var mc_championBackground = new BitmapBase(UserInterface.Assets.menuDaily.daily_bg_portrait) { Name = "mc_championBackground", X = 718f, Y = 344f }; AddChild(mc_championBackground);
            var mc_championGlow = new BitmapBase(UserInterface.Assets.menuDaily.daily_bg_portrait_glow) { Name = "mc_championGlow", X = 834f, Y = 452f }; AddChild(mc_championGlow);
            var mc_arrow = new BitmapBase(UserInterface.Assets.menuDaily.daily_arrow) { Name = "mc_arrow", X = 558f, Y = 370 }; AddChild(mc_arrow);

            tf_elapsedDays = new TextBase { Name = "tf_elapsedDays", X = 684f, Y = 825f, Width = 612f, FontName = "BebasNeue", FontSize = 80, TextColor = 0x8892C8 };
            AddChild(tf_elapsedDays);

            tf_finalReward = new TextBase { Name = "tf_finalReward", X = 745f, Y = 406f, Width = 500f, FontName = "BebasNeue", FontSize = 60, TextColor = 0xEAECF6 };
            AddChild(tf_finalReward);

            // Final reward portrait
            mc_finalReward = new ChampionPortraitItem.ChampionPortraitItem() { Name = "mc_finalReward", X = 1028f, Y = 650f, ScaleX = 1.2f, ScaleY = 1.2f, SfxTouchEnd = null, UseTapEvent = true };
            AddChild(mc_finalReward);
            var mc_championBottomGlow = new BitmapBase(UserInterface.Assets.menuDaily.daily_portrait_glow) { Name = "championBottomGlow", X = 880f, Y = 712f }; AddChild(mc_championBottomGlow);
            var mc_championTopGlow = new BitmapBase(UserInterface.Assets.menuDaily.daily_portrait_glow) { Name = "mc_championTopGlow", X = 880f, Y = 482f }; AddChild(mc_championTopGlow);

            tf_description = new TextBase { Name = "tf_description", X = 720f, Y = 178f, Width = 435f, Height = 130, FontName = "Roboto", FontSize = 35, TextColor = 0x8892C8, Leading = -2, Align = TextFormatAlign.Left, VAlign = TextFormatVAlign.BOTTOM, Multiline = true };
            AddChild(tf_description);

            // Rewards list
            list_rewards = new ScrollableListBase(ListStrategies.HORIZONTAL_SQUARE, typeof(DailyRewardBigItem), new Rectangle(0, 0, 480, 790), null, 1.0f, 2, 34f, 16f);
            list_rewards.Name = "list_rewards";
            list_rewards.X = 118;
            list_rewards.Y = 184f;
            list_rewards.AddMask();
            AddChild(list_rewards);

            
            // Reads Root.VfxManager here, so Init depends on Root already being available.
            mc_character = new DialogCharacter { Name = "mc_character", X = 1400f, Y = 490f, ScaleX = 0.7f, ScaleY = 0.7f, VfxManager = Root.VfxManager };


            AddChild(mc_character);
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            // Each subscription here is removed in UnregisterEventListeners so re-registration
            // does not stack handlers.
            list_rewards.ItemData += RewardsItemDataHandler;
            list_rewards.ItemTap += RewardsItemTapHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            list_rewards.ItemData -= RewardsItemDataHandler;
            list_rewards.ItemTap -= RewardsItemTapHandler;
        }

        private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // Called by the list for each item it shows; the reward is fetched by index from the
            // bridge each time.
            var mrb = e.DisplayItem as DailyRewardItem;

            
            mrb.RewardVO = ProfileBridge.GetDailyRewardByIndex(CalendarId, e.ItemIndex);
            mrb.Day = e.ItemIndex+1;
            // With DailyRewardIndex 2 on first login, days 1 and 2 (indices 0 and 1) show claimed
            // and day 3 stays open so ClaimReward can animate it; on a later login indices 0 to 2
            // all show claimed.
            mrb.IsClaimed = IsFirstLogin ? (e.ItemIndex < DailyRewardIndex) : (e.ItemIndex <= DailyRewardIndex);
        }

        private void RewardsItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            var rewardVO = ProfileBridge.GetDailyRewardByIndex(CalendarId, e.ItemIndex);
            ProfileBridge.ShowRewardDetails(rewardVO);
        }

        public void RefreshData()
        {
            // Runs only once; the flag is set before any bridge call, so later calls do nothing
            // even if data has changed.
            if (IsInitialized)
                return;

            IsInitialized = true;
            RewardCount = ProfileBridge.GetDailyRewardCount(CalendarId);
            var rewardVo = ProfileBridge.GetDailyRewardFinalReward(CalendarId);
            CurrencyData.GetCurrencyLocId(rewardVo?.Id);
            DailyRewardIndex = ProfileBridge.GetDailyRewardCurrentIndex(CalendarSemId);

            // The last reward sits in the separate final portrait, so the list holds one fewer
            // item, e.g. 7 rewards give 6 list items for days 1 to 6.
            list_rewards.ItemCount = (int)RewardCount - 1;
            tf_description.StringID = DescriptionStrId;

            // Final reward
            mc_finalReward.ChampionVO = rewardVo.ChampionVO;

            // Shadow colour follows the champion's element, falling back to Element.ALL when the
            // final reward has no champion.
            tf_finalReward.Filters = TextColors.GetShadowByColor(TextColors.GetColorByElement(rewardVo.ChampionVO?.Element ?? Element.ALL, true), 3);
            tf_finalReward.StringID = rewardVo.ChampionVO?.NameStrId;
            // The day label is built with a fixed 7, independent of RewardCount.
            tf_elapsedDays.Text = LocalizationManager.ParseStringID("menu.calendar_day", 7);

            // Character
            var dialogVo = Root.GetBridge<MissionBridge>().GetAdvertisementDialogFromHeroID(rewardVo.ChampionVO?.HeroID);
            // The character only appears when the mission bridge has an advertisement dialog for
            // the champion's hero.
            if (dialogVo != null)
            {
                mc_character.VO = dialogVo;
                mc_character.PlayVFX(dialogVo.AssetPath, dialogVo.PositionX, dialogVo.PositionY, dialogVo.Scale, 0f, dialogVo.RotationY, null);
            }
        }

        public void ClaimReward()
        {
            // With RewardCount 7, index 6 takes the final path; index 3 animates list item 3 after
            // ClaimPreDelay.
            if (DailyRewardIndex >= RewardCount - 1)
            {
                ClaimFinalReward();
            }
            else
            {
                // The list item for today's index is looked up now and passed as the parameter
                // DisplayTodayReward receives.
                Tween.DelayedCall(ClaimPreDelay, DisplayTodayReward, list_rewards.GetItemByDataIndex(DailyRewardIndex), _cancellationToken);
            }
        }

        private void ClaimFinalReward()
        {
            // Covers the final portrait, using its bounds in this container's coordinates, with a
            // dark rectangle at 0.85 alpha; the claim text is centred on it and stays hidden until
            // DisplayFinalReward.
            var overlay = Draw.DrawRectangle(mc_finalReward.GetBounds(this), 0x192347);
            overlay.Name = "mc_overlay";
            overlay.Alpha = 0.85f;
            AddChild(overlay);

            var mc_claim = new ClaimText { Name = "mc_claim", X = overlay.GetBounds(this).Center.X, Y = overlay.GetBounds(this).Center.Y, Visible = false };
            AddChild(mc_claim);

            Tween.DelayedCall(ClaimPreDelay, DisplayFinalReward, mc_claim, _cancellationToken);
        }

        private void DisplayTodayReward(object param)
        {
            (param as DailyRewardItem).Claim();
            // After today's item is claimed, the journal is called back once ClaimPostDelay has
            // passed.
            Tween.DelayedCall(ClaimPostDelay, DisplayNextCalendarReward, null, _cancellationToken);
        }

        private void DisplayNextCalendarReward(object param)
        {
            // Check if dead or not
            if (Root == null || Stage == null)
                return;

            // The JournalToday menu on the stack drives the claim flow; it is asked to claim with
            // its selected tab index minus one.
            var journalToday = Root.MenuStack.GetMenuByType<JournalToday>();
            journalToday.ClaimRewards(journalToday.ListTabs.SelectedIndex - 1);
        }

        private void DisplayFinalReward(object param)
        {
            (param as ClaimText).Visible = true;
            (param as ClaimText).Animate();
            // The Rewards menu is pushed ClaimPostDelay after the claim text animation starts.
            Tween.DelayedCall(ClaimPostDelay, DisplayFinalRewardScreen, null, _cancellationToken);
        }

        private void DisplayFinalRewardScreen(object param)
        {
            // Check if dead or not
            if (Root == null || Stage == null)
                return;

            // The journal is flagged as having a pending claim animation before the Rewards menu
            // is pushed with the single final reward, fetched again from the bridge.
            Root.MenuStack.GetMenuByType<JournalToday>().IsPendingClaimAnimation = true;
            var rewardsParams = new RewardsParams(new List<RewardVO> { ProfileBridge.GetDailyRewardFinalReward(CalendarId) });
            Root.MenuStack.Push(typeof(Rewards), rewardsParams);
        }
    }
}

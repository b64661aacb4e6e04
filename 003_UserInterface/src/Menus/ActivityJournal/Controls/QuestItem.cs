/*
 * Displays one quest as a row with an icon, a description, a progress bar and count, a locked
 * reward list, and either a start or a claim button, plus a hidden debug completion button.
 * Callers set ItemVO and then call RefreshDisplay, which fills the texts and rewards from the
 * quest and picks which button shows and whether the row is dimmed. Touch handlers are attached
 * only while the row is on stage, and they reach the quest, challenge and profile bridges through
 * the RootManager found on the stage. A claim is sent through QuestBridge inside a throbber
 * transaction; on success the quest is marked claimed, the row is redrawn and the journal is asked
 * to refresh.
 */
using System;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Aspects;
using UserInterface.Utilities;
using UserInterface.Components;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Challenge;
using UserInterface.Config;
using Game;
using UserInterface.Assets;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Controls.Rewards;
using UserInterface.Bridges.PlayerProfile;

namespace UserInterface.Menus.ActivityJournal.Controls
{
    public class QuestItem : Sprite, IFastAccess
    {
        /// <summary>
        /// Holds every visible part except the debug button, so setting its Alpha dims the whole
        /// quest row without fading the debug button.
        /// </summary>
        protected Sprite mc_content;

        protected ImageLoaderBase mc_icon;
        protected TextBase tf_desc;
        protected ProgressBar cmp_progress;
        protected TextBase tf_progress;

        protected ScrollableListBase list_reward;
        protected SimpleButton btn_claim;
        protected SimpleButton btn_go;

        protected BitmapBase mc_background;
        protected PlaceholderButton btn_debugComplete;

        /// <summary>
        /// Quest shown by the row. Setting it does not redraw anything; RefreshDisplay must be
        /// called afterwards.
        /// </summary>
        public QuestVO ItemVO
        {
            get;
            set;
        }

        public string Icon
        {
            get
            {
                return mc_icon.ImagePath;
            }
            set
            {
                mc_icon.ImagePath = value;
            }
        }

        /// <summary>
        /// Shows or hides the debug completion button, which the constructor creates hidden.
        /// </summary>
        public bool ShowCheat
        {
            get
            {
                return btn_debugComplete.Visible;
            }

            set
            {
                btn_debugComplete.Visible = value;
            }
        }

        public QuestItem()
			: base()
		{
            mc_content = new Sprite();
            mc_content.Name = "mc_content";
            // Children are drawn in the order they are added, so the background frame goes in
            // first and sits behind everything else in mc_content.
            this.AddChild(mc_content);

            mc_background = new BitmapBase(menuAchievements.dailies_frame_generic);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            cmp_progress = new ProgressBar(commonMisc.xpbar_big_purple, commonMisc.xpbar_big_blue);
            cmp_progress.Name = "cmp_progress";
            cmp_progress.MouseEnabled = false;
            cmp_progress.X = 157;
            cmp_progress.Y = 63;
            cmp_progress.Width = 394;
            // Tints only the bar's background asset, leaving the fill colours passed to the
            // constructor unchanged.
            Colorize.Tint(cmp_progress.AssetBackground, 0x1F2D53, 100);
            mc_content.AddChild(cmp_progress);

            tf_desc = new TextBase();
            tf_desc.Name = "tf_desc";
            tf_desc.MouseEnabled = false;
            tf_desc.X = 156;
            tf_desc.Y = 32;
            tf_desc.Width = 740;
            tf_desc.FontName = "Roboto";
            tf_desc.FontSize = 30;
            tf_desc.TextColor = 0xA1BFFE;
            tf_desc.UseDefaultShadow = false;
            tf_desc.IsUpperCase = false;
            tf_desc.Align = TextFormatAlign.Left;
            mc_content.AddChild(tf_desc);

            tf_progress = new TextBase();
            tf_progress.Name = "tf_progress";
            tf_progress.MouseEnabled = false;
            tf_progress.X = 572;
            tf_progress.Y = 80;
            tf_progress.Width = 185;
            tf_progress.FontName = "BebasNeue";
            tf_progress.FontSize = 50;
            tf_progress.TextColor = 0xA1BFFE;
            tf_progress.UseDefaultShadow = false;
            tf_progress.Align = TextFormatAlign.Left;
            mc_content.AddChild(tf_progress);

            var rewardWindow = new Rectangle(0, 0, 500, 100);
            list_reward = new ScrollableListBase(ListStrategies.VERTICAL_LIST, typeof(QuestRewardItem), rewardWindow, rewardWindow, verticalSpacing: 15);
            // Locked, so the reward list does not scroll; its 500 by 100 window only frames the
            // rewards.
            list_reward.IsLocked = true;
            list_reward.Name = "list_reward";
            list_reward.X = 875;
            list_reward.Y = 19;
            list_reward.ScaleX = 0.95f;
            list_reward.ScaleY = 0.95f;
            mc_content.AddChild(list_reward);

            BitmapBase bg_reward = new BitmapBase(menuAchievements.achievement_frame_reward);
            bg_reward.Name = "mc_bgReward";
            bg_reward.X = -18;
            bg_reward.Y = -4;
            bg_reward.ScaleX = bg_reward.ScaleY = 1.05f;
            // Inserted at index 0 so the reward frame is drawn behind the reward rows the list
            // creates.
            list_reward.AddChildAt(bg_reward, 0);

            btn_claim = new SimpleButton(commonButton.btn_large_orange, true, true, true, 0.74f);
            btn_claim.Name = "btn_claim";
            btn_claim.Textfield.Y = -20;
            btn_claim.Textfield.FontSize = 70;
            btn_claim.ScaleX = btn_claim.ScaleY = 0.6f;
            btn_claim.X = 1368;
            btn_claim.Y = 80;
            btn_claim.LabelID = "menu.common_btn_claim";
            btn_claim.SfxTouchEnd = "sfx_ui_button_claim_reward";
            mc_content.AddChild(btn_claim);

            btn_go = new SimpleButton(commonButton.btn_large);
            btn_go.Name = "btn_info";
            btn_go.AssetBackground.ScaleX = 0.85f;
            btn_go.AssetBackground.ScaleY = 0.85f;
            // Moving the background back by half its scaled width and height centres the art on
            // the button's origin, which then lands at (1368, 62).
            btn_go.AssetBackground.X = btn_go.AssetBackground.Width * -0.5f;
            btn_go.AssetBackground.Y = btn_go.AssetBackground.Height * -0.5f;
            btn_go.ScaleX = btn_go.ScaleY = 0.85f;
            btn_go.X = 1368;
            btn_go.Y = 62;
            btn_go.LabelID = "menu.common_btn_start";
            mc_content.AddChild(btn_go);

            // The -60, -60, 120, 120 rectangle centres a 120 by 120 image on the loader's origin,
            // which is placed at (68, 62).
            mc_icon = new ImageLoaderBase(-60, -60, 120, 120);
            mc_icon.Name = "mc_icon";
            mc_icon.X = 68;
            mc_icon.Y = 62;
            mc_content.AddChild(mc_icon);

            btn_debugComplete = new PlaceholderButton(160, 115, 0xD36300, 40, false);
            btn_debugComplete.Name = "btn_debugComplete";
            btn_debugComplete.X = 680;
            btn_debugComplete.Y = 5;
            btn_debugComplete.Label = "Complete";
            btn_debugComplete.Visible = false;
            // Added to the row itself rather than mc_content, so the 0.2 alpha of a claimed quest
            // does not fade it.
            AddChild(btn_debugComplete);

			// handlers
			AddedToStage += AddedToStageHandler;
			// Input handlers are attached on AddedToStage and removed on RemovedFromStage in
			// matching pairs, so a row that is re-added is not subscribed twice and does not react
			// while off stage.
			RemovedFromStage += RemovedFromStageHandler;
		}

		private void AddedToStageHandler(Object sender, EventArgs e)
		{
            btn_claim.TouchEnd += ClaimTouchEndHandler;
            btn_go.TouchEnd += GoTouchEndHandler;
            list_reward.ItemTap += RewardItemTapHandler;
            btn_debugComplete.TouchEnd += DebugCompleteTouchEndHandler;
		}

		private void RemovedFromStageHandler(Object sender, EventArgs e)
		{
            btn_claim.TouchEnd -= ClaimTouchEndHandler;
            btn_go.TouchEnd -= GoTouchEndHandler;
            list_reward.ItemTap -= RewardItemTapHandler;
            btn_debugComplete.TouchEnd -= DebugCompleteTouchEndHandler;
		}

		/// <summary>
		/// The row's bounds come only from the background frame, measured in the row's own
		/// coordinates, so the other children do not change the size used for layout.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return mc_background.GetBounds(this);
		}

        private void RewardItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            if (ItemVO == null || Stage == null)
                return;
            var root = ((RootManager)Stage.GetChildByName(Global.RootName));
            var bridge = root.GetBridge<PlayerProfileBridge>();
            // The tapped row index is used directly as an index into Rewards, which works because
            // RefreshDisplay filled the rows from Rewards in the same order.
            bridge.ShowRewardDetails(ItemVO.Rewards[e.ItemIndex]);
        }

        private void ClaimTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (ItemVO == null || Stage == null)
                return;
            // Captured so the response updates the quest that was tapped even if ItemVO is
            // reassigned before the response arrives.
            var itemVO = ItemVO;
            var root = (RootManager)Stage.GetChildByName(Global.RootName);

            var callback = new Action<UserInterfaceRequestResponse>((response) =>
            {
                // The response can arrive after the row has left the stage. The root is looked up
                // again while there is a stage, and the root captured at tap time is used otherwise.
                if (Stage != null)
                    root = (RootManager)Stage.GetChildByName(Global.RootName);
                if (root != null)
                {
                    // Ends the transaction opened with the same "QuestItemClaim" key before the
                    // claim was sent; the two keys must stay identical.
                    root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("QuestItemClaim");

                    if (response.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
                    {
                        // On a timeout every menu above the root menu is closed before the alert
                        // is shown.
                        root.MenuStack.PopAllAbove(root.RootClass);
                        root.TimeoutAlert();
                    }
                    else if (response.Status == UserInterfaceRequestResponse.RequestStatus.OK)
                    {
                        // Set before RefreshDisplay so the redrawn row takes the claimed branch,
                        // hiding both buttons and dimming to 0.2 alpha.
                        itemVO.IsClaimed = true;

                        // Skips the redraw when the row has left the display list before the
                        // response arrived.
                        if (Stage != null && Parent != null)
                            RefreshDisplay();

                        var bridge = root.GetBridge<QuestBridge>();
                        bridge.DispatchEvent(this, QuestEventType.RefreshData);
                        bridge.DispatchEvent(this, QuestEventType.RefreshTabs);

                        // check if we need to display a generic claim
                        if (itemVO.CheckIfFullscreenClaim())
                            root.MenuStack.Push(typeof(Rewards), new RewardsParams(itemVO.Rewards));
                        else
                            bridge.CheckLevelUp();
                    }
                    else
                    {
                        root.MenuStack.PopAllAbove(root.RootClass);
                        root.UnknownAlert();
                    }
                }
            });

            // Only a completed quest that is not yet claimed sends a request; any other tap does
            // nothing.
            if (itemVO.IsCompleted && !itemVO.IsClaimed)
            {
                root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin("QuestItemClaim", btn_claim);

                // Quests that get the full-screen Rewards menu skip the in-row animation, and the
                // others animate at tap time without waiting for the server response.
                if (!itemVO.CheckIfFullscreenClaim())
                    PlayRewardAnimation();

                var bridge = root.GetBridge<QuestBridge>();
                bridge.ClaimReward(itemVO, callback);
            }
        }

        private void GoTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Unlike the other tap handlers, this one does not check Stage or ItemVO for null
            // before using them.
            var root = ((RootManager)Stage.GetChildByName(Global.RootName));
            var bridge = root.GetBridge<QuestBridge>();
            bridge.MissionRedirection(ItemVO);
        }

        /// <summary>
        /// Fills one reward row from the reward at the same index in the current quest.
        /// </summary>
        private void RewardItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as QuestRewardItem).RewardVO = ItemVO.Rewards[e.ItemIndex];
        }

        public void RefreshDisplay()
        {
            if (ItemVO != null)
            {
                tf_desc.StringID = ItemVO.DescriptionStrId;
                // The shown count is capped at the goal, so with CurrentCount 7 and GoalCount 5
                // the text reads "5 / 5" and the bar is full, because Math.Min(1, 7 / 5 = 1.4)
                // gives 1.
                tf_progress.Text = TextUtilities.FormatNumber(Math.Min(ItemVO.CurrentCount, ItemVO.GoalCount)) + " / " + TextUtilities.FormatNumber(ItemVO.GoalCount);
                cmp_progress.Percent = Math.Min(1.0f, (float)ItemVO.CurrentCount / (float)ItemVO.GoalCount);

                // The data handler is attached only around the ItemCount assignment, so it handles
                // the ItemData raised while the count is set and no other ItemData raised by the
                // list later.
                list_reward.ItemData += RewardItemDataHandler;
                list_reward.ItemCount = ItemVO.Rewards.Count;
                list_reward.ItemData -= RewardItemDataHandler;

                if (ItemVO.IsCompleted)
                {
                    if (!ItemVO.IsClaimed)
                    {
                        btn_go.Visible = false;
                        btn_claim.Visible = true;
                        mc_content.Alpha = 1.0f;
                    }
                    else
                    {
                        btn_go.Visible = false;
                        btn_claim.Visible = false;
                        mc_content.Alpha = 0.2f;
                    }
                }
                else
                {
                    // An unfinished quest shows the start button only when its Type is not zero;
                    // with Type 0 neither button is shown.
                    btn_go.Visible = (ItemVO.Type != 0);
                    btn_claim.Visible = false;
                    mc_content.Alpha = 1.0f;
                }
            }
        }

        private void PlayRewardAnimation()
        {
            var root = (RootManager)Stage.GetChildByName(Global.RootName);
            var bridge = root.GetBridge<QuestBridge>();
            for (int itemIndex = 0; itemIndex < list_reward.ItemCount; itemIndex++)
            {
                var item = list_reward.GetItemByDataIndex(itemIndex) as QuestRewardItem;
                // Bounds are taken in root.LayerNavigation coordinates so each animation starts
                // where its reward row appears on that layer.
                bridge.PlayRewardAnimation(item.RewardVO, item.GetBounds(root.LayerNavigation));
            }
        }

        public bool DebugClaim
        {
            // Assigning any value plays the reward animation; the value itself is ignored.
            set
            {
                PlayRewardAnimation();
            }

            get
            {
                // The getter always returns true.
                return true;
            }
        }

        private void DebugCompleteTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Finds the root through DisplayObjectUtilities.GetRoot instead of looking it up by
            // name on the stage, and does nothing when no root or quest is set.
            RootManager root = DisplayObjectUtilities.GetRoot(this);
            if (root != null && ItemVO != null)
            {
                root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin("DebugCompleteAchievement");
                root.GetBridge<ChallengeBridge>().DebugCompleteAchievement(ItemVO.AchievementType, ItemVO.Id, DebugCompleteAchievementCallback);
            }
        }

        private void DebugCompleteAchievementCallback(UserInterfaceRequestResponse obj)
        {
            // Ends the debug throbber transaction and asks for a data refresh without looking at
            // the response status.
            RootManager root = DisplayObjectUtilities.GetRoot(this);
            if (root != null)
            {
                root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("DebugCompleteAchievement");

                root.GetBridge<QuestBridge>().DispatchEvent(this,QuestEventType.RefreshData);
            }
        }
        protected static int bhf(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);
    }
}

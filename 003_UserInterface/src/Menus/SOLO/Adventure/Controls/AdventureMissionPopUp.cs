/*
 * Shows a slide-in pop-up for one adventure map node, with a title, the node name and description,
 * the mission image, a horizontally scrolling row of possible drop rewards, a battle button priced
 * in energy, and a close button. Init builds the display children once, and Show fills them from
 * AdventureMapNodeVo, DifficultyVo, MissionVo, DropTableVo and TitleStr, so those must be set
 * before Show is called. A close is only requested through the UpdateMenuState delegate with
 * MISSION_POPUP_END, while the battle button pushes a dialog or team selection onto the menu
 * stack. Hide tweens the content away and then detaches the pop-up from its parent.
 */
using static Game.DialogComponent;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
    public class AdventureMissionPopUp : ContainerBase
    {
        #region Variables
        private string _titleStr;
        /// <summary>
        /// Invoked with a null-conditional call, so if no delegate is assigned, taps on the close
        /// button or outside the pop-up do nothing.
        /// </summary>
        internal UpdateMenuState UpdateMenuState { get; set; }
        internal GetCurrentMenuState GetCurrentMenuState { get; set; }
        public AdventureMapNodeVO AdventureMapNodeVo { get; set; }
        public MissionVO MissionVo { get; set; }
        public DifficultyVO DifficultyVo { get; set; }
        public AdventureMapVO AdventureMapVo { get; set; }
        public DropTableVO DropTableVo { get; set; }
        public string TitleStr
        {
            get { return _titleStr; }
            set { _titleStr = value; }
        }

        /// <summary>
        /// Returns null until Init has created btn_battle.
        /// </summary>
        public PurchaseButton BattleButton
        {
            get { return btn_battle; }
        }

        #endregion

        #region DisplayListMembers
        private Sprite mc_block;
        private AssetBase mc_background;
        private CloseButton btn_close;
        private PurchaseButton btn_battle;
        private TextBase tf_title;
        private TextBase tf_nodeName;
        private TextBase tf_desc;
        private TextBase tf_rewards;
        private AssetBase mc_missionImg;
        private ScrollPaneBase mc_scrollPane;
        private BitmapBase mc_titleBackground;
        #endregion

        #region Constructor
        public AdventureMissionPopUp()
        {
            // Built in the constructor because Init sizes the touch block and several text fields
            // from mc_background.Width and Height.
            mc_background = new AssetBase(menuWorldMap_v2.worldmap_bg_popup) { Name = "mc_background" };
            mc_content.AddChild(mc_background);
        }
        #endregion

        #region Overrides
        protected override void Init()
        {
            base.Init();

            // create a block to block game from getting touches
            mc_block = Draw.DrawRectangle(0, 0, mc_background.Width + 100, mc_background.Height);
            // The block sits at index 0, beneath every other child, so it only receives touches
            // that miss the pop-up's own controls.
            mc_block.Alpha = 0.0001f;
            AddChildAt(mc_block, 0);

            // Created without a bitmap; Show loads the node's mission image into it.
            mc_missionImg = new AssetBase { Name = "mc_missionImg", X = 16, Y = 16 };
            mc_content.AddChild(mc_missionImg);

            // Shares the image's 16,16 origin so the title band overlays the top of the mission
            // image.
            mc_titleBackground = new BitmapBase(menuWorldMap_v2.worldmap_bg_popup_titleBg) { Name = "mc_titleBackground", X = 16, Y = 16, ScaleY = 1.1f };
            mc_content.AddChild(mc_titleBackground);
            tf_title = new TextBase
            {
                Name = "tf_title",
                Width = mc_background.Width,
                Y = 75,
                X = 40,
                FontName = "BebasNeue",
                FontSize = 70,
                Filters = TextColors.LightBlueShadowLarge,
                Align = TextFormatAlign.Center
            };
            mc_content.AddChild(tf_title);

            tf_nodeName = new TextBase
            {
                Name = "tf_nodeName",
                Width = mc_background.Width - 100,
                Height = 91,
                X = 40,
                Y = 110,
                FontName = "BebasNeue",
                TextColor = 0x9698F4,
                FontSize = 40,
                Filters = TextColors.BasicShadow,
                Align = TextFormatAlign.Center,
                VAlign = TextFormatVAlign.Center
            };
            mc_content.AddChild(tf_nodeName);

            tf_desc = new TextBase
            {
                Name = "tf_desc",
                Width = mc_background.Width - 100,
                Height = 100,
                X = 40,
                Y = 320,
                Align = TextFormatAlign.Center,
                VAlign = TextFormatVAlign.Center,
                FontName = "Roboto",
                TextColor = 0x9698F4,
                FontSize = 35,
                Multiline = true
            };
            mc_content.AddChild(tf_desc);
            
            tf_rewards = new TextBase
            {
                Name = "tf_rewards",
                Width = mc_background.Width,
                Y = 460,
                FontName = "BebasNeue",
                FontSize = 40,
                Filters = TextColors.LightBlueShadowLarge
            };
            mc_content.AddChild(tf_rewards);

            // Rewards are laid out in a single row, so only horizontal scrolling is enabled.
            mc_scrollPane = new ScrollPaneBase { Name = "mc_scrollPane", ScrollHorizontally = true, ScrollVertically = false };
            mc_scrollPane.X = 20;
            mc_scrollPane.Y = 490;
            // Depends on ScrollPaneBase owning children named mc_bounds and mc_mask; if either is
            // missing, the as cast gives null and the following assignment throws.
            var mcBounds = mc_scrollPane.GetChildByName("mc_bounds") as Sprite;
            mcBounds.Width = 616;
            mcBounds.Height = 190;
            var mcMask = mc_scrollPane.GetChildByName("mc_mask") as Sprite;
            // The mask spans from -4 to 616, matching the bounds' right edge while reaching 4 px
            // further left.
            mcMask.X = -4;
            mcMask.Width = 620;
            mcMask.Height = mcBounds.Height;
            mc_content.AddChild(mc_scrollPane);

            btn_battle = new PurchaseButton(commonButton.btn_large_orange, 110, 110, 268, 11, 200, 64, 10, 90, 64, false, 0.74f)
            {
                Name = "btn_battle",
                X = 115,
                Y = 720,
                ScaleX = 0.8f,
                ScaleY = 0.8f,
                SfxTouchEnd = "sfx_ui_button_special"
            };
            mc_content.AddChild(btn_battle);

            btn_close = new CloseButton
            {
                Name = "btn_close",
                X = 581,
                Y = 67,
                ScaleX = 0.9f,
                ScaleY = 0.9f,
                SfxTouchEnd = "sfx_ui_back"
            };
            mc_content.AddChild(btn_close);
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            // Each subscription here is removed in UnregisterEventListeners; the stage tap handler
            // is attached separately in Show.
            btn_close.TouchEnd += CloseTouchEndHandler;
            btn_battle.TouchEnd += BattleTouchEnd;
        }

        
        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            btn_close.TouchEnd -= CloseTouchEndHandler;
            btn_battle.TouchEnd -= BattleTouchEnd;
            // Pairs with the subscription made at the end of Show, so it assumes Parent is still
            // set when listeners are unregistered.
            Parent.TouchTap -= StageTouchTapHandler;
        }
        #endregion
        #region Event Handlers
        private void BattleTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // A battle-start dialog is pushed only when a new dialog exists and at least one
            // dialog matches ON_BATTLE_START; the early return keeps team selection from being
            // pushed on top of it. Otherwise TeamSelection is pushed with no argument.
            var missionBridge = Root.GetBridge<MissionBridge>();
            if (missionBridge.HasNewDialog("unassigned", "unassigned") &&
                missionBridge.GetMissionDialogs("unassigned", "unassigned", DialogTrigger.ON_BATTLE_START).Count >0)
            {
                Root.MenuStack.Push(typeof(Menus.SOLO.Controls.Dialog), DialogTrigger.ON_BATTLE_START);
                return;
            }
            Root.MenuStack.Push(typeof(Menus.TeamSelection.TeamSelection), null);
        }

        private void StageTouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            // The as cast yields null when the target is not a DisplayObject.
            var is_sender_child = DisplayObjectUtilities.IsDisplayObjectChildOf(touchEvent.Target as DisplayObject, this);
            // A tap on a map node is excluded, so choosing a node does not also report
            // MISSION_POPUP_END from here.
            bool isMissionButton = touchEvent.Target is AdventureMapNode;
            // close popup if a touch on the stage targets something other than the popup itself or a map node
            if (touchEvent.Target != this && !is_sender_child && !isMissionButton)
            {
                UpdateMenuState?.Invoke(AdventureMenuState.MISSION_POPUP_END, null);
            }
        }
        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            UpdateMenuState?.Invoke(AdventureMenuState.MISSION_POPUP_END, null);
        }
        #endregion

        public override void Show()
        {
            // Uses whatever TitleStr held at the moment Show runs; a later change is not shown
            // until Show is called again.
            tf_title.Text = _titleStr;
            tf_rewards.StringID = "menu.adventure_possible_rewards";
            tf_nodeName.StringID = AdventureMapNodeVo.NodeNameStrID;
            tf_desc.StringID = AdventureMapNodeVo.NodeDescStrID;


            mc_missionImg.LoadBitmap(AdventureMapNodeVo.MissionImg);

            btn_battle.Cost = DifficultyVo.EnergyQty;
            btn_battle.CurrencyId = "Energy";
            btn_battle.CostAsset.FontSize = 70;
            btn_battle.LabelAsset.FontSize = 70;
            btn_battle.LabelID = "menu.common_btn_battle";
            btn_battle.LabelAsset.Visible = true;
            // Both arrays are indexed by the difficulty level cast to int, so each must hold an
            // entry for that level.
            bool isComplete = MissionVo.IsCompleted[(int)DifficultyVo.Level];
            bool isUnlocked = MissionVo.Unlocked[(int)DifficultyVo.Level];
            // Worked cases: unlocked and not complete gives true; complete and repeatable gives
            // true without checking Unlocked; complete but not repeatable gives false; locked and
            // not complete gives false.
            btn_battle.MouseEnabled = (!isComplete && isUnlocked) || (MissionVo.IsRepeatable && isComplete);

            //Fill in all the drop rewards
            RefreshDropInfo();

            // Content starts one full width to the right at half alpha, so a width of 660 starts
            // at x 660, then eases over 350 to x -10 and full alpha.
            mc_content.X = mc_content.Width;
            mc_content.Alpha = 0.5f;
            TweenLite.To(mc_content, 350, new TweenLiteArgs(
                x: -10,
                alpha: 1,
                ease: Exponential.EaseOut));

            base.Show();
            // Needs a non-null Parent; taps anywhere in the parent are routed to
            // StageTouchTapHandler while the pop-up is open.
            Parent.TouchTap += StageTouchTapHandler;
        }

        private void RefreshDropInfo()
        {
            // Removes every child, including the two spacer sprites from the last call, so
            // reopening the pop-up does not stack old rewards.
            while (mc_scrollPane.Content.NumChildren > 0)
            {
                mc_scrollPane.Content.RemoveChildAt(0);
            }
            // With no drop table, only the two spacer sprites are added and the row is empty.
            if (DropTableVo != null)
            {
                // The order of these loops sets the left-to-right order of reward categories.
                foreach (GearSetVO gearSet in DropTableVo.GearSetList)
                {
                    AddDropInfoItem(new DropInfosGearSetItem(gearSet,true));
                }
                foreach (var Champ in DropTableVo.ChampionList)
                {
                    // Champion, critter and shard items are shifted 20 right and 22 down within
                    // their slot.
                    AddDropInfoItem(new DropInfosChampionItem(Champ, true), xOffset: 20, yOffset: 22);
                }
                foreach (var Critter in DropTableVo.CritterList)
                {
                    AddDropInfoItem(new DropInfosChampionItem(Critter, true), xOffset: 20, yOffset: 22);
                }
                foreach (var ChampShards in DropTableVo.ChampionShardsList)
                {
                    AddDropInfoItem(new DropInfosChampionShardsItem(ChampShards, true), xOffset: 20, yOffset: 22);
                }
                foreach (var Essence in DropTableVo.EssenceList)
                {
                    AddDropInfoItem(new DropInfoEssenceItem(Essence));
                }
                foreach (var Stones in DropTableVo.StoneList)
                {
                    AddDropInfoItem(new DropInfoCurrencyItem(Stones));
                }
                foreach (var Gems in DropTableVo.GemList)
                {
                    AddDropInfoItem(new DropInfoCurrencyItem(Gems));
                }
                foreach (var Gold in DropTableVo.GoldList)
                {
                    AddDropInfoItem(new DropInfoCurrencyItem(Gold));
                }
                
            }

            // Two transparent 2x2 sprites widen the content's bounds: one sits 35 px left of the
            // first slot, and one, added after all items, sits at the right edge of the items.
            var arrowPositive = Draw.DrawRectangle(2f, 2f, 0u) as Sprite;
            arrowPositive.X = -35;
            arrowPositive.Alpha = 0;
            mc_scrollPane.Content.AddChild(arrowPositive);

            var arrowNegative = Draw.DrawRectangle(2f, 2f, 0u) as Sprite;
            arrowNegative.X = mc_scrollPane.Content.Width;
            arrowNegative.Alpha = 0;
            mc_scrollPane.Content.AddChild(arrowNegative);
        }

        /// <summary>
        /// Positions an item from its slot index, taken as NumChildren before it is added, with 140
        /// px wide items on a 165 px pitch starting at x 95. For example, the third item
        /// (NumChildren 2) lands at 2*165+95 = 425, or 445 with a champion offset, at y 92 or 114.
        /// The layout holds only because RefreshDropInfo clears the content first and adds the
        /// spacers last.
        /// </summary>
        private void AddDropInfoItem(Sprite Item, float xOffset = 0, float yOffset = 0)
        {
            // Position and scale the item
            Item.Width = 140;
            Item.Height = 140;
            Item.Y = 92 + yOffset;
            Item.X = mc_scrollPane.Content.NumChildren * (140 + 25) + 95 + xOffset;
            mc_scrollPane.Content.AddChild(Item);
        }

        public override void Hide()
        {
            // Mirrors the Show tween in reverse, and the pop-up is detached only after the
            // animation completes; the null-conditional call skips removal if it already has no
            // parent.
            TweenLite.To(mc_content, 350, new TweenLiteArgs(
                x: mc_content.Width,
                alpha: 0f,
                onComplete: delegate (ITween tween, object param) 
                {
                    Parent?.RemoveChild(this);
                }));

            Stage.TouchTap -= StageTouchTapHandler;
        }
    }
}

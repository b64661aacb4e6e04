/*
 * Shows the defeat screen after a MOBA match in three stages: the defeat title animates in, then
 * an Elo score panel appears, then the loss rewards appear with their descriptions and buttons. On
 * focus-in it reads the "Lose" entry of the MOBA reward table into two currency rewards, and both
 * reward lists index these by position. A tap or a 10-second countdown moves the screen from the
 * title to the score panel. A second tap hides the panel and starts staggered delayed calls that
 * fill the description list, then the rewards list, then show the buttons.
 */
namespace UserInterface.Menus.ActionResult
{
    using Ixtarex.Aspects;
    using Bridges.AsyncPVP.VO;
    using Bridges.Gameplay;
    using Bridges.PlayerProfile;
    using Bridges.Shop;
    using Bridges.Sound;
    using System.Collections.Generic;
    using System;
    using Config;
    using Controls;
    using UserInterface.Controls.Background;
    using UserInterface.Controls.CommonButtons;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Animation;
    using Ixtarex.Engine.UI.Animation.Easing;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Filters;
    using Ixtarex.Engine.UI.Flash.Text;
    using Game;
    using static Game.MOBADataComponent;
    using static Game.PlayerProfileComponent;
    using Components;
    using Managers;
    using Menus.ActionResult.Controls;
    using Utilities;
    using Ixtarex.Engine.UI.Flash;

    [HasFastAccess]
    public class MobaDefeat : MenuBase
    {
        /// <summary>
        /// Fetched at the end of Init. Supplies the player's name, level, avatar, current Elo and
        /// the per-currency weekly amounts already acquired.
        /// </summary>
        PlayerProfileBridge _playerProfileBridge;
        /// <summary>
        /// Rebuilt on each focus-in that is not up to date. The order is fixed: index 0 is the PvP
        /// currency and index 1 is the shards. Both item factories and RewardsItemDataHandler read
        /// entries by item index, so reordering here changes which icon and description each row
        /// gets.
        /// </summary>
        public List<LevelRewardData> BasicRewards { get; set; }
        /// <summary>
        /// Taken from the push parameter with "as", so it is null when the parameter has another
        /// type. The Elo code then treats the modification as 0.
        /// </summary>
        MobaRewardEventArgs _mobaRewardArgs;
        int _cooldown;
        /// <summary>
        /// The countdown tween drives this property, not the field. Each value the tween assigns is
        /// written into tf_timer through this setter.
        /// </summary>
        public int Cooldown
        {
            get { return _cooldown; }
            set
            {
                _cooldown = value;
                tf_timer.Text = _cooldown.ToString();
            }
        }

        /// <summary>
        /// Sets up a full-screen menu with the default background and no freemium bar.
        /// </summary>
        public MobaDefeat()
        {
            Name = "menu_mobaDefeat";
            Mockup = "";

            ShowFreemiumBar = false;
            IsFullScreen = true;
            BackgroundType = BackgroundType.Default;
        }

        #region Components
        /// <summary>
        /// Non-null only from the end of the intro until the first tap or timeout. OnBackKeyPress
        /// uses this to tell the countdown stage apart.
        /// </summary>
        ITween tween_timer;

        /// <summary>
        /// Created in TapToContinueHandler1 each time that handler runs, not in Init.
        /// </summary>
        ArenaScoreItem mc_mobaScore;

        Sprite mc_titleHolder;
        TextBase tf_rewardsLabel;
        TextBase tf_defeat;

        /// <summary>
        /// A decorative copy of the title with a wider glow than tf_defeat. It starts at alpha 0
        /// and the intro fades it in.
        /// </summary>
        TextBase tf_defeatDeco;
        /// <summary>
        /// A second copy of the title and its wings at the same position. It is added after
        /// mc_titleHolder, so it draws above it. The intro scales it up while it fades out, and the
        /// second tap hides it.
        /// </summary>
        Sprite mc_decotitleHolder;
        TextBase tf_decoDefeat;
        TextBase tf_continue;
        TextBase tf_timer;

        ListBase list_rewards;
        ListBase list_descriptions;
        Sprite mc_descriptionHolder;

        Sprite mc_buttonHolder;
        SimpleButton btn_continue;
        SimpleButton btn_pvpShop;


        /// <summary>
        /// Builds the whole display tree once. The two title holders sit at the horizontal center
        /// of the master area, so their children use offsets around 0. For example, X -512 with
        /// Width 1024 centers a text field on the holder.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            #region Init victory_complete
            mc_titleHolder = new Sprite();
            mc_titleHolder.Name = "mc_titleHolder";
            // The title takes no pointer input, so taps go to the Stage TouchEnd handlers that
            // drive the stages.
            mc_titleHolder.MouseEnabled = false;
            mc_titleHolder.MouseChildren = false;
            mc_titleHolder.X = Config.Global.Master.Center.X;
            mc_titleHolder.Y = 250f;
            AddChild(mc_titleHolder);

            // Both wings use the same bitmap at a faint 0.1 alpha. The right one sits at +515 and
            // is mirrored by ScaleX -1, and the left one sits at -515.
            var rightWing = new BitmapBase(Assets.menuVictory.victory_decoration);
            rightWing.Name = "mc_rightWing";
            rightWing.X = 515f;
            rightWing.Y = -139f;
            rightWing.ScaleX = -1;
            rightWing.Alpha = 0.1f;
            mc_titleHolder.AddChild(rightWing);

            var leftWing = new BitmapBase(Assets.menuVictory.victory_decoration);
            leftWing.Name = "mc_leftWing";
            leftWing.X = -515f;
            leftWing.Y = -139f;
            leftWing.Alpha = 0.1f;
            mc_titleHolder.AddChild(leftWing);

            tf_rewardsLabel = new TextBase();
            tf_rewardsLabel.Name = "tf_missionName";
            tf_rewardsLabel.X = -512;
            tf_rewardsLabel.Y = 104;
            tf_rewardsLabel.FontName = "Roboto-Bold";
            tf_rewardsLabel.FontSize = 36;
            tf_rewardsLabel.TextColor = 0xD0D6F5;
            tf_rewardsLabel.Width = 1024f;        
            tf_rewardsLabel.IsUpperCase = true;
            tf_rewardsLabel.StringID = "menu.mobarewards_subtitle_rewards";
            // Stays hidden until TapToContinueHandler2 fades it in.
            tf_rewardsLabel.Visible = false;
            mc_titleHolder.AddChild(tf_rewardsLabel);

            tf_defeatDeco = new TextBase();
            tf_defeatDeco.Name = "tf_defeatDeco";
            tf_defeatDeco.X = -512f;
            tf_defeatDeco.Y = -6f;
            tf_defeatDeco.FontName = "BebasNeue";
            tf_defeatDeco.FontSize = 200;
            tf_defeatDeco.TextColor = 0xFFDBBB;
            tf_defeatDeco.Width = 1024f;
            tf_defeatDeco.StringID = "menu.endscenario_defeat";
            tf_defeatDeco.Filters = new Filter[1] { new GlowFilter(Color32.FromARGB(0xCCF6D5B6), 64, 32, 1) };
            tf_defeatDeco.Alpha = 0;
            mc_titleHolder.AddChild(tf_defeatDeco);

            tf_defeat = new TextBase();
            tf_defeat.Name = "tf_defeat";
            tf_defeat.X = -512f;
            tf_defeat.Y = -6f;
            tf_defeat.FontName = "BebasNeue";
            tf_defeat.FontSize = 200;
            tf_defeat.TextColor = 0xFFDBBB;
            tf_defeat.Width = 1024f;
            tf_defeat.Filters = new Filter[1] { new GlowFilter(Color32.FromARGB(0xBBF6D5B6), 48, 24) };
            tf_defeat.StringID = "menu.endscenario_defeat";
            mc_titleHolder.AddChild(tf_defeat);

            mc_decotitleHolder = new Sprite();
            mc_decotitleHolder.Name = "mc_decotitleHolder";
            mc_decotitleHolder.MouseEnabled = false;
            mc_decotitleHolder.MouseChildren = false;
            mc_decotitleHolder.X = Config.Global.Master.Center.X;
            mc_decotitleHolder.Y = 250f;
            AddChild(mc_decotitleHolder);

            rightWing = new BitmapBase(Assets.menuVictory.victory_decoration);
            rightWing.Name = "mc_rightWing";
            rightWing.X = 515f;
            rightWing.Y = -139f;
            rightWing.ScaleX = -1;
            rightWing.Alpha = 0.1f;
            mc_decotitleHolder.AddChild(rightWing);

            leftWing = new BitmapBase(Assets.menuVictory.victory_decoration);
            leftWing.Name = "mc_leftWing";
            leftWing.X = -515f;
            leftWing.Y = -139f;
            leftWing.Alpha = 0.1f;
            mc_decotitleHolder.AddChild(leftWing);

            tf_decoDefeat = new TextBase();
            tf_decoDefeat.Name = "tf_decoDefeat";
            tf_decoDefeat.X = -512f;
            tf_decoDefeat.Y = -6f;
            tf_decoDefeat.FontName = "BebasNeue";
            tf_decoDefeat.FontSize = 200;
            tf_decoDefeat.TextColor = 0xFFDBBB;
            tf_decoDefeat.Width = 1024f;
            tf_decoDefeat.Filters = new Filter[1] { new GlowFilter(Color32.FromARGB(0xBBF6D5B6), 48, 24) };
            tf_decoDefeat.StringID = "menu.endscenario_defeat";
            mc_decotitleHolder.AddChild(tf_decoDefeat);

            tf_continue = new TextBase();
            tf_continue.Name = "tf_continue";
            tf_continue.FontSize = 50;
            tf_continue.Width = 800;
            // Centers the 800-wide field: center X minus half its width.
            tf_continue.X = Config.Global.Master.Center.X - 400f;
            tf_continue.Y = 900;
            tf_continue.StringID = "menu.moba_tap_to_continue";
            // Starts invisible. Its fade-in at the end of the intro is what starts the countdown.
            tf_continue.Alpha = 0;
            AddChild(tf_continue);

            tf_timer = new TextBase();
            tf_timer.Name = "tf_timer";
            tf_timer.FontSize = 50;
            tf_timer.Width = 200;
            tf_timer.X = Config.Global.Master.Right - 300;
            tf_timer.Y = 100;
            tf_timer.Alpha = 0;
            // Shown at alpha 1 only once the countdown starts. TapToContinueHandler1 hides it.
            AddChild(tf_timer);

            #endregion

            #region Description
            mc_descriptionHolder = new Sprite();
            mc_descriptionHolder.Name = "mc_portraitHolder";
            mc_descriptionHolder.Visible = false;
            mc_descriptionHolder.X = 438f;
            mc_descriptionHolder.Y = 509f;
            AddChild(mc_descriptionHolder);

            // Items are created only when PlayDescAnimation sets ItemCount, through
            // CreateListDescItemHandler.
            list_descriptions = new ListBase(typeof(MobaRewardDescriptionItem));
            list_descriptions.Name = "list_descriptions";
            list_descriptions.X = -93;
            list_descriptions.Y = -53;
            list_descriptions.Visible = false;
            list_descriptions.CreateItemFunction = CreateListDescItemHandler;
            mc_descriptionHolder.AddChild(list_descriptions);

            var missionBackground = new BitmapBase(Assets.menuVictory.victory_bg_02);
            missionBackground.Name = "mc_championBackground";
            missionBackground.X = -147;
            missionBackground.Y = -134;
            // Inserting at index 0 draws the background behind the description list.
            mc_descriptionHolder.AddChildAt(missionBackground, 0);


            // Rewards
            list_rewards = new ListBase(typeof(VictoryRewardItem));
            list_rewards.Name = "list_rewards";
            list_rewards.X = 1407;
            list_rewards.Y = 456;
            // Hidden until PlayRewardAnimation sets the item count and slides the list in.
            list_rewards.Visible = false;
            list_rewards.CreateItemFunction = CreateListRewardsItemHandler;
            AddChild(list_rewards);

            var rewardsBG = new BitmapBase(Assets.menuVictory.victory_bg_02);
            rewardsBG.Name = "mc_rewardBackground";
            rewardsBG.X = -60;
            rewardsBG.Y = -84;
            // The background is a child of the list itself, so it moves with the list's slide-in
            // tween.
            list_rewards.AddChildAt(rewardsBG, 0);
          
            // buttons
            mc_buttonHolder = new Sprite();
            mc_buttonHolder.Name = "mc_buttonHolder";
            // Kept hidden until PlayButtonsAnimation. OnBackKeyPress reads this flag to decide
            // whether Back acts as Continue.
            mc_buttonHolder.Visible = false;
            AddChild(mc_buttonHolder);
            btn_continue = new SimpleButton(Assets.commonButton.btn_large);
            btn_continue.Name = "btn_continue";
            btn_continue.ScaleX = btn_continue.ScaleY = 0.75f;
            btn_continue.X = Config.Global.Master.Center.X - (btn_continue.Width * 0.5f);
            btn_continue.Y = 1010f;
            btn_continue.LabelID = "menu.moba_btn_continue";
            btn_continue.Textfield.FontSize = 50;
            btn_continue.Textfield.Filters = TextColors.BasicShadow;
            btn_continue.SfxTouchEnd = "sfx_ui_confirm";
            mc_buttonHolder.AddChild(btn_continue);

            btn_pvpShop = new SimpleButton(Assets.commonButton.btn_large);
            btn_pvpShop.Name = "btn_pvpShop";
            btn_pvpShop.X = 600f;
            btn_pvpShop.Y = 1010f;
            btn_pvpShop.ScaleX = btn_pvpShop.ScaleY = 0.75f;
            btn_pvpShop.LabelID = "menu.mobarewards_btn_pvp_shop";
            btn_pvpShop.Textfield.FontSize = 50;
            btn_pvpShop.Textfield.Filters = TextColors.BasicShadow;
            btn_pvpShop.Visible = false;
            mc_buttonHolder.AddChild(btn_pvpShop);
            #endregion

            // Resolved here so it is ready before any focus or tap handler uses it.
            _playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // Stored for use later, when the score panel shows the Elo change.
            _mobaRewardArgs = e.Param as MobaRewardEventArgs;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Setup runs only while the data is stale. The flag is set at the end, so a later
            // focus-in does not restart the animations or rebuild the rewards.
            if (IsDataUpToDate)
                return;

            MobaRewardData rewardData;

            // The return value is ignored. The amounts below come from whatever rewardData holds
            // after the lookup.
            Stage.World.GetGlobalComponent<MOBADataComponent>().MobaRewards.TryGetValue("Lose", out rewardData);
            
            BasicRewards = new List<LevelRewardData>();
            CurrencyReward pvpCurrencyReward = new CurrencyReward
            {
                Id = "Pvp",
                Amount = rewardData.PvPCurrency
            };
            BasicRewards.Add(pvpCurrencyReward);
            CurrencyReward lightAndDarkCurrencyReward = new CurrencyReward
            {
                Id = "LightDarkShard",
                Amount = rewardData.CurrencyAmount
            };
            BasicRewards.Add(lightAndDarkCurrencyReward);

            // PlayIntroAnimation sets this alpha to 0.1 right away and then tweens it to 0.7 over
            // 800 ms.
            Root.GetControl<Background>().Alpha = 0.25f;

            PlayIntroAnimation();
            
            // Marks the post-action phase in the world's temporary cache for other code that reads
            // this key.
            Stage.World.TemporaryCache.SetData("UI_IsPostActionPhase", true);
            
            Root.GetBridge<SoundBridge>().PlayMusic("m_ui_moba_match_lose");

            IsDataUpToDate = true;

        }
        #endregion

        #region Items

        /// <summary>
        /// Stacks description rows 230 px apart from Y 15, so row 0 sits at 15 and row 1 at 245.
        /// Only indices 0 and 1 get a description and an icon. Any later row is created empty.
        /// </summary>
        DisplayObject CreateListDescItemHandler(int itemIndex, params object[] args)
        {
            var item = new MobaRewardDescriptionItem();
            item.Name = "item_" + itemIndex;
            item.X = 30;
            item.Y = 15 + 230 * itemIndex;
                
            switch (itemIndex)
            {                                                                                 
                case 0:
                    item.Description = "menu.mobarewards_pvp_currency_description";
                    item.CurrencyIcon = BasicRewards[itemIndex].Id;
                    break;
                case 1:
                    item.Description = "menu.mobarewards_light_and_dark_shards_description";
                    item.CurrencyIcon = BasicRewards[itemIndex].Id;
                    break;
                default:
                    break;
            }

            return item;
        }

        /// <summary>
        /// Rows are 230 px apart and scaled 1.1. Each row gets a left-aligned child named
        /// "tf_weekly" at Y 120. RewardsItemDataHandler finds that child by this name.
        /// </summary>
        DisplayObject CreateListRewardsItemHandler(int itemIndex, params object[] args)
        {
            var item = new VictoryRewardItem()
            {
                Name = "item_" + itemIndex,
                ScaleX = 1.1f,
                ScaleY = 1.1f,
                X = 30,
                Y = 230 * itemIndex
            };

            var textField = new TextBase();
            textField.Name = "tf_weekly";
            textField.Align = TextFormatAlign.Left;
            textField.Y = 120;
            item.AddChild(textField);

            return item;
        }

        /// <summary>
        /// Called for each reward row. It sets the icon and amount from BasicRewards and then
        /// writes the weekly progress line. If Stage or its World is gone, the row keeps its icon
        /// and amount but gets no weekly text.
        /// </summary>
        void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (VictoryRewardItem)e.DisplayItem;

            item.CurrencyIcon = BasicRewards[e.ItemIndex].Id;
            item.CurrencyValue = BasicRewards[e.ItemIndex].Amount;

            var tf_weekly = item.GetChildByName("tf_weekly") as TextBase;
            if (Stage == null || Stage.World == null)
                return;

            MobaRewardWeeklyCap NewReward = Stage.World.GetGlobalComponent<MOBADataComponent>().MobaRewardsWeeklyCap[BasicRewards[e.ItemIndex].Id];
            CurrencyLimit vo;
            _playerProfileBridge.Profile.MOBACurrencyLimits.TryGetValue(BasicRewards[e.ItemIndex].Id, out vo);
            // The progress counts this match's amount plus what the profile already recorded for
            // the currency this week. With no record, only this match counts. Example: amount 20,
            // AcquiredAmount 130, cap 500 gives "(150 / 500 …)" with the localized per-week word.
            int limit = item.CurrencyValue;
            if (vo != null)
                limit += vo.AcquiredAmount;

            tf_weekly.Text = String.Format("({0} / {1} {2})", limit, NewReward.RewardAmount, LocalizationManager.FromStringID("menu.common_timeperiod_perweek"));
        }
        #endregion

        #region Events
        /// <summary>
        /// Handlers are attached only while the menu has focus and are removed symmetrically below.
        /// Any new subscription needs a matching removal there.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            list_rewards.ItemData += RewardsItemDataHandler;

            btn_continue.TouchEnd += ContinueTouchEndHandler;
            btn_pvpShop.TouchEnd += PvpShopTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            list_rewards.ItemData -= RewardsItemDataHandler;

            btn_continue.TouchEnd -= ContinueTouchEndHandler;
            btn_pvpShop.TouchEnd -= PvpShopTouchEndHandler;
        }

        /// <summary>
        /// Runs when tf_continue finishes fading in. From here, a Stage tap or the end of the
        /// countdown both lead to TapToContinueHandler1.
        /// </summary>
        void OnIntroAnimationEndHandler(ITween tween, object param)
        {
            Stage.TouchEnd += TapToContinueHandler1;

            tf_timer.Alpha = 1;

            // This sets the field directly, so tf_timer gets no text until the tween's first
            // assignment to Cooldown. The tween runs linearly from 10 to 0 over 10000 ms.
            _cooldown = 10;
            tween_timer = TweenMax.To(this, 10000, new { Cooldown = 0, OnComplete = new TweenDelegate(OnCooldownEndHandler), Ease = new Tween.EaseDelegate(Linear.EaseNone) });

        }

        void OnCooldownEndHandler(ITween tween, object param)
        {
            // The timeout route. It passes nulls because the handler does not read its arguments.
            TapToContinueHandler1(null, null);
        }

        /// <summary>
        /// Replaces this menu with MobaScore. The stack reference is kept in a local so Push runs
        /// on the same stack after Pop removes this menu.
        /// </summary>
        void ContinueTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var stack = MenuStack;
            stack.Pop();
            stack.Push(typeof(MobaScore));
        }

        void TapToContinueHandler1(object sender, TouchEventArgs touchEvent)
        {
            // Stops the countdown so OnCooldownEndHandler cannot run this handler a second time.
            // Kill is called without a null check, so every caller must reach this while the
            // countdown tween exists.
            tween_timer.Kill();
            tween_timer = null;

            mc_mobaScore = new ArenaScoreItem();
            mc_mobaScore.Name = "mc_mobaScore";
            mc_mobaScore.X = 790;
            mc_mobaScore.Y = 335;
            mc_mobaScore.Alpha = 0;
            mc_mobaScore.AssetBackground.Visible = false;
            AddChild(mc_mobaScore);

            var asyncOpponentVO = new AsyncOpponentVO(null, null);
            asyncOpponentVO.PlayerName = _playerProfileBridge.GetPlayerName();
            // Shows the player's post-match score: current Elo plus this match's change. For
            // example, 1200 and -15 give 1185, and ScoreDifference shows -15.
            asyncOpponentVO.Score = (_playerProfileBridge.Profile.MobaSection.EloScore + (_mobaRewardArgs?.EloModification ?? 0));
            asyncOpponentVO.Level = _playerProfileBridge.GetPlayerLevel();
            asyncOpponentVO.AvatarPath = _playerProfileBridge.GetPlayerAvatar();
            mc_mobaScore.AsyncPvpVo = asyncOpponentVO;
            mc_mobaScore.ScoreDifference = (_mobaRewardArgs?.EloModification ?? 0);
            TweenLite.To(mc_mobaScore, 350, new TweenLiteArgs(alpha: 1));

            // Slides the title to X 190 and brings its scale back from the intro's 1.5 to 1 so the
            // score panel fits beside it.
            TweenLite.To(mc_titleHolder, 300, new TweenLiteArgs(x: 190, scaleX: 1f, scaleY: 1f));

            // Swaps the stage handlers so the next tap goes to the reward stage instead of
            // repeating this one.
            Stage.TouchEnd -= TapToContinueHandler1;
            tf_timer.Visible = false;

            Stage.TouchEnd += TapToContinueHandler2;

        }

        /// <summary>
        /// Unsubscribes first so further taps do nothing more. From here, only the buttons or Back
        /// move on.
        /// </summary>
        void TapToContinueHandler2(object sender, TouchEventArgs touchEvent)
        {
            Stage.TouchEnd -= TapToContinueHandler2;

            mc_mobaScore.Visible = false;

            tf_continue.Visible = false;
            mc_decotitleHolder.Visible = false;
            tf_rewardsLabel.Visible = true;
            tf_rewardsLabel.Alpha = 0;

            // Brings the background to full opacity for the reward view.
            Root.GetControl<Background>().Alpha = 1f;

            Root.GetBridge<SoundBridge>()?.PlaySFX("sfx_ui_confirm");
            
            TweenLite.To(tf_rewardsLabel, 300, new TweenLiteArgs(alpha: 1f));
            
            // Staggers the reward view: descriptions at 200 ms, the rewards list at 300 ms, and
            // the buttons at 1200 ms.
            Tween.DelayedCall(200, PlayDescAnimation);
            Tween.DelayedCall(300, PlayRewardAnimation);

            Tween.DelayedCall(1200, PlayButtonsAnimation);
        }

        void PvpShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Outside the Action environment a tap does nothing. Inside it, the redirection target
            // and the PvP shop tab are stored in the world's temporary cache before the hub loads.
            if (Root.Environment == RootManager.EnvironmentTypes.Action)
            {
                Stage.World.TemporaryCache.SetData("UI_Redirection", typeof(Shop.ShopView));
                Stage.World.TemporaryCache.SetData("UI_RedirectionTabIndex", ShopBridge.TAB_INDEX_PVP);
                Root.GetBridge<GameplayBridge>().LoadHUB();
            }
        }
        #endregion

        #region Back button

        public override void OnBackKeyPress()
        {
            // While the countdown runs, back acts as the first tap; once the buttons show, back
            // acts as Continue.
            if (tf_continue.Visible && tween_timer != null)
                TapToContinueHandler1(null, null);
            else if (mc_buttonHolder.Visible)
                ContinueTouchEndHandler(null, null);
        }

        #endregion

        #region Animations

        /// <summary>
        /// Title holders start at Y 500 rather than Init's 250. The main title grows from scale 4
        /// and alpha 0 toward its set 1.5, while the decorative copy expands from its current size
        /// to 4 and fades out. tf_continue fades in after a 1200 ms delay, and its completion
        /// starts the countdown.
        /// </summary>
        void PlayIntroAnimation()
        {
            Root.GetControl<Background>().Alpha = 0.1f;

            mc_titleHolder.Y = 500f;
            mc_decotitleHolder.Y = 500f;
            tf_defeatDeco.Alpha = 0;
            mc_titleHolder.ScaleX = 1.5f;
            mc_titleHolder.ScaleY = 1.5f;
            TweenMax.To(Root.GetControl<Background>(), 800, new { Alpha = 0.7f });
            TweenMax.To(tf_defeatDeco, 500, new { Delay = 300, scale = 0.6f, autoAlpha = 1, visible = true });
            TweenMax.From(mc_titleHolder, 500, new { Delay = 300, Alpha = 0f, ScaleX = 4f, ScaleY = 4f});

            TweenMax.To(mc_decotitleHolder, 700, new { Delay = 300, Alpha = 0f, ScaleX = 4f, ScaleY = 4f});

            TweenMax.To(tf_continue, 300, new { Delay = 1200, Alpha = 1f, OnComplete = new TweenDelegate(OnIntroAnimationEndHandler) });
        }
        
        /// <summary>
        /// Two rows, matching the two entries in BasicRewards. The panel slides in from X -1024
        /// while fading in.
        /// </summary>
        void PlayDescAnimation(object param)
        {
            list_descriptions.ItemCount = 2;

            list_descriptions.Visible = true;
            TweenMax.From(mc_descriptionHolder, 300, new { X = -1024, Alpha = 0f });
            mc_descriptionHolder.Visible = true;
        }

        void PlayRewardAnimation(object param)
        {
            // This runs from a delayed call, so it returns without effect if the menu has already
            // left the stage.
            if (Stage == null || Root == null) return;

            // Setting ItemCount creates the rows. Their amounts come from RewardsItemDataHandler
            // while focus listeners are attached. The list then slides in from X 3072.
            list_rewards.ItemCount = BasicRewards.Count;
            TweenMax.From(list_rewards, 300, new { X = 3072, Alpha = 0f });

            // Shared by all the count-up tweens through the closure. The looped sound starts once
            // for the first qualifying row. endFunc stops it when any of these tweens completes.
            bool isSfxPlaying = false;
            TweenDelegate endFunc = (tween, args) =>
            {
                isSfxPlaying = false;
                Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_ui_hero_XP_increase");
            };
            for (int i = 0; i < list_rewards.ItemCount; i++)
            {
                var reward = list_rewards.GetItemByDataIndex(i) as VictoryRewardItem;
                // Only amounts above 2 count up from 0 over 500 ms. If every amount is 2 or less,
                // no sound plays and the values show at once.
                if (reward.CurrencyValue > 2)
                {
                    if (!isSfxPlaying)
                    {
                        isSfxPlaying = true;
                        Root.GetBridge<SoundBridge>().PlayLoopedSFX("sfx_ui_hero_XP_increase");
                    }

                    TweenMax.From(reward, 500, new { Delay = 100, currencyValue = 0, OnComplete = endFunc });
                }

            }
            list_rewards.Visible = true;
        }

        void PlayButtonsAnimation(object param)
        {
            // The buttons slide up from Y 558 while fading in, and then Back starts acting as
            // Continue.
            TweenMax.From(mc_buttonHolder, 300, new { Y = 558, Alpha = 0 });
            mc_buttonHolder.Visible = true;
        }

        #endregion
    }
}

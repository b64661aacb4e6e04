/*
 * Runs the post-match victory screen for a MOBA win as a chain of timed stages. When the menu
 * first gains focus it reads the "Win" reward data, passes it through the profile's currency-limit
 * check, and stores two currency rewards in BasicRewards. The intro tween then ends in
 * OnIntroAnimationEndHandler, which starts a ten-step countdown. Either a stage tap or the end of
 * the countdown calls TapToContinueHandler1, which shows the Elo score. The next tap calls
 * TapToContinueHandler2, which hides the score and queues the description, reward and button
 * animations. The continue button replaces this menu with MobaScore. Stage touch handlers are
 * swapped by hand at each stage, so that each tap moves the screen on by one stage.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Bridges;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult.Controls;
using UserInterface.Menus.Shop;
using UserInterface.Utilities;
using Game;
using static Game.PlayerProfileComponent;
using Ixtarex.Aspects;
using UserInterface.Bridges.PlayerProfile;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.ActionResult
{
    public class MobaVictory : MenuBase
    {
		PlayerProfileBridge _playerProfileBridge;
		/// <summary>
		/// Set in OnPush from the menu parameter and null when that parameter is of another type;
		/// every read uses a fallback of 0 for the Elo change.
		/// </summary>
		MobaRewardEventArgs _mobaRewardArgs;
		/// <summary>
		/// Filled in OnFocusIn in a fixed order, "Pvp" at index 0 and "LightDarkShard" at index 1.
		/// Both list item factories index into it by position.
		/// </summary>
		public System.Collections.Generic.List<LevelRewardData> BasicRewards { get; set; }

		#region CooldownLogic
		int _cooldown;
		public int Cooldown
		{
			get { return _cooldown; }
			// Writes through to tf_timer so the countdown tween, which animates this property,
			// redraws the number at each step.
			set
			{
				_cooldown = value;
				tf_timer.Text = _cooldown.ToString();
			}
		}
		#endregion

		#region timer
		/// <summary>
		/// Non-null only from the end of the intro until TapToContinueHandler1 runs. OnBackKeyPress
		/// uses this to tell whether the countdown stage is active.
		/// </summary>
		ITween tween_timer;
		#endregion

		#region redBox     
		ArenaScoreItem mc_mobaScore;
        #endregion
        #region Common
        Sprite mc_titleHolder;
        TextBase tf_rewardsLabel;
        TextBase tf_victory;
        TextBase tf_victoryDeco;

        Sprite mc_decotitleHolder;
        TextBase tf_decoVictory;

        #endregion
        #region Part 1
        TextBase tf_continue;
		TextBase tf_timer;
		ListBase list_rewards;
        #endregion
        #region Part 2
        ListBase list_descriptions;

        Sprite mc_descriptionHolder;
        #endregion
        #region Part 3
        Sprite mc_buttonHolder;
        SimpleButton btn_continue;
		SimpleButton btn_pvpShop;
        #endregion

        public MobaVictory()
        {
            Name = "menu_mobaVictory";
            Mockup = "";
            ShowFreemiumBar = false;
            IsFullScreen = true;
            BackgroundType = BackgroundType.Default;
        }

        protected override void Init()
        {
            base.Init();
            // Common
            mc_titleHolder = new Sprite { Name = "mc_titleHolder", MouseEnabled = false, MouseChildren = false, X = Global.Master.Center.X, Y = 250 };
            AddChild(mc_titleHolder);

			BitmapBase mc_rightWing = new BitmapBase(menuVictory.victory_decoration) { Name = "mc_rightWing", X = 515, Y = -139, ScaleX = -1, Alpha = 0.1f };
			mc_titleHolder.AddChild(mc_rightWing);

			BitmapBase mc_leftWing = new BitmapBase(menuVictory.victory_decoration) { Name = "mc_leftWing", X = -515, Y = -139, Alpha = 0.1f };
            mc_titleHolder.AddChild(mc_leftWing);

            tf_rewardsLabel = new TextBase { Name = "tf_missionName", X = -512, Y = 104, FontName = "Roboto-Bold", FontSize = 36, TextColor = 0xD0D6F5, Width = 1024f, IsUpperCase = true, StringID = "menu.mobarewards_subtitle_rewards", Visible = false };
            mc_titleHolder.AddChild(tf_rewardsLabel);
			//Victory Text
			tf_victoryDeco = new TextBase { Name = "tf_victoryDeco", X = -512, Y = -6, FontName = "BebasNeue", FontSize = 200, TextColor = 0xFFDBBB, Width = 1024f, StringID = "menu.endscenario_victory", Filters = new[] { new GlowFilter(Color32.FromARGB(0xCCF6D5B6), 64, 32) }, Alpha = 0f };
			mc_titleHolder.AddChild(tf_victoryDeco);

			tf_victory = new TextBase { Name = "tf_victory", X = -512, Y = -6, FontName = "BebasNeue", FontSize = 200, TextColor = 0xFFDBBB, Width = 1024f, Filters = new[] { new GlowFilter(Color32.FromARGB(0xBBF6D5B6), 48, 24) }, StringID = "menu.endscenario_victory" };
            mc_titleHolder.AddChild(tf_victory);

			// A second copy of the title that zooms up and out during the intro, while
			// mc_titleHolder zooms in. It is hidden in TapToContinueHandler2.
			mc_decotitleHolder = new Sprite { Name = "mc_decotitleHolder", MouseEnabled = false, MouseChildren = false, X = Global.Master.Center.X, Y = 250 };
			AddChild(mc_decotitleHolder);

			BitmapBase mc_rightDecoWing = new BitmapBase(menuVictory.victory_decoration) { Name = "mc_rightWing", X = 515, Y = -139, ScaleX = -1,Alpha=0.1f };
			mc_decotitleHolder.AddChild(mc_rightDecoWing);

            BitmapBase mc_leftDecoWing = new BitmapBase(menuVictory.victory_decoration) { Name = "mc_leftWing", X = -515, Y = -139 , Alpha = 0.1f };
			mc_decotitleHolder.AddChild(mc_leftDecoWing);

			tf_decoVictory = new TextBase { Name = "tf_decoVictory", X = -512, Y = -6, FontName = "BebasNeue", FontSize = 200, TextColor = 0xFFDBBB, Width = 1024f, Filters = new[] { new GlowFilter(Color32.FromARGB(0xBBF6D5B6), 48, 24) }, StringID = "menu.endscenario_victory" };
            mc_decotitleHolder.AddChild(tf_decoVictory);


            //Part1
            tf_continue = new TextBase { Name = "tf_continue", FontSize = 50, Width = 800, X = Global.Master.Center.X - 400, Y = 900, StringID = "menu.moba_tap_to_continue" , Alpha=0 };
            AddChild(tf_continue);

            tf_timer = new TextBase { Name = "tf_timer", FontSize = 50, Width = 200, X = Global.Master.Right - 300, Y = 100 , Alpha = 0 };
			AddChild(tf_timer);
			
			//Part2
			mc_descriptionHolder = new Sprite { Name = "mc_portraitHolder", Visible = false, X = 438, Y = 509 };
			AddChild(mc_descriptionHolder);
			list_descriptions = new ListBase(typeof(MobaRewardDescriptionItem)) { Name = "list_descriptions", X = -93, Y = -53 , Visible = false};
			list_descriptions.CreateItemFunction = CreateListDescItemHandler;
			mc_descriptionHolder.AddChild(list_descriptions);

            
			//background_champion_victory
			BitmapBase mc_championBackground = new BitmapBase(menuVictory.victory_bg_02) { Name = "mc_championBackground", X = -147, Y = -134 };
            // Inserted at index 0 so the background draws behind the description list.
            mc_descriptionHolder.AddChildAt(mc_championBackground, 0);
            // 1920 - 513 puts the list at X = 1407. PlayRewardAnimation slides it in from X = 3072
            // to this position.
            list_rewards = new ListBase(typeof(VictoryRewardItem)) { Name = "list_rewards", X = 1920 - 513, Y = 456 , Visible = false};
            list_rewards.CreateItemFunction = CreateListRewardsItemHandler;
            AddChild(list_rewards);

            BitmapBase mc_rewardBackground = new BitmapBase(menuVictory.victory_bg_02) { Name = "mc_rewardBackground", X = -60, Y = -84 };
            // Index 0 keeps the panel behind the reward items created by the list.
            list_rewards.AddChildAt(mc_rewardBackground, 0);

			//Part3
			mc_buttonHolder = new Sprite { Name = "mc_buttonHolder", Visible = false };
            AddChild(mc_buttonHolder);
            btn_continue = new SimpleButton(commonButton.btn_large) { Name = "btn_continue", ScaleX = 0.75f, ScaleY = 0.75f };
            // Computed after the 0.75 scale is applied, so the button is centred using its scaled
            // width.
            btn_continue.X = Global.Master.Center.X - btn_continue.Width * 0.5f;
            btn_continue.Y = 1010;
            btn_continue.LabelID = "menu.moba_btn_continue";
            btn_continue.Textfield.FontSize = 50;
            btn_continue.Textfield.Filters = TextColors.BasicShadow;
            btn_continue.SfxTouchEnd = "sfx_ui_confirm";
            mc_buttonHolder.AddChild(btn_continue);

			btn_pvpShop = new SimpleButton(commonButton.btn_large) { Name = "btn_pvpShop", X = 600, Y = 1010, ScaleX = 0.75f, ScaleY = 0.75f, LabelID = "menu.mobarewards_btn_pvp_shop" };
			btn_pvpShop.Textfield.FontSize = 50;
			btn_pvpShop.Textfield.Filters = TextColors.BasicShadow;
			// The shop button is hidden here, and nothing in this menu makes it visible again.
			btn_pvpShop.Visible = false;
			mc_buttonHolder.AddChild(btn_pvpShop);

            _playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
        }
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
			// A failed cast leaves the field null instead of throwing.
			_mobaRewardArgs = e.Param as MobaRewardEventArgs;
        }
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // The reward setup and the intro run only while IsDataUpToDate is false, so later
            // focus changes do not replay the animation.
            if (!IsDataUpToDate)
            {
				MOBADataComponent mobaDataComponent = Stage.World.GetGlobalComponent<MOBADataComponent>();

				//Currency Rewards
				MOBADataComponent.MobaRewardData rewardData;
				mobaDataComponent.MobaRewards.TryGetValue("Win", out rewardData);
				// Passed by ref, so the amounts used below are whatever this profile check leaves
				// in rewardData.
				_playerProfileBridge.Profile.CheckForMOBACurrencyLimit(mobaDataComponent, ref rewardData);

				
				BasicRewards = new System.Collections.Generic.List<LevelRewardData>();

				CurrencyReward pvpCurrency = new CurrencyReward
				{
					Id = "Pvp",
					Amount = rewardData.PvPCurrency
				};
				BasicRewards.Add(pvpCurrency);

				CurrencyReward mobaCurrency = new CurrencyReward
				{
					Id = "LightDarkShard",
					Amount = rewardData.CurrencyAmount
				};
				BasicRewards.Add(mobaCurrency);
				
                // PlayIntroAnimation sets this to 0.1 straight away and then tweens it to 0.7.
                Root.GetControl<Background>().Alpha = 0.25f;
                PlayIntroAnimation();
                Stage.World.TemporaryCache.SetData<bool>("UI_IsPostActionPhase", true);
				Root.GetBridge<SoundBridge>().PlayMusic("m_ui_moba_match_win");
				IsDataUpToDate = true;
            }
        }
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            // Fills the reward items as the list creates them. Stage tap handlers are not
            // registered here; the stage handlers attach and detach them.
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
        /// Only indices 0 and 1 receive text, which matches PlayDescAnimation's item count of 2.
        /// Rows are 230 apart, so item 1 sits at Y = 245.
        /// </summary>
        DisplayObject CreateListDescItemHandler(int itemIndex, object[] args)
        {
            MobaRewardDescriptionItem item = new MobaRewardDescriptionItem() { Name = "item_" + itemIndex, X = 30, Y = 15 + (230 * itemIndex) };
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
                    
            }
            return item;
        }
        DisplayObject CreateListRewardsItemHandler(int itemIndex, object[] args)
        {
			VictoryRewardItem item = new VictoryRewardItem() { Name = "item_" + itemIndex, ScaleX = 1.1f, ScaleY = 1.1f, X = 30, Y = 230 * itemIndex };
			// Adds the "tf_weekly" child that RewardsItemDataHandler later finds by name.
			TextBase weekly = new TextBase() { Name = "tf_weekly", Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Center, Y = 120};
			item.AddChild(weekly);
            return item;
        }
        /// <summary>
        /// Builds the weekly text as the reward amount plus the amount already acquired this week,
        /// over the weekly cap. For example, a reward of 50 with 200 acquired and a cap of 1000
        /// gives "(250 / 1000 …)" followed by the localized per-week word.
        /// </summary>
        void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            VictoryRewardItem item = (VictoryRewardItem)e.DisplayItem;
			item.CurrencyIcon = BasicRewards[e.ItemIndex].Id;
			item.CurrencyValue = BasicRewards[e.ItemIndex].Amount;
			TextBase text = item.GetChildByName("tf_weekly") as TextBase;
			if (Stage != null && Stage.World != null)
			{
				// The indexer needs a cap entry keyed by each reward Id.
				MOBADataComponent.MobaRewardWeeklyCap weeklyCap = Stage.World.GetGlobalComponent<MOBADataComponent>().MobaRewardsWeeklyCap[BasicRewards[e.ItemIndex].Id];
				CurrencyLimit currencyLimit;
				_playerProfileBridge.Profile.MOBACurrencyLimits.TryGetValue(BasicRewards[e.ItemIndex].Id, out currencyLimit);
				int totalAmoun = item.CurrencyValue;
				// With no limit entry for this currency, the total is the reward amount alone.
				if (currencyLimit != null)
				{
					totalAmoun += currencyLimit.AcquiredAmount;
				}
				text.Text = string.Format("({0} / {1} {2})", totalAmoun, weeklyCap.RewardAmount, LocalizationManager.FromStringID("menu.common_timeperiod_perweek"));
			}
        }

        void OnIntroAnimationEndHandler(ITween tween, object param)
        {
            // This is the first point where a tap on the stage advances the screen.
            base.Stage.TouchEnd += TapToContinueHandler1;
            tf_timer.Alpha = 1;
			// Sets the backing field directly, so tf_timer changes only when the tween writes
			// through Cooldown.
			_cooldown = 10;
			// Animates Cooldown linearly from 10 to 0 over 10000 time units. When it completes,
			// OnCooldownEndHandler moves to the score stage as if the player had tapped.
			tween_timer = TweenMax.To(this, 10000, new { Cooldown = 0, OnComplete = new TweenDelegate(OnCooldownEndHandler), Ease = new Tween.EaseDelegate(Linear.EaseNone) });
        }
        void OnCooldownEndHandler(ITween tween, object param)
        {
            TapToContinueHandler1(null, null);
        }
        void ContinueTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The stack is taken before Pop, because popping removes this menu from the stack.
            MenuStack stack = MenuStack;
            stack.Pop();
            stack.Push(typeof(MobaScore));
        }
        void TapToContinueHandler1(object sender, TouchEventArgs touchEvent)
        {
			// Stops the countdown so that its completion cannot call this handler a second time
			// after a tap.
			tween_timer?.Kill();
			tween_timer = null;
			//Popup Red Box
			mc_mobaScore = new ArenaScoreItem() { Name = "mc_mobaScore", X = 790, Y = 335, Alpha = 0 };
			mc_mobaScore.AssetBackground.Visible = false;
			AddChild(mc_mobaScore);
			AsyncOpponentVO opponent = new AsyncOpponentVO(null, null) 
			{ 
				PlayerName = _playerProfileBridge.GetPlayerName(), 
				Score = _playerProfileBridge.Profile.MobaSection.EloScore + (_mobaRewardArgs?.EloModification ?? 0), 
				Level = _playerProfileBridge.GetPlayerLevel(), 
				AvatarPath = _playerProfileBridge.GetPlayerAvatar()
			};
			mc_mobaScore.AsyncPvpVo = opponent;
			mc_mobaScore.ScoreDifference = _mobaRewardArgs?.EloModification ?? 0;
			TweenLite.To(mc_mobaScore, 350, new TweenLiteArgs(alpha: 1));

            // Moves the title up to Y = 190 and returns it to its normal scale from the intro's
            // 1.25, making room for the score.
            TweenLite.To(mc_titleHolder, 300, new TweenLiteArgs(y: 190, scaleX: 1f, scaleY: 1f));
			// The swap to the second handler happens inside this same touch event. Whether that
			// same tap also reaches TapToContinueHandler2 depends on how Stage dispatches to
			// handlers added mid-event.
			base.Stage.TouchEnd -= TapToContinueHandler1;
            tf_timer.Visible = false;
            base.Stage.TouchEnd += TapToContinueHandler2;
        }
        void TapToContinueHandler2(object sender, TouchEventArgs touchEvent)
        {
			// Detaches itself first so that later taps do nothing until the buttons appear.
			base.Stage.TouchEnd -= TapToContinueHandler2;

			mc_mobaScore.Visible = false;
			tf_continue.Visible = false;
			mc_decotitleHolder.Visible = false;
            tf_rewardsLabel.Visible = true;
            tf_rewardsLabel.Alpha = 0;
            Root.GetControl<Background>().Alpha = 1.0f;
            Root.GetBridge<SoundBridge>()?.PlaySFX("sfx_ui_confirm");
            TweenLite.To(tf_rewardsLabel, 300, new TweenLiteArgs(alpha: 1f));
			// The delays stagger the reveal: descriptions at 200, rewards at 300, buttons at 1200,
			// with the rewards label fading in over 300.
			Tween.DelayedCall(200, PlayDescAnimation);
			Tween.DelayedCall(300, PlayRewardAnimation);

			Tween.DelayedCall(1200, PlayButtonsAnimation);
        }
		void PvpShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Outside the Action environment the tap does nothing. Inside it, the redirect target
			// is stored in the cache before loading the hub.
			if (Root.Environment == RootManager.EnvironmentTypes.Action)
			{
				Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(ShopView));
				Stage.World.TemporaryCache.SetData<String>("UI_RedirectionTabIndex", ShopBridge.TAB_INDEX_PVP);
				Root.GetBridge<GameplayBridge>().LoadHUB();
			}
		}
        public override void OnBackKeyPress()
        {
            // With the countdown running, back acts like a tap. Once the buttons show, it acts
            // like the continue button. In any other stage it does nothing.
            if (tf_continue.Visible && tween_timer != null)
            {
                TapToContinueHandler1(null, null);
            }
            else if (mc_buttonHolder.Visible)
            {
                ContinueTouchEndHandler(null, null);
            }
        }
        void PlayIntroAnimation()
        {
            Root.GetControl<Background>().Alpha = 0.1f;
            // The title starts at Y = 500 and scale 1.25. The From tween below starts it at Y = 0
            // and scale 4, and brings it back to these values.
            mc_titleHolder.Y = 500;
            mc_decotitleHolder.Y = 500;
            tf_victoryDeco.Alpha = 0;
            mc_titleHolder.ScaleX = 1.25f;
            mc_titleHolder.ScaleY = 1.25f;
            TweenMax.To(Root.GetControl<Background>(), 800, new { Alpha = 0.7f });
            // Repeat 1 with yoyo fades the glow copy up to 0.6 and back down once.
            TweenMax.To(tf_victoryDeco, 500, new { Delay = 300, Alpha = 0.6f, Repeat = 1, UseYoyo = true });
            TweenMax.From(mc_titleHolder, 500, new { Delay = 300, Y = 0f, ScaleX = 4f, ScaleY = 4f });
            TweenMax.To(mc_decotitleHolder, 700, new { Delay = 300, Y = 0f, ScaleX = 4f, ScaleY = 4f });

            // The 1200 delay plus the 300 fade means the countdown starts about 1500 after the
            // intro begins.
            TweenMax.To(tf_continue, 300, new { Delay = 1200, Alpha = 1.0f, OnComplete = new TweenDelegate(OnIntroAnimationEndHandler) });
        }
        void PlayDescAnimation(object param)
        {
            list_descriptions.ItemCount = 2;
            list_descriptions.Visible = true;
            // From slides the holder in from X = -1024 with alpha 0, back to its set X of 438.
            TweenMax.From(mc_descriptionHolder, 300, new { X = -1 * 1024, Alpha = 0f });
            mc_descriptionHolder.Visible = true;
        }
        void PlayRewardAnimation(object param)
        {
            // These delayed calls can fire after the menu has left the stage. The early return
            // avoids touching Root and the lists in that case.
            if (base.Stage == null || base.Root == null)
                return;
            // Setting ItemCount creates the items and raises ItemData, so CurrencyValue is already
            // set by the time the loop below reads it.
            list_rewards.ItemCount = BasicRewards.Count;
            TweenMax.From(list_rewards, 300, new { X = 3072, Alpha = 0f });
            bool isSfxPlaying = false;
            // The first count-up tween to complete stops the looped sound. All of them share the
            // same delay and duration.
            TweenDelegate onComplete = (tween, args) => 
            { 
                isSfxPlaying = false;
                Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_ui_hero_XP_increase");
                return; 
            }; 
            for (int i = 0; i < list_rewards.ItemCount; i++)
            {
                VictoryRewardItem item = list_rewards.GetItemByDataIndex(i) as VictoryRewardItem;
                // Only values above 2 count up from 0. Smaller values appear at once, with no
                // sound.
                if (item.CurrencyValue > 2)
                {
                    // The looped sound is started once, however many items count up.
                    if (!isSfxPlaying)
                    {
                        isSfxPlaying = true;
                        Root.GetBridge<SoundBridge>().PlayLoopedSFX("sfx_ui_hero_XP_increase", false);
                    }
                    TweenMax.From(item, 500, new { Delay = 100, CurrencyValue = 0, OnComplete = onComplete });
                }
            }
            list_rewards.Visible = true;
        }
        void PlayButtonsAnimation(object param)
        {
            // From brings the holder from Y = 558 and alpha 0 up to its resting Y of 0. The
            // visibility flag set next is what OnBackKeyPress uses to treat back as continue.
            TweenMax.From(mc_buttonHolder, 300, new { Y = 558, Alpha = 0 });
            mc_buttonHolder.Visible = true;
        }
	}
}

/*
 * Shows the result screen after a champion is powered up, evolved or awakened, comparing stats
 * before and after and animating the change. OnPush copies a PowerUpResultParams into the public
 * properties and plays sounds. OnFocusIn fills the name, star row and stat list, then branches on
 * ResultType into a chain of XP-bar fills, a falling star, or a portrait flash. Each branch ends
 * by hiding the full-screen blocker. OnPop kills every tween tagged with this menu as cancellation
 * token and resumes the notifications suspended on push.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation.Easing;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Config;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;
using UserInterface.Menus.PowerUp.Controls;

namespace UserInterface.Menus.PowerUp
{
    [FastAccess]
    internal class PowerUpResult : MenuBase
    {
        /// <summary>
        /// Horizontal spacing between star icons, used both to place each icon and to centre the
        /// whole row inside TIER_VIEW_WIDTH.
        /// </summary>
        private const Int32 ITEM_WIDTH = 44;
        private const Int32 TIER_VIEW_WIDTH = 534;
        private const Int32 RENDER_ADJUSTMENT = 8;

        /// <summary>
        /// ShowStats rows come after any AdditionalStats rows in the stat list, in the order
        /// Attack, HEALTH, Armor.
        /// </summary>
        public PowerUpResult()
		{
            Name = "menu_powerUpResult";
            ViewId = "menu_powerUp_result";
            ShowFreemiumBar = false;
            BackgroundType = BackgroundType.Default;
			Mockup = "dh6_powerUp_result.png";
            ShowStats = new List<Stats.Type>();
            ShowStats.Add(Stats.Type.Attack);
            ShowStats.Add(Stats.Type.HEALTH);
            ShowStats.Add(Stats.Type.Armor);
		}

        public PowerUpResultType ResultType { get; set; }

        public ChampionVO OriginalChampion { get; set; }

        public ChampionVO PoweredUpChampion { get; set; }

        /// <summary>
        /// Defaults to an empty list so OnFocusIn can add its Count and StatsItemDataHandler can
        /// index it even when no params supply extra stats.
        /// </summary>
        public List<PowerUpStat> AdditionalStats { get; set; } = new List<PowerUpStat>();

        public List<Stats.Type> ShowStats { get; set; }

        /// <summary>
        /// Stays null unless params supply skill-ups, so every pop-up call first checks for null
        /// and for an empty list.
        /// </summary>
        public List<SkillVO> SkillUps { get; private set; }

        /// <summary>
        /// Milliseconds for a full empty-to-full bar fill. OnFocusIn resets it to 2000, and each
        /// blocker tap halves it down to a floor of 300.
        /// </summary>
        private Single animationSpeed;
        /// <summary>
        /// Number of XP tweens started but not yet completed. The sequence ends only when the
        /// complete handler sees it reach zero.
        /// </summary>
        private Int32 animationCnt;
        /// <summary>
        /// Holds the XP tweens so blocker taps can shorten them and OnPop can kill them. A new list
        /// is created in OnFocusIn.
        /// </summary>
        private List<TweenMax> list_tween;
        private InventoryBridge _inventoryBridge;

        private Sprite mc_blocker;
        private TextBase tf_result;
        private Sprite mc_statsHolder;
        private TextBase tf_championName;
        private ListBase list_tier;
        private ProgressBar cmp_experience;
        private ScrollableListBase list_stats;
        private ChampionPortraitItem btn_champion;
        private SimpleButton btn_continue;
        private BattleRatingUpgrade mc_battleRatingUpgrade;

        /// <summary>
        /// Builds the children at fixed positions. mc_blocker is added last, so it sits above
        /// everything else and catches taps while animations run.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            _inventoryBridge = Root.GetBridge<InventoryBridge>();

            btn_continue = new SimpleButton(Assets.commonButton.btn_large);
            btn_continue.Name = "btn_continue";
            btn_continue.X = (Global.Master.Width - btn_continue.Width) / 2;
            btn_continue.Y = 973;
            btn_continue.LabelID = "menu.common_btn_ok";
			btn_continue.SfxTouchEnd = "sfx_ui_confirm";
            AddChild(btn_continue);

            btn_champion = new ChampionPortraitItem();
            btn_champion.Name = "btn_champion";
            btn_champion.ScaleX = btn_champion.ScaleY = 1.85f;
            btn_champion.X = 790;
            btn_champion.Y = 660;
            btn_champion.UseTapEvent = true;
            AddChild(btn_champion);

            mc_statsHolder = new Sprite();
            mc_statsHolder.Name = "mc_statsHolder";
            mc_statsHolder.X = 1068;
            mc_statsHolder.Y = 338;
            AddChild(mc_statsHolder);

            // Rows are PowerUpStatItem renderers in a 492 by 372 masked viewport, filled on demand
            // by StatsItemDataHandler.
            list_stats = new ScrollableListBase(ListStrategies.Horizontal, typeof(PowerUpStatItem), new Rectangle(0, 0, 492, 372), null, 1, 1, 10, 0, false, 0.1f, 0.1f, 0.75f, 20);
            list_stats.Name = "list_stats";
            list_stats.X = 12;
            list_stats.Y = 262;
            list_stats.AddMask();
            mc_statsHolder.AddChild(list_stats);

            cmp_experience = new ProgressBar(Assets.menuHeroInventory.xpBarBackground, Assets.menuHeroInventory.xpBarFill);
            cmp_experience.Name = "cmp_experience";
            cmp_experience.X = -5;
            cmp_experience.Y = 196;
            mc_statsHolder.AddChild(cmp_experience);

            list_tier = new ListBase(typeof(BitmapBase));
            list_tier.Name = "list_tier";
            list_tier.X = 202;
            list_tier.Y = 138;
            // Star icons come from TierItemCreationHandler, which also sets each icon's X.
            list_tier.CreateItemFunction = TierItemCreationHandler;
            mc_statsHolder.AddChild(list_tier);

            tf_championName = new TextBase();
            tf_championName.Name = "tf_championName";
            tf_championName.X = -20;
            tf_championName.Y = 54;
            tf_championName.Width = 534;
            tf_championName.FontName = "BebasNeue";
            tf_championName.FontSize = 100;
            tf_championName.TextColor = 0xEAECF6;
            tf_championName.UseDefaultShadow = false;
            mc_statsHolder.AddChild(tf_championName);

            tf_result = new TextBase();
            tf_result.Name = "tf_result";
            tf_result.X = 50;
            tf_result.Y = 165;
            tf_result.Width = 1948;
            tf_result.FontName = "BebasNeue";
            tf_result.FontSize = 220;
            tf_result.TextColor = 0xEAECF6;
            tf_result.UseDefaultShadow = false;
            tf_result.StringID = "menu.promotechampion_splash_success_title";
            AddChild(tf_result);

            mc_battleRatingUpgrade = new BattleRatingUpgrade();
            mc_battleRatingUpgrade.Name = "mc_battleRatingUpgrade";
            mc_battleRatingUpgrade.Y = 110;
            mc_battleRatingUpgrade.ShowPlus = true;
            mc_battleRatingUpgrade.Visible = false;
            AddChild(mc_battleRatingUpgrade);

            // Only a placeholder rectangle here; OnFocusIn stretches it to the stage with
            // SetFullScreen.
            mc_blocker = Draw.DrawRectangleWithOutline(Global.Master, 0, 0, 1, true);
            mc_blocker.Name = "mc_blocker";
            AddChild(mc_blocker);
        }

        /// <summary>
        /// Handlers are attached only while focused, and UnregisterFocusedListeners removes each
        /// one again.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            btn_continue.TouchEnd += ContinueTouchEndHandler;
            list_tier.ItemCountSet += TierItemCountSetHandler;
            list_stats.ItemData += StatsItemDataHandler;
            mc_blocker.TouchTap += BlockerTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_continue.TouchEnd -= ContinueTouchEndHandler;
            list_tier.ItemCountSet -= TierItemCountSetHandler;
            list_stats.ItemData -= StatsItemDataHandler;
            mc_blocker.TouchTap -= BlockerTouchEndHandler;
        }

        /// <summary>
        /// A null Param leaves the properties as they were. AdditionalStats and SkillUps are also
        /// replaced only when the params carry non-null lists.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            String voDesignation = "levelup";

            if (e.Param != null)
            {
                PowerUpResultParams param = (PowerUpResultParams)e.Param;
                OriginalChampion = param.OriginalChampion;
                PoweredUpChampion = param.PoweredUpChampion;
                ResultType = param.Type;

                if (param.AdditionalStats != null)
                    AdditionalStats = param.AdditionalStats;

                if (param.SkillUps != null)
                    SkillUps = param.SkillUps;

                // The voice key uses the family name lowercased with spaces removed, so family
                // "Iron Guard" gives "vo_ironguard_rt_ascension". The Evolve branch keeps the
                // default "levelup" designation.
                if (param.Type == PowerUpResultType.Awaken)
                {
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_hero_ascending");
                    voDesignation = "ascension";

                    Root.GetBridge<SoundBridge>().PlaySFX(String.Format("vo_{0}_rt_{1}", PoweredUpChampion.Family.ToLower().Replace(" ", string.Empty), voDesignation));
                }

                if (param.Type == PowerUpResultType.Evolve)
                {
                    Root.GetBridge<SoundBridge>().PlaySFX(String.Format("vo_{0}_rt_{1}", PoweredUpChampion.Family.ToLower().Replace(" ", string.Empty), voDesignation));
                    Root.GetBridge<SoundBridge>().PlaySFX("m_ui_champion_promote");
                }
            }

            // Suspended under this menu's Name; OnPop resumes with the same key.
            Root.GetBridge<NotificationBridge>().SuspendNotifications(Name);
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);

            // Kills the XP tweens one by one, then every tween created with this menu as
            // CancellationToken (star, tint, delay and flash). This keeps callbacks from firing on
            // a popped menu.
            Root.GetBridge<SoundBridge>().StopVOSFX();

            //Stop all running tweens and free memory
            foreach (TweenMax tween in list_tween)
                tween.Kill();
            TweenMax.KillAllByCancelationToken(this);           

            Root.GetBridge<NotificationBridge>().ResumeNotifications(Name);
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Setting the flag first means later focus-ins skip setup and do not replay the
            // animations.
            if (IsDataUpToDate == false)
            {
                IsDataUpToDate = true;

                // With no original champion supplied, falls back to the inventory's currently
                // selected champion.
                if (OriginalChampion == null)
                    OriginalChampion = Root.GetBridge<InventoryBridge>().GetChampionFromUniqueID(Root.GetBridge<InventoryBridge>().SelectedChampionID);

                // Name, star count and rating gain use the result champion when one exists,
                // otherwise the original.
                ChampionVO champion = PoweredUpChampion ?? OriginalChampion;

                tf_championName.StringID = champion.NameStrId;

                // Setting ItemCount raises ItemCountSet, which re-centres the star row.
                list_tier.ItemCount = champion.DisplayStar;
                // For example, two additional stats plus the three defaults give five rows.
                list_stats.ItemCount = ShowStats.Count + AdditionalStats.Count;

                // The portrait starts as the original champion; each animation branch later swaps
                // in PoweredUpChampion.
                btn_champion.ChampionVO = OriginalChampion;

                // Covers the whole stage so taps during the animation reach BlockerTouchEndHandler
                // instead of the button.
                mc_blocker.SetFullScreen(Stage);
                mc_blocker.Visible = true;

                // Reset experience animation
                animationSpeed = 2000;
                animationCnt = 0;
                list_tween = new List<TweenMax>();

                if (PoweredUpChampion != null)
                    AnimateChampion(MorphemeMessage.CHARACTER_ITEM_STANCE_4);

                // The widget animates only the gain from zero. A rating going from 1200 to 1350
                // shows 150.
                mc_battleRatingUpgrade.oldBattleRating = 0;
                mc_battleRatingUpgrade.currentBattleRating = champion.BattleRating - OriginalChampion.BattleRating;

                if (ResultType == PowerUpResultType.PowerUp)
                {
                    // Keeps the original fill fraction before XP is overwritten. If the level
                    // rose, the bar fills to full and the complete handler steps through the
                    // levels; otherwise it fills from the old to the new fraction.
                    Single maxXP = OriginalChampion.LevelPercent;
                    OriginalChampion.XP = champion.XP;
                    if (OriginalChampion.Level < champion.Level)
                        PlayExpAnimation(cmp_experience, maxXP, 1);
                    else
                        PlayExpAnimation(cmp_experience, maxXP, champion.LevelPercent);
                }
                else if (ResultType == PowerUpResultType.Evolve)
                {
                    // Once the new last star has dropped in, swaps the portrait and settles the
                    // star to scale 1. A further 800 ms empty tween then acts as a delay before
                    // OnShowSkillUpPopUp. These tweens are not in list_tween, so blocker taps do
                    // not speed them up.
                    TweenDelegate starAnimEnd = delegate(ITween tween, object param)
                    {
                        btn_champion.ChampionVO = PoweredUpChampion;

                        TweenMax.To(list_tier.GetItemByDataIndex(list_tier.ItemCount - 1), 150, new
                        {
                            ScaleX = 1f,
                            ScaleY = 1,
                            centered = true,
                            CancellationToken = this
                        });

                        TweenMax.To(this, 800, new
                        {
                            OnComplete = new TweenDelegate(OnShowSkillUpPopUp),
                            CancellationToken = this
                        });
                    };

                    // The last star starts transparent at five times its size and shrinks into
                    // place over 500 ms with an exponential ease-in.
                    TweenMax.From(list_tier.GetItemByDataIndex(list_tier.ItemCount - 1), 500, new
                    {
                        Alpha = 0,
                        ScaleX = 5f,
                        ScaleY = 5f,
                        Ease = new EaseDelegate(Exponential.EaseIn),
                        OnComplete = starAnimEnd,
                        CancellationToken = this
                    });
                    
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gain-star");
                    // Evolve sets the bar directly, with no XP animation.
                    cmp_experience.Percent = champion.LevelPercent;
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_deselect");
                }
                else if (ResultType == PowerUpResultType.Awaken)
                {
                    PlayAwakenAnimation();
                }
            }
        }

        /// <summary>
        /// Ends the evolve sequence: releases the blocker and shows skill-ups if there are any.
        /// </summary>
        private void OnShowSkillUpPopUp(ITween tween, object param)
        {
            mc_blocker.Visible = false;

            if (SkillUps != null && SkillUps.Count > 0)
                ShowSkillUpPopUp();
        }

        /// <summary>
        /// Drives the level-by-level XP chain. When the bar is full and the next level is below
        /// MaxLevel, it raises the level and starts another fill before returning, so the counter
        /// is back above zero. Example from level 3 to 5 with MaxLevel 10: first fill to full,
        /// level becomes 4 and fills 0 to 1 again, level becomes 5 and fills 0 to the final
        /// fraction, and that last completion ends the sequence.
        /// </summary>
        private void ExpAnimationCompleHandler(ITween tween, System.Object param)
        {
            animationCnt--;
            ProgressBar item = (ProgressBar)param;

            // play sound effect
            if (item.Percent >= 1)
                 Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_hero_level_up");

            if (item.Percent >= 1 && OriginalChampion.Level + 1 < OriginalChampion.MaxLevel)
            {
                ChampionVO tempChamp = OriginalChampion;
                tempChamp.Level += 1;

                if (tempChamp.Level < PoweredUpChampion.Level)
                {
                    // The next-level XP target is capped at MaxLevel, so the bar range never asks
                    // for a level beyond the cap.
                    tempChamp.XPForLevel = _inventoryBridge.GetXPForLevel(tempChamp.Star, (tempChamp.Level + 1 >= tempChamp.MaxLevel ? tempChamp.MaxLevel : tempChamp.Level + 1));
                    tempChamp.XPForPreviousLevel = _inventoryBridge.GetXPForLevel(tempChamp.Star, tempChamp.Level);
                    PlayExpAnimation(item, 0f, 1);
                }
                else
                {
                    PlayExpAnimation(cmp_experience, 0f, PoweredUpChampion.LevelPercent);
                    Root.GetBridge<SoundBridge>().PlaySFX(String.Format("vo_{0}_rt_levelup", PoweredUpChampion.Family.ToLower().Replace(" ", string.Empty)));
                }

                btn_champion.ChampionVO = tempChamp;

                // Flashes a grey tint on the portrait and back once for each level gained.
                TweenMax.To(btn_champion, 200, new
                {
                    tintColor = 0x999999,
                    tintAmount = 1,
                    UseYoyo = true,
                    CancellationToken = this
                });

                return;
            }

            // The last fill is done: stop the looping XP sound, show skill-ups, show the final
            // champion, release the blocker and play the rating gain.
            if (animationCnt == 0)
            {
                Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_ui_hero_XP_increase");

                if (SkillUps != null && SkillUps.Count > 0)
                    ShowSkillUpPopUp();

                btn_champion.ChampionVO = PoweredUpChampion;

                mc_blocker.Visible = false;
                mc_battleRatingUpgrade.ShowAnimation();
            }
        }

        /// <summary>
        /// Each tap halves both the speed used for later fills and the remaining duration of
        /// running XP tweens, for example 2000 to 1000, 500, 300, and then 300 again.
        /// </summary>
        private void BlockerTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            animationSpeed *= 0.5f;
            animationSpeed = Math.Max(animationSpeed, 300);

            foreach (TweenMax tween in list_tween)
            {
                if (tween.IsComplete == false)
                    tween.Duration *= 0.5f;
            }
        }

        private void ContinueTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Pop();
        }

        /// <summary>
        /// Rows below AdditionalStats.Count map straight to those entries. Later rows are offset
        /// into ShowStats, so with two additional stats, row 3 shows ShowStats[1], HEALTH. Base
        /// stats are rounded to whole numbers.
        /// </summary>
        private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            PowerUpStatItem item = (PowerUpStatItem)e.DisplayItem;

            Int32 index;

            if (e.ItemIndex < AdditionalStats.Count)
            {
                index = e.ItemIndex;
                PowerUpStat additionalStat = AdditionalStats[index];
                item.StatName = additionalStat.StatName;
                item.StatValue = additionalStat.StatValue;
                item.StatPoweredUp = additionalStat.StatModified;
                return;
            }

            index = e.ItemIndex - AdditionalStats.Count;

            item.StatName = OriginalChampion.GetStatName((Int32)ShowStats[index]);
            item.StatValue = (Single)Math.Round(OriginalChampion.GetBaseStat((Int32)ShowStats[index]));

            if (PoweredUpChampion != null)
                item.StatPoweredUp = (Single)Math.Round(PoweredUpChampion.GetBaseStat((Int32)ShowStats[index]));
            else
                item.StatPoweredUp = Int32.MinValue;
        }

        /// <summary>
        /// Every star uses the same icon: the awakened icon if the champion is awakened, the weak
        /// icon if it cannot be awakened, otherwise the plain star. Icons are centred and spaced,
        /// so index 2 sits at X 88.
        /// </summary>
        private DisplayObject TierItemCreationHandler (Int32 itemIndex, Object[] args)
        {
            String starIconAssetID = Assets.commonIcons.icon_star;
            ChampionVO champion = PoweredUpChampion ?? OriginalChampion;
            if (champion.Awakened)
                starIconAssetID = Assets.commonIcons.icon_star_awaken;

            else if (!champion.CanBeAwakened)
                starIconAssetID = Assets.commonIcons.icon_star_weak;

            BitmapBase icon = new BitmapBase(starIconAssetID);
            icon.Name = "item_" + itemIndex;
            icon.Center();

            icon.X = ITEM_WIDTH * itemIndex;
            icon.Y = 0;

            return icon;
        }

        private void TierItemCountSetHandler(object sender, EventArgs e)
        {
            // With five stars: (534 - 44 * 5) / 2 - 8 = 157 - 8 = 149.
            list_tier.X = (TIER_VIEW_WIDTH - ITEM_WIDTH * list_tier.ItemCount) / 2 - RENDER_ADJUSTMENT;
        }

        public void AnimateChampion(MorphemeMessage animationID)
        {
            Root.GetBridge<AnimationBridge>().SetCharacterAnimation(animationID);
        }

        /// <summary>
        /// The back key acts like Continue only while the button is visible.
        /// </summary>
        public override void OnBackKeyPress()
        {
            if (btn_continue.Visible)
                ContinueTouchEndHandler(null, null);
        }

        /// <summary>
        /// The pop-up goes on the shared pop-up layer. Its removal handler detaches itself, so the
        /// menu keeps no reference to a closed pop-up.
        /// </summary>
        private void ShowSkillUpPopUp()
        {
            ChampionSkillUpPopUp mc_popUp = new ChampionSkillUpPopUp(OriginalChampion, SkillUps);
            mc_popUp.Name = "mc_popUp";
            Root.LayerPopUps.AddChild(mc_popUp);
            mc_popUp.Show();

            mc_popUp.RemovedFromStage += onSkillUpPopupHide;
        }

        private void onSkillUpPopupHide(object sender, EventArgs e)
        {
            (sender as ChampionSkillUpPopUp).RemovedFromStage -= onSkillUpPopupHide;
        }

        /// <summary>
        /// The duration scales with the distance to fill. At speed 2000, going from 0.25 to 1 takes
        /// 1500 ms. Targets above 1 are clamped to 1, and the counter rises before the tween
        /// starts.
        /// </summary>
        private void PlayExpAnimation(ProgressBar item, Single xpFrom, Single xpTo)
        {
            Root.GetBridge<SoundBridge>().PlayLoopedSFX("sfx_ui_hero_XP_increase", false);

            animationCnt++;

            item.Percent = xpFrom;

            // Passing the bar itself as OnCompleteParam lets the complete handler check whether
            // the bar is full.
            list_tween.Add(TweenMax.To(item, (Int32)(animationSpeed * (Math.Min(xpTo, 1) - xpFrom)), new
            {
                percent = Math.Min(xpTo, 1),
                OnComplete = new TweenDelegate(ExpAnimationCompleHandler),
                OnCompleteParam = item,
                CancellationToken = this
            }));
        }

        /// <summary>
        /// A white rectangle matches the portrait's hit area, position and scale. After 100 ms it
        /// fades in over 500 ms and yoyos back once. At the turn, while fully opaque, the portrait
        /// swaps to the awakened champion, hiding the change. At the end the flash is removed, the
        /// blocker released and the rating gain shown.
        /// </summary>
        private void PlayAwakenAnimation()
        {
            Sprite flash = Draw.DrawRectangle(btn_champion.HitRect, 0xFFFFFF);
            flash.Name = "mc_flash";
            flash.X = btn_champion.X;
            flash.Y = btn_champion.Y;
            flash.ScaleX = flash.ScaleY = btn_champion.ScaleX;
            flash.Alpha = 0;
            AddChild(flash);

            TweenDelegate flashFinish = delegate(ITween tween, object param)
            {
                mc_blocker.Visible = false;
                this.RemoveChild(flash);

                mc_battleRatingUpgrade.ShowAnimation();
            };

            TweenDelegate awakenAnimationCompleteHandler = delegate(ITween tween, System.Object param)
            {
                btn_champion.ChampionVO = PoweredUpChampion;
            };

            TweenMax.To(flash, 500, new
            {
                Delay = 100,
                Alpha = 1,
                tintAmount = 1,
                UseYoyo = true,
                Repeat = 1,
                OnRepeat = awakenAnimationCompleteHandler,
                OnComplete = flashFinish,
                CancellationToken = this
            });
        }
    }
}

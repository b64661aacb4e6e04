/*
 * Runs the summon screen: a tab bar picks a category, a sloped horizontal list shows that
 * category's summon groups, and tapping a group widens it and scrolls it toward the screen center.
 * Purchase events from payment items go to the gacha bridge. Its callback either pushes a rewards
 * menu for multi-item results or runs a timed hero reveal built from a video, tweens, a 3D
 * character spawn and a GachaAnimation overlay. Almost every tween uses `this` as its cancellation
 * token, so OnPop and the skip button can stop all pending reveal steps at once. A non-null
 * _gachaAnimation marks a reveal in progress, and the focus, refresh and back-key logic all branch
 * on it. A request to open a given tab and group arrives in OnPush and is applied on the next data
 * refresh in OnFocusIn.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.Controls.CommonMisc;
using UserInterface.Menus.Gacha.Controls;
using UserInterface.Utilities;
using UserInterface.Bridges.Gacha;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Managers;
using GachaTab = Game.GachaTab;

namespace UserInterface.Menus.Gacha
{
    public class Gacha : MenuBase
    {
        /// <summary>
        /// Maps the tab list's selection to the enum by index. With nothing selected (index -1) it
        /// returns the enum's zero value instead of casting -1.
        /// </summary>
        public GachaTab CurrentTab { get { return list_tabs.SelectedIndex < 0 ? 0 : (GachaTab)list_tabs.SelectedIndex; } }
        private ITween tween_video;
        private Vector2 _modelLastPos;
        private GachaVO _currentGachaVo;
        private Game.HeroReward _heroReward;
        private PlayerProfileBridge _playerProfileBridge;
        private GachaBridge _gachaBridge;
        private AnimationBridge _animationBridge;
        private bool _isDiscAnimationOn;
        private EmbeddedAnimatorComponent _discAnimation = null;
        private float _originalPosXOfCurrentScenario;
        /// <summary>
        /// These are the delays SpawnChampion waits before the camera shift and before starting the
        /// result overlay. They are reset to the defaults at each hero summon and replaced with 300
        /// and 0 by the skip button.
        /// </summary>
        private int _timeSlideOffset;
        private int _timeInfoOffset;
        /// <summary>
        /// The tab name and first-gacha id passed to OnPush. They are consumed in the refresh
        /// branch of OnFocusIn, together with the slot index that GachaGroupItemDataHandler records
        /// when a loaded group's first gacha id matches _reservedItemSlot.
        /// </summary>
        private string _reservedTab;
        private string _reservedItemSlot;
        private int? _reservedItemSlotIndex;
        /// <summary>
        /// By default the camera shift comes at 2500 and the result overlay at 1800, so the overlay
        /// starts first.
        /// </summary>
        private int DefaultTimeSlideOffset { get; set; } = 2500;
        private int DefaultTimeInfoOffset { get; set; } = 1800;
        public Gacha() : base()
        {
            Name = "menu_gacha";
            TitleStrId = "menu.summon_title";
            ViewId = "menu_gacha";
            Mockup = "dh6_gacha.png";
        }

        protected override void Init()
        {
            base.Init();

            // Bridges are cached once per Init. Destroy nulls the profile and gacha bridges, so
            // any handler that runs after teardown must not touch them.
            _playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
            _gachaBridge = Root.GetBridge<GachaBridge>();
            _animationBridge = Root.GetBridge<AnimationBridge>();
            
            mc_holder = new Sprite();
            mc_holder.Name = "mc_holder";
            AddChild(mc_holder);

            // Each group item slot is 2048 by 865. The rectangle passed as the mask runs from x
            // -4096 to x 6144, which is five item widths.
            Rectangle itemSize = new Rectangle(0, 0, 2048, 865);
            Rectangle maskSize = new Rectangle(-4096, 0, 10240, 865);
            list_gachaGroups = new SlopedItemList(new SlopedListAlignStrategy(), typeof(GachaGroupItem), maskSize, itemSize, 1, 1, 0, 34);
            list_gachaGroups.Name = "list_gachaGroup";
            list_gachaGroups.DeselectWhenSelected = false;
            list_gachaGroups.DeselectOldest = false;
            list_gachaGroups.MaxSelectableItems = 0;
            list_gachaGroups.X = -30;
            list_gachaGroups.Y = 155;
            mc_holder.AddChild(list_gachaGroups);

            var bottom_frame = new BitmapBase(Assets.commonMisc.bottom_frame);
            bottom_frame.Name = "mc_background";
            // Pins the bottom frame to the bottom of the master height. The tab bar sits 4 pixels
            // above the frame's top edge.
            bottom_frame.Y = UserInterface.Config.Global.Master.Height - bottom_frame.Height;
            mc_holder.AddChild(bottom_frame);
            
            list_tabs = new ListBase();
            list_tabs.Name = "list_tabs";
            list_tabs.X = 5;
            list_tabs.Y = bottom_frame.Y - 4;
            // Tab buttons are built on demand by TabsItemCreationHandler. The list's own select
            // sound is cleared because each tab button sets its own touch sound.
            list_tabs.CreateItemFunction = TabsItemCreationHandler;
            list_tabs.SfxItemSelect = null;
            mc_holder.AddChild(list_tabs);
            
            // This 800 by 950 touch area covers the spawned character. It starts with input off
            // and is only put on the display list when a hero reveal adds it to GachaAnimation;
            // startGachaItemAnimation turns its input on.
            mc_modelHitzone = Draw.DrawRectangle(800, 950);
            mc_modelHitzone.Name = "mc_championHitzone";
            mc_modelHitzone.X = 1220;
            mc_modelHitzone.Y = 150;
            mc_modelHitzone.MouseChildren = false;
            mc_modelHitzone.MouseEnabled = false;
            
            // This target is paired with an unregister in Destroy. The purchase and close targets
            // are registered only while a regular group is open.
            TutorialBridgeRef.RegisterTarget("gacha_list_gacha", list_gachaGroups, 90);
            
            /*********************
             * ANIMATION ELEMENTS*
            **********************/
            
            _holder = new Sprite();
            _holder.Name = "mc_gachaAniHolder";
            AddChild(_holder);
            
            // A full master-size rectangle that starts hidden; startGachaItemAnimation hides it
            // again when the result overlay begins.
            _flash = Draw.DrawRectangle(0, 0, UserInterface.Config.Global.Master.Width, UserInterface.Config.Global.Master.Height, 0x00FFFFFF);
            _flash.Name = "mc_flash";
            _flash.Visible = false;
            _holder.AddChild(_flash);
            
            // The skip button is built here but not added as a child. The hero-reveal path adds it
            // after the background changes, and SpawnChampion hides it again.
            btn_skipTransition = new SimpleButton(Assets.commonButton.btn_large);
            btn_skipTransition.Name = "btn_skipTransition";
            btn_skipTransition.X = 1626;
            btn_skipTransition.Y = 1005;
            btn_skipTransition.LabelID = "hud.hud_skip";
            btn_skipTransition.Visible = false;
        }

        protected override void Destroy()
        {
            // All four tutorial targets are unregistered whether or not a group is open, because
            // the purchase and close targets exist only while a regular group is expanded.
            TutorialBridgeRef.UnregisterTarget("gacha_list_gacha");
            TutorialBridgeRef.UnregisterTarget("gacha_btn_purchase");
            TutorialBridgeRef.UnregisterTarget("gacha_btn_purchase_second");
            TutorialBridgeRef.UnregisterTarget("gacha_btn_close");
            if(_holder.Parent != null)
                _holder.Parent.RemoveChild(_holder);

            // Pairs with SuspendNotifications in OnGachaPurchase, so destroying the screen during
            // a purchase or reveal does not leave notifications suspended under this menu's name.
            Root.GetBridge<NotificationBridge>().ResumeNotifications(Name);
            
            base.Destroy();

            _playerProfileBridge = null;
            _gachaBridge = null;

            // The completion handler is detached before Kill, so OnAnimationCompleteHandler cannot
            // run against a destroyed menu.
            if (_gachaAnimation != null)
            {
                _gachaAnimation.AnimationComplete -= OnAnimationCompleteHandler;
                _gachaAnimation.Kill();
                _gachaAnimation = null;
            }

            if (mc_video != null)
            {
                RemoveChild(mc_video);
                mc_video = null;
            }
        }

        /// <summary>
        /// These listeners exist only while the screen has focus. The payment-item events are
        /// subscribed through their types, so they are shared by every item; the matching removals
        /// in UnregisterFocusedListeners stop an unfocused screen from starting purchases.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            list_gachaGroups.ItemData += GachaGroupItemDataHandler;
            list_gachaGroups.ItemTap += GachaGroupItemTapHandler;

            GachaPaymentItem.OnGachaPurchase += OnGachaPurchase;
            GachaChampionShardsPaymentItem.OnChampionShardsSummon += OnChampionShardsSummon;

            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectHandler;

            mc_modelHitzone.TouchBegin += ModelTouchBeginHandler;
            mc_modelHitzone.TouchTap += ModelTouchTapHandler;

            btn_skipTransition.TouchEnd += SkipTransitionTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            list_gachaGroups.ItemData -= GachaGroupItemDataHandler;
            list_gachaGroups.ItemTap -= GachaGroupItemTapHandler;

            GachaPaymentItem.OnGachaPurchase -= OnGachaPurchase;
            GachaChampionShardsPaymentItem.OnChampionShardsSummon -= OnChampionShardsSummon;
            
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectHandler;

            mc_modelHitzone.TouchBegin -= ModelTouchBeginHandler;
            mc_modelHitzone.TouchTap -= ModelTouchTapHandler;
            
            btn_skipTransition.TouchEnd -= SkipTransitionTouchEndHandler;
        }

        protected override void OnFocusIn(object sender, System.EventArgs e)
        {
            base.OnFocusIn(sender, e);

            if (IsDataUpToDate == false) // False means new data.
            {
                _gachaBridge.SetGachaVisited();
                // Rebuilds the tab bar and selects the first tab, then applies a reserved tab if
                // Enum.TryParse accepts it. It accepts an enum name or a numeric string. If
                // parsing fails, the first tab stays selected and _reservedTab is kept.
                list_tabs.ItemCount = _gachaBridge.GetTabCount();
                list_tabs.SelectedIndex = 0;
                IsDataUpToDate = true;

                GachaTab result;
                if (_reservedTab != null && Enum.TryParse(_reservedTab, out result))
                {
                    list_tabs.SelectedIndex = (int)result;
                    _reservedTab = null;
                }
                
                // Collapses any open group at once, with no tween, and forgets it, so the reloaded
                // list starts with nothing expanded.
                if (_currentGacha != null)
                {
                    _currentGacha.OnClose -= GachaItemCloseHandler;
                    _currentGacha.IsOpen = false;
                    _currentGacha.RefreshDisplay();
                    _currentGacha = null;
                }

                RefreshData();
                RefreshNewsIcons();
                // Opens the reserved group only if GachaGroupItemDataHandler has already recorded
                // its index. Both reservations are cleared whether or not it opened.
                if (_reservedItemSlotIndex != null && _reservedItemSlot != null)
                {
                    OpenGachaAt((int) _reservedItemSlotIndex);
                }
                _reservedItemSlot = null;
                _reservedItemSlotIndex = null;

            }
            else if (_gachaAnimation != null)
            {
                
                // During a reveal, a return of focus while a pop-up is the target menu keeps the
                // freemium bar and background transparent and non-interactive, so the reveal stays
                // full screen.
                if (MenuStack.TargetMenu is PopUpMenu)
                {
                    var freemiumBar = Root.GetControl<FreemiumBar>();
                    freemiumBar.Alpha = 0;
                    freemiumBar.MouseEnabled = false;
                    freemiumBar.MouseChildren = false;
                    Root.GetControl<Background>().Alpha = 0;
                }
            }
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // The push parameter is a dictionary of string values. "tabItem" is stored only when
            // "tabIndex" is also present, because the item is searched for only after the reserved
            // tab is applied.
            var param = e.Param as Dictionary<string, object>;
            if (param != null)
            {
                if (param.ContainsKey("tabIndex")) _reservedTab = (string) param["tabIndex"];
                if (param.ContainsKey("tabItem") && _reservedTab != null) _reservedItemSlot = (string) param["tabItem"];
            }
        }

        protected override async void OnPop(object sender, System.EventArgs e)
        {
            base.OnPop(sender, e);

            // Kills every tween using this token first, so pending sound steps, SpawnChampion and
            // the disc VFX spawn cannot fire after the menu leaves the stack. It then stops the
            // announcer, removes character slot 0 and resets the room.
            TweenMax.KillAllByCancelationToken(this);
            Root.GetBridge<SoundBridge>().StopVOSFX(); //Stop gacha announcer vo
            TutorialBridgeRef?.DispatchExitView("menu_gacha_result");
            _animationBridge?.UnspawnCharacterAt(0);
            _animationBridge?.SetCurrentRoom(RoomTypes.Gacha);
            if (_gachaAnimation != null)
            {
                _gachaAnimation.AnimationComplete -= OnAnimationCompleteHandler;
                _gachaAnimation.Kill();
                _gachaAnimation = null;
            }

            if (_discAnimation != null)
            {
                _discAnimation.GameObject.Destroy();
                _discAnimation = null;
            }

            // Restores the freemium bar and background to fully visible and interactive, because a
            // reveal or an unfocus may have hidden them.
            if (Root != null)
            {
                var freemiumBar = Root.GetControl<FreemiumBar>();
                freemiumBar.Visible = true;
                freemiumBar.Alpha = 1;
                freemiumBar.MouseChildren = true;
                freemiumBar.MouseEnabled = true;
                Root.GetControl<Background>().Alpha = 1;
                await Root.GetControl<Background>().SetBackground(BackgroundType.Default);
            }

            // Removes the drag handlers added in ModelTouchBeginHandler in case the screen is
            // popped during a drag on the character.
            if (Stage != null)
            {
                Stage.TouchMove -= StageTouchMoveHandler;
                Stage.TouchEnd -= StageTouchEndHandler;
            }
        }

        protected override void OnFocusOut(object sender, System.EventArgs e)
        {
            base.OnFocusOut(sender, e);
            
            // While a reveal is running, losing focus to a non-pop-up menu hides this screen, the
            // freemium bar and the background through alpha; RefreshData sets the alphas back.
            // With no reveal running, the 3D room is switched to the gacha room with the default
            // background scene.
            if (_gachaAnimation != null)
            {
                if (!(MenuStack.TargetMenu is PopUpMenu))
                {
                    Alpha = 0;
                
                    var freemiumBar = Root.GetControl<FreemiumBar>();
                    freemiumBar.Alpha = 0;
                    freemiumBar.MouseChildren = false;
                    freemiumBar.MouseEnabled = false;
                    Root.GetControl<Background>().Alpha = 0;
                }
            }
            else
            {
                _animationBridge.SetCurrentRoom(RoomTypes.Gacha, false);
                _animationBridge.Room.BackgroundType = Game.MainMenuRoomComponent.RoomBackgroundType.Default;
                _animationBridge.Room.ChangeBackgroundScene("default");
            }
        }

        private DisplayObject TabsItemCreationHandler(int itemIndex, params object[] args)
        {
            // Tabs are laid out 296 apart by index. The label id comes from the lowercased enum
            // name, so RESOURCES gives "menu.common_currency_category_resources".
            return new CommonTabButton
            {
                Name = "item_" + itemIndex,
                X = itemIndex * 296,
                SfxTouchEnd = "sfx_ui_tabs",
                LabelID = "menu.common_currency_category_" + ((GachaTab) itemIndex).ToString().ToLower()
            };
        }

        /// <summary>
        /// Switching tabs collapses any open group instantly (duration 0), then reloads the list
        /// for the new tab.
        /// </summary>
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var tab = e.DisplayItem as CommonTabButton;
            if (tab != null)
            {
                tab.IsSelected = true;
            }
            if (_currentGacha != null)
            {
                CloseGachaGroup(_currentGacha, 0);
                _currentGacha = null;
            }

            RefreshData();
        }

        private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var tab = e.DisplayItem as CommonTabButton;
            if (tab != null)
            {
                tab.IsSelected = false;
            }
        }

        /// <summary>
        /// Checks currency on the client: the primary currency must be enough, and the secondary
        /// must be "None" or also enough. Notifications are then suspended under the menu name
        /// until the result, an animation end or Destroy resumes them. The throbber is tied to the
        /// pressed button while the request runs.
        /// </summary>
        private void OnGachaPurchase(GachaPaymentItem item)
        {
            _currentGachaVo = item.GachaVO;

            if (_currentGachaVo != null &&
                _playerProfileBridge.HasEnoughCurrency(_currentGachaVo.PrimaryCurrencyId, _currentGachaVo.PrimaryCurrencyQty) &&
                (_currentGachaVo.SecondaryCurrencyId == "None" ||
                 _playerProfileBridge.HasEnoughCurrency(_currentGachaVo.SecondaryCurrencyId, _currentGachaVo.SecondaryCurrencyQty)))
            {
                Root.GetBridge<NotificationBridge>().SuspendNotifications(Name);

                Root.GetControl<Throbber>().TransactionBegin("GachaPurchase", item.ButtonGacha);
                _gachaBridge.StartGacha(item.GachaVO.Id, item.GachaVO.PaymentIndex, OnGachaResultHandler);
            }
            else
            {
                ShowNotEnoughCurrencyPopUp();
            }
        }
        
        /// <summary>
        /// Shard summons skip the client currency check and the notification suspend, and start the
        /// throbber with no button.
        /// </summary>
        private void OnChampionShardsSummon(GachaChampionShardsPaymentItem item)
        {
            _currentGachaVo = item.GachaVO;
            if (_currentGachaVo != null)
            {
                Root.GetControl<Throbber>().TransactionBegin("GachaPurchase", null);
                _gachaBridge.StartChampionShardsSummon(_currentGachaVo, OnGachaResultHandler);
            }
        }

        /// <summary>
        /// The whole result is handled only if the menu is still attached to Root and Stage. The
        /// throbber transaction is ended first on every path below.
        /// </summary>
        private async void OnGachaResultHandler(Game.GachaUserInterfaceRequestResponse obj)
        {
            if (Root != null && Stage != null)
            {
                Root.GetControl<Throbber>().TransactionEnd("GachaPurchase");

                // A timeout resumes notifications and shows the timeout alert without touching the
                // list.
                if (obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.Timeout)
                {
                    Root.GetBridge<NotificationBridge>().ResumeNotifications(Name);
                    Root.TimeoutAlert(true);
                    return;
                }
                
                if (obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.OK)
                {
                    //Only if summon a disc
                    if (obj.RewardsData.Count == 1)
                    {
                        Root.GetBridge<SoundBridge>().StopLoadingMusic();
                        Root.GetBridge<SoundBridge>().PlayMusic("m_ui_gacha");
                    }

                    Root.GetControl<FreemiumBar>().Visible = false;
                    TutorialBridgeRef.DispatchEnterView("menu_gacha_animation", true);
                    // Re-fetches each loaded group's VO using the same index rule as
                    // GachaGroupItemDataHandler. In RESOURCES, slots at or past the visible gacha
                    // count get the champion shards group.
                    for (var i = 0; i < list_gachaGroups.ItemCount; i++)
                    {
                        var groupItem = list_gachaGroups.GetItemByDataIndex(i) as GachaGroupItem;
                        if (groupItem != null)
                        {
                            if (CurrentTab == GachaTab.RESOURCES && i >= _gachaBridge.GetVisibleGachasCount(CurrentTab))
                            {
                                groupItem.GachaGroupVO = _gachaBridge.DebugGetChampionShardsGachaGroupVO();
                            }
                            else
                            {
                                groupItem.GachaGroupVO = _gachaBridge.GetVisibleGachaGroup(CurrentTab, i);
                            }
                        }
                    }

                    // For a developer profile with no open group, this shows an alert and returns
                    // before any reward screen or reveal.
                    if (Root.Profile.IsDeveloper && _currentGacha == null)
                    {
                        Root.GetControl<GenericAlert>().Alert("A potential crash may happen", "Error");
                        return;
                    }
                    _currentGacha?.RefreshDisplay();
                    RefreshNewsIcons();

                    // More than one reward converts each entry to a RewardVO and pushes
                    // GachaRewards. A count of one or less takes the hero reveal path and reads
                    // the single obj.RewardData.
                    if (obj.RewardsData.Count > 1)
                    {
                        //If summoning a discs
                        List<RewardVO> rewards = new List<RewardVO>();
                        var inventoryBridge = Root.GetBridge<InventoryBridge>();
                        obj.RewardsData.ForEach(x=> rewards.Add(new RewardVO((Game.LevelRewardData)x, inventoryBridge)));
                        RewardsParams gachaRewardsParams = new RewardsParams(rewards);
                        
                        Root.MenuStack.Push(typeof(GachaRewards), gachaRewardsParams);
                    }
                    else
                    {
                        //If summoning a Hero
                        _heroReward = (Game.HeroReward)obj.RewardData;
                        
                        // Switches to the gacha room, plays the idle camera and hides the list so
                        // the reveal owns the screen.
                        _animationBridge.SetCurrentRoom(RoomTypes.Gacha, true);
                        _animationBridge.PlayCameraAnimation("idleon");

                        mc_holder.Visible = false;

                        if (mc_video != null)
                            RemoveChild(mc_video);
                        
                        // On wide non-tablet screens the video is sized from the stage width
                        // scaled by (2 - AbsoluteScale.X) and centered in master space; the value
                        // named videoHeight is passed as the first constructor argument. For
                        // example, a stage width of 2400 with AbsoluteScale.X 0.9 gives 2400 × 1.1
                        // = 2640.
                        if (Root.IsWiderThanMaster && PlatformInfo.CurrentPlatform != PlatformInfo.PlatformType.TABLET)
                        {
                            var videoWidth = (float)(UserInterface.Config.Global.Master.Height * Stage.StageWidth / (float)UserInterface.Config.Global.Master.Width * (1 + (1 - AbsoluteScale.X)));
                            float videoHeight = (float)Stage.StageWidth * (1 + (1 - AbsoluteScale.X));
                            mc_video = new Video((int)videoHeight, (int)videoWidth);
                            mc_video.X = (UserInterface.Config.Global.Master.Width - videoHeight) * 0.5f;
                            mc_video.Y = (UserInterface.Config.Global.Master.Height - videoWidth) * 0.5f;
                        }
                        else
                        {
                            mc_video = new Video((int)UserInterface.Config.Global.Master.Width, (int)UserInterface.Config.Global.Master.Height);
                        }
                        mc_video.Name = "mc_video";
                        mc_video.PlaybackChanged += VideoPlaybackHandler;
                        AddChild(mc_video);
                        
                        // Sets the video scale to the stage aspect divided by the master aspect,
                        // then moves it left and up by half of the added master-size growth. A
                        // 2400×1080 stage (2.22) over a 16:9 master (1.78) gives scale 1.25; from
                        // scale 1 that is bonusScale 0.25, which shifts X by Master.Width × 0.125.
                        if (Root.IsWiderThanMaster)
                        {
                            var ratio = (float)Stage.StageWidth/(float)Stage.StageHeight;
                            var aspect = UserInterface.Config.Global.Master.Width / (float)UserInterface.Config.Global.Master.Height;
                            var bonusScale = ratio / aspect - mc_video.ScaleX;
                            mc_video.ScaleX += bonusScale;
                            mc_video.ScaleY += bonusScale;
                            mc_video.X -= UserInterface.Config.Global.Master.Width * bonusScale * 0.5f;
                            mc_video.Y -= UserInterface.Config.Global.Master.Height * bonusScale * 0.5f;
                        }

                        // The overlay is built on _holder. The hitzone is inserted at child index
                        // 0, so it sits beneath the overlay's other children.
                        _gachaAnimation = new GachaAnimation(_holder, _heroReward);
                        _gachaAnimation.AnimationComplete += OnAnimationCompleteHandler;

                        _gachaAnimation.AddChildAt(mc_modelHitzone, 0);
                        
                        Mockup = "dh6_gacha_result_screen.png";

                        mc_modelHitzone.Alpha = 0.0001f; // Prevent recycling
                        // Rarity comes from the hero's star count, capped at 4. Only 3 and 4 have
                        // their own branches; every other value uses the default timing.
                        var rarity = _heroReward.Star;
                        if (rarity > 4) // Clamp to avoid OOR exception
                        {
                            rarity = 4;
                        }
                        // The 200 offset is subtracted from each SpawnChampion delay.
                        // tweenSpawnDuration is the delay before the disc VFX spawn.
                        var tweenRandomOffset = 200;
                        var tweenSpawnDuration = 0;
                        Root.GetBridge<SoundBridge>().PlayLoopedSFX("sfx_gacha_anim_step_1");
                        // Make sure timers are reset
                        _timeSlideOffset = DefaultTimeSlideOffset;
                        _timeInfoOffset = DefaultTimeInfoOffset;

                        // The timings work out as follows. For 3: sound step 2 at 2500, disc at
                        // 4000, SpawnChampion at 6100. For 4: step 2 at 2500, step 3 at 4800, disc
                        // at 6000, SpawnChampion at 8100. Default: disc at 2000, SpawnChampion at
                        // 3900.
                        switch (rarity)
                        {
                            case 3: //R
                            {
                                mc_video.File = "Menus/video/gacha/gacha_tier4.ivf";
                                TweenMax.To(
                                    this, 2500, new
                                    {
                                        OnComplete = new TweenDelegate((tween, param) =>
                                        {
                                            Root.GetBridge<SoundBridge>().PlaySFX("sfx_gacha_anim_step_2");
                                        }),
                                        CancellationToken = this
                                    }
                                );
                                // The SpawnChampion tween is kept in tween_video so the skip
                                // button can force it to complete.
                                tween_video = TweenMax.To(
                                    this, 6300 - tweenRandomOffset, new
                                    {
                                        OnComplete = new TweenDelegate(SpawnChampion),
                                        OnCompleteParam = rarity,
                                        CancellationToken = this
                                    }
                                );
                                tweenSpawnDuration = 4000;
                                break;
                            }
                            case 4: //SR
                            {
                                mc_video.File = "Menus/video/gacha/gacha_tier5.ivf";
                                TweenMax.To(
                                    this, 2500, new
                                    {
                                        OnComplete = new TweenDelegate((tween, param) =>
                                        {
                                            Root.GetBridge<SoundBridge>().PlaySFX("sfx_gacha_anim_step_2");
                                        }),
                                        CancellationToken = this
                                    }
                                );
                                TweenMax.To(
                                    this, 4800, new
                                    {
                                        OnComplete = new TweenDelegate((tween, param) =>
                                        {
                                            Root.GetBridge<SoundBridge>().PlaySFX("sfx_gacha_anim_step_3");
                                        }),
                                        CancellationToken = this
                                    }
                                );
                                tween_video = TweenMax.To(
                                    this, 8300 - tweenRandomOffset, new
                                    {
                                        OnComplete = new TweenDelegate(SpawnChampion),
                                        OnCompleteParam = rarity,
                                        CancellationToken = this
                                    });
                                tweenSpawnDuration = 6000;
                                break;
                            }
                            default: //N
                            {
                                mc_video.File = "Menus/video/gacha/gacha_tier3.ivf";
                                tween_video = TweenMax.To(
                                    this, 4100 - tweenRandomOffset, new
                                    {
                                        OnComplete = new TweenDelegate(SpawnChampion),
                                        OnCompleteParam = rarity,
                                        CancellationToken = this
                                    });
                                tweenSpawnDuration = 2000;
                                break;
                            }
                        }

                        // Spawns the disc VFX once per reveal. _isDiscAnimationOn is set before
                        // the await, so a second trigger, such as the skip button, cannot start
                        // another spawn while this one is pending. The clip is set to "end" at
                        // time 1.0 with no loop.
                        TweenDelegate onLoopStart = async (tween, param) =>
                        {
                            if (_discAnimation == null && !_isDiscAnimationOn && _animationBridge.DebugIsBetaGacha == false)
                            {
                                _isDiscAnimationOn = true;
                                _discAnimation = await _animationBridge.SpawnVFXAt(1,
                                    "Templates/vfx/menus/gacha/001_vfx_gacha_summon_common/vfx_gacha_summon_common.tx", new Vector3(0, -0.01f,-0.6f));
                                _discAnimation.Loop = false;
                                _discAnimation.CurrentClipName = "end";
                                _discAnimation.Time = 1.0f;
                            }
                        };
                        
                        TweenMax.To(this, tweenSpawnDuration, new { OnComplete = onLoopStart, CancellationToken = this });
                        
                        // The skip button is added after the background switch completes, as the
                        // last child, so it draws above the video.
                        await Root.GetControl<Background>().SetBackground(BackgroundType.SeeThrough);

                        btn_skipTransition.Visible = true;
                        AddChild(btn_skipTransition);
                    }
                }
                else
                {
                    // Failure resumes notifications, then maps the substatus to the currency
                    // pop-up, the inventory-full alert or a generic alert.
                    Root.GetBridge<NotificationBridge>().ResumeNotifications(Name);
                    if (obj.SubStatus == Game.GachaStatus.ERROR_NOT_ENOUGH_CURRENCY)
                    {
                        ShowNotEnoughCurrencyPopUp();
                    }
                    else if (obj.SubStatus == Game.GachaStatus.ERROR_INVENTORY_FULL)
                    {
                        Root.ChampionInventoryFullAlert();
                    }
                    else
                    {
                        Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_title", "menu.error_transaction_unknown_title");
                    }
                }
            }
        }

        private Video mc_video;
        private Sprite mc_holder;
        private SlopedItemList list_gachaGroups;
        /// <summary>
        /// The one expanded group, or null when every group is collapsed.
        /// </summary>
        private GachaGroupItem _currentGacha;
        /// <summary>
        /// Non-null from the start of a hero reveal until OnAnimationCompleteHandler, OnPop or
        /// Destroy kills it.
        /// </summary>
        private GachaAnimation _gachaAnimation;
        
        private Sprite _holder;
        private Sprite _flash;
        private Sprite mc_modelHitzone;
        private ListBase list_tabs;
        private SimpleButton btn_skipTransition;

        /// <summary>
        /// Drops the video once playback completes. The skip path removes it itself and detaches
        /// this handler first.
        /// </summary>
        private void VideoPlaybackHandler(object sender, VideoPlaybackEventArgs videoEvent)
        {
            if(videoEvent.Code == VideoPlaybackEventArgs.StatusCode.PLAYBACK_COMPLETE)
            {
                RemoveChild(mc_video);
                mc_video = null;
            }
        }

        private async void SkipTransitionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The shorter offsets are set before the video tween is forced, because SpawnChampion
            // reads them when it schedules the camera shift and the result overlay.
            _timeSlideOffset = 300;
            _timeInfoOffset = 0;

            // Cancels every pending tween using this token, including the sound steps and the disc
            // spawn. It then marks tween_video complete and updates it, which drives it to its
            // SpawnChampion completion.
            TweenMax.KillAllByCancelationToken(this);
            
            var tween = (tween_video as TweenMax);
            tween.IsComplete = true;
            tween.Update();
            
            if(mc_video != null)
            {
                mc_video.PlaybackChanged -= VideoPlaybackHandler;
                RemoveChild(mc_video);
                mc_video = null;
            }

            // Since the disc tween was just cancelled, the VFX is spawned here directly under the
            // same once-only guard used by onLoopStart.
            if (_discAnimation == null && !_isDiscAnimationOn && _animationBridge.DebugIsBetaGacha == false)
            {
                _isDiscAnimationOn = true;
                _discAnimation = await _animationBridge.SpawnVFXAt(1,
                    "Templates/vfx/menus/gacha/001_vfx_gacha_summon_common/vfx_gacha_summon_common.tx", new Vector3(0, -0.01f,-0.6f));
                _discAnimation.Loop = false;
                _discAnimation.CurrentClipName = "end";
                _discAnimation.Time = 1.0f;
            }
        }
    
        /// <summary>
        /// Tears the reveal down in order: disables the hitzone, restores the menu music, leaves
        /// the tutorial result view, removes the character and kills the overlay. Resetting
        /// _isDiscAnimationOn lets the next summon spawn the disc again. The list and freemium bar
        /// come back only after the default background is set.
        /// </summary>
        private async void OnAnimationCompleteHandler(GachaAnimation animation)
        {
            mc_modelHitzone.MouseChildren = false;
            mc_modelHitzone.MouseEnabled = false;
            mc_modelHitzone.Visible = false;

            Root.GetBridge<SoundBridge>().StopMusic("m_ui_gacha");
            Root.GetBridge<SoundBridge>().PlayLoadingMusic(Root.RootMusic);
            TutorialBridgeRef.DispatchExitView("menu_gacha_result");
            
            _animationBridge.UnspawnCharacterAt(0);
            _animationBridge.SetCurrentRoom(RoomTypes.Gacha);
            
            _gachaAnimation.AnimationComplete -= OnAnimationCompleteHandler;
            _gachaAnimation.Kill();
            _gachaAnimation = null;
            Root.GetBridge<NotificationBridge>().ResumeNotifications(Name);

            if (_discAnimation != null)
            {
                _discAnimation.GameObject.Destroy();
                _discAnimation = null;
            }
            
            _isDiscAnimationOn = false;
            
            await Root.GetControl<Background>().SetBackground(BackgroundType.Default);

            var freemiumBar = Root.GetControl<FreemiumBar>();
            freemiumBar.Visible = true;
            mc_holder.Visible = true;
            freemiumBar.Alpha = 1;
            freemiumBar.MouseChildren = true;
            freemiumBar.MouseEnabled = true;
            Root.GetControl<Background>().Alpha = 1;
        }
        
        private void GachaGroupItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var gachaItem = e.DisplayItem as GachaGroupItem;
            // Slots below the visible count get their own group; later slots get the champion
            // shards group. With 3 visible groups, index 3 shows the shards group.
            if (e.ItemIndex < _gachaBridge.GetVisibleGachasCount(CurrentTab))
            {
                gachaItem.GachaGroupVO = _gachaBridge.GetVisibleGachaGroup(CurrentTab, e.ItemIndex);
            }else
                gachaItem.GachaGroupVO = _gachaBridge.DebugGetChampionShardsGachaGroupVO(); //Add CHampionShards items

            gachaItem.RefreshDisplay(Root);
            
            // News icons are hidden on every item shown while a tutorial runs.
            if (Root?.GetBridge<TutorialBridge>()?.IsTutorialRunning == true)
                gachaItem.HideNewsIcons();
                
            // Reads GachaList[0], so every group given to the list needs at least one gacha. A
            // match records the slot that OnFocusIn will open.
            if (_reservedItemSlot == gachaItem.GachaGroupVO.GachaList[0].Id)
                _reservedItemSlotIndex = e.ItemIndex;
        }

        private void GachaGroupItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            if (e.DisplayItem != null)
            {
                var item = e.DisplayItem as GachaGroupItem;
                // Taps on a group that is already open do nothing. Scrolling is paused until
                // CloseGachaGroup resumes it.
                if (!item.IsOpen)
                {
                    TutorialBridgeRef.DispatchEnterView("menu_gacha_opened", true);
                    var tweenDurationTime = 150; // For gachaGroup closing. Don't change it
                    list_gachaGroups.PauseScrolling();
                    
                    item.OnClose += GachaItemCloseHandler;
                    item.IsOpen = true;
                    item.RefreshDisplay();
                    // All stage input is off until the slide finishes, so a second tap cannot
                    // start a competing open or close mid-tween.
                    Stage.MouseEnabled = false;
                    Stage.MouseChildren = false;
                    // The target shift is the screen center minus the tapped item's center, plus
                    // -550. If the previous open group lies left of the tapped one, BG_WIDTH_MAX -
                    // BG_WIDTH_MIN is added, because that group collapses by that width while it
                    // shrinks.
                    float deltaX = -550;
                    if (_currentGacha != null)
                    {
                        _currentGacha.OnClose -= GachaItemCloseHandler;
                        _currentGacha.IsOpen = false;
                        _currentGacha.RefreshDisplay();
                        TweenMax.To(_currentGacha, tweenDurationTime, new { BgWidth = GachaGroupItem.BG_WIDTH_MIN, CancellationToken = this });
                        deltaX = _currentGacha.X < item.X ?
                            GachaGroupItem.BG_WIDTH_MAX - GachaGroupItem.BG_WIDTH_MIN + deltaX
                            : deltaX;
                    }
                    
                    _originalPosXOfCurrentScenario = item.X;
                    float middleScreen = UserInterface.Config.Global.Master.Center.X;
                    float endX = middleScreen - item.GetBounds(this).Center.X + deltaX;
                    
                    _currentGacha = item;
                    list_gachaGroups.deltaX = 0;
                    // While a tutorial runs, the width and offset are applied at once and input is
                    // re-enabled with no tween.
                    if (TutorialBridgeRef.IsTutorialRunning)
                    {
                        item.BgWidth = GachaGroupItem.BG_WIDTH_MAX;
                        list_gachaGroups.DeltaX = endX;
                        Stage.MouseEnabled = true;
                        Stage.MouseChildren = true;
                    }
                    else
                    {
                        TweenMax.To(item, tweenDurationTime, new
                            {
                                BgWidth = GachaGroupItem.BG_WIDTH_MAX,
                                OnComplete = new TweenDelegate((tween, param) => {
                                    list_gachaGroups.DeltaX = endX;
                                    Stage.MouseEnabled = true;
                                    Stage.MouseChildren = true;
                                }),
                                OnUpdate = new TweenDelegate((tween, param) => {
                                    // DeltaX follows the tween ratio from 0 to endX, so the list
                                    // slides in step with the widening.
                                    list_gachaGroups.DeltaX = endX * ((TweenMax)tween).Ratio;
                                })
                            }
                        );        
                    }
                    
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_extended");
                    // Regular groups expose their first two payment buttons and their close button
                    // as tutorial targets. The null-conditional access tolerates a group with
                    // fewer pay modes.
                    if (item.GachaGroupVO.Type == GachaGroupType.Regular)
                    {
                        var buttonGachaOne = item.ListGachaPayModes.GetItemByDataIndex(0) as GachaPaymentItem;
                        var buttonGachaTwo = item.ListGachaPayModes.GetItemByDataIndex(1) as GachaPaymentItem;
                        
                        TutorialBridgeRef.RegisterTarget("gacha_btn_close", item.CloseButton);
                        TutorialBridgeRef.RegisterTarget("gacha_btn_purchase", buttonGachaOne?.ButtonGacha);
                        TutorialBridgeRef.RegisterTarget("gacha_btn_purchase_second", buttonGachaTwo?.ButtonGacha);
                    }
                        
                }
            }
        }
        
        private void GachaItemCloseHandler(object sender, Event e)
        {
            // The item raises OnClose from its own close control. Its handler is attached only
            // while it is the open group.
            CloseGachaGroup(sender as GachaGroupItem);
        }

        private void ModelTouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            // Tapping the character plays the action animation on slot 0, but only during a
            // reveal.
            if (_gachaAnimation == null) return;
            
            _animationBridge.PlayAnimationAt(Game.MorphemeMessage.ACTION, 0);
        }

        private void ModelTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_gachaAnimation == null) return;
            
            // Records the start point and listens on the Stage, so a drag keeps rotating the model
            // after leaving the hitzone; StageTouchEndHandler detaches both listeners.
            _modelLastPos = touchEvent.StagePos;
            Stage.TouchMove += StageTouchMoveHandler;
            Stage.TouchEnd += StageTouchEndHandler;
        }

        private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            // The horizontal movement since the last event rotates slots 0 and 1 by the same
            // amount. A move from x 1000 to x 1030 rotates each by 30.
            var delta = touchEvent.StagePos - _modelLastPos;
            _modelLastPos = touchEvent.StagePos;
            _animationBridge.RotatePositionAt(0,  delta.X);
            _animationBridge.RotatePositionAt(1, delta.X);
        }

        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (Stage != null)
            {
                Stage.TouchMove -= StageTouchMoveHandler;
                Stage.TouchEnd -= StageTouchEndHandler;
            }
        }

        private void SpawnChampion(ITween t, System.Object parameter)
        {
            // Returns if the menu was detached or destroyed before this delayed call.
            if (Root == null || _animationBridge == null) return;
            //Play item reveal and rarity anmation
            Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_gacha_anim_step_1");
            // The voice line uses the hero id's text before the first underscore, so an id "a_b"
            // plays "vo_a_rt_summon".
            var name = _heroReward.Id.Split('_');
            Root.GetBridge<SoundBridge>().PlaySFX($"vo_{name[0]}_rt_summon");
            _animationBridge.SpawnCharacterAt(_heroReward.Id, 0, Game.MorphemeMessage.IDLE);
            btn_skipTransition.Visible = false;
            var rarity = (int)parameter;
            // The music state is one above rarity: 3 gives "outro4", 4 gives "outro5", and a
            // rarity of 2 gives "outro3".
            Root.GetBridge<SoundBridge>().SetMusicState($"outro{rarity + 1}");

            TweenDelegate onIphoneOffsetUpdate = (tween, param) =>
            {
                // Runs on every update of a 200-long tween delayed by 300, nudging slot 0 by
                // +0.025 and slot 1 by -0.025 on x each time. The total shift depends on how many
                // updates occur.
                _animationBridge.AddOffsetAt(0, new Vector3(0.025f, 0, 0));
                _animationBridge.AddOffsetAt(1, new Vector3(-0.025f, 0, 0));
            };
            
            TweenDelegate startShiftCameraAnimationToMiddle = (tween, param) =>
            {
                _animationBridge.PlayCameraAnimation("cam_to_side", false);
                if (Root.IsDeviceIphoneX)
                    TweenMax.To(this, 200, new
                    {
                        Delay = 300,
                        OnUpdate = onIphoneOffsetUpdate,
                        CancellationToken = this,
                        Ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Linear.EaseNone)
                    });
            };
            
            TweenDelegate startGachaItemAnimation = (tween, param) =>
            {
                if(_gachaAnimation != null)
                    _gachaAnimation.Start();
                // The hitzone's input and the tutorial view change are applied only when a
                // tutorial bridge is present.
                if (TutorialBridgeRef != null)
                {
                    _flash.Visible = false;

                    mc_modelHitzone.MouseChildren = true;
                    mc_modelHitzone.MouseEnabled = true;
                    mc_modelHitzone.Visible = true;

                    TutorialBridgeRef.DispatchExitView("menu_gacha_animation");
                    TutorialBridgeRef.DispatchEnterView("menu_gacha_result", true);
                }
            };

            // Both timers start together. With the defaults the overlay starts at 1800 and the
            // camera shift at 2500; after a skip, the overlay starts at 0 and the camera at 300.
            TweenMax.To(this, _timeSlideOffset, new { OnComplete = startShiftCameraAnimationToMiddle, CancellationToken = this });
            TweenMax.To(this, _timeInfoOffset, new { OnComplete = startGachaItemAnimation, CancellationToken = this });
        }

        private void CloseGachaGroup(GachaGroupItem item, int animationDuration = 200)
        {
            TutorialBridgeRef.DispatchExitView("menu_gacha_opened");
            
            // Reads the first displayed item and the item at the last data index. The last may be
            // null when it is not displayed, which skips the right-edge check.
            var itemFirst = list_gachaGroups.GetAllDisplayItems()[0] as GachaGroupItem;
            var itemLast = list_gachaGroups.GetItemByDataIndex(list_gachaGroups.ItemCount - 1) as GachaGroupItem;
            
            item.OnClose -= GachaItemCloseHandler;
            item.IsOpen = false;
            item.RefreshDisplay();

            list_gachaGroups.deltaX = 0;
                    
            float middleScreen = UserInterface.Config.Global.Master.Center.X;
            // By default the target shift centers the closing item. Tab switches pass a duration
            // of 0 so the collapse happens at once.
            float endX = middleScreen - item.GetBounds(this).Center.X;
            float deltaCloseGroup = GachaGroupItem.BG_WIDTH_MAX - GachaGroupItem.BG_WIDTH_MIN;
            
            // If that shift would push the first item right of x 0, the list is placed so the
            // first item sits at x 135 instead.
            if (itemFirst.X + endX > 0)
            {
                endX = -list_gachaGroups.GetItemByDataIndex(0).X + 135;
            }
            else if (itemLast != null)
            {
                // Otherwise, if the last item's right edge after the shift and collapse falls
                // short of 2048, endX is set from the gap. For example, an edge of 1900 gives 2048
                // - 1900 - 58 = 90.
                if (itemLast.GetBounds(this).Right + endX - deltaCloseGroup < 2048)
                {
                    endX = 2048 - (itemLast.GetBounds(this).Right + endX - deltaCloseGroup) - 58;
                }
            }

            
            TweenMax.To(list_gachaGroups, animationDuration, new { DeltaX = endX, CancellationToken = this });
            TweenMax.To(item, animationDuration, new
            {
                BgWidth = GachaGroupItem.BG_WIDTH_MIN,
                OnComplete = new TweenDelegate((tween, param) => {
                    list_gachaGroups.DeltaX = endX;
                }),
                OnUpdate = new TweenDelegate((tween, param) => {
                    list_gachaGroups.DeltaX = endX * ((TweenMax)tween).Ratio;
                }),
                CancellationToken = this
            });

            // Clears the open group and resumes the scrolling paused when the group opened.
            _currentGacha = null;
            list_gachaGroups.ResumeScrolling();
          
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_reduced");
            // Removes the tutorial targets registered when this regular group opened.
            if (item.GachaGroupVO.Type == GachaGroupType.Regular)
            {
                item.ListGachaPayModes.GetItemByDataIndex(0);
                TutorialBridgeRef.UnregisterTarget("gacha_btn_purchase");
                TutorialBridgeRef.UnregisterTarget("gacha_btn_purchase_second");
                TutorialBridgeRef.UnregisterTarget("gacha_btn_close");
            }
        }


        private void RefreshData()
        {
            // During a reveal the list is not rebuilt. It only hides the list, bar and background
            // and restores the alphas that OnFocusOut lowered.
            if (_gachaAnimation != null)
            {
                mc_holder.Visible = false;
                var freemiumBar = Root.GetControl<FreemiumBar>();
                freemiumBar.Visible = false;
                Root.GetControl<Background>().Visible = false;
                Alpha = 1;
                freemiumBar.Alpha = 1;
                freemiumBar.MouseChildren = true;
                freemiumBar.MouseEnabled = true;
                Root.GetControl<Background>().Alpha = 1;

            }
            else
            {
                // Resets the bridge's visible list, then sizes the list for the current tab.
                _gachaBridge.ResetVisibleGachaList();

                // RESOURCES gets one extra slot, for the champion shards group, when any shards
                // are owned. For example, 3 visible gachas plus owned shards gives 4 items.
                if (CurrentTab == GachaTab.RESOURCES) // Hardcoded tab For CHampion Shards Summon
                {
                    list_gachaGroups.ItemCount = _gachaBridge.GetVisibleGachasCount(CurrentTab) +
                                                 (_gachaBridge.Profile.GetOwnedShards().Count > 0 ? 1 : 0);
                }
                else
                {
                    list_gachaGroups.ItemCount = _gachaBridge.GetVisibleGachasCount(CurrentTab);
                }
            }
        }

        private void RefreshNewsIcons()
        {
            // Only the RESOURCES tab shows a red dot, and only when the bridge reports an
            // available gacha there. Nothing happens if that tab is not displayed.
            var rsrcTabButton = list_tabs.GetItemByDataIndex((int)GachaTab.RESOURCES) as CommonTabButton;
            if (rsrcTabButton != null)
            {
                rsrcTabButton.ShowRedDot = _gachaBridge.IsGachaAvailable(GachaTab.RESOURCES);
            }
        }

        private void ShowNotEnoughCurrencyPopUp()
        {
            // Uses the VO stored by the last purchase or shard summon; without one, no pop-up is
            // shown.
            if(_currentGachaVo == null)
                return;
            
            NotEnoughCurrencyPopUp popUp = null;
            string currency = null;
            // Reports the primary currency if it is short. Otherwise it reports the secondary when
            // one is set and short, and in any other case it falls back to the primary.
            if (!_playerProfileBridge.HasEnoughCurrency(_currentGachaVo.PrimaryCurrencyId, _currentGachaVo.PrimaryCurrencyQty))
            {
                currency = _currentGachaVo.PrimaryCurrencyId;
                popUp = new NotEnoughCurrencyPopUp(_currentGachaVo.PrimaryCurrencyId, MenuStack, _currentGachaVo.PrimaryCurrencyQty, Root);
            }
            else if (_currentGachaVo.SecondaryCurrencyId != "None" && !_playerProfileBridge.HasEnoughCurrency(_currentGachaVo.SecondaryCurrencyId, _currentGachaVo.SecondaryCurrencyQty))
            {
                currency = _currentGachaVo.SecondaryCurrencyId;
                popUp = new NotEnoughCurrencyPopUp(_currentGachaVo.SecondaryCurrencyId, MenuStack, _currentGachaVo.SecondaryCurrencyQty, Root);
            }
            else // Not sure how we get here.
            {
                currency = _currentGachaVo.PrimaryCurrencyId;
                popUp = new NotEnoughCurrencyPopUp(_currentGachaVo.PrimaryCurrencyId, MenuStack, _currentGachaVo.PrimaryCurrencyQty, Root);
            }
            
            popUp.Name = "mc_popUp";
            // For currencies other than Soft and Hard, the title and message are taken from the
            // first open group. In RESOURCES, the title comes from one of four shard string ids,
            // and an unlisted currency leaves the title empty.
            if (!currency.Equals("Soft") && !currency.Equals("Hard"))
            {
                for (int i = 0; i < list_gachaGroups.ItemCount; i++)
                {
                    var displayItem = list_gachaGroups.GetItemByDataIndex(i) as GachaGroupItem;
                    if (displayItem != null && displayItem.IsOpen)
                    {
                        popUp.AssetMessage.TextColor = 0x8892C8;

                        if (_currentGachaVo.TabId == GachaTab.RESOURCES)
                        {
                            string shardTitle = "";
                            switch (currency)
                            {
                                case "RareShard":
                                    shardTitle = LocalizationManager.FromStringID("menu.error_not_enough_shards_rare_title");
                                    break;
                                case "LightDarkShard":
                                    shardTitle = LocalizationManager.FromStringID("menu.error_not_enough_shards_light_and_dark_title");
                                    break;
                                case "LegendaryShard":
                                    shardTitle = LocalizationManager.FromStringID("menu.error_not_enough_shards_legendary_title");
                                    break;
                                case "ChampionShard":
                                    shardTitle = LocalizationManager.FromStringID("menu.error_not_enough_shards_champion_title");
                                    break;
                            }

                            popUp.AssetTitle.HtmlText = shardTitle;
                        }
                        else
                        {
                            // Other tabs build a generic title by passing the currency's
                            // localisation id as "discname".
                            string currencyName = CurrencyData.GetCurrencyLocId(currency);
                            popUp.AssetTitle.HtmlText = LocalizationManager.ParseStringID("menu.error_not_enough_disc_generic_title", new Dictionary<string, object>{{"discname", currencyName} });   
                        }
                        
                        // The message reuses the open group's tip text, and the text is realigned
                        // after both changes.
                        popUp.AssetMessage.HtmlText = displayItem.AssetGachaTip.HtmlText;
                        popUp.AlignText();
                        break;
                    }
                }
            }
            

            // The pop-up goes on the shared pop-up layer, where OnBackKeyPress can find and remove
            // it.
            Root.LayerPopUps.AddChild(popUp);
            popUp.Show();
        }
            
        
        #region TUTO_SCRIPT_ACCESSORS

        public void OpenGachaAt(int index = 0)
        {
            // Returns when no display item exists at the index. Otherwise it replays a tap, so the
            // same open, slide and tutorial registration happen as for a user tap.
            var item = list_gachaGroups.GetItemByDataIndex(index);
            if (item == null)
            {
                return;
            }
            GachaGroupItemTapHandler(list_gachaGroups, new ListViewItemEventArgs(index) { DisplayItem = item });
        }
        #endregion
    
        public override void OnBackKeyPress()
        {
            // The back key is refused while a reveal runs.
            if (_gachaAnimation != null)
            {
                MenuManager.ShowCannotGoBack();
                return;
            }
            
            // Closes the topmost pop-up child of this menu first, then a currency pop-up on the
            // top of the pop-up layer; only if neither is present does the menu itself go back.
            if (GetChildAt(NumChildren - 1) is PopUp)
            {
                RemoveChildAt(NumChildren - 1);
            }
            else if (Root.LayerPopUps.GetChildAt(Root.LayerPopUps.NumChildren - 1) is NotEnoughCurrencyPopUp)
            {
                Root.LayerPopUps.RemoveChildAt(Root.LayerPopUps.NumChildren - 1);
            }
            else
            {
                base.OnBackKeyPress();
            }
        }
    }
}

/*
 * Runs the MOBA champion pick screen. The player chooses one champion from their inventory, sees
 * it as a 3D model they can spin, and confirms it while a lobby timer and the team's picks are
 * shown. Init builds the whole display tree once. OnFocusIn loads the champion list the first time
 * and asks MobaBridge for room info, passing OnRoomInfoUpdatedHandler as the callback. That
 * handler drives the timer, auto-confirms and starts the numeric countdown when the lobby enters
 * COUNTDOWN, and syncs the loadout. Input handlers are attached only while the menu has focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.PlayerProfile;
using Ixtarex.Aspects;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation.Easing;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.MOBA;
using UserInterface.Components;
using UserInterface.Bridges.MOBA.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Utilities;
using static Game.MainMenuRoomComponent;
using Game;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.MOBA
{
    /// <summary>
    /// Holds the champion list, the bridge references and the countdown state that the lobby
    /// callback and the tween callbacks share.
    /// </summary>
    public class MobaChampionSelection : MenuBase
    {
        /// <summary>
        /// Filled by RefreshData, and its indexes match list_champions item indexes.
        /// ChampionsItemDataHandler and SpawnCharacter read it, so it must be loaded before either
        /// runs.
        /// </summary>
        public List<ChampionVO> Champions { get; private set; }
        
        private InventoryBridge _inventoryBridge;
        private AnimationBridge _animationBridge;
        private MobaBridge _mobaBridge;

        /// <summary>
        /// The two filters differ only in their seventh argument. RefreshData uses the first when
        /// the bridge reports GameMode.MOBA and the second otherwise.
        /// </summary>
        private ChampionFilter mobaChampionFilter = new ChampionFilter(-1, -1, null, true, true, true, true, -1);
        private ChampionFilter coopChampionFilter = new ChampionFilter(-1, -1, null, true, true, true, null, -1);

        /// <summary>
        /// Tweens are grouped by tag so they can be killed as a group: LOOP for the per-second
        /// driver tween, COUNTDOWN for the visuals of each displayed number.
        /// </summary>
        private const int TWEEN_TAG_COUNTDOWN_LOOP = 2007091412;
        private const int TWEEN_TAG_COUNTDOWN = 2007091312;

        /// <summary>
        /// A value of -1 means nothing to show. StartCountdownLoop seeds it from the lobby time,
        /// and OnPlayCountdownAnimation displays it only while it is above -1, decrementing it
        /// after each display.
        /// </summary>
        private int _countdownValue = -1;
        /// <summary>
        /// The last stage touch position during a model drag, used to turn pointer movement into
        /// rotation deltas.
        /// </summary>
        private Vector2 _modelLastPos;

        /// <summary>
        /// Makes sure the auto-confirm and the countdown start happen once, even when room updates
        /// keep arriving in COUNTDOWN.
        /// </summary>
        private bool finalCountdownStarted;

        // SCENE //
        Sprite mc_contentHolder;
        Sprite mc_championsHolder;
        TimerText tf_timeLimit = null;
        ScrollableListBase list_champions;
        MobaChampionSelectionLoadoutList list_loadout;
        ListBase list_names;
        SimpleButton btn_fakeBattle;
        SimpleButton btn_battle;
        Sprite mc_modelHitzone;

        TextBase tf_countdown;
        Sprite mc_countdownHolder;
        TextBase tf_countdownBg;
        Sprite mc_countdownDecoHolder;
        TextBase tf_countdownDeco;

        /// <summary>
        /// Sets the menu identity, its title string and a see-through background so the 3D room
        /// behind stays visible.
        /// </summary>
        public MobaChampionSelection()
        {
            Name = "menu_mobaChampionSelection";
            TitleStrId = "menu.moba_champion_select_title";
            Mockup = "";
            BackgroundType = BackgroundType.SeeThrough;
            FreemiumDisplayType = FreemiumDisplayType.MobaChampionSelection;
        }

        /// <summary>
        /// Builds every display object. Event wiring is left to RegisterFocusedListeners so
        /// handlers exist only while the menu is focused.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            _inventoryBridge = Root.GetBridge<InventoryBridge>();
            _animationBridge = Root.GetBridge<AnimationBridge>();
            _mobaBridge = Root.GetBridge<MobaBridge>();

            mc_contentHolder = new Sprite();
            mc_contentHolder.X = 537;
            mc_contentHolder.Y = 112;
            mc_contentHolder.Name = "mc_contentHolder";
            mc_contentHolder.Visible = false;
            AddChild(mc_contentHolder);

            mc_championsHolder = new Sprite();
            mc_championsHolder.Name = "mc_championsHolder";
            mc_championsHolder.X = 0;
            mc_championsHolder.Y = 110;
            AddChild(mc_championsHolder);

            // The panel is 533 wide, so the 3-pixel border placed at X 533 sits flush against its
            // right edge.
            var championHolderBg = Draw.DrawRectangle(0, 0, 533, 1042, 0x202642);
            championHolderBg.Name = "mc_bg";
            mc_championsHolder.AddChild(championHolderBg);

            var championHolderBorder = Draw.DrawRectangle(0, 0, 3, 1042, 0x526EA9);
            championHolderBorder.Name = "mc_border";
            championHolderBorder.X = 533;
            mc_championsHolder.AddChild(championHolderBorder);

            BitmapBase mc_arrow = new BitmapBase(menuHeroInventory.tab_frame_selection);
            mc_arrow.Name = "mc_arrow";
            // Centering the arrow means its X/Y set the bitmap's center, not its corner.
            mc_arrow.Center();
            mc_arrow.X = 543;
            mc_arrow.Y = 515;
            mc_championsHolder.AddChild(mc_arrow);

            TextBase tf_myChampion = new TextBase();
            tf_myChampion.Name = "tf_myChampion";
            tf_myChampion.X = 48;
            tf_myChampion.Y = 80;
            tf_myChampion.FontName = "BebasNeue";
            tf_myChampion.FontSize = 50;
            tf_myChampion.TextColor = 0xEAECF6;
            tf_myChampion.StringID = "menu.scenario_your_champs";
            tf_myChampion.Align = TextFormatAlign.Left;
            mc_championsHolder.AddChild(tf_myChampion);

            // Created stopped and hidden. OnRoomInfoUpdatedHandler shows it and sets its time only
            // while the lobby is in CHARACTER_SELECTION.
            tf_timeLimit = new TimerText();
            tf_timeLimit.Name = "tf_time";
            tf_timeLimit.IsRewinding = true;
            tf_timeLimit.Textfield.FontName = "BebasNeue";
            tf_timeLimit.Textfield.FontSize = 80;
            tf_timeLimit.Textfield.TextColor = 0xEAECF6;
            tf_timeLimit.Textfield.Align = TextFormatAlign.Left;
            tf_timeLimit.Textfield.Width = 450;
            tf_timeLimit.X = 560;
            tf_timeLimit.Y = 160;
            tf_timeLimit.StopTimer();
            tf_timeLimit.Visible = false;
            AddChild(tf_timeLimit);

            //Setting up champions
            Rectangle boundingBox = new Rectangle(0, 0, 450, 900);
            // The mask spans -20..470 horizontally and -20..902 vertically. That is 20 pixels of
            // slack on each side and at the top of the 450×900 box, but only 2 at the bottom.
            Rectangle validMask = new Rectangle(-20, -20, 490, 922);
            // The item type here is ChampionPortraitItem, which the item handlers below rely on
            // when they cast DisplayItem.
            ListSettings listSettings = new ListSettings(new TopAlignedList(), typeof(ChampionPortraitItem), boundingBox, boundingBox, 0.75f, 3, 16f, 16f, false, 0.1f, 0.1f, 0.75f, 20f);
            list_champions = new ScrollableListBase(listSettings);
            list_champions.Name = "list_champions";
            list_champions.X = 48;
            list_champions.Y = 140;
            // The list's own select sounds are cleared because each item gets its own touch sound
            // in ChampionsItemDataHandler.
            list_champions.SfxItemSelect = null;
            list_champions.SfxItemDeselect = null;
            list_champions.AddMask(validMask);
            mc_championsHolder.AddChild(list_champions);

            //Setting up loadout
            list_loadout = new MobaChampionSelectionLoadoutList();
            list_loadout.Name = "list_loadout";
            list_loadout.X = 1980;
            list_loadout.Y = 220;
            list_loadout.MouseChildren = false;
            list_loadout.MouseEnabled = false;
            AddChild(list_loadout);

            list_names = new ListBase();
            list_names.Name = "list_names";
            list_names.X = 1570;
            list_names.Y = 215;
            // Items are built by NameItemCreateHandler, which stacks them vertically by index.
            list_names.CreateItemFunction = NameItemCreateHandler;
            list_names.MouseChildren = false;
            list_names.MouseEnabled = false;
            AddChild(list_names);

            btn_fakeBattle = new SimpleButton(commonButton.btn_large_blue);
            btn_fakeBattle.Name = "btn_fakeBattle";
            btn_fakeBattle.Textfield.Text = "btn_fakeBattle";
            btn_fakeBattle.Textfield.Filters = TextColors.BasicShadow;

            // The ready button: BattleTouchEnd confirms the current pick and locks further
            // changes.
            btn_battle = new SimpleButton(commonButton.btn_large_orange, false, 0.74f);
            btn_battle.Name = "btn_battle";
            btn_battle.X = 1025;
            btn_battle.Y = 960;
            btn_battle.Textfield.Y = 64;
            btn_battle.LabelID = "menu.common_btn_ready";
            btn_battle.Textfield.Filters = TextColors.BasicShadow;
            AddChild(btn_battle);

            //Setting up 3/2/1 countdown
            mc_countdownHolder = new Sprite();
            mc_countdownHolder.Name = "mc_countdownHolder";
            mc_countdownHolder.MouseEnabled = false;
            mc_countdownHolder.MouseChildren = false;
            mc_countdownHolder.X = 1280;
            mc_countdownHolder.Y = 250;
            AddChild(mc_countdownHolder);


            tf_countdownBg = new TextBase();
            tf_countdownBg.Name = "tf_countdownBg";
            tf_countdownBg.X = -512;
            tf_countdownBg.Y = -6;
            tf_countdownBg.FontName = "LatinTitle";
            tf_countdownBg.FontSize = 200;
            tf_countdownBg.TextColor = 16767931;
            tf_countdownBg.Width = 1024;
            tf_countdownBg.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0xCCF6D5B6), 64, 32) };
            // The background copy starts transparent and each tick fades it to 0.6, giving a
            // softer, wider glow behind the crisp number.
            tf_countdownBg.Alpha = 0;
            mc_countdownHolder.AddChild(tf_countdownBg);

            tf_countdown = new TextBase();
            tf_countdown.Name = "tf_countdown";
            tf_countdown.X = -512;
            tf_countdown.Y = -6;
            tf_countdown.FontName = "LatinTitle";
            tf_countdown.FontSize = 200;
            tf_countdown.TextColor = 16767931;
            tf_countdown.Width = 1024;
            tf_countdown.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0xBBF6D5B6), 48, 24) };
            mc_countdownHolder.AddChild(tf_countdown);

            mc_countdownDecoHolder = new Sprite();
            mc_countdownDecoHolder.Name = "mc_countdownDecoHolder";
            mc_countdownDecoHolder.MouseEnabled = false;
            mc_countdownDecoHolder.MouseChildren = false;
            mc_countdownDecoHolder.X = 1280;
            mc_countdownDecoHolder.Y = 250;
            AddChild(mc_countdownDecoHolder);

            tf_countdownDeco = new TextBase();
            tf_countdownDeco.Name = "tf_countdownDeco";
            tf_countdownDeco.X = -512;
            tf_countdownDeco.Y = -6;
            tf_countdownDeco.FontName = "LatinTitle";
            tf_countdownDeco.FontSize = 200;
            tf_countdownDeco.TextColor = 16767931;
            tf_countdownDeco.Width = 1024;
            tf_countdownDeco.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0xBBF6D5B6), 48, 24) };
            mc_countdownDecoHolder.AddChild(tf_countdownDeco);

            //Setting up champion Hitzone
            mc_modelHitzone = Draw.DrawRectangle(800, 800, 0x000000);
            mc_modelHitzone.Name = "mc_championHitzone";
            mc_modelHitzone.X = 900;
            mc_modelHitzone.Y = 150;
            mc_modelHitzone.Alpha = 0.0001f;
            AddChild(mc_modelHitzone);

            // The hit rectangle is taken after positioning, in this menu's coordinates, so it
            // covers the area starting at 900,150.
            mc_modelHitzone.HitRect = mc_modelHitzone.GetBounds(this);
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// ItemSelect and ItemDeselect share one handler because that handler works out the
        /// selection from SelectedIndex rather than from the event kind.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            list_champions.ItemData += ChampionsItemDataHandler;
            list_champions.ItemSelect += ChampionsItemSelectHandler;
            list_champions.ItemDeselect += ChampionsItemSelectHandler;

            mc_modelHitzone.TouchBegin += ModelTouchBeginHandler;
            mc_modelHitzone.TouchTap += ModelTouchTapHandler;

            list_names.ItemData += NameItemDataHandler;

            btn_battle.TouchEnd += BattleTouchEnd;
            btn_fakeBattle.TouchEnd += FakeBattleTouchEnd;
        }

        /// <summary>
        /// Mirrors RegisterFocusedListeners exactly. Removing the select handlers again after
        /// BattleTouchEnd already removed them is harmless for C# events.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            list_champions.ItemData -= ChampionsItemDataHandler;
            list_champions.ItemSelect -= ChampionsItemSelectHandler;
            list_champions.ItemDeselect -= ChampionsItemSelectHandler;

            mc_modelHitzone.TouchBegin -= ModelTouchBeginHandler;
            mc_modelHitzone.TouchTap -= ModelTouchTapHandler;

            list_names.ItemData -= NameItemDataHandler;

            btn_battle.TouchEnd -= BattleTouchEnd;
            btn_fakeBattle.TouchEnd -= FakeBattleTouchEnd;
        }

        /// <summary>
        /// The room and background are set up on every focus. Champion data and the room info
        /// request run only while IsDataUpToDate is false, and the model is respawned for the
        /// current selection each time.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            _animationBridge.SetCurrentRoom(RoomTypes.MobaChampionSelection);
            _animationBridge.Room.BackgroundType = RoomBackgroundType.NG2GenericButtonEnv;
            _animationBridge.Room.ChangeBackgroundScene("default");

            mc_countdownDecoHolder.Visible = false;
            mc_countdownHolder.Visible = false;

            // Initialize champion lists
            if (!IsDataUpToDate)
            {
                // The flag is set before loading, so focusing again later keeps the existing
                // selection instead of resetting it to index 0.
                IsDataUpToDate = true;
                RefreshData();

                Root.ActiveGameMode = RootManager.MenuGameMode.Moba;
                _mobaBridge.GetRoomInfoRequest(this.OnRoomInfoUpdatedHandler);

                Root.GetBridge<SoundBridge>().StopLoadingMusic();
                Root.GetBridge<SoundBridge>().PlayMusic("m_ui_moba_character_select");
            }

            // Needs Champions to be loaded, which the block above guarantees on first focus.
            SpawnCharacter();
            _animationBridge.PlayAnimationAt(MorphemeMessage.EMOTE04, 0);
        }

        /// <summary>
        /// Stops voice lines and removes the model in slot 0, so the room is left empty for
        /// whatever takes focus next.
        /// </summary>
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);

            Root.GetBridge<SoundBridge>().StopVOSFX();

            // Clean up animations
            _animationBridge.UnspawnCharacterAt(0);
            _animationBridge.SetCurrentRoom(RoomTypes.MobaChampionSelection, false);
        }

        /// <summary>
        /// On pop, the timer and both tween groups are stopped so no countdown callback touches
        /// this menu afterwards. A pending "LaunchMobaActionPhase" throbber transaction is ended;
        /// without one, the bridge listeners are released instead.
        /// </summary>
        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);

            tf_timeLimit.StopTimer();

            TweenMax.KillAllByTag(TWEEN_TAG_COUNTDOWN_LOOP);
            TweenMax.KillAllByTag(TWEEN_TAG_COUNTDOWN);

            if (Root.GetControl<Throbber>().KeyStack.ContainsKey("LaunchMobaActionPhase"))
                Root.GetControl<Throbber>().TransactionEnd("LaunchMobaActionPhase");
            else
                _mobaBridge.ReleaseListeners();
        }

        /// <summary>
        /// Called by MobaBridge with room updates. Lobby state decides the timer, a first COUNTDOWN
        /// state triggers confirm and countdown, and every update refreshes the team loadout.
        /// </summary>
        private void OnRoomInfoUpdatedHandler(MobaRoomVO roomVo)
        {
            if (_mobaBridge.CurrentLobbyState == Game.GameMatchmakingComponent.MultiplayerLobbyState.CHARACTER_SELECTION)
            {
                // The time is loaded only while paused, so later updates don't reset a running
                // timer. For example, a first update with 30 s left sets 30000 ms and starts it.
                if (tf_timeLimit.IsPaused)
                {
                    tf_timeLimit.Visible = true;
                    tf_timeLimit.Timer = Time.FromMilliseconds((float)_mobaBridge.TimeSpanForCurrentLobbyState.TotalMilliseconds);
                    tf_timeLimit.ResumeTimer();
                }
            }
            else
            {
                tf_timeLimit.StopTimer();
                tf_timeLimit.Visible = false;
            }

            if (_mobaBridge.CurrentLobbyState == Game.GameMatchmakingComponent.MultiplayerLobbyState.COUNTDOWN && !this.finalCountdownStarted)
            {
                // Confirms the pick automatically with null arguments, which BattleTouchEnd
                // doesn't read, so a player who never pressed ready is still locked in.
                BattleTouchEnd(null, null);
                this.finalCountdownStarted = true;
                StartCountdownLoop();
            }

            RefreshLoadout(list_loadout, _mobaBridge.PlayersUserTeam);
        }

        /// <summary>
        /// Each name sits 173 pixels below the previous one: index 0 at Y 0, index 2 at Y 346.
        /// </summary>
        private DisplayObject NameItemCreateHandler(int itemIndex, params object[] args)
        {
            var item = new TextBase() {
                Name = "tf_name",
                Align = TextFormatAlign.Center,
                Y = 173 * itemIndex,
                FontSize = 36,
                TextColor = 0x9698F4
            };
            item.Filters = TextColors.BasicShadow;
            return item;
        }

        private void NameItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// ElementAtOrDefault yields null for an index past the end of Champions instead of
        /// throwing. The selected portrait has its input disabled so it can't be tapped again.
        /// </summary>
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var championVO = Champions.ElementAtOrDefault((int)e.ItemIndex);
            var item = (ChampionPortraitItem)e.DisplayItem;

            item.UseBitmapBase = true;
            item.ChampionVO = championVO;
            item.SfxTouchEnd = "sfx_ui_confirm";
            item.IsSelected = list_champions.SelectedIndexes.Contains(e.ItemIndex);
            item.MouseChildren = item.MouseEnabled = !item.IsSelected;
        }

        /// <summary>
        /// Handles both select and deselect. An item counts as selected only if its index equals
        /// SelectedIndex, and only then does it lose input. Each change respawns the model, tells
        /// the bridge, and plays a voice line whose key uses the family name lowercased with spaces
        /// removed, e.g. "Ice Mage" gives vo_icemage_rt_select.
        /// </summary>
        private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (ChampionPortraitItem)e.DisplayItem;

            if (item != null)
            {
                item.IsSelected = list_champions.SelectedIndex == e.ItemIndex;
                item.MouseChildren = item.MouseEnabled = !item.IsSelected;

                SpawnCharacter();

                //Notify MobaBridge about selected champion
                _mobaBridge.SelectChampionRequest(item.ChampionVO);

                Root.GetBridge<SoundBridge>().StopVOSFX();
                Root.GetBridge<SoundBridge>().PlayVO(String.Format("vo_{0}_rt_select", item.ChampionVO.Family.ToLower().Replace(" ", String.Empty)));
            }
        }
        
        /// <summary>
        /// Disables the button and detaches the select handlers so the choice can't change after
        /// confirming. Then it plays a confirm voice for the bridge's current selection and sends
        /// the confirmation.
        /// </summary>
        private void BattleTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            btn_battle.MouseEnabled = false;
            btn_battle.MouseChildren = false;
            
            list_champions.ItemSelect -= ChampionsItemSelectHandler;
            list_champions.ItemDeselect -= ChampionsItemSelectHandler;
            
            Root.GetBridge<SoundBridge>().StopVOSFX();
            Root.GetBridge<SoundBridge>().PlayVO(String.Format("vo_{0}_rt_moba_confirm", _mobaBridge.CurrentPlayer.SelectedChampionVo.Family.ToLower().Replace(" ", String.Empty)));

            _mobaBridge.MobaChampionSelectedRequest();
        }

        private void FakeBattleTouchEnd(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Shows one countdown number. It resets both holders to Y 560 at 1.5 scale and restarts
        /// the tag's tweens. The main holder animates in from alpha 0 at 6×5 scale while the deco
        /// copy expands out to that scale and fades. The value then drops by one: showing 3 leaves
        /// 2, and after showing 0 the value is -1, which stops further displays.
        /// </summary>
        private void OnPlayCountdownAnimation(ITween tween, object param)
        {
            if(_countdownValue > -1)
            {
                int nextValue = _countdownValue;

                mc_countdownHolder.Visible = true;
                mc_countdownDecoHolder.Visible = true;

                mc_countdownHolder.Alpha = 1.0f;
                tf_countdownBg.Alpha = 0.0f;
                mc_countdownHolder.Y = 560;
                mc_countdownHolder.ScaleX = 1.5f;
                mc_countdownHolder.ScaleY = 1.5f;

                mc_countdownDecoHolder.Y = 560;
                mc_countdownDecoHolder.ScaleX = 1.5f;
                mc_countdownDecoHolder.ScaleY = 1.5f;
                mc_countdownDecoHolder.Alpha = 1.0f;

                string countdownText = nextValue.ToString();

                // Update the actual numbers
                tf_countdown.Text = countdownText;
                tf_countdownBg.Text = countdownText;
                tf_countdownDeco.Text = countdownText;

                TweenMax.KillAllByTag(TWEEN_TAG_COUNTDOWN);

                if(Root != null)
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_moba_preparing_countdown");
                
                TweenMax.To(tf_countdownBg, 500, new { Delay = 0, Alpha = 0.6f, overwrite = 1, visible = true }, TWEEN_TAG_COUNTDOWN);
                TweenMax.From(mc_countdownHolder, 500, new { Delay = 0, Alpha = 0f, ScaleX = 6f, ScaleY = 5f }, TWEEN_TAG_COUNTDOWN);
                TweenMax.To(mc_countdownDecoHolder, 700, new { Delay = 0, Alpha = 0f, ScaleX = 6f, ScaleY = 5f }, TWEEN_TAG_COUNTDOWN);

                _countdownValue -= 1;
            }
        }

        private void ModelTouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            _animationBridge.PlayAnimationAt(MorphemeMessage.ACTION01, 0);
        }

        /// <summary>
        /// Records where the drag starts and listens on the whole stage so the drag continues
        /// outside the hit zone. Handlers are removed before adding so repeated touch-begins never
        /// subscribe twice.
        /// </summary>
        private void ModelTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            _modelLastPos = touchEvent.StagePos;

            Stage.TouchMove -= StageTouchMoveHandler;
            Stage.TouchEnd -= StageTouchEndHandler;
            Stage.TouchMove += StageTouchMoveHandler;
            Stage.TouchEnd += StageTouchEndHandler;
        }

        /// <summary>
        /// Only horizontal movement rotates the model: moving from x 400 to x 430 rotates slot 0 by
        /// 30.
        /// </summary>
        private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            Vector2 delta = touchEvent.StagePos - _modelLastPos;
            _modelLastPos = touchEvent.StagePos;

            _animationBridge.RotatePositionAt(0, delta.X);
        }

        /// <summary>
        /// Ends the drag by detaching both stage handlers.
        /// </summary>
        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Stage.TouchMove -= StageTouchMoveHandler;
            Stage.TouchEnd -= StageTouchEndHandler;
        }

        /// <summary>
        /// The cast truncates the remaining lobby time, so 3.8 s starts at 3. The first number is
        /// shown immediately, then a one-second tween under the LOOP tag calls
        /// OnPlayCountdownAnimation on each update.
        /// </summary>
        private void StartCountdownLoop()
        {
            Root.GetBridge<SoundBridge>().RemoveReverbOverride();

            _countdownValue = (int)_mobaBridge.TimeSpanForCurrentLobbyState.TotalSeconds;
            OnPlayCountdownAnimation(null, null);
            TweenMax.To(this, 1000, new { _countdownValue = _countdownValue + 1, OnUpdate = new TweenDelegate(OnPlayCountdownAnimation), Ease = new EaseDelegate(Linear.EaseNone) }, TWEEN_TAG_COUNTDOWN_LOOP);
        }

        /// <summary>
        /// Loads the owned champions through the filter for the current mode and sizes the list. It
        /// selects index 0 with the list muted and gives the loadout five slots.
        /// </summary>
        private void RefreshData()
        {
            if (_mobaBridge.CurrentGameMode == GameMode.MOBA)
            {
                Champions = _inventoryBridge.GetInventory(mobaChampionFilter);
            }
            else
            {
                Champions = _inventoryBridge.GetInventory(coopChampionFilter);
            }

            list_champions.MaxSelectableItems = 1;
            list_champions.ItemCount = Champions.Count;
            list_champions.IsMute = true;
            list_champions.SelectedIndex = 0;
            list_champions.IsMute = false;

            list_loadout.ItemCount = 5;
        }

        /// <summary>
        /// Syncs loadout slots with the team list. If there are fewer players than filled slots,
        /// all slots are cleared so the players are re-added: 3 filled slots and 2 players clear
        /// everything. Known players are updated in place, and unknown ones are added.
        /// </summary>
        private void RefreshLoadout(MobaChampionSelectionLoadoutList loadout, List<PlayerVO> players)
        {
            int count = 0;
            for (int j = 0; j < loadout.Champions.Count; j++)
            {
                if (loadout.Champions[j] != null)
                {
                    count++;
                }
            }

            if (players.Count < count)
                loadout.ClearPlayers();


            foreach (PlayerVO team in players)
            {
                bool newPlayer = true;
                for (int i = 0; i < loadout.Champions.Count; i++)
                {
                    // Assumes each slot index below Champions.Count yields a
                    // MobaChampionPortraitItem. A null here would throw on the PlayerVo access.
                    MobaChampionPortraitItem item = loadout.GetItem(i) as MobaChampionPortraitItem;

                    if (item.PlayerVo != null && item.PlayerVo.PlayerId == team.PlayerId)
                    {
                        // The champion is reassigned only when the hero differs, and the ready
                        // sound plays only on a not-ready to ready transition.
                        if (item.ChampionVO?.HeroID != team.SelectedChampionVo?.HeroID)
                            item.ChampionVO = team.SelectedChampionVo;

                        item.PlayerVo = team;
                        if (!item.IsReady && team.IsChampionSelected)
                        {
                            Root?.GetBridge<SoundBridge>().PlaySFX("sfx_ui_online_player_connect");
                        }
                        item.IsReady = team.IsChampionSelected;

                        newPlayer = false;
                    }
                }
                if (newPlayer)
                {
                    // For bots, the star rating is set to the minimum and the level is drawn with
                    // an exclusive upper bound: MaxLevel 30 gives 1 to 29.
                    if (team.PlayerId.Contains("BotPlayer"))
                    {
                        Random rand = new System.Random();
                        team.SelectedChampionVo.Star = team.SelectedChampionVo.MinStar;
                        team.SelectedChampionVo.Level = rand.Next(1, team.SelectedChampionVo.MaxLevel);
                    }

                    MobaChampionPortraitItem item = loadout.AddPlayer(team);
                    if (item != null)
                    {
                        item.IsReady = team.IsChampionSelected;
                    }
                }
            }
        }

        /// <summary>
        /// Spawns the selected champion into slot 0 and sets that champion's universe background.
        /// Nothing happens when no entry matches SelectedIndex.
        /// </summary>
        private void SpawnCharacter()
        {
            ChampionVO championVo = Champions.ElementAtOrDefault(list_champions.SelectedIndex);

            if (championVo != null)
            {
                _animationBridge.SpawnCharacterAt(championVo.HeroID, 0, MorphemeMessage.ACTION01);
                _animationBridge.SetRoomBackground(championVo.UniverseBackgroundPath, championVo.UniverseOffset);
            }
        }

        /// <summary>
        /// The back key only shows the cannot-go-back message, so the player cannot leave champion
        /// selection this way.
        /// </summary>
        public override void OnBackKeyPress()
        {
            Ixtarex.Engine.MenuManager.ShowCannotGoBack();
        }
    }
}

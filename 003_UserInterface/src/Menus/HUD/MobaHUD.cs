/*
 * Builds and runs the in-match heads-up display for the team battle mode on top of the base HUD.
 * Init creates the team score banner, the kill/death/assist panel, the latency readout, the ping
 * and command buttons, the countdown text, the minimap, a hidden camera drag zone and a death
 * overlay, then fetches the bridges and world components that later handlers read.
 * RegisterFocusedListeners wires touch and game events and starts three repeating tweens used as
 * timers: latency, clock and stats; the state switch; and portraits, XP and debuffs.
 * UnregisterFocusedListeners kills those tweens again. Health bars are pooled and keyed by their
 * owner game object, and three touch surfaces steer the camera through one shared _isCameraMoving
 * flag. The end screen opens only once both the result and the reward have arrived, whichever
 * comes second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game;
using UserInterface.Bridges.MOBA;
using UserInterface.Bridges.MOBA.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult;
using UserInterface.Menus.Help;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;
using Bitmap = Ixtarex.Engine.UI.Flash.Display.Bitmap;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;
using Filter = Ixtarex.Engine.UI.Flash.Filters.Filter;
using GlowFilter = Ixtarex.Engine.UI.Flash.Filters.GlowFilter;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.HUD
{
    using ListView = Ixtarex.Engine.UI.Controls.ListView;

    /// <summary>
    /// Team-battle HUD. It replaces or empties several base HUD behaviours, such as slow mode,
    /// pause, timer changes and champion selection. It also implements IFastAccess so that every
    /// field below can be read or written through a numbered token.
    /// </summary>
    public class MobaHUD : HUD, IFastAccess
    {
        /// <summary>
        /// True while a drag on the minimap, the death overlay or the hidden drag zone is steering
        /// the camera. The minimap and death-screen begin handlers check it and drop the move/out
        /// handlers before adding them again, so a second touch does not subscribe twice.
        /// </summary>
        private bool _isCameraMoving;

        /// <summary>
        /// Map pings left in the current window. The first ping placed while it is 3 starts a 5000
        /// ms tween that sets it back to 3. Each placed map ping lowers it by one, and at 0 both
        /// the ping button and the map-ping path do nothing. For example, three pings within two
        /// seconds leave 0 until the reset fires 5 s after the first.
        /// </summary>
        private int _pingLimit = 3;

        /// <summary>
        /// Period in ms of tick_ping, which drives OnLatencyUpdateHandler (latency, clock, death
        /// overlay and player stats).
        /// </summary>
        private int _pingCheckInterval = 1000;
        /// <summary>
        /// Period in ms of tick_update, which drives OnUpdate until the local player is resolved.
        /// </summary>
        private int _updateInterval = 125;
        /// <summary>
        /// Period in ms of tick_draw, which drives OnDraw (portraits, XP labels and buff icons on
        /// health bars).
        /// </summary>
        private int _drawInterval = 250;
        /// <summary>
        /// Init sets this to InitRun and OnUpdate moves it to PlayRun. The periodic handlers and
        /// GetPlayerByCharacter only do work while its integer value lies between 8208 and 16416
        /// inclusive.
        /// </summary>
        private MobaHUDStates _currentState;
        /// <summary>
        /// Starts at -1, so the first latency reading is written unless the bridge itself returns
        /// -1. After that, the text changes only when the value changes.
        /// </summary>
        private int _prevLatencyValue = -1;
        /// <summary>
        /// Same sentinel for the latency condition, so the icon and colour are set on the first
        /// tick and only rewritten when the condition changes.
        /// </summary>
        private int _prevLatencyCondition = -1;
        /// <summary>
        /// Last team scores seen by OnMOBATeamScoreChanged. A rise compared with them triggers the
        /// scoring sounds.
        /// </summary>
        private int _playerTeamScore;
        private int _enemyTeamScore;
        /// <summary>
        /// Cache of the kill, death and assist counts currently shown, so that each text field is
        /// rewritten only when its count changes.
        /// </summary>
        private PlayerRecordVO _playerScore = new PlayerRecordVO();
        /// <summary>
        /// Stored by ShowResultScreenDelayedCall. OnMobaRewardEarnedEventHandler exits to the end
        /// screen only if this is already set.
        /// </summary>
        private HudComponent.ResultScreenEventArgs _gameResultArgs;
        /// <summary>
        /// Stored by OnMobaRewardEarnedEventHandler. ShowResultScreenDelayedCall exits to the end
        /// screen only if this is already set. Together with _gameResultArgs, it makes the exit
        /// happen on whichever event arrives second.
        /// </summary>
        private PlayerProfileComponent.MobaRewardEventArgs _mobaRewardArgs;
        /// <summary>
        /// Repeating timer tweens created in RegisterFocusedListeners and killed in
        /// UnregisterFocusedListeners. Register and unregister must alternate, because a second
        /// register overwrites these references.
        /// </summary>
        private TweenLite tick_ping;
        private TweenLite tick_update;
        private TweenLite tick_draw;
        private MobaBridge _mobaBridge;
        private SoundBridge _soundBridge;
        private MultiplayerComponent _multiplayerComponent;
        private MinimapComponent _minimapComponent;
        private PlayerComponent _myPlayerComponent;
        private PingComponent _pingComponent;
        private ContainerBase mc_teamScore;
        private BitmapBase mc_teamScoreBg;
        private TextBase tf_scoreTeam1;
        private TextBase tf_scoreTeam2;
        private TextBase tf_elapsedTime;
        private ContainerBase mc_death;
        private Sprite mc_deathBg;
        private TextBase tf_respawnTime;
        private ListBase list_team;
        private ListBase list_opponent;
        private Sprite mc_minimapScreen;
        private MobaHUDMinimap mc_miniMap;
        private ContainerBase mc_hiddenDragZoneHolder;
        private Sprite mc_hiddenDragZone;
        private ContainerBase mc_playerScore;
        private BitmapBase mc_playerScoreBg;
        private BitmapBase mc_playerKillIcon;
        private BitmapBase mc_playerDeathIcon;
        private BitmapBase mc_playerAssistIcon;
        private TextBase tf_playerKill;
        private TextBase tf_playerDeath;
        private TextBase tf_playerAssist;
        private ContainerBase mc_settings;
        private SimpleButton btn_options;
        private SimpleButton btn_sound;
        private SimpleButton btn_voice;
        private ContainerBase mc_latency;
        private BitmapBase mc_latencyIcon;
        private TextBase tf_latency;
        private SimpleButton btn_shop;
        private TextBase tf_shopGold;
        private SimpleButton btn_ping;
        private MobaHUDKillNotification mc_killNotification;
        private ContainerBase mc_commands;
        private SimpleButton btn_commandsAttack;
        private SimpleButton btn_commandsDefence;
        private SimpleButton btn_commandsRally;
        private SimpleButton btn_commandsChat;
        private HUDSkillButton btn_skill4;
        private HUDSkillButton btn_skill5;
        private HUDSkillButton btn_skill6;
        private TextBase tf_countdown;
        private Sprite mc_countdownHolder;
        private TextBase tf_countdownBg;
        private Sprite mc_countdownDecoHolder;
        private TextBase tf_countdownDeco;
        /// <summary>
        /// Lazily built by atu. It maps an assembly-qualified type name plus a field name to that
        /// field's token in SetFastValue/GetFastValue.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Sets only menu-level properties: no mockup, no background, no freemium bar, no minimized
        /// chat, and multitouch on. All display objects are built in Init.
        /// </summary>
        public MobaHUD()
        {
            Name = "menu_mobaHUD";
            Mockup = "";
            BackgroundType = BackgroundType.None;
            ShowFreemiumBar = false;
            ShowMinimizedChat = false;
            Multitouch = InteractiveObject.MultitouchMode.Activated;
        }

        /// <summary>
        /// Builds every display object this HUD adds and adjusts base HUD elements. It ends by
        /// caching the bridges and components that the listeners registered later depend on. The
        /// anchors set here are applied again in StageResizedHandler, so the two must be kept in
        /// sync when positions change.
        /// </summary>
        protected override void Init()
        {
            _currentState = MobaHUDStates.InitRun;
            base.Init();
            // Base HUD elements that this mode does not use are hidden. RefreshSlowDisplay keeps
            // slow mode hidden afterwards.
            btn_slowMode.Visible = false;
            mc_timerSeparator.Visible = false;
            // The pool is emptied so that every bar HealthBarRegisterHandler creates is a
            // MobaHUDHealthBar. Pooled bars are read back with "as MobaHUDHealthBar", so any other
            // bar type left in the pool would come back as null.
            _healthBarsPool.Clear();
            // Extra skill button, smaller at 0.65 scale, anchored from the bottom-right and
            // shifted by the notch offset. It is directional, shares the base cancel zone and maps
            // to the gamepad's Spell4 slot.
            btn_skill4 = new HUDSkillButton(this);
            btn_skill4.Name = "btn_skill4";
            btn_skill4.ScaleX = btn_skill4.ScaleY = 0.65f;
            btn_skill4.Anchor(Control.HAnchorType.Right, 600 + IphonexRightInputOffset);
            btn_skill4.Anchor(Control.VAnchorType.Bottom, 25);
            btn_skill4.AddCancelZone(mc_cancelZone);
            btn_skill4.SkillButtonId = HudGamepadComponent.HudSkillButtonId.Spell4Button;
            btn_skill4.IsDirectionalButton = true;
            // The label is moved 95 below the icon and enlarged. SkillUpdateHandler fills it with
            // the skill's localisation id when the Skill4 slot is updated.
            btn_skill4.Textfield.Y += 95;
            btn_skill4.Textfield.FontSize = 50;
            btn_skill4.Multitouch = InteractiveObject.MultitouchMode.Activated;
            mc_inputsHolder.AddChild(btn_skill4);
            // Fifth and sixth buttons sit further left at 800 and 1000 from the right edge.
            // SetInterfaceVisibility hides both.
            btn_skill5 = new HUDSkillButton(this);
            btn_skill5.Name = "btn_skill5";
            btn_skill5.ScaleX = btn_skill5.ScaleY = 0.8f;
            btn_skill5.Anchor(Control.HAnchorType.Right, 800 + IphonexRightInputOffset);
            btn_skill5.Anchor(Control.VAnchorType.Bottom, 45);
            btn_skill5.AddCancelZone(mc_cancelZone);
            btn_skill5.SkillButtonId = HudGamepadComponent.HudSkillButtonId.Spell5Button;
            btn_skill6 = new HUDSkillButton(this);
            btn_skill6.Name = "btn_skill6";
            btn_skill6.ScaleX = btn_skill6.ScaleY = 0.8f;
            btn_skill6.Anchor(Control.HAnchorType.Right, 1000 + IphonexRightInputOffset);
            btn_skill6.Anchor(Control.VAnchorType.Bottom, 45);
            btn_skill6.AddCancelZone(mc_cancelZone);
            btn_skill6.IsDirectionalButton = true;
            // The three base skill buttons lose their AI lock zone in this mode.
            btn_skill1.RemoveAILockZone();
            btn_skill2.RemoveAILockZone();
            btn_skill3.RemoveAILockZone();
            // The cancel zone is hidden, although it is still registered with the new skill
            // buttons above.
            mc_cancelZone.Visible = false;
            // Centred elements in this HUD are all anchored with an offset of -Root.X, and
            // StageResizedHandler applies the same offset again after a resize.
            tf_timer.Anchor(Control.HAnchorType.Center, -Root.X);
            tf_timer.Anchor(Control.VAnchorType.Top, 110.0f);
            _offScreenMarkersComponent = null;
            // The health bar layer takes no pointer input, so bars drawn over the world do not
            // catch touches.
            mc_healthBarsHolder.MouseChildren = false;
            mc_healthBarsHolder.MouseEnabled = false;
            mc_bossHealthBar.Visible = false;
            //===========================================
            // Team score container
            //===========================================
            mc_teamScore = new ContainerBase();
            mc_teamScore.Name = "mc_score";
            mc_teamScore.AnchorBounds = new Rectangle(0, 0, 583, 154);
            mc_teamScore.Anchor(Control.HAnchorType.Center, -Root.X);
            mc_teamScore.Anchor(Control.VAnchorType.Top, 0);
            mc_teamScore.UpdateLayout();
            mc_interfaceHolder.AddChild(mc_teamScore);
            mc_teamScore.MouseEnabled = false;
            mc_teamScore.MouseChildren = false;
            mc_teamScore.Show();
            //--------------------------
            // bg
            //--------------------------
            mc_teamScoreBg = new BitmapBase(Assets.menuHUDmoba.hudmoba_bg_score);
            mc_teamScoreBg.Name = "mc_scoreBg";
            mc_teamScore.AddChild(mc_teamScoreBg);
            //--------------------------
            // Timer
            //--------------------------
            tf_elapsedTime = new TextBase();
            tf_elapsedTime.Name = "tf_elapsedTime";
            tf_elapsedTime.FontName = "LatinTitle";
            tf_elapsedTime.FontSize = 45;
            tf_elapsedTime.Width = 110;
            tf_elapsedTime.X = 235.0f;
            tf_elapsedTime.Y = 22;
            tf_elapsedTime.Filters = TextColors.BasicShadow;
            mc_teamScore.AddChild(tf_elapsedTime);
            //--------------------------
            // Team1 score
            //--------------------------
            tf_scoreTeam1 = new TextBase();
            tf_scoreTeam1.Name = "tf_scoreTeam1";
            tf_scoreTeam1.FontName = "LatinTitle";
            tf_scoreTeam1.FontSize = 55;
            tf_scoreTeam1.Width = 140;
            tf_scoreTeam1.X = 110;
            tf_scoreTeam1.Y = 27;
            tf_scoreTeam1.Filters = TextColors.BasicShadow;
            mc_teamScore.AddChild(tf_scoreTeam1);
            //--------------------------
            // team2 score
            //--------------------------
            tf_scoreTeam2 = new TextBase();
            tf_scoreTeam2.Name = "tf_scoreTeam2";
            tf_scoreTeam2.FontName = "LatinTitle";
            tf_scoreTeam2.FontSize = 55;
            tf_scoreTeam2.Width = 140;
            tf_scoreTeam2.X = 330;
            tf_scoreTeam2.Y = 27;
            tf_scoreTeam2.Filters = TextColors.BasicShadow;
            mc_teamScore.AddChild(tf_scoreTeam2);
            //===========================================
            // kill notification
            //===========================================
            mc_killNotification = new MobaHUDKillNotification();
            mc_killNotification.Name = "mc_killNotification";
            mc_killNotification.AnchorBounds = new Rectangle(0, 0, 1, 600);
            mc_killNotification.Anchor(Control.HAnchorType.Center, -Root.X);
            mc_killNotification.Anchor(Control.VAnchorType.Top, 181.0f);
            mc_interfaceHolder.AddChild(mc_killNotification);
            mc_killNotification.Show();
            //===========================================
            // Team
            //===========================================
            list_team = list_champions;
            list_team.Name = "list_team";
            list_team.AnchorBounds = new Rectangle(0, 0, 505, 100);
            list_team.Anchor(Control.HAnchorType.Center, -Root.X);
            list_team.Anchor(Control.VAnchorType.Top, 0);
            list_team.UpdateLayout();
            mc_interfaceHolder.AddChild(list_team);
            //===========================================
            // Opponent
            //===========================================
            list_opponent = new ListBase();
            list_opponent.Name = "list_opponent";
            list_opponent.AnchorBounds = new Rectangle(0, 0, 505, 100);
            list_opponent.Anchor(Control.HAnchorType.Center, -Root.X);
            list_opponent.Anchor(Control.VAnchorType.Top, 0);
            list_opponent.UpdateLayout();
            list_opponent.CreateItemFunction = CreateOpponentPortraitItem;
            mc_interfaceHolder.AddChild(list_opponent);
            //===========================================
            // Player Score
            //===========================================
            mc_playerScore = new ContainerBase();
            mc_playerScore.Name = "mc_playerScore";
            mc_playerScore.AnchorBounds = new Rectangle(0, 0, 434, 66);
            mc_playerScore.Anchor(Control.HAnchorType.Right, IphonexEdgeOffset);
            mc_playerScore.Anchor(Control.VAnchorType.Top, 0);
            mc_interfaceHolder.AddChild(mc_playerScore);
            mc_playerScore.MouseChildren = false;
            mc_playerScore.MouseEnabled = false;
            mc_playerScore.Show();
            //--------------------------
            // bg
            //--------------------------
            mc_playerScoreBg = new BitmapBase(Assets.menuHUDmoba.hudmoba_bg_playerStats);
            mc_playerScoreBg.Name = "mc_playerScoreBg";
            mc_playerScore.AddChild(mc_playerScoreBg);
            //--------------------------
            // Kill Icon
            //--------------------------
            mc_playerKillIcon = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_playerStats_kills);
            mc_playerKillIcon.Name = "mc_playerKillIcon";
            mc_playerKillIcon.X = 60;
            mc_playerScore.AddChild(mc_playerKillIcon);
            //--------------------------
            // Death Icon
            //--------------------------
            mc_playerDeathIcon = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_playerStats_deaths);
            mc_playerDeathIcon.Name = "mc_playerDeathIcon";
            mc_playerDeathIcon.X = 190;
            mc_playerScore.AddChild(mc_playerDeathIcon);
            //--------------------------
            // Assist Icon
            //--------------------------
            mc_playerAssistIcon = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_playerStats_assists);
            mc_playerAssistIcon.Name = "mc_playerAssistIcon";
            mc_playerAssistIcon.X = 312;
            mc_playerScore.AddChild(mc_playerAssistIcon);
            //--------------------------
            // Kill score
            //--------------------------
            tf_playerKill = new TextBase();
            tf_playerKill.Name = "tf_playerKill";
            tf_playerKill.FontName = "BebasNeue";
            tf_playerKill.FontSize = 50;
            tf_playerKill.Width = 100;
            tf_playerKill.X = 100;
            tf_playerKill.Y = 30;
            tf_playerKill.Filters = TextColors.BasicShadow;
            mc_playerScore.AddChild(tf_playerKill);
            //--------------------------
            // Death score
            //--------------------------
            tf_playerDeath = new TextBase();
            tf_playerDeath.Name = "tf_playerDeath";
            tf_playerDeath.FontName = "BebasNeue";
            tf_playerDeath.FontSize = 50;
            tf_playerDeath.Width = 100;
            tf_playerDeath.X = 225;
            tf_playerDeath.Y = 30;
            tf_playerDeath.Filters = TextColors.BasicShadow;
            mc_playerScore.AddChild(tf_playerDeath);
            //--------------------------
            // Assist score
            //--------------------------
            tf_playerAssist = new TextBase();
            tf_playerAssist.Name = "tf_playerAssist";
            tf_playerAssist.FontName = "BebasNeue";
            tf_playerAssist.FontSize = 50;
            tf_playerAssist.Width = 100;
            tf_playerAssist.X = 345;
            tf_playerAssist.Y = 30;
            tf_playerAssist.Filters = TextColors.BasicShadow;
            mc_playerScore.AddChild(tf_playerAssist);
            //===========================================
            // settings
            //===========================================
            mc_settings = new ContainerBase();
            mc_settings.Name = "mc_settings";
            mc_settings.AnchorBounds = new Rectangle(0, 0, 66, 374);
            mc_settings.Anchor(Control.HAnchorType.Left, IphonexEdgeOffset);
            mc_settings.Anchor(Control.VAnchorType.Top, 0);
            mc_interfaceHolder.AddChild(mc_settings);
            mc_settings.Show();
            //--------------------------
            // background
            //--------------------------
            var mc_settingsBg = new BitmapBase(Assets.menuHUDmoba.hudmoba_bg_playerStats);
            mc_settingsBg.Name = "mc_settingsBg";
            //--------------------------
            // btn option
            //--------------------------
            btn_options = new SimpleButton(Assets.menuHUDmoba.hudmoba_icon_settings_options, true);
            btn_options.Name = "btn_options";
            btn_options.X = 32;
            btn_options.Y = 30;
            //--------------------------
            // btn sound
            //--------------------------
            btn_sound = new SimpleButton(Assets.menuHUDmoba.hudmoba_icon_settings_sounds, true);
            btn_sound.Name = "btn_sound";
            btn_sound.X = 32;
            btn_sound.Y = 30;
            //--------------------------
            // btn voice
            //--------------------------
            btn_voice = new SimpleButton(Assets.menuHUDmoba.hudmoba_icon_settings_microphone, true);
            btn_voice.Name = "btn_voice";
            btn_voice.X = 32;
            btn_voice.Y = 100;
            //--------------------------
            // latency
            //--------------------------
            mc_latency = new ContainerBase();
            mc_latency.Name = "mc_latency";
            mc_latency.X = 32;
            mc_latency.Y = 30;
            mc_latencyIcon = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_settings_latency_green);
            mc_latencyIcon.Name = "mc_latencyIcon";
            mc_latencyIcon.Center();
            mc_latency.AddChild(mc_latencyIcon);
            tf_latency = new TextBase();
            tf_latency.Name = "tf_latency";
            tf_latency.FontSize = 40;
            tf_latency.Width = 60;
            tf_latency.X = -30;
            tf_latency.Y = 35;
            mc_latency.AddChild(tf_latency);
            mc_settings.AddChild(mc_latency);
            mc_latency.Show();
            //===========================================
            // shop 
            //===========================================
            btn_shop = new SimpleButton(Assets.menuHUDmoba.hudmoba_btn_shop, true);
            btn_shop.Name = "btn_shop";
            btn_shop.Anchor(Control.HAnchorType.Left, 35 + IphonexEdgeOffset);
            btn_shop.Anchor(Control.VAnchorType.Top, 390);
            btn_shop.Visible = false;
            mc_interfaceHolder.AddChild(btn_shop);
            // mc_icon is a scratch variable reused for the shop, ping and command icons. Each new
            // BitmapBase is added to its own button before the variable is reassigned.
            var mc_icon = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_shopCurrency);
            mc_icon.Name = "mc_icon";
            mc_icon.Center();
            // The currency icon's bitmap is lifted 28 inside its centred wrapper, leaving room for
            // the gold amount placed below at Y 52.
            Bitmap shopCurrencyBitmap = mc_icon.Bitmap;
            shopCurrencyBitmap.Y -= 28;
            btn_shop.Content.AddChild(mc_icon);
            //--------------------------
            // gold count 
            //--------------------------
            tf_shopGold = new TextBase();
            tf_shopGold.Name = "tf_shopGold";
            tf_shopGold.FontName = "BebasNeue";
            tf_shopGold.FontSize = 70;
            tf_shopGold.TextColor = 0xFFCB18;
            tf_shopGold.Filters = TextColors.BasicShadow;
            tf_shopGold.Width = 198;
            tf_shopGold.X = -98;
            tf_shopGold.Y = 52;
            btn_shop.Content.AddChild(tf_shopGold);
            //===========================================
            // ping 
            //===========================================
            btn_ping = new SimpleButton(Assets.menuHUDmoba.hudmoba_btn_ping, true);
            btn_ping.Name = "btn_ping";
            mc_icon = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_ping);
            mc_icon.Name = "mc_icon";
            mc_icon.Center();
            Bitmap iconBitmap = mc_icon.Bitmap;
            iconBitmap.Y += 3;
            btn_ping.Content.AddChild(mc_icon);
            // Copies btn_shop's position as it stands at this point, 40 higher, so these lines
            // must stay after the shop is anchored. StageResizedHandler repeats the copy after
            // re-anchoring the shop.
            btn_ping.X = btn_shop.X;
            btn_ping.Y = btn_shop.Y - 40;
            btn_ping.Multitouch = InteractiveObject.MultitouchMode.Activated;
            btn_ping.SfxTouchEnd = "sfx_ui_ping_minimap";
            mc_interfaceHolder.AddChild(btn_ping);
            //===========================================
            // Commands
            //===========================================
            mc_commands = new ContainerBase();
            mc_commands.Name = "mc_commands";
            mc_commands.AnchorBounds = new Rectangle(0, 0, 91, 500);
            mc_commands.Anchor(Control.HAnchorType.Right, IphonexRightCameraOffset);
            mc_commands.Anchor(Control.VAnchorType.Top, 95.0f);
            mc_interfaceHolder.AddChild(mc_commands);
            mc_commands.Multitouch = InteractiveObject.MultitouchMode.Activated;
            mc_commands.Show();
            //--------------------------
            // attack command
            //--------------------------
            btn_commandsAttack = new SimpleButton(Assets.menuHUDmoba.hudmoba_bg_commands);
            btn_commandsAttack.Name = "btn_commandsAttack";
            btn_commandsAttack.Y = 0.0f;
            btn_commandsAttack.SfxTouchEnd = "";
            mc_icon = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_commands_attack);
            mc_icon.Name = "mc_icon";
            mc_icon.X = 11;
            mc_icon.Y = 6;
            btn_commandsAttack.Multitouch = InteractiveObject.MultitouchMode.Activated;
            btn_commandsAttack.Content.AddChild(mc_icon);
            mc_commands.AddChild(btn_commandsAttack);
            //--------------------------
            // defense command
            //--------------------------
            btn_commandsDefence = new SimpleButton(Assets.menuHUDmoba.hudmoba_bg_commands);
            btn_commandsDefence.Name = "btn_commandsDefence";
            btn_commandsDefence.SfxTouchEnd = "";
            btn_commandsDefence.Y = 90.0f;
            mc_icon = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_commands_defend);
            mc_icon.Name = "mc_icon";
            mc_icon.X = 11;
            mc_icon.Y = 6;
            btn_commandsDefence.Multitouch = InteractiveObject.MultitouchMode.Activated;
            btn_commandsDefence.Content.AddChild(mc_icon);
            mc_commands.AddChild(btn_commandsDefence);
            //--------------------------
            // rally command
            //--------------------------
            btn_commandsRally = new SimpleButton(Assets.menuHUDmoba.hudmoba_bg_commands);
            btn_commandsRally.Name = "btn_commandsRally";
            btn_commandsRally.SfxTouchEnd = "";
            btn_commandsRally.Y = 180.0f;
            mc_icon = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_commands_rally);
            mc_icon.Name = "mc_icon";
            mc_icon.X = 11;
            mc_icon.Y = 6;
            btn_commandsRally.Multitouch = InteractiveObject.MultitouchMode.Activated;
            btn_commandsRally.Content.AddChild(mc_icon);
            mc_commands.AddChild(btn_commandsRally);
            //--------------------------
            // chat command
            //--------------------------
            btn_commandsChat = new SimpleButton(Assets.menuHUDmoba.hudmoba_bg_commands);
            btn_commandsChat.Name = "btn_commandsChat";
            btn_commandsChat.Y = 270.0f;
            mc_icon = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_commands_chat);
            mc_icon.Name = "mc_icon";
            mc_icon.X = 11;
            mc_icon.Y = 6;
            btn_commandsChat.Multitouch = InteractiveObject.MultitouchMode.Activated;
            btn_commandsChat.Content.AddChild(mc_icon);
            //===========================================
            // countdown
            //===========================================
            mc_countdownHolder = new Sprite();
            mc_countdownHolder.Name = "mc_countdownHolder";
            mc_countdownHolder.MouseEnabled = false;
            mc_countdownHolder.MouseChildren = false;
            mc_countdownHolder.X = 1024f;
            mc_countdownHolder.Y = 250f;
            AddChild(mc_countdownHolder);
            // Glowing back copy of the number that starts invisible. OnCountdownUpdateHandler
            // pulses it to 0.6 alpha and back.
            tf_countdownBg = new TextBase();
            tf_countdownBg.Name = "tf_countdownBg";
            tf_countdownBg.X = -512;
            tf_countdownBg.Y = -6;
            tf_countdownBg.FontName = "LatinTitle";
            tf_countdownBg.FontSize = 200;
            tf_countdownBg.TextColor = 0xFFDBBB;
            tf_countdownBg.Width = 1024;
            Filter[] countdownFilter = {new GlowFilter(Color32.FromARGB(0xCCF6D5B6), 64, 32, 1)};
            tf_countdownBg.Filters = countdownFilter;
            tf_countdownBg.Alpha = 0.0f;
            mc_countdownHolder.AddChild(tf_countdownBg);
            // Front copy of the number. Its holder is scaled in from large and transparent on
            // every count.
            tf_countdown = new TextBase();
            tf_countdown.Name = "tf_countdown";
            tf_countdown.X = -512;
            tf_countdown.Y = -6;
            tf_countdown.FontName = "LatinTitle";
            tf_countdown.FontSize = 200;
            tf_countdown.TextColor = 0xFFDBBB;
            tf_countdown.Width = 1024;
            var countdownFilter2 = new Filter[] {new GlowFilter(Color32.FromARGB(0xBBF6D5B6), 48, 24, 1)};
            tf_countdown.Filters = countdownFilter2;
            mc_countdownHolder.AddChild(tf_countdown);
            // The decorative copy has its own holder, so it can grow and fade out over 700 ms
            // independently of the number in mc_countdownHolder.
            mc_countdownDecoHolder = new Sprite();
            mc_countdownDecoHolder.Name = "mc_countdownDecoHolder";
            mc_countdownDecoHolder.MouseEnabled = false;
            mc_countdownDecoHolder.MouseChildren = false;
            mc_countdownDecoHolder.X = 1024f;
            mc_countdownDecoHolder.Y = 250f;
            AddChild(mc_countdownDecoHolder);
            tf_countdownDeco = new TextBase();
            tf_countdownDeco.Name = "tf_countdownDeco";
            tf_countdownDeco.X = -512;
            tf_countdownDeco.Y = -6;
            tf_countdownDeco.FontName = "LatinTitle";
            tf_countdownDeco.FontSize = 200;
            tf_countdownDeco.TextColor = 0xFFDBBB;
            tf_countdownDeco.Width = 1024;
            var countdownFilter3 = new Filter[] {new GlowFilter(Color32.FromARGB(0xBBF6D5B6), 48, 24, 1)};
            tf_countdownDeco.Filters = countdownFilter3;
            mc_countdownDecoHolder.AddChild(tf_countdownDeco);
            //===========================================
            // minimap locker
            //===========================================
            mc_minimapScreen = Draw.DrawRectangle(Global.Master, 0);
            mc_minimapScreen.Name = "mc_minimaplocker";
            mc_minimapScreen.Alpha = 0.0001f;
            mc_minimapScreen.Visible = false;
            AddChild(mc_minimapScreen);
            //===========================================
            // hidden drag zone
            //===========================================
            float stageRatio = (float)Stage.StageWidth / Stage.StageHeight;
            if (stageRatio > 1.0f)
            {
                mc_hiddenDragZone = Draw.DrawRectangle(300 * stageRatio, 300, 0);
            }
            else
            {
                mc_hiddenDragZone = Draw.DrawRectangle(300, 300 * (Stage.StageHeight / Stage.StageWidth), 0);
            }
            mc_hiddenDragZone.Name = "mc_hiddenDragZone";
            mc_hiddenDragZone.Alpha = 0.0001f;
            mc_hiddenDragZone.Multitouch = InteractiveObject.MultitouchMode.Activated;
            // The holder is anchored 100 from the right and 80 from the top. AddChildAt at
            // mc_inputsHolder's index places it just below the input controls in draw order, so
            // those controls get touches before it does.
            mc_hiddenDragZoneHolder = new ContainerBase();
            mc_hiddenDragZoneHolder.Name = "mc_hiddenDragZoneHolder";
            mc_hiddenDragZoneHolder.AddChild(mc_hiddenDragZone);
            mc_hiddenDragZoneHolder.Anchor(Control.HAnchorType.Right, 100);
            mc_hiddenDragZoneHolder.Anchor(Control.VAnchorType.Top, 80f);
            AddChildAt(mc_hiddenDragZoneHolder, GetChildIndex(mc_inputsHolder));
            mc_hiddenDragZoneHolder.Show();
            //===========================================
            // mini map
            //===========================================
            mc_miniMap = new MobaHUDMinimap();
            mc_miniMap.Name = "mc_miniMap";
            mc_miniMap.UpdateAnchorBound();
            mc_miniMap.Anchor(Control.HAnchorType.Left, 68 + IphonexEdgeOffset);
            mc_miniMap.Anchor(Control.VAnchorType.Top, 0);
            AddChild(mc_miniMap);
            mc_miniMap.Show();
            //===========================================
            // death screen 
            //===========================================
            mc_death = new ContainerBase();
            mc_death.Name = "mc_death";
            mc_death.Visible = false;
            mc_deathBg = Draw.DrawRectangle(Global.Master, 0);
            mc_deathBg.Name = "mc_deathBg";
            mc_deathBg.Alpha = 0.3f;
            mc_deathBg.Multitouch = InteractiveObject.MultitouchMode.Private;
            AddChild(mc_deathBg);
            PositionUtilities.SetFullScreen(mc_deathBg, Stage, true);
            AddChild(mc_death);
            // Adding btn_debug after the death layers puts it above them in draw order.
            AddChild(btn_debug);
            tf_respawnTime = new TextBase();
            tf_respawnTime.Name = "tf_respawnTime";
            tf_respawnTime.FontName = "BebasNeue";
            tf_respawnTime.FontSize = 80;
            tf_respawnTime.Width = 1024;
            // Centres the 1024-wide text on the master rectangle and places it 300 above its
            // bottom.
            tf_respawnTime.X = Global.Master.Center.X - 1024/2;
            tf_respawnTime.Y = Global.Master.Bottom - 3 * 100;
            mc_death.AddChild(tf_respawnTime);
            mc_death.AnchorBounds = Global.Master;
            mc_death.Anchor(Control.VAnchorType.Top, 0);
            mc_death.Anchor(Control.HAnchorType.Center, -Root.X);
            // These lookups must run before RegisterFocusedListeners, which subscribes to
            // _hudComponent, _multiplayerComponent, _minimapComponent and _pingComponent.
            // _pingComponent may be null, and the listener methods check it before use.
            _soundBridge = Root.GetBridge<SoundBridge>();
            _minimapComponent = Stage.World.GetGlobalComponent<MinimapComponent>();
            _multiplayerComponent = Stage.World.GetGlobalComponent<MultiplayerComponent>();
            _mobaBridge = Root.GetBridge<MobaBridge>();
            _hudComponent = Stage.World.SceneComponents.GetChildByName("UI", false).GetComponent<HudComponent>();
            _gamepadComponent = Stage.World.SceneComponents.GetChildByName("UI", false).GetComponent<HudGamepadComponent>();
            _healthBarsComponent = Stage.World.SceneComponents.GetChildByName("UI", false).GetComponent<HudHealthBarsComponent>();
            _pingComponent = Stage.World.GetGlobalComponent<PingComponent>();
            _controlModeManager = Stage.World.GetGlobalComponent<ControlModeManager>();
            // Initial texts shown before the first ping tick writes real values. The latency text
            // stays empty until OnLatencyUpdateHandler first reads the bridge.
            tf_shopGold.Text = "";
            tf_scoreTeam1.Text = "0";
            tf_scoreTeam2.Text = "0";
            tf_elapsedTime.Text = "00:00";
            tf_playerKill.Text = "0";
            tf_playerDeath.Text = "0";
            tf_playerAssist.Text = "0";
            tf_latency.Text = "";
            // Registers every touchable control added here with the base touch map. btn_activeFPS
            // is registered with the flag set to true.
            RegisterTouchMapTarget(btn_skill4);
            RegisterTouchMapTarget(btn_skill5);
            RegisterTouchMapTarget(btn_skill6);
            RegisterTouchMapTarget(btn_ping);
            RegisterTouchMapTarget(btn_commandsAttack);
            RegisterTouchMapTarget(btn_commandsChat);
            RegisterTouchMapTarget(btn_commandsDefence);
            RegisterTouchMapTarget(btn_commandsRally);
            RegisterTouchMapTarget(mc_hiddenDragZone);
            RegisterTouchMapTarget(mc_miniMap.HitZone);
            RegisterTouchMapTarget(btn_activeFPS, true);
        }

        /// <summary>
        /// The reward event is subscribed with the base listeners, not the focused ones, so it
        /// stays subscribed through UnregisterFocusedListeners.
        /// </summary>
        protected override void RegisterBaseListeners()
        {
            base.RegisterBaseListeners();
            _mobaBridge.Profile.MobaRewardEarnedEvent += OnMobaRewardEarnedEventHandler;
        }

        /// <summary>
        /// Listeners active only while the HUD has focus: skill-button events, score, kill and
        /// countdown events, ping events, the minimap callback, touch handlers and the three timer
        /// tweens.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            btn_skill4.JoystickChange += SkillJoystickChangeHandler;
            btn_skill5.JoystickChange += SkillJoystickChangeHandler;
            btn_skill4.DisplaySkillDetail += DisplaySkillDetailHandler;
            btn_skill5.DisplaySkillDetail += DisplaySkillDetailHandler;
            _hudComponent.MOBATeamScoreChanged += OnMOBATeamScoreChanged;
            _hudComponent.MOBAKillNotificationEvent += OnMOBAKillNotificationHandler;
            // A single delegate slot, not an event: assigning it replaces any previous callback.
            // UnregisterFocusedListeners sets it back to null.
            _minimapComponent.UpdateMinimap = OnUpdateMiniMap;
            _multiplayerComponent.OnCountdownUpdate += OnCountdownUpdateHandler;
            _multiplayerComponent.OnEnterMobaBeginnerMode += OnEnterMobaBeginnerModeHandler;
            // The ping component is optional, so the subscription is skipped when the lookup
            // returned null.
            if (_pingComponent != null)
                _pingComponent.MOBAPingEvent += MOBAPingEventHandler;
            // Clears the base tick_buff reference. Buff icons on health bars are refreshed from
            // OnDraw instead.
            tick_buff = null;
            // Only TouchBegin is wired permanently. Move, out and end handlers are added per
            // gesture by the begin handlers and removed when the gesture finishes.
            mc_miniMap.HitZone.TouchBegin += MinimapTouchBeginHandler;
            mc_deathBg.TouchBegin += DeathScreenTouchBeginHandler;
            mc_deathBg.TouchEnd += DeathScreenTouchOutHandler;
            mc_hiddenDragZone.TouchBegin += HiddenDragZoneTouchBeginHandler;
            mc_hiddenDragZone.TouchEnd += HiddenDragZoneTouchOutHandler;
            mc_minimapScreen.TouchEnd += MinimapScreenTouchEnd;
            btn_ping.TouchEnd += PingTouchEndHandler;
            btn_commandsAttack.TouchEnd += CommandsAttackTouchEndHandler;
            btn_commandsDefence.TouchEnd += CommandsDefenceTouchEndHandler;
            btn_commandsRally.TouchEnd += CommandsRallyTouchEndHandler;
            // Each tween animates no properties and lasts one interval, repeating forever (repeat
            // -1), so it calls its onRepeat handler roughly every 1000, 125 and 250 ms by default.
            // Using this HUD as the cancellation token ties them to it.
            tick_ping = TweenLite.To(this, _pingCheckInterval, new TweenLiteArgs(repeat:-1, onRepeat:OnLatencyUpdateHandler, cancellationToken:this));
            tick_update = TweenLite.To(this, _updateInterval, new TweenLiteArgs(repeat:-1, onRepeat:OnUpdate, cancellationToken:this));
            tick_draw = TweenLite.To(this, _drawInterval, new TweenLiteArgs(repeat:-1, onRepeat:OnDraw, cancellationToken:this));
            Stage.StageResized += StageResizedHandler;
        }

        /// <summary>
        /// Removes the reward subscription added in RegisterBaseListeners.
        /// </summary>
        protected override void UnregisterBaseListeners()
        {
            base.UnregisterBaseListeners();
            _mobaBridge.Profile.MobaRewardEarnedEvent -= OnMobaRewardEarnedEventHandler;
        }

        /// <summary>
        /// Mirrors RegisterFocusedListeners and also removes the per-gesture move, out and end
        /// handlers, which may still be attached if focus was lost mid-drag.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_skill4.JoystickChange -= SkillJoystickChangeHandler;
            btn_skill5.JoystickChange -= SkillJoystickChangeHandler;
            btn_skill4.DisplaySkillDetail -= DisplaySkillDetailHandler;
            btn_skill5.DisplaySkillDetail -= DisplaySkillDetailHandler;
            _hudComponent.MOBATeamScoreChanged -= OnMOBATeamScoreChanged;
            _hudComponent.MOBAKillNotificationEvent -= OnMOBAKillNotificationHandler;
            _multiplayerComponent.OnCountdownUpdate -= OnCountdownUpdateHandler;
            _multiplayerComponent.OnEnterMobaBeginnerMode -= OnEnterMobaBeginnerModeHandler;
            if (_pingComponent != null)
                _pingComponent.MOBAPingEvent -= MOBAPingEventHandler;
            mc_miniMap.HitZone.TouchEnd -= MinimapTouchEndHandler;
            mc_miniMap.HitZone.TouchBegin -= MinimapTouchBeginHandler;
            mc_miniMap.HitZone.TouchMove -= MinimapTouchMoveHandler;
            mc_miniMap.HitZone.TouchOut -= MinimapTouchOutHandler;
            mc_deathBg.TouchBegin -= DeathScreenTouchBeginHandler;
            mc_deathBg.TouchMove -= DeathScreenTouchMoveHandler;
            mc_deathBg.TouchOut -= DeathScreenTouchOutHandler;
            mc_deathBg.TouchEnd -= DeathScreenTouchOutHandler;
            mc_hiddenDragZone.TouchBegin -= HiddenDragZoneTouchBeginHandler;
            mc_hiddenDragZone.TouchMove -= HiddenDragZoneTouchMoveHandler;
            mc_hiddenDragZone.TouchOut -= HiddenDragZoneTouchOutHandler;
            mc_hiddenDragZone.TouchEnd -= HiddenDragZoneTouchOutHandler;
            mc_minimapScreen.TouchEnd -= MinimapScreenTouchEnd;
            btn_ping.TouchEnd -= PingTouchEndHandler;
            btn_commandsAttack.TouchEnd -= CommandsAttackTouchEndHandler;
            btn_commandsDefence.TouchEnd -= CommandsDefenceTouchEndHandler;
            btn_commandsRally.TouchEnd -= CommandsRallyTouchEndHandler;
            _minimapComponent.UpdateMinimap = null;
            tick_buff = null;
            // Stops the timer tweens. Without this they would keep calling handlers on a HUD that
            // no longer listens.
            tick_ping.Kill();
            tick_update.Kill();
            tick_draw.Kill();
            Stage.StageResized -= StageResizedHandler;
        }

        /// <summary>
        /// Every focus or app-focus change forces the camera drag to end. A drag cut short by a
        /// focus change therefore never leaves the camera following a touch, and the camera snaps
        /// back to the live player.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            ReleaseCameraMoving(true);
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
            ReleaseCameraMoving(true);
        }

        protected override void AppFocusGainedHandler()
        {
            base.AppFocusGainedHandler();
            ReleaseCameraMoving(true);
        }

        protected override void AppFocusLostHandler()
        {
            base.AppFocusLostHandler();
            ReleaseCameraMoving(true);
        }

        public override void OnFocusRegained()
        {
            base.OnFocusRegained();
            ReleaseCameraMoving(true);
        }

        /// <summary>
        /// Intentionally empty: tapping a champion portrait does nothing in this mode.
        /// </summary>
        protected override void ChampionsItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// Timeouts use the base result screen. Otherwise, with animation, the blocker fades to 0.2
        /// over 300 ms, the victory or defeat banner is shown (defeat also plays a fail sound), and
        /// ShowResultScreenDelayedCall runs 2000 ms later. Without animation it runs at once.
        /// </summary>
        protected override void ShowResultScreenHandler(object sender, HudComponent.ResultScreenEventArgs e)
        {
            if (e.IsTimeout)
            {
                base.ShowResultScreenHandler(sender, e);
                return;
            }

            if (e.PlayAnimation)
            {
                PositionUtilities.SetFullScreen(mc_blocker, Stage, true);
                mc_blocker.Alpha = 0.0f;
                mc_blocker.Visible = true;
                TweenLite.To(mc_blocker, 300, new TweenLiteArgs(alpha:0.2f));
                if (e.GameResult == HudComponent.ResultScreenEventArgs.Result.Victory)
                    ShowEncounterText("hud.moba_victory");
                else
                {
                    _soundBridge?.PlaySFX("sfx_ui_gameplay_objective_fail");
                    ShowEncounterText("hud.moba_defeat");
                }
                Tween.DelayedCall(2000f, ShowResultScreenDelayedCall, e);
            }
            else
                ShowResultScreenDelayedCall(e);
        }

        /// <summary>
        /// Releases the movement stick and stores the result. It leaves the HUD for the victory or
        /// defeat screen only if the reward has already arrived. Otherwise
        /// OnMobaRewardEarnedEventHandler performs the exit when the reward comes in.
        /// </summary>
        protected override void ShowResultScreenDelayedCall(object param)
        {
            btn_move.ReleaseHandle();
            _gameResultArgs = (HudComponent.ResultScreenEventArgs) param;
            if (_mobaRewardArgs != null)
            {
                if (_gameResultArgs.GameResult == HudComponent.ResultScreenEventArgs.Result.Victory)
                {
                    ExitHUD(typeof(MobaVictory), _mobaRewardArgs);
                }
                else
                {
                    ExitHUD(typeof(MobaDefeat), _mobaRewardArgs);
                }
            }
        }

        /// <summary>
        /// Opens the help menu on top of the HUD when the beginner mode event fires.
        /// </summary>
        private void OnEnterMobaBeginnerModeHandler(object sender, EventArgs e)
        {
            MenuStack.Push(typeof(MOBAHelp));
        }

        /// <summary>
        /// Shows one countdown number per event. The holder check returns early once the final
        /// count has removed and nulled mc_countdownHolder. Killing tweens by the holder token
        /// first means a new number restarts the animation instead of stacking on top of the
        /// previous one.
        /// </summary>
        private void OnCountdownUpdateHandler(object sender, MultiplayerComponent.CountdownUpdateEvent e)
        {
            if (this.mc_countdownHolder == null || this.mc_countdownHolder.Parent == null)
                return;
            TweenMax.KillAllByCancelationToken(this.mc_countdownHolder);
            this.mc_countdownHolder.Visible = true;
            this.mc_countdownDecoHolder.Visible = true;
            this.mc_countdownHolder.Alpha = 1f;
            this.tf_countdownBg.Alpha = 0.0f;
            // Resets both holders to the same resting position and scale, so every count animates
            // from the same starting state.
            this.mc_countdownHolder.Y = 560f;
            this.mc_countdownHolder.ScaleX = 1.5f;
            this.mc_countdownHolder.ScaleY = 1.5f;
            this.mc_countdownDecoHolder.Y = 560f;
            this.mc_countdownDecoHolder.ScaleX = 1.5f;
            this.mc_countdownDecoHolder.ScaleY = 1.5f;
            this.mc_countdownDecoHolder.Alpha = 1f;
            string countdownText;
            countdownText = e.NewValue.ToString();
            tf_countdown.Text = countdownText;
            tf_countdownBg.Text = countdownText;
            tf_countdownDeco.Text = countdownText;
            // The background copy rises to 0.6 alpha and yoyos back once, about 1000 ms in total.
            // The number itself scales down from 6 by 5 at zero alpha to its resting scale, while
            // the decorative copy grows to 6 by 5 and fades out over 700 ms.
            TweenLite.To(this.tf_countdownBg, 500, new TweenLiteArgs(alpha:0.6f, repeat:1, yoyo:true, cancellationToken:this.mc_countdownHolder));
            TweenLite.From(this.mc_countdownHolder, 500, new TweenLiteArgs(scaleX:6f, scaleY:5f, alpha:0.0f, cancellationToken:this.mc_countdownHolder));
            TweenLite.To(this.mc_countdownDecoHolder, 700, new TweenLiteArgs(scaleX:6f, scaleY:5f, alpha:0.0f, cancellationToken:this.mc_countdownHolder));
            // At 1 or below, this is the final number. The handler unsubscribes itself, and 1200
            // ms later the number holder is removed and nulled, which the guard at the top relies
            // on.
            if (e.NewValue <= 1)
            {
                this._multiplayerComponent.OnCountdownUpdate -= new EventHandler<MultiplayerComponent.CountdownUpdateEvent>(this.OnCountdownUpdateHandler);
                TweenLite.To(this.mc_countdownHolder, 1200, new TweenLiteArgs(onComplete:(tween, param) =>
                                                                                                                                    {
                                                                                                                                        this.RemoveChild(this.mc_countdownHolder);
                                                                                                                                        this.mc_countdownHolder = null;
                                                                                                                                    }));
            }
            // The countdown sound plays on every count, as long as the HUD is still attached to a
            // root.
            if (Root == null)
                return;
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_moba_preparing_countdown");
        }

        /// <summary>
        /// Starts a minimap camera drag, but only while the ping button is visible. In map-ping
        /// mode the button is hidden and the touch is left to MinimapTouchEndHandler. The end
        /// handler goes on Stage, so lifting the finger anywhere finishes the drag.
        /// </summary>
        private void MinimapTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            if (Stage == null || !btn_ping.Visible) return;
            if (_isCameraMoving)
            {
                mc_miniMap.HitZone.TouchMove -= MinimapTouchMoveHandler;
                mc_miniMap.HitZone.TouchOut -= MinimapTouchOutHandler;
                Stage.TouchEnd -= MinimapTouchEndHandler;
            }
            Stage.TouchEnd += MinimapTouchEndHandler;
            mc_miniMap.HitZone.TouchMove += MinimapTouchMoveHandler;
            mc_miniMap.HitZone.TouchOut += MinimapTouchOutHandler;
            _isCameraMoving = true;
            // Converts the touch to 0–1 map coordinates. On a map 374 wide and 365 tall, a local
            // point of (187, 91.25) gives (0.5, 0.25).
            Vector2 translatedPos = mc_miniMap.HitZone.GlobalToLocal(touchEvent.StagePos);
            translatedPos.X = translatedPos.X / mc_miniMap.MapWidth;
            translatedPos.Y = translatedPos.Y / mc_miniMap.MapHeight;
            _minimapComponent?.UpdateMinimapCameraMovement(true, translatedPos);
        }

        /// <summary>
        /// Keeps the camera following the finger with the same normalisation as the begin handler.
        /// It does nothing once the drag has ended.
        /// </summary>
        private void MinimapTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            if(!_isCameraMoving)
            {
                return;
            }
            Vector2 translatedPos = mc_miniMap.HitZone.GlobalToLocal(touchEvent.StagePos);
            translatedPos.X = translatedPos.X / mc_miniMap.MapWidth;
            translatedPos.Y = translatedPos.Y / mc_miniMap.MapHeight;
            _minimapComponent?.UpdateMinimapCameraMovement(true, translatedPos);
        }

        /// <summary>
        /// The finger left the map: ends the drag and hands the camera back to the local
        /// character's minimap position, but only while that character is alive.
        /// </summary>
        private void MinimapTouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            mc_miniMap.HitZone.TouchMove -= MinimapTouchMoveHandler;
            mc_miniMap.HitZone.TouchOut -= MinimapTouchOutHandler;
            Stage.TouchEnd -= MinimapTouchEndHandler;
            _isCameraMoving = false;
            if(_multiplayerComponent.MyPlayer != null && _multiplayerComponent.MyPlayer.Character != null && _multiplayerComponent.MyPlayer.Character.IsDead == false)
            {
                var newTouchedPosition = mc_miniMap.GetMinimapObjPosByCharacter(_multiplayerComponent.MyPlayer.Character);
                _minimapComponent?.UpdateMinimapCameraMovement(false, newTouchedPosition);
            }
        }

        /// <summary>
        /// Serves two modes. During a camera drag it ends the drag and recentres on the local
        /// character. In map-ping mode (locker visible), the touch places a ping. The handler was
        /// added to HitZone.TouchEnd by PingTouchEndHandler and removes itself first, so one press
        /// places at most one ping.
        /// </summary>
        private void MinimapTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if(_isCameraMoving)
            {
                mc_miniMap.HitZone.TouchMove -= MinimapTouchMoveHandler;
                mc_miniMap.HitZone.TouchOut -= MinimapTouchOutHandler;
                Stage.TouchEnd -= MinimapTouchEndHandler;
                _isCameraMoving = false;
                if (_multiplayerComponent.MyPlayer?.Character != null)
                {
                    _minimapComponent?.UpdateMinimapCameraMovement(false, mc_miniMap.GetMinimapObjPosByCharacter(_multiplayerComponent.MyPlayer.Character));
                    return;
                }
            }
            else if(mc_minimapScreen.Visible)
            {
                mc_miniMap.HitZone.TouchEnd -= MinimapTouchEndHandler;
                // The ping path does nothing once the ping budget is used up.
                if (_pingLimit <= 0)
                    return;
                Vector2 translatedPos = mc_miniMap.HitZone.GlobalToLocal(touchEvent.StagePos);
                translatedPos.X = translatedPos.X / mc_miniMap.MapWidth;
                translatedPos.Y = translatedPos.Y / mc_miniMap.MapHeight;
                _pingComponent?.RequestMinimapPing(MOBAPingType.MapAssistance, translatedPos);
                // After the ping, the map returns to normal size, the ping button comes back and
                // the locker hides, which restores camera dragging on the map.
                mc_miniMap.ScaleX = 1f;
                mc_miniMap.ScaleY = 1f;
                mc_miniMap.UpdateAnchorBound();
                mc_miniMap.UpdateLayout();
                btn_ping.Visible = true;
                mc_minimapScreen.Visible = false;
                RegisterTouchMapTarget(mc_miniMap.HitZone);
                // Only the first ping of a window starts the 5000 ms reset. For example, with a
                // budget of 3, pings at 0 s, 1 s and 2 s leave 0 until the reset at 5 s.
                if (_pingLimit == 3)
                    TweenLite.To(this, 5000, new TweenLiteArgs(onComplete:OnPingCountReset));
                --_pingLimit;
            }
        }

        /// <summary>
        /// The dimmer over the death screen lets the whole screen steer the camera while dead. Move
        /// and out handlers are attached per gesture, and TouchEnd is already permanently routed to
        /// DeathScreenTouchOutHandler.
        /// </summary>
        private void DeathScreenTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            if(Stage == null)
            {
                return;
            }
            if (_isCameraMoving)
            {
                mc_deathBg.TouchMove -= DeathScreenTouchMoveHandler;
                mc_deathBg.TouchOut -= DeathScreenTouchOutHandler;
            }
            mc_deathBg.TouchMove += DeathScreenTouchMoveHandler;
            mc_deathBg.TouchOut += DeathScreenTouchOutHandler;
            _isCameraMoving = true;
            // Stage position divided by stage size gives 0–1 screen coordinates. On a 2048 by 1536
            // stage, a touch at (1024, 384) sends (0.5, 0.25).
            _gamepadComponent.MOBACameraDragZone(touchEvent.StagePos / Stage.StageSize, true);
        }

        private void DeathScreenTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
             _gamepadComponent.MOBACameraDragZone(touchEvent.StagePos / Stage.StageSize, true);
        }

        /// <summary>
        /// Ends the death-screen drag and sends the final normalised position with the active flag
        /// false.
        /// </summary>
        private void DeathScreenTouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            mc_deathBg.TouchMove -= DeathScreenTouchMoveHandler;
            mc_deathBg.TouchOut -= DeathScreenTouchOutHandler;
            _isCameraMoving = false;
            _gamepadComponent.MOBACameraDragZone(touchEvent.StagePos / Stage.StageSize, false);
        }

        /// <summary>
        /// The hidden drag zone always clears its move and out handlers before adding them, so
        /// repeated begins never stack subscriptions. Camera input starts with the first move, not
        /// with the begin.
        /// </summary>
        private void HiddenDragZoneTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            if(Stage == null)
            {
                return;
            }
            mc_hiddenDragZone.TouchMove -= HiddenDragZoneTouchMoveHandler;
            mc_hiddenDragZone.TouchOut -= HiddenDragZoneTouchOutHandler;
            mc_hiddenDragZone.TouchMove += HiddenDragZoneTouchMoveHandler;
            mc_hiddenDragZone.TouchOut += HiddenDragZoneTouchOutHandler;
            _isCameraMoving = true;
        }

        private void HiddenDragZoneTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            // Here the position is local to the zone and normalised by its size. On a 400 by 300
            // zone, (100, 150) sends (0.25, 0.5).
            _gamepadComponent.MOBACameraDragZone(touchEvent.LocalPos / mc_hiddenDragZone.Size, true);
        }

        private void HiddenDragZoneTouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            mc_hiddenDragZone.TouchMove -= HiddenDragZoneTouchMoveHandler;
            mc_hiddenDragZone.TouchOut -= HiddenDragZoneTouchOutHandler;
            _isCameraMoving = false;
            _gamepadComponent.MOBACameraDragZone(touchEvent.LocalPos / mc_hiddenDragZone.Size, false);
        }

        /// <summary>
        /// Runs on every ping tick, but only inside the state range. In one pass it updates the
        /// latency readout, the match clock, the death overlay and respawn time, and the kill,
        /// death and assist counts. It relies on _myPlayerComponent, which OnUpdate sets when it
        /// switches the state to PlayRun.
        /// </summary>
        private void OnLatencyUpdateHandler(ITween tween, object param)
        {
            if ((int)_currentState >= 8208 && (int)_currentState <= 16416)
            {
                int val = _mobaBridge.GetLatencyValue();
                if (_prevLatencyValue != val)
                {
                    _prevLatencyValue = val;
                    tf_latency.Text = val.ToString();
                }
                int condition = _mobaBridge.GetLatencyCondition();
                if(_prevLatencyCondition != condition)
                {
                    _prevLatencyCondition = condition;
                    // Conditions 0, 1 and 2 select the green, yellow and red icon with a matching
                    // text colour. Any other value leaves the previous look unchanged, although it
                    // is still cached.
                    switch (condition)
                    {
                        case 0:
                            mc_latencyIcon.Img = Assets.menuHUDmoba.hudmoba_icon_settings_latency_green;
                            tf_latency.TextColor = 4377938U;
                            break;
                        case 1:
                            mc_latencyIcon.Img = Assets.menuHUDmoba.hudmoba_icon_settings_latency_yellow;
                            tf_latency.TextColor = 15459387U;
                            break;
                        case 2:
                            mc_latencyIcon.Img = Assets.menuHUDmoba.hudmoba_icon_settings_latency_red;
                            tf_latency.TextColor = 14306123U;
                            break;
                    }
                }
                // The "d2" format pads to two digits, and % 60 folds any seconds value of 60 or
                // more into 0–59. For example, Minutes 2 with Seconds 125 shows "02:05".
                int minutes = (int)_multiplayerComponent.GameTime.Minutes;
                int seconds = (int)_multiplayerComponent.GameTime.Seconds % 60;
                tf_elapsedTime.Text = minutes.ToString("d2") + ":" + seconds.ToString("d2");
                if (_myPlayerComponent.Character.IsDead)
                {
                    // The dimmer is resized to full screen on every tick while dead, so a resize
                    // during death is also covered.
                    PositionUtilities.SetFullScreen(mc_deathBg, Stage, true);
                    // Runs once per death, on the first tick the character is dead. It releases or
                    // cancels held controls, closes any open skill detail, ends a minimap drag and
                    // recentres the camera, then shows the overlay.
                    if (!mc_death.Visible)
                    {
                        btn_move.ReleaseHandle();
                        btn_attack.CancelRelease();
                        btn_skill1.CancelRelease();
                        btn_skill2.CancelRelease();
                        btn_skill3.CancelRelease();
                        if (mc_skillDetail != null)
                        {
                            mc_skillDetail.Visible = false;
                            mc_skillDetail.Parent?.RemoveChild(mc_skillDetail);
                            mc_skillDetail = null;
                        }
                        mc_miniMap.HitZone.TouchMove -= MinimapTouchMoveHandler;
                        mc_miniMap.HitZone.TouchOut -= MinimapTouchOutHandler;
                        _isCameraMoving = false;
                        if(_multiplayerComponent.MyPlayer.Character != null)
                        {
                            var newTouchedPosition = mc_miniMap.GetMinimapObjPosByCharacter(_multiplayerComponent.MyPlayer.Character);
                            _minimapComponent?.UpdateMinimapCameraMovement(false, newTouchedPosition);
                        }
                        mc_death.Visible = true;
                        mc_deathBg.Visible = true;
                    }
                    // The respawn countdown is rewritten every tick while dead, using the whole
                    // seconds of the remaining respawn time.
                    tf_respawnTime.Text = LocalizationManager.ParseStringID("hud.mobahud_respawntime", (int) _multiplayerComponent.GetRemainingTimeBeforeRespawn(_myPlayerComponent.Character.GameObject).Seconds);
                    mc_debuffBar.Visible = false;
                }
                else
                {
                    mc_death.Visible = false;
                    mc_deathBg.Visible = false;
                }
                // Each assignment inside the expression updates the cache and supplies the text in
                // one step. The assist check returns early when nothing changed, which is safe
                // because it is the last step.
                if (_playerScore.KillCount != _myPlayerComponent.Kills)
                    tf_playerKill.Text = (_playerScore.KillCount = _myPlayerComponent.Kills).ToString();
                if (_playerScore.DeathCount != _myPlayerComponent.Deaths)
                    tf_playerDeath.Text = (_playerScore.DeathCount = _myPlayerComponent.Deaths).ToString();
                if (_playerScore.AssistCount == _myPlayerComponent.Assists)
                    return;
                tf_playerAssist.Text = (_playerScore.AssistCount = _myPlayerComponent.Assists).ToString();
            }
        }

        /// <summary>
        /// Polls until the local player exists and has a faction. It then caches that player, sets
        /// the minimap rotation from the faction and moves to PlayRun, after which later ticks do
        /// nothing.
        /// </summary>
        private void OnUpdate(ITween tween, object param)
        {
            MobaHUDStates mobaHudStates = _currentState;
            if (mobaHudStates == MobaHUDStates.InitRun && _multiplayerComponent != null)
            {
                if (_multiplayerComponent.MyPlayer?.Faction != null)
                {
                    _myPlayerComponent = _multiplayerComponent.MyPlayer;
                    if (_myPlayerComponent == null)
                        _myPlayerComponent = GetMyPlayerComponent();
                    // A faction named "Enemy" rotates the minimap by -90 degrees, and any other
                    // faction by 90.
                    mc_miniMap.RotationOffset = _myPlayerComponent.Faction.Name == "Enemy" ? -90 : 90;
                    _currentState = MobaHUDStates.PlayRun;
                }
            }
        }

        /// <summary>
        /// Draw tick, 250 ms by default, that refreshes portraits, XP and level labels on bars, and
        /// buff icons, only inside the state range.
        /// </summary>
        private void OnDraw(ITween tween, object param)
        {
            if ((int)_currentState >= 8208 && (int)_currentState <= 16416)
            {
                RefreshPortraits();
                RefreshPlayersXp();
                OnRefreshDebuffs();
            }
        }

        /// <summary>
        /// Refreshes buff data only on bars that are visible and showing buffs, then lets the base
        /// class do its own debuff refresh.
        /// </summary>
        protected override void OnRefreshDebuffs(ITween tween = null, object param = null)
        {
            foreach (var iter in _healthBarsByGO)
            {
                var healthBar = iter.Value;
                if (healthBar.Visible && healthBar.BuffsVisible)
                    healthBar.RefreshBuffsData();
            }

            base.OnRefreshDebuffs(tween, param);
        }

        /// <summary>
        /// Every ping, whether from this player or others, is drawn on the minimap at the position
        /// it carries.
        /// </summary>
        private void MOBAPingEventHandler(object sender, PingComponent.MOBAPingEventArgs e)
        {
            mc_miniMap.ShowPing(e.PingType, e.PingPosition);
        }

        /// <summary>
        /// Enters map-ping mode when the ping budget allows. The map doubles in size, the ping
        /// button hides (which makes MinimapTouchBeginHandler ignore map touches), the locker
        /// covers the screen, and the next map TouchEnd goes to the ping branch of
        /// MinimapTouchEndHandler.
        /// </summary>
        private void PingTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this._pingLimit <= 0)
                return;
            this.mc_miniMap.ScaleX = 2f;
            this.mc_miniMap.ScaleY = 2f;
            this.mc_miniMap.UpdateAnchorBound();
            this.mc_miniMap.UpdateLayout();
            this.btn_ping.Visible = false;
            this.mc_minimapScreen.Visible = true;
            this.mc_miniMap.HitZone.TouchEnd += new TouchEventHandler(this.MinimapTouchEndHandler);
            this.RegisterTouchMapTarget(mc_miniMap.HitZone);
            PositionUtilities.SetFullScreen(mc_minimapScreen, Stage, true);
        }

        /// <summary>
        /// Fired 5000 ms after the first ping of a window, restoring the full budget of 3.
        /// </summary>
        private void OnPingCountReset(ITween tween, object param)
        {
            this._pingLimit = 3;
        }

        /// <summary>
        /// A touch on the locker outside the map cancels ping mode without pinging. It restores the
        /// normal map size and the ping button, and registers the hit zone again with the touch
        /// map.
        /// </summary>
        private void MinimapScreenTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            this.mc_miniMap.ScaleX = 1f;
            this.mc_miniMap.ScaleY = 1f;
            this.mc_miniMap.UpdateAnchorBound();
            this.mc_miniMap.UpdateLayout();
            this.btn_ping.Visible = true;
            this.RegisterTouchMapTarget(mc_miniMap.HitZone);
            this.mc_minimapScreen.Visible = false;
        }

        /// <summary>
        /// Command pings are placed at the local character's own minimap position and do not use
        /// _pingLimit. They are skipped when there is no player, no character, or the character is
        /// dead.
        /// </summary>
        private void CommandsAttackTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this._multiplayerComponent.MyPlayer == null || this._multiplayerComponent.MyPlayer.Character == null || this._multiplayerComponent.MyPlayer.Character.IsDead)
                return;
            Vector2 touchedLocalPosition = this.mc_miniMap.GetMinimapObjPosByCharacter(this._multiplayerComponent.MyPlayer.Character);
            this._pingComponent?.RequestMinimapPing(MOBAPingType.AreaAttack, touchedLocalPosition);
        }

        private void CommandsDefenceTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this._multiplayerComponent.MyPlayer == null || this._multiplayerComponent.MyPlayer.Character == null || this._multiplayerComponent.MyPlayer.Character.IsDead)
                return;
            Vector2 touchedLocalPosition = this.mc_miniMap.GetMinimapObjPosByCharacter(this._multiplayerComponent.MyPlayer.Character);
            this._pingComponent?.RequestMinimapPing(MOBAPingType.AreaDefence, touchedLocalPosition);
        }

        private void CommandsRallyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this._multiplayerComponent.MyPlayer == null || this._multiplayerComponent.MyPlayer.Character == null || this._multiplayerComponent.MyPlayer.Character.IsDead)
                return;
            Vector2 touchedLocalPosition = this.mc_miniMap.GetMinimapObjPosByCharacter(this._multiplayerComponent.MyPlayer.Character);
            this._pingComponent?.RequestMinimapPing(MOBAPingType.Position, touchedLocalPosition);
        }

        /// <summary>
        /// Feeds the kill feed and plays cues. Deaths of jungle, captain, champion or shield types
        /// are filtered out before anything is pushed. For the rest, the feed receives whether the
        /// killer is a player and whether the dead character belongs to the local player.
        /// </summary>
        private void OnMOBAKillNotificationHandler(CharacterComponent killerCharacter, CharacterComponent deadCharacter)
        {
            if (deadCharacter.MinimapIconType != MinimapIconType.TypeJungle && deadCharacter.MinimapIconType != MinimapIconType.TypeCaptain &&
                deadCharacter.MinimapIconType != MinimapIconType.TypeChampion && deadCharacter.MinimapIconType != MinimapIconType.TypeShield)
            {
                var player = GetPlayerByCharacter(deadCharacter);
                mc_killNotification.Push(killerCharacter, deadCharacter, killerCharacter.IsPlayer, player?.IsLocalPlayer ?? false);
                switch (deadCharacter.MinimapIconType)
                {
                    // A tower kill plays the positive music when the killer's faction is allied
                    // with the player, otherwise the negative one. It is skipped when the killer
                    // has no faction.
                    case MinimapIconType.TypeTower:
                        if (killerCharacter.Faction == null) break;
                        _soundBridge?.PlayMusic(killerCharacter.Faction.IsAllyWithPlayer() ? "m_ui_moba_tower_destroyed_positive" : "m_ui_moba_tower_destroyed_negative");
                        break;
                    case MinimapIconType.TypeShield:
                        if (killerCharacter.Faction == null) break;
                        _soundBridge?.PlayMusic(killerCharacter.Faction.IsAllyWithPlayer() ? "m_ui_moba_inhibitor_destroyed_positive" : "m_ui_moba_inhibitor_destroyed_negative");
                        break;
                    // The TypeHuge kill plays a fixed sound regardless of which side made the
                    // kill.
                    case MinimapIconType.TypeHuge:
                        _soundBridge?.PlaySFX("sfx_moba_boss_killed");
                        break;
                }
            }
        }

        /// <summary>
        /// Asks the bridge for the match result, stores the reward and, if the result screen data
        /// already arrived, leaves for the victory or defeat screen with these reward arguments.
        /// </summary>
        private void OnMobaRewardEarnedEventHandler(object sender, PlayerProfileComponent.MobaRewardEventArgs e)
        {
            _mobaBridge.GetMobaResult();
            _mobaRewardArgs = e;
            if (_gameResultArgs != null)
            {
                if (_gameResultArgs.GameResult == HudComponent.ResultScreenEventArgs.Result.Victory)
                {
                    ExitHUD(typeof (MobaVictory), _mobaRewardArgs);
                }
                else
                {
                    ExitHUD(typeof(MobaDefeat), _mobaRewardArgs);
                }
            }
        }

        /// <summary>
        /// Shows both scores, then plays the ally or enemy scoring sound for each side whose score
        /// went up. For example, 4 to 5 for the player team plays the ally sound. Unchanged or
        /// lower scores play nothing.
        /// </summary>
        private void OnMOBATeamScoreChanged(int playerScore, int enemyScore)
        {
            tf_scoreTeam1.Text = playerScore.ToString();
            tf_scoreTeam2.Text = enemyScore.ToString();
            if (_playerTeamScore < playerScore)
                _soundBridge?.PlaySFX("sfx_moba_scoring_ally");
            if (_enemyTeamScore < enemyScore)
                _soundBridge?.PlaySFX("sfx_moba_scoring_ennemy");
            _playerTeamScore = playerScore;
            _enemyTeamScore = enemyScore;
        }

        /// <summary>
        /// Installed as MinimapComponent.UpdateMinimap while focused, and passes each character
        /// list straight to the minimap control.
        /// </summary>
        private void OnUpdateMiniMap(List<MinimapComponent.MinimapCharacter> characters)
        {
            mc_miniMap.RefreshData(characters);
        }

        /// <summary>
        /// Intentionally empty: character info updates are not shown in this HUD.
        /// </summary>
        protected override void CharacterInfoUpdateHandler(object sender, HudComponent.PlayerCharacterInfoUpdateEventArgs e)
        {
        }

        /// <summary>
        /// On registration, a bar is taken from the pool or newly created, filled from the event
        /// and stored under its owner. On unregistration, it is cleared, hidden and returned to the
        /// pool. New bars go in at index 0, so they draw beneath existing ones.
        /// </summary>
        protected override void HealthBarRegisterHandler(object sender, HealthBarRegisterEventArgs e)
        {
            if (e.IsNew)
            {
                HUDHealthBar bar;
                MobaHUDHealthBar healthBar;
                if (_healthBarsPool.Count == 0)
                {
                    bar = healthBar = new MobaHUDHealthBar(_combatTextPool);
                    bar.CombatTextAnimationComponent = _combatTextAnimationComponent;
                    bar.ScaleX = bar.ScaleY = 0.75f;
                    mc_healthBarsHolder.AddChildAt(bar, 0);
                }
                else
                    bar = healthBar = _healthBarsPool.Pop() as MobaHUDHealthBar;
                // Bars for players get the name, XP ratio and level. Other bars clear any name
                // left over from pooling.
                var player = GetPlayerByCharacter(e.Owner.GetComponent<CharacterComponent>());
                if (player != null)
                {
                    healthBar.PlayerName = LocalizationManager.ApplyIdealFont(player.PlayerName);
                    healthBar.XpPercent = player.XPRatioToNextLevel;
                    healthBar.CharacterLevel = (int) player.Level;
                }
                else
                {
                    healthBar.PlayerName = null;
                }
                bar.Name = "mc_healthBar_" + e.Owner.Name;
                // Shield is stacked on health. With health 300, shield 100, max health 500 and max
                // shield 200, the fill is 400/700 ≈ 0.57 and the shield part is 100/700 ≈ 0.14.
                float healthToShow = e.UpdateInfo.HealthAmount + e.UpdateInfo.ShieldAmount;
                float maxHealthToShow = e.UpdateInfo.MaxHealth + e.UpdateInfo.ShieldMax;
                var damageable = e.UpdateInfo.Damageable;
                var character = damageable as CharacterComponent;
                var characterRole = CharacterRole.Neutral;
                // Non-characters and minions get the plain HP bar, and every other character gets
                // the portrait bar. Role defaults to neutral.
                var characterType = character == null || character.MinimapIconType == MinimapIconType.TypeMinion
                    ? HudHealthBarsComponent.HealthBarType.HPBar
                    : HudHealthBarsComponent.HealthBarType.PortraitBar;
                if (damageable.Faction != null)
                {
                    if (damageable.Faction.IsAllyWithPlayer())
                        characterRole = CharacterRole.Ally;
                    else if (damageable.Faction.IsEnemyTowardsPlayer())
                        characterRole = CharacterRole.Enemy;
                    // The bar is rebuilt only when its type or role changes, so a pooled bar that
                    // is already right is not redrawn.
                    if (bar.CharacterType != characterType || bar.CharacterRole != characterRole)
                    {
                        bar.CharacterType = characterType;
                        bar.CharacterRole = characterRole;
                        bar.RefreshBar();
                    }
                }
                // The position modifier is computed once, from the first registered bar, and
                // reused for every bar afterwards.
                if (HealthBarPositionModifier == Vector2.Zero)
                    HealthBarPositionModifier = GetPositionModifier(bar);
                Vector2 healthBarPosition = e.UpdateInfo.HealthBarScreenPos * HealthBarPositionModifier;
                // The top anchor is raised by 45 for HP bars and 95 for portrait bars. The bottom
                // follows the character's screen position.
                healthBarPosition.Y += characterType == HudHealthBarsComponent.HealthBarType.HPBar ? 45 : 95;
                bar.PositionOfTop = healthBarPosition;
                bar.PositionOfBottom = e.UpdateInfo.CharacterScreenPos * HealthBarPositionModifier;
                bar.BuffsVisible = e.BuffIconsVisible;
                bar.PercentOfShield = e.UpdateInfo.ShieldAmount / maxHealthToShow;
                bar.ChippedPercent = healthToShow / maxHealthToShow;
                bar.Percent = healthToShow / maxHealthToShow;
                // XP starts at 0 here. RefreshPlayersXp writes the player's real ratio on the next
                // draw tick.
                healthBar.XpPercent = 0.0f;
                bar.AmountPerSmallNotch = e.SmallNotches;
                bar.AmountPerLargeNotch = e.LargeNotches;
                // Notch counts are max health divided by the per-notch amounts. 700 with a large
                // notch of 100 gives 7. The amounts are stored on the bar so
                // HealthBarUpdateHandler can recompute the counts.
                bar.LargeNotches = maxHealthToShow / e.LargeNotches;
                bar.SmallNotches = maxHealthToShow / e.SmallNotches;
                bar.RefreshNotches();
                bar.Element = character?.Element ?? Element.NEUTRAL;
                if (bar.BuffsVisible && e.UpdateInfo.BuffsToUpdate != null)
                    bar.BuffComponent = e.UpdateInfo.BuffsToUpdate;
                if (e.UpdateInfo.CombatTexts != null && e.UpdateInfo.CombatTexts.Count > 0)
                    bar.AddCombatTexts(e.UpdateInfo.CombatTexts);
                // The owner key is how HealthBarUpdateHandler, RefreshPlayersXp and the unregister
                // path find this bar again.
                _healthBarsByGO.Add(e.Owner, bar);
                // The level badge shows only for champions that are not jungle creeps.
                healthBar.AssetLevelHolder.Visible = character != null && character.IsChampion && !character.IsJungleCreep;
            }
            else
            {
                // Unknown owners are ignored. A known bar loses its buff source, leaves the map,
                // goes back to the pool and is cleared and hidden for reuse.
                _healthBarsByGO.TryGetValue(e.Owner, out HUDHealthBar bar);
                if (bar == null) return;
                bar.BuffComponent = null;
                _healthBarsByGO.Remove(e.Owner);
                _healthBarsPool.Add(bar);
                bar.Clear();
                bar.Visible = false;
                var healthBar = bar as MobaHUDHealthBar;
                if (healthBar.PlayerName != null)
                    healthBar.PlayerName = null;
            }
        }

        /// <summary>
        /// Updates a registered bar from the event. Champions pass the visibility check even when
        /// the event marks the bar hidden, and bars that fail it return before any work. Unlike
        /// registration, TypeHuge also uses the HP bar here, and the role comes from the event
        /// rather than the faction.
        /// </summary>
        protected override void HealthBarUpdateHandler(object sender, HealthBarInfoChangedEventArgs e)
        {
            if (_healthBarsByGO.TryGetValue(e.Owner, out HUDHealthBar bar))
            {
                MobaHUDHealthBar healthBar = bar as MobaHUDHealthBar;
                var damageable = e.UpdateInfo.Damageable;
                var character = damageable as CharacterComponent;
                bool visibility = damageable != null && (character != null && character.IsChampion || e.HealthBarVisible);
                if (bar.Visible != visibility)
                    bar.Visible = visibility;
                if (!bar.Visible)
                    return;
                var characterType = HudHealthBarsComponent.HealthBarType.PortraitBar;
                if (character == null || character.MinimapIconType == MinimapIconType.TypeMinion ||
                    character.MinimapIconType == MinimapIconType.TypeHuge)
                    characterType = HudHealthBarsComponent.HealthBarType.HPBar;
                // Rebuilds only when the type or role changes, and refreshes the level badge at
                // the same moment.
                if (bar.CharacterType != characterType || bar.CharacterRole != e.UpdateInfo.CharacterRole)
                {
                    bar.CharacterType = characterType;
                    bar.CharacterRole = e.UpdateInfo.CharacterRole;
                    bar.RefreshBar();
                    healthBar.AssetLevelHolder.Visible = character != null && character.IsChampion && !character.IsJungleCreep;
                }
                float healthToShow = e.UpdateInfo.HealthAmount + e.UpdateInfo.ShieldAmount;
                float maxHealthToShow = e.UpdateInfo.MaxHealth + e.UpdateInfo.ShieldMax;
                Vector2 healthBarPosition = e.UpdateInfo.HealthBarScreenPos * HealthBarPositionModifier;
                healthBarPosition.Y += characterType == HudHealthBarsComponent.HealthBarType.HPBar ? 45 : 95;
                bar.PositionOfTop = healthBarPosition;
                bar.PositionOfBottom = e.UpdateInfo.CharacterScreenPos * HealthBarPositionModifier;
                bar.BuffsVisible = e.BuffIconsVisible;
                bar.ElementVisible = HudHealthBarsComponent.ShowElementIconOnHPBar;
                bar.PercentOfShield = e.UpdateInfo.ShieldAmount / maxHealthToShow;
                bar.Percent = healthToShow / maxHealthToShow;
                // Notch counts are recomputed from the new maximum using the per-notch amounts
                // stored when the bar was registered.
                bar.LargeNotches = maxHealthToShow / bar.AmountPerLargeNotch;
                bar.SmallNotches = maxHealthToShow / bar.AmountPerSmallNotch;
                bar.RefreshNotches();
                bar.ChannelingRemainingRatio = e.UpdateInfo.ChannelingTime;
                bar.Visible = e.HealthBarVisible;
                // Debug text is copied only when the debug tweak is on.
                if (DebugTweakers.DebugTextOnHealthBar)
                {
                    bar.DebugText = e.UpdateInfo.DebugText;
                }
                if (bar.BuffsVisible && e.UpdateInfo.BuffsToUpdate != null)
                    bar.BuffComponent = e.UpdateInfo.BuffsToUpdate;
                if (e.UpdateInfo.CombatTexts == null || e.UpdateInfo.CombatTexts.Count <= 0)
                    return;
                bar.AddCombatTexts(e.UpdateInfo.CombatTexts);
            }
        }

        /// <summary>
        /// After the base update, the Skill4 slot also gets its skill's localisation id as label
        /// text, shown below the button.
        /// </summary>
        protected override void SkillUpdateHandler(object sender, HudComponent.SkillInfoUpdateEventArgs e)
        {
            base.SkillUpdateHandler(sender, e);
            if (e.HudPosition != SkillComponent.SkillHudPositionId.Skill4 || e.SkillToUpdate == null)
                return;
            HUDSkillButton skillButton = GetSkillButton(e.HudPosition);
            skillButton.Textfield.StringID = skillButton.SkillData.LocId;
            skillButton.Textfield.Visible = true;
        }

        /// <summary>
        /// Recomputes the notch offsets and relayouts, then applies every anchor used by Init
        /// again, plus those of the base attack, skill, move, debug and disconnect buttons. A
        /// position changed in Init has to be changed here as well.
        /// </summary>
        protected override void StageResizedHandler(object sender, EventArgs e)
        {
            CalculateIphonexOffsets();
            Root.UpdateLayoutByRequest();
            btn_attack.Anchor(Control.HAnchorType.Right, 55 + IphonexRightInputOffset);
            btn_attack.Anchor(Control.VAnchorType.Bottom, 55);
            btn_skill3.Anchor(Control.HAnchorType.Right, 28 + IphonexRightInputOffset);
            btn_skill3.Anchor(Control.VAnchorType.Bottom, 300);
            btn_skill2.Anchor(Control.HAnchorType.Right, 255 + IphonexRightInputOffset);
            btn_skill2.Anchor(Control.VAnchorType.Bottom, 240);
            btn_skill1.Anchor(Control.HAnchorType.Right, 350 + IphonexRightInputOffset);
            btn_skill1.Anchor(Control.VAnchorType.Bottom, 45);
            btn_skill4.Anchor(Control.HAnchorType.Right, 600 + IphonexRightInputOffset);
            btn_skill4.Anchor(Control.VAnchorType.Bottom, 25);
            btn_skill5.Anchor(Control.HAnchorType.Right, 800 + IphonexRightInputOffset);
            btn_skill5.Anchor(Control.VAnchorType.Bottom, 45);
            btn_skill6.Anchor(Control.HAnchorType.Right, 1000 + IphonexRightInputOffset);
            btn_skill6.Anchor(Control.VAnchorType.Bottom, 45);
            tf_timer.Anchor(Control.HAnchorType.Center, -Root.X);
            tf_timer.Anchor(Control.VAnchorType.Top, 110.0f);
            mc_teamScore.AnchorBounds = new Rectangle(0, 0, 583, 154);
            mc_teamScore.Anchor(Control.HAnchorType.Center, -Root.X);
            mc_teamScore.Anchor(Control.VAnchorType.Top, 0);
            mc_killNotification.AnchorBounds = new Rectangle(0, 0, 1, 600);
            mc_killNotification.Anchor(Control.HAnchorType.Center, -Root.X);
            mc_killNotification.Anchor(Control.VAnchorType.Top, 181.0f);
            list_team.AnchorBounds = new Rectangle(0, 0, 505, 100);
            list_team.Anchor(Control.HAnchorType.Center, -Root.X);
            list_team.Anchor(Control.VAnchorType.Top, 0);
            list_opponent.AnchorBounds = new Rectangle(0, 0, 505, 100);
            list_opponent.Anchor(Control.HAnchorType.Center, -Root.X);
            list_opponent.Anchor(Control.VAnchorType.Top, 0);
            mc_playerScore.AnchorBounds = new Rectangle(0, 0, 434, 66);
            mc_playerScore.Anchor(Control.HAnchorType.Right, IphonexEdgeOffset);
            mc_playerScore.Anchor(Control.VAnchorType.Top, 0);
            mc_settings.AnchorBounds = new Rectangle(0, 0, 66, 374);
            mc_settings.Anchor(Control.HAnchorType.Left, IphonexEdgeOffset);
            mc_settings.Anchor(Control.VAnchorType.Top, 0);
            btn_shop.Anchor(Control.HAnchorType.Left, 35 + IphonexEdgeOffset);
            btn_shop.Anchor(Control.VAnchorType.Top, 390);
            // The ping button copies the shop's position again after the shop has been
            // re-anchored, keeping it 40 above the shop.
            btn_ping.X = btn_shop.X;
            btn_ping.Y = btn_shop.Y - 40;
            mc_commands.AnchorBounds = new Rectangle(0, 0, 91, 500);
            mc_commands.Anchor(Control.HAnchorType.Right, IphonexRightCameraOffset);
            mc_commands.Anchor(Control.VAnchorType.Top, 95.0f);
            mc_hiddenDragZoneHolder.Anchor(Control.HAnchorType.Right, 100);
            mc_hiddenDragZoneHolder.Anchor(Control.VAnchorType.Top, 80f);
            btn_onlineDisconnect.Anchor(Control.VAnchorType.Top, 215);
            btn_debug.Anchor(Control.VAnchorType.Top, 85);
            // After a resize the minimap gets fixed bounds, 374 by 365 extending upward from its
            // origin, instead of the UpdateAnchorBound call used in Init.
            mc_miniMap.AnchorBounds = new Rectangle(0, -365, 374, 365);
            mc_miniMap.Anchor(Control.HAnchorType.Left, 68 + IphonexEdgeOffset);
            mc_miniMap.Anchor(Control.VAnchorType.Top, 0);
            btn_move.Anchor(Control.HAnchorType.Left, IphonexLeftInputOffset);
            btn_move.Anchor(Control.VAnchorType.Bottom, 0);
            btn_debug.Anchor(Control.HAnchorType.Left, 700);
            btn_debug.Anchor(Control.VAnchorType.Bottom, 70);
            btn_onlineDisconnect.Anchor(Control.HAnchorType.Left, 700);
            btn_onlineDisconnect.Anchor(Control.VAnchorType.Bottom, 180);
            mc_death.AnchorBounds = Global.Master;
            mc_death.Anchor(Control.VAnchorType.Top, 0);
            mc_death.Anchor(Control.HAnchorType.Center, -Root.X);
        }

        /// <summary>
        /// Slow mode stays hidden whenever the base class asks for a refresh.
        /// </summary>
        protected override void RefreshSlowDisplay()
        {
            btn_slowMode.Visible = false;
        }

        /// <summary>
        /// Intentionally empty: the base timer changes, pause and champion-selection refresh do
        /// nothing in this mode.
        /// </summary>
        protected override void ModifyTimer()
        {
        }

        protected override void Pause()
        {
        }

        protected override void RefreshSelectedChampionState(GameObject character)
        {
        }

        /// <summary>
        /// Routes the base list_champions item factory to the team portrait builder.
        /// </summary>
        protected override DisplayObject CreateListHeroesItem(int itemIndex, params object[] args)
        {
            return CreateTeamPortraitItem(itemIndex, args);
        }

        /// <summary>
        /// Fallback search for the local player. It scans every player and keeps the last one whose
        /// character is a player or whose FedId matches the profile's, and returns null if none
        /// matches.
        /// </summary>
        private PlayerComponent GetMyPlayerComponent()
        {
            PlayerComponent playerComponent = null;
            foreach (PlayerComponent player in _multiplayerComponent.Players)
            {
                if (player.Character.IsPlayer || player.FedId == _mobaBridge.Profile.FedId)
                    playerComponent = player;
            }
            return playerComponent;
        }

        /// <summary>
        /// Team portraits grow leftwards: index 0 sits at X 0, index 1 at -65, index 2 at -130,
        /// each at 0.35 scale.
        /// </summary>
        private DisplayObject CreateTeamPortraitItem(int itemIndex, params object[] args)
        {
            MobaHUDChampionPortrait mobaHudChampionPortrait = new MobaHUDChampionPortrait();
            mobaHudChampionPortrait.Name = "mc_hero_" + itemIndex;
            mobaHudChampionPortrait.X = itemIndex * -65;
            mobaHudChampionPortrait.Y = 0.0f;
            mobaHudChampionPortrait.ScaleX = mobaHudChampionPortrait.ScaleY = 0.35f;
            list_champions.AddChild(mobaHudChampionPortrait);
            list_champions.UpdateLayout();
            return mobaHudChampionPortrait;
        }

        /// <summary>
        /// Opponent portraits grow rightwards from 495: index 0 at 495, index 1 at 560, index 2 at
        /// 625. They are marked as opponents for their styling.
        /// </summary>
        private DisplayObject CreateOpponentPortraitItem(int itemIndex, params object[] args)
        {
            MobaHUDChampionPortrait mobaHudChampionPortrait = new MobaHUDChampionPortrait();
            mobaHudChampionPortrait.Name = "mc_hero_" + itemIndex;
            mobaHudChampionPortrait.X = itemIndex * 65 + 495;
            mobaHudChampionPortrait.Y = 0.0f;
            mobaHudChampionPortrait.ScaleX = mobaHudChampionPortrait.ScaleY = 0.35f;
            mobaHudChampionPortrait.SetAsOpponent();
            list_opponent.AddChild(mobaHudChampionPortrait);
            list_opponent.UpdateLayout();
            return mobaHudChampionPortrait;
        }

        /// <summary>
        /// Hides the base timer, pause and auto buttons as well as the fifth and sixth skill
        /// buttons.
        /// </summary>
        protected override void SetInterfaceVisibility()
        {
            tf_timer.Visible = false;
            btn_pause.Visible = false;
            btn_autoMode.Visible = false;
            btn_skill5.Visible = false;
            btn_skill6.Visible = false;
        }

        /// <summary>
        /// Maps a HUD slot to its button. Slots without a button here return null, and
        /// SkillUpdateHandler only asks for Skill4.
        /// </summary>
        protected override HUDSkillButton GetSkillButton(SkillComponent.SkillHudPositionId hudPosition)
        {
            switch (hudPosition)
            {
                case SkillComponent.SkillHudPositionId.SKILL_1:
                    return btn_skill1;
                case SkillComponent.SkillHudPositionId.SKILL_2:
                    return btn_skill2;
                case SkillComponent.SkillHudPositionId.SKILL_3:
                    return btn_skill3;
                case SkillComponent.SkillHudPositionId.Attack:
                    return btn_attack;
                case SkillComponent.SkillHudPositionId.Skill4:
                    return btn_skill4;
                case SkillComponent.SkillHudPositionId.Skill5:
                    return btn_skill5;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Minimized chat is always forced off before the refresh.
        /// </summary>
        protected override void SetMinimizedChatVisibility()
        {
            ShowMinimizedChat = false;
            RefreshMinimizedChatDisplay();
        }

        /// <summary>
        /// On each draw tick, copies each player's level and XP ratio onto that player's health
        /// bar. It also fills in the name when the bar was registered before it could be resolved.
        /// </summary>
        private void RefreshPlayersXp()
        {
            foreach (PlayerComponent player in _multiplayerComponent.Players)
            {
                if (player.Character != null && player.Character.GameObject != null)
                {
                    _healthBarsByGO.TryGetValue(player.Character.GameObject, out HUDHealthBar healthBar);
                    if (healthBar != null)
                    {
                        MobaHUDHealthBar mobaHealthBar = healthBar as MobaHUDHealthBar;
                        mobaHealthBar.CharacterLevel = (int) player.Level;
                        mobaHealthBar.XpPercent = player.XPRatioToNextLevel;
                        if (mobaHealthBar.PlayerName == null)
                            mobaHealthBar.PlayerName = LocalizationManager.ApplyIdealFont(player.PlayerName);
                    }
                }
            }
        }

        /// <summary>
        /// On each draw tick, keeps one portrait per champion in _portraitsByChampion, keyed by
        /// game object. The first sighting creates it in the list for that side. Later ticks update
        /// alive state, health, buffs and a respawn countdown that shows only while the champion is
        /// dead.
        /// </summary>
        private void RefreshPortraits()
        {
            foreach (PlayerComponent player in _multiplayerComponent.Players)
            {
                if (player.Character != null && player.Character.GameObject != null && player.Character.IsChampion)
                {
                    GameObject gameObject = player.Character.GameObject;
                    if (!_portraitsByChampion.TryGetValue(gameObject, out HUDChampionPortrait championPortrait))
                    {
                        ListBase listBox = player.Character.Faction.IsAllyWithPlayer() ? list_team : list_opponent;
                        // The post-increment gives the new item the old count as its data index,
                        // so the first ally gets 0 and the second gets 1. ItemCount also grows by
                        // one.
                        var itemCount = listBox.ItemCount++;
                        championPortrait = (HUDChampionPortrait) listBox.GetItemByDataIndex(itemCount);
                        championPortrait.CharacterID = gameObject.Path;
                        championPortrait.IsAlive = !player.Character.IsDead;
                        championPortrait.HeroID = player.Character.HeroID;
                        championPortrait.Element = player.Character.Element;
                        championPortrait.HealthPercent = player.Character.Health.HealthRatio;
                        championPortrait.RefreshBuffs(player.Character.Buff);
                        _portraitsByChampion.Add(gameObject, championPortrait);
                    }
                    else
                    {
                        championPortrait.IsAlive = !player.Character.IsDead;
                        championPortrait.HealthPercent = player.Character.Health.HealthRatio;
                        championPortrait.RefreshBuffs(player.Character.Buff);
                        TextBase assetTimer = (championPortrait as MobaHUDChampionPortrait).AssetTimer;
                        assetTimer.Visible = !championPortrait.IsAlive;
                        if (assetTimer.Visible)
                        {
                            // Whole seconds until respawn, shown on the portrait only while it is
                            // marked dead.
                            int secs = (int) _multiplayerComponent.GetRemainingTimeBeforeRespawn(gameObject).Seconds;
                            assetTimer.Text = secs.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the player whose character is this exact instance. It returns null outside the
        /// state range or when no player matches, and callers handle the null.
        /// </summary>
        private PlayerComponent GetPlayerByCharacter(CharacterComponent character)
        {
            PlayerComponent playerComponent = null;
            if ((int)_currentState >= 8208 && (int)_currentState <= 16416)
            {
                foreach (PlayerComponent player in _multiplayerComponent.Players)
                {
                    if (player.Character != null && player.Character.GameObject != null && player.Character == character)
                    {
                        playerComponent = player;
                        break;
                    }
                }
            }
            return playerComponent;
        }

        /// <summary>
        /// Ends a minimap camera drag, or always when forced, as every caller here does. It
        /// detaches the move and out handlers, clears the flag and recentres the camera on the
        /// local character if that character is alive.
        /// </summary>
        private void ReleaseCameraMoving(bool force = false)
        {
            if (_isCameraMoving || force)
            {
                mc_miniMap.HitZone.TouchMove -= MinimapTouchMoveHandler;
                mc_miniMap.HitZone.TouchOut -= MinimapTouchOutHandler;
                _isCameraMoving = false;
                if(_multiplayerComponent?.MyPlayer?.Character != null && _multiplayerComponent?.MyPlayer?.Character?.IsDead == false)
                {
                    var newTouchedPosition = mc_miniMap.GetMinimapObjPosByCharacter(_multiplayerComponent.MyPlayer.Character);
                    _minimapComponent?.UpdateMinimapCameraMovement(false, newTouchedPosition);
                }
            }
        }
        
        /// <summary>
        /// The back key never leaves the match. It only shows the cannot-go-back message.
        /// </summary>
        public override void OnBackKeyPress()
        {
            MenuManager.ShowCannotGoBack();
        }

        /// <summary>
        /// Level 0 addresses this class's fields by token. A higher level is passed to the base
        /// class with the level lowered by one. Tokens follow the numbering in __FastAccessMap, and
        /// unknown tokens throw FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.SetFastValue(token, level - 1, value);
            }
            else
            {
                switch(token)
                {
                    case 1:
                        this._isCameraMoving = (bool)value;
                        break;
                    case 2:
                        this._pingLimit = (int)value;
                        break;
                    case 3:
                        this._currentState = (global::UserInterface.Menus.HUD.MobaHUDStates)value;
                        break;
                    case 4:
                        this._pingCheckInterval = (int)value;
                        break;
                    case 5:
                        this._updateInterval = (int)value;
                        break;
                    case 6:
                        this._drawInterval = (int)value;
                        break;
                    case 7:
                        this._prevLatencyValue = (int)value;
                        break;
                    case 8:
                        this._prevLatencyCondition = (int)value;
                        break;
                    case 9:
                        this._playerTeamScore = (int)value;
                        break;
                    case 10:
                        this._enemyTeamScore = (int)value;
                        break;
                    case 11:
                        this._gameResultArgs = (HudComponent.ResultScreenEventArgs)value;
                        break;
                    case 12:
                        this._mobaRewardArgs = (global::Game.PlayerProfileComponent.MobaRewardEventArgs)value;
                        break;
                    case 13:
                        this.tick_ping = (global::UserInterface.Utilities.TweenLite)value;
                        break;
                    case 14:
                        this.tick_update = (global::UserInterface.Utilities.TweenLite)value;
                        break;
                    case 15:
                        this.tick_draw = (global::UserInterface.Utilities.TweenLite)value;
                        break;
                    case 16:
                        this._playerScore = (global::UserInterface.Bridges.MOBA.VO.PlayerRecordVO)value;
                        break;
                    case 17:
                        this._mobaBridge = (global::UserInterface.Bridges.MOBA.MobaBridge)value;
                        break;
                    case 18:
                        this._soundBridge = (global::UserInterface.Bridges.Sound.SoundBridge)value;
                        break;
                    case 19:
                        this._multiplayerComponent = (global::Game.MultiplayerComponent)value;
                        break;
                    case 20:
                        this._minimapComponent = (global::Game.MinimapComponent)value;
                        break;
                    case 21:
                        this._myPlayerComponent = (global::Game.PlayerComponent)value;
                        break;
                    case 22:
                        this._pingComponent = (global::Game.PingComponent)value;
                        break;
                    case 23:
                        this.mc_teamScore = (global::UserInterface.Components.ContainerBase)value;
                        break;
                    case 24:
                        this.mc_teamScoreBg = (global::UserInterface.Components.BitmapBase)value;
                        break;
                    case 25:
                        this.tf_scoreTeam1 = (global::UserInterface.Components.TextBase)value;
                        break;
                    case 26:
                        this.tf_scoreTeam2 = (global::UserInterface.Components.TextBase)value;
                        break;
                    case 27:
                        this.tf_elapsedTime = (global::UserInterface.Components.TextBase)value;
                        break;
                    case 28:
                        this.mc_death = (global::UserInterface.Components.ContainerBase)value;
                        break;
                    case 29:
                        this.mc_deathBg = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                        break;
                    case 30:
                        this.tf_respawnTime = (global::UserInterface.Components.TextBase)value;
                        break;
                    case 31:
                        this.list_team = (global::UserInterface.Components.ListBase)value;
                        break;
                    case 32:
                        this.list_opponent = (global::UserInterface.Components.ListBase)value;
                        break;
                    case 33:
                        this.mc_minimapScreen = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                        break;
                    case 34:
                        this.mc_miniMap = (global::UserInterface.Menus.HUD.Controls.MobaHUDMinimap)value;
                        break;
                    case 35:
                        this.mc_hiddenDragZoneHolder = (global::UserInterface.Components.ContainerBase)value;
                        break;
                    case 36:
                        this.mc_hiddenDragZone = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                        break;
                    case 37:
                        this.mc_playerScore = (global::UserInterface.Components.ContainerBase)value;
                        break;
                    case 38:
                        this.mc_playerScoreBg = (global::UserInterface.Components.BitmapBase)value;
                        break;
                    case 39:
                        this.mc_playerKillIcon = (global::UserInterface.Components.BitmapBase)value;
                        break;
                    case 40:
                        this.mc_playerDeathIcon = (global::UserInterface.Components.BitmapBase)value;
                        break;
                    case 41:
                        this.mc_playerAssistIcon = (global::UserInterface.Components.BitmapBase)value;
                        break;
                    case 42:
                        this.tf_playerKill = (global::UserInterface.Components.TextBase)value;
                        break;
                    case 43:
                        this.tf_playerDeath = (global::UserInterface.Components.TextBase)value;
                        break;
                    case 44:
                        this.tf_playerAssist = (global::UserInterface.Components.TextBase)value;
                        break;
                    case 45:
                        this.mc_settings = (global::UserInterface.Components.ContainerBase)value;
                        break;
                    case 46:
                        this.btn_options = (global::UserInterface.Controls.CommonButtons.SimpleButton)value;
                        break;
                    case 47:
                        this.btn_sound = (global::UserInterface.Controls.CommonButtons.SimpleButton)value;
                        break;
                    case 48:
                        this.btn_voice = (global::UserInterface.Controls.CommonButtons.SimpleButton)value;
                        break;
                    case 49:
                        this.mc_latency = (global::UserInterface.Components.ContainerBase)value;
                        break;
                    case 50:
                        this.mc_latencyIcon = (global::UserInterface.Components.BitmapBase)value;
                        break;
                    case 51:
                        this.tf_latency = (global::UserInterface.Components.TextBase)value;
                        break;
                    case 52:
                        this.btn_shop = (global::UserInterface.Controls.CommonButtons.SimpleButton)value;
                        break;
                    case 53:
                        this.tf_shopGold = (global::UserInterface.Components.TextBase)value;
                        break;
                    case 54:
                        this.btn_ping = (global::UserInterface.Controls.CommonButtons.SimpleButton)value;
                        break;
                    case 55:
                        this.mc_killNotification = (global::UserInterface.Menus.HUD.Controls.MobaHUDKillNotification)value;
                        break;
                    case 56:
                        this.mc_commands = (global::UserInterface.Components.ContainerBase)value;
                        break;
                    case 57:
                        this.btn_commandsAttack = (global::UserInterface.Controls.CommonButtons.SimpleButton)value;
                        break;
                    case 58:
                        this.btn_commandsDefence = (global::UserInterface.Controls.CommonButtons.SimpleButton)value;
                        break;
                    case 59:
                        this.btn_commandsRally = (global::UserInterface.Controls.CommonButtons.SimpleButton)value;
                        break;
                    case 60:
                        this.btn_commandsChat = (global::UserInterface.Controls.CommonButtons.SimpleButton)value;
                        break;
                    case 61:
                        this.btn_skill4 = (global::UserInterface.Menus.HUD.Controls.HUDSkillButton)value;
                        break;
                    case 62:
                        this.btn_skill5 = (global::UserInterface.Menus.HUD.Controls.HUDSkillButton)value;
                        break;
                    case 63:
                        this.btn_skill6 = (global::UserInterface.Menus.HUD.Controls.HUDSkillButton)value;
                        break;
                    case 64:
                        this.tf_countdown = (global::UserInterface.Components.TextBase)value;
                        break;
                    case 65:
                        this.mc_countdownHolder = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                        break;
                    case 66:
                        this.tf_countdownBg = (global::UserInterface.Components.TextBase)value;
                        break;
                    case 67:
                        this.mc_countdownDecoHolder = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                        break;
                    case 68:
                        this.tf_countdownDeco = (global::UserInterface.Components.TextBase)value;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            }
        }
        
        /// <summary>
        /// Reads the field for a token, boxing value types, with the same level handling and
        /// unknown-token exception as SetFastValue.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            object res;
            if (level != 0)
            {
                res = base.GetFastValue(token, level - 1);
            }
            else
            {
                switch(token)
                {
                    case 1:
                        res = (object)this._isCameraMoving;
                        break;
                    case 2:
                        res = (object)this._pingLimit;
                        break;
                    case 3:
                        res = (object)this._currentState;
                        break;
                    case 4:
                        res = (object)this._pingCheckInterval;
                        break;
                    case 5:
                        res = (object)this._updateInterval;
                        break;
                    case 6:
                        res = (object)this._drawInterval;
                        break;
                    case 7:
                        res = (object)this._prevLatencyValue;
                        break;
                    case 8:
                        res = (object)this._prevLatencyCondition;
                        break;
                    case 9:
                        res = (object)this._playerTeamScore;
                        break;
                    case 10:
                        res = (object)this._enemyTeamScore;
                        break;
                    case 11:
                        res = (object)this._gameResultArgs;
                        break;
                    case 12:
                        res = (object)this._mobaRewardArgs;
                        break;
                    case 13:
                        res = (object)this.tick_ping;
                        break;
                    case 14:
                        res = (object)this.tick_update;
                        break;
                    case 15:
                        res = (object)this.tick_draw;
                        break;
                    case 16:
                        res = (object)this._playerScore;
                        break;
                    case 17:
                        res = (object)this._mobaBridge;
                        break;
                    case 18:
                        res = (object)this._soundBridge;
                        break;
                    case 19:
                        res = (object)this._multiplayerComponent;
                        break;
                    case 20:
                        res = (object)this._minimapComponent;
                        break;
                    case 21:
                        res = (object)this._myPlayerComponent;
                        break;
                    case 22:
                        res = (object)this._pingComponent;
                        break;
                    case 23:
                        res = (object)this.mc_teamScore;
                        break;
                    case 24:
                        res = (object)this.mc_teamScoreBg;
                        break;
                    case 25:
                        res = (object)this.tf_scoreTeam1;
                        break;
                    case 26:
                        res = (object)this.tf_scoreTeam2;
                        break;
                    case 27:
                        res = (object)this.tf_elapsedTime;
                        break;
                    case 28:
                        res = (object)this.mc_death;
                        break;
                    case 29:
                        res = (object)this.mc_deathBg;
                        break;
                    case 30:
                        res = (object)this.tf_respawnTime;
                        break;
                    case 31:
                        res = (object)this.list_team;
                        break;
                    case 32:
                        res = (object)this.list_opponent;
                        break;
                    case 33:
                        res = (object)this.mc_minimapScreen;
                        break;
                    case 34:
                        res = (object)this.mc_miniMap;
                        break;
                    case 35:
                        res = (object)this.mc_hiddenDragZoneHolder;
                        break;
                    case 36:
                        res = (object)this.mc_hiddenDragZone;
                        break;
                    case 37:
                        res = (object)this.mc_playerScore;
                        break;
                    case 38:
                        res = (object)this.mc_playerScoreBg;
                        break;
                    case 39:
                        res = (object)this.mc_playerKillIcon;
                        break;
                    case 40:
                        res = (object)this.mc_playerDeathIcon;
                        break;
                    case 41:
                        res = (object)this.mc_playerAssistIcon;
                        break;
                    case 42:
                        res = (object)this.tf_playerKill;
                        break;
                    case 43:
                        res = (object)this.tf_playerDeath;
                        break;
                    case 44:
                        res = (object)this.tf_playerAssist;
                        break;
                    case 45:
                        res = (object)this.mc_settings;
                        break;
                    case 46:
                        res = (object)this.btn_options;
                        break;
                    case 47:
                        res = (object)this.btn_sound;
                        break;
                    case 48:
                        res = (object)this.btn_voice;
                        break;
                    case 49:
                        res = (object)this.mc_latency;
                        break;
                    case 50:
                        res = (object)this.mc_latencyIcon;
                        break;
                    case 51:
                        res = (object)this.tf_latency;
                        break;
                    case 52:
                        res = (object)this.btn_shop;
                        break;
                    case 53:
                        res = (object)this.tf_shopGold;
                        break;
                    case 54:
                        res = (object)this.btn_ping;
                        break;
                    case 55:
                        res = (object)this.mc_killNotification;
                        break;
                    case 56:
                        res = (object)this.mc_commands;
                        break;
                    case 57:
                        res = (object)this.btn_commandsAttack;
                        break;
                    case 58:
                        res = (object)this.btn_commandsDefence;
                        break;
                    case 59:
                        res = (object)this.btn_commandsRally;
                        break;
                    case 60:
                        res = (object)this.btn_commandsChat;
                        break;
                    case 61:
                        res = (object)this.btn_skill4;
                        break;
                    case 62:
                        res = (object)this.btn_skill5;
                        break;
                    case 63:
                        res = (object)this.btn_skill6;
                        break;
                    case 64:
                        res = (object)this.tf_countdown;
                        break;
                    case 65:
                        res = (object)this.mc_countdownHolder;
                        break;
                    case 66:
                        res = (object)this.tf_countdownBg;
                        break;
                    case 67:
                        res = (object)this.mc_countdownDecoHolder;
                        break;
                    case 68:
                        res = (object)this.tf_countdownDeco;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            }
            return res;
        }
        
        /// <summary>
        /// Synchronized on a static method locks on the type, so the lazy map creation cannot run
        /// twice at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int atu(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                // 68 entries, numbered 1 to 68 in the order of the switch cases in SetFastValue
                // and GetFastValue. Each new field needs a matching entry in all three places.
                __FastAccessMap = new global::System.Collections.Generic.Dictionary<FastTokenKey, int>(68) { { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_isCameraMoving"), 1 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_pingLimit"), 2 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_currentState"), 3 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_pingCheckInterval"), 4 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_updateInterval"), 5 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_drawInterval"), 6 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_prevLatencyValue"), 7 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_prevLatencyCondition"), 8 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_playerTeamScore"), 9 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_enemyTeamScore"), 10 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_gameResultArgs"), 11 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_mobaRewardArgs"), 12 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tick_ping"), 13 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tick_update"), 14 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tick_draw"), 15 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_playerScore"), 16 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_mobaBridge"), 17 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_soundBridge"), 18 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_multiplayerComponent"), 19 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_minimapComponent"), 20 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_myPlayerComponent"), 21 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"_pingComponent"), 22 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_teamScore"), 23 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_teamScoreBg"), 24 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tf_scoreTeam1"), 25 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tf_scoreTeam2"), 26 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tf_elapsedTime"), 27 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_death"), 28 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_deathBg"), 29 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tf_respawnTime"), 30 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"list_team"), 31 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"list_opponent"), 32 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_minimapScreen"), 33 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_miniMap"), 34 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_hiddenDragZoneHolder"), 35 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_hiddenDragZone"), 36 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_playerScore"), 37 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_playerScoreBg"), 38 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_playerKillIcon"), 39 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_playerDeathIcon"), 40 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_playerAssistIcon"), 41 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tf_playerKill"), 42 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tf_playerDeath"), 43 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tf_playerAssist"), 44 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_settings"), 45 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"btn_options"), 46 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"btn_sound"), 47 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"btn_voice"), 48 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_latency"), 49 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_latencyIcon"), 50 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tf_latency"), 51 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"btn_shop"), 52 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tf_shopGold"), 53 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"btn_ping"), 54 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_killNotification"), 55 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_commands"), 56 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"btn_commandsAttack"), 57 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"btn_commandsDefence"), 58 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"btn_commandsRally"), 59 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"btn_commandsChat"), 60 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"btn_skill4"), 61 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"btn_skill5"), 62 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"btn_skill6"), 63 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tf_countdown"), 64 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_countdownHolder"), 65 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tf_countdownBg"), 66 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"mc_countdownDecoHolder"), 67 }, { new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD", @"tf_countdownDeco"), 68 } };
            }
            int token;
            // A field name not declared here is looked up in the base HUD with the level raised by
            // one.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = HUD.aua(fastTokenKey, level + 1);
            }
            else
            {
                // The level is packed above bit 24. For example, _pingLimit asked for at level 1
                // yields 2 | (1 << 24) = 16777218.
                token |= level << 24;
            }
            return token;
        }
    }
}

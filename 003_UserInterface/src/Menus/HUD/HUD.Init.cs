/*
 * Builds the whole in-game HUD for a match as one overridden Init step on the partial HUD menu. It
 * first caches the world, scene and global components that the rest of the class reads from, then
 * creates every display object in a fixed order: health-bar, debug and off-screen layers, the move
 * joystick, an input layer with the drag zones and skill buttons, an interface layer with lists,
 * buttons and text, and finally overlays added straight to the HUD. Game-mode-specific controls
 * come next, then the lookup dictionaries and pre-filled object pools used at runtime. Last come
 * the timer subscription and the tutorial and touch-map registration of the controls. Several
 * controls read the position of a control created earlier, so the creation order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonTextfields;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD
{
	public partial class HUD : MenuBase, IFastAccess
	{
		protected override void Init()
		{
			// The base setup runs first, so everything below can rely on Stage and Root being
			// ready.
			base.Init();
			// A new token is created on every Init, so transitions started by this HUD instance
			// can be cancelled through it.
			this._transitionCT = new TweenCancellationToken();
			// The same "UI" child of the scene components is looked up three times, here and at
			// the next line and for the HudComponent below. Each lookup passes false as its second
			// argument.
			this._gamepadComponent = base.Stage.World.SceneComponents.GetChildByName("UI", false).GetComponent<HudGamepadComponent>();
			this._healthBarsComponent = base.Stage.World.SceneComponents.GetChildByName("UI", false).GetComponent<HudHealthBarsComponent>();
			this._controlModeManager = base.Stage.World.GetGlobalComponent<ControlModeManager>();
			this._tacticalModeComponent = base.Stage.World.GetGlobalComponent<TacticalModeComponent>();
			this._combatTextAnimationComponent = base.Stage.World.GetGlobalComponent<CombatTextAnimationComponent>();
			this._offScreenMarkersComponent = base.Stage.World.GetGlobalComponent<OffScreenMarkersComponent>();
			// The select is an identity projection. FirstOrDefault leaves the field null when no
			// component in the world implements the interface, so readers of this field must
			// handle null.
			this._characterPathProgressionComponent = (from x in base.Stage.World.Root.AllComponents.OfType<ICharacterPathProgression>()
			select x).FirstOrDefault<ICharacterPathProgression>();
			// Unlike the single lookups around it, this collects every kill counter in the world.
			// The result is an empty list, never null, when there are none.
			this._killCounterComponents = (from x in base.Stage.World.Root.AllComponents.OfType<IKillCounter>()
			select x).ToList<IKillCounter>();
			this._hudComponent = base.Stage.World.SceneComponents.GetChildByName("UI", false).GetComponent<HudComponent>();
			this._potionManagerComponent = base.Stage.World.GetGlobalComponent<PotionManagerComponent>();
			// As with the path progression lookup, the field is null when no component implements
			// IDefendMonitor.
			this._defendMonitorComponent = (from x in base.Stage.World.Root.AllComponents.OfType<IDefendMonitor>()
			select x).FirstOrDefault<IDefendMonitor>();
			this._gameMode = base.Stage.World.GetGlobalComponent<GameplayComponent>().GameMode;
			// The offset calculation is called before any control is anchored, so the Iphonex
			// offsets added to the anchors below are read only after it has had its chance to run.
			if (Root.IsDeviceIphoneX)
			{
				this.CalculateIphonexOffsets();
			}
			this.mc_healthBarsHolder = new Sprite();
			this.mc_healthBarsHolder.Name = "mc_healthBarsHolder";
			// Multiplying by -1 cancels the Root's own offset. For example, if Root.Y is 40, the
			// holder sits at Y = -40.
			this.mc_healthBarsHolder.Y = this.Root.Y * -1f;
			// On iOS with a screen wider than the master layout, the horizontal shift is 1.35
			// times the Root offset instead of 1. A Root.X of 100 gives X = -135 rather than -100.
			if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IOS && this.Root.IsWiderThanMaster)
			{
				this.mc_healthBarsHolder.X = this.Root.X * -1.35f;
			}
			else
			{
				this.mc_healthBarsHolder.X = this.Root.X * -1f;
			}
			// A chained assignment: both flags become false, so neither the holder nor its health
			// bars receive mouse or touch input.
			this.mc_healthBarsHolder.MouseEnabled = (this.mc_healthBarsHolder.MouseChildren = false);
			base.AddChild(this.mc_healthBarsHolder);
			this.mc_debugTextHolder = new Sprite();
			this.mc_debugTextHolder.Name = "mc_debugTextHolder";
			this.mc_debugTextHolder.MouseEnabled = (this.mc_debugTextHolder.MouseChildren = false);
			base.AddChild(this.mc_debugTextHolder);
			this.mc_offScreenIndicatorsHolder = new Sprite();
			this.mc_offScreenIndicatorsHolder.Name = "mc_offScreenIndicatorsHolder";
			this.mc_offScreenIndicatorsHolder.MouseChildren = false;
			this.mc_offScreenIndicatorsHolder.MouseEnabled = false;
			base.AddChild(this.mc_offScreenIndicatorsHolder);
			this.btn_move = new HUDJoystickButton();
			this.btn_move.Name = "btn_move";
			Rectangle anchorBounds = default(Rectangle);
			// The joystick's touch area is a third of the master width, cast to int, which
			// truncates. It is shifted left and up from its anchor. With a master of 1920 by 1080,
			// for example: Width = 633, Height = 710, X = -189.9, Y = -532.5.
			anchorBounds.Width = (float)((int)(Global.Master.Width * 0.33f));
			anchorBounds.Height = (float)((int)(Global.Master.Height - 370f));
			anchorBounds.X = anchorBounds.Width * -0.3f;
			anchorBounds.Y = anchorBounds.Height * -0.75f;
			this.btn_move.AnchorBounds = anchorBounds;
			// The left anchor adds the iPhone X left input offset, so the joystick keeps clear of
			// the screen edge on those devices.
			this.btn_move.Anchor(Control.HAnchorType.Left, (float)this.IphonexLeftInputOffset);
			this.btn_move.Anchor(Control.VAnchorType.Bottom, 0f);
			this.btn_move.Multitouch = InteractiveObject.MultitouchMode.Zone;
			base.AddChild(this.btn_move);
			// The layout is refreshed right after the joystick is added to the HUD, so it is
			// positioned from its new anchors straight away.
			this.btn_move.UpdateLayout();
			this.mc_inputsHolder = new Sprite();
			this.mc_inputsHolder.Name = "mc_inputsHolder";
			this.mc_inputsHolder.MouseEnabled = false;
			base.AddChild(this.mc_inputsHolder);
			// The drag zone takes two assets, grey and yellow here, and grey and red for the
			// cancel zone. Both zones start hidden. They are attached only to the three active
			// skill buttons, not to the attack button.
			this.mc_AILockZone = new HUDDragZone(menuHUD.hud_locked_grey, menuHUD.hud_locked_yellow);
			this.mc_AILockZone.Name = "mc_AILockZone";
			this.mc_AILockZone.Anchor(Control.HAnchorType.Right, (float)(60 + this.IphonexRightInputOffset));
			this.mc_AILockZone.Anchor(Control.VAnchorType.Top, 460f);
			this.mc_AILockZone.Visible = false;
			this.mc_inputsHolder.AddChild(this.mc_AILockZone);
			this.mc_cancelZone = new HUDDragZone(menuHUD.hud_cancel_grey, menuHUD.hud_cancel_red);
			this.mc_cancelZone.Name = "mc_cancelZone";
			this.mc_cancelZone.Anchor(Control.HAnchorType.Right, (float)(390 + this.IphonexRightInputOffset));
			this.mc_cancelZone.Anchor(Control.VAnchorType.Top, 380f);
			this.mc_cancelZone.Visible = false;
			this.mc_cancelZone.Multitouch = InteractiveObject.MultitouchMode.Zone;
			this.mc_inputsHolder.AddChild(this.mc_cancelZone);
			this.btn_attack = new HUDSkillButton(this);
			this.btn_attack.Name = "btn_attack";
			this.btn_attack.ScaleX = 1.15f;
			this.btn_attack.ScaleY = 1.15f;
			// Every right-anchored input adds IphonexRightInputOffset to its base margin. This
			// keeps the whole cluster shifted together on iPhone X.
			this.btn_attack.Anchor(Control.HAnchorType.Right, (float)(55 + this.IphonexRightInputOffset));
			this.btn_attack.Anchor(Control.VAnchorType.Bottom, 55f);
			this.btn_attack.SkillButtonId = HudGamepadComponent.HudSkillButtonId.Attack;
			this.btn_attack.IsDirectionalButton = true;
			this.btn_attack.Multitouch = InteractiveObject.MultitouchMode.Zone;
			// The attack button is the only one marked as the normal attack. It is scaled up to
			// 1.15 and gets no cancel or lock zone.
			this.btn_attack.IsNormalAttack = true;
			this.mc_inputsHolder.AddChild(this.btn_attack);
			// Skill 3 is flagged as the ultimate and scaled to 0.9. Skills 1 and 2 use 0.8.
			this.btn_skill3 = new HUDSkillButton(this);
			this.btn_skill3.Name = "btn_skill3";
			this.btn_skill3.ScaleX = (this.btn_skill3.ScaleY = 0.9f);
			this.btn_skill3.Anchor(Control.HAnchorType.Right, (float)(28 + this.IphonexRightInputOffset));
			this.btn_skill3.Anchor(Control.VAnchorType.Bottom, 300f);
			this.btn_skill3.AddCancelZone(this.mc_cancelZone);
			this.btn_skill3.AddAILockZone(this.mc_AILockZone);
			this.btn_skill3.SkillButtonId = HudGamepadComponent.HudSkillButtonId.Active3;
			this.btn_skill3.IsDirectionalButton = true;
			this.btn_skill3.Multitouch = InteractiveObject.MultitouchMode.Zone;
			this.btn_skill3.IsUltimate = true;
			this.mc_inputsHolder.AddChild(this.btn_skill3);
			this.btn_skill2 = new HUDSkillButton(this);
			this.btn_skill2.Name = "btn_skill2";
			this.btn_skill2.ScaleX = (this.btn_skill2.ScaleY = 0.8f);
			this.btn_skill2.Anchor(Control.HAnchorType.Right, (float)(255 + this.IphonexRightInputOffset));
			this.btn_skill2.Anchor(Control.VAnchorType.Bottom, 240f);
			this.btn_skill2.AddCancelZone(this.mc_cancelZone);
			this.btn_skill2.AddAILockZone(this.mc_AILockZone);
			this.btn_skill2.SkillButtonId = HudGamepadComponent.HudSkillButtonId.Active2;
			this.btn_skill2.IsDirectionalButton = true;
			this.btn_skill2.Multitouch = InteractiveObject.MultitouchMode.Zone;
			this.mc_inputsHolder.AddChild(this.btn_skill2);
			this.btn_skill1 = new HUDSkillButton(this);
			this.btn_skill1.Name = "btn_skill1";
			this.btn_skill1.ScaleX = (this.btn_skill1.ScaleY = 0.8f);
			this.btn_skill1.Anchor(Control.HAnchorType.Right, (float)(350 + this.IphonexRightInputOffset));
			this.btn_skill1.Anchor(Control.VAnchorType.Bottom, 45f);
			this.btn_skill1.AddCancelZone(this.mc_cancelZone);
			this.btn_skill1.AddAILockZone(this.mc_AILockZone);
			this.btn_skill1.SkillButtonId = HudGamepadComponent.HudSkillButtonId.Active1;
			this.btn_skill1.IsDirectionalButton = true;
			this.btn_skill1.Multitouch = InteractiveObject.MultitouchMode.Zone;
			this.mc_inputsHolder.AddChild(this.btn_skill1);
			this.mc_interfaceHolder = new Sprite();
			this.mc_interfaceHolder.Name = "mc_interfaceHolder";
			// The interface layer is added to the HUD after the input layer. In this Flash-style
			// display list it therefore draws above the joystick and skill buttons.
			this.mc_inputsHolder.MouseEnabled = false;
			base.AddChild(this.mc_interfaceHolder);
			this.mc_tacticalMode = new ContainerBase();
			this.mc_tacticalMode.Name = "mc_tacticalMode";
			this.mc_interfaceHolder.AddChild(this.mc_tacticalMode);
			// The same separator bitmap is used twice. The right copy sets ScaleX to -1, which
			// mirrors it horizontally around its own X position of 1579.
			BitmapBase leftStroke = new BitmapBase(menuHUD.hud_tacticalMode_separator);
			leftStroke.Name = "leftStroke";
			leftStroke.X = 478f;
			leftStroke.Y = 54f;
			this.mc_tacticalMode.AddChild(leftStroke);
			BitmapBase rightStroke = new BitmapBase(menuHUD.hud_tacticalMode_separator);
			rightStroke.Name = "rightStroke";
			rightStroke.X = 1579f;
			rightStroke.Y = 54f;
			rightStroke.ScaleX = -1f;
			this.mc_tacticalMode.AddChild(rightStroke);
			this.tf_tacticalMode = new TextBase();
			this.tf_tacticalMode.Name = "tf_tacticalMode";
			this.tf_tacticalMode.X = 760f;
			this.tf_tacticalMode.Y = 54f;
			this.tf_tacticalMode.Width = 540f;
			this.tf_tacticalMode.FontName = "BebasNeue";
			this.tf_tacticalMode.FontSize = 70;
			this.tf_tacticalMode.TextColor = 15396086u;
			this.tf_tacticalMode.UseDefaultShadow = false;
			// The label comes from the localization table, not a literal, so its text changes with
			// the game language.
			this.tf_tacticalMode.Text = LocalizationManager.FromStringID("hud.hud_tactical_mode");
			this.mc_tacticalMode.AddChild(this.tf_tacticalMode);
			// Each row is a HUDChampionPortrait built through CreateListHeroesItem. The list uses
			// the iPhone X camera offset, not the input offset used by the controls above.
			this.list_champions = new ListBase(typeof(HUDChampionPortrait));
			this.list_champions.Name = "list_champions";
			this.list_champions.AnchorBounds = new Rectangle(0f, 0f, 400f, 800f);
			this.list_champions.Anchor(Control.HAnchorType.Left, (float)(22 + this.IphonexLeftCameraOffset));
			this.list_champions.Anchor(Control.VAnchorType.Top, 22f);
			this.list_champions.CreateItemFunction = new ListView.CreateItemDelegate(this.CreateListHeroesItem);
			this.mc_interfaceHolder.AddChild(this.list_champions);
			// MaxSelectableItems = 1 together with DeselectOldest makes the list behave like radio
			// buttons: picking a new speed drops the old one. With DeselectWhenSelected false,
			// tapping the current choice does not clear it. The list starts hidden.
			this.list_speedBtns = new ListBase();
			this.list_speedBtns.Name = "list_speedBtns";
			this.list_speedBtns.AnchorBounds = new Rectangle(0f, 0f, 400f, 106f);
			this.list_speedBtns.Anchor(Control.HAnchorType.Left, 32f);
			this.list_speedBtns.Anchor(Control.VAnchorType.Bottom, 100f);
			this.list_speedBtns.MaxSelectableItems = 1;
			this.list_speedBtns.DeselectOldest = true;
			this.list_speedBtns.DeselectWhenSelected = false;
			this.list_speedBtns.CreateItemFunction = new ListView.CreateItemDelegate(this.CreateSpeedButtons);
			this.list_speedBtns.Visible = false;
			this.mc_interfaceHolder.AddChild(this.list_speedBtns);
			// The boss bar goes into the health-bars holder rather than the interface layer. It
			// therefore shares that holder's negative Root offset, disabled input and drawing
			// order.
			this.mc_bossHealthBar = new HUDBossHealthBar();
			this.mc_bossHealthBar.Name = "mc_bossHealthBar";
			this.mc_bossHealthBar.Visible = false;
			this.mc_bossHealthBar.AnchorBounds = new Rectangle(0f, 0f, 730f, 248f);
			this.mc_bossHealthBar.Anchor(Control.HAnchorType.Center, 430f);
			this.mc_bossHealthBar.Anchor(Control.VAnchorType.Top, 60f);
			this.mc_healthBarsHolder.AddChild(this.mc_bossHealthBar);
			this.btn_autoMode = new HUDAutomodeButton();
			this.btn_autoMode.Name = "btn_autoMode";
			// Center-anchoring with -Root.X offsets the button by the Root's horizontal shift, the
			// same correction applied to the health-bars holder.
			this.btn_autoMode.Anchor(Control.HAnchorType.Center, -this.Root.X);
			this.btn_autoMode.Anchor(Control.VAnchorType.Bottom, 26f);
			this.btn_autoMode.Multitouch = InteractiveObject.MultitouchMode.Zone;
			this.mc_interfaceHolder.AddChild(this.btn_autoMode);
			this.btn_slowMode = new SimpleButton(menuHUD.hud_tacticalMode_frame);
			this.btn_slowMode.Name = "btn_slowMode";
			// The slow-mode button copies the auto-mode button's X and Y, so it must be created
			// after that button has been anchored. It sits 130 units to its right.
			this.btn_slowMode.X = this.btn_autoMode.X + 130f;
			this.btn_slowMode.Y = this.btn_autoMode.Y;
			this.btn_slowMode.Multitouch = InteractiveObject.MultitouchMode.Zone;
			// The glow and the "x0.5" label go inside the button's Content, so they move and react
			// with the button. The glow starts hidden.
			BitmapBase slowModeGlow = new BitmapBase(menuHUD.hud_tacticalMode_glow);
			slowModeGlow.Name = "mc_glow";
			slowModeGlow.X = -36f;
			slowModeGlow.Y = -37f;
			this.btn_slowMode.Content.AddChild(slowModeGlow);
			slowModeGlow.Visible = false;
			TextBase halfLabel = new TextBase();
			halfLabel.Name = "tf_half";
			halfLabel.Width = 60f;
			halfLabel.Text = "x0.5";
			halfLabel.X = 23f;
			halfLabel.Y = 50f;
			halfLabel.IsUpperCase = false;
			this.btn_slowMode.Content.AddChild(halfLabel);
			this.mc_interfaceHolder.AddChild(this.btn_slowMode);
			this.cmp_channelingBar = new ProgressBar(menuPowerUp.powerUp_expBar_background, menuPowerUp.powerUp_expBar_fill, 0f);
			this.cmp_channelingBar.Name = "cmp_channelingBar";
			ProgressBar progressBar = this.cmp_channelingBar;
			// Centering formula: X = (master width - bar width) / 2. For example, (1920 - 360) / 2
			// = 780.
			progressBar.X = (Global.Master.Width - this.cmp_channelingBar.Width) * 0.5f;
			this.cmp_channelingBar.Anchor(Control.VAnchorType.Bottom, 300f);
			this.cmp_channelingBar.Visible = false;
			this.cmp_channelingBar.TextfieldLabel.FontSize = 30;
			this.cmp_channelingBar.TextfieldLabel.TextColor = 16768374u;
			this.cmp_channelingBar.TextfieldLabel.Y = 14f;
			this.cmp_channelingBar.Label = "Channeling";
			this.cmp_channelingBar.MouseChildren = false;
			this.cmp_channelingBar.MouseEnabled = false;
			this.mc_interfaceHolder.AddChild(this.cmp_channelingBar);
			this.mc_debuffBar = new Sprite();
			this.mc_debuffBar.Name = "mc_debuffBar";
			// The debuff bar is two 465 by 15 rectangles stacked: an empty background and a fill
			// drawn on top, which is then desaturated.
			Sprite debuffBarEmpty = Draw.DrawRectangle(465f, 15f, 0u, null);
			debuffBarEmpty.Name = "mc_debuffBarEmpty";
			debuffBarEmpty.Width = 465f;
			debuffBarEmpty.Height = 15f;
			this.mc_debuffBar.AddChild(debuffBarEmpty);
			this.mc_debuffBarFill = Draw.DrawRectangle(465f, 15f, 13421772u, null);
			this.mc_debuffBarFill.Name = "mc_debuffBarFill";
			this.mc_debuffBarFill.Width = 465f;
			this.mc_debuffBarFill.Height = 15f;
			this.mc_debuffBar.AddChild(this.mc_debuffBarFill);
			Colorize.Desaturate(this.mc_debuffBarFill);
			// The 44 by 44 icon sits 60 units left of the bar's origin, outside the rectangles.
			this.mc_debuffIcon = new ImageLoaderBase(44f, 44f);
			this.mc_debuffIcon.Name = "mc_debuffIcon";
			this.mc_debuffIcon.X = -60f;
			this.mc_debuffIcon.Y = -10f;
			this.mc_debuffBar.AddChild(this.mc_debuffIcon);
			Sprite sprite2 = this.mc_debuffBar;
			// The bar is centered with the same formula as the channeling bar. It uses the debuff
			// bar's width as it stands after all three children have been added.
			sprite2.X = (Global.Master.Width - this.mc_debuffBar.Width) * 0.5f;
			// Placed 130 units below the channeling bar. It reads that bar's Y after its bottom
			// anchor was set, so this line has to stay after it.
			this.mc_debuffBar.Y = this.cmp_channelingBar.Y + 130f;
			this.mc_debuffBar.Visible = false;
			this.mc_interfaceHolder.AddChild(this.mc_debuffBar);
			// One channeling bar is shared by all three active skills. The attack button is not
			// given it.
			this.btn_skill1.AddChannelingProgressBar(this.cmp_channelingBar);
			this.btn_skill2.AddChannelingProgressBar(this.cmp_channelingBar);
			this.btn_skill3.AddChannelingProgressBar(this.cmp_channelingBar);
			BitmapBase channelingStroke = new BitmapBase(menuHeroInventory.xpBar_stoke);
			channelingStroke.Name = "mc_stroke";
			channelingStroke.X = -6f;
			channelingStroke.Y = -5f;
			channelingStroke.Width = 378f;
			channelingStroke.Height = 47f;
			// Inserting at index 0 puts the stroke behind the bar's existing background and fill.
			// It still moves with the bar.
			this.cmp_channelingBar.AddChildAt(channelingStroke, 0);
			this.btn_tacticalMode = new HUDTacticalButton();
			this.btn_tacticalMode.Name = "btn_tacticalMode";
			// The tactical button uses IphonexEdgeOffset, a third offset distinct from the input
			// and camera offsets.
			this.btn_tacticalMode.Anchor(Control.HAnchorType.Right, (float)(38 + this.IphonexEdgeOffset));
			this.btn_tacticalMode.Anchor(Control.VAnchorType.Top, 260f);
			this.btn_tacticalMode.Multitouch = InteractiveObject.MultitouchMode.Zone;
			this.mc_interfaceHolder.AddChild(this.btn_tacticalMode);
			this.btn_pause = new SimpleButton(uiFreemiumBar.icon_settings, true);
			this.btn_pause.Name = "btn_pause";
			this.btn_pause.Anchor(Control.HAnchorType.Right, 38f);
			this.btn_pause.Anchor(Control.VAnchorType.Top, 25f);
			this.btn_pause.Multitouch = InteractiveObject.MultitouchMode.Zone;
			this.mc_interfaceHolder.AddChild(this.btn_pause);
			this.mc_timerSeparator = new AssetBase(menuHUD.hud_timer_separator);
			this.mc_timerSeparator.Name = "mc_timerSeparator";
			// The separator is placed 70 units left of the pause button and vertically centered on
			// the pause button's Y. This relies on btn_pause having been anchored first.
			this.mc_timerSeparator.X = this.btn_pause.X - 70f;
			this.mc_timerSeparator.Y = this.btn_pause.Y - this.mc_timerSeparator.Height * 0.5f;
			this.mc_interfaceHolder.AddChild(this.mc_timerSeparator);
			this.tf_skillError = new FadingText();
			this.tf_skillError.Name = "tf_skillError";
			FadingText fadingText = this.tf_skillError;
			// The text box is the master width minus 1000, starting at half that gap. With 1920: X
			// = 460 and Width = 920, leaving 460 on each side.
			fadingText.X = (Global.Master.Width - 1000f) * 0.5f;
			this.tf_skillError.Y = 900f;
			FadingText fadingText2 = this.tf_skillError;
			fadingText2.Width = Global.Master.Width - 1000f;
			this.tf_skillError.FontName = "BebasNeue";
			this.tf_skillError.FontSize = 50;
			this.tf_skillError.TextColor = 16135477u;
			this.tf_skillError.MouseEnabled = false;
			this.mc_interfaceHolder.AddChild(this.tf_skillError);
			this.mc_warning = new Sprite();
			this.mc_warning.Name = "mc_warning";
			Sprite sprite3 = this.mc_warning;
			// The warning container sits at the horizontal center of the master area. Its
			// 1024-wide text starts at -512, so the text is centered on that point.
			sprite3.X = Global.Master.Center.X;
			this.mc_warning.Y = 310f;
			this.mc_warning.Visible = false;
			this.mc_warning.MouseEnabled = (this.mc_warning.MouseChildren = false);
			this.mc_interfaceHolder.AddChild(this.mc_warning);
			this.tf_warning = new TextBase();
			this.tf_warning.Name = "tf_warning";
			this.tf_warning.Width = 1024f;
			this.tf_warning.X = -512f;
			this.tf_warning.FontName = "BebasNeue";
			this.tf_warning.FontSize = 80;
			this.tf_warning.TextColor = 16135477u;
			this.tf_warning.Filters = TextColors.BasicShadow;
			this.mc_warning.AddChild(this.tf_warning);
			this.tf_timer = new TimerText();
			this.tf_timer.Name = "tf_timer";
			this.tf_timer.Delimiter = ":";
			this.tf_timer.Anchor(Control.HAnchorType.Right, 130f);
			this.tf_timer.Anchor(Control.VAnchorType.Top, 57f);
			this.tf_timer.Textfield.Width = 200f;
			this.tf_timer.Textfield.FontName = "BebasNeue";
			this.tf_timer.Textfield.FontSize = 50;
			this.tf_timer.Textfield.TextColor = 15396086u;
			this.tf_timer.Textfield.Align = TextFormatAlign.Right;
			this.tf_timer.Textfield.Filters = TextColors.LightBlueShadow;
			// The timer starts showing zero seconds, formatted the same way later updates are
			// expected to be.
			this.tf_timer.Textfield.Text = TextUtilities.FormatTime(Time.FromSeconds(0f), true);
			this.tf_timer.MouseEnabled = (this.tf_timer.MouseChildren = false);
			this.mc_interfaceHolder.AddChild(this.tf_timer);
			this.tf_fps = new TextBase();
			this.tf_fps.Name = "tf_fps";
			this.tf_fps.X = 100f;
			this.tf_fps.Y = 250f;
			this.tf_fps.Width = 400f;
			this.tf_fps.Height = 400f;
			this.tf_fps.FontName = "BebasNeue";
			this.tf_fps.FontSize = 80;
			this.tf_fps.TextColor = 15396086u;
			this.tf_fps.UseDefaultShadow = false;
			this.tf_fps.Text = "";
			// The FPS text starts empty and hidden. Mouse input is off, even though its multitouch
			// mode is General.
			this.tf_fps.Multitouch = InteractiveObject.MultitouchMode.General;
			this.tf_fps.Visible = false;
			this.tf_fps.MouseEnabled = false;
			this.mc_interfaceHolder.AddChild(this.tf_fps);
			this.mc_comboText = new HUDComboText();
			this.mc_comboText.Name = "mc_comboText";
			this.mc_comboText.Multitouch = InteractiveObject.MultitouchMode.Zone;
			// Anchors are set through properties here instead of Anchor calls, so UpdateLayout is
			// called explicitly to apply the paddings.
			this.mc_comboText.ScaleX = (this.mc_comboText.ScaleY = 0.7f);
			this.mc_comboText.HAnchor = Control.HAnchorType.Left;
			this.mc_comboText.VAnchor = Control.VAnchorType.Bottom;
			this.mc_comboText.VPadding = 400f;
			this.mc_comboText.HPadding = 380f;
			this.mc_comboText.UpdateLayout();
			// Percent is set to 1 before the combo text is added to the interface layer.
			this.mc_comboText.Percent = 1f;
			this.mc_interfaceHolder.AddChild(this.mc_comboText);
			// Off-screen indicators are looked up by the GameObject they track. Their display
			// objects go into mc_offScreenIndicatorsHolder created earlier.
			this._offScreenIndicators = new Dictionary<GameObject, HUDChampionOffScreenIndicator>();
			// The FPS toggle is added straight to the HUD, not the interface layer, so it draws
			// above everything created before it.
			this.btn_activeFPS = new PlaceholderButton(150f, 100f, 13853440u, 50, false);
			this.btn_activeFPS.Name = "btn_activeFPS";
			this.btn_activeFPS.Anchor(Control.HAnchorType.Right, 450f);
			this.btn_activeFPS.Anchor(Control.VAnchorType.Top, 250f);
			this.btn_activeFPS.Label = "FPS";
			this.btn_activeFPS.Multitouch = InteractiveObject.MultitouchMode.Zone;
			base.AddChild(this.btn_activeFPS);
			this.mc_characterIntro = new HUDCharacterIntro();
			this.mc_characterIntro.Name = "mc_characterIntro";
			this.mc_characterIntro.Visible = false;
			// When the intro finishes, control returns to CharacterIntroComplete.
			this.mc_characterIntro.OnComplete = new Action(this.CharacterIntroComplete);
			base.AddChild(this.mc_characterIntro);
			// A black full-master rectangle that starts fully transparent and hidden. Alpha and
			// visibility must both change before it shows.
			this.mc_blocker = Draw.DrawRectangle(Global.Master, 0u, null);
			this.mc_blocker.Name = "mc_blocker";
			this.mc_blocker.Alpha = 0f;
			this.mc_blocker.Visible = false;
			base.AddChild(this.mc_blocker);
			this.tf_encounterText = new TextBase();
			this.tf_encounterText.Name = "tf_encounterText";
			this.tf_encounterText.X = 500f;
			this.tf_encounterText.Y = 500f;
			TextBase textBase2 = this.tf_encounterText;
			// The encounter text is centered the same way as the skill error: a 500 margin on the
			// left and a width of master width minus 1000.
			textBase2.Width = Global.Master.Width - 1000f;
			this.tf_encounterText.FontName = "BebasNeue";
			this.tf_encounterText.FontSize = 80;
			this.tf_encounterText.TextColor = 15396086u;
			this.tf_encounterText.UseDefaultShadow = true;
			this.tf_encounterText.IsUpperCase = true;
			this.tf_encounterText.Visible = false;
			this.tf_encounterText.MouseEnabled = false;
			base.AddChild(this.tf_encounterText);
			// The skip button hides its background asset, so only its localized shadowed label is
			// visible. It also starts hidden.
			this.btn_skipTransition = new SimpleButton(commonButton.btn_large);
			this.btn_skipTransition.Name = "btn_skipTransition";
			this.btn_skipTransition.ScaleX = (this.btn_skipTransition.ScaleY = 0.75f);
			this.btn_skipTransition.Anchor(Control.HAnchorType.Right, (float)(25 + this.IphonexRightInputOffset));
			this.btn_skipTransition.Anchor(Control.VAnchorType.Top, 150f);
			this.btn_skipTransition.Textfield.UseDefaultShadow = true;
			this.btn_skipTransition.AssetBackground.Visible = false;
			this.btn_skipTransition.LabelID = "hud.hud_skip";
			this.btn_skipTransition.Visible = false;
			this.btn_skipTransition.Multitouch = InteractiveObject.MultitouchMode.Zone;
			this.btn_skipTransition.SfxTouchEnd = "sfx_ui_confirm";
			base.AddChild(this.btn_skipTransition);
			// The debug and disconnect buttons share the same placeholder style and left position,
			// 110 units apart vertically. Both start hidden.
			this.btn_debug = new PlaceholderButton(150f, 100f, 13853440u, 50, false);
			this.btn_debug.Name = "btn_debug";
			this.btn_debug.Anchor(Control.HAnchorType.Left, 700f);
			this.btn_debug.Anchor(Control.VAnchorType.Bottom, 70f);
			this.btn_debug.Label = "Debug";
			this.btn_debug.Multitouch = InteractiveObject.MultitouchMode.General;
			this.btn_debug.Visible = false;
			base.AddChild(this.btn_debug);
			this.btn_onlineDisconnect = new PlaceholderButton(150f, 100f, 13853440u, 50, false);
			this.btn_onlineDisconnect.Name = "btn_onlineDisconnect";
			this.btn_onlineDisconnect.Anchor(Control.HAnchorType.Left, 700f);
			this.btn_onlineDisconnect.Anchor(Control.VAnchorType.Bottom, 180f);
			this.btn_onlineDisconnect.Label = "Disconnect";
			this.btn_onlineDisconnect.Multitouch = InteractiveObject.MultitouchMode.General;
			this.btn_onlineDisconnect.Visible = false;
			base.AddChild(this.btn_onlineDisconnect);
			// Game-mode-specific UI is added once all common controls exist. It runs before the
			// lookup dictionaries and pools below are created.
			this.AddSpecificGameModeUIs();
			this._touchMap = new Dictionary<HUDTouchZone, InteractiveObject>();
			this._portraitsByChampion = new Dictionary<GameObject, HUDChampionPortrait>();
			this._debugTextByID = new Dictionary<string, TextBase>();
			this._healthBarsByGO = new Dictionary<GameObject, HUDHealthBar>();
			this._combatTextPool = new List<HUDCombatText>();
			// The combat text pool is pre-filled to 10 entries. It must exist before the health
			// bar pool, because every health bar receives this same list.
			while (this._combatTextPool.Count < 10)
			{
				this._combatTextPool.Add(new HUDCombatText());
			}
			// Ten health bars are pre-built. Each shares the combat text pool and the combat text
			// animation component cached at the start of Init.
			this._healthBarsPool = new List<HUDHealthBar>();
			while (this._healthBarsPool.Count < 10)
			{
				this._healthBarsPool.Add(new HUDHealthBar(this._combatTextPool, this._combatTextAnimationComponent));
			}
			// From here on, each ShowTimer event raised by the HUD component calls UpdateTimer.
			this._hudComponent.OnShowTimer += new HudComponent.ShowTimerDelegate(this.UpdateTimer);
			// Auto mode stays locked unless it is both available in this match and unlocked.
			// Either check failing locks the button.
			this.btn_autoMode.IsLocked = (!this._hudComponent.IsAutomodeAvailable || !this._hudComponent.IsAutomodeUnlocked());
			// These controls, and the alert found through Root, are registered as exception
			// targets with the tutorial bridge.
			TutorialBridgeRef.RegisterExceptionTarget(this.btn_debug);
			TutorialBridgeRef.RegisterExceptionTarget(this.btn_activeFPS);
			TutorialBridgeRef.RegisterExceptionTarget(this.btn_skipTransition);
			TutorialBridgeRef.RegisterExceptionTarget(this.mc_cancelZone);
			TutorialBridgeRef.RegisterExceptionTarget(this.mc_AILockZone);
			TutorialBridgeRef.RegisterExceptionTarget(this.Root.GetControl<GenericAlert>());
			// Each control is registered as a tutorial target under a string key. Only the
			// joystick gets a non-zero offset, -135 and 195.
			base.RegisterTutorialTarget("hud_btn_move", this.btn_move, -135f, 195f, null);
			base.RegisterTutorialTarget("hud_btn_attack", this.btn_attack, 0f, 0f, null);
			base.RegisterTutorialTarget("hud_btn_skill1", this.btn_skill1, 0f, 0f, null);
			base.RegisterTutorialTarget("hud_btn_skill2", this.btn_skill2, 0f, 0f, null);
			base.RegisterTutorialTarget("hud_btn_skill3", this.btn_skill3, 0f, 0f, null);
			base.RegisterTutorialTarget("hud_btn_pause", this.btn_pause, 0f, 0f, null);
			base.RegisterTutorialTarget("hud_btn_tactical", this.btn_tacticalMode, 0f, 0f, null);
			base.RegisterTutorialTarget("hud_btn_autoMode", this.btn_autoMode, 0f, 0f, null);
			base.RegisterTutorialTarget("hud_btn_slow", this.btn_slowMode, 0f, 0f, null);
			base.RegisterTutorialTarget("hud_list_champion", this.list_champions, 0f, 0f, null);
			base.RegisterTutorialTarget("hud_btn_potion", this.btn_potion, 0f, 0f, null);
			// The touch map lives on the Stage itself, not inside the HUD. Its alpha is set close
			// to zero, so it is nearly transparent.
			this.mc_touchMap = new Sprite();
			this.mc_touchMap.Name = "mc_touchMap";
			this.mc_touchMap.Alpha = 0.001f;
			base.Stage.AddChild(this.mc_touchMap);
			this.mc_mapBlocker = Draw.DrawRectangle(Global.Master, 0u, null);
			this.mc_mapBlocker.Name = "blocker";
			this.mc_touchMap.AddChild(this.mc_mapBlocker);
			// The blocker is first drawn at master size, then stretched to cover the full stage
			// with zero margins.
			PositionUtilities.SetFullScreen(this.mc_mapBlocker, base.Stage, 0f, 0f, 0f, 0f);
			// Every listed control is registered on the touch map. The four utility buttons at the
			// end pass true, and all others pass false.
			this.RegisterTouchMapTarget(this.btn_move, false);
			this.RegisterTouchMapTarget(this.btn_attack, false);
			this.RegisterTouchMapTarget(this.btn_skill1, false);
			this.RegisterTouchMapTarget(this.btn_skill2, false);
			this.RegisterTouchMapTarget(this.btn_skill3, false);
			this.RegisterTouchMapTarget(this.btn_pause, false);
			this.RegisterTouchMapTarget(this.btn_tacticalMode, false);
			this.RegisterTouchMapTarget(this.btn_autoMode, false);
			this.RegisterTouchMapTarget(this.btn_slowMode, false);
			this.RegisterTouchMapTarget(this.btn_potion, false);
			this.RegisterTouchMapTarget(this.mc_cancelZone, false);
			this.RegisterTouchMapTarget(this.btn_debug, true);
			this.RegisterTouchMapTarget(this.btn_onlineDisconnect, true);
			this.RegisterTouchMapTarget(this.btn_skipTransition, true);
			this.RegisterTouchMapTarget(this.btn_activeFPS, true);
		}
	}
}

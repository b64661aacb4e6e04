/*
 * Shows a full-screen level-up pop-up: the constructor builds a fixed display tree, assigning a
 * LevelUpVO fills the level number and reward list, and PlayAnimation runs a timed reveal.
 * PlayAnimation hides most layers and, after a short wait, PlaySignature1 schedules the background
 * fade, the level number, the rewards and the OK button at set delays and also starts a 3D effect
 * through PlayVFX. Every tween passes this pop-up as its CancellationToken, so Destroy can stop
 * all of them with one call. Init suspends notifications and Show pushes a sound snapshot; Hide
 * and Destroy resume notifications, and Hide pops the snapshot. The reward list asks for item data
 * on demand, and the handler reads it from the current LevelUpVO.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using System.ComponentModel;

using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Config;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Rewards;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.Sound;
using Ixtarex.Engine.UI.Flash;


namespace UserInterface.Controls.LevelUp
{
  public class LevelUpPopUp : PopUp, IVFXPlayable
  {
    /// <summary>
    /// Setting the value object refreshes the texts and the reward list at once, so it should be
    /// assigned before PlayAnimation, which reveals the list.
    /// </summary>
    public LevelUpVO LevelUpVO
    {
      get
      {
        return _levelUpVO;
      }

      set
      {
        _levelUpVO = value;
        // RefreshData returns early on null, so assigning null stores it but leaves the old level
        // and rewards on screen.
        RefreshData();
      }
    }

    /// <summary>
    /// Exposes the OK button so callers can see it, while the setter stays private.
    /// </summary>
    public SimpleButton CloseButton
    {
      get
          {
              return btn_confirm;
          }
        private set { btn_confirm = value; }
    }

    /// <summary>
    /// Lets a caller set the VFX manager in advance; otherwise PlayVFX and ReleaseVFX look it up
    /// lazily from the stage root.
    /// </summary>
    public VFXManager VfxManager
    {
      get { return _vfxManager; }
      set { _vfxManager = value; }
    }
    /// <summary>
    /// Delay settings grouped by Category attribute. PlaySignature1 reads the background-flash,
    /// reward and level delays, and each is counted from the moment PlaySignature1 runs, not from
    /// PlayAnimation.
    /// </summary>
    [Category("_DELAY_FOR_PARTICLE_")]
    public int _DELAY_FOR_PARTICLE_ { get; set;} = 200;
    [Category("_DELAY_FOR_RING_")]
    public int _DELAY_FOR_RING_ { get; set;} = 1800;
    [Category("_DELAY_FOR_CENTRE_FLASH_")]
    public int _DELAY_FOR_CENTRE_FLASH_ { get; set; } = 1000;
    [Category("_DELAY_FOR_BG_FLASH_")]
    public int _DELAY_FOR_BG_FLASH_ { get; set;  } = 250;
    [Category("_DELAY_FOR_REWARD_")]
    public int _DELAY_FOR_REWARD_ { get; set;  } = 1300;
    [Category("_DELAY_FOR_LEVEL_")]
    public int _DELAY_FOR_LEVEL_ { get; set; } = 1200;


    #region Private Properties
    private VFXManager _vfxManager;
    private BitmapBase mc_background;
    private BitmapBase mc_wings;

    private BitmapBase mc_rewardBg;
    private BitmapBase mc_rewardBgMid;
    private BitmapBase mc_rewardBgTop;

    private BitmapBase mc_ringBg;
    private BitmapBase mc_ring;

    private BitmapBase mc_centerFlash;

    private Sprite mc_centerFlashHolder;

    private Sprite mc_particleHolder;
    /// <summary>
    /// Particle sprites created by PlayParticle1 or PlayParticle2; PlayParticle1 treats a non-empty
    /// list as the signal to tear down instead of spawning.
    /// </summary>
    private List<BitmapBase> list_particles = new List<BitmapBase>();

    private Sprite mc_rewardHolder;
    private ScrollableListBase list_reward;

    private SimpleButton btn_confirm;

    private Sprite mc_levelUpLabelHolder;
    private Sprite mc_levelUpValueHolder;
    private Sprite mc_levelUpValueTopHolder;

    private TextBase tf_levelUpLabelBase;
    private TextBase tf_levelUpLabelTop;

    private TextBase tf_levelUpValueBase;
    /// <summary>
    /// Non-null while the centre-flash pulse is running; PlayCenterFlash uses it to switch between
    /// starting and stopping the effect.
    /// </summary>
    private TweenMax tween_centerFlash;
    private TextBase tf_levelUpValueTop;

    private TextBase tf_desc;
    private Sprite mc_btnHolder;

    /// <summary>
    /// Tweens driving the particles, kept in step with list_particles so both are cleared together.
    /// </summary>
    private List<TweenMax> list_tweens = new List<TweenMax>();

    private LevelUpVO _levelUpVO;

    /// <summary>
    /// Container for the 3D effect instances; ReleaseVFX empties it after giving the instances back
    /// to the manager.
    /// </summary>
    private WorldDisplay mc_vfxHolder = new WorldDisplay();
    /// <summary>
    /// Instances handed out by the VFX manager, kept so ReleaseVFX can return each one.
    /// </summary>
    private List<VFX> list_vfxInstances = new List<VFX>();
    #endregion
    
    public LevelUpPopUp() : base()
    {
      ViewId = "ui_levelup";

      mc_background = new BitmapBase(uiBackground.background_default);
      mc_background.Name = "mc_background";
      mc_background.MouseChildren = false;
      mc_background.MouseEnabled = false;
      // Inserted at index 0 of the pop-up itself, so the background sits under mc_content and
      // everything else.
      base.AddChildAt(mc_background, 0);

      //vfx
      mc_content.AddChild(mc_vfxHolder);
      mc_vfxHolder.Name = "mc_vfxHolder";

      // Children of mc_content are added in drawing order, lowest first: VFX holder, particles,
      // wings, ring layers, rewards, label, value and centre flash. The particle and centre-flash
      // holders share the point (Center.X, 470).
      mc_particleHolder = new Sprite();
      mc_particleHolder.X = Global.Master.Center.X;
      mc_particleHolder.Y = 470;
      mc_particleHolder.MouseChildren = false;
      mc_particleHolder.MouseEnabled = false;
      mc_content.AddChild(mc_particleHolder);

      mc_wings = new BitmapBase(menuLevelUp.levelup_wings);
      mc_wings.Center();
      mc_wings.X = Global.Master.Center.X;
      mc_wings.Y = Global.Master.Center.Y - 110;
      mc_wings.Name = "mc_wings";
      mc_wings.MouseChildren = false;
      mc_wings.MouseEnabled = false;
      mc_content.AddChild(mc_wings);

      mc_ringBg = new BitmapBase(menuLevelUp.levelup_vfx);
      mc_ringBg.Name = "mc_ringBg";
      mc_ringBg.Center();
      mc_ringBg.X = 1050;
      mc_ringBg.Y = 550;
      // Both ring layers start almost transparent; PlayRing resets their scale and alpha before
      // tweening them.
      mc_ringBg.Alpha = 0.01f;
      mc_ringBg.BlendMode = BlendMode.ADD;
      mc_content.AddChild(mc_ringBg);

      mc_ring = new BitmapBase(menuLevelUp.levelup_vfx);
      mc_ring.Name = "mc_ring";
      mc_ring.Center();
      mc_ring.X = 1050;
      mc_ring.Y = 550;
      mc_ring.Alpha = 0.01f;
      mc_ring.BlendMode = BlendMode.ADD;
      mc_content.AddChild(mc_ring);

      mc_rewardHolder = new Sprite();
      mc_rewardHolder.Name = "mc_rewardHolder";

      // Three copies of one reward background are stacked at the same spot; PlayReward later moves
      // two of them sideways and pulses their alpha at different rates to make a shimmer.
      mc_rewardBg = new BitmapBase(menuLevelUp.levelup_rewardsBg);
      mc_rewardBg.Center();
      mc_rewardBg.X = Global.Master.Center.X;
      mc_rewardBg.Y = 936;
      mc_rewardBg.Name = "mc_rewardBg";
      mc_rewardBg.MouseChildren = false;
      mc_rewardBg.MouseEnabled = false;
      mc_rewardHolder.AddChild(mc_rewardBg);

      mc_rewardBgMid = new BitmapBase(menuLevelUp.levelup_rewardsBg);
      mc_rewardBgMid.Center();
      mc_rewardBgMid.X = Global.Master.Center.X;
      mc_rewardBgMid.Y = 936;
      mc_rewardBgMid.Name = "mc_rewardBgMid";
      mc_rewardBgMid.MouseChildren = false;
      mc_rewardBgMid.MouseEnabled = false;
      mc_rewardHolder.AddChild(mc_rewardBgMid);

      mc_rewardBgTop = new BitmapBase(menuLevelUp.levelup_rewardsBg);
      mc_rewardBgTop.Center();
      mc_rewardBgTop.X = Global.Master.Center.X;
      mc_rewardBgTop.Y = 936;
      mc_rewardBgTop.Name = "mc_rewardBg";
      mc_rewardBgTop.MouseChildren = false;
      mc_rewardBgTop.MouseEnabled = false;
      mc_rewardHolder.AddChild(mc_rewardBgTop);

      Draw.DrawRectangle(-1, -100, 2, 350, 0);

      #region LevelLabelAnim
      tf_levelUpLabelBase = new TextBase();
      tf_levelUpLabelBase.Name = "tf_levelUpLabelBase";
      tf_levelUpLabelBase.FontName = "BebasNeue";
      tf_levelUpLabelBase.FontSize = 162;
      tf_levelUpLabelBase.TextColor = 12694764;
      tf_levelUpLabelBase.Filters = new Filter[1] { new GlowFilter(Color32.FromARGB(3434499820), 60, 30, 3) };
      // Each title text is half the screen wide and shifted left by half its width, so it is
      // centred on its holder's X. On a 1920-wide master it is 960 wide at X = -480.
      tf_levelUpLabelBase.Width = Global.Master.Width * 0.5f;
      tf_levelUpLabelBase.X = -0.5f * tf_levelUpLabelBase.Width;

      tf_levelUpLabelTop = new TextBase();
      tf_levelUpLabelTop.Name = "tf_levelUpLabelTop";
      tf_levelUpLabelTop.FontName = "BebasNeue";
      tf_levelUpLabelTop.FontSize = 162;
      tf_levelUpLabelTop.TextColor = 15396086;
      tf_levelUpLabelTop.Width = Global.Master.Width * 0.5f;
      tf_levelUpLabelTop.X = -0.5f * tf_levelUpLabelTop.Width;
      Sprite up = Draw.DrawRectangle(0, 0, tf_levelUpLabelTop.Width, 80, 0);
      up.X = tf_levelUpLabelTop.X;
      up.Y = 60;
      up.MouseEnabled = false;
      up.MouseChildren = false;
      #endregion

      #region LevelValueAnim
      tf_levelUpValueBase = new TextBase();
      tf_levelUpValueBase.Name = "tf_levelUpValueBase";
      tf_levelUpValueBase.FontName = "BebasNeue";
      tf_levelUpValueBase.FontSize = 200;
      tf_levelUpValueBase.TextColor = 12694764;
      tf_levelUpValueBase.Width = Global.Master.Width * 0.5f;
      // Uses the label's width, which was set from the same half-screen formula, so the value text
      // is centred the same way.
      tf_levelUpValueBase.X = -0.5f * tf_levelUpLabelBase.Width;
      tf_levelUpValueBase.Filters = new Filter[1] { new GlowFilter(Color32.FromARGB(3423773902), 40, 60, 3) };

      tf_levelUpValueTop = new TextBase();
      tf_levelUpValueTop.Name = "tf_levelUpValueTop";
      tf_levelUpValueTop.FontName = "BebasNeue";
      tf_levelUpValueTop.FontSize = 200;
      tf_levelUpValueTop.TextColor = 15396086;
      tf_levelUpValueTop.Width = Global.Master.Width * 0.5f;
      tf_levelUpValueTop.X = -0.5f * tf_levelUpLabelBase.Width;
      Sprite up2 = Draw.DrawRectangle(0, 0, tf_levelUpValueTop.Width, 80, 0);
      up2.X = tf_levelUpValueTop.X;
      up2.Y = 180;
      up2.MouseEnabled = false;
      up2.MouseChildren = false;

      #endregion
      tf_levelUpLabelBase.StringID = "menu.levelup_level_up_title";
      tf_levelUpLabelTop.StringID = "menu.levelup_level_up_title";
      mc_levelUpLabelHolder = new Sprite();
      mc_levelUpLabelHolder.MouseEnabled = false;
      mc_levelUpLabelHolder.MouseChildren = false;
      mc_levelUpLabelHolder.Name = "mc_levelUpLabelHolder";
      mc_levelUpLabelHolder.X = Global.Master.Center.X;
      mc_levelUpLabelHolder.Y = 165;
      mc_levelUpLabelHolder.AddChild(tf_levelUpLabelBase);
      mc_levelUpLabelHolder.AddChild(tf_levelUpLabelTop);
      mc_levelUpValueTopHolder = new Sprite();
      mc_levelUpValueTopHolder.MouseEnabled = false;
      mc_levelUpValueTopHolder.MouseChildren = false;
      mc_levelUpValueTopHolder.Name = "mc_levelUpValueTopHolder";
      mc_levelUpValueTopHolder.AddChild(tf_levelUpValueTop);

      mc_levelUpValueHolder = new Sprite();
      mc_levelUpValueHolder.MouseEnabled = false;
      mc_levelUpValueHolder.MouseChildren = false;
      mc_levelUpValueHolder.Name = "mc_levelUpValueHolder";
      mc_levelUpValueHolder.X = Global.Master.Center.X - 2; // Make sure that the number is in the middle
      mc_levelUpValueHolder.Y = 480;
      mc_levelUpValueHolder.AddChild(tf_levelUpValueBase);
      mc_levelUpValueHolder.AddChild(mc_levelUpValueTopHolder);

      // The horizontal list's viewport and content rectangles both match the reward background's
      // size, and its items are RewardPortrait views.
      list_reward = new ScrollableListBase(ListStrategies.Horizontal, typeof(RewardPortrait), new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, mc_rewardBg.Width, mc_rewardBg.Height), new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, mc_rewardBg.Width, mc_rewardBg.Height), 0.7f, 1, 0, 90, false, 0.1f, 0.1f, 0.75f, 20);
      list_reward.MouseEnabled = false;
      list_reward.MouseChildren = false;
      list_reward.Name = "list_reward";
      mc_rewardHolder.AddChild(list_reward);

      tf_desc = new TextBase();
      tf_desc.Name = "tf_desc";
      tf_desc.FontName = "BebasNeue";
      tf_desc.FontSize = 50;
      tf_desc.TextColor = 12694764;
      tf_desc.Width = Global.Master.Width * 0.5f;
      tf_desc.X = Global.Master.Center.X - 0.5f * tf_desc.Width;
      tf_desc.Y = 1000;

      mc_content.AddChild(mc_rewardHolder);
      mc_content.AddChild(mc_levelUpLabelHolder);
      mc_content.AddChild(mc_levelUpValueHolder);
      // Input is disabled for the whole content tree, which is why the button holder is added to
      // the pop-up directly and not to mc_content.
      mc_content.MouseEnabled = false;
      mc_content.MouseChildren = false;

      mc_centerFlash = new BitmapBase(menuLevelUp.levelup_spark_02);
      mc_centerFlash.Center();
      Colorize.SetColorMatrix(mc_centerFlash, 1, 1, 1);
      mc_centerFlash.Visible = false;

      mc_centerFlashHolder = new Sprite();
      mc_centerFlashHolder.Name = "mc_centerFlashHolder";
      mc_centerFlashHolder.X = Global.Master.Center.X;
      mc_centerFlashHolder.Y = 470;
      mc_centerFlashHolder.AddChild(mc_centerFlash);
      mc_content.AddChild(mc_centerFlashHolder);

      mc_btnHolder = new Sprite();
      mc_btnHolder.Name = "mc_btnHolder";
      // Sits outside mc_content so the OK button can still receive touches.
      AddChild(mc_btnHolder);

      btn_confirm = new SimpleButton(commonButton.btn_large_orange);
      btn_confirm.Name = "btn_confirm";
      btn_confirm.LabelID = "menu.common_btn_ok";
      btn_confirm.Textfield.Filters = TextColors.BasicShadow;
      btn_confirm.Textfield.FontSize = 70;
      btn_confirm.Textfield.Y = 65;
      btn_confirm.X = 1505;
      btn_confirm.Y = 975;
      btn_confirm.SfxTouchEnd = "sfx_ui_confirm";
      mc_btnHolder.AddChild(btn_confirm);

      mc_btnHolder.Visible = true;

      // The blocker is kept but made nearly invisible and not animated, so no visible dimming
      // layer appears under the pop-up.
      mc_blocker.Alpha = 0.0001f;
      AnimateBlocker = false;
      

      mc_content.Y = 50;
      // Subscribed here rather than in RegisterEventListeners; both UnregisterEventListeners and
      // Destroy detach it.
      list_reward.ItemData += RewardItemDataHandler;
      SFXShow = "sfx_ui_level-up_splash";
    }
    
    protected override void Init()
    {
      base.Init();

      // Suspends notifications under this pop-up's Name while it is up; Hide and Destroy resume
      // them with the same key.
      Root.GetBridge<NotificationBridge>().SuspendNotifications(Name);
    }

    protected override void Destroy()
    {
      // Stops every tween started with this pop-up as CancellationToken, including the endless
      // pulses and particle loops, before teardown.
      TweenMax.KillAllByCancelationToken(this);

      list_reward.ItemData -= RewardItemDataHandler;
      // Root can already be gone during teardown, hence the null-conditional; resuming here covers
      // a pop-up destroyed without Hide.
      Root?.GetBridge<NotificationBridge>().ResumeNotifications(Name);

      base.Destroy();


    }

    protected override void RegisterEventListeners()
    {
      base.RegisterEventListeners();
      // Only the button's touch handler is tied to the listener register and unregister cycle.
      btn_confirm.TouchEnd += ConfirmBtnTouchEndHandler;
    }

    protected override void UnregisterEventListeners()
    {
      base.UnregisterEventListeners();
        btn_confirm.TouchEnd -= ConfirmBtnTouchEndHandler;
      list_reward.ItemData -= RewardItemDataHandler;
    }

    public override void Show()
    {
      // Pushes the REWARDS sound snapshot before showing; Hide pops the same snapshot name.
      Root.GetBridge<SoundBridge>().PushSnapshot("REWARDS");
      base.Show();
    }

    public override void Hide()
    {
      base.Hide();
      // Resumes notifications and pops the snapshot after the base hide, using null-conditionals
      // in case Root is already detached.
      Root?.GetBridge<NotificationBridge>().ResumeNotifications(Name);
      Root?.GetBridge<SoundBridge>().PopSnapshot("REWARDS");
    }

    /// <summary>
    /// Fills each portrait the list asks for from the matching reward. ItemCount is set from
    /// Rewards.Count in RefreshData, so indices stay in range once a value object is assigned.
    /// </summary>
    private void RewardItemDataHandler(object sender, ListViewItemEventArgs e)
    {
      (e.DisplayItem as RewardPortrait).RewardVO = _levelUpVO.Rewards[e.ItemIndex];
    }

    private void ConfirmBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      // Hides first and then detaches from the parent if still attached, so the pop-up leaves the
      // display tree on confirm.
      Hide();
      if (Parent != null)
        Parent.RemoveChild(this);
    }

    public void PlayAnimation()
    {
      // Hides every layer the timeline later reveals, including the background and button, so each
      // can fade or pop in on its own schedule.
      mc_btnHolder.Visible = false;
      mc_rewardHolder.Visible = false;
      mc_levelUpLabelHolder.Visible = false;
      mc_levelUpValueHolder.Visible = false;
      mc_wings.Visible = false;
      mc_background.Visible = false;

      TweenDelegate test1 = (tween, param) =>
      {
        PlaySignature1();
      };

      // A tween on this pop-up with no animated properties acts only as an 80-unit timer before
      // PlaySignature1.
      TweenMax.To(this, 80, new { OnComplete = test1, CancellationToken = this });
    }

    /// <summary>
    /// Builds the reveal timeline from timer tweens that all start together. With the defaults and
    /// the 80 wait, the background starts at 330, the level at 1280, the rewards at 1380 and the
    /// button at 2980, counted from PlayAnimation.
    /// </summary>
    private void PlaySignature1()
    {
      TweenDelegate test2 = (tween, param) =>
      {
        PlayBackgroundFlash();
      };

      TweenDelegate test3 = (tween, param) =>
      {
        PlayReward();
      };

      TweenDelegate test4 = (tween, param) =>
      {
        PlayLevelFlash();
      };

      TweenDelegate test7 = (tween, param) =>
      {
        mc_btnHolder.Visible = true;
      };

      // These four timers run in parallel, so their order comes only from their delay values; the
      // 3D effect starts immediately and has a fixed position and scale.
      TweenMax.To(this, _DELAY_FOR_BG_FLASH_, new { OnComplete = test2, CancellationToken = this });
      TweenMax.To(this, _DELAY_FOR_REWARD_, new { OnComplete = test3, CancellationToken = this });
      TweenMax.To(this, _DELAY_FOR_LEVEL_, new { OnComplete = test4, CancellationToken = this });
      // The OK button appears last, after the other reveals have begun, so the player cannot close
      // the pop-up before the timeline is under way.
      TweenMax.To(this, 2900, new { OnComplete = test7, CancellationToken = this });

      //Play VFX
      PlayVFX("3d/VFX/menus/levelup/vfx_menus_level_up.bdae",1024,655,100);
    }

    /// <summary>
    /// Resets the ring, ring background and wings to a small starting state, then grows the ring to
    /// 1.5 scale and half alpha, and the ring background to 0.8 scale after a 100 delay.
    /// </summary>
    private void PlayRing()
    {
      mc_ringBg.Alpha = 0;
      mc_ringBg.ScaleX = 0.1f;
      mc_ringBg.ScaleY = 0.1f;

      mc_ring.ScaleX = 0.1f;
      mc_ring.ScaleY = 0.1f;
      mc_ring.Alpha = 0.1f;

      mc_wings.Visible = true;
      mc_wings.Alpha = 0;

      TweenMax.To(mc_ring, 500, new { ScaleX = 1.5f, ScaleY = 1.5f, Alpha = 0.5f, CancellationToken = this });
      TweenMax.To(mc_ringBg, 300, new { Delay = 100, ScaleX = 0.8f, ScaleY = 0.8f, Alpha = 0.25f, CancellationToken = this });
      TweenMax.To(mc_wings, 500, new { Delay = 200, ScaleX = 1.0f, ScaleY = 1.0f, CancellationToken = this });
    }

    /// <summary>
    /// Makes the background visible at zero alpha and fades it to 0.97 over 1000.
    /// </summary>
    private void PlayBackgroundFlash()
    {
      mc_background.Visible = true;
      mc_background.Alpha = 0;
      TweenMax.To(mc_background, 1000, new { Alpha = 0.97f, CancellationToken = this });
    }
    
    /// <summary>
    /// Works as a toggle: if particles exist it detaches them, kills their tweens, clears both
    /// lists and returns without spawning new ones.
    /// </summary>
    private void PlayParticle1()
    {
      if (list_particles.Count > 0)
      {
        foreach (BitmapBase b in list_particles)
        {
          if (b.Parent != null)
          {
            b.Parent.RemoveChild(b);
          }
        }
        list_particles.Clear();

        foreach (TweenMax t in list_tweens)
        {
          t.Kill();
        }

        list_particles.Clear();
        list_tweens.Clear();
        return;
      }

      {
        // Spawns 100 sparks of each of two bitmaps, 200 in all, each with a random start delay
        // between 100 and 1000.
        int layers = 100;
        System.Random rd = new System.Random();
        for (int i = 0; i < layers; i++)
        {
          BitmapBase it = new BitmapBase(menuLevelUp.levelup_spark_02);
          it.Center();
          it.ScaleX = 0.1f;
          it.ScaleY = 0.1f;
          it.Alpha = 0;

          list_particles.Add(it);
          mc_particleHolder.AddChild(it);
          // Repeat -1 loops each spark tween without end, so the sparks run until a second call
          // tears them down or Destroy cancels them by token. The upper bitmap's Bezier Y is
          // picked from -110 to 20 and the lower one's from 70 to 200.
          TweenMax tween = TweenMax.To(it, 1000, new { Delay = rd.Next(100, 1000), Alpha = 1f, RotationZ = 180, ScaleX = 1.5f, ScaleY = 1.5f, blur = 0.1f, glow = 0.5f, repeatDelay = 0.3f, Bezier = new { X = rd.Next(400, 800), Y = rd.Next(-110, 20), Alpha = 3.0f }, Repeat = -1, CancellationToken = this });
          list_tweens.Add(tween);
        }

        for (int i = 0; i < layers; i++)
        {
          BitmapBase it = new BitmapBase(menuLevelUp.levelup_spark_01);
          it.Center();
          it.ScaleX = 0.1f;
          it.ScaleY = 0.1f;
          it.Alpha = 0;
          list_particles.Add(it);
          mc_particleHolder.AddChild(it);
          TweenMax tween = TweenMax.To(it, 1000, new { Delay = rd.Next(100, 1000), Alpha = 1f, RotationZ = 180, ScaleX = 1.5f, ScaleY = 1.5f, blur = 0.1f, glow = 0.5f, repeatDelay = 0.3f, Bezier = new { X = rd.Next(400, 800), Y = rd.Next(70, 200), Alpha = 3.0f }, Repeat = -1, CancellationToken = this });
          list_tweens.Add(tween);
        }
      }
    }

    /// <summary>
    /// Clears any earlier particles like PlayParticle1, but then always spawns a fresh set of 200
    /// one-shot sparks, so repeated calls restart the burst instead of toggling it.
    /// </summary>
    private void PlayParticle2()
    {
      if (list_particles.Count > 0)
      {
        foreach (BitmapBase b in list_particles)
        {
          if (b.Parent != null)
          {
            b.Parent.RemoveChild(b);
          }
        }
        list_particles.Clear();

        foreach (TweenMax t in list_tweens)
        {
          t.Kill();
        }

        list_particles.Clear();
        list_tweens.Clear();
      }
      {
        int layers = 100;
        System.Random rd = new System.Random();
        // Sparks are not parented when created: the tween's OnStart adds each one to the holder,
        // clearing its filters, and OnComplete removes it, so each is on screen only while it
        // animates.
        TweenDelegate removeCircle = (targetTween, param) =>
        {
          mc_particleHolder.RemoveChild((targetTween.Target as DisplayObject));
        };

        TweenDelegate addCircle = (targetTween, param) =>
        {
          mc_particleHolder.AddChild((targetTween.Target as DisplayObject));
          (targetTween.Target as DisplayObject).Filters = new Filter[0];
        };

        for (int i = 0; i < layers; i++)
        {
          BitmapBase it = new BitmapBase(menuLevelUp.levelup_spark_02);
          it.Center();
          it.ScaleX = 0.4f;
          it.ScaleY = 0.4f;
          it.Alpha = 0.3f;

          list_particles.Add(it);

          // A From tween starts at the listed values (scale 2.25, alpha 1) and animates back to
          // the values set above (scale 0.4, alpha 0.3). No Repeat is given, so each spark plays
          // once.
          TweenMax tween = TweenMax.From(it, 700, new { Delay = rd.Next(50, 900), Alpha = 1f, RotationZ = 180, ScaleX = 2.25f, ScaleY = 2.25f, blur = 0.2f, glow = 0.5f, repeatDelay = 1.3f, Bezier = new { X = rd.Next(400, 600), Y = rd.Next(-110, 20), Alpha = 3.0f }, OnStart = addCircle, OnComplete = removeCircle, CancellationToken = this });
          list_tweens.Add(tween);
        }

        for (int i = 0; i < layers; i++)
        {
          BitmapBase it = new BitmapBase(menuLevelUp.levelup_spark_01);
          it.Center();
          it.ScaleX = 0.4f;
          it.ScaleY = 0.4f;
          it.Alpha = 0.3f;
          list_particles.Add(it);

          TweenMax tween = TweenMax.From(it, 700, new { Delay = rd.Next(50, 900), Alpha = 1f, RotationZ = 180, ScaleX = 2.25f, ScaleY = 2.25f, blur = 0.2f, glow = 0.5f, repeatDelay = 1.3f, Bezier = new { X = rd.Next(400, 600), Y = rd.Next(70, 200), Alpha = 3.0f }, OnStart = addCircle, OnComplete = removeCircle, CancellationToken = this });
          list_tweens.Add(tween);
        }
      }
    }

    /// <summary>
    /// Acts as a toggle: while a pulse is running, a call stops it, hides the flash and returns;
    /// otherwise it starts a new pulse.
    /// </summary>
    private void PlayCenterFlash()
    {
      if (tween_centerFlash != null)
      {
        tween_centerFlash.Kill();
        tween_centerFlash = null;
        mc_centerFlash.Visible = false;
        return;
      }

      // Runs when the holder's growth finishes, so the pulse lasts only as long as that 1000
      // tween; it then clears the field so the next call starts fresh.
      TweenDelegate returnToIdle = (tween, param) =>
      {

        tween_centerFlash.Kill();
        tween_centerFlash = null;
        mc_centerFlash.Visible = false;

      };

      mc_centerFlash.Visible = true;
      mc_centerFlash.Alpha = 0.6f;

      mc_centerFlash.ScaleX = 1.5f;
      mc_centerFlash.ScaleY = 1.5f;
      // Endless yoyo pulse on the flash bitmap, kept in tween_centerFlash so it can be killed
      // explicitly.
      tween_centerFlash = TweenMax.To(mc_centerFlash, 100, new { Delay = 3.0f, scale = 2f, Repeat = -1, UseYoyo = true, CancellationToken = this });

      mc_centerFlashHolder.ScaleX = 0.8f;
      mc_centerFlashHolder.ScaleY = 0.8f;
      // Grows the holder from 0.8 to 2.5 over 1000; its completion triggers returnToIdle.
      TweenMax.To(mc_centerFlashHolder, 1000, new { ScaleX = 2.5f, ScaleY = 2.5f, OnComplete = returnToIdle, CancellationToken = this });
    }

    /// <summary>
    /// Fades the reward area in over 1000 while the three background copies pulse without end, then
    /// asks each visible portrait to play its own animation.
    /// </summary>
    private void PlayReward()
    {
      mc_rewardHolder.Alpha = 0;
      mc_rewardHolder.Visible = true;

      // Offsets the middle and top copies sideways from the centred base copy so their glows
      // overlap but do not line up.
      mc_rewardBgMid.X = 1000;
      mc_rewardBgTop.X = 1048;


      mc_rewardBg.Alpha = 0;
      mc_rewardBgMid.Alpha = 0.75f;
      mc_rewardBgTop.Alpha = 0;

      // The periods 2100, 1500 and 900 differ, and the middle copy fades out while the other two
      // fade in, so the combined glow keeps changing instead of blinking together.
      TweenMax.To(mc_rewardBg, 2100, new { Alpha = 0.75f, Repeat = -1, UseYoyo = true, CancellationToken = this });
      TweenMax.To(mc_rewardBgMid, 1500, new { Alpha = 0f, Repeat = -1, UseYoyo = true, CancellationToken = this });
      TweenMax.To(mc_rewardBgTop, 900, new { Alpha = 0.75f, Repeat = -1, UseYoyo = true, CancellationToken = this });

      TweenMax.To(mc_rewardHolder, 1000, new { Alpha = 1, CancellationToken = this });
      // GetItemByDataIndex can return null for data indices without a display item, and those
      // entries are skipped.
      for (int i = 0; i < list_reward.ItemCount; i++)
      {
        var child = (list_reward.GetItemByDataIndex(i) as RewardPortrait);
        if (child != null)
        {
          child.PlayAnimation(Root.VfxManager);
        }
      }
    }

    /// <summary>
    /// Reveals the title and the number, then pops the number's top layer in from four times its
    /// size with a Back ease-out over 250.
    /// </summary>
    private void PlayLevelFlash()
    {
      mc_levelUpLabelHolder.Visible = true;
      mc_levelUpValueHolder.Visible = true;
      TweenMax.From(mc_levelUpValueTopHolder, 250, new { ScaleX = 4f, ScaleY = 4f, Ease = new EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Back.EaseOut), CancellationToken = this });
    }

    /// <summary>
    /// Writes the level into both stacked value texts and sizes and places the reward list for the
    /// current value object.
    /// </summary>
    private void RefreshData()
    {
      if (_levelUpVO == null)
        return;
      tf_levelUpValueBase.Text = _levelUpVO.CurrentLevel.ToString();
      tf_levelUpValueTop.Text = _levelUpVO.CurrentLevel.ToString();
      list_reward.ItemCount = _levelUpVO.Rewards.Count;
      // Centres the list assuming 175 per reward: with 4 rewards its left edge sits 350 left of
      // screen centre.
      list_reward.X = Global.Master.Center.X - 175 * _levelUpVO.Rewards.Count * 0.5f;
      list_reward.Y = 845;
      tf_desc.Text = _levelUpVO.Description;
    }

    /// <summary>
    /// Releases earlier instances first, so only one set of effects from this pop-up is alive at a
    /// time. The manager is resolved in this order: the stored field, then the argument, then the
    /// root found by name on the stage.
    /// </summary>
    public void PlayVFX(string filename, float posX = 0, float posY = 0, float scale = 100, float rotationX = 0, float rotationY = 0, VFXManager vfxManager = null)
    {
      ReleaseVFX();

      // A manager already stored wins over the argument, so the parameter only matters on the
      // first successful resolution.
      if (_vfxManager == null)
      {
        if (vfxManager == null)
        {
          var root = Stage?.GetChildByName(Global.RootName) as RootManager;
          _vfxManager = root?.VfxManager;
        }
        else
        {
          _vfxManager = vfxManager;
        }
      }

      // If no manager can be found, nothing plays and the call returns quietly.
      if (_vfxManager != null)
      {
        // Instances use AUTO release mode and do not loop, so each effect plays once; rotation and
        // scale come from the arguments.
        VFX vfx = _vfxManager.GetInstance(filename, VFXManager.ReleaseMode.AUTO);
        vfx.Name = "mc_instance";
        vfx.UniformScale = scale;
        vfx.Loop = false;
        vfx.X = posX;
        vfx.Y = posY;
        vfx.RotationX = rotationX;
        vfx.RotationY = rotationY;
        mc_vfxHolder.AddChild(vfx);

        // Tracked so the next PlayVFX or ReleaseVFX can hand the instance back to the manager.
        list_vfxInstances.Add(vfx);
      }
    }
    /// <summary>
    /// Also tries the stage lookup when no manager is set; if none is found, the tracked list and
    /// the holder's children are left as they are.
    /// </summary>
    public void ReleaseVFX()
    {
      if (_vfxManager == null)
      {
        var root = Stage?.GetChildByName(Global.RootName) as RootManager;
        _vfxManager = root?.VfxManager;
      }
      // Returns every tracked instance to the manager, then clears the list and removes all
      // children of the VFX holder.
      if (_vfxManager != null)
      {
        foreach (VFX instance in list_vfxInstances)
        {
          _vfxManager.ReleaseInstance(instance);
        }

        list_vfxInstances.Clear();
        (mc_vfxHolder as WorldDisplay).RemoveAllChildren();
      }
    }
  }
}

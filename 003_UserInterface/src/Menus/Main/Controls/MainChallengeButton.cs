/*
 * Builds a main-menu challenge panel as a sprite tree: mc_holder wraps mc_content (background,
 * texts, VFX holder, hit zone) together with the go and claim buttons and a red-dot news icon.
 * Text is bound by string IDs, and HasUnclaimedChallange switches between the go and claim buttons
 * while starting or stopping a looping 3D effect and a shine animation. Touch events on mc_content
 * drive scale tweens on mc_holder, so the whole panel, buttons included, shrinks on press and
 * hover, grows on release and returns to rest on touch out. VFX instances come from a VFXManager,
 * are tracked in a list and are handed back in ReleaseVFX, which Dispose also calls.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.Tutorial;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.Main.Controls
{
  public class MainChallengeButton : Sprite, IHasRedDot, IVFXPlayable
  {
    /// <summary>
    /// Forwards to tf_label's StringID; the text field holds the value, so nothing is stored here.
    /// </summary>
    public string LabelID
    {
      get
      {
        return tf_label.StringID;
      }
      set
      {
        tf_label.StringID = value;
      }
    }
    public string DescriptionID
    {
      get
      {
        return tf_description.StringID;
      }
      set
      {
        tf_description.StringID = value;
      }
    }
    public string ChallengeStringID
    {
      get
      {
        return tf_challenge.StringID;
      }
      set
      {
        tf_challenge.StringID = value;
      }
    }
    /// <summary>
    /// The setter only swaps the reference that HasUnclaimedChallange reads; it does not add the
    /// new button to the display list.
    /// </summary>
    public SimpleButton GoButton
    {
      get
      {
        return btn_go;
      }
      set
      {
        btn_go = value;
      }
    }
    public SimpleButton ClaimButton
    {
      get
      {
        return btn_claim;
      }
      set
      {
        btn_claim = value;
      }
    }
    /// <summary>
    /// Exposes mc_hitzone, the nearly transparent rectangle covering the background, under the name
    /// ChallengeButton.
    /// </summary>
    public Sprite ChallengeButton
    {
      get
      {
        return mc_hitzone;
      }
      set
      {
        mc_hitzone = value;
      }
    }
    /// <summary>
    /// Claim-button visibility doubles as the flag. Setting true shows claim, hides go and calls
    /// PlayVFX(), which clears earlier instances before starting new ones; setting false does the
    /// reverse and releases the VFX. Both buttons start hidden, so neither appears until this is
    /// set once.
    /// </summary>
    public bool HasUnclaimedChallange
    {
      get
      {
        return btn_claim.Visible;
      }
      set
      {
        btn_claim.Visible = value;
        btn_go.Visible = !value;
        if (value)
        {
          PlayVFX();
        }
        else
        {
          ReleaseVFX();
        }
      }
    }
    /// <summary>
    /// Acts only on a real change, so setting the same value again neither restarts nor releases
    /// the icon's animation.
    /// </summary>
    public bool ShowRedDot
    {
      get
      {
        return mc_news.Visible;
      }
      set
      {
        if (mc_news.Visible != value)
        {
          mc_news.Visible = value;
          if (mc_news.Visible)
          {
            mc_news.PlayAnimation();
          }
          else
          {
            mc_news.ReleaseAnimation();
          }
        }
      }
    }

    // IHasRedDot
    public Rectangle? AnimationBounds { get; set; }
    public NewsIcon AssetRedDot
    {
      get
      {
        return mc_news;
      }
      set
      {
        mc_news = value;
      }
    }
    // IVFXPlayable
    public VFXManager VfxManager
    {
      get
      {
        return _vfxManager;
      }
      set
      {
        _vfxManager = value;
      }
    }

    // animation properties
    public int PressAnimationDuration { get; set; } = 200;
    public int ReleaseAnimationDuration { get; set; } = 80;
    public int OverAnimationDuration { get; set; } = 200;
    public int OutAnimationDuration { get; set; } = 80;

    /// <summary>
    /// Press shrinks mc_holder to 95% and release grows it to 105%; these values also feed the
    /// centring offsets in PressAnimation and ReleaseAnimation.
    /// </summary>
    public float PressAnimationScale { get; set; } = 0.95f;
    public float ReleaseAnimationScale { get; set; } = 1.05f;

    /// <summary>
    /// The press, release, over and out handles are killed and cleared before a new tween starts,
    /// so only one of them drives mc_holder at a time.
    /// </summary>
    protected ITween tween_press;
    protected ITween tween_release;
    protected ITween tween_over;
    protected ITween tween_out;
    protected ITween tween_tap;

    /// <summary>
    /// Cached once PlayVFX resolves it; a later vfxManager argument does not replace it.
    /// </summary>
    protected VFXManager _vfxManager;

    private Sprite mc_holder;
    private SimpleButton btn_go;
    private SimpleButton btn_claim;

    private Sprite mc_hitzone;
    private NewsIcon mc_news;

    private Sprite mc_background;
    private Sprite mc_content;

    private TextBase tf_label;
    private TextBase tf_description;
    private TextBase tf_challenge;

    private SpriteSheetAnimation mc_frameAnimation;
    private BitmapBase mc_challengeFrame;

    private WorldDisplay mc_vfxHolder;

    private TutorialHighlight mc_pulse;

    /// <summary>
    /// Instances added by PlayVFX, kept so ReleaseVFX can hand each one back to the manager.
    /// </summary>
    private List<VFX> list_vfxInstances = new List<VFX>();

    public MainChallengeButton()
    {
      // mc_holder is the node the touch tweens scale and move; everything else sits under it so it
      // animates as one.
      mc_holder = new Sprite();
      mc_holder.Name = "mc_holder";
      AddChild(mc_holder);

      mc_content = new Sprite();
      mc_content.Name = "mc_content";
      mc_holder.AddChild(mc_content);

      /////////
      // holder for the visible assets
      /////////
      mc_background = new BitmapBase(Assets.menuMain.main_frame_mission);
      mc_background.Name = "mc_background";
      mc_content.AddChild(mc_background);

      mc_vfxHolder = new WorldDisplay();
      mc_vfxHolder.Name = "mc_vfxHolder";
      mc_vfxHolder.ScaleX = 0.96f;
      mc_vfxHolder.ScaleY = 0.93f;
      mc_vfxHolder.X = 293;
      mc_vfxHolder.Y = 201;
      mc_content.AddChild(mc_vfxHolder);

      tf_description = new TextBase();
      tf_description.Name = "tf_description";
      tf_description.MouseEnabled = false;
      tf_description.X = 20;
      tf_description.Y = 200;
      // X 20 with width background minus 40 leaves a 20-unit margin each side; a 480-wide
      // background gives a 440-wide field spanning 20 to 460.
      tf_description.Width = mc_background.Width - 40;
      tf_description.FontName = "Roboto";
      tf_description.FontSize = 30;
      tf_description.Multiline = true;
      tf_description.AntiSpillType = AntiSpillType.AntiSpillOff;
      mc_content.AddChild(tf_description);

      tf_label = new TextBase();
      tf_label.Name = "tf_label";
      tf_label.MouseEnabled = false;
      tf_label.X = 20;
      tf_label.Y = 86;
      tf_label.Width = mc_background.Width - 40;
      tf_label.FontName = "BebasNeue";
      tf_label.FontSize = 80;
      tf_label.TextColor = 0xEAECF6;
      tf_label.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0xFFD56F2D), 50, 50, 1, false) };
      mc_content.AddChild(tf_label);

      mc_challengeFrame = new BitmapBase(Assets.menuMain.main_frame_missions);
      mc_challengeFrame.Name = "mc_challengeFrame";
      mc_challengeFrame.MouseEnabled = false;
      mc_challengeFrame.MouseChildren = false;
      mc_challengeFrame.X = 10;
      mc_challengeFrame.Y = 270;
      mc_content.AddChild(mc_challengeFrame);

      tf_challenge = new TextBase();
      tf_challenge.Name = "tf_challenge";
      tf_challenge.MouseEnabled = false;
      tf_challenge.X = 45;
      tf_challenge.Y = 282;
      tf_challenge.Width = 394;
      tf_challenge.Height = 70;
      tf_challenge.FontName = "Roboto";
      tf_challenge.FontSize = 30;
      tf_challenge.TextColor = 0xEAECF6;
      tf_challenge.Leading = -5;
      // Starts hidden and this class never makes it visible, so setting ChallengeStringID alone
      // does not show it.
      tf_challenge.Visible = false;
      tf_challenge.Multiline = true;
      tf_challenge.AntiSpillType = AntiSpillType.AntiSpillOff;
      mc_content.AddChild(tf_challenge);

      /////////
      // hit zone
      /////////
      mc_hitzone = Draw.DrawRectangle(mc_background.GetBounds(this));
      mc_hitzone.Name = "mc_hitzone";
      mc_hitzone.Alpha = 0.001f;
      mc_content.AddChild(mc_hitzone);

      btn_go = new SimpleButton(Assets.commonButton.btn_large);
      btn_go.Name = "btn_go";
      // Half the background width puts the button at the background's horizontal midpoint.
      btn_go.X = mc_background.Width * 0.5f;
      btn_go.ScaleX = 0.85f;
      btn_go.ScaleY = 0.85f;
      btn_go.Y = 325;
      btn_go.LabelID = "menu.common_btn_go";
      btn_go.Textfield.Filters = TextColors.BasicShadow;
      btn_go.SfxTouchEnd = "sfx_ui_confirm";
      // Stays hidden until HasUnclaimedChallange is first set.
      btn_go.Visible = false;
      mc_holder.AddChild(btn_go);

      btn_claim = new SimpleButton(Assets.commonButton.btn_large_orange, true, 0.74f);
      btn_claim.Name = "btn_claim";
      btn_claim.X = mc_background.Width * 0.5f;
      btn_claim.ScaleX = 0.85f;
      btn_claim.ScaleY = 0.85f;
      btn_claim.AssetBackground.ScaleX = 0.8f;
      btn_claim.AssetBackground.ScaleY = 0.8f;
      btn_claim.AssetBackground.X = -210;
      btn_claim.AssetBackground.Y = -52;
      btn_claim.Y = 325;
      btn_claim.Visible = false;
      btn_claim.LabelID = "menu.common_btn_claim";
      btn_claim.Textfield.Filters = TextColors.BasicShadow;
      btn_claim.SfxTouchEnd = "sfx_ui_confirm";

      // shine anim
      mc_frameAnimation = new SpriteSheetAnimation(Assets.commonButton.fx_menu_collect_button, 2, 4, 50);
      mc_frameAnimation.Name = "mc_vfx";
      mc_frameAnimation.ScaleX = 6.5f;
      mc_frameAnimation.ScaleY = 6f;
      mc_frameAnimation.X = -210;
      mc_frameAnimation.Y = -97;
      mc_frameAnimation.Alpha = 0.9f;
      btn_claim.Content.AddChild(mc_frameAnimation);
      mc_holder.AddChild(btn_claim);

      mc_news = new NewsIcon(NewsIconType.New);
      mc_news.Name = "icon_news";
      mc_news.X = 450;
      mc_news.Y = 285;
      mc_news.ScaleX = 1.5f;
      mc_news.ScaleY = 1.5f;
      mc_news.Visible = false;
      mc_news.MouseChildren = false;
      mc_news.MouseEnabled = false;
      mc_holder.AddChild(mc_news);

      // Only mc_content carries these handlers; each maps a touch phase to one of the scale tweens
      // on mc_holder.
      mc_content.TouchBegin += MainChallengeButton_TouchBegin;
      mc_content.TouchEnd += MainChallengeButton_TouchEnd;
      mc_content.TouchOver += MainChallengeButton_TouchOver;
      mc_content.TouchOut += MainChallengeButton_TouchOut;

      // Leaves mc_holder at position 0,0 and scale 1 before first display.
      ResetAnimation();
    }

    public override void Dispose()
    {
      // ReleaseVFX hands the instances back through the root manager found via Stage and stops the
      // shine; ResetAnimation then kills running tweens and restores the holder, and the touch
      // handlers are detached last.
      ReleaseVFX();
      base.Dispose();
      ResetAnimation();

      mc_content.TouchBegin -= MainChallengeButton_TouchBegin;
      mc_content.TouchEnd -= MainChallengeButton_TouchEnd;
      mc_content.TouchOver -= MainChallengeButton_TouchOver;
      mc_content.TouchOut -= MainChallengeButton_TouchOut;
    }

    public void PlayVFX()
    {
      // Clears earlier instances first, so repeated calls leave one gradient effect instead of
      // stacking entries in list_vfxInstances.
      ReleaseVFX();
      PlayVFX("3d/VFX/menus/main/vfx_menus_main_missions_gradient.bdae", 0f, 0f);
      mc_frameAnimation.Play();
    }
    public void PlayVFX(string filename, float posX = 0, float posY = 0, float scale = 100f, float rotationX = 0, float rotationY = 0, VFXManager vfxManager = null)
    {
      // Resolution order: an already cached manager wins, then the argument, then the RootManager
      // found by name on the Stage. With no Stage and no argument it stays null.
      if (_vfxManager == null)
      {
        if (vfxManager == null)
        {
          RootManager rootMng = (RootManager)Stage?.GetChildByName(Global.RootName);
          _vfxManager = rootMng?.VfxManager;
        }
        else
        {
          _vfxManager = vfxManager;
        }
      }

      // Without a manager the call plays nothing and adds nothing to the list.
      if (_vfxManager != null)
      {
        VFX mcvfxExplosion = _vfxManager.GetInstance(filename, VFXManager.ReleaseMode.RELEASE_ON_STOP);
        mcvfxExplosion.Name = "mc_instance";
        mcvfxExplosion.UniformScale = scale;
        mcvfxExplosion.Loop = true;
        mcvfxExplosion.X = posX;
        mcvfxExplosion.Y = posY;
        mcvfxExplosion.RotationX = rotationX;
        mcvfxExplosion.RotationY = rotationY;
        mc_vfxHolder.AddChild(mcvfxExplosion);
        list_vfxInstances.Add(mcvfxExplosion);
      }
    }
    public void ReleaseVFX()
    {
      // Returns instances to the root manager's VfxManager, looked up again here rather than read
      // from _vfxManager. When Stage or the root manager is missing, the list and holder are left
      // as they are.
      if (Stage != null)
      {
        RootManager rootMng = (RootManager)Stage.GetChildByName(Global.RootName);
        if (rootMng != null)
        {
          foreach (VFX l_vfx in list_vfxInstances)
          {
            rootMng.VfxManager.ReleaseInstance(l_vfx);
          }
          list_vfxInstances.Clear();

          mc_vfxHolder.RemoveAllChildren();
        }
      }
      // Runs even when nothing was released, so the shine animation stops either way.
      mc_frameAnimation.Stop();
    }

    /// <summary>
    /// Kills the press, release, over and out tweens and restores mc_holder to 0,0 and scale 1;
    /// used by the constructor and Dispose.
    /// </summary>
    protected virtual void ResetAnimation()
    {
      if (tween_press != null)
      {
        tween_press.Kill();
        tween_press = null;
      }

      if (tween_release != null)
      {
        tween_release.Kill();
        tween_release = null;
      }

      if (tween_over != null)
      {
        tween_over.Kill();
        tween_over = null;
      }

      if (tween_out != null)
      {
        tween_out.Kill();
        tween_out = null;
      }

      mc_holder.X = mc_holder.Y = 0;
      mc_holder.ScaleX = mc_holder.ScaleY = 1;
    }
    protected void PressAnimation()
    {
      if (tween_press != null)
      {
        tween_press.Kill();
      }
      tween_press = null;

      if (tween_release != null)
      {
        tween_release.Kill();
      }
      tween_release = null;

      if (tween_out != null)
      {
        tween_out.Kill();
      }
      tween_out = null;

      if (tween_over != null)
      {
        tween_over.Kill();
      }
      tween_over = null;

      // Snapping to scale 1 first makes Width and Height below the unscaled size, so the offset
      // does not depend on where an interrupted tween left the holder.
      mc_holder.ScaleX = 1;
      mc_holder.ScaleY = 1;

      mc_holder.X = 1;
      mc_holder.Y = 1;
      // AnimationBounds, when set, replaces the measured holder bounds in the offset.
      Rectangle button_bounds = AnimationBounds.HasValue ? AnimationBounds.Value : mc_holder.GetBounds(this);
      float value_ScaleX = PressAnimationScale;
      float value_ScaleY = PressAnimationScale;
      // Moves the holder by half the lost size so it shrinks about its centre; a 500-wide holder
      // with Left 0 at scale 0.95 gives (500 + 0) * 0.05 * 0.5 = 12.5 to the right.
      float value_MoveToX = (mc_holder.Width + button_bounds.Left * 2) * (1 - PressAnimationScale) * 0.5f;
      float value_MoveToY = (mc_holder.Height + button_bounds.Top * 2) * (1 - PressAnimationScale) * 0.5f;
      // Clearing the field on completion marks the press tween as finished.
      TweenDelegate param_onComplete = delegate (ITween pTween, object pParam)
      {
        tween_press = null;
      };
      tween_press = TweenMax.To(mc_holder, PressAnimationDuration, new
      {
        ScaleX = value_ScaleX,
        ScaleY = value_ScaleY,
        MoveToX = value_MoveToX,
        MoveToY = value_MoveToY,
        OnComplete = param_onComplete
      });
    }
    protected void ReleaseAnimation()
    {
      if (tween_release != null)
      {
        tween_release.Kill();
      }
      tween_release = null;

      if (tween_press != null)
      {
        tween_press.Kill();
      }
      tween_press = null;

      if (tween_out != null)
      {
        tween_out.Kill();
      }
      tween_out = null;

      if (tween_over != null)
      {
        tween_over.Kill();
      }
      tween_over = null;

      mc_holder.ScaleX = 1;
      mc_holder.ScaleY = 1;

      mc_holder.X = 1;
      mc_holder.Y = 1;
      Rectangle button_bounds = AnimationBounds.HasValue ? AnimationBounds.Value : mc_holder.GetBounds(this);
      float value_ScaleX = ReleaseAnimationScale;
      float value_ScaleY = ReleaseAnimationScale;
      // With scale above 1 the factor turns negative; the same 500-wide holder at 1.05 gives 500 *
      // -0.05 * 0.5 = -12.5, moving left as it grows so the centre stays put.
      float value_MoveToX = (mc_holder.Width + button_bounds.Left * 2) * (1 - value_ScaleX) * 0.5f;
      float value_MoveToY = (mc_holder.Height + button_bounds.Top * 2) * (1 - value_ScaleY) * 0.5f;

      TweenDelegate param_onComplete = delegate (ITween pTween, object pParam)
      {
        tween_release = null;
      };

      // Ends at ReleaseAnimationScale, not 1; mc_holder keeps that scale until OutAnimation or
      // ResetAnimation runs.
      tween_release = TweenMax.To(mc_holder, ReleaseAnimationDuration, new
      {
        ScaleX = value_ScaleX,
        ScaleY = value_ScaleY,
        MoveToX = value_MoveToX,
        MoveToY = value_MoveToY,
        OnComplete = param_onComplete
      });
    }
    protected void OverAnimation()
    {
      // Hover reuses the press tween, so it takes PressAnimationDuration and PressAnimationScale.
      PressAnimation();
    }
    protected void OutAnimation()
    {
      if (tween_release != null)
      {
        tween_release.Kill();
      }
      tween_release = null;

      if (tween_press != null)
      {
        tween_press.Kill();
      }
      tween_press = null;

      if (tween_out != null)
      {
        tween_out.Kill();
      }
      tween_out = null;

      if (tween_over != null)
      {
        tween_over.Kill();
      }
      tween_over = null;

      // Tweens back to scale 1 at 0,0 from wherever the holder is, without the snap the other
      // tweens do; with no OnComplete, tween_out stays set until the next animation kills it.
      tween_out = TweenMax.To(mc_holder, OutAnimationDuration, new
      {
        ScaleX = 1,
        ScaleY = 1,
        MoveToX = 0,
        MoveToY = 0
      });
    }

    private void MainChallengeButton_TouchOut(Object sender, TouchEventArgs touchEvent)
    {
      OutAnimation();
    }

    private void MainChallengeButton_TouchOver(Object sender, TouchEventArgs touchEvent)
    {
      OverAnimation();
    }

    /// <summary>
    /// Touch end plays the grow tween rather than a return to scale 1.
    /// </summary>
    private void MainChallengeButton_TouchEnd(Object sender, TouchEventArgs touchEvent)
    {
      ReleaseAnimation();
    }

    private void MainChallengeButton_TouchBegin(Object sender, TouchEventArgs touchEvent)
    {
      PressAnimation();
    }

    public void DisplayPulse()
    {
      var root = DisplayObjectUtilities.GetRoot(this);
      // A null root makes the comparison false, so the pulse is still shown.
      if (root?.GetBridge<TutorialBridge>().IsTutorialRunning == true)
      {
        return;
      }

      // Bounds are in this sprite's space, so the highlight, added as a direct child, lands at the
      // claim button's centre.
      var zone = btn_claim.GetBounds(this);
      var middle = zone.Center;

      mc_pulse = new TutorialHighlight();
      mc_pulse.Name = "mc_pulse";
      mc_pulse.X = middle.X;
      mc_pulse.Y = middle.Y;
      AddChild(mc_pulse);
      mc_pulse.Show();
    }

    public void RemovePulse()
    {
      // Does nothing when no pulse is shown.
      if (mc_pulse != null)
      {
        RemoveChild(mc_pulse);
        mc_pulse = null;
      }
    }
  }
}

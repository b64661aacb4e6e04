/*
 * Shows one strength row in the gacha result. A holder sprite carries the background frame, a
 * selection frame, a VFX holder, a hint button, a label and a tinted icon. Callers set Strength,
 * and optionally StrengthData, then call RefreshDisplay. That fills images and text and, when
 * given a root with a VFX manager, adds a looping effect for high or amazing quality. Animate or
 * AnimateVertical then tweens the holder in. RefreshDisplay stores the manager, and ClearVfxs
 * reuses it on each refresh and when the item leaves the stage.
 */
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using Game;
using System;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Animation.Easing;

namespace UserInterface.Menus.Gacha.Controls
{
    public class GachaResultStrenghtItem : Sprite
    {
        VFXManager VfxManager;
        Sprite mc_holder;
        BitmapBase mc_icon;
        TextBase tf_label;
        SimpleButton btn_hint;
        WorldDisplay mc_vfxHolder;
        BitmapBase mc_background;
        NineSliceBase mc_selected;

        public StrengthData StrengthData
        {
            get;
            set;
        }

        public HeroStrength Strength
        {
            get;
            set;
        }

        /// <summary>
        /// Selection is stored as the item's own MouseEnabled being false. Setting true turns off
        /// input on the item and the hint button and shows the selection frame; setting false
        /// restores both.
        /// </summary>
        public bool IsSelected
        {
            get { return !MouseEnabled; }
            set
            {
                btn_hint.MouseEnabled = MouseEnabled = !value;
                mc_selected.Visible = value;
            }
        }

        public GachaResultStrenghtItem()
        {
            mc_holder = new Sprite();
            mc_holder.Name = "mc_holder";
            AddChild(mc_holder);

            mc_background = new BitmapBase();
            mc_background.Name = "mc_background";
            mc_holder.AddChild(mc_background);

            mc_vfxHolder = new WorldDisplay();
            mc_vfxHolder.Name = "mc_vfxHolder";
            mc_vfxHolder.X = 343;
            mc_vfxHolder.Y = 50;
            mc_holder.AddChild(mc_vfxHolder);

            // Inserted at index 0, so the selection frame sits behind the background and every
            // other holder child.
            mc_selected = new NineSliceBase(menuHeroInventory.rating_frame_selected, 754, 169, 2);
            mc_selected.Name = "mc_selected";
            mc_selected.X = -34;
            mc_selected.Y = -34;
            mc_selected.Visible = false;
            mc_holder.AddChildAt(mc_selected, 0);

            btn_hint = new SimpleButton(commonButton.button_help, true);
            btn_hint.Name = "btn_hint";
            btn_hint.X = 634;
            btn_hint.Y = 50;
            btn_hint.SetDisabledStateMethod = null;
            mc_holder.AddChild(btn_hint);

            tf_label = new TextBase();
            tf_label.Name = "tf_label";
            tf_label.X = 134;
            tf_label.Y = 50;
            tf_label.Width = 448;
            tf_label.FontName = "BebasNeue";
            tf_label.FontSize = 50;
            tf_label.Align = TextFormatAlign.Left;
            mc_holder.AddChild(tf_label);

            mc_icon = new BitmapBase();
            mc_icon.Name = "mc_icon";
            mc_icon.X = 54;
            mc_icon.Y = 50;
            mc_holder.AddChild(mc_icon);

            // The holder starts hidden and shifted left by the item's current width, ready for
            // Animate to slide it in.
            ResetAnimState();
            RemovedFromStage += RemovedFromStageHandler;
        }

        void RemovedFromStageHandler(object sender, EventArgs e)
        {
            ClearVfxs();
        }

        void ResetAnimState()
        {
            mc_holder.Alpha = 0;
            mc_holder.X = -Width;
        }

        /// <summary>
        /// Tweens the holder from the state set by ResetAnimState back to x 0 and full alpha, with
        /// an exponential ease-in after the given delay.
        /// </summary>
        public void Animate(int delay)
        {
            TweenLite.To(mc_holder, 465, new TweenLiteArgs(
                x: 0,
                alpha: 1,
                delay: delay,
                ease: Exponential.EaseIn));
        }

        /// <summary>
        /// Sets its own starting state, 40 below the rest position with x at 0, so it does not
        /// depend on ResetAnimState.
        /// </summary>
        public void AnimateVertical(int delay)
        {
            mc_holder.Alpha = 0;
            mc_holder.X = 0;
            mc_holder.Y = 40;
            TweenLite.To(mc_holder, 465, new TweenLiteArgs(
                y: 0,
                alpha: 1,
                delay: delay));
        }

        /// <summary>
        /// Passing resetAnimation false leaves the holder's position and alpha untouched, for
        /// refreshing a row that is already shown. Without a root, no effect is created.
        /// </summary>
        public void RefreshDisplay(RootManager root = null, bool resetAnimation = true)
        {
            if (resetAnimation)
            {
                ResetAnimState();
            }

            mc_background.Img = Strength.FrameImagePath;

            mc_icon.Img = Strength.IconImagePath;
            Colorize.Tint(mc_icon, HeroStrength.QualityColors[Strength.Quality]);
            mc_icon.Center();

            // A null StrengthData counts as false. Only when adjectives are enabled and the
            // quality reaches MinShownQualityType does the label combine the quality and tag
            // strings; otherwise it shows the tag alone.
            if ((StrengthData?.UseAdjective ?? false) && Strength.Quality >= StrengthData.MinShownQualityType)
            {
                tf_label.Text = LocalizationManager.ParseStringID("championinfo.strength_syntax", Strength.QualityStrId, Strength.TagStrId);
            }
            else
            {
                tf_label.StringID = Strength.TagStrId;
            }

            // Runs before VfxManager is reassigned, so existing effects are released to the
            // manager that created them.
            ClearVfxs();
            var changes_vfx_path = GetVfxByQuality();

            VfxManager = root?.VfxManager;
            // Nothing is spawned when no root or manager is given, or when the quality has no
            // effect path.
            if (VfxManager!=null && !string.IsNullOrEmpty(changes_vfx_path))
            {
                // With manual release, the instance stays until ClearVfxs hands it back through
                // ReleaseInstance.
                var instance = root.VfxManager.GetInstance(changes_vfx_path, VFXManager.ReleaseMode.MANUAL);
                instance.Name = "mc_instance";
                instance.UniformScale = 92;
                instance.Loop = true;
                instance.X = 0;
                instance.Y = 0;
                instance.RotationX = 0;
                instance.RotationY = 0;
                mc_vfxHolder.AddChild(instance);
            }
        }

        /// <summary>
        /// Only QUALITY_HIGH and QUALITY_AMAZING map to an effect; every other quality returns
        /// null, which RefreshDisplay treats as no effect.
        /// </summary>
        string GetVfxByQuality()
        {
            if (Strength.Quality == QualityType.QUALITY_HIGH)
            {
                return "3d/VFX/menus/gacha/vfx_menus_gacha_result_strength_purple.bdae";
            }
            else if (Strength.Quality == QualityType.QUALITY_AMAZING)
            {
                return "3d/VFX/menus/gacha/vfx_menus_gacha_result_strength_orange.bdae";
            }
            return null;
        }

        /// <summary>
        /// Returns each VFX child to the stored manager, then detaches every child. Non-VFX
        /// children are removed without release.
        /// </summary>
        void ClearVfxs()
        {
            for (int i = 0; i < mc_vfxHolder.NumChildren; i++)
            {
                var child = mc_vfxHolder.GetChildAt(i);
                if (child is VFX)
                {
                    VfxManager.ReleaseInstance(child as VFX);
                }
            }
            mc_vfxHolder.RemoveAllChildren();
        }
    }
}

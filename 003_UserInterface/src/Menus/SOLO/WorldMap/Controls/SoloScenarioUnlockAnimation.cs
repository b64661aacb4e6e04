/*
 * Plays the unlock animation for a solo scenario item on the world map, then hands the item back
 * to a caller-supplied callback. The constructor shows the item's disabled background and adds a
 * particle holder, centred on the lock icon, to the given container. PlayAnimation schedules
 * staggered empty tweens whose completions fire the lock flash, background flash and glow wipe in
 * turn. A final tween tears everything down and invokes the callback. Every tween is created with
 * the int.MinValue tag, so a single KillAllByTag call stops all of them at once.
 */
namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
    using System;
    using System.Collections.Generic;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using UserInterface.Components;
    using UserInterface.Utilities;
    using Ixtarex.Engine.UI.Flash.Filters;
    using static Ixtarex.Engine.UI.Animation.Tween;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Aspects;

    using Ixtarex.Engine.UI.Animation.Easing;

    public class SoloScenarioUnlockAnimation : Sprite
    {
        /// <summary>
        /// Set by PlayAnimation and cleared after its one invocation in OnAllAnimationComplete, so
        /// a repeated completion call does not notify the caller twice.
        /// </summary>
        Action<SoloScenarioItem> OnAnimationComplete;

        /// <summary>
        /// Display object that receives the particle holder and exploded lock pieces; it is removed
        /// from its parent when the sequence ends.
        /// </summary>
        Sprite mc_container;

        SoloScenarioItem mc_source;

        /// <summary>
        /// Particles and their tweens are kept so ClearParticles can detach and stop a previous
        /// burst before a new one starts.
        /// </summary>
        List<BitmapBase> list_particles;
        List<TweenMax> list_tweens;

        Sprite mc_particleHolder;

        BitmapBase mc_glow;

        public SoloScenarioUnlockAnimation(SoloScenarioItem source, Sprite container)
            : base()
        {
            this.mc_source = source;
            this.mc_container = container;

            this.mc_source.AssetDisabledBG.Visible = true;

            mc_particleHolder = new Sprite();
            mc_particleHolder.Name = "mc_particleHolder";
            // Bounds are taken in the container's coordinate space, because the holder is a child
            // of the container rather than of the item.
            var bounds = mc_source.AssetLock.GetBounds(mc_container);
            mc_particleHolder.X = bounds.Center.X;
            mc_particleHolder.Y = bounds.Center.Y;
            mc_container.AddChild(mc_particleHolder);

            list_particles = new List<BitmapBase>();
            list_tweens = new List<TweenMax>();
        }

        public void PlayAnimation(Action<SoloScenarioItem> callback)
        {
            this.OnAnimationComplete = callback;

            // These tweens animate no property and only act as timers; each OnComplete fires its
            // step after the given duration, so the steps run in the order 400, 800, 1000, then
            // 1500.
            TweenMax.To(this, 400, new { OnComplete = (TweenDelegate)((tween, param) => { PlayLockIconFlash(); }) }, int.MinValue);
            TweenMax.To(this, 800, new { OnComplete = (TweenDelegate)((tween, param) => { PlayBackgroundFlash(); }) }, int.MinValue);
            TweenMax.To(this, 1000, new { OnComplete = (TweenDelegate)((tween, param) => { PlayBackgroundWipe(); }) }, int.MinValue);
            // Placed last so the wipe, created at 1000, exists before cleanup removes it.
            TweenMax.To(this, 1500, new { OnComplete = new TweenDelegate(OnAllAnimationComplete) }, int.MinValue);
        }

        void OnAllAnimationComplete(ITween tween, System.Object param)
        {
            // Stops every tween started by this class, including any still running from the steps
            // above, before the display objects are detached.
            TweenMax.KillAllByTag(int.MinValue);
            mc_glow.Parent?.RemoveChild(mc_glow);
            mc_container.Parent?.RemoveChild(mc_container);
            OnAnimationComplete?.Invoke(mc_source);
            OnAnimationComplete = null;
        }

        private void PlayShake()
        {
            // The original lock position is captured once, so each jitter is an offset from the
            // rest position rather than cumulative drift.
            Random rand = new Random();
            BitmapBase mc_lock = mc_source.AssetLock as BitmapBase;
            var iniX = mc_lock.X;
            var iniY = mc_lock.Y;
            TweenMax.To(mc_lock, 800, new { Ease = (EaseDelegate)Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseOut, OnUpdate = (TweenDelegate)((targetTween, param) =>
             {
                 // Random.Next excludes its upper bound, so n runs from -5 to 4 and the scale from
                 // 1.025 (n = -5) down to 0.98 (n = 4); X jitters by -10..9 and Y by -5..4.
                 var thresold = rand.Next(-5, 5) * 0.01f * 0.5f;
                 mc_lock.ScaleX = 1f - thresold;
                 mc_lock.ScaleY = 1f - thresold;
                 mc_lock.X = iniX + rand.Next(-10, 10);
                 mc_lock.Y = iniY + rand.Next(-5, 5);
             }) }, int.MinValue);
        }

        private void PlayLockIconFlash()
        {
            // Fades the lock to 45% opacity while pushing its colour offset to 1 over 800.
            TweenMax.To(mc_source.AssetLock as BitmapBase, 800, new { Alpha = 0.45f, colorOffset = 1 }, int.MinValue);
        }

        private void PlayBackgroundWipe()
        {
            // The glow is a huge, tilted streak (30 by 20 scale, 12 degrees) clipped by the item's
            // mask, so only the part over the item shows as it sweeps across.
            mc_glow = new BitmapBase(Assets.commonMisc.line_glow_small);
            mc_glow.Name = "mc_glow";
            mc_glow.Center();
            mc_glow.ScaleX = 30;
            mc_glow.ScaleY = 20;
            mc_glow.RotationZ = 12f;

            Colorize.Tint(mc_glow, 0xFFFFFF, 50);
            mc_glow.Mask = mc_source.AssetMask;
            mc_glow.X = -400;
            mc_glow.Y = 570;
            mc_glow.Alpha = 0.5f;
            mc_source.AddChild(mc_glow);
            // The slide to X = 800 finishes in 500 while the height collapses to zero over 600, so
            // the streak thins out just after crossing; the second tween then detaches it.
            TweenMax.To(mc_glow, 500, new { X = 800 }, int.MinValue);
            TweenMax.To(mc_glow, 600, new { ScaleY = 0, OnComplete = (TweenDelegate)((tween, param) => { mc_source.RemoveChild(mc_glow); }) }, int.MinValue);
        }

        private void PlayBackgroundFlash()
        {
            var mc_line = mc_source.AssetDisabledBG;
            var mc_container = mc_source.AssetHolder;
            // Tweens the disabled background's horizontal blur to zero over 300.
            TweenMax.To(mc_line, 300, new { blurX = 0 }, int.MinValue);
        }

        private void PlayExplosion()
        {
            var mc_lock = mc_source.AssetLock as BitmapBase;
            if (mc_lock != null)
            {
                if (mc_source.GetChildByName("mc_parts") != null)
                {
                    mc_source.RemoveChild(mc_source.GetChildByName("mc_parts"));
                }

                // An 8 by 8 grid gives 128 triangular pieces, two per cell.
                var parts = BreakItAsParts(mc_lock.Bitmap, 8, 8);
                Colorize.Brightness(parts, 30);
                var index = mc_source.GetChildIndex(mc_lock);
                var bounds = mc_lock.GetBounds(mc_container);
                parts.X = bounds.X;
                parts.Y = bounds.Y;
                // The clamp keeps the insertion index inside the container's child range: for
                // example, a lock at index 5 in a container holding 3 children is inserted at
                // index 2.
                mc_container.AddChildAt(parts, Math.Min(index, mc_container.NumChildren - 1));
                // The intact lock is hidden so only the pieces are seen flying apart.
                mc_lock.Visible = false;
            }
        }

        private void PlayParticle()
        {
            if (list_particles.Count > 0)
            {
                ClearParticles();
            }

            // 150 sparks are built in one pass; each is added to the holder only when its delayed
            // tween actually starts.
            int casting = 150;
            Random randomGen = new Random();
            for (int i = 0; i < casting; i++)
            {
                BitmapBase particle = new BitmapBase(Assets.menuLevelUp.levelup_spark_02);
                particle.Center();
                particle.ScaleX = 0.4f;
                particle.ScaleY = 0.4f;
                particle.Alpha = 0.3f;
                particle.X = randomGen.Next(-64, 64);
                particle.Y = randomGen.Next(-128, 128);
                list_particles.Add(particle);

                // From animates from these values back to the ones set above, so each spark starts
                // large (scale 4), opaque and far out, for example X between -819.2 and 818.4, and
                // converges to a small, faint point near the holder within 400 after a delay of 0
                // to 899.
                TweenMax particleTween = TweenMax.From(particle, 400, new
                {
                    Delay = randomGen.Next(0, 900),
                    Alpha = 1f,
                    X = randomGen.Next(-1024, 1024) * 0.8f,
                    Y = randomGen.Next(-577, 577) * 0.9f,
                    ScaleX = 4f,
                    ScaleY = 4f,

                    rotation = 180,
                    colorOffset = 0.4f,
                    Brightness = 0.5f,
                    saturation = 1.3f,
                    Ease = (EaseDelegate)Sine.EaseOut,
                    OnStart = (TweenDelegate)((targetTween, param) =>
                    {
                        mc_particleHolder.AddChild(targetTween.Target);
                        // Filters on the spark are reset to an empty array as it becomes visible.
                        targetTween.Target.Filters = new Filter[0];
                    }),
                    OnComplete = (TweenDelegate)((targetTween, param) =>
                    {
                        mc_particleHolder.RemoveChild(targetTween.Target);
                    })
                }, int.MinValue);
                list_tweens.Add(particleTween);
            }
        }

        /// <summary>
        /// Detaches any sparks still on screen and kills their tweens, so an interrupted burst
        /// leaves no orphaned objects or running tweens.
        /// </summary>
        private void ClearParticles()
        {
            foreach (var item in list_particles)
            {
                if (item.Parent != null)
                {
                    item.Parent.RemoveChild(item);
                }
            }
            list_particles.Clear();

            foreach (var item in list_tweens)
            {
                item.Kill();
            }
            list_particles.Clear();
            list_tweens.Clear();
        }

        /// <summary>
        /// Splits the bitmap into a vertexX by vertexY grid and each cell into two triangles,
        /// returning a non-interactive container named mc_parts whose pieces spin, grow and fade.
        /// </summary>
        private Sprite BreakItAsParts(Bitmap source, int vertexX, int vertexY)
        {
            var container = new Sprite();
            container.Name = "mc_parts";
            container.MouseChildren = false;
            container.MouseEnabled = false;
            var subContainer = new Sprite();
            subContainer.Name = "mc_container";

            var randomGen = new Random();
            // Shared by every piece and by the sub-container: it stops the finished tween and
            // detaches its target, so pieces clean themselves up and the sub-container goes after
            // 2000.
            TweenDelegate onAnimationComplete = (tween, param) =>
            {
                tween.Kill();
                tween.Target.Parent?.RemoveChild(tween.Target);
            };

            // Cell size as a float, so a 100-pixel-wide bitmap split 8 ways gives 12.5-pixel cells
            // without rounding gaps.
            float partWidth = (float)source.BitmapData.Width / vertexX;
            float partHeight = (float)source.BitmapData.Height / vertexY;
            float x, y;

            // Each piece is drawn centred on its own origin (see GenerateParticle), shifted left
            // and up by half a cell; offsetting the sub-container by half a cell puts the pieces
            // back over the original image.
            subContainer.X = partWidth * 0.5f;
            subContainer.Y = partHeight * 0.5f;
            for (int i = 0; i < vertexX; i++)
            {
                for (int j = 0; j < vertexY; j++)
                {
                    x = partWidth * i;
                    y = partHeight * j;

                    Sprite piecesA = GenerateParticle(source, string.Format("mc_part_{0}_{1}_A", i, j), x, y, partWidth, partHeight, true);
                    // The flips about Y and X repeat twice with yoyo, so each piece tumbles back
                    // and forth while the main tween scales it to 5 and fades it to 0.2.
                    TweenMax.To(piecesA, randomGen.Next(500, 1000), new { rotationY = 359, Repeat = 2, UseYoyo = true }, int.MinValue);
                    TweenMax.To(piecesA, randomGen.Next(300, 500), new { rotationX = 359, Repeat = 2, UseYoyo = true }, int.MinValue);
                    TweenMax.To(piecesA, 600, new { OnComplete = onAnimationComplete, Delay = randomGen.Next(30, 100), ScaleX = 5f, ScaleY = 5f, Alpha = 0.2f, Ease = (EaseDelegate)Exponential.EaseOut, rotation = new { rotation = randomGen.Next(500, 900), value = randomGen.Next(0, 359), velocity = 3f } }, int.MinValue);
                    subContainer.AddChild(piecesA);

                    Sprite piecesB = GenerateParticle(source, string.Format("mc_part_{0}_{1}_B", i, j), x, y, partWidth, partHeight, false);
                    TweenMax.To(piecesB, randomGen.Next(500, 1000), new { rotationY = 359, Repeat = 2, UseYoyo = true }, int.MinValue);
                    TweenMax.To(piecesB, randomGen.Next(300, 500), new { rotationX = 359, Repeat = 2, UseYoyo = true }, int.MinValue);
                    TweenMax.To(piecesB, 600, new { OnComplete = onAnimationComplete, Delay = randomGen.Next(30, 100), ScaleX = 5f, ScaleY = 5f, Alpha = 0.2f, Ease = (EaseDelegate)Exponential.EaseOut, rotation = new { rotation = randomGen.Next(500, 900), value = randomGen.Next(0, 359), velocity = 3f } }, int.MinValue);
                    subContainer.AddChild(piecesB);
                }
            }
            TweenMax.To(subContainer, 2000, new { OnComplete = onAnimationComplete }, int.MinValue);
            container.AddChild(subContainer);
            return container;
        }

        /// <summary>
        /// The translation by (-x, -y) makes the non-repeating bitmap fill sample the cell at (x,
        /// y) into the canvas's local origin.
        /// </summary>
        private Sprite GenerateParticle(Bitmap source, string name, float x, float y, float width, float height, bool isTop = true)
        {
            var transformMatrix = Matrix.ScaleRotationTranslationMatrix(new Ixtarex.Engine.UI.Flash.Geom.Vector3(1, 1, 1), new Ixtarex.Engine.UI.Flash.Geom.Vector3(0, 0, 0), new Ixtarex.Engine.UI.Flash.Geom.Vector3(-x, -y, 0));
            Sprite mc_particle = new Sprite();
            mc_particle.Name = name;
            Sprite mc_part = new Sprite();
            mc_part.Name = "mc_canvas";
            Graphics g = mc_part.Graphics;
            g.BeginBitmapFill(source.BitmapData, transformMatrix, false);
            // The two triangles share the cell's diagonal from (width, 0) to (0, height): the top
            // one keeps the upper-left corner and the other keeps the lower-right corner, so
            // together they cover the cell.
            if (isTop)
            {
                g.MoveTo(0, 0);
                g.LineTo(width, 0);
                g.LineTo(0, height);
            }
            else
            {
                g.MoveTo(width, 0);
                g.LineTo(width, height);
                g.LineTo(0, height);
            }
            g.EndFill();
            mc_particle.X = x;
            mc_particle.Y = y;
            mc_particle.AddChild(mc_part);
            // Centring the canvas on the particle's origin lets rotation and scaling pivot around
            // the middle of the cell instead of its corner.
            mc_part.X = width * -0.5f;
            mc_part.Y = height * -0.5f;
            return mc_particle;
        }

        /// <summary>
        /// Adapters with the TweenDelegate signature, so the effect methods can be used as tween
        /// callbacks; the tween and parameter are ignored.
        /// </summary>
        void OnParticleTween(ITween tween, System.Object param)
        {
            PlayParticle();
        }

        void OnExplosionTween(ITween tween, System.Object param)
        {
            PlayExplosion();
        }

        void OnShakeTween(ITween tween, System.Object param)
        {
            PlayShake();
        }
    }
}

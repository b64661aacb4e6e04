/*
 * Manages a full-screen stack of background layers and shows at most one image layer at a time.
 * Init builds the layers once: a see-through sprite with two stripes, a default image loaded
 * without waiting, an empty loading-hint image and, last, a VFX holder. SetBackground picks the
 * visible layers and loads the hint image the first time it is needed. PlayVFX and ReleaseVFX own
 * the single looping effect, which SetBackground switches on only for the default and hint types.
 */
using System.Threading;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using global::UserInterface.Components;
using UserInterface;
using UserInterface.Assets;
using UserInterface.Config;

namespace UserInterface.Controls.Background
{
    public class Background : UserInterface.Components.ContainerBase
    {
        /// <summary>
        /// Shifts the see-through layer up by this amount, so the bottom stripe at local Y 1347
        /// sits at 1347 - 192 = 1155 in this container.
        /// </summary>
        public const float BackgroundOffset = 192;

        /// <summary>
        /// Set before any await in SetBackground, so it reports the requested type even if that
        /// call is cancelled partway through.
        /// </summary>
        public BackgroundType BackgroundType { get; set; }

        BitmapBase bg_mobaLoading;
        ImageLoaderBase bg_loadingHint;
        ImageLoaderBase bg_default;
        Sprite bg_seeThrough;
        Ixtarex.Engine.UI.Flash.Media.WorldDisplay mc_vfxHolder;
        VFX vfx_background;

        public Background()
        {

        }

        protected override void Init()
        {
            base.Init();

            bg_seeThrough = new Sprite();
            bg_seeThrough.Name = "bg_none";
            bg_seeThrough.Y = -BackgroundOffset;
            AddChild(bg_seeThrough);

            BitmapBase topStripe = new BitmapBase(uiBackground.background_topStripe);
            topStripe.Name = "topStripe";
            bg_seeThrough.AddChild(topStripe);

            BitmapBase bottomStripe = new BitmapBase(uiBackground.background_bottomStripe);
            bottomStripe.Name = "bottomStripe";
            bottomStripe.Y = 1347;
            bg_seeThrough.AddChild(bottomStripe);

            bg_default = new ImageLoaderBase(Global.Master);
            bg_default.Name = "bg_default";
            AddChild(bg_default);
            // Not awaited, so Init returns before the default image is in place.
            MoreAsync.FireAndForgetTask(bg_default.Load("../" + uiBackground.background_default));

            bg_loadingHint = new ImageLoaderBase(Global.Master);
            bg_loadingHint.Name = "bg_mainMenu";
            AddChild(bg_loadingHint);

            mc_vfxHolder = new Ixtarex.Engine.UI.Flash.Media.WorldDisplay();
            mc_vfxHolder.Name = "mc_vfxHolder";
            mc_vfxHolder.MouseChildren = false;
            mc_vfxHolder.MouseEnabled = false;
            AddChild(mc_vfxHolder);
        }

        public override Ixtarex.Engine.UI.Flash.Geom.Rectangle UpdateLocalBounds()
        {
            return Global.Master;
        }

        public async System.Threading.Tasks.Task SetBackground(BackgroundType background, CancellationToken ct = default(CancellationToken))
        {
            BackgroundType = background;

            switch (background)
            {
                case BackgroundType.None:
                    Hide();
                    break;
                default:
                    Show();
                    break;
            }

            // Shows the default image while the hint image may still be loading; the visibility
            // block below then overwrites this.
            bg_default.Visible = true;
            if (background == BackgroundType.LoadingHint && string.IsNullOrEmpty(bg_loadingHint.ImagePath))
            {
                await bg_loadingHint.Load("../" + uiBackground.background_loadingHint);
                // If cancellation is requested here, the lines below are skipped, leaving the
                // default image visible and the other layers as they were.
                ct.ThrowIfCancellationRequested();
            }

            // For None all three flags end false and the container is hidden as well; SeeThrough
            // and MobaLoading share the striped sprite.
            bg_seeThrough.Visible = background == BackgroundType.SeeThrough || background == BackgroundType.MobaLoading;
            bg_default.Visible = background == BackgroundType.Default;
            bg_loadingHint.Visible = background == BackgroundType.LoadingHint;

            Root.RefreshFillerDisplay();

            if (vfx_background != null && vfx_background.GameObject != null)
                vfx_background.GameObject.Enabled = background == BackgroundType.Default || background == BackgroundType.LoadingHint;

            // Dropped on every call, so each MobaLoading request adds a newly built bitmap, placed
            // after the VFX holder in child order.
            if (bg_mobaLoading != null)
            {
                RemoveChild(bg_mobaLoading);
                bg_mobaLoading = null;
            }

            if (background == BackgroundType.MobaLoading && bg_mobaLoading == null)
            {
                bg_mobaLoading = new UserInterface.Components.BitmapBase(Assets.menuMoba.moba_loading_bg);
                bg_mobaLoading.Name = "bg_mobaLoading";
                AddChild(bg_mobaLoading);
            }

        }

        public void PlayVFX()
        {
            // Releasing first keeps at most one background effect in the holder.
            ReleaseVFX();

            vfx_background = Root.VfxManager.GetInstance("3d/VFX/menus/common/vfx_menus_common_background.bdae");
            vfx_background.Loop = true;
            vfx_background.UniformScale = 100;
            mc_vfxHolder.AddChild(vfx_background);

            mc_vfxHolder.Visible = true;
        }

        public void ReleaseVFX()
        {
            // If Root or its VfxManager is missing, the instance is not released and the field
            // keeps it, though the holder is still emptied and hidden.
            if (vfx_background != null && Root != null && Root.VfxManager != null)
            {
                Root.VfxManager.ReleaseInstance(vfx_background);
                vfx_background = null;
            }

            mc_vfxHolder.RemoveAllChildren();
            mc_vfxHolder.Visible = false;
        }
    }
}

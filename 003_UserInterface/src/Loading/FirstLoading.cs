/*
 * Shows the splash art and a throbber while the game first loads, and refuses back navigation.
 * Init builds a default splash, a hidden wide splash and the throbber, sizes them once and then
 * subscribes to stage resizes. Each resize refreshes the root layout and sizes them again.
 * UpdateSplashScreen picks exactly one splash from the stage's aspect ratio, and Destroy drops the
 * resize subscription. The throbber transaction opened on focus in is closed on focus out under
 * the same key.
 */
using System;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.Background;
using UserInterface.Controls.Throbber;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Loading
{
    public class FirstLoading : MenuBase
    {
        protected BitmapBase splash;
        protected BitmapBase splash_wide;
        private Throbber mc_throbber;
        /// <summary>
        /// Margin added to the rounded master aspect ratio before the wide splash is preferred;
        /// with a 16:9 master the threshold is 1.78 + 0.05 = 1.83.
        /// </summary>
        const double MASTER_RATIO_OFFSET = 0.05;

        public FirstLoading()
            : base()
        {
            this.Name = "menu_firstLoading";
            this.BackgroundType = BackgroundType.None;
            this.ShowFreemiumBar = false;
        }

        protected override void Init()
        {
            base.Init();
            splash = new BitmapBase(_splashScreen.splashScreen_default);
            splash.Name = "mc_splashScreen";
            splash.X = 0;
            splash.Y = -192;
            this.AddChild(splash);

            splash_wide = new BitmapBase(_splashScreen.splashScreen_wide);
            splash_wide.Name = "mc_splashScreen_wide";
            // Aligns the wide splash with the stage's left edge, converted into this menu's local
            // coordinates.
            splash_wide.X = this.GlobalToLocal(new Vector2(0, 0)).X;
            splash_wide.Y = -192;
            splash_wide.Visible = false;
            this.AddChild(splash_wide);

            mc_throbber = new Throbber();
            mc_throbber.Name = "mc_throbber";
            mc_throbber.ScaleX = mc_throbber.ScaleY = 0.65f;
            mc_throbber.X = 1250;
            mc_throbber.Y = 710;
            this.AddChild(mc_throbber);

            UpdateSplashScreen();
            // Subscribed only after the first sizing; Destroy removes this handler, so Init and
            // Destroy must stay paired.
            Stage.StageResized += OnStageResized;
         }

        protected override void Destroy()
        {
            // Stage may already be null when the menu is torn down; unsubscribing keeps the stage
            // from calling OnStageResized on a destroyed menu.
            if (Stage != null)
            {
                Stage.StageResized -= OnStageResized;
            }
            base.Destroy();
            this.RemoveAllChildren();
            splash = null;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // ShowBlocker is cleared after the transaction starts; the key "FirstLoading" must
            // match the one passed to TransactionEnd in OnFocusOut.
            mc_throbber.TransactionBegin("FirstLoading",null, true);
            mc_throbber.ShowBlocker = false;
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
            mc_throbber.TransactionEnd("FirstLoading");
        }

        private void UpdateSplashScreen()
        {
            // Both splashes are hidden first and exactly one is made visible at the end, so a
            // resize never leaves both showing.
            splash.Visible = splash_wide.Visible = false;
            // Dividing by Root.ScaleX turns stage pixels into local units; e.g. a 1920-pixel stage
            // with root scale 1.5 gives a width of 1280.
            splash_wide.Width = Stage.StageRect.Width / this.Root.ScaleX;
            splash_wide.X = this.GlobalToLocal(new Vector2(0, 0)).X;
            
            var screenRatio = (double) this.Root.Stage.StageWidth / (double) this.Root.Stage.StageHeight;
            var ratio = 1.0;
            var masterRatio = (double)Global.Master.Width / (double)Global.Master.Height;

            // Because ratio is fixed at 1.0, this branch covers square and landscape stages,
            // compared at two decimals; portrait stages take the else branch.
            if(Math.Round(screenRatio, 2) >= Math.Round(ratio, 2))
            {
                splash.Width = Stage.StageRect.Width / this.Root.ScaleX;
                splash.ScaleY = splash.ScaleX;
                splash.X = this.GlobalToLocal(new Vector2(0, 0)).X;
                // Centres the scaled splash vertically on the master area: a 900-high splash over
                // a 720-high master gets Y = (900 - 720) * -0.5 = -90.
                splash.Y = (splash.Height - Global.Master.Height) * -0.5f;
            }
            else
            {
                // Portrait stages stretch the splash to fill both stage dimensions without keeping
                // its aspect, pinned to the stage's top-left corner.
                splash.Height = Stage.StageRect.Height / this.Root.ScaleY;
                splash.Width = Stage.StageRect.Width / this.Root.ScaleX;
                splash.X = this.GlobalToLocal(new Vector2(0, 0)).X;
                splash.Y = this.GlobalToLocal(new Vector2(0, 0)).Y;
            }

            // Example: a 2340x1080 stage rounds to 2.17, above 1.83 for a 16:9 master, so the wide
            // art shows; a 1920x1080 stage rounds to 1.78 and keeps the default splash.
            if (Math.Round(screenRatio, 2) > Math.Round(masterRatio, 2) + MASTER_RATIO_OFFSET)
            {
                splash_wide.Visible = true;
            }
            else
            {
                splash.Visible = true;
            }
        }

        public override void OnBackKeyPress()
        {
            MenuManager.ShowCannotGoBack();
        }

        private void OnStageResized(object sender, EventArgs e)
        {
            // The root layout is refreshed before the splash is recomputed, since
            // UpdateSplashScreen reads Root.ScaleX, Root.ScaleY and GlobalToLocal.
            this.Root.UpdateLayoutByRequest();
            UpdateSplashScreen();
        }
    }
}

/*
 * Shows a loading hint behind a throbber while loading, and refuses back navigation. OnPush
 * records a phase flag from the push parameter. Each OnFocusIn replaces any earlier hint with one
 * fetched from the LoadingHintsBridge: the "OnlineReload" hint when a reload game-mode type was
 * cached, and otherwise a hint chosen by that flag. The hint's Type decides which control renders
 * it. The throbber transaction opened on focus in is closed on focus out with the same key.
 */
using System;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Lore;
using UserInterface.Bridges.Lore.VO;
using UserInterface.Components;
using UserInterface.Controls.Background;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.Loading.Controls;
using UserInterface.Utilities;

namespace UserInterface.Loading
{
    public class LoadingScreen : MenuBase
    {
        /// <summary>
        /// Kept across pushes: a push whose Param is null leaves the earlier value in place.
        /// </summary>
        private bool _isPostActionPhase = false;
        private LoadingHintsBridge _loadingHintBridge;
        private Sprite mc_loadingHint;
        private Throbber mc_throbber;

        public LoadingScreen()
            : base()
        {
            this.Name = "menu_loadingScreen";
            this.ShowFreemiumBar = false;
            this.BackgroundType = BackgroundType.LoadingHint;
        }

        protected override void Init()
        {
            base.Init();

            mc_throbber = new Throbber();
            mc_throbber.Name = "mc_throbber";
            mc_throbber.ScaleX = mc_throbber.ScaleY = 0.65f;
            mc_throbber.X = 1250;
            mc_throbber.Y = 710;
            this.AddChild(mc_throbber);


            _loadingHintBridge = Root.GetBridge<LoadingHintsBridge>();
        }

        protected override void Destroy()
        {
            _loadingHintBridge = null;
            base.Destroy();
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            if (e.Param != null)
            {
                // A non-null Param must be a boxed bool; any other type makes this unboxing cast
                // throw.
                _isPostActionPhase = (bool)e.Param;
            }
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            
            LoadingHintVO hintVO = null;
            // The cached value is read with an empty-string default, so a missing entry falls
            // through to the flag-based hint.
            string reloadGameModeType = Root.GetAndReleaseCachedData<string>("ReloadGameModeType", "");
            if (!string.IsNullOrEmpty(reloadGameModeType))
            {
                hintVO = _loadingHintBridge.GetLoadingHintById("OnlineReload");
            }
            else
            {
                hintVO = _isPostActionPhase ? _loadingHintBridge.GetLoadingHint(true) : _loadingHintBridge.GetLoadingHint(false);
            }

            // Removes the hint added by an earlier focus-in, so repeated focus-ins never stack
            // hint controls.
            if (mc_loadingHint != null)
            {
                this.RemoveChild(mc_loadingHint);
                mc_loadingHint = null;
            }

            // Any other hint type leaves mc_loadingHint null, so no hint is shown.
            switch (hintVO.Type)
            {
                case LoadingHintType.NORMAL:
                    mc_loadingHint = new UserInterface.Menus.Loading.Controls.LoadingHint { LoadingHintVO = hintVO };
                    break;
                case LoadingHintType.CHAMPION:
                    mc_loadingHint = new LoadingHintChampion() { LoadingHintVO = hintVO };
                    break;
                default:
                    break;
            }
            if (mc_loadingHint != null)
            {
                mc_loadingHint.Name = "mc_loadingHint";
                // Index 0 places the hint beneath every existing child, including the throbber
                // added in Init.
                this.AddChildAt(mc_loadingHint, 0);
            }

            mc_throbber.TransactionBegin("LoadingScreen", null, true);                
            mc_throbber.ShowBlocker = false;
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            // Closes the transaction opened in OnFocusIn; the two keys must match.
            mc_throbber.TransactionEnd("LoadingScreen");
        }

        public override void OnBackKeyPress()
        {
            MenuManager.ShowCannotGoBack();
        }
    }
}

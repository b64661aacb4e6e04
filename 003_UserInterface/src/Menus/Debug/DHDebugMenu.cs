    /*
     * Debug menu that adds a scaled line of build information (version, revision and client id) on
     * top of the base debug menu. On focus it removes itself when the root has no profile or a
     * non-developer one. On its first pop it asks the global dispatcher to announce that the debug
     * state changed.
     */
    using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;
using MenuBase = UserInterface.Components.MenuBase;

namespace UserInterface.Menus.Debug
{
    public class DHDebugMenu : DebugMenu
    {
        private TextBase tf_version;

        #region Constructors

        public DHDebugMenu()
        {
            Pop += MenuPopHandler;
            FocusIn += FocusInHandler;
        }

        #endregion

        #region Protected Methods

        protected override void Init()
        {
            // Ratio of the master width to the stage width. It is set before base.Init, so it
            // already holds during that call. For a ratio of 2, the label sits at X 580 and is
            // 1600 wide, with font size 40.
            MenuScale = Config.Global.Master.Width / Stage.StageWidth;
            base.Init();

            tf_version = new TextBase
            {
                Name = "tf_version",
                TextColor = 16777215U,
                X = 290f * MenuScale,
                Y = 0f,
                Width = 800f * MenuScale,
                Height = 50f * MenuScale,
                Align = TextFormatAlign.Left,

                Multiline = true,
                FontSize = (int)(20f * MenuScale),

                HtmlText = string.Format("Version: {0}, <Font color='#00FF00'>Revision: {1}</Font>,\nClientId: {2}",
                    GameApplication.Instance.Version, GameApplication.Instance.Revision, GameApplication.Instance.ClientId),
                MouseEnabled = false
            };

            AddChild(tf_version);
        }

        #endregion

        #region Private Methods

        private void FocusInHandler(object sender, EventArgs e)
        {
            // Mouse input on the stage is turned back on before the developer check, so it stays
            // on even when the menu pops straight away.
            Stage.MouseChildren = true;
            Stage.MouseEnabled = true;
            RootManager root = DisplayObjectUtilities.GetRoot(this);
            // A null profile counts as non-developer, so without a profile the menu removes
            // itself.
            if (root.Profile == null || !root.Profile.IsDeveloper)
            {
                MenuStack.Pop();
            }
        }

        private void MenuPopHandler(object sender, EventArgs e)
        {
            // Unsubscribing first means the dispatch below happens for one pop only.
            Pop -= MenuPopHandler;

            DisplayObjectUtilities.GetRoot(Stage).GlobalEventDispatcher.DispatchDebugChanged();
        }

        #endregion
    }
}

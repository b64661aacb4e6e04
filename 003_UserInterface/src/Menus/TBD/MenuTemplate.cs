/*
 * Sets up a minimal menu that only gives its title string id. Every lifecycle and focus override
 * just calls the base implementation, so all behaviour comes from MenuBase.
 */
using System;
using Game;
using UserInterface.Bridges;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.TBD {
    public class MenuTemplate : MenuBase {

        #region UI

        #endregion

        #region Constructor

        public MenuTemplate()
            : base() {
            // The only setting this menu adds. Its value is a string id, not display text.
            this.TitleStrId = "MenuTemplate";         
        }
        #endregion

        #region Protected Methods

        protected override void Init() {
            base.Init();
        }

        protected override void Destroy() {
            base.Destroy();
        }

        protected override void RegisterFocusedListeners() {
            base.RegisterFocusedListeners();
        }

        protected override void UnregisterFocusedListeners() {
            base.UnregisterFocusedListeners();
        }

        protected override void OnFocusIn(object sender, EventArgs e) {
            base.OnFocusIn(sender, e);
        }

        #endregion
    }
}

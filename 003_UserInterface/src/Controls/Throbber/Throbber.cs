/*
 * Keeps a loading overlay up while any caller still has work open under a string key.
 * TransactionBegin records the key with its logo flag and optional button, suspends notifications,
 * sizes the blocker and shows the overlay. TransactionEnd removes a key and resets that button's
 * spinner, and it only hides and resumes notifications once no keys remain. Show and Hide share
 * the KEY_INVALID key, so repeated Show calls count as one. Flush drops every key at once.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.Throbber
{
    public class Throbber : SimpleThrobber
    {
        public const string KEY_INVALID = "KEY_INVALID";
        public const string KEY_SYSTEM  = "KEY_SYSTEM";

        #region Attributes

        private ContainerBase mc_stack;
        private TextBase tf_stack;

        /// <summary>
        /// Maps each key to its logo flag and button. A key that is already present is not added
        /// again, so two Begin calls with the same key need only one End.
        /// </summary>
        public Dictionary<string, KeyValuePair<bool, SimpleButton>> KeyStack { get; set; }
        public bool IsSubThrobber { get; set; }

        #endregion

        #region Life cycle
        public Throbber()
        {
            mc_stack       = new ContainerBase();
            mc_stack.Name  = "mc_stack";
            mc_stack.Anchor(Control.HAnchorType.Center, 50f);
            mc_stack.Anchor(Control.VAnchorType.Middle, 35f);
            mc_stack.Visible = false;
            base.AddChild(mc_stack);

            tf_stack          = new TextBase();
            tf_stack.Name     = "tf_stack";
            tf_stack.Width    = Master.Width  - 100f;
            tf_stack.Height   = Master.Height - 70f;
            tf_stack.FontName = "Roboto";
            tf_stack.FontSize = 30;
            tf_stack.TextColor = 0xEAECF6;
            tf_stack.Align    = TextFormatAlign.Left;
            tf_stack.VAlign = TextFormatVAlign.Center;
            mc_stack.AddChild(tf_stack);

            KeyStack = new Dictionary<string, KeyValuePair<bool, SimpleButton>>();
        }
        #endregion

        #region Public functions

        public override void Show()
        {
            TransactionBegin(KEY_INVALID);
        }

        public override void Hide()
        {
            TransactionEnd(KEY_INVALID);
        }
        #endregion

        #region Public virtual functions

        public virtual void TransactionBegin(string key, SimpleButton button = null, bool showLogo = true)
        {
            Root.GetBridge<NotificationBridge>()?.SuspendNotifications(Name);
            if (button != null)
            {
                // The button shows its own spinner, so the central logo is hidden and the blocker
                // is made transparent.
                showLogo             = false;
                button.ShowThrobber = true;
            }

            if (!KeyStack.ContainsKey(key))
            {
                KeyStack.Add(key, new KeyValuePair<bool, SimpleButton>(showLogo, button));
            }

            RefreshStackText();

            // Logo and blocker follow the latest Begin call, not the whole stack. For example,
            // Begin("A") and then Begin("B", button) hides the logo while A is still open.
            mc_content.Visible = showLogo;
            PositionUtilities.SetFullScreen(mc_blocker, Stage);
            BlockerAlpha = showLogo ? 0.6f : 0f;

            if (Root is RootAction)
            {
                Root.AddChild(this);
            }

            base.Show();
        }

        public virtual void TransactionEnd(string key)
        {
            if (KeyStack.ContainsKey(key))
            {
                KeyStack.TryGetValue(key, out var button);
                if (button.Value != null)
                {
                    button.Value.ShowThrobber = false;
                }

                KeyStack.Remove(key);
            }

            RefreshStackText();

            // Other keys are still open, so the overlay stays up and notifications stay suspended.
            if (KeyStack.Count > 0)
            {
                return;
            }

            Root.GetBridge<NotificationBridge>()?.ResumeNotifications(Name);
            base.Hide();
        }

        public void Flush()
        {
            // Clears every notification lock, not only the one taken under Name. It leaves
            // ShowThrobber on stored buttons unchanged.
            Root.GetBridge<NotificationBridge>()?.NotificationLocks.Clear();
            KeyStack.Clear();
            base.Hide();
        }

        #endregion

        #region Private and helpers functions
        private void RefreshStackText()
        {
            // A null Root or Profile hides the panel.
            mc_stack.Visible = Root?.Profile?.IsDeveloper == true && Root.Profile.IsDeveloper;
            tf_stack.Text    = "Throbber stack:";

            foreach (var throbber in KeyStack)
            {
                // Value is the whole pair, so each line prints both the logo flag and the button.
                tf_stack.Text += $"\n - {throbber.Key}\n - ShowLogo :{throbber.Value}";
            }
        }
        #endregion
    }
}

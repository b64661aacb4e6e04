/*
 * Builds a panel navigation button on ButtonBase from a white separator line, a lock icon, the
 * inherited title text field, an icon bitmap made from the given string, and a notification badge
 * with a label. The lock icon, title and icon go into the inherited mc_content. The separator and
 * badge are added to the button itself. IsLocked switches the lock icon and mouse input together.
 * NotificationLabel shows the badge unless the text is empty or "0". The constructor runs both
 * setters to reach its starting state and takes the hit area from the bounds once every child is
 * in place.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using static UserInterface.Assets.commonIcons;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash;
using static UserInterface.Assets.commonBackgrounds;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;

namespace UserInterface.Controls.FreemiumBar.Controls
{
    public class NavigationPanelButton : ButtonBase
    {
        #region Fields

        private bool _isLocked;

        #region Assets

        private BitmapBase mc_notification;
        private TextBase tf_notification;
        private BitmapBase mc_icon;
        private BitmapBase mc_lockedIcon;
        #endregion

        #endregion

        #region Public Properties

        /// <summary>
        /// Declared with new, so this hides ButtonBase's IsLocked. Code that holds the button as a
        /// ButtonBase reaches the base member and skips the icon and input changes made here.
        /// </summary>
        public new bool IsLocked
        {
            get { return _isLocked; }
            set
            {
                _isLocked = value;
                mc_lockedIcon.Visible = _isLocked;
                // Turning mouse input off is what keeps a locked button from responding to
                // touches.
                MouseEnabled = !_isLocked;
            }
        }

        public string NotificationLabel
        {
            get { return tf_notification.Text; }
            set
            {
                tf_notification.Text = value;
                // Only the exact strings "" and "0" hide the badge, so "00" or " " still show it.
                // Null differs from both strings and would also show it.
                mc_notification.Visible = value != "" && value != "0";
            }
        }

        #endregion

        #region Initialization

        public NavigationPanelButton(string icon)
        {
            //---------------------------
            // Separator line
            //---------------------------
            Sprite mc_background = new Sprite();
            mc_background.Name = "mc_separator";
            mc_background.Graphics.BeginFill(Color32.White);
            // A 324 by 1 filled rectangle at Y = 127, drawn at 75% alpha.
            mc_background.Graphics.DrawRect(0, 0, 324, 1);
            mc_background.Graphics.EndFill();
            mc_background.X = 0;
            mc_background.Y = 127;
            mc_background.Alpha = 0.75f;
            AddChild(mc_background);

            //---------------------------
            // Locked
            //---------------------------
            mc_lockedIcon = new BitmapBase(icon_lock_small);
            mc_lockedIcon.Name = "mc_lockedIcon";
            mc_lockedIcon.X = 275;
            mc_lockedIcon.Y = 40;
            mc_lockedIcon.Alpha = 0.75f;
            mc_content.AddChild(mc_lockedIcon);

            //---------------------------
            // Title
            //---------------------------
            Textfield.X = 128;
            // The title uses the Textfield inherited from ButtonBase and is restyled and moved
            // into mc_content here.
            Textfield.Y = 59;
            Textfield.FontSize = 28;
            Textfield.TextColor = 0xEAECF6;
            Textfield.Width = 140;
            Textfield.Align = TextFormatAlign.Left;
            Textfield.Alpha = 0.75f;
            Textfield.UseDefaultShadow = false;
            Textfield.IsUpperCase = true;
            mc_content.AddChild(Textfield);

            //---------------------------
            // Icon
            //---------------------------
            mc_icon = new BitmapBase(icon);
            mc_icon.Name = "mc_icon";
            mc_icon.X = 47;
            mc_icon.Y = 31;
            mc_content.AddChild(mc_icon);

            //---------------------------
            // Notification
            //---------------------------
            mc_notification = new BitmapBase(background_notification);
            mc_notification.Name = "mc_notification";
            mc_notification.X = 262;
            mc_notification.Y = 34;
            AddChild(mc_notification);

            tf_notification = new TextBase();
            tf_notification.Name = "tf_notification";
            // These coordinates are relative to the badge, because the label is added as the
            // badge's child.
            tf_notification.X = -5.5f;
            tf_notification.Y = 23;
            tf_notification.FontSize = 28;
            tf_notification.TextColor = 0xEAECF6;
            tf_notification.Width = 62;
            mc_notification.AddChild(tf_notification);


            //Init
            IsLocked = false;
            // Together with the IsLocked line above, this goes through the setters to apply their
            // effects: the lock icon is hidden, input is enabled and the badge is hidden. HitRect
            // is then taken from LocalBounds after every child exists, so later children would not
            // enlarge it.
            NotificationLabel = "";

            //---------------------------
            // Touch Area
            //---------------------------
            HitRect = LocalBounds;
        }

        #endregion
    }
}

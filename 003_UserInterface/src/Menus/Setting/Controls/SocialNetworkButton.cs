/*
 * Provides a social-network login button whose look and label follow a nullable login state.
 * Setting IsLoggedIn redraws the background, label and mouse handling at once.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.Setting.Controls
{
    public class SocialNetworkButton : ButtonBase
    {
        public bool? IsLoggedIn
        {
            get
            {
                return _isLoggedIn;
            }
            // The redraw reads ConnectedStrId or DisconnectedStrId at this moment, so those must
            // be set before IsLoggedIn to show the right label.
            set
            {
                _isLoggedIn = value;
                RefreshDisplay();
            }
        }

        public string ConnectedStrId
        {
            get;
            set;
        }

        public string DisconnectedStrId
        {
            get;
            set;
        }

        public SocialNetworkButton(string iconPath)
        {
            // The background has no image until IsLoggedIn is first assigned.
            mc_background = new BitmapBase();
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            mc_icon = new BitmapBase(iconPath);
            mc_icon.Name = "mc_icon";
            mc_icon.X = 92;
            mc_icon.Y = 19;
            mc_content.AddChild(mc_icon);

            Textfield.X = 211;
            Textfield.Y = 13;
            Textfield.Width = 240;
            Textfield.Height = 105;
            Textfield.FontName = "BebasNeue";
            Textfield.FontSize = 40;
            Textfield.TextColor = 0xEAECF6u;
            Textfield.Align = TextFormatAlign.Left;
            Textfield.Multiline = true;
            mc_content.AddChild(Textfield);
        }

        private void RefreshDisplay()
        {
            // Only true counts as logged in. That state disables mouse input and shows the off
            // image with the connected label. Both null and false leave the button clickable with
            // the on image and the disconnected label.
            if (IsLoggedIn != null &&
                IsLoggedIn == true)
            {
                MouseEnabled = false;
                mc_background.Img = menuSettings.settings_btn_facebook_off;
                LabelID = ConnectedStrId;
            }
            else
            {
                MouseEnabled = true;
                mc_background.Img = menuSettings.settings_btn_facebook_on;
                LabelID = DisconnectedStrId;
            }
        }

        private bool? _isLoggedIn;
        private BitmapBase mc_icon;
        private BitmapBase mc_background;
    }
}

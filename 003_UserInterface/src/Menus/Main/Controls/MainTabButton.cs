/*
 * Tab button built on a red-dot button that adds an icon to the content layer and places its label
 * and news badge for the tab layout.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Main.Controls
{
    public class MainTabButton : RedDotButton
    {
        private string _iconUri;

        private Components.BitmapBase mc_icon;

        /// <summary>
        /// Each set unloads the current bitmap before loading the new one, so the icon is replaced,
        /// and setting the same value loads it again.
        /// </summary>
        public string IconUri
        {
            get { return _iconUri; }
            set
            {
                _iconUri = value;

                mc_icon.UnloadBitmap();
                mc_icon.LoadBitmap(_iconUri);
            }
        }

        public int TabIndex { get; set; }

        public MainTabButton(string icon) : base(icon)
        {
            mc_background.X = -6;
            mc_background.Y = -5;

            mc_icon = new Components.BitmapBase();
            mc_icon.Name = "mc_icon";
            mc_icon.X = 4;
            mc_icon.Y = 4;
            // The icon takes no mouse input, so touches on it reach the button.
            mc_icon.MouseChildren = false;
            mc_icon.MouseEnabled = false;
            mc_icon.Center();
            mc_content.AddChild(mc_icon);
            
            mc_newsIcon.X = 77;
            mc_newsIcon.Y = 2;
            
            Textfield.Y = 126;
            // The label is as wide as the background, then shifted 7 pixels left by the line
            // below.
            Textfield.Width = mc_background.Width;
            Textfield.FontName = "Roboto";
            Textfield.FontSize = 30;
            Textfield.TextColor = 0x8892C8;
            Textfield.X -= 7;

            SfxTouchEnd = "sfx_ui_tabs";
        }
    }
}

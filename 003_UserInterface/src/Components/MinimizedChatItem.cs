/*
 * A one-line chat entry control built from two text fields. The first is a bold, upper-cased,
 * centred username 135 wide at x 17. The second is a left-aligned message 1850 wide starting at x
 * 166, leaving a 14-unit gap after the name column (17 + 135 = 152). Username and Message read and
 * write those fields' text directly.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Components
{
    public class MinimizedChatItem : Ixtarex.Engine.UI.Controls.Control
    {
        private TextBase tf_username;
        private TextBase tf_message;

        public string Username { get => tf_username.Text; set => tf_username.Text = value; }
        public string Message { get => tf_message.Text; set => tf_message.Text = value; }

        public MinimizedChatItem()
        {
            tf_message = new TextBase();
            tf_message.Name = "tf_message";
            tf_message.X = 166f;
            tf_message.FontSize = 24;
            tf_message.FontName = "Roboto";
            tf_message.TextColor = 15396086u;
            tf_message.Width = 1850f;
            tf_message.Align = TextFormatAlign.Left;
            // The message is added before the username, so the username field sits above it in the
            // display list.
            AddChild(tf_message);
            tf_username = new TextBase();
            tf_username.Name = "tf_username";
            tf_username.X = 17f;
            tf_username.FontSize = 26;
            tf_username.FontName = "Roboto-Bold";
            tf_username.TextColor = 15396086u;
            tf_username.Width = 135f;
            tf_username.Align = TextFormatAlign.Center;
            tf_username.IsUpperCase = true;
            AddChild(tf_username);
        }
    }
}

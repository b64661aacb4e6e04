/*
 * Shows a popup whose message is split into lines in a masked, left-aligned text pane, replacing
 * the single message field. The constructor adds that pane to mc_content. SetupPopUp reads the
 * current popup arguments to set the buttons, pane and title, lays everything out around the
 * origin on a fixed 2048 by 1154 frame, and raises the alert to the front.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Controls.GenericAlert
{
    public class DebugAlert : GenericAlert
    {
        private TextPaneBase list_text;

        public DebugAlert()
        {
            var listRect = new Rectangle(30, 0, 1920, 770);

            var settings = new ListSettings(new TopAlignedList(), typeof(TextBase), listRect, listRect, 1, 1, 0, 0, false, 0.1f, 0.1f, 0.75f, 20);

            list_text = new TextPaneBase(settings);
            list_text.Name = "list_text";
            list_text.DefaultAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            list_text.LineSpacing = 10;
            list_text.PreventsTouchEndPropagation = false;
            list_text.AddMask();
            
            list_text.AutoScrollSpeed = 0;
            mc_content.AddChild(list_text);

            ViewId = "ui_debugAlert";
            IsMainInstance = false;
        }

        protected override void SetupPopUp()
        {
            btn_close.Visible = _currentPopUp.ShowCloseButton;
            btn_cancel.Visible = _currentPopUp.ShowCancelButton;
            btn_confirm.Visible = _currentPopUp.ShowConfirmButton;
            btn_confirm.LabelID = _currentPopUp.ConfirmLabelID;
            btn_cancel.LabelID = _currentPopUp.CancelLabelID;

            var boundsX = 2048f;
            var boundsY = 1154f;
            var closeBtnSize = 100;
            var bottomMargin = 70;

            var buttonsVisible = btn_confirm.Visible || btn_cancel.Visible;

            // Hidden because the message is shown through list_text instead.
            tf_message.Visible = false;

            // Widened first; after the text is set, the width becomes TextWidth plus 50, so a
            // TextWidth of 600 gives 650 and an X of -325.
            tf_title.Width = boundsX - 128;
            // An empty message gives one empty line.
            list_text.Lines = _currentPopUp.MessageStrID.Split('\n');

            tf_title.StringID = _currentPopUp.TitleStrID;
            tf_title.Width = (tf_title.TextWidth + 50);

            // compute bounds of the content area:  it will have 32 pixels of margin around the edges of the background
            var contentWidth = boundsX - 64;
            var contentHeight = boundsY - 64;

            // compute the offset from center of the screen to the top left corner of content area
            var offsetX = contentWidth * -0.5f;
            var offsetY = contentHeight * -0.5f;
            // With a 1984 by 1090 content area, the background spans -992 to 992 and -545 to 545,
            // centred on the origin.
            mc_background.Resize(contentWidth, contentHeight);
            mc_background.X = offsetX;
            mc_background.Y = offsetY;

            list_text.X = -list_text.Width * 0.5f + 32;
            list_text.Y = -list_text.Height * 0.5f - 32;

            tf_title.X = tf_title.Width * -0.5f;
            tf_title.Y = mc_background.Y + 75;

            // Confirm sits right of centre only when cancel is shown; otherwise it is centred.
            btn_confirm.X = _currentPopUp.ShowCancelButton ? btn_confirm.Width * 0.5f + 10 : btn_confirm.X = 0.0f;
            // The bottom edge is at 545, so a button 80 high lands at 545 - 40 - 70 = 435.
            btn_confirm.Y = (offsetY + contentHeight) - btn_confirm.Height * 0.5f - bottomMargin;

            btn_cancel.X = -(btn_cancel.Width * 0.5f) - 10;
            btn_cancel.Y = (offsetY + contentHeight) - btn_cancel.Height	 * 0.5f - bottomMargin;

            // The centre of the 100-pixel close button sits half its size inside the top-right
            // corner, at (942, -495).
            btn_close.X = offsetX + contentWidth - closeBtnSize * 0.5f;
            btn_close.Y = offsetY + closeBtnSize * 0.5f;

            tf_title.StringID = _currentPopUp.TitleStrID;

            mc_icon.Visible = false;

            // Using the last child index puts the alert above its siblings.
            Parent.SetChildIndex(this,Parent.NumChildren - 1);
        }
    }
}

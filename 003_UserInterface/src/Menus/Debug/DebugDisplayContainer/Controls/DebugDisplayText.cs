/*
 * Shows multi-line debug text on a coloured panel that the user can drag around and collapse to a
 * 50-pixel button strip. The constructor builds the text field, a nearly transparent drag zone and
 * a toggle button. The background is created only by RefreshDisplay, which runs when Text or
 * BackgroundColor changes and keeps the drag zone as tall as the background. Touch handlers are
 * attached when the sprite reaches the stage and detached when it leaves. A drag listens to
 * stage-wide moves only between a touch begin on the drag zone and its touch end.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.Debug.DebugDisplayContainer.Controls
{
    public class DebugDisplayText : Sprite
    {
        private uint _backgroundColor;

        private SimpleButton btn_toggle;
        private Sprite mc_dragzone;
        private TextBase tf_debugText;
        private Sprite mc_background;

        public string Text
        {
            get { return this.tf_debugText.Text; }
            set
            {
                // Skipping identical text avoids rebuilding the background rectangle on every
                // repeated assignment.
                if (this.tf_debugText.Text == value) return;
                this.tf_debugText.Text = value;
                RefreshDisplay();
            }
        }

        public uint TextColor
        {
            get { return this.tf_debugText.TextColor; }
            set { this.tf_debugText.TextColor = value; }
        }

        public uint BackgroundColor
        {
            get { return this._backgroundColor; }
            set
            {
                this._backgroundColor = value;
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Touch position inside this sprite at drag start; it is subtracted on each move so the
        /// grabbed point stays under the finger.
        /// </summary>
        public Vector2 OffsetPos { get; set; }

        public DebugDisplayText() : this(400) { }

        public bool IsOpen { get; set; } = true;

        public DebugDisplayText(float width)
        {
            this.tf_debugText = new TextBase();
            this.tf_debugText.Name = "tf_debugText";
            this.tf_debugText.X = 5;
            // A Y of 55 places the text just below the 50-pixel toggle button row.
            this.tf_debugText.Y = 55;
            this.tf_debugText.Width = width;
            this.tf_debugText.FontName = "Roboto-Bold";
            this.tf_debugText.FontSize = 26; 
            this.tf_debugText.VAlign = TextFormatVAlign.Top;
            this.tf_debugText.Align = TextFormatAlign.Left;
            this.tf_debugText.AntiSpillType = AntiSpillType.Off;
            this.tf_debugText.Multiline = true;
            this.AddChild(this.tf_debugText);

            this.mc_dragzone = Draw.DrawRectangle(width + 10, 200, 0, null);
            this.mc_dragzone.Name = "mc_dragzone";
            this.mc_dragzone.Alpha = 0.01f;
            this.AddChild(this.mc_dragzone);

            this.btn_toggle = new SimpleButton(commonButton.btn_square_small_red);
            this.btn_toggle.Name = "btn_toggle";
            this.btn_toggle.Width = 50;
            this.btn_toggle.Height = 50;
            // With the default width of 400, the 50-wide button spans X 360 to 410, ending at the
            // background's right edge of 400 + 10.
            this.btn_toggle.X = width - 40;
            this.btn_toggle.Y = 0;
            this.btn_toggle.Label = "-";
            this.AddChild(this.btn_toggle);

            this.AddedToStage += OnAdded;
            this.RemovedFromStage += OnRemoved;
        }

        private void OnAdded(object sender, EventArgs e)
        {
            this.btn_toggle.TouchEnd += ToggleHandler;
            this.mc_dragzone.TouchBegin += DragBeginHandler;
        }

        private void OnRemoved(object sender, EventArgs e)
        {
            this.btn_toggle.TouchEnd -= ToggleHandler;
            this.mc_dragzone.TouchBegin -= DragBeginHandler;
            // Drag handlers are removed here too, so a drag still in progress when the sprite
            // leaves the stage stops listening.
            this.Stage.TouchMove -= StageTouchMoveHandler;
            this.mc_dragzone.TouchEnd -= DragEndHandler;
        }

        private void ToggleHandler(object sender, TouchEventArgs touchEvent)
        {
            IsOpen = !IsOpen;

            // Collapsing hides the text and shrinks the background and drag zone to the 50-pixel
            // button strip; expanding restores the unit vertical scale. Both branches use
            // mc_background, which exists only after Text or BackgroundColor has been assigned at
            // least once.
            if (!IsOpen)
            {
                this.btn_toggle.AddBackground(commonButton.btn_square_small, false, true);
                this.btn_toggle.Label = "+";
                this.tf_debugText.Visible = false;
                this.mc_background.Height = 50;
                this.mc_dragzone.Height = 50;
            }
            else
            {
                this.btn_toggle.AddBackground(commonButton.btn_square_small_red, false, true);
                this.btn_toggle.Label = "-";
                this.tf_debugText.Visible = true; 
                this.mc_background.ScaleY = 1;
                this.mc_dragzone.Height = this.mc_background.Height;
            }
        }

        private void DragBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // Listening on the stage rather than on the drag zone keeps the move tracked even when
            // the finger leaves the zone.
            this.Stage.TouchMove += StageTouchMoveHandler;
            this.mc_dragzone.TouchEnd += DragEndHandler;

            this.OffsetPos = touchEvent.LocalPos;
        }

        private void DragEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.Stage.TouchMove -= this.StageTouchMoveHandler;
            this.mc_dragzone.TouchEnd -= this.DragEndHandler;
        }

        private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            // Example: grabbed at local (20, 10) with the touch now at parent point (300, 200), X
            // becomes 280.
            var parentPos = this.Parent.GlobalToLocal(touchEvent.StagePos);

            this.X = parentPos.X - OffsetPos.X;
            this.Y = parentPos.Y - OffsetPos.Y * this.mc_dragzone.ScaleY;
        }

        private void RefreshDisplay()
        {
            if (this.mc_background != null)
            {
                this.RemoveChild(this.mc_background);
            }
            // Size example: a text width of 400 and a text height of 100 give a 410 by 160
            // rectangle, with 50 of that height for the button row and 10 for padding.
            this.mc_background = Draw.DrawRectangle(this.tf_debugText.Width + 10, 50 + this.tf_debugText.TextHeight + 10, this.BackgroundColor, null);
            this.mc_background.Name = "mc_background";
            // Index 0 keeps the background behind the text, the drag zone and the button.
            this.AddChildAt(this.mc_background, 0);

            // A refresh while collapsed keeps the panel at button-strip height instead of
            // expanding it.
            if (!IsOpen)
            {
                this.mc_background.Height = 50;
            }
            this.mc_dragzone.Height = this.mc_background.Height;
        }
    }
}

/*
 * Two-state toggle sprite: each touch end on it flips Checked, and every assignment to Checked
 * shows the matching on or off asset and raises CheckedChanged.
 */
using Ixtarex.Engine.UI.Flash.Display;
using System;

namespace UserInterface.Components
{
    public class CheckBoxBase : Sprite
    {
        public event EventHandler CheckedChanged;

        private bool _checked;
        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                // Refresh and notify run on every set, even when the value is unchanged, so
                // assigning the same value still fires CheckedChanged.
                _checked = value;
                RefreshDisplay();
                DispatchCheckedChanged();
            }
        }

        protected Sprite mc_off;
        public Sprite AssetOff
        {
            get
            {
                return mc_off;
            }
        }

        protected Sprite mc_on;
        public Sprite AssetOn
        {
            get
            {
                return mc_on;
            }
        }

        public CheckBoxBase() : base()
        {
            // Toggling happens on touch end, not on touch begin.
            this.TouchEnd += TouchEndHandler;
        }

        private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Toggle();
        }

        public virtual void Toggle()
        {
            Checked = !Checked;
        }

        /// <summary>
        /// Either asset may be null and is then skipped; when both are set, exactly one of them is
        /// visible.
        /// </summary>
        protected virtual void RefreshDisplay()
        {
            if (mc_off != null)
            {
                mc_off.Visible = !Checked;
            }

            if (mc_on != null)
            {
                mc_on.Visible = Checked;
            }
        }

        private void DispatchCheckedChanged()
        {
            CheckedChanged?.Invoke(this, new EventArgs());
        }
    }
}

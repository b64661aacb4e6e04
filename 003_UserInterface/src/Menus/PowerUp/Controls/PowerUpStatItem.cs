/*
 * Builds one row of a power-up stat list: a translucent background rectangle, a stat name label,
 * the current value, an arrow bitmap and the powered-up value. Setting StatValue, StatPoweredUp,
 * their string forms or HasIncreased calls RefreshDisplay, which picks one of two layouts. If a
 * distinct powered-up value is present, the arrow and new value appear right-aligned with the old
 * value to their left. Otherwise only the current value shows, right-aligned and tinted by
 * HasIncreased. The background's width drives all horizontal placement, and its bounds are the
 * row's bounds.
 */
using System;
using Ixtarex;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Utilities;
using BlendMode = Ixtarex.Engine.UI.Flash.Display.BlendMode;

namespace UserInterface.Menus.PowerUp.Controls
{
    public class PowerUpStatItem : Sprite
    {
        #region PROPERTIES
        private String _statName;
        public String StatName
        {
            get { return _statName; }
            set
            {
                _statName = value;
                // The label shows a localized string looked up by a key built from the stat name,
                // so "speed" becomes the key "statsName.speed".
                tf_statName.StringID = "statsName."+_statName;
            }
        }

        private float _statValue;
        public float StatValue
        {
            get
            {
                return _statValue;
            }
            set
            {
                _statValue = value;
                // The label is refreshed before the layout, so the layout sees the new text.
                tf_statValue.Text = TextUtilities.FormatNumber(_statValue, 4, 2, 1);
                RefreshDisplay();
            }
        }

        private float _statPoweredUp;
        public float StatPoweredUp
        {
            get
            {
                return _statPoweredUp;
            }
            set
            {
                _statPoweredUp = value;
                tf_statPoweredUp.Text = TextUtilities.FormatNumber(_statPoweredUp, 4, 2, 1);
                RefreshDisplay();
            }
        }
        /// <summary>
        /// Writes only the label text and leaves _statValue untouched, so RefreshDisplay still
        /// chooses the layout from the last numeric values stored.
        /// </summary>
        public String StatValueStr
        {
            get
            {
                return tf_statValue.Text;
            }
            set
            {
                tf_statValue.Text = value;
                RefreshDisplay();
            }
        }

        public String StatPoweredUpStr
        {
            get
            {
                return tf_statPoweredUp.Text;
            }
            set
            {
                tf_statPoweredUp.Text = value;
                RefreshDisplay();
            }
        }

        private Boolean _hasIncreased;
        public Boolean HasIncreased
        {
            get { return _hasIncreased; }
            set
            {
                _hasIncreased = value;
                RefreshDisplay();
            }
        }

        public Sprite BackgroundAsset
        {
            get { return mc_background; }
            private set { ; }
        }
        public TextBase StatNameAsset
        {
            get { return tf_statName; }
            private set { ; }
        }
        public TextBase StatValueAsset
        {
            get { return tf_statValue; }
            private set { ; }
        }
        public TextBase StatPoweredUpAsset
        {
            get { return tf_statPoweredUp; }
            private set { ; } 
        }
        public Sprite ArrowAsset
        {
            get { return mc_arrow; }
            private set { ; }
        }
        #endregion
        #region FIELDS
        private float _padding = 13;
        private float _arrowPadding = 5;
        private TextBase tf_statName;
        private TextBase tf_statValue;
        private TextBase tf_statPoweredUp;
        private BitmapBase mc_arrow;
        private Sprite mc_background;
        #endregion
        #region CONSTRUCTORS
        /// <summary>
        /// Uses the default row size of 466 by 54.
        /// </summary>
        public PowerUpStatItem()
            : this(466, 54) // de gelebte dimensies van stat powerup asset op beeldscherm
        {

        }

        public PowerUpStatItem(float bgWidth, float bgHeight)
        {
            // The rectangle's width is read again by RefreshDisplay for right alignment, and its
            // bounds are returned by UpdateLocalBounds.
            mc_background = Draw.DrawRectangle(bgWidth, bgHeight);
            mc_background.Name = "mc_background";
            mc_background.Alpha = 0.25f;
            AddChild(mc_background);

            tf_statPoweredUp = new TextBase();
            tf_statPoweredUp.Name = "tf_statPoweredUp";
            // X is only a starting value. RefreshDisplay repositions the label once any value or
            // flag setter runs.
            tf_statPoweredUp.X = 0;
            tf_statPoweredUp.Y = 22;
            tf_statPoweredUp.Width = 100; // voorkomt dat de text naar de volgende lijn 'overvloeit'
            tf_statPoweredUp.FontName = "Roboto";
            tf_statPoweredUp.FontSize = 30;
            tf_statPoweredUp.TextColor = 0x65FA23; // licht groen
            tf_statPoweredUp.Align = TextFormatAlign.Left;
            AddChild(tf_statPoweredUp);

            mc_arrow = new BitmapBase(UserInterface.Assets.menuPowerUp.powerUp_statArrow);
            mc_arrow.Name = "mc_arrow";
            mc_arrow.X = 0;
            mc_arrow.Y = 17;
            AddChild(mc_arrow);

            tf_statValue = new TextBase();
            tf_statValue.Name = "tf_statValue";
            tf_statValue.X = 0;
            tf_statValue.Y = 22;
            tf_statValue.Width = 120; // voorkomt dat de text naar de volgende lijn 'overvloeit'
            tf_statValue.FontName = "Roboto";
            tf_statValue.FontSize = 30;
            tf_statValue.TextColor = 0xEAECF6;
            tf_statValue.Align = TextFormatAlign.Right;
            AddChild(tf_statValue);
  
            tf_statName = new TextBase();
            tf_statName.Name = "tf_statName";
            tf_statName.X = _padding;
            tf_statName.Y = 22;
            tf_statName.FontName = "Roboto";
            tf_statName.FontSize = 30;
            tf_statName.TextColor = 0x8892C8; // paars
            tf_statName.Align = TextFormatAlign.Left;
            tf_statName.Width = 232; // voorkomt dat de text naar de volgende lijn 'overvloeit'

            AddChild(tf_statName);
        }
        #endregion

        public override Rectangle UpdateLocalBounds()
        {
 	         // Reports the background's bounds, so text that overflows the rectangle does not
 	         // enlarge the row's measured size.
 	         return mc_background.LocalBounds;
        }

        private void RefreshDisplay()
        {
            // Both floats start at 0, so a new row uses the single-value layout until a setter
            // makes them differ and StatPoweredUp is not -2147483648.
            if (_statPoweredUp != -2147483648 && (_statValue != _statPoweredUp))
            {
                // 15396086 equals 0xEAECF6, the default value colour, so any green from
                // HasIncreased is cleared here.
                tf_statValue.TextColor = 15396086;

                mc_arrow.Visible = true;
                tf_statPoweredUp.Visible = true;

                // Positions are laid out from the right edge leftward. With width 466, padding 13,
                // a text width of 60 and an arrow width of 20: the powered-up text sits at 393,
                // the arrow at 368, and the value at 368 - 10 - 120 = 238.
                tf_statPoweredUp.X = mc_background.Width - _padding - tf_statPoweredUp.TextWidth;
                mc_arrow.X = tf_statPoweredUp.X - _arrowPadding - mc_arrow.Width;
                tf_statValue.X = mc_arrow.X - _arrowPadding * 2 - tf_statValue.Width;
            }
            else
            {
                mc_arrow.Visible = false;
                // HasIncreased affects only this branch. In the two-value layout the colour is
                // always reset.
                tf_statValue.TextColor = (uint)(_hasIncreased ? 0x65FA23 : 0xEAECF6);
                tf_statPoweredUp.Visible = false;

                // Uses the fixed 120 field width rather than the text width, so with width 466 the
                // value field starts at 466 - 13 - 120 = 333 and its right-aligned text ends 13
                // from the edge.
                tf_statValue.X = mc_background.Width - _padding - tf_statValue.Width;
            }
        }
    }
}

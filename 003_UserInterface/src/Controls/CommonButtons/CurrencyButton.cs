/*
 * Shows a button with a label, a currency icon and a formatted number over a background that is
 * either a bitmap loaded from a path or a drawn rounded rectangle. Both constructors insert the
 * background at index 0 of mc_content, so it sits behind everything added later, and then call
 * Init. Init builds the icon and value text and fixes the hit area from the background bounds.
 * Setting LabelPosition or CurrencyValue runs RefreshDisplay, which lays out the label, icon and
 * value relative to the background.
 */
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Controls.CommonButtons
{
    public class CurrencyButton : ButtonBase
    {
        /// <summary>
        /// Init sets this to Top without calling RefreshDisplay, so nothing is laid out by position
        /// until LabelPosition or CurrencyValue is assigned.
        /// </summary>
        LabelPositions _labelPosition;
        int _currencyValue;

        UserInterface.Controls.CommonMisc.CurrencyIcon mc_icon;
        UserInterface.Components.TextBase tf_value;

        protected Sprite mc_background;

        #region AUTOGEN_GETTER_SETTERS
        public TextBase ValueTextField { get => tf_value; }
        public UserInterface.Controls.CommonMisc.CurrencyIcon IconAsset { get => mc_icon; }
        #endregion

        #region AUTOGEN_GETTER_SETTERS_WITH_LOGIC
        public LabelPositions LabelPosition
        {
            get => _labelPosition;
            set { _labelPosition = value; RefreshDisplay(); }
        }
        public string CurrencyIconPath
        {
            get => mc_icon.IconPath;
            set => mc_icon.IconPath = value;
        }
        public int CurrencyValue
        {
            get => _currencyValue;
            set
            {
                _currencyValue = value;
                // The text is set before RefreshDisplay because the Top and Bottom layouts read
                // tf_value.TextWidth to place the icon and value as a group.
                tf_value.Text = Utilities.TextUtilities.FormatNumber(_currencyValue, 4, 2, 1);
                RefreshDisplay();
            }
        }
        /// <summary>
        /// Both offsets are added only in the Top and Bottom layouts. Their setters do not refresh,
        /// so a change shows up only on the next LabelPosition or CurrencyValue assignment.
        /// </summary>
        public float ValuePosOffest { get; set; }
        public float LabelPosOffset { get; set; }
        #endregion

        // ----------------------------------------------------------------------------------
        // Constructor
        // ----------------------------------------------------------------------------------

        public CurrencyButton(string backgroundPath) : base()
        {
            mc_background = new UserInterface.Components.BitmapBase(backgroundPath);
            mc_background.Name = "mc_background";
            mc_content.AddChildAt(mc_background, 0);
            Init();
        }

        /// <summary>
        /// With the defaults, the background is a 412 by 140 rounded rectangle from
        /// DrawRoundRectangle.
        /// </summary>
        public CurrencyButton(float width = 412.0f, float height = 140.0f, uint color = 13853440) : base()
        {
            mc_background = Utilities.Draw.DrawRoundRectangle(width, height, 30, color, null);
            mc_background.Name = "mc_background";
            mc_content.AddChildAt(mc_background, 0);
            Init();
        }

        void Init()
        {
            // The icon is 70 unless the background is shorter than 140, in which case it is half
            // the height. For example, a height of 100 gives 50, and the default 140 keeps 70.
            float iconSize = 70.0f;
            if (mc_background.Height < iconSize * 2)
                iconSize = mc_background.Height * 0.5f;

            // Configure me
            Textfield.X = mc_background.X;
            // The inherited label starts at the vertical middle of the background and spans its
            // full width.
            Textfield.Y = mc_background.Y + mc_background.Height * 0.5f;
            Textfield.Width = mc_background.Width;

            // value icon
            mc_icon = new UserInterface.Controls.CommonMisc.CurrencyIcon();
            mc_icon.Name = "mc_icon";
            // The bounds are centered on the origin, so the icon's X and Y mark its center, which
            // is why RefreshDisplay adds half the icon width.
            mc_icon.Bounds = new Rectangle(iconSize * -0.5f, iconSize * -0.5f, iconSize, iconSize); 
            // The icon shows the "Soft" currency until CurrencyIconPath is set.
            mc_icon.IconPath = UserInterface.Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath("Soft");
            mc_content.AddChild(mc_icon);

            // money text
            tf_value = new UserInterface.Components.TextBase();
            tf_value.Name = "tf_value";
            tf_value.TextColor = 0xEAECF6;
            tf_value.Align = TextFormatAlign.Left;
            tf_value.VAlign = TextFormatVAlign.Center;
            mc_content.AddChild(tf_value);

            _labelPosition = LabelPositions.Top;

            // The hit area is measured once, in this button's own coordinates, so later resizing
            // of the background does not change it.
            HitRect = mc_background.GetBounds(this);
        }

        // ----------------------------------------------------------------------------------
        // SetDisabledState()
        // ----------------------------------------------------------------------------------
        protected override void SetDisabledState()
        {
            // While mouse input is off, the whole button is drawn at 40% opacity.
            Alpha = MouseEnabled ? 1.0f : 0.4f;
        }

        // ----------------------------------------------------------------------------------
        // RefreshDisplay()
        // ----------------------------------------------------------------------------------
        void RefreshDisplay()
        {
            // Top and Bottom share the same horizontal layout, and only Left is handled below. Any
            // other position leaves the layout unchanged.
            if (LabelPosition == LabelPositions.Bottom || LabelPosition == LabelPositions.Top)
            {
                // Label
                tf.Width = mc_background.Width - 10;
                tf.X = mc_background.X + 5;
                // Currency Description
                tf_value.Width = mc_background.Width - mc_icon.Width - 10;
                // Icon & value
                // .X
                mc_icon.X = (mc_background.X) + (mc_icon.Width / 2) + (mc_background.Width - (mc_icon.Width + tf_value.TextWidth + 10)) / 2;
                // The icon X set above roughly centers the icon and value together. With
                // background X 0, width 412, icon width 70 and text width 100, the leftover space
                // is 412-180=232, so the icon center is 35+116=151 and the value starts at
                // 151+35+5=191.
                tf_value.X = mc_icon.X + mc_icon.Width / 2 + 5;
                // .Y
                if (LabelPosition == LabelPositions.Bottom)
                {
                    // For Bottom, the label sits at 2.75/4 of the height and the value and icon at
                    // 1/4. With height 140 that is 96.25 and 35 from the background top.
                    tf.Y = mc_background.Y + (mc_background.Height / 4 * 2.75f) + LabelPosOffset;
                    tf_value.Y = mc_background.Y + (mc_background.Height / 4) + ValuePosOffest;
                    mc_icon.Y = mc_background.Y + (mc_background.Height / 4) + ValuePosOffest;
                }
                else
                {
                    // Top is the same split with the rows swapped: the label at 1/4 and the value
                    // and icon at 2.75/4.
                    tf.Y = mc_background.Y + (mc_background.Height / 4) + LabelPosOffset;
                    tf_value.Y = mc_background.Y + (mc_background.Height / 4 * 2.75f) + ValuePosOffest;
                    mc_icon.Y = mc_background.Y + (mc_background.Height / 4 * 2.75f) + ValuePosOffest;
                }

                return;
            }

            // The Left layout uses fixed 55 and 59 margins, ignores mc_background.Y and both
            // offsets, and changes both alignments. The Top and Bottom branches never reset those
            // alignments, so they persist after switching back.
            if (LabelPosition == LabelPositions.Left)
            {
                // Label
                tf.Width = mc_background.Width - 55;
                tf.X = 55f;
                tf.Y = mc_background.Height * 0.5f;
                tf.Align = TextFormatAlign.Left;

                // Currency Description
                tf_value.Width = mc_background.Width - 59.0f;
                tf_value.Align = TextFormatAlign.Right;
                tf_value.Y = mc_background.Height * 0.5f;
                tf_value.X = 0.0f;

                // With width 412 and icon width 70, the value field is 353 wide and the icon
                // center is at 283.
                mc_icon.X = tf_value.Width - mc_icon.Width;
                mc_icon.Y = mc_background.Y + mc_background.Height * 0.5f;
            }
        }
    }
}

/*
 * Debug screen that draws three columns of sample text at growing font sizes, with a row of three
 * buttons that switch the DisplayModes value used to style them. Init builds the fixed children.
 * OnFocusIn resets the mode and fills both lists. Each button tap casts the tapped index to
 * DisplayModes and rebuilds the samples. The sample callbacks read DisplayMode when each item is
 * made, so RefreshDisplay clears the lists before it sets their counts. Two extra labels show a
 * string from LocalizationManager.ApplyIdealFont as it is and with its angle brackets and slashes
 * removed.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Debug
{
    public class FontTest : MenuBase
    {
        #region Enums

        /// <summary>
        /// Member order matches the option buttons, because the tap handler casts the button index
        /// directly: 0 is BlackOnWhite, 1 is WhiteOnBlack and 2 is WhiteOnWhiteShadow. Reordering
        /// or inserting members changes which button picks which mode.
        /// </summary>
        public enum DisplayModes
        {
            BlackOnWhite,
            WhiteOnBlack,
            WhiteOnWhiteShadow
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read by the three sample callbacks only when an item is created, so setting it alone
        /// does not restyle items that already exist.
        /// </summary>
        public DisplayModes DisplayMode { get; set; }

        #endregion

        #region Fields

        private ListBase list_options;
        private ListBase list_bebas;
        private ListBase list_myriad;
        private ListBase list_myriad_bold;
        private Sprite mc_background;
        private TextBase tf_testEncode;
        private TextBase tf_testEncoded;

        #endregion

        #region Constructors

        public FontTest()
        {
            TitleStrId = "Font test";
            Name = "menu_fontTest";
        }

        #endregion

        #region Protected Methods

        protected override void Init()
        {
            base.Init();

            tf_testEncode = new TextBase
            {
                Name = "tf_testEncode",
                X = 500,
                Y = 300,
                Width = 500,
                Text = LocalizationManager.ApplyIdealFont("TestName encoding")
            };
            AddChild(tf_testEncode);

            tf_testEncoded = new TextBase
            {
                Name = "tf_testEncode",
                X = 900,
                Y = 300,
                Width = 1000
            };
            // Removes every '<', '>' and '/' from the same ApplyIdealFont result and assigns it
            // through PlainText, so the two labels show the text with and without those
            // characters.
            string value = LocalizationManager.ApplyIdealFont("TestName encoding").Replace("<", string.Empty);
            value = value.Replace(">", string.Empty);
            value = value.Replace("/", string.Empty);
            tf_testEncoded.PlainText = value;
            AddChild(tf_testEncoded);

            // Added after the two encoding labels, so it is drawn over them, and before the lists,
            // so it stays beneath the samples. It is visible only in WhiteOnBlack mode.
            mc_background = Draw.DrawRectangle(Global.Master, 0, null);
            mc_background.Name = "mc_background";
            mc_background.Alpha = 0.6f;
            AddChild(mc_background);

            list_myriad_bold = new ListBase(typeof(TextBase))
            {
                Name = "list_myriad_bold",
                X = 1350,
                Y = 350,
                CreateItemFunction = MyriadBoldCreateItemHandler
            };
            AddChild(list_myriad_bold);

            list_myriad = new ListBase(typeof(TextBase))
            {
                Name = "list_myriad",
                X = 650,
                Y = 350,
                CreateItemFunction = MyriadCreateItemHandler
            };
            AddChild(list_myriad);

            list_bebas = new ListBase(typeof(TextBase))
            {
                Name = "list_bebas",
                X = 50,
                Y = 350,
                CreateItemFunction = BebasCreateItemHandler
            };
            AddChild(list_bebas);

            // Holds PlaceholderButton items laid out in a row by OptionsCreateItemHandler. Its
            // count is set only on focus.
            list_options = new ListBase(typeof(PlaceholderButton))
            {
                Name = "list_options",
                X = 100,
                Y = 160,
                CreateItemFunction = OptionsCreateItemHandler
            };
            AddChild(list_options);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The tap listener exists only while the menu has focus and is paired with the removal in
        /// UnregisterFocusedListeners.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            list_options.ItemTouchEnd += OptionsItemTapHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            list_options.ItemTouchEnd -= OptionsItemTapHandler;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // The background is resized to the stage on every focus, so a stage size that changed
            // between visits is picked up.
            PositionUtilities.SetFullScreen(mc_background, Stage);
            // Every focus starts again in BlackOnWhite, whatever mode was chosen on an earlier
            // visit.
            DisplayMode = DisplayModes.BlackOnWhite;
            RefreshDisplay();
            // One button per DisplayModes member. The count must stay equal to the number of
            // members for the cast in OptionsItemTapHandler to produce a defined value.
            list_options.ItemCount = 3;
        }

        private void OptionsItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            // For example, tapping button index 1 sets WhiteOnBlack.
            DisplayMode = (DisplayModes)e.ItemIndex;
            RefreshDisplay();
        }

        private void RefreshDisplay()
        {
            mc_background.Visible = DisplayMode == DisplayModes.WhiteOnBlack;
            // Clearing makes every sample be created again through its callback, which is where
            // the new DisplayMode takes effect.
            list_bebas.ClearAllItems();
            list_myriad.ClearAllItems();
            list_myriad_bold.ClearAllItems();
            // Seven rows per column: itemIndex 0 to 6 gives font sizes from 20 to 50 in steps of
            // 5, placed 120 apart.
            list_bebas.ItemCount = 7;
            list_myriad.ItemCount = 7;
            list_myriad_bold.ItemCount = 7;
        }

        private DisplayObject OptionsCreateItemHandler(int itemIndex, object[] args)
        {
            PlaceholderButton placeholderButton;
            // The default branch covers index 0 and any index above 2. Indexes 1 and 2 get their
            // own colours, and only index 2 keeps the default text shadow.
            switch (itemIndex)
            {
                default:
                    placeholderButton = new PlaceholderButton(312f, 100f, 15396086U, 50, false)
                    {
                        Textfield =
                        {
                            TextColor = 3814706U,
                            UseDefaultShadow = false
                        }
                    };
                    break;
                case 1:
                    placeholderButton = new PlaceholderButton(312f, 100f, 3814706U, 50, false)
                    {
                        Textfield =
                        {
                            TextColor = 15396086U,
                            UseDefaultShadow = false
                        }
                    };
                    break;
                case 2:
                    placeholderButton = new PlaceholderButton(312f, 100f, 15396086U, 50, false)
                    {
                        Textfield =
                        {
                            TextColor = 15396086U,
                            UseDefaultShadow = true
                        }
                    };
                    break;
            }
            placeholderButton.Name = "item_" + itemIndex;
            // Buttons are 420 apart, leaving a gap after each 312-wide button, so index 2 sits at
            // X 840.
            placeholderButton.X = 420 * itemIndex;
            placeholderButton.Y = 0f;
            // Labels are 1-based, so index 0 reads "Display #1".
            placeholderButton.Label = "Display #" + (itemIndex + 1);
            return placeholderButton;
        }

        /// <summary>
        /// Sample for the first column. Unlike the other two callbacks, it sets no FontName and
        /// forces upper case.
        /// </summary>
        private DisplayObject BebasCreateItemHandler(int itemIndex, object[] args)
        {
            TextBase item = new TextBase
            {
                Name = "item_" + itemIndex,
                X = 0,
                Y = 120 * itemIndex,
                Width = 800
            };
            // Index 3 gives 20 + 15 = 35 points, and the label text repeats that number.
            item.FontSize = 20 + (itemIndex * 5);
            // Only BlackOnWhite gets the first colour. WhiteOnBlack and WhiteOnWhiteShadow share
            // the second and differ only by the shadow flag below and by whether the background is
            // shown.
            if (DisplayMode == DisplayModes.BlackOnWhite)
            {
                item.TextColor = 3814706U;
            }
            else
            {
                item.TextColor = 15396086U;
            }
            item.UseDefaultShadow = DisplayMode == DisplayModes.WhiteOnWhiteShadow;
            item.Align = TextFormatAlign.Left;
            item.IsUpperCase = true;
            item.AntiSpillType = AntiSpillType.None;
            item.Multiline = true;
            item.Text = "Beubas Neue Regular - " + item.FontSize + " pts.";
            return item;
        }

        /// <summary>
        /// Same layout and size rule as the first column, but with the Roboto font and no upper
        /// casing.
        /// </summary>
        private DisplayObject MyriadCreateItemHandler(int itemIndex, object[] args)
        {
            TextBase item = new TextBase
            {
                Name = "item_" + itemIndex,
                X = 0,
                Y = 120 * itemIndex,
                Width = 800,
                FontSize = 20 + (itemIndex * 5),
                FontName = "Roboto"
            };
            if (DisplayMode == DisplayModes.BlackOnWhite)
            {
                item.TextColor = 3814706U;
            }
            else
            {
                item.TextColor = 15396086U;
            }
            item.UseDefaultShadow = DisplayMode == DisplayModes.WhiteOnWhiteShadow;
            item.Align = TextFormatAlign.Left;
            item.IsUpperCase = false;
            item.AntiSpillType = AntiSpillType.None;
            item.Multiline = true;
            item.Text = "Myriad Pro Regular - " + item.FontSize + " pts.";
            return item;
        }

        /// <summary>
        /// Same as MyriadCreateItemHandler except for the Roboto-Bold font and its label text.
        /// </summary>
        private DisplayObject MyriadBoldCreateItemHandler(int itemIndex, object[] args)
        {
            TextBase item = new TextBase
            {
                Name = "item_" + itemIndex,
                X = 0,
                Y = 120 * itemIndex,
                Width = 800,
                FontSize = 20 + (itemIndex * 5),
                FontName = "Roboto-Bold"
            };
            if (DisplayMode == DisplayModes.BlackOnWhite)
            {
                item.TextColor = 3814706U;
            }
            else
            {
                item.TextColor = 15396086U;
            }
            item.UseDefaultShadow = DisplayMode == DisplayModes.WhiteOnWhiteShadow;
            item.Align = TextFormatAlign.Left;
            item.IsUpperCase = false;
            item.AntiSpillType = AntiSpillType.None;
            item.Multiline = true;
            item.Text = "Myriad Pro Bold - " + item.FontSize + " pts.";
            return item;
        }

        #endregion
    }
}

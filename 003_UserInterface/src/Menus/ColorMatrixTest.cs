/*
 * A debug menu that shows one large button bitmap and lets the user tune a colour matrix on it
 * with three rows of Down/Up buttons for brightness, contrast and saturation. The constructor
 * builds the whole layout; each row holds a label and two buttons whose TouchEnd handlers change
 * one of three float fields by 0.1. Every handler then passes all three current values to
 * Colorize.SetColorMatrix on the same bitmap and rewrites its own label, so the bitmap always
 * reflects the combined settings. The values start at zero and persist across focus changes, since
 * nothing resets them.
 */
using System;

using Ixtarex.Aspects;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Utilities;

namespace UserInterface.Menus
{
    using Menus = global::UserInterface.Menus;

    namespace Debug
    {
        /// <summary>
        /// The class has no access modifier, so it is internal to its assembly; it combines
        /// MenuBase with the IFastAccess interface.
        /// </summary>
        class ColorMatrixTest : MenuBase, IFastAccess
        {
            /// <summary>
            /// All display objects are created here rather than in Init, so they exist as soon as
            /// the menu is constructed; positions depend on Global.Master.Height as read at this
            /// moment.
            /// </summary>
            public
                                                  ColorMatrixTest ()
                                                  {
                                                    mc_target = new BitmapBase (commonButton.btn_large);
                                                    mc_target.X = 100;
                                                    // Vertical centring puts the top edge half the
                                                    // bitmap's height above the screen midpoint; for
                                                    // example, with a master height of 1080 and a bitmap
                                                    // height of 200, Y = 540 - 100 = 440.
                                                    mc_target.Y = Global.Master.Height * 0.5f - mc_target.Height * 0.5f;
                                                    this.AddChild (mc_target);

                                                    // Labels use the BebasNeue font at size 50 with a
                                                    // fixed width of 250, which matches the 250-pixel
                                                    // offset later used for the Down button.
                                                    tf_brightness = new TextBase ();
                                                    // Each label starts 50 pixels to the right of the
                                                    // target's right edge, so all three rows share one
                                                    // column tied to the target's width.
                                                    tf_brightness.X = mc_target.X + mc_target.Width + 50;
                                                    // Rows are spaced 100 pixels apart around the screen
                                                    // midpoint: brightness at -100, contrast at 0,
                                                    // saturation at +100.
                                                    tf_brightness.Y = Global.Master.Height * 0.5f - 100;
                                                    tf_brightness.FontName = "BebasNeue";
                                                    tf_brightness.FontSize = 50;
                                                    tf_brightness.Width = 250;
                                                    // The initial text reads "0" rather than the "0.0"
                                                    // the handlers write, so the first tap changes the
                                                    // format as well as the number.
                                                    tf_brightness.Text = "Brightness: 0";
                                                    this.AddChild (tf_brightness);

                                                    btn_brightnessDown = new ButtonBase ();
                                                    // The local alias only shortens the setup lines; it
                                                    // refers to the same ButtonBase object as the field.
                                                    ButtonBase brightnessDownButton = btn_brightnessDown;
                                                    BitmapBase brightnessDownBitmap = new BitmapBase (commonButton.btn_square_small);
                                                    // Shifting the bitmap right by half its width and up
                                                    // by half its height sets it relative to the
                                                    // button's origin; a 100 by 60 bitmap lands at (50,
                                                    // -30).
                                                    brightnessDownBitmap.X = brightnessDownBitmap.Width * 0.5f;
                                                    brightnessDownBitmap.Y = -brightnessDownBitmap.Height * 0.5f;
                                                    // The label text field takes the bitmap's width and
                                                    // the same X, so the text spans the bitmap's
                                                    // horizontal extent.
                                                    brightnessDownButton.Textfield.Width = brightnessDownBitmap.Width;
                                                    brightnessDownButton.Textfield.X = brightnessDownBitmap.X;
                                                    brightnessDownButton.Label = "Down";
                                                    // Inserting at index 0 puts the bitmap first in
                                                    // Content's child list, so it draws beneath the
                                                    // button's other content.
                                                    brightnessDownButton.Content.AddChildAt (brightnessDownBitmap, 0);
                                                    // Down sits 250 pixels right of the label's left
                                                    // edge, which equals the label's width, and Up sits
                                                    // another 100 pixels further.
                                                    btn_brightnessDown.X = tf_brightness.X + 250;
                                                    btn_brightnessDown.Y = tf_brightness.Y;
                                                    // The 0.7 scale shrinks the whole button, bitmap and
                                                    // text together, after its layout was set at full
                                                    // size.
                                                    btn_brightnessDown.ScaleX = 0.7f;
                                                    btn_brightnessDown.ScaleY = 0.7f;
                                                    // Each TouchEnd event on this button lowers
                                                    // brightness by one step of 0.1.
                                                    btn_brightnessDown.TouchEnd += Btn_brightnessDown_TouchEnd;
                                                    this.AddChild (btn_brightnessDown);

                                                    // The Up button repeats the Down setup, differing
                                                    // only in label, X offset and handler.
                                                    btn_brightnessUp = new ButtonBase ();
                                                    ButtonBase brightnessUpButton = btn_brightnessUp;
                                                    BitmapBase brightnessUpBitmap = new BitmapBase (commonButton.btn_square_small);
                                                    brightnessUpBitmap.X = brightnessUpBitmap.Width * 0.5f;
                                                    brightnessUpBitmap.Y = -brightnessUpBitmap.Height * 0.5f;
                                                    brightnessUpButton.Textfield.Width = brightnessUpBitmap.Width;
                                                    brightnessUpButton.Textfield.X = brightnessUpBitmap.X;
                                                    brightnessUpButton.Label = "Up";
                                                    brightnessUpButton.Content.AddChildAt (brightnessUpBitmap, 0);
                                                    btn_brightnessUp.X = tf_brightness.X + 350;
                                                    btn_brightnessUp.Y = tf_brightness.Y;
                                                    btn_brightnessUp.ScaleX = 0.7f;
                                                    btn_brightnessUp.ScaleY = 0.7f;
                                                    btn_brightnessUp.TouchEnd += Btn_brightnessUp_TouchEnd;
                                                    this.AddChild (btn_brightnessUp);



                                                    // The contrast row uses the same construction as the
                                                    // brightness row, sitting on the screen midpoint.
                                                    tf_contrast = new TextBase ();
                                                    tf_contrast.X = mc_target.X + mc_target.Width + 50;
                                                    tf_contrast.Y = Global.Master.Height * 0.5f;
                                                    tf_contrast.FontName = "BebasNeue";
                                                    tf_contrast.FontSize = 50;
                                                    tf_contrast.Width = 250;
                                                    tf_contrast.Text = "Contrast: 0";
                                                    this.AddChild (tf_contrast);

                                                    // Same construction as the brightness Down button,
                                                    // with the contrast row's Y and handler.
                                                    btn_contrastDown = new ButtonBase ();
                                                    ButtonBase contrastDownButton = btn_contrastDown;
                                                    BitmapBase contrastDownBitmap = new BitmapBase (commonButton.btn_square_small);
                                                    contrastDownBitmap.X = contrastDownBitmap.Width * 0.5f;
                                                    contrastDownBitmap.Y = -contrastDownBitmap.Height * 0.5f;
                                                    contrastDownButton.Textfield.Width = contrastDownBitmap.Width;
                                                    contrastDownButton.Textfield.X = contrastDownBitmap.X;
                                                    contrastDownButton.Label = "Down";
                                                    contrastDownButton.Content.AddChildAt (contrastDownBitmap, 0);
                                                    btn_contrastDown.X = tf_contrast.X + 250;
                                                    btn_contrastDown.Y = tf_contrast.Y;
                                                    btn_contrastDown.ScaleX = 0.7f;
                                                    btn_contrastDown.ScaleY = 0.7f;
                                                    btn_contrastDown.TouchEnd += Btn_contrastDown_TouchEnd;
                                                    this.AddChild (btn_contrastDown);

                                                    // Same as the contrast Down button, placed 100
                                                    // pixels further right and wired to the raising
                                                    // handler.
                                                    btn_contrastUp = new ButtonBase ();
                                                    ButtonBase contrastUpButton = btn_contrastUp;
                                                    BitmapBase contrastUpBitmap = new BitmapBase (commonButton.btn_square_small);
                                                    contrastUpBitmap.X = contrastUpBitmap.Width * 0.5f;
                                                    contrastUpBitmap.Y = -contrastUpBitmap.Height * 0.5f;
                                                    contrastUpButton.Textfield.Width = contrastUpBitmap.Width;
                                                    contrastUpButton.Textfield.X = contrastUpBitmap.X;
                                                    contrastUpButton.Label = "Up";
                                                    contrastUpButton.Content.AddChildAt (contrastUpBitmap, 0);
                                                    btn_contrastUp.X = tf_contrast.X + 350;
                                                    btn_contrastUp.Y = tf_contrast.Y;
                                                    btn_contrastUp.ScaleX = 0.7f;
                                                    btn_contrastUp.ScaleY = 0.7f;
                                                    btn_contrastUp.TouchEnd += Btn_contrastUp_TouchEnd;
                                                    this.AddChild (btn_contrastUp);



                                                    // The saturation row is the third copy of this
                                                    // layout, 100 pixels below contrast.
                                                    tf_saturation = new TextBase ();
                                                    tf_saturation.X = mc_target.X + mc_target.Width + 50;
                                                    tf_saturation.Y = Global.Master.Height * 0.5f + 100;
                                                    tf_saturation.FontName = "BebasNeue";
                                                    tf_saturation.FontSize = 50;
                                                    tf_saturation.Width = 250;
                                                    tf_saturation.Text = "Saturation: 0";
                                                    this.AddChild (tf_saturation);

                                                    btn_saturationDown = new ButtonBase ();
                                                    ButtonBase saturationDownButton = btn_saturationDown;
                                                    BitmapBase saturationDownBitmap = new BitmapBase (commonButton.btn_square_small);
                                                    saturationDownBitmap.X = saturationDownBitmap.Width * 0.5f;
                                                    saturationDownBitmap.Y = -saturationDownBitmap.Height * 0.5f;
                                                    saturationDownButton.Textfield.Width = saturationDownBitmap.Width;
                                                    saturationDownButton.Textfield.X = saturationDownBitmap.X;
                                                    saturationDownButton.Label = "Down";
                                                    saturationDownButton.Content.AddChildAt (saturationDownBitmap, 0);
                                                    btn_saturationDown.X = tf_saturation.X + 250;
                                                    btn_saturationDown.Y = tf_saturation.Y;
                                                    btn_saturationDown.ScaleX = 0.7f;
                                                    btn_saturationDown.ScaleY = 0.7f;
                                                    btn_saturationDown.TouchEnd += Btn_saturationDown_TouchEnd;
                                                    this.AddChild (btn_saturationDown);

                                                    // Last button of the layout, completing the
                                                    // saturation row.
                                                    btn_saturationUp = new ButtonBase ();
                                                    ButtonBase saturationUpButton = btn_saturationUp;
                                                    BitmapBase saturationUpBitmap = new BitmapBase (commonButton.btn_square_small);
                                                    saturationUpBitmap.X = saturationUpBitmap.Width * 0.5f;
                                                    saturationUpBitmap.Y = -saturationUpBitmap.Height * 0.5f;
                                                    saturationUpButton.Textfield.Width = saturationUpBitmap.Width;
                                                    saturationUpButton.Textfield.X = saturationUpBitmap.X;
                                                    saturationUpButton.Label = "Up";
                                                    saturationUpButton.Content.AddChildAt (saturationUpBitmap, 0);
                                                    btn_saturationUp.X = tf_saturation.X + 350;
                                                    btn_saturationUp.Y = tf_saturation.Y;
                                                    btn_saturationUp.ScaleX = 0.7f;
                                                    btn_saturationUp.ScaleY = 0.7f;
                                                    btn_saturationUp.TouchEnd += Btn_saturationUp_TouchEnd;
                                                    this.AddChild (btn_saturationUp);
                                                  }

            /// <summary>
            /// The only display object whose colours change; every handler passes it to
            /// Colorize.SetColorMatrix.
            /// </summary>
            BitmapBase                            mc_target;


            /// <summary>
            /// Each of the three values defaults to 0 and is not bounded anywhere in this class, so
            /// repeated taps can push it negative or past 1.
            /// </summary>
            float                                 brightness;
            TextBase                              tf_brightness;
            ButtonBase                            btn_brightnessUp;
            ButtonBase                            btn_brightnessDown;

            float                                 contrast;
            TextBase                              tf_contrast;
            ButtonBase                            btn_contrastUp;
            ButtonBase                            btn_contrastDown;

            float                                 saturation;
            TextBase                              tf_saturation;
            ButtonBase                            btn_saturationUp;
            ButtonBase                            btn_saturationDown;


            /// <summary>
            /// Raises contrast by 0.1, then reapplies the matrix and relabels; starting from 0, two
            /// taps give 0.2 and the label shows "Contrast: 0.2".
            /// </summary>
            void                                  Btn_contrastUp_TouchEnd (Object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
                                                  {
                                                    // Steps of 0.1f are not exact in binary floating
                                                    // point, so the stored value drifts slightly, but
                                                    // the one-decimal format hides this.
                                                    contrast += 0.1f;

                                                    // Each handler passes all three current values, not
                                                    // only the one it changed, and the label update
                                                    // follows the matrix call so both reflect the same
                                                    // state.
                                                    Colorize.SetColorMatrix (mc_target, brightness, contrast, saturation);
                                                    // The "0.0" format always shows one decimal place,
                                                    // so a value of -0.3 appears as "-0.3".
                                                    tf_contrast.Text = "Contrast: " + contrast.ToString ("0.0");
                                                  }

            /// <summary>
            /// Mirror of the Up handler: subtracts 0.1, so from 0 one tap gives -0.1, then
            /// reapplies and relabels.
            /// </summary>
            void                                  Btn_contrastDown_TouchEnd (Object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
                                                  {
                                                    contrast -= 0.1f;

                                                    Colorize.SetColorMatrix (mc_target, brightness, contrast, saturation);
                                                    tf_contrast.Text = "Contrast: " + contrast.ToString ("0.0");
                                                  }


            /// <summary>
            /// Same step, apply and relabel order as the contrast handlers, applied to saturation
            /// and its label.
            /// </summary>
            void                                  Btn_saturationUp_TouchEnd (Object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
                                                  {
                                                    saturation += 0.1f;

                                                    Colorize.SetColorMatrix (mc_target, brightness, contrast, saturation);
                                                    tf_saturation.Text = "Saturation: " + saturation.ToString ("0.0");
                                                  }

            void                                  Btn_saturationDown_TouchEnd (Object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
                                                  {
                                                    saturation -= 0.1f;

                                                    Colorize.SetColorMatrix (mc_target, brightness, contrast, saturation);
                                                    tf_saturation.Text = "Saturation: " + saturation.ToString ("0.0");
                                                  }


            /// <summary>
            /// The brightness handlers follow the same order; the label is rewritten only after the
            /// matrix call returns.
            /// </summary>
            void                                  Btn_brightnessUp_TouchEnd (Object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
                                                  {
                                                    brightness += 0.1f;

                                                    Colorize.SetColorMatrix (mc_target, brightness, contrast, saturation);
                                                    tf_brightness.Text = "Brightness: " + brightness.ToString ("0.0");
                                                  }

            /// <summary>
            /// Lowers brightness by 0.1; three Down taps from the start give about -0.3, shown as
            /// "Brightness: -0.3", with the matrix rebuilt after each tap.
            /// </summary>
            void                                  Btn_brightnessDown_TouchEnd (Object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
                                                  {
                                                    brightness -= 0.1f;

                                                    Colorize.SetColorMatrix (mc_target, brightness, contrast, saturation);
                                                    tf_brightness.Text = "Brightness: " + brightness.ToString ("0.0");
                                                  }

            /// <summary>
            /// Init, Destroy and the listener registration overrides only call their base versions
            /// and add no behaviour of their own.
            /// </summary>
            protected override void               Init ()
                                                  {
                                                    base.Init ();

                                                  }

            protected override void               Destroy ()
                                                  {
                                                    base.Destroy ();

                                                  }

            protected override void               RegisterFocusedListeners ()
                                                  {
                                                    base.RegisterFocusedListeners ();
                                                  }

            protected override void               UnregisterFocusedListeners ()
                                                  {
                                                    base.UnregisterFocusedListeners ();
                                                  }

            /// <summary>
            /// Focus in only runs the base handling; nothing here resets the three values, so
            /// returning to the menu keeps the earlier settings and labels.
            /// </summary>
            protected override void               OnFocusIn (Object sender, EventArgs e)
                                                  {
                                                    base.OnFocusIn (sender, e);

                                                  }
        }
    }
}

/*
 * A main-menu button built on RedDotVFXButton that adds a multiline description under the label,
 * restyles the label and news icon, and overlays a caption for the disabled state. The constructor
 * places each piece at fixed pixel positions. The MouseEnabled property then links input state to
 * the look: it shows the caption and desaturates the content clip while input is off.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Filters;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;
using TextFormat = Ixtarex.Engine.UI.Flash.Text.TextFormat;
using UserInterface.Utilities;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.Main.Controls
{
    public class MainButtonFull : RedDotVFXButton
    {
        TextBase tf_disabled;
        TextBase tf_description;

        public string DescriptionStringID
        {
            get
            {
                return tf_description.StringID;
            }

            set
            {
                tf_description.StringID = value;
            }
        }

        /// <summary>
        /// Because this hides the base property with new, its side effects run only when set
        /// through a MainButtonFull reference; setting it through the base type skips them.
        /// </summary>
        public new bool MouseEnabled
        {
            get
            {
                return base.MouseEnabled;
            }

            set
            {
                base.MouseEnabled = value;
                
                this.tf_disabled.Visible = !MouseEnabled;

                if (!MouseEnabled)
                {
                    Colorize.Desaturate(this.mc_content);
                } else
                {
                    // Re-enabling clears every filter on mc_content, so any other filter placed on
                    // that clip is dropped along with the desaturation.
                    this.mc_content.Filters = new Filter[0];
                }
            }
        }
        
        public TextBase TextFieldLabel
        {
            get
            {
                return Textfield;
            }
        }

        public TextBase TextFieldDescription
        {
            get
            {
                return tf_description;
            }
        }

        public MainButtonFull(string backgroundPath) : base(backgroundPath)
        {
            this.tf_description = new TextBase();
            this.tf_description.Name = "tf_description";
            this.tf_description.X = 80;
            this.tf_description.Y = 750;
            this.tf_description.Width = 500;
            this.tf_description.FontName = "Roboto";
            this.tf_description.FontSize = 30;
            this.tf_description.TextColor = 0x8F7166;
            this.tf_description.Multiline = true;
            this.tf_description.AntiSpillType = AntiSpillType.NO_ANTI_SPILL;

            // The description goes inside mc_content, so it is desaturated with the rest of the
            // content, while tf_disabled is added to the button itself and keeps its colour.
            this.mc_content.AddChild(this.tf_description);

            this.tf.Name = "tf_label";
            this.tf.X = 60;
            this.tf.Y = 632;
            // The label width follows the background, so a 600 px background gives a 520 px label.
            this.tf.Width = this.mc_background.Width - 80;
            this.tf.FontName = "BebasNeue";
            this.tf.FontSize = 80;
            this.tf.TextColor = 0xEAECF6;
            this.tf.Filters = new Filter[1] {
                    new GlowFilter(Color32.FromARGB (0xFFD56F2D), 50, 50, 1, false)
                };
            
            this.tf_disabled = new TextBase();
            this.tf_disabled.Name = "tf_disabled";
            this.tf_disabled.X = 10;
            this.tf_disabled.Y = 418;
            this.tf_disabled.Width = this.mc_background.Width - 20;
            this.tf_disabled.FontName = "BebasNeue";
            this.tf_disabled.FontSize = 60;
            this.tf_disabled.TextColor = 0xEAECF6;
            this.tf_disabled.StringID = "";
            base.AddChild(this.tf_disabled);

            this.mc_newsIcon.X = 40;
            this.mc_newsIcon.Y = 15;
            this.mc_newsIcon.ScaleX = 1.5f;
            this.mc_newsIcon.ScaleY = 1.5f;

            this.PressAnimationScale = 0.975f;
            this.ReleaseAnimationScale = 1.025f;
            // This runs the setter above, so it must come after tf_disabled is created; at this
            // point it hides that caption and clears the content filters.
            this.MouseEnabled = true;

            // The hit area is fixed at 588 by 842 from x = 34 and does not follow the background
            // size.
            this.HitRect = new Rectangle(34, 0, 588, 842);
        }
    }
}

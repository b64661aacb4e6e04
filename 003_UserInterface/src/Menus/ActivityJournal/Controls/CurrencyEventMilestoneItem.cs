/*
 * Draws one milestone marker on a currency-event progress bar: a notch image with a label
 * underneath, both restyled through State. The constructor builds the two children at fixed
 * offsets. Setting State swaps the notch between its on and off images and picks one of three
 * label colours. Milestone only reads and writes the label text.
 */
using UserInterface.Assets;
using UserInterface.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Menus.ActivityJournal.Controls
{
    public class CurrencyEventMilestoneItem : Sprite, IFastAccess
    {
        MilestoneState _state;
        /// <summary>
        /// Stays false until State is first assigned, which is what lets the early-return check
        /// tell "unchanged" apart from "never set".
        /// </summary>
        bool _stateApplied;

        BitmapBase mc_notch;
        TextBase tf_milestone;

        /// <summary>
        /// Passes straight through to the label, so the text is shown exactly as given with no
        /// formatting.
        /// </summary>
        public string Milestone
        {
            get { return tf_milestone.Text; }
            set { tf_milestone.Text = value; }
        }

        public MilestoneState State
        {
            get { return _state; }
            set
            {
                // Returns early when nothing changed. The first value assigned always applies
                // its visuals, even if it equals the field's default.
                if (_state == value && _stateApplied)
                    return;

                _state = value;
                _stateApplied = true;

                switch (_state)
                {
                    // Claimed is the only state that lights the notch; the other states keep the
                    // off image and differ only in label colour.
                    case MilestoneState.Claimed:
                        tf_milestone.TextColor = 0xEAECF6;
                        mc_notch.Img = menuEvent.event_currency_progressBar_separator_on;
                        break;
                    case MilestoneState.Next:
                        tf_milestone.TextColor = 0x8892C8;
                        mc_notch.Img = menuEvent.event_currency_progressBar_separator_off;
                        break;
                    // Any state other than Claimed or Next lands here and gets the darkest label
                    // colour.
                    default:
                        tf_milestone.TextColor = 0x545F9C;
                        mc_notch.Img = menuEvent.event_currency_progressBar_separator_off;
                        break;
                }
            }
        }

        public CurrencyEventMilestoneItem()
        {
            // Starts with the "off" notch. The label colour below is the Levelled colour, so both
            // only agree with the state after State is first set.
            mc_notch = new BitmapBase(menuEvent.event_currency_progressBar_separator_off);
            mc_notch.Name = "mc_notch";
            mc_notch.X = -2;
            mc_notch.Y = -2;
            AddChild(mc_notch);

            tf_milestone = new TextBase();
            tf_milestone.Name = "tf_milestone";
            // With a width of 150, an X of -75 makes the label span -75 to 75, centred on the
            // item's origin below the notch.
            tf_milestone.X = -75;
            tf_milestone.Y = 100;
            tf_milestone.Width = 150;
            tf_milestone.FontName = "BebasNeue";
            tf_milestone.FontSize = 50;
            tf_milestone.TextColor = 0xEAECF6;
            AddChild(tf_milestone);
        }
    }
}

/*
 * Carries a popup's result: whether confirm, cancel or close was chosen, plus an untyped parameter
 * object.
 */
using System;

namespace UserInterface.Controls.GenericAlert
{
    public class PopUpAnswer
    {
        public enum PopUpAction
        {
            Confirm,
            Cancel,
            Close
        }

        public object Params { get; set; }
        public PopUpAction Action { get; set; }

        public PopUpAnswer()
        {
        }
    }
}

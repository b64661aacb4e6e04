/*
 * Describes a popup to show: string IDs for the message, title and button labels, an icon path,
 * which buttons appear, whether to dismiss afterwards, and a callback with its parameters.
 */
namespace UserInterface.Controls.GenericAlert
{

    public class PopUpArgs
    {
        /// <summary>
        /// The defaults give a popup with only a confirm button, which uses the common OK label ID;
        /// the message and title IDs start empty rather than null.
        /// </summary>
        public PopUpArgs()
        {
            MessageStrID = "";
            TitleStrID = "";
            ConfirmLabelID = "menu.common_btn_ok";
            CancelLabelID = "menu.common_btn_cancel";
            IconPath = null;
            ShowConfirmButton = true;
            ShowCancelButton = false;
            ShowCloseButton = false;
            DismissAfter = true;
            Callback = null;
            CallbackParams = null;
        }

        public string MessageStrID { get; set; }
        public string TitleStrID { get; set; }
        public string ConfirmLabelID { get; set; }
        public string CancelLabelID { get; set; }
        public string IconPath { get; set; }
        public bool ShowConfirmButton { get; set; }
        public bool ShowCancelButton { get; set; }
        public bool ShowCloseButton { get; set; }
        public bool DismissAfter { get; set; }
        public PopUpAnswerHandler Callback { get; set; }
        public object CallbackParams { get; set; }
    }
}

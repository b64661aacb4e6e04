/*
 * Carries what TutorialContextualOption copies on push: answer callback, message string id,
 * redirection and button layout type.
 */
namespace UserInterface.Controls.Tutorial
{
    using System;
    using UserInterface.Controls.GenericAlert;

    public class TutorialContextualOptionParams
    {
        public Action<object, PopUpAnswer> Callback { get; set; }

        public string MessageStrId { get; set; }

        public string Redirection { get; set; }

        public string Type { get; set; }
    }
}

/*
 * Event data naming a tutorial, view and action, with a tutorial value object; every property
 * stays null until assigned.
 */
using System;
using UserInterface.Bridges.Tutorial.VO;

namespace UserInterface.Bridges.Tutorial
{
    public class UITutorialEventArgs : EventArgs
    {
        public String TutorialId { get; set; }
        public String ViewId { get; set; }
        public String ActionId { get; set; }
        public TutorialVO TutorialVO { get; set; }


        public UITutorialEventArgs()
        {
        }
    }
}

/*
 * Holds whether a tutorial command lets the next step play, defaulting to true.
 */
namespace UserInterface.Managers
{
    public class TutorialCommandResult
    {
        public bool PlayNextStep { get; set; }

        public TutorialCommandResult(bool canPlayNextStep = true)
        {
            PlayNextStep = canPlayNextStep;
        }
    }
}

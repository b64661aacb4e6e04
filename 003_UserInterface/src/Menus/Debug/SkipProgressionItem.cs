using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Controls.CommonButtons;
/* PROTECTED REGION END */
/// <summary>
/// Summary description for SkipProgressionItem.
/// </summary>
namespace UserInterface.Menus.Debug
{
    /// <summary>
    /// A mission button whose colour and tap state follow its unlock and completion flags.
    /// </summary>
    public class SkipProgressionItem : PlaceholderButton
    {
        /* PROTECTED REGION ID(usingStatement) START */
        /* PROTECTED REGION END */

        /* PROTECTED REGION ID(staticVariable) START */
        private bool _isUnlocked;
        private bool _isCompleted;
        /* PROTECTED REGION END */
        public bool IsUnlocked
        {
            get => _isUnlocked;
            set
            {
                // Each setter redraws on its own, so setting both flags redraws twice. The final
                // state depends only on the two values, not on the order they are set in.
                _isUnlocked = value;
                RefreshDisplay();
            }
        }

        public bool IsCompleted
        {
            get => _isCompleted;
            set
            {
                _isCompleted = value;
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Set by SkipProgression when filling the row, and read on tap to find the scenario
        /// number.
        /// </summary>
        public ScenarioVO ScenarioVo { get; internal set; }


        /* PROTECTED REGION ID(publicProperties) START */
        /* PROTECTED REGION END */

        /* PROTECTED REGION ID(protected) START */
        /* PROTECTED REGION END */

        /* PROTECTED REGION ID(private) START */
        /* PROTECTED REGION END */

        public SkipProgressionItem()
        {
        }

        public SkipProgressionItem(float width = 412, float height = 138, uint color = 0xD36300, int labelSize = 50, bool isCentered = false)
            : base(width, height, color, labelSize, isCentered)
        {
        }

        /* PROTECTED REGION ID(otherMethods) START */
        private void RefreshDisplay()
        {
            // Completed missions cannot be tapped, whatever their unlock state.
            MouseEnabled = !IsCompleted;
            if (!IsCompleted && IsUnlocked)
            {
                // Red marks the one kind of tappable target that is unlocked but not yet
                // completed.
                Color = 0xFF0000;
                Content.Alpha = 1f;
            }
            else
            {
                // Locked and completed missions share the default colour. Alpha is not reset here,
                // so it keeps whatever value was last set.
                Color = 0xD36300;
            }
        }
        /* PROTECTED REGION END */
    }
}

/*
 * Builds a gear tile with a slot icon, a row of stars and a level number, and fills them from
 * GearVO in RefreshData. The constructor resets the inherited slot icon, adds the star row and
 * level text to mc_content, and turns animation off. RefreshData leaves the tile unchanged when
 * GearVO is null. Otherwise it clears the icons, sets stars and level, hides the rune parts, and
 * then loads the slot image.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Controls.StarComponent;

namespace UserInterface.Controls.GearItem
{
    public class GearDetailItem : GearItem
    {
        #region Fields
        protected LinearStarComponent mc_starComponent;
        protected TextBase tf_level;
        #endregion
        #region Constructor
        public GearDetailItem()
        {
            // Resets the inherited slot icon to full scale at (5, 0), so every subclass lays out
            // its other parts from that anchor.
            mc_slotIcon.ScaleX = 1.0f;
            mc_slotIcon.ScaleY = 1.0f;
            mc_slotIcon.X = 5.0f;
            mc_slotIcon.Y = 0.0f;
            
            // Star
            mc_starComponent = new LinearStarComponent(61.0f, true, false);
            mc_starComponent.Name = "mc_starComponent";
            mc_starComponent.Distance = 46.0f;
            mc_starComponent.ScaleX = 0.375f;
            mc_starComponent.ScaleY = 0.375f;
            mc_starComponent.X = 19.0f;
            mc_starComponent.Y = 155.0f;
            mc_content.AddChild(mc_starComponent);

            // Level
            tf_level = new TextBase();
            tf_level.Name = "tf_level";
            tf_level.X = 105;
            tf_level.Y = 154;
            tf_level.Width = 60;
            tf_level.FontName = "LatinTitle";
            tf_level.FontSize = 33;
            tf_level.TextColor = 0xEAECF6;
            tf_level.Align = TextFormatAlign.Center;
            tf_level.UseDefaultShadow = false;
            mc_content.AddChild(tf_level);

            AnimationEnabled = false;
        }

        #endregion

        #region Methods
        protected override void RefreshData()
        {
            if (GearVO != null)
            {
                // The rune icon is cleared and hidden here. GearFullInfoItem sets its path and
                // shows it again after calling this method.
                mc_slotIcon.ImagePath = null;
                mc_runeIcon.ImagePath = null;

                // Show Star
                mc_starComponent.Tier = GearVO.DisplayStar;
                // Tier and TierMax are both set to DisplayStar, so the row shows only the earned
                // stars. For example, DisplayStar 3 shows 3 of 3.
                mc_starComponent.TierMax = GearVO.DisplayStar;

                // Reset flags
				MouseEnabled = false;
				// Input is switched off here. A subclass can turn MouseEnabled back on after this
				// call.
				MouseChildren = false;
                mc_slotIcon.Visible = true;
                mc_runeIcon.Visible = false;
                mc_runeBackGround.Visible = false;

                // Set level
                tf_level.Text = string.Format("{0}", GearVO.DisplayLevel);
                // The text is still written when the level is 0, but then it is hidden.
                tf_level.Visible = GearVO.DisplayLevel > 0;

                // slot icon
                mc_slotIcon.ImagePath = GearVO.GearSlotPath;
            }
        }
        #endregion
    }
}

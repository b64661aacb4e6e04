/*
 * Layout, timing and color constants for the interface: a root name, a master rectangle, two bar
 * heights, two animation durations and one color value.
 */
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Config
{
    public class Global
    {
        public static readonly string RootName = "root";

        public static readonly Rectangle Master = new Rectangle(0, 0, 2048, 1154);

        public const float FreemiumBarHeight            = 102;

        public const float MinimizedChatHeight          = 54;

        public const float AnimationDurationDefault = 300;
        /// <summary>
        /// The claim duration is five times the default: 1500 / 300 = 5.
        /// </summary>
        public const float AnimationDurationClaim   = 1500;

        public const uint InputBlockerColor             = 0x1C1F34;
    }
}

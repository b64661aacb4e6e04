/*
 * Reuses the metagame root unchanged, except that it reports its environment as the animation gym.
 */
using UserInterface.Bridges.Animation;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
    public class RootAnimation : RootMeta
    {
        public RootAnimation() : base()
        {
            Environment = EnvironmentTypes.AnimationGym;
        }
    }
}

/*
 * A ContainerBase subclass whose only added behavior is emptying mc_content when it is destroyed;
 * the Init and event-listener overrides only call the base class versions.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI;
using Ixtarex.Engine;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.Debug.Cheat
{
    public class GearAddTab : ContainerBase
    {
        protected override void Init()
        {
            base.Init();
        }

        protected override void Destroy()
        {
            // The children are removed first, so base.Destroy runs only after the content is
            // already empty.
            mc_content.RemoveAllChildren();

            base.Destroy();
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
        }
    }
}

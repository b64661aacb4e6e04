/*
 * Has the same shape as GearAddTab: a ContainerBase subclass that clears mc_content on Destroy and
 * otherwise passes each lifecycle hook straight to the base class.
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
    public class GearEditTab : ContainerBase
    {
        protected override void Init()
        {
            base.Init();
        }

        protected override void Destroy()
        {
            // This comes before base.Destroy, so the base teardown sees an already emptied content
            // container.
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

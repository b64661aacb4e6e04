/*
 * Base minimap marker: a sprite holding the character it stands for and a position value, with two
 * refresh hooks that do nothing here and are overridden by subclasses such as the champion marker.
 */
namespace UserInterface.Menus.HUD.Controls
{
    using UserInterface.Components;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Text;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Filters;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI;
    using Ixtarex.Engine;
    using UserInterface.Utilities;
    using Game;
	using Ixtarex.Aspects;

    [ComponentTemplate("UserInterface.Menus.HUD.Controls.MobaHUDMinimapObject")]
    internal class MobaHUDMinimapObject : Sprite
    {
        public CharacterComponent Model
        {
            get;
            // Only code in the same assembly can set the model.
            internal set;
        }

        public Vector2 RatioPosition
        {
            get;
            set;
        }

        internal virtual void RefreshDisplay() { }
        internal virtual void RefreshData() { }
    }
}

/*
 * Declares an empty sprite type with no members that implements IFastAccess.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Menus.Guild.Controls
{
    class GuildShopTab :
        Sprite,
        IFastAccess
    {
    }
}

using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Shop.Controls
{
    /// <summary>
    /// A row of a starter pack's bundle list; ShopStarterPackItem fills it with the sub-item's icon
    /// holder and name.
    /// </summary>
    public class ShopStarterPackBundleItem : Sprite
    {
    }
}

/*
 * A sprite that lays cheat buttons out in columns. Each new button goes below the previous one
 * until IndexIncrement buttons fill a column, and the next starts a new column DistanceX to the
 * right. The public fields must be set before CreateItem is called, because each button reads them
 * as it is created.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonButtons;
namespace UserInterface.Menus.Debug.Cheat
{
    internal class CheatButtonHolder : Sprite
    {
        #region Properties
        public int IndexIncrement = 9;
        public float DistanceX = 310f;
        public float DistanceY = 100f;
        public float ItemScaleX = .75f;
        public float ItemScaleY = .75f;
        public float BackgroundScaleX = 1f;
        public float BackgroundScaleY = 1f;
        #endregion

        public SimpleButton CreateItem(string backgroundPath, string buttonName, string buttonLabel = null, bool isCentered = false)
        {
            var item = new SimpleButton(backgroundPath, isCentered);
            item.Name = buttonName;
            item.Label = buttonLabel;
            item.AssetBackground.ScaleX = BackgroundScaleX;
            item.AssetBackground.ScaleY = BackgroundScaleY;

            if (isCentered)
            {
                item.Center();
                item.RefreshTextField();
            }

            item.ScaleX = ItemScaleX;
            item.ScaleY = ItemScaleY;
            // NumChildren is the count before this button is added. With the defaults, the 12th
            // button (NumChildren 11) gets column 11/9 = 1 and row 11%9 = 2, so X = 310 and Y =
            // 200.
            item.X = (NumChildren / IndexIncrement) * DistanceX;
            item.Y = (NumChildren % IndexIncrement) * DistanceY;
            item.IgnoreSpamDisable = true;
            AddChild(item);

            return item;
        }
    }
}

/*
 * A scrollable list whose items can be shifted sideways as a chain. Setting DeltaX moves the first
 * item by the change and then places each later item after the one before it. Touch scrolling can
 * be paused and resumed by removing and re-adding the base class's touch-begin handler.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Controls.Button;
using Ixtarex.Engine.UI.Controls.List;
using UserInterface.Components;

namespace UserInterface.Menus.Controls.CommonMisc
{
    public class SlopedItemList: ScrollableListBase
    {
        private Vector2 _delta;
        private float _factorX;
        internal float deltaX;

        public float DeltaX
        {
            get
            {
                return deltaX;
            }
            set
            {
                // Stores the change rather than the new value. Going from 10 to 15 gives 5, so the
                // first item moves 5 from wherever it is.
                _factorX = value - deltaX;
                deltaX = value;
                _delta.X = _factorX;
                var i = 0;
                holder.GetChildAt(i).X += _factorX;
                for (var k = 1; k < holder.NumChildren; k++)
                {
                    i = k - 1;
                    // Puts item k's left visual edge (X plus LocalBounds.X) at item k-1's right
                    // visual edge plus ColumnSpacing. The loop runs in index order, so each item
                    // lines up with a predecessor that has already moved.
                    holder.GetChildAt(k).X = holder.GetChildAt(i).X + holder.GetChildAt(i).LocalBounds.Left + holder.GetChildAt(i).LocalBounds.Width + Setting.ColumnSpacing - holder.GetChildAt(k).LocalBounds.X;
                }
            }
        }

        public SlopedItemList(ListStrategies strategy, System.Type itemType, Rectangle listBounds, Rectangle? viewBounds=null, float itemScale=1, int indexIncrement=1, float verticalSpacing=0, float horizontalSpacing=0, bool looped=false, float toNearestMultiplier=0.1f, float valueToValueMultiplier=0.1f, float throwMultiplier=0.75f, float elasticBoundsDistance=20): base(strategy, itemType, listBounds, viewBounds, itemScale, indexIncrement, verticalSpacing, horizontalSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance)
        {
        }

        public SlopedItemList(IListStrategy strategy, System.Type itemType, Rectangle listBounds, Rectangle? viewBounds=null, float itemScale=1, int indexIncrement=1, float verticalSpacing=0, float horizontalSpacing=0, bool looped=false, float toNearestMultiplier=0.1f, float valueToValueMultiplier=0.1f, float throwMultiplier=0.75f, float elasticBoundsDistance=20): base(strategy, itemType, listBounds, viewBounds, itemScale, indexIncrement, verticalSpacing, horizontalSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance)
        {
        }

        public SlopedItemList(ListSettings setting): base(setting)
        {
        }

        public void PauseScrolling()
        {
            // C# event add and remove are not tied to any paused state, so each Resume should
            // follow a Pause to keep one subscription.
            this.TouchBegin -= this.TouchBeginHandler;
        }

        public void ResumeScrolling()
        {
            this.TouchBegin += this.TouchBeginHandler;
        }
    }
}

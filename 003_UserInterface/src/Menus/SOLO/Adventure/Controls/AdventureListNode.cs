/*
 * A list control that reads items by data index from NodeList, but finds an item's index from its
 * child position in holder.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface;
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
	public class AdventureListNode : ListBase
	{
        public List<AdventureMapNode> NodeList;

        public override int GetItemIndex(DisplayObject item)
        {
            return this.holder.GetChildIndex(item);
        }

        public override DisplayObject GetItemByDataIndex(int index)
        {
            // An index out of range returns null instead of throwing.
            if (this.IsIndexOutOfRange(index))
                return null;

            return this.NodeList[index];
        }
	}
}

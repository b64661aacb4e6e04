/*
 * Extends a list view with optional sound effects for item selection and touch end, and with item
 * lookups that can also ask a tutorial manager. The sound handlers are attached when the list is
 * added to the stage and detached when it is removed, so an off-stage list plays nothing. Both
 * lookup overrides use the plain base lookup unless the list is on stage and the root has a
 * tutorial manager. In that case the manager is consulted as a fallback. Any exception in the
 * data-index lookup is caught: developer profiles get an alert, and the method returns null.
 */
using System;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls.List;
using UserInterface.Utilities;
using static UserInterface.Config.Global;
using UserInterface.Config;
using UserInterface.Bridges.Sound;

namespace UserInterface.Components
{
	public class ListBase : ListView
	{

		public string SfxItemSelect { get; set; }
		public string SfxItemTouchEnd { get; set; }

		public ListBase() : this(typeof(Sprite))
		{
		}

		public ListBase(Type itemType) : base(itemType)
		{
		}

		protected override void Init()
		{
			base.Init();
			// The item handlers are attached here only when the list reaches the stage, and
			// removed again when it leaves.
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
			ItemSelect += ItemSelectHandler;
			ItemTouchEnd += ItemTouchEndHandler;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			ItemSelect -= ItemSelectHandler;
			ItemTouchEnd -= ItemTouchEndHandler;
		}

		private void ItemSelectHandler(object sender, ListViewItemEventArgs e) {
			// An empty or null name skips the sound; otherwise the root's sound bridge plays it.
			if (!String.IsNullOrEmpty(SfxItemSelect))
				DisplayObjectUtilities.GetRoot(this).GetBridge<SoundBridge>().PlaySFX(SfxItemSelect);
		}

		private void ItemTouchEndHandler(object sender, ListViewItemEventArgs e) {
			if (!String.IsNullOrEmpty(SfxItemTouchEnd))
				DisplayObjectUtilities.GetRoot(this).GetBridge<SoundBridge>().PlaySFX(SfxItemTouchEnd);
		}

		public void ClearAllItems()
		{
			holder.RemoveAllChildren();
			// The count is reset so it matches the emptied holder.
			ItemCount = 0;
		}

		public override int GetItemIndex(DisplayObject item)
		{
			// Without a stage or a tutorial manager, the base result is returned unchanged.
			if (Stage == null || DisplayObjectUtilities.GetRoot(this).GetControl<Managers.TutorialManager>() == null)
			{
				return base.GetItemIndex(item);
			}

			int index = base.GetItemIndex(item);
			// The tutorial manager is asked only when the base lookup gives a negative index.
			if (index<0)
				index = DisplayObjectUtilities.GetRoot(this).GetControl<Managers.TutorialManager>().TryGetListItemIndex(this, item);

			return index;
		}

		public override DisplayObject GetItemByDataIndex(int index)
		{
            try
            {
                if (Stage == null || DisplayObjectUtilities.GetRoot(this).GetControl<Managers.TutorialManager>() == null)
                {
                    return base.GetItemByDataIndex(index);
                }

                int itemIndex = -1;
                DisplayObject item = null;
                // The tutorial manager is asked first only when the counted items outnumber the
                // holder's children.
                if (ItemCount > holder.NumChildren)
                {
                    item = DisplayObjectUtilities.GetRoot(this).GetControl<Managers.TutorialManager>().TryGetListItemByDataIndex(this, index, out itemIndex);
                }

                if (item == null)
                {

                    // If the manager reported a position but returned no item, later indices shift
                    // down by one: itemIndex 2 and index 5 ask the base for 4.
                    if (itemIndex > -1 && index > itemIndex)
                    {
                        index--;
                    }

                    item = base.GetItemByDataIndex(index);
                }
                return item;
            }
            catch(Exception)
            {
                // Any failure above ends here; the method then returns null.
                Managers.RootManager rootManager = DisplayObjectUtilities.GetRoot(this);
                if (rootManager != null && rootManager.Profile != null && rootManager.Profile.IsDeveloper)
                {
                    rootManager.GetControl<Controls.GenericAlert.GenericAlert>().Alert("ListBase.GetItemByDataIndex caused a crash. Please take note of the repo steps and send them to Sam Porter",
                        "Attention!", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
                }
            }
            return null;
		}
	}
}

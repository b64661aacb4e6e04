/*
 * Carries scroll movement data for a scrollable list, computed from the list's state when the
 * event is created.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Components
{
	public class ScrollEventArgs : EventArgs
	{
		public Vector2 DeltaPos;
		public Vector2 StagePos;
		public float MaxPosition;
		public float Percent;

		public ScrollEventArgs(Vector2 deltaPos, Vector2 lastPos, ScrollableListBase list)
		{
			// Movement is zeroed when the list is at either end.
			this.DeltaPos = (list.AtBeginning || list.AtEnd) ? new Vector2() : deltaPos;
			StagePos = lastPos;
			// The visible fraction of the content, e.g. 300 of 1200 gives 0.25.
			Percent = list.GetViewSize() / list.GetTotalSize();
			MaxPosition = list.GetTotalSize() - list.GetViewSize();
		}
    }

}

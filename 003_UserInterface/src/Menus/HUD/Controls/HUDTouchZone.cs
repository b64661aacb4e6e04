/*
 * Treats any point inside its hit rectangle as a hit on itself and ignores its children. The ray
 * test uses a cached world rectangle, which UpdateWorldHitRect must refresh after the zone moves
 * or resizes.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDTouchZone : InteractiveObject
	{
		public bool IgnoreBlocker
		{
			get;
			set;
		}
		
		override public DisplayObject GetTopMost (Vector2 localPos)
		{	
			if( this.HitRect.ContainsPoint(localPos) )
				return this;
			else 
				return null;
		}
		
		//world hit rect cache
		private Rectangle worldHitRect;
		
		override public DisplayObject GetTopMost (Matrix matrix, Line3 ray, bool mask = false)
		{
			// This tests only against worldHitRect, which stays empty until UpdateWorldHitRect
			// runs.
			if( worldHitRect.ContainsPoint( ray.End.Sizzle.XY  ) )
				return this;
			else 
				return null;
		}
		
		public void UpdateWorldHitRect()
		{
			this.worldHitRect = this.LocalToGlobal(this.HitRect);
		}
	}
}

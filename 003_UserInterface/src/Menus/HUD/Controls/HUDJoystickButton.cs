/*
 * Implements an on-screen touch joystick. A press inside the hit area centers a circular drag zone
 * near the finger, clamped into an inner rectangle, and places a handle that follows the finger
 * but stays within DragRadius of the zone center. While a press is held, stage-wide move and
 * capture-end handlers are subscribed and filtered by the touch ID recorded at press. Each change
 * is reported through JoystickChange as PRESS, UPDATE or RELEASE, carrying Ratio. UpdateLayout
 * sizes both rectangles from the global screen size, and the fast-access region reads and writes
 * members by integer token.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Utilities;
using System;
using Event = Ixtarex.Engine.UI.Flash.Events.Event;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Aspects;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDJoystickButton : ButtonBase, IFastAccess
    {
        /// <summary>
        /// True from an accepted press until ReleaseHandle runs; it blocks a second press.
        /// </summary>
        public Boolean IsDragging { get; set; }
        /// <summary>
        /// Largest distance the handle may move from the drag zone center, in local units.
        /// </summary>
        public Single DragRadius { get; set; }
        public Vector2 Origin { get; set; }
        /// <summary>
        /// Finger offset from the drag zone center divided by DragRadius; it is not clamped, so a
        /// finger past the radius gives a length above 1.
        /// </summary>
        public Vector2 Ratio { get; set; }

        /// <summary>
        /// Touch that started the current drag; move and end events for other touches are ignored.
        /// </summary>
        protected Int32   _touchID;
        protected Vector2 _position;
        /// <summary>
        /// Area that the drag zone center is clamped into on press; UpdateLayout rebuilds it.
        /// </summary>
        private Rectangle _innerHitRect;
        private Sprite    _debugInnerRect;

        protected Sprite        mc_handle;
        protected BitmapBase    mc_indicator;
        protected Sprite        mc_dragZone;
        private AssetBase       mc_dragAsset;

        public Sprite Handle   { get { return mc_handle;   } }
        public Sprite DragZone { get { return mc_dragZone; } }

        public Rectangle InnerHitRect
        {
            get { return _innerHitRect; }
            set { _innerHitRect = value; }
        }

        public bool DebugShowInnerHitRect
        {
            get { return  _debugInnerRect.Visible; }
            set
            {
                // Assigns Visible and tests the new value in one step, so the rectangle geometry
                // is copied only when the overlay is switched on; switching it off leaves the old
                // geometry.
                if(_debugInnerRect.Visible = value)
                {
                    _debugInnerRect.X = _innerHitRect.X;
                    _debugInnerRect.Y = _innerHitRect.Y;
                    _debugInnerRect.Width = _innerHitRect.Width;
                    _debugInnerRect.Height = _innerHitRect.Height;
                }
            }
        }

        public delegate void JoystickEventHandler(object sender, JoystickEventArgs e);

        public event JoystickEventHandler JoystickChange;

        public HUDJoystickButton()
        {
            _debugInnerRect = Draw.DrawRectangle(1, 1, 0, null);
            _debugInnerRect.Alpha = 0.25f;
            _debugInnerRect.Visible = false;
            AddChild(_debugInnerRect);

            // Order matters: CreateIndicator adds to mc_dragZone, and DragRadius reads both the
            // zone and handle widths.
            CreateDragZone();
            CreateIndicator();
            CreateHandle();

            Origin = new Vector2(0, 0);
            // Example: a 300-wide zone and a 100-wide handle give 150 - 50 - 15 = 85.
            DragRadius = mc_dragZone.Width * 0.5f - mc_handle.Width * 0.5f - 15f;

            IgnoreSpamDisable = true;
            SfxTouchEnd = null;
        }

        public override Rectangle UpdateLocalBounds()
        {
            // Bounds follow the hit rectangle set in UpdateLayout rather than the size of the
            // children.
            return HitRect;
        }

        protected virtual void CreateDragZone()
        {
            mc_dragZone = new Sprite();
            mc_dragZone.Name = "mc_dragZone";

            mc_content.AddChild(mc_dragZone);

            // On LOW_END the asset is built with the extra 0.5 argument and scaled 2.3, twice the
            // 1.15 used otherwise.
            if (Ixtarex.Engine.ColladaFactory.FindShaderDefine("LOW_END"))
            {
                mc_dragAsset = new AssetBase(menuHUD.hud_dragzone_move, 0.5f, false);
                mc_dragAsset.ScaleX = mc_dragAsset.ScaleY = 2.3f;
            }
            else
            {
                mc_dragAsset = new AssetBase(menuHUD.hud_dragzone_move);
                mc_dragAsset.ScaleX = mc_dragAsset.ScaleY = 1.15f;
            }

            // Width and Height are read after scaling, so this centers the asset on the zone's
            // origin.
            mc_dragAsset.X = mc_dragAsset.Width * -0.5f;
            mc_dragAsset.Y = mc_dragAsset.Height * -0.5f;
            mc_dragAsset.Name = "mc_dragAsset";
            mc_dragZone.AddChild(mc_dragAsset);

        }

        protected virtual void CreateIndicator()
        {
            mc_indicator = new BitmapBase(menuHUD.hud_movePad_indicator);
            mc_indicator.Name = "mc_indicator";
            mc_indicator.ScaleX = mc_indicator.ScaleY = 1.15f;
            mc_indicator.Center();
            // Offsets the bitmap 200 above the center, so rotating the indicator swings it around
            // the zone center.
            mc_indicator.Bitmap.Y = -200;
            // Hidden until a press or move fades it in.
            mc_indicator.Alpha = 0;
            mc_dragZone.AddChild(mc_indicator);
        }

        protected virtual void CreateHandle()
        {

            mc_handle = new Sprite();
            mc_handle.Name = "mc_handle";

            AddChild(mc_handle);

            AssetBase mc_asset = new AssetBase(menuHUD.hud_dragzone_handle);
            mc_asset.Name = "mc_asset";
            mc_asset.X = mc_asset.Width * -0.5f;
            mc_asset.Y = mc_asset.Height * -0.5f;

            // Half alpha is the idle look; a press tweens it to 1 and ReleaseHandle tweens it back
            // to 0.5.
            mc_handle.Alpha = 0.5f;

            mc_handle.AddChild(mc_asset);
        }

        protected override void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // A second finger is ignored while a drag is in progress.
            if (IsDragging)
            {
                return;
            }
            base.TouchBeginHandler(sender, touchEvent);
            IsDragging = true;

            // Stage-level handlers keep tracking the finger after it leaves this button;
            // ReleaseHandle unsubscribes them.
            Stage.TouchMove += StageTouchMoveHandler;
            Stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
            _touchID = touchEvent.TouchID;

            Origin = GlobalToLocal(touchEvent.StagePos);

            // Clamps the touch into InnerHitRect, with the bottom edge raised by 20. Example: rect
            // X 0, Y -200, height 220 (bottom 20) and a touch at (-40, 50) put the zone center at
            // (0, 0).
            float x = GameMath.Max(InnerHitRect.X, Origin.X);
            x = GameMath.Min(InnerHitRect.Right, x);

            float y = GameMath.Max(InnerHitRect.Y, Origin.Y);
            y = GameMath.Min(InnerHitRect.Bottom - 20f, y);

            mc_dragZone.X = x;
            mc_dragZone.Y = y;
            
            // The handle starts under the actual finger, which can differ from the clamped zone
            // center.
            mc_handle.X = Origin.X;
            mc_handle.Y = Origin.Y;
            
            // Origin now holds the clamped zone center, not the raw touch.
            Origin = new Vector2(x, y);

            // The indicator fades in at press only when clamping moved the zone away from the
            // finger.
            if (Vector2.Distance(Origin, new Vector2(mc_handle.X, mc_handle.Y)) > 0)
            {

                if (mc_indicator != null)
                {
                    TweenMax.KillAllByCancelationToken(mc_indicator);
                    TweenLite.To(mc_indicator, 250, new TweenLiteArgs { Alpha = 1.0f }, int.MinValue, mc_indicator);
                }
            }

            TweenLite.To(mc_handle, 250, new TweenLiteArgs { Alpha = 1f }, int.MinValue, mc_handle);
            UpdatePosition(touchEvent);
            DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.PRESS, true, true, Ratio, IsDragging));


        }

        /// <summary>
        /// Left empty so the base class gets no touch-over or touch-end handling; release arrives
        /// through StageCaptureTouchEndHandler.
        /// </summary>
        protected override void TouchOverHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        protected override void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        protected override void TouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            // During a drag the finger may leave the button freely without base touch-out
            // handling.
            if (!IsDragging)
                base.TouchOutHandler(sender, touchEvent);
        }

        protected virtual void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent.TouchID != _touchID)
                return;

            UpdatePosition(touchEvent);

            if (mc_indicator != null && mc_indicator.Alpha == 0)
            {
                TweenMax.KillAllByCancelationToken(mc_indicator);
                TweenLite.To(mc_indicator, 250, new TweenLiteArgs { Alpha = 1.0f }, int.MinValue, mc_indicator);
            }

            DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.UPDATE, true, true, Ratio, IsDragging));
        }

        protected virtual void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Stops other listeners from receiving the end of this joystick's touch unless the
            // event came from this button.
            if (touchEvent.TouchID == _touchID && sender != this)
            {
                touchEvent.StopImmediatePropaggation();
            }

            if (IsDragging && touchEvent.TouchID == _touchID)
                ReleaseHandle();
        }

        public virtual void ReleaseHandle()
        {

            // When detached, nothing is reset: IsDragging stays as it is and the stage handlers
            // stay subscribed.
            if (Stage == null || Parent == null)
                return;

            // Zero translation moves the zone and handle back to this control's origin.
            if (mc_dragZone != null)
                mc_dragZone.Translation = Vector3.Zero;

            if (mc_handle != null)
                mc_handle.Translation = Vector3.Zero;

            IsDragging = false;

            Stage.TouchMove -= StageTouchMoveHandler;
            Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;

            if (mc_indicator != null)
            {
                TweenMax.KillAllByCancelationToken(mc_indicator);
                TweenLite.To(mc_indicator, 250, new TweenLiteArgs { Alpha = 0.0f }, int.MinValue, mc_indicator);
            }

            if (mc_handle != null)
            {
                TweenMax.KillAllByCancelationToken(mc_handle);
                TweenLite.To(mc_handle, 250, new TweenLiteArgs { Alpha = 0.5f});
            }

            // Sent after IsDragging is cleared, so the event carries false together with the last
            // Ratio.
            DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.RELEASE, true, true, Ratio, IsDragging));
            ReleaseAnimation();
        }

        protected virtual void UpdatePosition(TouchEventArgs touchEvent)
        {
            _position = GlobalToLocal(touchEvent.StagePos);

            Vector2 origin = new Vector2(mc_dragZone.X, mc_dragZone.Y);
            // Example: DragRadius 85 and a finger 170 right of the center give Ratio.X = 2.
            Ratio = (_position - origin) / DragRadius;

            if (mc_indicator != null)
            {
                float x = _position.X - mc_dragZone.X;
                float y = _position.Y - mc_dragZone.Y;

                // Converts the finger direction to degrees, adds 360 when y is negative, then adds
                // 90. Example: a finger straight above (0, -50) gives atan2 -90, plus 360, plus
                // 90, which is 360.
                mc_indicator.RotationZ = (float)(Math.Atan2(y, x) * 180d / Math.PI) + (y < 0 ? 360 : 0) + 90;
            }

            // Past the radius, the handle is placed DragRadius from the center along the
            // indicator's angle; inside it, the handle sits under the finger.
            if (Vector2.Distance(origin, _position) > DragRadius)
            {
                Vector2 position = Vector2.Rotate(new Vector2(0, -DragRadius), Angle.FromDegrees(mc_indicator.RotationZ));
                mc_handle.X = origin.X + position.X;
                mc_handle.Y = origin.Y + position.Y;
            }
            else
            {
                mc_handle.X = _position.X;
                mc_handle.Y = _position.Y;
            }
        }

        public void DispatchUpdateEvent(JoystickEventArgs e)
        {
            // No-op when nothing is subscribed.
            JoystickChange?.Invoke(this, e);
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();

            if (Root != null)
            {
                if (mc_dragAsset != null)
                {
                    Rectangle hitRect = new Rectangle();
                    // Example: on a 1920x1080 master the rect is 633 wide and 710 high, with X
                    // about -190 and Y about -532.
                    hitRect.Width = (int)(Config.Global.Master.Width * 0.33f);
                    hitRect.Height = (int)(Config.Global.Master.Height - 370f);
                    hitRect.X = hitRect.Width * -0.3f;
                    hitRect.Y = hitRect.Height * -0.75f;

                    HitRect = hitRect;

                    // Height 220 with Y at -200 puts the bottom at 20; with the 20 subtracted on
                    // press, the zone center's Y stays between -200 and 0.
                    _innerHitRect = new Rectangle(0, 0, hitRect.Width - mc_dragAsset.Width - 50, 220);
                    _innerHitRect.X = 0;
                    _innerHitRect.Y = -_innerHitRect.Height + 20;
                    
                }
            }
        }

		#region Fast Access

		/// <summary>
		/// Built on first use by axu; maps type-and-name keys to this class's tokens 1 to 17.
		/// </summary>
		private static System.Collections.Generic.Dictionary<FastTokenKey, Int32> __FastAccessMap;

		void IFastAccess.SetFastValue(Int32 token, Int32 level, Object value)
		{
			// A nonzero level passes the write to the base class with one level removed.
			if (level != 0) { base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value); return; }
			switch (token)
			{		
				#region Fast Write Access
				// Handle and DragZone are read-only properties, so writes to their tokens do
				// nothing.
				case 14: break; // Handle
				case 15: break; // DragZone
				#endregion
				#region Fast ReadWrite Access
				case 1: _touchID = (Int32)value; break; // _touchID
				case 2: _position = (Vector2)value; break; // _position
				case 3: _innerHitRect = (Rectangle)value; break; // _innerHitRect
				case 4: _debugInnerRect = (Sprite)value; break; // _debugInnerRect
				case 5: mc_handle = (Sprite)value; break; // mc_handle
				case 6: mc_indicator = (BitmapBase)value; break; // mc_indicator
				case 7: mc_dragZone = (Sprite)value; break; // mc_dragZone
				case 8: mc_dragAsset = (AssetBase)value; break; // mc_dragAsset
				case 9: JoystickChange = (JoystickEventHandler)value; break; // JoystickChange
				case 10: IsDragging = (Boolean)value; break; // IsDragging
				case 11: DragRadius = (Single)value; break; // DragRadius
				case 12: Origin = (Vector2)value; break; // Origin
				case 13: Ratio = (Vector2)value; break; // Ratio
				case 16: InnerHitRect = (Rectangle)value; break; // InnerHitRect
				case 17: DebugShowInnerHitRect = (Boolean)value; break; // DebugShowInnerHitRect
				#endregion
				// Unknown tokens throw rather than being ignored.
				default: throw new FastAccessException(token);
			}
		}

		Object IFastAccess.GetFastValue(Int32 token, Int32 level)
		{
			// A nonzero level is passed to the base class with one level removed, as in
			// SetFastValue.
			if (level != 0) return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			switch (token)
			{		
				#region Fast ReadWrite Access
				case 1: return _touchID; // _touchID
				case 2: return _position; // _position
				case 3: return _innerHitRect; // _innerHitRect
				case 4: return _debugInnerRect; // _debugInnerRect
				case 5: return mc_handle; // mc_handle
				case 6: return mc_indicator; // mc_indicator
				case 7: return mc_dragZone; // mc_dragZone
				case 8: return mc_dragAsset; // mc_dragAsset
				case 9: return JoystickChange; // JoystickChange
				case 10: return IsDragging; // IsDragging
				case 11: return DragRadius; // DragRadius
				case 12: return Origin; // Origin
				case 13: return Ratio; // Ratio
				case 14: return Handle; // Handle
				case 15: return DragZone; // DragZone
				case 16: return InnerHitRect; // InnerHitRect
				case 17: return DebugShowInnerHitRect; // DebugShowInnerHitRect
				#endregion
				default: throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Synchronized, so at most one thread at a time builds or reads the shared map.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static new Int32 axu(FastTokenKey fastTokenKey, Int32 level)
		{
			if (__FastAccessMap == null) __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, Int32>(17)
			{
				#region Type Fields
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "_touchID")] = 1,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "_position")] = 2,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "_innerHitRect")] = 3,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "_debugInnerRect")] = 4,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "mc_handle")] = 5,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "mc_indicator")] = 6,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "mc_dragZone")] = 7,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "mc_dragAsset")] = 8,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "JoystickChange")] = 9,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "IsDragging")] = 10,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "DragRadius")] = 11,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "Origin")] = 12,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "Ratio")] = 13,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "Handle")] = 14,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "DragZone")] = 15,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "InnerHitRect")] = 16,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDJoystickButton", "DebugShowInnerHitRect")] = 17,
				#endregion
			};
			Int32 token;
			// Names not in this class go to ButtonBase.brv with level plus one. A found token
			// carries the level in bits 24 and up. Example: mc_handle (5) at level 2 gives 5 | (2
			// << 24) = 33554437.
			if (!(__FastAccessMap.TryGetValue(fastTokenKey, out token))) token = ButtonBase.brv(fastTokenKey, level + 1);
			else token |= level << 24;
			return token;
		}

		#endregion
		/// <summary>
		/// Exposes axu's lookup to subclasses under this name.
		/// </summary>
		protected static int TokenOf(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => axu(fastTokenKey, level);
	}
}

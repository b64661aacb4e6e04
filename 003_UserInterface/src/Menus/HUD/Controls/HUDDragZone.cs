/*
 * Shows one of two bitmaps, idle or over, both centered on the control's origin, and swaps them
 * through IsOver. IsOver stores its flag in _isCancelling and sets the two children's Visible
 * flags to opposite values. The constructor builds both bitmaps from the given paths and starts
 * with only the idle one visible. The IFastAccess methods and axs map field and property names to
 * small integer tokens, so values can be read and written by token.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDDragZone : Control, IFastAccess
    {
        /// <summary>
        /// Swaps the image path of the existing idle bitmap; the centering offset computed in the
        /// constructor is not recomputed here.
        /// </summary>
        public string IdlePath
        {
            get => mc_idle.Img;
            set => mc_idle.Img = value;
        }

        public string OverPath
        {
            get => mc_over.Img;
            set => mc_over.Img = value;
        }

        /// <summary>
        /// Reading returns the stored flag, not the children's Visible state, so setting Visible on
        /// either bitmap elsewhere makes them disagree with this property.
        /// </summary>
        public bool IsOver
        {
            get => _isCancelling;
            set
            {
                _isCancelling = value;
                mc_idle.Visible = !_isCancelling;
                mc_over.Visible = _isCancelling;
            }
        }

        private bool _isCancelling;
        private BitmapBase mc_idle;
        private BitmapBase mc_over;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public HUDDragZone(string idlePath, string overPath)
        {
            mc_idle = new BitmapBase(idlePath);
            mc_idle.Name = "mc_idle";
            // Negative half width and height put the bitmap's center at the origin, e.g. a 64 by
            // 32 image lands at (-32, -16).
            mc_idle.X = mc_idle.Width * -0.5f;
            mc_idle.Y = mc_idle.Height * -0.5f;
            AddChild(mc_idle);

            mc_over = new BitmapBase(overPath);
            mc_over.Name = "mc_over";
            mc_over.X = mc_over.Width * -0.5f;
            mc_over.Y = mc_over.Height * -0.5f;
            // Hidden at start to match _isCancelling's default of false.
            mc_over.Visible = false;
            AddChild(mc_over);
        }

        /// <summary>
        /// A nonzero level passes the call to the base with level minus one. Tokens 1 to 3 write
        /// raw fields without updating visibility, while 4 to 6 go through the properties and their
        /// side effects; unknown tokens throw FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.SetFastValue(token, level - 1, value);
                return;
            }

            switch (token)
            {
                case 1:
                    _isCancelling = (bool) value;
                    break;

                case 2:
                    mc_idle = (BitmapBase) value;
                    break;

                case 3:
                    mc_over = (BitmapBase) value;
                    break;

                case 4:
                    this.IdlePath = (string) value;
                    break;

                case 5:
                    this.OverPath = (string) value;
                    break;

                case 6:
                    this.IsOver = (bool) value;
                    break;

                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Uses the same level walk and token numbers as SetFastValue, returning the value boxed as
        /// object.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            object obj;
            if (level != 0)
            {
                obj = base.GetFastValue(token, level - 1);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        obj = _isCancelling;
                        break;

                    case 2:
                        obj = mc_idle;
                        break;

                    case 3:
                        obj = mc_over;
                        break;

                    case 4:
                        obj = this.IdlePath;
                        break;

                    case 5:
                        obj = this.OverPath;
                        break;

                    case 6:
                        obj = this.IsOver;
                        break;

                    default:
                        throw new FastAccessException(token);
                }
            }

            return obj;
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so two threads cannot both build the
        /// map.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int axs(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(6)
                {
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDDragZone", "_isCancelling")] = 1,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDDragZone", "mc_idle")] = 2,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDDragZone", "mc_over")] = 3,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDDragZone", "IdlePath")] = 4,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDDragZone", "OverPath")] = 5,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDDragZone", "IsOver")] = 6
                };
            }

            // A miss goes to axh with level + 1; a hit carries the level in bits 24 and up, e.g.
            // token 6 at level 2 gives 6 | 33554432 = 33554438.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out var num))
            {
                num = axh(fastTokenKey, level + 1);
            }
            else
            {
                num |= level << 24;
            }

            return num;
        }
    }
}

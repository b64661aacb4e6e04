/*
 * Shows one PNG from a base folder as a child Bitmap of a control. Setting Img to a non-empty name
 * loads the file, and setting it to null or empty clears the pixel data. The constructor creates
 * the child Bitmap before assigning Img, so loading always has a target. Center, CenterH and
 * CenterV shift that child by half its size. The IFastAccess members and bri map member names to
 * integer tokens and read or write members by token, handing unknown names and deeper levels to
 * Control.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Components
{
    public class BitmapBase : Control, IFastAccess
    {
        public enum ScaleModeType
        {
            NoScale,
            NoScaleCentered,
            ExactFit
        }

        private string _img;

        /// <summary>
        /// Joined to the image name by plain concatenation in Exists and LoadBitmap, so it needs
        /// its trailing slash; changing it after a load does not reload anything.
        /// </summary>
        public string BasePath { get; set; } = "./Menus/assets/png/";

        private Bitmap bitmap;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public Bitmap Bitmap
        {
            get
            {
                return bitmap;
            }
            private set
            {
                bitmap = value;
            }
        }

        public string Img
        {
            get
            {
                return _img;
            }
            set
            {
                // An equal value returns early, so assigning the same name again does not reload
                // the file.
                if (_img == value)
                {
                    return;
                }
                _img = value;

                // Both null and "" unload; any other string loads BasePath followed by that name.
                if (_img == null || _img == "")
                {
                    UnloadBitmap();
                }
                else
                {
                    LoadBitmap();
                }
            }
        }

        public BitmapBase() : this(null) {}

        public BitmapBase(string img)
        {
            // The child starts with no data, so UnloadBitmap and the centering methods can run
            // before any image is loaded.
            bitmap = new Bitmap((BitmapData) null);
            bitmap.Name = "bitmap";
            AddChild(Bitmap);

            // Goes through the Img setter; from the parameterless constructor the value is null
            // and _img is still null, so the setter returns at once and nothing loads.
            Img = img;
        }

        public bool Exists(string fileName)
        {
            return GlfStream.Exists(BasePath + fileName);
        }

        /// <summary>
        /// A non-null argument overwrites _img directly, skipping the setter's equality check, and
        /// Img then reports it. A null argument reloads the current _img. Example:
        /// LoadBitmap("a.png") reads "./Menus/assets/png/a.png".
        /// </summary>
        public void LoadBitmap(string img=null)
        {
            if (img != null)
            {
                _img = img;
            }
            Bitmap.BitmapData = BitmapData.FromFile(BasePath + _img);
        }

        public void UnloadBitmap()
        {
            // Clears the existing data in place; the Bitmap keeps the same BitmapData reference.
            if (Bitmap.BitmapData != null)
            {
                Bitmap.BitmapData.Clear();
            }
        }

        /// <summary>
        /// X and Y axis, originally at the top-left corner.
        /// </summary>
        public void Center()
        {
            // Uses the current size, so it belongs after loading: a 200x100 bitmap moves to (-100,
            // -50), putting its middle on the control's origin.
            Bitmap.X = Bitmap.Width * -0.5f;
            Bitmap.Y = Bitmap.Height * -0.5f;
        }
        public void CenterV()
        {
            Bitmap.Y = Bitmap.Height * -0.5f;
        }
        public void CenterH()
        {
            Bitmap.X = Bitmap.Width * -0.5f;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Level 0 means the token names a member of this class, numbered as in bri. Token 5
            // runs the Img setter and may load or unload, while token 1 writes _img without
            // loading.
            if (level == 0)
            {
                switch (token)
                {
                    case 1: _img = (string) value; break;
                    case 2: bitmap = (Bitmap) value; break;
                    case 3: BasePath = (string) value; break;
                    case 4: Bitmap = (Bitmap) value; break;
                    case 5: Img = (string) value; break;
                    default: throw new FastAccessException(token);
                }
            }
            else
            {
                // Other levels belong to Control and are passed on with one level fewer.
                base.__n93c51a8a61f0a7dde6eca4fe(token, level-1, value);
            }
        }
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1: return _img;
                    case 2: return bitmap;
                    case 3: return BasePath;
                    case 4: return Bitmap;
                    case 5: return Img;
                    default: throw new FastAccessException(token);
                }
            }
            else
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level-1);
            }
        }
	[MethodImpl(MethodImplOptions.Synchronized)]
	protected static int bri(FastTokenKey fastTokenKey, int level)
        {
            // Built on first call; Synchronized on a static method admits one thread at a time, so
            // the map is created once.
            if (__FastAccessMap == null)
            {
            __FastAccessMap = new Dictionary<FastTokenKey, int>(5)
 	        {
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.BitmapBase", "_img"), 1 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.BitmapBase", "bitmap"), 2 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.BitmapBase", "BasePath"), 3 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.BitmapBase", "Bitmap"), 4 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.BitmapBase", "Img"), 5 }
            };
            }

            int token;
            // Names not declared here are resolved by Control with level+1, so inherited members
            // carry their depth.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = Control.__ne3d4c169e652bd281002979e(fastTokenKey, level+1);
            }
            else
            {
                // A found name keeps its index in the low bits and gets the level from bit 24 up:
                // Img (5) at level 2 gives 5 | 2<<24 = 33554437.
                token |= (level << 24);
            }

            return token;
        }

}
}

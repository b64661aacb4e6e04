/*
 * Image loader preset to a folder of loaded PNGs. Its ImagePath setter loads each new path and
 * detaches the bitmap data when the path becomes null. Every constructor funnels into the one
 * taking bounds and a scale mode, which sets ScaleMode and BasePath after the ImageLoader base is
 * built. Through IFastAccess and brh only ImagePath is reachable by token here; other members are
 * resolved by ImageLoader.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Collections.Generic;

namespace UserInterface.Components
{
    public class ImageLoaderBase : ImageLoader, IFastAccess
    {
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public override string ImagePath
        {
            get
            {
                return _imagePath;
            }
            set
            {
                // An equal value does nothing, so setting the same path again does not reload.
                // Only null clears the data; an empty string still goes to Load.
                if (_imagePath != value)
                {
                    _imagePath = value;

                    if (_imagePath == null)
                    {
                        // Sets the data reference to null rather than clearing the data in place.
                        Bitmap.BitmapData = null;
                    }
                    else
                    {
                        Load(value);
                    }
                }
            }
        }

        /// <summary>
        /// The parameterless form uses an empty Rectangle with Centered; sized overloads that omit
        /// a mode use Stretch.
        /// </summary>
        public ImageLoaderBase() : this(new Rectangle(), ScaleModes.Centered) {}
        public ImageLoaderBase(float width, float height) : this(new Rectangle(0, 0, width, height), ScaleModes.Stretch) {}
        public ImageLoaderBase(float width, float height, ScaleModes scaleMode) : this(new Rectangle(0, 0, width, height), scaleMode) {}
        public ImageLoaderBase(float x, float y, float width, float height) : this(new Rectangle(x, y, width, height), ScaleModes.Stretch) {}
        public ImageLoaderBase(float x, float y, float width, float height, ScaleModes scaleMode) : this(new Rectangle(x, y, width, height), scaleMode) {}
        public ImageLoaderBase(Rectangle bounds) : this(bounds, ScaleModes.Stretch) {}

        public ImageLoaderBase(Rectangle bounds, ScaleModes scaleMode) : base(bounds)
        {
            this.ScaleMode = scaleMode;
            // Assigned after base(bounds) runs, so these values replace whatever the base
            // constructor set.
            this.BasePath = "./Menus/assets/png/_loaded/";
        }
	void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                switch (token)
                {
                    // Goes through the setter, so a write by token loads or clears the image.
                    case 1: ImagePath = (string) value; break;
                    default: throw new FastAccessException(token);
                }
            }
            else
            {
                // Other levels are resolved by ImageLoader with one level fewer.
                base.__n93c51a8a61f0a7dde6eca4fe(token, level-1, value);
            }
        }
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1: return ImagePath;
                    default: throw new FastAccessException(token);
                }
            }
            else
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level-1);
            }
        }
	[MethodImpl(MethodImplOptions.Synchronized)]
	protected static int brh(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
            // One entry, since ImagePath is the only member declared here.
            __FastAccessMap = new Dictionary<FastTokenKey, int>(1)
 	        {
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.ImageLoaderBase", "ImagePath"), 1 }
            };
            }

            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = ImageLoader.__ne3d4c169e652bd281002979e(fastTokenKey, level+1);
            }
            else
            {
                // ImagePath at level 3 gives 1 | 3<<24 = 50331649.
                token |= (level << 24);
            }

            return token;
        }

}
}

/*
 * Wraps the engine's nine-slice image so callers pass only a file name, which every constructor
 * prefixes with "./Menus/assets/png/" before handing it to NineSlice. It adds no members of its
 * own to the IFastAccess scheme: nonzero levels go to the base with one level fewer, level 0 is a
 * no-op on set and null on get, and token resolution falls through to NineSlice.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls.Drawing;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Components
{
    public class NineSliceBase : NineSlice, IFastAccess
    {
        /// <summary>
        /// Lazily created empty by ResolveFastToken, so every lookup misses and resolution is
        /// passed to NineSlice.
        /// </summary>
        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

        #region Constructors

        public NineSliceBase(string filename) : base("./Menus/assets/png/" + filename, 0, 0)
        { }

        public NineSliceBase(string filename, float width, float height, float centerSize = 2) : base("./Menus/assets/png/" + filename, width, height, centerSize)
        { }

        /// <summary>
        /// Edge positions become a rectangle: left 10, top 5, right 30, bottom 25 gives
        /// Rectangle(10, 5, 20, 20).
        /// </summary>
        public NineSliceBase(string filename, float width, float height, float leftPos, float topPos, float rightPos, float bottomPos) :
            base("./Menus/assets/png/" + filename, width, height, new Rectangle(leftPos, topPos, rightPos - leftPos, bottomPos - topPos))
        { }

        public NineSliceBase(string filename, float width, float height, Rectangle rect) : base("./Menus/assets/png/" + filename, width, height, rect)
        { }

        #endregion

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            }
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            return null;
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so the lazy creation of the map
        /// cannot race between threads.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int ResolveFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(0)
                {
                };
            }
            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                // The level is raised by one so the base resolver knows the key came from one
                // class down.
                token = NineSlice.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                token |= (level << 24);
            }
            return token;
        }
    }
}

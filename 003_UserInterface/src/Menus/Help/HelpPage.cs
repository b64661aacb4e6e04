/*
 * Abstract sprite base for paged help content. Subclasses set the group, current page, page count
 * and title string ID through protected setters, and implement ChangePage to switch pages. The
 * same four properties are also reachable through IFastAccess, where a token and a level pick a
 * slot. The static ayd lookup turns a type-and-member key into such a token.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Help
{
	public abstract class HelpPage : Sprite, IFastAccess
	{
        public HelpGroups Group{get; protected set;}
        public int Page{get; protected set;}
        public int PageCount {get; protected set;}
        public string TitleStrId{get; protected set;}

        protected HelpPage()
        {

        }
		public abstract void ChangePage(int page);

        /// <summary>
        /// The level counts how many types up the hierarchy the slot lives. Above zero, the call
        /// goes to the base with the level reduced by one, so only level 0 reaches this switch.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level > 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            switch (token)
            {
                case 1: { Group = (UserInterface.Menus.Help.HelpGroups)value; break; }
                // This is an unboxing cast, so the value must be a boxed int or the cast throws.
                case 2: { Page = (int)value; break; }
                case 3: { PageCount = (int)value; break; }
                case 4: { TitleStrId = (string)value; break; }
                default: throw new FastAccessException(token);
            }
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level > 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            switch (token)
            {
                case 1: return Group;
                case 2: return Page;
                case 3: return PageCount;
                case 4: return TitleStrId;
                default: throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Built lazily on the first ayd call and shared by all instances.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls cannot both
        /// build the map.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int ayd(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(4) { { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.HelpPage", "Group"), 1 }, { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.HelpPage", "Page"), 2 }, { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.HelpPage", "PageCount"), 3 }, { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.HelpPage", "TitleStrId"), 4 } };
            }
            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                // A found key keeps its slot in the low bits and gets the level from bit 24 up:
                // Page (2) at level 1 gives 2 | (1 << 24) = 16777218.
                token |= level << 24;
            }
            return token;
        }
    }
}

/*
 * Turns a level file path into a list button labelled with the bare level name, and exposes that
 * path through the token-based fast-access scheme. Tokens this class does not own are passed up to
 * its base class.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Debug.Sandbox.Controls
{
	public class SandboxLevelItem : PlaceholderButton, IFastAccess
	{
	    public string LevelPath
	    {
	        get; private set;
	    }

		public void SetLevelPath(string levelPath)
		{
			// Backslashes become slashes and every "Data/" is removed, e.g.
			// "Data\Maps\Arena.level" becomes "Maps/Arena.level".
			LevelPath = levelPath.Replace("\\", "/").Replace("Data/", "");
			// Keeps the text after the last slash and drops ".level", so "Maps/Arena.level" shows
			// "Arena".
			Label = LevelPath.Substring(LevelPath.LastIndexOf("/") + 1).Replace(".level", "");
		}



        #region IFastAccess

        public override void SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.SetFastValue(token, level - 1, value);
				return;
			}

			switch (token)
			{
				case 1/*FastPropertyIndex*/:
					// Only the path changes here; Label keeps whatever SetLevelPath last produced.
					LevelPath = (string)value;
					break;
				default:
					throw new FastAccessException(token);
			}
		}

        public override object GetFastValue(int token, int level)
        {
            if (level != 0)
                return base.GetFastValue(token, level - 1);

            switch (token)
            {
                case 1/*FastPropertyIndex*/:
                    return LevelPath;
                default:
                    throw new FastAccessException(token);
            }
        }

#pragma warning disable 414
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
#pragma warning restore 414

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int GetFastToken(FastTokenKey fastTokenKey, int level)
		{
			// Built lazily on first call; Synchronized locks the type, so the map is built once.
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(1)
				{
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Controls.SandboxLevelItem", "LevelPath"), 1/*FastPropertyIndex*/}
				};
			}

	        int superResult;

	        if (!__FastAccessMap.TryGetValue(fastTokenKey, out superResult))
	        {
	            superResult = PlaceholderButton.GetFastToken(fastTokenKey, level + 1);
	        }
	        else
	        {
	            // The owning level is packed from bit 24 up, e.g. index 1 at level 2 gives 1 |
	            // 2<<24 = 33554433.
	            superResult |= level << 24;
	        }

	        return superResult;
		}
        #endregion
	}
}

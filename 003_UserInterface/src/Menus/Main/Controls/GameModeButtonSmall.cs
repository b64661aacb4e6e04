/*
 * Turns the parent game-mode button into a smaller layout by moving its label, lock and timer
 * parts to new heights, and takes part in the fast-access token scheme without adding members of
 * its own. Its token map stays empty, so every key lookup is passed up to the parent, and value
 * reads or writes at level 0 do nothing.
 */
using UserInterface;
using Ixtarex.Aspects;
using UserInterface.Config;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Menus.Main.Controls
{
	public class GameModeButtonSmall : GameModeButton, IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		public GameModeButtonSmall(string backgroundPath, bool useTimer = true)
			: base(backgroundPath, useTimer)
		{
			Textfield.Y = 385f;
			tf_locked.Y = 235f;
			mc_lockedIcon.Y = 145f;
			mc_timerUnavailable.Y = 230f;
			tf_timerUnavailableLabel.Y = 135f;
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			object result = null;
			if (level != 0)
			{
				result = base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int GetFastAccessToken(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(0);
			}
			int value;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out value))
			{
				// Every key misses the empty map and is passed to the parent with the level raised
				// by one.
				return GameModeButton.ary(fastTokenKey, level + 1);
			}
			value |= level << 24;
			return value;
		}
	}
}

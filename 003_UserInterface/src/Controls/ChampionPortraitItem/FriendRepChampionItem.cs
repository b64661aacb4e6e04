/*
 * Extends the team-selection champion portrait with a friend's name line and a preview callback.
 * Assigning FriendVO copies the friend's representative champion, name and availability flag into
 * the inherited display. A touch hold hands the current FriendVO to ShowChampionPreveiwMethod, and
 * touch end reaches the base handler only while the item is unlocked. The callback is cleared when
 * the item leaves the stage. Fast-access tokens cover the two fields, the callback and FriendVO,
 * and pass other keys to TeamSelectionChampionPortrait.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.Social.VO;
using UserInterface.Components;
using UserInterface.Menus.TeamSelection.Controls;

namespace UserInterface.Controls.ChampionPortraitItem
{
	public class FriendRepChampionItem : TeamSelectionChampionPortrait, IFastAccess
	{
		#region Types

		public delegate void FriendChampionRepDelegate(FriendVO friendVo);

		#endregion

		private FriendVO _friendVO;
		private TextBase tf_friendName;
		private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

		#region Public Members

		public FriendChampionRepDelegate ShowChampionPreveiwMethod
		{ 
			get;
			set;
		}

		public FriendVO FriendVO
		{
			get
			{
				return _friendVO;
			}
			set
			{
				_friendVO = value;
				// Refreshes immediately, so assigning null throws inside RefreshFriendDisplay when
				// it reads RepChampion.
				RefreshFriendDisplay();
			}
		}

		public FriendRepChampionItem()
		{
			tf_friendName = new TextBase();
			tf_friendName.Name = "tf_friendName";
			tf_friendName.X = 0;
			tf_friendName.Y = 270;

			tf_friendName.Width = 245;
			tf_friendName.FontName = "Roboto";
			tf_friendName.FontSize = 40;

			tf_friendName.TextColor = 0xEAECF6u;
			mc_holder.AddChild(tf_friendName);

			// Grows the bounds by 35 so that they include the name text placed at Y 270.
			BoundsRect = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(BoundsRect.X, BoundsRect.Y, BoundsRect.Width, BoundsRect.Height + 35);

			RemovedFromStage += RemovedFromStageHandler;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			// With the callback dropped on removal, later touch holds invoke nothing until a new
			// method is assigned.
			ShowChampionPreveiwMethod = null;
		}
		#endregion

		#region Protected Members

		protected override void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
		{
			// Replaces the base hold behaviour entirely; the null-conditional call does nothing
			// when no callback is set.
			ShowChampionPreveiwMethod?.Invoke(FriendVO);
		}

		protected override void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (IsLocked)
				return;

			base.TouchEndHandler(sender, touchEvent);
		}
		#endregion

		#region Private Members
		void RefreshFriendDisplay()
		{
			ChampionVO = _friendVO.RepChampion;
			tf_friendName.Text = _friendVO.Name;

			// IsLocked and IsGrayedOut both take IsRepAvailable; IsLocked then decides whether
			// TouchEndHandler passes touches on to the base.
			IsLocked = IsGrayedOut = _friendVO.IsRepAvailable;
		}
		#endregion

		#region IFastAccess Implementation
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.___SetFastValue(token, level - 1, value);
				return;
			}
			switch (token)
			{
				case 1:
					_friendVO = (FriendVO)value;
					break;
				case 2:
					tf_friendName = (TextBase)value;
					break;
				case 3:
					ShowChampionPreveiwMethod = (FriendChampionRepDelegate)value;
					break;
				case 4:
					// Token 4 goes through the setter and refreshes the display, whereas token 1
					// only stores the field.
					FriendVO = (FriendVO)value;
					break;
				default:
					throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.___GetFastValue(token, level - 1);
			}
			switch (token)
			{
				case 1:
					return _friendVO;
				case 2:
					return tf_friendName;
				case 3:
					return ShowChampionPreveiwMethod;
				case 4:
					return FriendVO;
				default:
					throw new FastAccessException(token);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static new int ___GetToken(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(4)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.FriendRepChampionItem", "_friendVO")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.FriendRepChampionItem", "tf_friendName")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.FriendRepChampionItem", "ShowChampionPreveiwMethod")] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.FriendRepChampionItem", "FriendVO")] = 4
				};
			}
			int num;
			// Uses the same token scheme as the parent chain: misses go to
			// TeamSelectionChampionPortrait with level + 1, and hits carry the level from bit 24
			// up.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out num))
			{
				num = TeamSelectionChampionPortrait.___GetToken(fastTokenKey, level + 1);
			}
			else
			{
				num |= level << 24;
			}
			return num;
		}
#endregion
	}
}

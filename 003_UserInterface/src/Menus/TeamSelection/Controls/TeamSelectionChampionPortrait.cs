/*
 * Extends the shared champion portrait for team selection with a strongest badge, a leader glyph
 * and a selection glow, and detaches mc_mobaIcon and mc_socialRep. The three flag properties drive
 * these overlays, and the leader flag also gates the leader-skill icon. The IFastAccess members
 * read and write members by integer token, handling level 0 here and passing other levels to the
 * base class with one level removed. aiq turns a class and member name into such a token.
 */
using System.Collections.Generic;

using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Assets;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Components;

using Ixtarex.Aspects;

namespace UserInterface.Menus.TeamSelection.Controls
{
	public class TeamSelectionChampionPortrait : ChampionPortraitItem, IFastAccess
	{
		private bool _isStrong;
		private NewsIcon icon_news;

		private BitmapBase mc_selectedLeader;
		private BitmapBase mc_selectedGlow;

		public bool IsStrongest
		{
			get { return _isStrong; }

			// Resets the badge to the New type on every set, then shows and animates it when true,
			// or hides it and releases its animation when false.
			set
			{
				icon_news.SetType(NewsIconType.New);
				icon_news.Visible = value;
				if ((_isStrong = value))
				{
					icon_news.PlayAnimation();
				}
				else
				{
					icon_news.ReleaseAnimation();
				}
			}
		}
		
		public bool IsLeader
		{
			get { return mc_selectedLeader.Visible; }
			set 
			{
				mc_selectedLeader.Visible = value;
				// IsLeader reads the glyph just set, so the leader-skill icon hides on the leader
				// portrait and otherwise needs a leader skill and ShowLeaderSkillIcon.
				mc_leaderSkillIcon.Visible = _championVO != null && _championVO.HasLeaderSkill && ShowLeaderSkillIcon && !IsLeader;
			}
		}
		
		public bool IsLeaderSelected
		{
			get { return mc_selectedGlow.Visible; }
			set { mc_selectedGlow.Visible = value; }
		}

		public TeamSelectionChampionPortrait()
		{
			icon_news = new NewsIcon(NewsIconType.New);
			icon_news.Name = "icon_news";
			icon_news.MouseChildren = false;
			icon_news.MouseEnabled = false;
			icon_news.X = 230;
			icon_news.Y = 10;
			icon_news.ScaleX = 1.8f;
			icon_news.ScaleY = 1.8f;
			icon_news.Visible = false;
			mc_holder.AddChild(icon_news);

			mc_selectedGlow = new BitmapBase(menuTeamSelection.frame_portrait_selected);
			mc_selectedGlow.Name = "mc_selectedGlow";
			mc_selectedGlow.X = -24;
			mc_selectedGlow.Y = -24;
			mc_selectedGlow.Width = 290;
			mc_selectedGlow.Height = 302;
			mc_selectedGlow.Visible = false;
			// Inserting at the element indicator's current index puts the glow just below it in
			// the display list, so the indicator draws over the glow.
			mc_holder.AddChildAt(mc_selectedGlow, mc_holder.GetChildIndex(mc_elementIndicator));

			mc_selectedLeader = new BitmapBase(menuTeamSelection.icon_leader);
			mc_selectedLeader.Name = "mc_selectedLeader";
			mc_selectedLeader.X = 12;
			mc_selectedLeader.Y = 10;
			mc_selectedLeader.Center();
			mc_selectedLeader.Visible = false;
			mc_holder.AddChild(mc_selectedLeader);

			// Both icons are detached rather than hidden, which needs each to still have a parent
			// when the constructor runs.
			mc_mobaIcon.Parent.RemoveChild(mc_mobaIcon);
			mc_socialRep.Parent.RemoveChild(mc_socialRep);
		}

		protected override void RefreshData()
		{
			base.RefreshData();
			// Reapplied after the base refresh so the rule from IsLeader holds for the newly
			// loaded champion.
			mc_leaderSkillIcon.Visible = _championVO != null && _championVO.HasLeaderSkill && ShowLeaderSkillIcon && !IsLeader;
		}

		/// <summary>
		/// Left empty, so a touch hold on this portrait runs none of the base class's handling.
		/// </summary>
		protected override void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
		{

		}

		#region IFastAccess implementation

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}

			switch (token)
			{
				// Tokens 1 to 4 write backing fields directly with no visual update, while 5 to 7
				// go through the setters. A wrongly typed or null value makes the cast throw.
				case 1:
				    _isStrong = (bool)value;
					break;

				case 2:
				    mc_selectedLeader = (BitmapBase)value;
					break;

				case 3:
				    mc_selectedGlow = (BitmapBase)value;
					break;

				case 4:
				    icon_news = (NewsIcon)value;
					break;

				case 5:
				    this.IsStrongest = (bool)value;
					break;

				case 6:
				    this.IsLeader = (bool)value;
					break;

				case 7:
				    this.IsLeaderSelected = (bool)value;
					break;

				default:
					throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);

			switch (token)
			{
				case 1:
					return _isStrong;

				case 2:
					return mc_selectedLeader;

				case 3:
					return mc_selectedGlow;

				case 4:
					return icon_news;

				case 5:
					return this.IsStrongest;

				case 6:
					return this.IsLeader;

				case 7:
					return this.IsLeaderSelected;

				default:
					throw new FastAccessException(token);
			}
		}

		private static Dictionary<FastTokenKey, int> __FastAccessMap = null;

		/// <summary>
		/// Synchronized on a static method locks on the type, so concurrent callers build the map
		/// only once.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static int aiq(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
				__FastAccessMap = new Dictionary<FastTokenKey, int> {
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.TeamSelection.Controls.TeamSelectionChampionPortrait", "_isStrong"), 1 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.TeamSelection.Controls.TeamSelectionChampionPortrait", "mc_selectedLeader"), 2 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.TeamSelection.Controls.TeamSelectionChampionPortrait", "mc_selectedGlow"), 3 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.TeamSelection.Controls.TeamSelectionChampionPortrait", "icon_news"), 4 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.TeamSelection.Controls.TeamSelectionChampionPortrait", "IsStrongest"), 5 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.TeamSelection.Controls.TeamSelectionChampionPortrait", "IsLeader"), 6 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.TeamSelection.Controls.TeamSelectionChampionPortrait", "IsLeaderSelected"), 7 },
					};

			int fieldToken;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out fieldToken))
				return ChampionPortraitItem.bqi(fastTokenKey, level + 1);

			// Packs the token in the low 24 bits and the level above them, so IsLeader at level 2
			// gives 6 | (2 << 24) = 33554438.
			return fieldToken | (level << 24);
		}

		#endregion
	}

}

/*
 * Shows stars as two stacked ListBase rows: an optional background row of empty stars sized by
 * TierMax, and a foreground row of filled stars sized by Tier. Each row builds its bitmaps through
 * a creation delegate that places item i at X = Distance * i. The foreground handler also appends
 * each bitmap to _starList, which Tier clears before rebuilding. Type re-skins the existing filled
 * stars, choosing portrait or common icons.
 */
using System.Collections.Generic;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Controls.StarComponent
{
	public class LinearStarComponent : Sprite
	{
		private int _tierMax;

		private bool _isPortraitIcon;

		private StarType _type;

		/// <summary>
		/// Foreground row, added after the background row so it draws on top.
		/// </summary>
		private ListBase list_tier;

		private ListBase list_tierMax;

		public int Tier
		{
			get
			{
				return list_tier.ItemCount;
			}

			set
			{
				// Both collections are cleared first so _starList holds only stars from the new
				// count.
				list_tier.ClearAllItems();
				_starList.Clear();
				list_tier.ItemCount = value;
			}
		}

		public int TierMax
		{

			get
			{
				return _tierMax;
			}
			set
			{
				_tierMax = value;
				// The background row is null when bgVisible was false, so only _tierMax is stored
				// then.
				list_tierMax?.ClearAllItems();
				if(list_tierMax != null) list_tierMax.ItemCount = value;
			}
		}

		/// <summary>
		/// Read only when items are created, so changing it does not move stars that already exist.
		/// </summary>
		public float Distance
		{
			get;
			set;
		}

		public StarType Type
		{
			get
			{
				return _type;
			}

			set
			{
				_type = value;
				SetStarIcons();
			}
		}

		public List<BitmapBase> StarAssetList
		{
			get
			{
				return _starList;
			}

			// Assignments are ignored; the list is filled only by TierItemCreationHandler.
			set
			{
			}
		}

		public ListBase ListTier
		{
			get
			{
				return list_tier;
			}
		}

		public ListBase ListTierMax
		{
			get
			{
				return list_tierMax;
			}
		}

		public LinearStarComponent( float distance = 61f, bool bgVisible = true, bool isPortraitIcon = false) : this(StarType.Regular, distance, bgVisible, isPortraitIcon)
		{
		}

		private List<BitmapBase> _starList = new List<BitmapBase>();

		public LinearStarComponent(StarType type, float distance = 61f, bool bgVisible = true, bool isPortraitIcon = false)
		{
			// Set before any row is built because both creation handlers read Distance. With the
			// default 61, stars land at 0, 61, 122 and so on.
			Distance = distance;
			if( bgVisible )
			{
				list_tierMax = new ListBase();
				list_tierMax.Name = "list_tierOff";
				list_tierMax.CreateItemFunction = new CreateItemDelegate(TierOffItemCreationHandler);
				AddChild(list_tierMax);
			}
			// Fills the background row to the game-wide maximum. Its handler always uses the empty
			// icon, so it does not need _type or _isPortraitIcon, which are assigned later.
			TierMax = Game.StatsComponent.MaxNumberOfStars;

			list_tier = new ListBase();
			list_tier.Name = "list_tier";
			list_tier.CreateItemFunction = new CreateItemDelegate(TierItemCreationHandler);
			AddChild(list_tier);

			_isPortraitIcon = isPortraitIcon;
			_type = type;
		}

		private DisplayObject TierOffItemCreationHandler( int itemIndex, object[] args )
		{
			BitmapBase item = new BitmapBase(Assets.commonIcons.icon_star_empty)
			{
				Name = "item_" + itemIndex
			};
			item.Center();

			item.X = Distance * itemIndex;
			item.Y = 0;

			return item;
		}

		private DisplayObject TierItemCreationHandler( int itemIndex, object[] args )
		{
			BitmapBase item = new BitmapBase(_isPortraitIcon ? GetPortraitStarIcon() : GetStarIcon() );
			item.Name = "item_" + itemIndex;
			item.Center();

			item.X = Distance * itemIndex;
			item.Y = 0;

			_starList.Add(item);

			return item;
		}

		private void SetStarIcons()
		{
			// Walks only the current Tier items and changes their image in place.
			for( int i = 0; i < list_tier.ItemCount; i++ )
			{
				BitmapBase star = list_tier.GetItemByDataIndex(i) as BitmapBase;
				star.Img = _isPortraitIcon ? GetPortraitStarIcon() : GetStarIcon();
				star.Center();
			}
		}

		private string GetStarIcon()
		{
			switch(Type)
			{
				case StarType.Regular:
				{
					return Assets.commonIcons.icon_star;
				}
				case StarType.Awakened:
				{
					return Assets.commonIcons.icon_star_awaken;
				}
				case StarType.Weak:
				{
					return Assets.commonIcons.icon_star_weak;
				}
			}

			return Assets.commonIcons.icon_star_empty;
		}

		private string GetPortraitStarIcon()
		{
			switch(Type)
			{
				case StarType.Regular:
				{
					return Assets.uiHeroPortrait.portrait_star;
				}
				case StarType.Awakened:
				{
					return Assets.uiHeroPortrait.portrait_star_awaken;
				}
				case StarType.Weak:
				{
					return Assets.uiHeroPortrait.portrait_star_grey;
				}
			}

			return Assets.uiHeroPortrait.portrait_star_empty;
		}
	}
}

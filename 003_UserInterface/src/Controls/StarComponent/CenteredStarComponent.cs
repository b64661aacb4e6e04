/*
 * Draws a row of one to six star icons centred on the sprite's origin. The constructor builds all
 * six bitmaps with one icon, scales them and keeps them in _starList. Setting Tier or Distance
 * re-runs the layout, which shows the first Tier stars and spreads them symmetrically around X =
 * 0. Setting Type swaps every star's image. The constructor does no layout, so all six stars stay
 * visible until Tier or Distance is set.
 */
using System;
using System.Collections.Generic;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Controls.StarComponent
{
	public class CenteredStarComponent : Sprite
	{
		private StarType _type;

		private int _tier = 1;

		/// <summary>
		/// Default gap between neighbouring stars; a negative value makes them overlap.
		/// </summary>
		private float _distance = -8f;

		private BitmapBase _star1;

		private BitmapBase _star2;

		private BitmapBase _star3;

		private BitmapBase _star4;

		private BitmapBase _star5;

		private BitmapBase _star6;

		private List<BitmapBase> _starList;

		/// <summary>
		/// Scaled width of one star, fixed at construction; a later Type change does not recompute
		/// it.
		/// </summary>
		private float _starWidth;


		public int Tier
		{
			get
			{
				return _tier;
			}

			set
			{
				_tier = value;
				SetTier();
			}
		}

		public float Distance
		{
			get
			{
				return _distance;
			}

			set
			{
				_distance = value;
				SetTier();
			}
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

			set
			{
				_starList = value;
			}
		}

		public CenteredStarComponent()
			: this(StarType.Regular, 1)
		{

		}

		public CenteredStarComponent(StarType starType)
			: this(starType, 1)
		{

		}

		public CenteredStarComponent(float scale)
			: this(StarType.Regular, scale)
		{

		}

		public CenteredStarComponent(StarType type, float scale)
		{
			_type = type;

			string starIcon = GetStarIcon();

			_star1 = new BitmapBase(starIcon);
			_star1.Name = "star1";
			_star1.Center();
			AddChild(_star1);

			_star2 = new BitmapBase(starIcon);
			_star2.Name = "star2";
			_star2.Center();
			AddChild(_star2);

			_star3 = new BitmapBase(starIcon);
			_star3.Name = "star3";
			_star3.Center();
			AddChild(_star3);

			_star4 = new BitmapBase(starIcon);
			_star4.Name = "star4";
			_star4.Center();
			AddChild(_star4);

			_star5 = new BitmapBase(starIcon);
			_star5.Name = "star5";
			_star5.Center();
			AddChild(_star5);

			_star6 = new BitmapBase(starIcon);
			_star6.Name = "star6";
			_star6.Center();
			AddChild(_star6);

			// Width is read once at the scale-1 size, before scaling, and multiplied by the scale
			// argument so layout spacing matches the scaled stars.
			_starWidth = _star1.Width * scale;

			_starList = new List<BitmapBase>(6);
			_starList.Add(_star1);
			_starList.Add(_star2);
			_starList.Add(_star3);
			_starList.Add(_star4);
			_starList.Add(_star5);
			_starList.Add(_star6);

			foreach(BitmapBase itStar in _starList)
			{
				itStar.ScaleX = itStar.ScaleY = scale;
			}
		}

		private void SetTier()
		{
			_star2.Visible = false;
			_star3.Visible = false;
			_star4.Visible = false;
			_star5.Visible = false;
			_star6.Visible = false;

			// Expects Tier between 1 and 6, the number of stars in _starList. Star1 is never
			// hidden here. Example: Tier 3, width 20, distance -8 gives a total of 60 - 16 = 44,
			// so the X values are -22, -10 and 2.
			float starsWidth = (_tier * _starWidth) + ((_tier - 1) * _distance);
			float offset = 0;

			for(int i = 0; i < _tier; i++)
			{
				_starList[i].Visible = true;
				_starList[i].X = (starsWidth / -2) + offset;
				offset += _starWidth + _distance;
			}
		}

		private void SetStarIcons()
		{
			// Only the image changes here, so the positions from the last layout stay the same.
			foreach(BitmapBase itStar in _starList)
			{
				itStar.Img = GetStarIcon();
				itStar.Center();
			}
		}

		private string GetStarIcon()
		{
			// Reads Type, which is why the constructor assigns _type before calling this method.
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

			// Any StarType not matched above falls back to the empty-star icon.
			return Assets.uiHeroPortrait.portrait_star_empty;
		}
	}
}

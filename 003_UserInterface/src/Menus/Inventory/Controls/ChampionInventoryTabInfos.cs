/*
 * Builds and lays out the champion header for an inventory tab. The top row holds an element icon
 * with its glow, the name, two separators and a battle rating. A lower experience group holds the
 * class icon and text, tier stars, level text, a max-level suffix, an XP bar and a percent label.
 * The constructor places every child at fixed coordinates. Property setters push values into those
 * children, and some re-run layout helpers that shift items sideways by measured text width.
 * Animate offsets the parts and tweens them back in a staggered order.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.Inventory.Controls
{
	public class ChampionInventoryTabInfos : Sprite
	{
		private string _championType;
		/// <summary>
		/// Kept only so RefreshLevelText can rebuild the "level n" text when the maxed flag
		/// changes.
		/// </summary>
		private int _level;
		/// <summary>
		/// Picks which layout RefreshLevelText uses: the max-level label alone, or the level text
		/// followed by the "/max" suffix.
		/// </summary>
		private bool _isChampionLevelMaxed;
		/// <summary>
		/// Stored as a fraction for the bar; the label multiplies it by 100 and rounds, so 0.456
		/// shows as "46%".
		/// </summary>
		private float _levelPercent;

		/// <summary>
		/// Champion name
		/// </summary>
		private TextBase tf_championName;

		/// <summary>
		/// Champion element
		/// </summary>
		private ElementIcon mc_championElement;

		/// <summary>
		/// Champion element background glow
		/// </summary>
		private BitmapBase mc_elementGlow;

		/// <summary>
		/// Champion battle rating
		/// </summary>
		private BattleRating mc_battleRating;

		/// <summary>
		/// First vertical separator
		/// </summary>
		private BitmapBase mc_elementSeparator;

		/// <summary>
		/// Second vertical separator
		/// </summary>
		private BitmapBase mc_battleRatingSeparator;

		/// <summary>
		/// Groups the lower row so Animate can fade and slide it as one unit instead of tweening
		/// each child.
		/// </summary>
		private Sprite mc_experienceHolder;

		private BitmapBase mc_typeIcon;
		private TextBase tf_championType;
		private LinearStarComponent cmp_tier;
		private TextBase tf_level;
		private ProgressBar cmp_heroExp;
		private TextBase tf_levelPercent;
		private TextBase tf_maxLevel;


		/// <summary>
		/// Gets or sets the champion element.
		/// </summary>
		/// <value>
		/// The champion element.
		/// </value>
		public Element ChampionElement
		{
			get { return mc_championElement.Element; }
			set
			{
				mc_championElement.Element = value;
				// The glow image path uses the element's enum name in lower case, so a glow file
				// must exist for each element name.
				mc_elementGlow.Img = "menuHeroInventory/glow_element_" + value.ToString().ToLower() + ".png";
			}
		}

		/// <summary>
		/// Name of the champion
		/// </summary>
		/// <value>
		/// The name of the champion.
		/// </value>
		public string ChampionName
		{
			get { return tf_championName.StringID; }
			set
			{
				tf_championName.StringID = value;
				// A new name changes the measured text width, so the battle rating separator and
				// battle rating are moved to follow it.
				RefreshTopPositions();
			}
		}

		/// <summary>
		/// Champion's battle rating
		/// </summary>
		/// <value>
		/// The battle rating.
		/// </value>
		public int BattleRating
		{
			get { return this.mc_battleRating.BattleRatingAmount; }
			set { this.mc_battleRating.BattleRatingAmount = value; }
		}

		/// <summary>
		/// Champion type
		/// </summary>
		/// <value>
		/// The champion type.
		/// </value>
		public string ChampionType
		{
			get
			{
				return this._championType;
			}
			set
			{
				this._championType = value;
				// The icon path uses the lower-cased class string; a null value is stored first
				// and then throws at ToLower before the icon changes.
				this.mc_typeIcon.Img = "commonIcons/icon_class_" + this._championType.ToLower() + ".png";
			}
		}

		public string ChampionTypeStrId
		{
			get { return tf_championType.StringID; }
			set { tf_championType.StringID = value; }
		}

		public int ChampionTier
		{
			get { return this.cmp_tier.Tier; }
			set
			{
				this.cmp_tier.Tier = value;
				// The suffix is derived from the tier read back from the star component: tier 3
				// gives "/30". It doesn't re-run RefreshLevelText, so set this before
				// ChampionLevel or IsChampionLevelMaxed if the suffix width changes.
				this.tf_maxLevel.Text = "/" + cmp_tier.Tier*10;
			}
		}

		public int ChampionTierMax
		{
			get { return this.cmp_tier.TierMax; }
			set { this.cmp_tier.TierMax = value; }
		}

		public StarType ChampionStarType
		{
			get { return this.cmp_tier.Type; }
			set { this.cmp_tier.Type = value; }
		}

		public int ChampionLevel
		{
			get
			{
				return this._level;
			}
			set
			{
				this._level = value;
				// Rebuilds the level text and re-lays out the suffix, bar and percent, whose
				// positions depend on that text's width.
				RefreshLevelText();
			}
		}

		public bool IsChampionLevelMaxed
		{
			get
			{
				return this._isChampionLevelMaxed;
			}
			set
			{
				this._isChampionLevelMaxed = value;
				// Switches between the two level layouts, which also moves the bar and percent
				// label.
				RefreshLevelText();
			}
		}

		public float ChampionLevelPercent
		{
			get
			{
				return this._levelPercent;
			}
			set
			{
				this._levelPercent = value;
				// The bar gets the raw fraction, while the label below gets the rounded
				// percentage.
				cmp_heroExp.Percent = _levelPercent;
				this.tf_levelPercent.Text = Math.Round((double)(this._levelPercent * 100f)) + "%";
			}
		}

		/// <summary>
		/// The setter only swaps the reference that BattleRating, RefreshTopPositions and Animate
		/// use; it neither adds the new instance as a child nor removes the old one.
		/// </summary>
		public BattleRating BattleRatingAsset
		{
			get { return mc_battleRating; }
			set { mc_battleRating = value; }
		}

		public ChampionInventoryTabInfos()
		{
			this.mc_experienceHolder = new Sprite();
			this.mc_experienceHolder.Name = "mc_experienceHolder";
			// The holder is added before the top-row parts, so anything added to this sprite later
			// is drawn above it.
			base.AddChild(this.mc_experienceHolder);
			BitmapBase levelBackground = new BitmapBase(Assets.menuHeroInventory.infos_bg);
			levelBackground.Name = "mc_levelBackground";
			levelBackground.X = 234f;
			levelBackground.Y = 278f;
			this.mc_experienceHolder.AddChild(levelBackground);
			BitmapBase roleSeparator = new BitmapBase(Assets.menuHeroInventory.infos_separator);
			roleSeparator.Name = "mc_roleSeparator";
			roleSeparator.X = 422f;
			roleSeparator.Y = 288f;
			this.mc_experienceHolder.AddChild(roleSeparator);
			this.cmp_heroExp = new ProgressBar(Assets.menuHeroInventory.xpBarFill);
			this.cmp_heroExp.Name = "cmp_heroExp";
			this.cmp_heroExp.X = 656f;
			this.cmp_heroExp.Y = 377f;
			this.cmp_heroExp.ScaleX = 0.51f;
			this.cmp_heroExp.ScaleY = 0.69f;
			this.cmp_heroExp.IsFillMoving = true;
			this.mc_experienceHolder.AddChild(this.cmp_heroExp);
			this.tf_levelPercent = new TextBase();
			this.tf_levelPercent.Name = "tf_levelPercent";
			this.tf_levelPercent.X = 924f;
			this.tf_levelPercent.Y = 385f;
			this.tf_levelPercent.Width = 418f;
			this.tf_levelPercent.FontSize = 50;
			this.tf_levelPercent.TextColor = 15696127u;
			this.tf_levelPercent.Align = TextFormatAlign.Left;
			this.tf_levelPercent.IsUpperCase = true;
			this.tf_levelPercent.UseDefaultShadow = false;
			this.mc_experienceHolder.AddChild(this.tf_levelPercent);
			// Inserted at index 0 of the progress bar so the dark track draws behind the fill.
			Sprite child = Draw.DrawRectangle(503f, 42f, 2238783u, null);
			child.Name = "mc_xpBarBackground";
			this.cmp_heroExp.AddChildAt(child, 0);
			this.tf_level = new TextBase();
			this.tf_level.Name = "tf_level";
			this.tf_level.X = 457f;
			this.tf_level.Y = 385f;
			this.tf_level.FontSize = 50;
			this.tf_level.TextColor = 15696127u;
			this.tf_level.Width = 170f;
			// Arabic right-aligns the level text; every other language left-aligns it.
			this.tf_level.Align = (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode) ? TextFormatAlign.Right : TextFormatAlign.Left;
			this.tf_level.IsUpperCase = true;
			this.tf_level.UseDefaultShadow = false;
			this.mc_experienceHolder.AddChild(this.tf_level);
			this.tf_maxLevel = new TextBase();
			this.tf_maxLevel.Name = "tf_maxLevel";
			this.tf_maxLevel.X = 595f;
			this.tf_maxLevel.Y = 390f;
			this.tf_maxLevel.FontSize = 32;
			this.tf_maxLevel.TextColor = 9201297u;
			this.tf_maxLevel.Width = 70f;
			this.tf_maxLevel.Align = TextFormatAlign.Left;
			this.tf_maxLevel.IsUpperCase = true;
			this.tf_maxLevel.UseDefaultShadow = false;
			// Placeholder suffix shown until ChampionTier writes the tier-based value.
			this.tf_maxLevel.Text = "/50";
			this.mc_experienceHolder.AddChild(this.tf_maxLevel);
			this.cmp_tier = new LinearStarComponent(61f, true, false);
			this.cmp_tier.Name = "cmp_tier";
			this.cmp_tier.X = 482f;
			this.cmp_tier.Y = 330f;
			this.cmp_tier.ScaleX = (this.cmp_tier.ScaleY = 0.8f);
			this.mc_experienceHolder.AddChild(this.cmp_tier);
			this.tf_championType = new TextBase();
			this.tf_championType.Name = "tf_championType";
			this.tf_championType.X = 236f;
			this.tf_championType.Y = 404f;
			this.tf_championType.Width = 192f;
			this.tf_championType.FontName = "Roboto";
			this.tf_championType.FontSize = 30;
			this.tf_championType.TextColor = 8950472u;
			this.tf_championType.IsUpperCase = true;
			this.mc_experienceHolder.AddChild(this.tf_championType);
			this.mc_typeIcon = new BitmapBase();
			this.mc_typeIcon.Name = "mc_typeIcon";
			this.mc_typeIcon.X = 285f;
			this.mc_typeIcon.Y = 292f;
			this.mc_experienceHolder.AddChild(this.mc_typeIcon);
			this.mc_elementGlow = new BitmapBase();
			this.mc_elementGlow.Name = "mc_elementGlow";
			this.mc_elementGlow.X = 200f;
			this.mc_elementGlow.Y = 140f;
			// The glow is added before the element icon, so the icon draws on top of it.
			base.AddChild(this.mc_elementGlow);
			this.mc_battleRatingSeparator = new BitmapBase(Assets.menuHeroInventory.infos_separator);
			this.mc_battleRatingSeparator.Name = "mc_battleRatingSeparator";
			this.mc_battleRatingSeparator.X = 756f;
			this.mc_battleRatingSeparator.Y = 173f;
			this.mc_battleRatingSeparator.Height = 79f;
			base.AddChild(this.mc_battleRatingSeparator);
			// Starts at the same y as the battle rating separator and keeps its x; only the second
			// separator is moved by RefreshTopPositions.
			this.mc_elementSeparator = new BitmapBase(Assets.menuHeroInventory.infos_separator);
			this.mc_elementSeparator.Name = "mc_elementSeparator";
			this.mc_elementSeparator.X = 342f;
			this.mc_elementSeparator.Y = 173f;
			this.mc_elementSeparator.Height = 79f;
			base.AddChild(this.mc_elementSeparator);
			this.mc_championElement = new ElementIcon();
			this.mc_championElement.Name = "mc_championElement";
			this.mc_championElement.X = 274f;
			this.mc_championElement.Y = 212f;
			this.mc_championElement.ScaleX = (this.mc_championElement.ScaleY = 0.65f);
			base.AddChild(this.mc_championElement);
			this.tf_championName = new TextBase();
			this.tf_championName.Name = "tf_championName";
			this.tf_championName.X = 376f;
			this.tf_championName.Y = 212f;
			this.tf_championName.FontSize = 100;
			this.tf_championName.TextColor = 15396086u;
			this.tf_championName.Width = 1230f;
			this.tf_championName.Align = TextFormatAlign.Left;
			this.tf_championName.UseDefaultShadow = false;
			// The glow filter is applied to the name text only; the other text fields turn the
			// default shadow off and have no filter.
			this.tf_championName.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(3138483619u), 36f, 28f, 3f, false)
			};
			base.AddChild(this.tf_championName);
			this.mc_battleRating = new BattleRating();
			this.mc_battleRating.Name = "mc_battleRating";
			this.mc_battleRating.X = 788f;
			this.mc_battleRating.Y = 170f;
			base.AddChild(this.mc_battleRating);
		}

		/// <summary>
		/// Refreshes the top positions.
		/// </summary>
		private void RefreshTopPositions()
		{
			// The separator follows the measured name width plus a 29 gap and the rating sits 32
			// further right. With name x 376 and width 500, the separator lands at 905 and the
			// rating at 937.
			mc_battleRatingSeparator.X = tf_championName.X + tf_championName.TextWidth + 29;
			mc_battleRating.X = mc_battleRatingSeparator.X + 32;
		}

		/// <summary>
		/// Refreshes the level text, taking care of the max level reached.
		/// </summary>
		private void RefreshLevelText()
		{
			// At max level the suffix is hidden, so the bar is placed right after the level label.
			if (IsChampionLevelMaxed)
			{
				// The label is the localized max-level string instead of "level n".
				this.tf_level.Text = LocalizationManager.FromStringID("menu.common_max_level");
				this.tf_maxLevel.Visible = false;
				this.cmp_heroExp.X = this.tf_level.X + this.tf_level.TextWidth + 23;
				this.tf_levelPercent.X = this.cmp_heroExp.X + 268;
				return;
			}

			// Builds the localized caps word, a space and the number. The suffix, bar and percent
			// label are then chained to the measured widths.
			this.tf_level.Text = string.Format("{0} {1}", (LocalizationManager.FromStringID("menu.common_level_caps")), _level.ToString());
			// With tf_level at 457 and width 120, the suffix lands at 577; a suffix width of 50
			// puts the bar at 650 and the percent label at 918.
			this.tf_maxLevel.X = this.tf_level.X + this.tf_level.TextWidth;
			this.cmp_heroExp.X = this.tf_maxLevel.X + this.tf_maxLevel.TextWidth + 23;
			this.tf_levelPercent.X = this.cmp_heroExp.X + 268;
			// Needed because the max-level branch hides the suffix; leaving a max-level state must
			// show it again.
			this.tf_maxLevel.Visible = true;
		}

		public void Animate()
		{
			// Chained assignment sets all five parts to fully transparent before the tweens start.
			this.tf_championName.Alpha = (this.mc_battleRating.Alpha = (this.mc_experienceHolder.Alpha = (this.mc_championElement.Alpha = (this.mc_elementSeparator.Alpha = 0f))));
			// Start positions sit 10 below the final y values set in the constructor, and the
			// tweens slide them back up to those values.
			this.mc_championElement.Y = (this.tf_championName.Y = 222f);
			this.mc_elementSeparator.Y = 183f;
			this.mc_battleRatingSeparator.Y = 183f;
			this.mc_battleRating.Y = 180f;
			this.mc_experienceHolder.Y = 10f;
			// Each tween has the same duration, and each delay is 50 more than the previous one,
			// so the parts appear left to right and then top to bottom.
			TweenMax.To(this.mc_championElement, 200, new { Alpha = 1, Y = 212 });
			TweenMax.To(this.mc_elementSeparator, 200, new { Alpha = 1, Y = 173, Delay = 50 });
			TweenMax.To(this.tf_championName, 200, new { Alpha = 1, Y = 212, Delay = 100 });
			TweenMax.To(this.mc_battleRatingSeparator, 200, new { Alpha = 1, Y = 173, Delay = 150 });
			TweenMax.To(this.mc_battleRating, 200, new { Alpha = 1, Y = 170, Delay = 200 });
			// The experience group comes last and returns to y 0, its place within this sprite.
			TweenMax.To(this.mc_experienceHolder, 200, new { Alpha = 1, Y = 0, Delay = 250 });
		}
	}
}

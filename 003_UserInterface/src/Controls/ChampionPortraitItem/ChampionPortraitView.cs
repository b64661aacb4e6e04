/*
 * Extends the base portrait card with a star row and an element badge that shows the level number.
 * Init builds the base layers first, then places these extras relative to the frame's final size.
 * RefreshData lets the base choose the portrait look, then fills in the level text, star tier and
 * element badge bitmap. When the champion is null, only the base look changes. The IFastAccess
 * members cover its four fields and pass other levels to the base class.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.StarComponent;

namespace UserInterface.Controls.ChampionPortraitItem
{
	public class ChampionPortraitView : ChampionPortraitBase, Ixtarex.Aspects.IFastAccess
	{
		protected Sprite mc_element;

		protected AssetBase mc_elementBg;

		protected TextBase tf_level;

		protected CenteredStarComponent mc_starComponent;

		private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Empty because the base constructor has already called the Init override below, so every
		/// child exists before this body runs.
		/// </summary>
		public ChampionPortraitView()
		{
		}

		public override void Init()
		{
			// Runs first because the code below reads mc_frame, mc_content and PortraitScale,
			// which base.Init sets up.
			base.Init();
			mc_starComponent = new CenteredStarComponent();
			mc_starComponent.Name = "mc_starComponent";
			// Placed at half the frame's width and 18 above its bottom, e.g. (100, 242) for a 200
			// by 260 frame.
			mc_starComponent.X = mc_frame.Width * 0.5f;
			mc_starComponent.Y = mc_frame.Height - 18f;
			mc_starComponent.ScaleX = PortraitScale * 0.98f;
			mc_starComponent.ScaleY = PortraitScale * 0.98f;
			// Shows tier 6 until RefreshData sets the champion's DisplayStar.
			mc_starComponent.Tier = 6;
			mc_content.AddChild(mc_starComponent);
			mc_element = new Sprite();
			mc_element.Name = "mc_element";
			// Added after the star row, so the badge stacks above it.
			mc_content.AddChild(mc_element);
			mc_elementBg = new AssetBase(uiHeroPortrait.portrait_element, PortraitScale, false);
			mc_elementBg.Name = "mc_elementBg";
			mc_element.AddChild(mc_elementBg);
			// Aligns the badge background's bottom-right corner with the frame's, e.g. a 200 by
			// 260 frame and a 60 by 60 badge give (140, 200).
			mc_element.X = mc_frame.Width - mc_elementBg.Width;
			mc_element.Y = mc_frame.Height - mc_elementBg.Height;
			tf_level = new TextBase();
			tf_level.Name = "tf_level";
			tf_level.Width = mc_elementBg.Width;
			tf_level.Height = mc_elementBg.Width;
			tf_level.FontName = "BebasNeue";
			tf_level.FontSize = 45;
			tf_level.TextColor = 15396086u;
			tf_level.Align = TextFormatAlign.Center;
			tf_level.UseDefaultShadow = false;
			mc_element.AddChild(tf_level);
		}

		/// <summary>
		/// The base call runs first, so the portrait look is settled before the level, stars and
		/// badge are updated.
		/// </summary>
		protected override void RefreshData()
		{
			base.RefreshData();
			// A null champion has already received the empty look from the base call, and there is
			// no data to show here.
			if (_championVO == null)
			{
				return;
			}
			tf_level.Text = _championVO.DisplayLevel.ToString();
			mc_starComponent.Tier = _championVO.DisplayStar;
			// Each listed element loads its own badge bitmap; any other value leaves the badge
			// bitmap from Init or from the previous champion.
			switch (_championVO.Element)
			{
			default:
				return;
			case Game.Element.DARKNESS:
				mc_elementBg.LoadBitmap(uiHeroPortrait.portrait_element_dark);
				return;
			case Game.Element.Fire:
				mc_elementBg.LoadBitmap(uiHeroPortrait.portrait_element_fire);
				return;
			case Game.Element.LIGHT:
				mc_elementBg.LoadBitmap(uiHeroPortrait.portrait_element_light);
				return;
			case Game.Element.NATURE:
				mc_elementBg.LoadBitmap(uiHeroPortrait.portrait_element_nature);
				return;
			case Game.Element.WATER:
				mc_elementBg.LoadBitmap(uiHeroPortrait.portrait_element_water);
				return;
			case Game.Element.NEUTRAL:
				mc_elementBg.LoadBitmap(uiHeroPortrait.portrait_element_neutral);
				return;
			}
		}

/// <summary>
/// Writes one of the four fields by token at level 0, and passes a nonzero level to the base
/// class's handler with level minus one. An unknown token throws FastAccessException.
/// </summary>
void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value){unchecked{ if (level != 0) { base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value); } else switch (token) { case 1: this.mc_element = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value; break; case 2: this.mc_elementBg = (UserInterface.Components.AssetBase)value; break; case 3: this.tf_level = (UserInterface.Components.TextBase)value; break; case 4: this.mc_starComponent = (UserInterface.Controls.StarComponent.CenteredStarComponent)value; break; default: throw new Ixtarex.Aspects.FastAccessException(token); }}}

/// <summary>
/// Reads the same four fields with the same token numbering and level handling.
/// </summary>
object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level){unchecked{ if (level != 0) { return base.__n7e112281d370f3d69a0cd4d1(token, level - 1); } else switch (token) { case 1: return this.mc_element; case 2: return this.mc_elementBg; case 3: return this.tf_level; case 4: return this.mc_starComponent; default: throw new Ixtarex.Aspects.FastAccessException(token); }}}
/// <summary>
/// Builds the 4-entry map on first use. On a miss, it passes the key to ChampionPortraitBase.bqa
/// with level plus one, so a key for the base's mc_portrait resolves to 6 | (1 &lt;&lt; 24) =
/// 16777222.
/// </summary>
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
protected new static int bqb(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level){if (ChampionPortraitView.__FastAccessMap == null){ChampionPortraitView.__FastAccessMap = new global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>(4){{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitView","mc_element"), 1},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitView","mc_elementBg"), 2},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitView","tf_level"), 3},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitView","mc_starComponent"), 4}};}int __token;	if (!ChampionPortraitView.__FastAccessMap.TryGetValue(fastTokenKey, out __token)) { __token = ChampionPortraitBase.bqa(fastTokenKey, level + 1); }else { __token |= (level << 24); }return __token;}
	}
}

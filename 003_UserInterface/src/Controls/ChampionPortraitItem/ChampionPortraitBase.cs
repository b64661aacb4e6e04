/*
 * Draws a champion portrait card: a content layer holds the portrait bitmap, a star gradient strip
 * and a frame, all built by Init when the constructor runs. Assigning ChampionVO stores the value
 * and calls RefreshData, which picks one of three looks. If a PNG named after HeroID exists in the
 * portrait folder, the hero's bitmap is shown; if not, an element placeholder is shown with the
 * HeroID as text; if the value is null, an empty background is shown. Each look hides or detaches
 * the children the other looks create, so switching between them reuses, rebuilds or drops the
 * same few objects. The IFastAccess members read and write the fields by numeric token.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;

namespace UserInterface.Controls.ChampionPortraitItem
{
	public class ChampionPortraitBase : Sprite, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Multiplies asset sizes and the fixed offsets in Init; a value set in a derived
		/// constructor body arrives only after Init has used this one.
		/// </summary>
		protected float PortraitScale = 1f;

		/// <summary>
		/// Passed to the portrait, star strip and placeholder assets, while the frame and empty
		/// background always load with false.
		/// </summary>
		protected bool AsyncPortraitLoading = true;

		protected ChampionVO _championVO;

		/// <summary>
		/// Setting this always runs RefreshData, even when the same object is assigned again, so
		/// reassigning the same object redraws the card.
		/// </summary>
		public ChampionVO ChampionVO
		{
			get
			{
				return _championVO;
			}
			set
			{
				// Stored before the refresh because RefreshData and its overrides read
				// _championVO, not the incoming value.
				_championVO = value;
				RefreshData();
			}
		}

		protected Sprite mc_content;

		protected AssetBase mc_frame;

		protected AssetBase mc_portrait;

		protected AssetBase mc_portraitPlaceholder;

		protected AssetBase mc_starBg;

		protected AssetBase mc_emptyBg;

		private TextBase tf_debug;

		private const string _path = "./_loaded/./heroPortraits/";

		/// <summary>
		/// Built on the first call to bqa, it maps a type-and-member key to a token from 1 to 13.
		/// </summary>
		private static Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public AssetBase AssetPortrait
		{
			get
			{
				return mc_portrait;
			}
			set
			{
			}
		}

		public AssetBase AssetStarBG
		{
			get
			{
				return mc_starBg;
			}
			set
			{
			}
		}

		/// <summary>
		/// Init is virtual and is called here, so a subclass override runs before that subclass's
		/// own constructor body.
		/// </summary>
		public ChampionPortraitBase()
		{
			Init();
		}

		public virtual void Init()
		{
			mc_content = new Sprite();
			mc_content.Name = "mc_content";
			AddChild(mc_content);
			// Starts without a bitmap; RefreshData loads one by path once a champion is set.
			mc_portrait = new AssetBase(PortraitScale, AsyncPortraitLoading);
			mc_portrait.Name = "mc_portrait";
			// Inset from the frame corner by 16 times the scale, e.g. (16, 16) at scale 1 or (8,
			// 8) at scale 0.5.
			mc_portrait.X = 16f * PortraitScale;
			mc_portrait.Y = 16f * PortraitScale;
			mc_frame = new AssetBase(uiHeroPortrait.portrait_bg, PortraitScale, false);
			mc_frame.Name = "mc_frame";
			// The frame is shrunk by 4 after loading, and this reduced size then sets the hit
			// area, the sizes of the label and placeholder, and the subclass's star row and badge.
			mc_frame.Width -= 4f;
			mc_frame.Height -= 4f;
			mc_starBg = new AssetBase(uiHeroPortrait.portrait_gradient, PortraitScale, AsyncPortraitLoading);
			mc_starBg.Name = "mc_starBg";
			mc_starBg.X = 16f * PortraitScale;
			mc_starBg.Y = 190f * PortraitScale;
			// Add order sets the stacking: the portrait is at the bottom, then the star strip,
			// with the frame on top.
			mc_content.AddChild(mc_portrait);
			mc_content.AddChild(mc_starBg);
			mc_content.AddChild(mc_frame);
			// The hit area spans the frame's box from the origin and UpdateLocalBounds returns it,
			// so later children do not change the reported bounds.
			HitRect = new Rectangle(0f, 0f, mc_frame.Width, mc_frame.Height);
		}

		protected virtual void RefreshData()
		{
			if (_championVO != null)
			{
				// HeroID 42, for example, gives ./_loaded/./heroPortraits/42.png.
				string path = string.Format("{0}.png", _path + _championVO.HeroID);
				if (mc_portrait.Exists(path))
				{
					mc_portrait.LoadBitmap(path);
					mc_portrait.Visible = true;
					// On a hit, the empty background, label and placeholder are detached and set
					// to null, so a later miss or null champion builds them fresh.
					if (mc_emptyBg != null && mc_emptyBg.Parent != null)
					{
						mc_emptyBg.Parent.RemoveChild(mc_emptyBg);
					}
					mc_emptyBg = null;
					if (tf_debug != null && tf_debug.Parent != null)
					{
						tf_debug.Parent.RemoveChild(tf_debug);
					}
					tf_debug = null;
					if (mc_portraitPlaceholder != null && mc_portraitPlaceholder.Parent != null)
					{
						mc_portraitPlaceholder.Parent.RemoveChild(mc_portraitPlaceholder);
					}
					mc_portraitPlaceholder = null;
				}
				else
				{
					// On a miss, only the empty background is dropped here;
					// RefreshWrongPathDisplay reuses or creates the label and placeholder.
					if (mc_emptyBg != null && mc_emptyBg.Parent != null)
					{
						mc_emptyBg.Parent.RemoveChild(mc_emptyBg);
					}
					mc_emptyBg = null;
					RefreshWrongPathDisplay();
				}
				// Only RefreshEmptyDisplay hides the frame, so any non-null champion turns it back
				// on.
				if (!mc_frame.Visible)
				{
					mc_frame.Visible = true;
				}
			}
			else
			{
				RefreshEmptyDisplay();
			}
		}

		/// <summary>
		/// Shows the fallback for a champion with no portrait file: the HeroID as text over a
		/// placeholder chosen by element, with the portrait itself hidden.
		/// </summary>
		protected virtual void RefreshWrongPathDisplay()
		{
			if (tf_debug != null)
			{
				// A label kept from an earlier miss may have been detached by another path, so it
				// is attached again before it is shown.
				if (tf_debug.Parent == null)
				{
					AddChild(tf_debug);
				}
				tf_debug.Visible = true;
				// A reused label names the hero now shown.
				tf_debug.Text = _championVO?.HeroID;
			}
			else
			{
				tf_debug = new TextBase();
				tf_debug.Name = "tf_debug";
				tf_debug.X = 10f;
				tf_debug.Y = 20f;
				tf_debug.FontName = "Roboto";
				tf_debug.FontSize = 30;
				tf_debug.TextColor = 15396086u;
				// The label box is 20 narrower and 60 shorter than the frame, starting at (10,
				// 20).
				tf_debug.Width = mc_frame.Width - 20f;
				tf_debug.Height = mc_frame.Height - 60f;
				tf_debug.Multiline = true;
				tf_debug.AntiSpillType = AntiSpillType.AT_CUSTOM;
				tf_debug.Leading = -10;
				// Inserting at the portrait's current index puts the label directly beneath the
				// portrait, star strip and frame.
				mc_content.AddChildAt(tf_debug, mc_content.GetChildIndex(mc_portrait));
				tf_debug.Text = _championVO?.HeroID;
			}
			// An existing placeholder unloads its previous bitmap first; otherwise a new one is
			// sized 2 smaller than the frame and offset by 1, e.g. a 200 by 250 frame gives 198 by
			// 248 at (1, 1).
			if (mc_portraitPlaceholder != null)
			{
				mc_portraitPlaceholder.UnloadBitmap();
			}
			else
			{
				mc_portraitPlaceholder = new AssetBase((int)mc_frame.Width - 2, (int)mc_frame.Height - 2, AsyncPortraitLoading);
				mc_portraitPlaceholder.Name = "mc_portraitPlaceholder";
				mc_portraitPlaceholder.X = 1f;
				mc_portraitPlaceholder.Y = 1f;
			}
			// Index 0 puts the placeholder beneath every other child of the content layer,
			// including the label.
			mc_content.AddChildAt(mc_portraitPlaceholder, 0);
			// The element name is lower-cased into the path, e.g. Fire gives
			// ./_loaded/./heroPortraits/placeholder/default_fire.png.
			mc_portraitPlaceholder.LoadBitmap(string.Format("./_loaded/./{0}placeholder/default_{1}.png", "heroPortraits/", _championVO.Element.ToString().ToLower()));
			mc_portraitPlaceholder.Visible = true;
			// Hidden because the portrait sits above the placeholder and may still hold an earlier
			// champion's bitmap.
			mc_portrait.Visible = false;
		}

		/// <summary>
		/// Null-champion look: hides the portrait, placeholder and label without detaching them,
		/// then shows the empty background, either reattaching a kept one or building it.
		/// </summary>
		protected virtual void RefreshEmptyDisplay()
		{
			mc_portrait.Visible = false;
			if (mc_portraitPlaceholder != null)
			{
				mc_portraitPlaceholder.Visible = false;
			}
			if (tf_debug != null)
			{
				tf_debug.Visible = false;
			}
			// A kept background exists only when no champion was set since the last call, because
			// RefreshData drops it whenever a champion arrives; the frame is already hidden from
			// that earlier build.
			if (mc_emptyBg != null)
			{
				if (mc_emptyBg.Parent == null)
				{
					mc_content.AddChild(mc_emptyBg);
				}
				mc_emptyBg.Visible = true;
				return;
			}
			// The frame stays hidden while the empty background shows, until RefreshData sets a
			// champion again.
			mc_frame.Visible = false;
			mc_emptyBg = new AssetBase(uiHeroPortrait.portrait_empty, PortraitScale, false);
			mc_emptyBg.Name = "mc_emptyBg";
			// Shrunk by 5 and then placed at -30, -32 times the scale, so it extends above and to
			// the left of the origin.
			mc_emptyBg.Width -= 5f;
			mc_emptyBg.Height -= 5f;
			mc_emptyBg.X = -30f * PortraitScale;
			mc_emptyBg.Y = -32f * PortraitScale;
			mc_content.AddChild(mc_emptyBg);
		}

		/// <summary>
		/// Bounds come from the fixed hit area set in Init, not from measuring the children.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return HitRect;
		}

/// <summary>
/// Writes a member by token at level 0: 3 sets the field without a redraw, while 11 goes through
/// the ChampionVO setter and so runs RefreshData. A nonzero level is passed to the base class's
/// handler with level minus one. An unknown token throws FastAccessException, and a value of the
/// wrong type fails its cast.
/// </summary>
void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value){unchecked{ if (level != 0) { base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value); } else switch (token) { case 1: this.PortraitScale = (float)value; break; case 2: this.AsyncPortraitLoading = (bool)value; break; case 3: this._championVO = (UserInterface.Bridges.PlayerProfile.VO.ChampionVO)value; break; case 4: this.mc_content = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value; break; case 5: this.mc_frame = (UserInterface.Components.AssetBase)value; break; case 6: this.mc_portrait = (UserInterface.Components.AssetBase)value; break; case 7: this.mc_portraitPlaceholder = (UserInterface.Components.AssetBase)value; break; case 8: this.mc_starBg = (UserInterface.Components.AssetBase)value; break; case 9: this.mc_emptyBg = (UserInterface.Components.AssetBase)value; break; case 10: this.tf_debug = (UserInterface.Components.TextBase)value; break; case 11: this.ChampionVO = (UserInterface.Bridges.PlayerProfile.VO.ChampionVO)value; break; case 12: this.AssetPortrait = (UserInterface.Components.AssetBase)value; break; case 13: this.AssetStarBG = (UserInterface.Components.AssetBase)value; break; default: throw new Ixtarex.Aspects.FastAccessException(token); }}}

/// <summary>
/// Reads a member by token with the same numbering and level handling as SetFastValue.
/// </summary>
object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level){unchecked{ if (level != 0) { return base.__n7e112281d370f3d69a0cd4d1(token, level - 1); } else switch (token) { case 1: return this.PortraitScale; case 2: return this.AsyncPortraitLoading; case 3: return this._championVO; case 4: return this.mc_content; case 5: return this.mc_frame; case 6: return this.mc_portrait; case 7: return this.mc_portraitPlaceholder; case 8: return this.mc_starBg; case 9: return this.mc_emptyBg; case 10: return this.tf_debug; case 11: return this.ChampionVO; case 12: return this.AssetPortrait; case 13: return this.AssetStarBG; default: throw new Ixtarex.Aspects.FastAccessException(token); }}}
/// <summary>
/// Builds the 13-entry map on first use, guarded by the type-wide lock that Synchronized gives a
/// static method. On a hit, it places level in the bits from 24 up, e.g. token 6 at level 1 gives 6
/// | (1 &lt;&lt; 24) = 16777222. On a miss, it passes the key to a static method of Sprite with
/// level plus one.
/// </summary>
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
protected new static int bqa(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level){if (ChampionPortraitBase.__FastAccessMap == null){ChampionPortraitBase.__FastAccessMap = new global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>(13){{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitBase","PortraitScale"), 1},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitBase","AsyncPortraitLoading"), 2},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitBase","_championVO"), 3},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitBase","mc_content"), 4},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitBase","mc_frame"), 5},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitBase","mc_portrait"), 6},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitBase","mc_portraitPlaceholder"), 7},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitBase","mc_starBg"), 8},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitBase","mc_emptyBg"), 9},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitBase","tf_debug"), 10},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitBase","ChampionVO"), 11},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitBase","AssetPortrait"), 12},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionPortraitBase","AssetStarBG"), 13}};}int __token;	if (!ChampionPortraitBase.__FastAccessMap.TryGetValue(fastTokenKey, out __token)) { __token = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1); }else { __token |= (level << 24); }return __token;}
	}
}

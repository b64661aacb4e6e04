/*
 * Shows a hero portrait: a frame bitmap above a canvas that is filled with an image loaded from
 * "heroPortraits/<id>.png" and clipped to a six-sided outline. The constructor builds the display
 * tree once. Setting HeroId stores the id and starts an asynchronous load, and the canvas is
 * painted only when that load succeeds and the id has not changed meanwhile. The IFastAccess
 * members read and write each field and HeroId by integer token, and hand tokens for ancestor
 * levels up to the Sprite base.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine;
using UserInterface.Components;
using UserInterface.Assets;

namespace UserInterface.Controls.ChampionPortraitItem
{
	public class ChampionShardsPortraitItem : Sprite, IFastAccess
	{
		/// <summary>
		/// Backing field for HeroId; fast-access token 1 writes it directly, which skips the reload
		/// that the setter starts.
		/// </summary>
		private string _portrait;
		private Sprite mc_portrait;
		private BitmapBase mc_portraitFrame;
		private ImageLoaderBase mc_portraitLoader;
		private Sprite mc_portraitCanvas;
		private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

		#region Public Members

		public string HeroId
		{
			get => _portrait;
			set
			{
				_portrait = value;
				// Every assignment starts a new load, even for the same id; earlier loads still
				// finish, but RefreshData discards them through its id check.
				RefreshData();
			}
		}

		public ChampionShardsPortraitItem()
		{
			mc_portrait = new Sprite();
			mc_portrait.Name = "mc_portrait";
			mc_portrait.MouseChildren = false;
			mc_portrait.MouseEnabled = false;
			AddChild(mc_portrait);

			// The loader is never added to the display list; it only fetches the image whose
			// bitmap RefreshData paints onto the canvas.
			mc_portraitLoader = new ImageLoaderBase(160, 160);
			mc_portraitLoader.Name = "mc_portraitLoader";

			mc_portraitCanvas = new Sprite();
			mc_portraitCanvas.Name = "mc_portraitCanvas";
			mc_portraitCanvas.MouseChildren = false;
			mc_portraitCanvas.MouseEnabled = false;

			mc_portraitCanvas.X = 20;
			mc_portraitCanvas.Y = 18;
			// The canvas is added before the frame, so the frame renders on top of the painted
			// portrait.
			mc_portrait.AddChild(mc_portraitCanvas);

			mc_portraitFrame = new BitmapBase(uiHeroPortrait.portrait_shard_bg);
			mc_portraitFrame.Name = "mc_portraitFrame";
			mc_portraitFrame.MouseChildren = false;
			mc_portraitFrame.MouseEnabled = false;

			mc_portraitFrame.ScaleX = 0.7f;
			mc_portraitFrame.ScaleY = 0.7f;
			mc_portraitFrame.X = 22;
			mc_portraitFrame.Y = 14;
			mc_portrait.AddChild(mc_portraitFrame);
		}
		#endregion

		#region Private Members

		/// <summary>
		/// Async void, so a failed load is not reported to the setter; a result arriving after a
		/// later HeroId change is not drawn.
		/// </summary>
		async void RefreshData()
		{
			if (_portrait != null)
			{
				string heroId = _portrait;
				ImageLoadingResult result = await mc_portraitLoader.Load("heroPortraits/" + heroId + ".png");
				if (result.Success && heroId == _portrait)
				{
					Graphics graphics = mc_portraitCanvas.Graphics;
					// The fill matrix scales the bitmap to 77% and the fill does not repeat;
					// MoveTo and the five LineTo calls trace a hexagon, EndFill closes it, and
					// only its interior shows the image.
					graphics.BeginBitmapFill(mc_portraitLoader.Bitmap.BitmapData, Matrix.ScaleMatrix(new Vector3(0.77f, 0.77f, 1)), false);
					graphics.MoveTo(6, 55);
					graphics.LineTo(80, 6);
					graphics.LineTo(150, 34);
					graphics.LineTo(148, 123);
					graphics.LineTo(97, 160);
					graphics.LineTo(34, 140);
					graphics.EndFill();
				}
			}
		}
		#endregion

		#region IFastAccess Implementation

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A non-zero level addresses an ancestor class: each step up subtracts one until the
			// owning class sees level 0.
			if (level != 0)
			{
				base.___SetFastValue(token, level - 1, value);
				return;
			}
			switch (token)
			{
				case 1:
					_portrait = (string)value;
					break;
				case 2:
					mc_portrait = (Sprite)value;
					break;
				case 3:
					mc_portraitFrame = (BitmapBase)value;
					break;
				case 4:
					mc_portraitLoader = (ImageLoaderBase)value;
					break;
				case 5:
					mc_portraitCanvas = (Sprite)value;
					break;
				case 6:
					// Token 6 goes through the HeroId setter and so also starts a reload, unlike
					// token 1.
					HeroId = (string)value;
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
					return _portrait;
				case 2:
					return mc_portrait;
				case 3:
					return mc_portraitFrame;
				case 4:
					return mc_portraitLoader;
				case 5:
					return mc_portraitCanvas;
				case 6:
					return HeroId;
				default:
					throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Synchronized on the type, so the lazily built map is created only once even when first
		/// calls overlap.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static new int ___GetToken(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(6)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionShardsPortraitItem", "_portrait")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionShardsPortraitItem", "mc_portrait")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionShardsPortraitItem", "mc_portraitFrame")] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionShardsPortraitItem", "mc_portraitLoader")] = 4,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionShardsPortraitItem", "mc_portraitCanvas")] = 5,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.ChampionPortraitItem.ChampionShardsPortraitItem", "HeroId")] = 6
				};
			}
			int num;
			// Unknown keys go to Sprite with level + 1. A hit stores the level in bits 24 and up,
			// so a key matched two classes up turns local token 3 into 2 << 24 | 3 = 0x02000003.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out num))
			{
				num = Sprite.___GetToken(fastTokenKey, level + 1);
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

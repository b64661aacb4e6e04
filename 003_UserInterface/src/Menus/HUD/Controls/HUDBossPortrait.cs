/*
 * Shows one character's portrait in a 114-pixel square with one corner cut off, and exposes its
 * fields to the aspect layer through numbered tokens. Assigning CharComp calls RefreshDisplay.
 * RefreshDisplay loads the image only when a character is set, the control already has a parent
 * and no bitmap has been loaded yet. LoadPortrait picks an image path from the hero ID and the
 * database entry, then loads it into a loader that never joins the display list. It paints that
 * bitmap into mc_portrait, which sits inside mc_holder. The IFastAccess methods and
 * AwfullyCompletedMethod share one token numbering, 1 to 5.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game;
using UserInterface.Assets;
using UserInterface.Components;
using Ixtarex.Aspects;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDBossPortrait:Sprite, IFastAccess
    {
        private CharacterComponent _charComp;
        private AssetBase mc_portraitLoader;
        private Sprite mc_holder;
        private Sprite mc_portrait;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public CharacterComponent CharComp
        {
            get
            {
                return _charComp;
            }
            set
            {
                _charComp = value;
                // This setter is the only caller of RefreshDisplay, so a value set before the
                // control has a parent loads nothing; it must be assigned again after the control
                // is added for the portrait to appear.
                RefreshDisplay();
            }
        }
        public HUDBossPortrait()
        {
            mc_holder = new Sprite() { Name = "mc_holder" };

            mc_portrait = new Sprite { Name = "mc_portrait" };
            mc_holder.AddChild(mc_portrait);
            AddChild(mc_holder);

            // Kept off the display list; it only holds the loaded bitmap that LoadPortrait paints
            // from.
            mc_portraitLoader = new AssetBase() { Name = "mc_portraitLoader" };

            MouseEnabled = MouseChildren = false;
        }

        private void RefreshDisplay()
        {
            // Once the loader holds a bitmap, later assignments load nothing, even for a different
            // character.
            if (_charComp != null && Parent != null && mc_portraitLoader.BitmapData == null)
            {
                LoadPortrait();
            }
        }

        private void LoadPortrait()
        {
            HeroData data = Stage.World.GetGameDatabase().GetHeroData(_charComp.HeroID);
            string iconPath = null;

            // Path choice, in order: a HeroID containing both "tower" and "moba" gets the fixed
            // red tower image; one containing "adventure" uses the ID with every "adventure"
            // removed, so "knightadventure" gives "_loaded/heroPortraits/knight.png"; any other ID
            // uses the database HeroID.
            if (_charComp.HeroID.Contains("tower") && _charComp.HeroID.Contains("moba"))
            {
                iconPath = string.Format("_loaded/{0}mobatower_red.png", "heroPortraits/");
            }
            else if (_charComp.HeroID.Contains("adventure"))
            {
                iconPath = string.Format("_loaded/{0}.png", "heroPortraits/" + _charComp.HeroID.Replace("adventure", ""));
            }
            else
            {
                iconPath = string.Format("_loaded/{0}.png", "heroPortraits/" + data.HeroID);
            }

            // A non-empty database IconPath replaces the choice above with its tail from
            // "heroPortraits/" onward; IconPath must contain that text, because IndexOf returns -1
            // otherwise and Substring then throws.
            if (!string.IsNullOrEmpty(data.IconPath))
            {
                iconPath = data.IconPath.Substring(data.IconPath.IndexOf("heroPortraits/"));
            }

            // A path the loader can't find falls back to the default placeholder image.
            if (mc_portraitLoader.Exists(iconPath))
            {
                mc_portraitLoader.LoadBitmap(iconPath);
            }
            else
            {
                mc_portraitLoader.LoadBitmap(string.Format("_loaded/{0}placeholder/default_water.png", "heroPortraits/"));
            }


            mc_portraitLoader.Width = 114;
            mc_portraitLoader.Height = 114;
            mc_portrait.Graphics.Clear();
            mc_portrait.Graphics.BeginBitmapFill(mc_portraitLoader.BitmapData, new Rectangle(0, 0, 114, 114));
            // Traces the 114x114 square clockwise with the bottom-left corner cut: from (114,114)
            // to (31,114), then to (0,83), a 31-pixel diagonal since 114 - 83 = 31.
            mc_portrait.Graphics.MoveTo(0, 0);
            mc_portrait.Graphics.LineTo(114, 0);
            mc_portrait.Graphics.LineTo(114, 114);
            mc_portrait.Graphics.LineTo(114 - 83, 114);
            mc_portrait.Graphics.LineTo(0, 83);
            mc_portrait.Graphics.LineTo(0, 0);
            mc_portrait.Graphics.EndFill();
            mc_portrait.X = 62;
            mc_portrait.Y = 62;
        }


        #region Aspects

        /// <summary>
        /// Level 0 addresses this class's fields by token, and any higher level is passed to the
        /// base class with level reduced by one. Token 5 goes through the CharComp setter and so
        /// may start loading, while token 1 writes the field without a refresh.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                case 0:
                    switch (token)
                    {
                        case 1:
                            _charComp = (CharacterComponent)value;
                            break;
                        case 2:
                            mc_portraitLoader = (AssetBase)value;
                            break;
                        case 3:
                            mc_holder = (Sprite)value;
                            break;
                        case 4:
                            mc_portrait = (Sprite)value;
                            break;
                        case 5:
                            CharComp = (CharacterComponent)value;
                            break;
                        default:
                            throw new FastAccessException(token);
                    }
                    break;
                default:
                    base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                    break;
            }
        }

        /// <summary>
        /// Uses the same tokens as SetFastValue and the same handoff to the base class for levels
        /// above 0.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            object result;
            switch (level)
            {
                case 0:
                    switch (token)
                    {
                        case 1:
                            result = _charComp;
                            break;
                        case 2:
                            result = mc_portraitLoader;
                            break;
                        case 3:
                            result = mc_holder;
                            break;
                        case 4:
                            result = mc_portrait;
                            break;
                        case 5:
                            result = CharComp;
                            break;
                        default:
                            throw new FastAccessException(token);
                    }
                    break;
                default:
                    result = base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Builds the name-to-token map on the first call; Synchronized lets only one thread run
        /// the method at a time. A key found here returns its token with level in bits 24 and up,
        /// so "mc_holder" at level 2 gives 3 | (2 &lt;&lt; 24) = 33554435. An unknown key goes to
        /// Sprite's lookup with level + 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int AwfullyCompletedMethod(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(5)
				{

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDBossPortrait", "_charComp"),
						1
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDBossPortrait", "mc_portraitLoader"),
						2
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDBossPortrait", "mc_holder"),
						3
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDBossPortrait", "mc_portrait"),
						4
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDBossPortrait", "CharComp"),
						5
					}
				};
            }
            int result;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                result = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                result |= level << 24;
            }
            return result;
        }

        #endregion
    }

}

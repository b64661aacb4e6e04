/*
 * Builds one fixed-size row for the active-buff list: a 150 by 150 icon on the left and a text
 * field beside it. Init picks the icon and the localized buff name from the stat type, works out
 * the time left as the expiration minus the world server time, and writes both into the localized
 * description with the percent. The IFastAccess members read and write the two child fields by
 * integer token. A level above zero is passed to the base class with one less level, and anh maps
 * field keys to those tokens.
 */
using Ixtarex.Aspects;
using UserInterface.Controls.CommonButtons;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using UserInterface;
using UserInterface.Assets;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.SOLO.Adventure.Controls;
using UserInterface.Utilities;
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
    internal class ActiveBuffItem : Sprite, IFastAccess
    {
        private TextBase _amountText;

        private ImageLoaderBase _xpBoosterIcon;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// The text starts at X 160, 10 past the 150-wide icon, and is 700 wide, so the row reaches
        /// 860, the width reported by UpdateLocalBounds.
        /// </summary>
        public ActiveBuffItem()
        {
            this._xpBoosterIcon = new ImageLoaderBase(150, 150);
            this._xpBoosterIcon.Name = "xpBoosterIcon";
            this._xpBoosterIcon.Visible = true;
            this.AddChild(this._xpBoosterIcon);
            this._amountText = new TextBase();
            this._amountText.Name = "amountText";
            this._amountText.Width = 700f;
            this._amountText.Height = 100f;
            this._amountText.X = 160f;
            this._amountText.Y = 25f;
            this._amountText.FontName = "Roboto";
            this._amountText.FontSize = 30;
            this._amountText.TextColor = 8950472u;
            this._amountText.IsUpperCase = false;
            this._amountText.Multiline = true;
            this._amountText.Align = TextFormatAlign.Left;
            this.AddChild(this._amountText);
        }

        /// <summary>
        /// The remaining time is not clamped: an expiration already in the past gives a negative
        /// span, which is passed to FormatTime as it is. Example: an expiration 90 minutes after
        /// the server time gives 5,400,000 ms.
        /// </summary>
        internal void Init(Game.PlayerStats.Type type, System.DateTime expiration, int percent)
        {
            System.DateTime worldServerTime = Game.WorldExtensions.GetWorldServerTime(GameApplication.Instance.World);
            System.TimeSpan d = expiration.Subtract(worldServerTime);
            Ixtarex.Engine.Time remainingTime = Ixtarex.Engine.Time.FromMilliseconds((float)d.TotalMilliseconds);
            string nameStringId;
            // Four stat types have their own icon and name. Any other type falls through to the
            // experience icon and name in the last else.
            if (type == Game.PlayerStats.Type.TYPE_XP_PLAYER_COUNTER)
            {
                this._xpBoosterIcon.ImagePath = "shop/icon_doubleXP.png";
                nameStringId = LocalizationManager.FromStringID("menu.common_buff_experience");
            }
            else
            {
                if (type == Game.PlayerStats.Type.TYPE_COINS_COUNTER)
                {
                    this._xpBoosterIcon.ImagePath = "shop/icon_doubleGold.png";
                    nameStringId = LocalizationManager.FromStringID("menu.common_buff_gold");
                }
                else
                {
                    if (type == Game.PlayerStats.Type.TYPE_REFILL_POTION_COUNT)
                    {
                        this._xpBoosterIcon.ImagePath = "shop/icon_doubleElixirpng.png";
                        nameStringId = LocalizationManager.FromStringID("menu.common_buff_elixir");
                    }
                    else
                    {
                        if (type == Game.PlayerStats.Type.TYPE_WAR_CURRENCY)
                        {
                            this._xpBoosterIcon.ImagePath = "shop/icon_doublePvp.png";
                            nameStringId = LocalizationManager.FromStringID("menu.common_buff_pvp_currency");
                        }
                        else
                        {
                            this._xpBoosterIcon.ImagePath = "shop/icon_doubleXP.png";
                            nameStringId = LocalizationManager.FromStringID("menu.common_buff_experience");
                        }
                    }
                }
            }
            // The template arguments are the raw integer percent, the localized buff name, and the
            // time left formatted by TextUtilities.FormatTime with its flag set to true.
            Dictionary<string, object> arg = new Dictionary<string, object>
            {
                {
                    "percent",
                    percent
                },

                {
                    "currencyName",
                    nameStringId
                },

                {
                    "timeLeft",
                    TextUtilities.FormatTime(remainingTime, true)
                }
            };
            this._amountText.Text = LocalizationManager.ParseStringID("menu.common_buff_desc", arg);
        }

        /// <summary>
        /// The bounds are fixed at 860 by 150, the icon height and the text extent, whatever the
        /// text actually measures.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return new Rectangle(0f, 0f, 860f, 150f);
        }

        /// <summary>
        /// Token 1 is _amountText and token 2 is _xpBoosterIcon, and any other token throws
        /// FastAccessException. A value of the wrong type fails at the cast.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            int arg_10_0 = token;
            if (arg_10_0 == 1)
            {
                this._amountText = (TextBase)value;
                return;
            }
            if (arg_10_0 != 2)
            {
                throw new FastAccessException(token);
            }
            this._xpBoosterIcon = (ImageLoaderBase)value;
        }

        /// <summary>
        /// Mirrors SetFastValue with the same tokens. A nonzero level skips this class and asks the
        /// base with level minus one.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            int arg_10_0 = token;
            if (arg_10_0 == 1)
            {
                return this._amountText;
            }
            if (arg_10_0 != 2)
            {
                throw new FastAccessException(token);
            }
            return this._xpBoosterIcon;
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so two threads cannot both build the
        /// map at the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int anh(FastTokenKey fastTokenKey, int level)
        {
            if (ActiveBuffItem.__FastAccessMap == null)
            {
                ActiveBuffItem.__FastAccessMap = new Dictionary<FastTokenKey, int>(2)
                {
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.ActiveBuffItem", "_amountText"),
                        1
                    },

                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.ActiveBuffItem", "_xpBoosterIcon"),
                        2
                    }
                };
            }
            int n;
            // An unknown key is looked up in Sprite with level + 1, so the level grows by one for
            // each base class consulted. This matches Get and SetFastValue removing one level per
            // base call.
            if (!ActiveBuffItem.__FastAccessMap.TryGetValue(fastTokenKey, out n))
            {
                n = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                // A key found here keeps its token in the low bits and the level from bit 24 up.
                // Example: _xpBoosterIcon at level 1 gives 2 | 16777216 = 16777218.
                n |= level << 24;
            }
            return n;
        }
    }
}

/*
 * Displays a booster as a 250 by 250 picture with its multiplier written beneath it. The
 * constructor builds the two children once, and Multiplier and BoosterType only store values.
 * Nothing appears until RefreshDisplay picks the bitmap for the booster type and writes the
 * multiplier text. SetFastValue, GetFastValue and GetFastToken expose the fields and properties
 * through small integer tokens, and hand any member not in this class's map to the Sprite level.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Components;

namespace UserInterface.Controls.CommonMisc
{
    public class BoosterIcon : Sprite, IFastAccess
    {
        /// <summary>
        /// Shown after an 'x' by RefreshDisplay; changing it has no visible effect until that
        /// method runs again.
        /// </summary>
        private float _multiplier;

        /// <summary>
        /// Selects the bitmap in RefreshDisplay; only four types have an image path there.
        /// </summary>
        private PlayerStats.Type _boosterType;

        private AssetBase mc_icon;

        private TextBase tf_amount;

        public float Multiplier
        {
            get
            {
                return _multiplier;
            }
            set
            {
                _multiplier = value;
            }
        }

        public PlayerStats.Type BoosterType
        {
            get
            {
                return _boosterType;
            }
            set
            {
                _boosterType = value;
            }
        }

        /// <summary>
        /// tf_amount sits at Y 250, directly below the 250-pixel icon area, and starts with a
        /// single space so it is not empty before the first refresh.
        /// </summary>
        public BoosterIcon()
        {
            mc_icon = new AssetBase();
            mc_icon.Name = "mc_icon";
            AddChild(mc_icon);
            tf_amount = new TextBase();
            tf_amount.Name = "tf_amount";
            tf_amount.X = 0f;
            tf_amount.Y = 250f;
            tf_amount.FontName = "BebasNeue";
            tf_amount.FontSize = 60;
            tf_amount.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Center;
            tf_amount.TextColor = 15653619u;
            tf_amount.Width = 250f;
            tf_amount.Text = " ";
            AddChild(tf_amount);
        }

        /// <summary>
        /// Reports a fixed 250 by 250 box, so the amount text placed at Y 250 lies outside these
        /// bounds.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return new Rectangle(0f, 0f, 250f, 250f);
        }

        /// <summary>
        /// Any type other than the four listed leaves url as the empty string, which is still
        /// passed to LoadBitmap. The icon is sized to 250 by 250 after the load call. A multiplier
        /// of 2 yields the HTML "&lt;font size='40'&gt;x&lt;/font&gt;2", which draws a smaller x
        /// before the number. string.Format uses the current culture, so 1.5 may print with a
        /// comma.
        /// </summary>
        public void RefreshDisplay()
        {
            string url = "";
            switch (_boosterType)
            {
                case PlayerStats.Type.DOUBLEGOLD:
                    url = "_loaded/shop/icon_doubleGold.png";
                    break;
                case PlayerStats.Type.DOUBLEPVP_VICTORY:
                    url = "_loaded/shop/icon_doublePvp.png";
                    break;
                case PlayerStats.Type.DOUBLEXP:
                    url = "_loaded/shop/icon_doubleXP.png";
                    break;
                case PlayerStats.Type.DOUBLEELIXIR:
                    url = "_loaded/shop/icon_doubleElixirpng.png";
                    break;
            }
            mc_icon.LoadBitmap(url);
            mc_icon.Width = 250f;
            mc_icon.Height = 250f;
            tf_amount.HtmlText = string.Format("<font size='40'>x</font>{0}", _multiplier);
        }

        /// <summary>
        /// Level 0 targets this class: tokens 1 to 4 write fields directly, while 5 and 6 go
        /// through the properties, which here store the same fields. A nonzero level is passed to
        /// the base with one level fewer. Casts throw if value has the wrong type, and unknown
        /// tokens throw FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
                base.SetFastValue(token, level - 1, value);
            else
                switch (token)
                {
                    case 1:
                        _multiplier = (float)value;
                        break;
                    case 2:
                        _boosterType = (Game.PlayerStats.Type)value;
                        break;
                    case 3:
                        mc_icon = (Components.AssetBase)value;
                        break;
                    case 4:
                        tf_amount = (Components.TextBase)value;
                        break;
                    case 5:
                        Multiplier = (float)value;
                        break;
                    case 6:
                        BoosterType = (Game.PlayerStats.Type)value;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
        }

        /// <summary>
        /// Mirrors SetFastValue token for token; the float and enum values come back boxed.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            object result;
            if (level != 0)
                result = base.GetFastValue(token, level - 1);
            else
                switch (token)
                {
                    case 1:
                        result = _multiplier;
                        break;
                    case 2:
                        result = _boosterType;
                        break;
                    case 3:
                        result = mc_icon;
                        break;
                    case 4:
                        result = tf_amount;
                        break;
                    case 5:
                        result = Multiplier;
                        break;
                    case 6:
                        result = BoosterType;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            return result;
        }

        /// <summary>
        /// Built on first use by GetFastToken and shared by every instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// A synchronized static method locks on the type, so two threads cannot both build the
        /// map. A name found here gets the level ORed into bits 24 and up: tf_amount at level 2
        /// gives 4 | (2 &lt;&lt; 24) = 33554436. A name not found is looked up in Sprite with level
        /// plus one.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>
                {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.BoosterIcon", "_multiplier"), 1},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.BoosterIcon", "_boosterType"), 2},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.BoosterIcon", "mc_icon"), 3},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.BoosterIcon", "tf_amount"), 4},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.BoosterIcon", "Multiplier"), 5},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.BoosterIcon", "BoosterType"), 6}
                };
            }
            int fastAccessToken;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out fastAccessToken))
                fastAccessToken = Sprite.GetFastToken(fastTokenKey, level + 1);
            else
                fastAccessToken |= level <<24;
            return fastAccessToken;
        }
    }
}

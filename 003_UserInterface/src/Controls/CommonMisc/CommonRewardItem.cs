/*
 * Shows a reward as a 100 by 100 icon bitmap next to a "+amount" label. Setting Icon or Amount
 * immediately rebuilds the matching child, so the control stays in step without a separate refresh
 * call. The owner must call Align to position the text against the icon. AssestIcon and
 * AssestAmount hand out the child objects themselves, and the fast access members map integer
 * tokens to fields and properties, sending unknown members to the Sprite level.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Controls.CommonMisc
{
    public class CommonRewardItem : Sprite, IFastAccess
    {
        /// <summary>
        /// Source for the bitmap built by RefreshIcon; writing the field directly, as fast token 1
        /// does, skips that rebuild.
        /// </summary>
        private string iconUri;

        /// <summary>
        /// Shown by RefreshAmount with a leading plus sign; fast token 2 writes it without updating
        /// the label.
        /// </summary>
        private int amount;

        private Sprite mc_icon;

        private TextBase tf_amount;

        public string Icon
        {
            get
            {
                return iconUri;
            }
            set
            {
                iconUri = value;
                RefreshIcon();
            }
        }

        public int Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
                RefreshAmount();
            }
        }

        /// <summary>
        /// The setter has an empty body, so assigning this property, including through fast token
        /// 7, changes nothing.
        /// </summary>
        public Sprite AssestIcon
        {
            get
            {
                return mc_icon;
            }
            private set
            {
            }
        }

        /// <summary>
        /// Same as AssestIcon: the empty setter makes assignment, including fast token 8, a no-op.
        /// </summary>
        public TextBase AssestAmount
        {
            get
            {
                return tf_amount;
            }
            private set
            {
            }
        }

        /// <summary>
        /// The icon container is offset 15 pixels down. The label uses a glow filter instead of the
        /// default shadow and keeps the letter case it is given.
        /// </summary>
        public CommonRewardItem()
        {
            mc_icon = new Sprite();
            mc_icon.Name = "mc_icon";
            mc_icon.Y = 15f;
            AddChild(mc_icon);
            tf_amount = new TextBase();
            tf_amount.Name = "tf_amount";
            tf_amount.Width = 200f;
            tf_amount.Height = 30f;
            tf_amount.FontName = "BebasNeue";
            tf_amount.FontSize = 50;
            tf_amount.TextColor = 15396086u;
            tf_amount.UseDefaultShadow = false;
            tf_amount.IsUpperCase = false;
            tf_amount.Align = TextFormatAlign.Left;
            tf_amount.VAlign = TextFormatVAlign.Center;
            tf_amount.Filters = new Filter[1] { new GlowFilter(Color32.FromARGB(1711276032u), 6f, 6f, 2f) };
            AddChild(tf_amount);
        }

        /// <summary>
        /// Fixed 200 by 200 bounds, independent of icon size and label text.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return new Rectangle(0f, 0f, 200f, 200f);
        }

        /// <summary>
        /// An amount of 0 still shows a plus sign, and a negative amount shows "+" followed by
        /// whatever FormatNumber produces for it.
        /// </summary>
        private void RefreshAmount()
        {
            tf_amount.Text = "+" + TextUtilities.FormatNumber(amount);
        }

        /// <summary>
        /// Each call clears the container first, so setting Icon repeatedly leaves only the latest
        /// bitmap. A new BitmapBase is created on every call, even when iconUri has not changed.
        /// </summary>
        private void RefreshIcon()
        {
            mc_icon.RemoveAllChildren();
            BitmapBase assetBase = new BitmapBase(iconUri);
            assetBase.Width = 100f;
            assetBase.Height = 100f;
            assetBase.Center();
            mc_icon.AddChild(assetBase);
        }

        /// <summary>
        /// Nothing in this class calls Align, so after Icon or Amount changes the owner must call
        /// it again for the label position to follow the new content.
        /// </summary>
        public void Align()
        {
            PositionUtilities.AlignTextWithIcon(tf_amount, mc_icon, 2f, true);
        }

        /// <summary>
        /// At level 0, tokens 1 to 4 write fields with no redraw, and 5 and 6 use Icon and Amount,
        /// so they rebuild the icon or the label. Tokens 7 and 8 reach the empty setters and have
        /// no effect. Other levels go to the base with level minus one, and unknown tokens throw
        /// FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
                base.SetFastValue(token, level - 1, value);
            else
                switch (token)
                {
                    case 1:
                        iconUri = (string)value;
                        break;
                    case 2:
                        amount = (int)value;
                        break;
                    case 3:
                        mc_icon = (Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                        break;
                    case 4:
                        tf_amount = (Components.TextBase)value;
                        break;
                    case 5:
                        Icon = (string)value;
                        break;
                    case 6:
                        Amount = (int)value;
                        break;
                    case 7:
                        AssestIcon = (Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                        break;
                    case 8:
                        AssestAmount = (Components.TextBase)value;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
        }

        /// <summary>
        /// Tokens 3 and 7 return the same child object, as do 4 and 8; amount comes back boxed.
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
                        result = iconUri;
                        break;
                    case 2:
                        result = amount;
                        break;
                    case 3:
                        result = mc_icon;
                        break;
                    case 4:
                        result = tf_amount;
                        break;
                    case 5:
                        result = Icon;
                        break;
                    case 6:
                        result = Amount;
                        break;
                    case 7:
                        result = AssestIcon;
                        break;
                    case 8:
                        result = AssestAmount;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            return result;
        }

        /// <summary>
        /// Created lazily, shared across instances, and never rebuilt once set.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The static synchronized method locks on the type while the map is built. A hit returns
        /// the token with the level shifted into bits 24 and up, so AssestAmount at level 1 gives 8
        /// | (1 &lt;&lt; 24) = 16777224. A miss asks Sprite with level plus one.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>
                {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.CommonRewardItem", "iconUri"), 1},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.CommonRewardItem", "amount"), 2},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.CommonRewardItem", "mc_icon"), 3},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.CommonRewardItem", "tf_amount"), 4},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.CommonRewardItem", "Icon"), 5},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.CommonRewardItem", "Amount"), 6},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.CommonRewardItem", "AssestIcon"), 7},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.CommonRewardItem", "AssestAmount"), 8}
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

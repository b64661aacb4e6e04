/*
 * Shows a refresh icon on a large purchase-button background and exposes that icon through integer
 * tokens. The static lookup turns a type-and-member key into a token, handing unknown keys to the
 * PurchaseButton lookup with the level raised by one. The get and set accessors then strip levels
 * by passing nonzero levels to the base with level minus one, and handle tokens 1 and 2 only at
 * level zero. Both tokens reach the same mc_icon field.
 */
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UserInterface.Menus.Shop.Controls
{
    public class ShopRefreshButton : PurchaseButton, IFastAccess
    {
        BitmapBase mc_icon;

        public BitmapBase RefreshIconAsset
        {
            get { return mc_icon; }
            set { mc_icon = value; }
        }

        public ShopRefreshButton() : base(UserInterface.Assets.commonButton.btn_large, 80, 80, 155, 12, 240, 48, 10, 0, 0, false, 1f)
        {
            Name = "btn_refresh";

            mc_icon = new BitmapBase(UserInterface.Assets.menuAsyncPvp.pvp_icon_refresh);
            mc_icon.Name = "mc_refreshIcon";
            mc_icon.X = 50;
            mc_icon.Y = 20;

            // The icon's position of (50, 20) is relative to the content container it is added to
            // here.
            mc_content.AddChild(mc_icon);
            mc_background.Width = 340;
            mc_background.Height = 100;
            SfxTouchEnd = "sfx_ui_confirm";
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A nonzero level means the member belongs to an ancestor class, so the call steps
            // down one class at a time until the level reaches zero.
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            switch (token)
            {
                case 1:
                    this.mc_icon = (BitmapBase)value;
                    return;
                case 2:
                    this.RefreshIconAsset = (BitmapBase)value;
                    return;
            }
            // At level zero, any token other than 1 or 2 throws.
            throw new FastAccessException(token);
        }

        /// <summary>
        /// Because the method is static and synchronized, it locks on the type, so concurrent first
        /// calls build the map only once.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int aoj(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(2)
                {
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopRefreshButton", "mc_icon"),
                        1
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopRefreshButton", "RefreshIconAsset"),
                        2
                    }
                };
            }
            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = PurchaseButton.bpw(fastTokenKey, level + 1);
            }      
            else
            {
                // The level goes into the bits from 24 upward, so mc_icon looked up at level 2
                // gives 1 | (2 << 24) = 33554433.
                token |= level << 24;
            }
            return token;
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            switch (token)
            {
                case 1:
                    return this.mc_icon;
                case 2:
                    return this.RefreshIconAsset;
            }
            throw new FastAccessException(token);
        }
        
        /// <summary>
        /// The map is built on the first lookup and is shared by all instances.
        /// </summary>
        static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}

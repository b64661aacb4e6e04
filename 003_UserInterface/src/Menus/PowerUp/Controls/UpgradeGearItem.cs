/*
 * Turns a GearFullInfoItem into an upgrade-list entry: it swaps the inherited news icon for an
 * upgrade-type one, exposes that icon's visibility as HasNews, and on touch-and-hold pushes a
 * ShopGearDetailPopUp for the item's GearVO onto the root manager's menu stack. The hold handler
 * is attached in Init and detached in Destroy. IFastAccess exposes HasNews as token 1 and passes
 * every other name to GearFullInfoItem.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Config;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GearItem;
using UserInterface.Managers;
using UserInterface.Menus.Shop.Controls;

namespace UserInterface.Menus.PowerUp.Controls
{
    class UpgradeGearItem : GearFullInfoItem, IFastAccess
    {
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Mirrors the news icon's visibility; setting true also plays the icon's animation,
        /// setting false only hides it.
        /// </summary>
        public bool HasNews
        {
            get
            {
                return mc_newsIcon.Visible;
            }
            set
            {
                mc_newsIcon.Visible = value;
                if (value)
                {
                    mc_newsIcon.PlayAnimation();
                }
            }
        }

        public UpgradeGearItem() 
        {
            // Any news icon the base has already placed is taken out of the display tree before
            // the field is replaced, so only the upgrade icon can show.
            if (mc_newsIcon != null && mc_newsIcon.Parent != null)
            {
                mc_newsIcon.Parent.RemoveChild(mc_newsIcon);
            }

            // Starts hidden and ignores touches; HasNews controls when it appears.
            mc_newsIcon = new NewsIcon(NewsIconType.Upgrade)
            {
                Name = "mc_news",
                X = 150,
                Y = 5,
                Visible = false,
                MouseChildren = false,
                MouseEnabled = false
            };

            Content.AddChild(mc_newsIcon);
        }

        protected override void Init()
        {
            base.Init();

            // Subscribed here and removed in Destroy before base.Destroy, keeping the pair
            // balanced.
            TouchHold += TouchHoldHandler;
        }

        protected override void Destroy()
        {
            TouchHold -= TouchHoldHandler;

            base.Destroy();
        }

        private void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
        {
            // A failed name lookup leaves rootManager null, which ends the handler without opening
            // the popup.
            var rootManager = (RootManager) Stage.GetChildByName(Global.RootName);
            if (rootManager == null)
            {
                return;
            }

            rootManager.MenuStack.Push(typeof(ShopGearDetailPopUp), GearVO);
        }

        #region IFastAccess Reflections

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(1) {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.PowerUp.Controls.UpgradeGearItem", "HasNews"), 1},
                };
            }

            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                // Names other than HasNews go to GearFullInfoItem with level + 1; a match carries
                // its level in bits 24 and up.
                token = GearFullInfoItem.GetFastToken(fastTokenKey, level + 1);
            }
            else
            {
                token |= level << 24;
            }

            return token;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1:
                        // Writes through the property setter, so a fast-access write of true also
                        // plays the icon animation.
                        HasNews = (bool) value;
                        return;
                    default:
                        throw new FastAccessException(token);
                }
            }
            base.SetFastValue(token, level - 1, value);
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            object result;
            if (level == 0)
            {
                switch (token)
                {
                    case 1:
                        // The bool is returned boxed as an object.
                        result = HasNews;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            }
            else
            {
                result = base.GetFastValue(token, level - 1);
            }
            return result;
        }
        #endregion
    }
}

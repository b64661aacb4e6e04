/*
 * Shows one reward line: a currency icon on the left and a multi-line description to its right.
 * Both public properties forward to the child controls and keep no state of their own. The
 * currency is set as a string on the CurrencyIcon control, and the description is set as a string
 * ID on the text field. The IFastAccess region numbers the two children and the two properties,
 * passing unknown names to Sprite's resolver and non-zero levels to the base methods.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Controls.CommonMisc;
using TextBase = UserInterface.Components.TextBase;

namespace UserInterface.Menus.ActionResult.Controls
{
    internal class MobaRewardDescriptionItem : Ixtarex.Engine.UI.Flash.Display.Sprite, global::Ixtarex.Aspects.IFastAccess
    {
        private CurrencyIcon mc_currencyIcon;
        private TextBase     tf_desc;

        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The property shares its name with the CurrencyIcon type; it gets and sets the child
        /// control's Currency string.
        /// </summary>
        public string CurrencyIcon
        {
            get { return mc_currencyIcon.Currency; }
            set { mc_currencyIcon.Currency = value; }
        }

        /// <summary>
        /// Setting assigns the value to tf_desc.StringID, while getting returns tf_desc.Text. The
        /// value read back is whatever text the field holds, not the ID that was assigned.
        /// </summary>
        public string Description
        {
            get { return tf_desc.Text; }
            set { tf_desc.StringID = value; }
        }
        
        public MobaRewardDescriptionItem()
        {
            this.tf_desc = new TextBase();
            this.tf_desc.Name = "tf_desc";
            this.tf_desc.X = 125;
            this.tf_desc.Y = -10;
            // The 800-pixel width, together with Multiline, sets where long descriptions wrap onto
            // further lines.
            this.tf_desc.Width = 800;
            this.tf_desc.FontName = "Roboto";
            this.tf_desc.FontSize = 35;
            this.tf_desc.TextColor = 0xEAECF6;
            this.tf_desc.Align = TextFormatAlign.Left;
            // Advanced anti-spill mode is selected for this multi-line field, and the default
            // shadow is turned off.
            this.tf_desc.AntiSpillType = AntiSpillType.Advanced;
            this.tf_desc.Multiline = true;
            this.tf_desc.UseDefaultShadow = false;
            this.AddChild(tf_desc);

            this.mc_currencyIcon = new CurrencyIcon();
            this.mc_currencyIcon.Name = "mc_currencyIcon";
            // The icon is given 168 by 168 bounds and shifted by -49 on both axes, so it extends
            // left of and above the item's origin. The text begins at X = 125, to its right.
            this.mc_currencyIcon.Bounds = new Rectangle(0, 0, 168, 168);
            this.mc_currencyIcon.X = -49;
            this.mc_currencyIcon.Y = -49;
            this.AddChild(mc_currencyIcon);
        }

        #region IFastAccess
        /// <summary>
        /// Level 0 handles tokens 1 to 4 and any other token throws. A non-zero level forwards to
        /// the base with the level reduced by one.
        /// </summary>
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            switch (token)
            {
                case 1: mc_currencyIcon = (UserInterface.Controls.CommonMisc.CurrencyIcon) value; break;
                case 2: tf_desc = (UserInterface.Components.TextBase) value; break;
                // Tokens 3 and 4 go through the properties, so they write to the icon's Currency
                // and to the text's StringID, not to fields of this class.
                case 3: CurrencyIcon = (System.String) value; break;
                case 4: Description = (System.String) value; break;
                default: throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }

        /// <summary>
        /// Reads use the same token numbers, and tokens 3 and 4 return the values the property
        /// getters produce.
        /// </summary>
        object global::Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            switch (token)
            {
                case 1: return mc_currencyIcon;
                case 2: return tf_desc;
                case 3: return CurrencyIcon;
                case 4: return Description;
                default: throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }

        /// <summary>
        /// Creates the four-entry table lazily under the type lock. A name found here returns its
        /// number with the level packed above bit 24.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int bit(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>(4)
                {
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaRewardDescriptionItem", "mc_currencyIcon")] = 1,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaRewardDescriptionItem", "tf_desc")] = 2,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaRewardDescriptionItem", "CurrencyIcon")] = 3,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaRewardDescriptionItem", "Description")] = 4,
                };
            }
            global::System.Int32 token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                // Names not declared here go to Sprite's resolver one level further up; for
                // example, Description (4) found at level 0 returns plain 4.
                token = Ixtarex.Engine.UI.Flash.Display.Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                token |= level << 24;
            }
            return token;
        }
        #endregion
    }
}

/*
 * Renders one gear stat row: a small dot, a name label and a value label, both Roboto at size 30.
 * Setting StatName stores the text and calls RefreshDisplay, which moves the value label to just
 * after the measured name, while setting StatValue changes only its text. The IFastAccess members
 * and beh map tokens to the two labels and two properties, sending non-zero levels and unknown
 * names on toward Sprite.
 */
using System.Collections.Generic;
using UserInterface.Utilities;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Inventory.Controls
{
    using UserInterface.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Filters;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI.Flash.Text;
    using UserInterface.Assets;
    using UserInterface.Components;

    public class GearStatItem : Sprite, IFastAccess
    {
        /// <summary>
        /// Both labels are created in the constructor and must be non-null before StatName,
        /// StatValue or RefreshDisplay is used.
        /// </summary>
        protected TextBase tf_statName;
        protected TextBase tf_statValue;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public string StatName
        {
            get
            {
                return this.tf_statName.Text;
            }
            // The value is repositioned only when the name changes, so a row whose StatName is
            // never set keeps the value at its constructor x of 345.
            set
            {
                this.tf_statName.Text = value;
                this.RefreshDisplay();
            }
        }
        public string StatValue
        {
            get
            {
                return this.tf_statValue.Text;
            }
            set
            {
                // Changing the value text does not move the value label, because its position
                // depends only on the name's width.
                this.tf_statValue.Text = value;
            }
        }

        public GearStatItem()
        {
            // The dot sits at x -28, 20 left of the name label at -8.
            Sprite stat_separator = Draw.DrawCircleWithOutline(3, 0xFF8892C8u, 0xFF8892C8u, 1, true, null);
            stat_separator.Name = "dot";
            stat_separator.X = -28;
            stat_separator.Y = 4;
            this.AddChild(stat_separator);
            this.tf_statValue = new TextBase();
            this.tf_statValue.Name = "tf_statValue";
            this.tf_statValue.X = 345f;
            this.tf_statValue.Width = 100;
            this.tf_statValue.FontName = "Roboto";
            this.tf_statValue.FontSize = 30;
            this.tf_statValue.TextColor = 0xEAECF6;
            this.tf_statValue.Align = TextFormatAlign.Left;
            this.tf_statValue.UseDefaultShadow = false;
            this.AddChild(this.tf_statValue);
            this.tf_statName = new TextBase();
            this.tf_statName.Name = "tf_statName";
            this.tf_statName.X = -8f;
            this.tf_statName.Width = 265;
            this.tf_statName.FontName = "Roboto";
            this.tf_statName.FontSize = 30;
            this.tf_statName.TextColor = 0x8892C8;
            this.tf_statName.Align = TextFormatAlign.Left;
            this.tf_statName.UseDefaultShadow = false;
            this.AddChild(this.tf_statName);
        }

        /// <summary>
        /// Places the value 5 past the end of the name text: a name at x -8 measuring 120 wide puts
        /// the value at 117. Because the name's measured text width is used, not its 265 width,
        /// short names pull the value in.
        /// </summary>
        protected void RefreshDisplay()
        {
            this.tf_statValue.X = this.tf_statName.X + this.tf_statName.TextWidth + 5f;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            int fieldToken = token;
            switch (fieldToken)
            {
                // Tokens 1 and 2 replace label references only, while token 3 goes through
                // StatName and so realigns the value.
                case 1:
                    this.tf_statName = (UserInterface.Components.TextBase)value;
                    return;
                case 2:
                    this.tf_statValue = (UserInterface.Components.TextBase)value;
                    return;
                case 3:
                    this.StatName = (string)value;
                    return;
                case 4:
                    this.StatValue = (string)value;
                    return;
            }
            // Any token outside 1 to 4 ends here.
            throw new Ixtarex.Aspects.FastAccessException(fieldToken);
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            int fieldToken = token;
            switch (fieldToken)
            {
                case 1:
                    return this.tf_statName;
                case 2:
                    return this.tf_statValue;
                case 3:
                    return this.StatName;
                case 4:
                    return this.StatValue;
            }
            throw new Ixtarex.Aspects.FastAccessException(fieldToken);
        }

        /// <summary>
        /// Four names map to tokens 1 to 4, built once under the type lock. A hit returns token |
        /// level &lt;&lt; 24, so StatValue at level 0 gives 4. A miss goes to Sprite's lookup with
        /// level + 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int beh(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (GearStatItem.__FastAccessMap == null)
            {
                GearStatItem.__FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(4)
                {
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.GearStatItem", "tf_statName")] = 1,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.GearStatItem", "tf_statValue")] = 2,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.GearStatItem", "StatName")] = 3,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.GearStatItem", "StatValue")] = 4
                };
            }
            int result;
            if (!GearStatItem.__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                return Ixtarex.Engine.UI.Flash.Display.Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            return result | level << 24;
        }
    }
}

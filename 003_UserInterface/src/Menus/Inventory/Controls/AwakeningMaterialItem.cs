/*
 * Shows one awakening material as a framed currency icon with a "current / required" count under
 * it, coloured by whether the requirement is met. Setting CurrentAmount or RequiredAmount stores
 * the number and calls RefreshDisplay, which rewrites the label text and picks its colour, while
 * Currency passes straight through to the icon. The IFastAccess members read and write the same
 * fields and properties by integer token. beg builds the name-to-token map those tokens come from
 * and passes any name it does not hold up to Sprite with a higher level.
 */
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Inventory.Controls
{
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Geom;
    using UserInterface.Controls.CommonMisc;

    public class AwakeningMaterialItem : Sprite, IFastAccess
    {
        /// <summary>
        /// Both amounts start at 0, and RefreshDisplay first runs when one of the amount setters is
        /// used, so a new item shows no count text from this class until then.
        /// </summary>
        private int _currentAmount;
        private int _requiredAmount;
        /// <summary>
        /// Currency reads and writes through this icon, so it must be non-null whenever Currency is
        /// used; token 3 can replace it.
        /// </summary>
        private CurrencyIcon mc_icon;
        private TextBase tf_amount;
        /// <summary>
        /// Shared by every instance and filled once, on the first call to beg.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public string Currency
        {
            get
            {
                return this.mc_icon.Currency;
            }
            set
            {
                this.mc_icon.Currency = value;
            }
        }
        public int CurrentAmount
        {
            get
            {
                return _currentAmount;
            }
            set
            {
                this._currentAmount = value;
                // Writing through the property redraws at once. Writing the field directly, as
                // token 1 does, leaves the label unchanged until the next refresh.
                this.RefreshDisplay();
            }
        }
        public int RequiredAmount
        {
            get
            {
                return _requiredAmount;
            }
            set
            {
                this._requiredAmount = value;
                this.RefreshDisplay();
            }
        }

        public TextBase AssetAmount
        {
            get
            {
                return tf_amount;
            }
            private set
            {
            }
        }

        public AwakeningMaterialItem(string currencyId = "")
        {
            // The icon fills a 120 by 120 box at the item's origin, and the four lines below frame
            // that box.
            this.mc_icon = new CurrencyIcon(currencyId, new Rectangle(0f, 0f, 120f, 120f));
            this.mc_icon.Name = "mc_icon";
            this.AddChild(this.mc_icon);

            // The top edge is 122 wide so it reaches across the 2-wide right edge drawn at x 120.
            // The bottom, left and right lines are 120 long.
            Sprite line_1 = Draw.DrawRectangle(0f, 0f, 122, 2, 0x9698F4, null);
            line_1.Name = "line1";

            this.AddChild(line_1);

            Sprite line_2 = Draw.DrawRectangle(0f, 120f, 120, 2, 0x9698F4, null);
            line_2.Name = "line2";
            this.AddChild(line_2);

            Sprite line_3 = Draw.DrawRectangle(0f, 0f, 2, 120, 0x9698F4, null);
            line_3.Name = "line3";
            this.AddChild(line_3);

            Sprite line_4 = Draw.DrawRectangle(120f, 0f, 2, 120, 0x9698F4, null);
            line_4.Name = "line4";
            this.AddChild(line_4);

            Draw.DrawRoundRectangle(98, 98, 36, 0, null);

            // The label starts 8 left of the frame and is 132 wide, so it spans x -8 to 124
            // against the frame's 0 to 122, below the frame at y 149.
            this.tf_amount = new TextBase();
            this.tf_amount.Name = "tf_amount";
            this.tf_amount.X = -8f;
            this.tf_amount.Y = 149f;
            this.tf_amount.Width = 132f;
            this.tf_amount.FontSize = 50;
            this.tf_amount.LetterSpacing = -3;
            this.AddChild(this.tf_amount);
        }

        /// <summary>
        /// Text is current, slash, required: amounts 3 and 5 give "3 / 5". The test is inclusive,
        /// so 5 of 5 or 7 of 5 takes the first colour, and only a shortfall such as 3 of 5 takes
        /// the second.
        /// </summary>
        protected void RefreshDisplay()
        {
            this.tf_amount.Text = this._currentAmount + " / " + this._requiredAmount;

            if (this._requiredAmount <= this._currentAmount)
            {
                this.tf_amount.TextColor = 6683171u;
                return;
            }
            this.tf_amount.TextColor = 16718105u;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A non-zero level means the token belongs further up the class chain. The call is
            // handed to the base method with level - 1 so that level 0 is handled by the class it
            // reaches.
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            int fieldToken = token;
            switch (fieldToken)
            {
                // Tokens 1 to 4 write raw fields with no display refresh, while tokens 5 to 7 go
                // through the properties. For example, token 6 updates the label but token 1 does
                // not.
                case 1:
                    this._currentAmount = (int)value;
                    return;
                case 2:
                    this._requiredAmount = (int)value;
                    return;
                case 3:
                    this.mc_icon = (UserInterface.Controls.CommonMisc.CurrencyIcon)value;
                    return;
                case 4:
                    this.tf_amount = (UserInterface.Components.TextBase)value;
                    return;
                case 5:
                    this.Currency = (string)value;
                    return;
                case 6:
                    this.CurrentAmount = (int)value;
                    return;
                case 7:
                    this.RequiredAmount = (int)value;
                    return;
                case 8:
                    this.AssetAmount = (UserInterface.Components.TextBase)value;
                    return;
            }
            // Any token without a case, such as 0 or anything above 8, ends here.
            throw new Ixtarex.Aspects.FastAccessException(fieldToken);
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            // Same level handling as SetFastValue: non-zero levels are forwarded to the base with
            // one less.
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            int fieldToken = token;
            switch (fieldToken)
            {
                case 1:
                    return this._currentAmount;
                case 2:
                    return this._requiredAmount;
                case 3:
                    return this.mc_icon;
                case 4:
                    return this.tf_amount;
                case 5:
                    return this.Currency;
                case 6:
                    return this.CurrentAmount;
                case 7:
                    return this.RequiredAmount;
                case 8:
                    return this.AssetAmount;
            }
            throw new Ixtarex.Aspects.FastAccessException(fieldToken);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int beg(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            // The map is built lazily on the first call. Synchronized on a static method locks on
            // the type, so concurrent first calls cannot build it twice.
            if (AwakeningMaterialItem.__FastAccessMap == null)
            {
                // These numbers must match the switch cases in SetFastValue and GetFastValue.
                // Renumbering one side alone sends reads and writes to the wrong member.
                AwakeningMaterialItem.__FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(8)
                {
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.AwakeningMaterialItem", "_currentAmount")] = 1,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.AwakeningMaterialItem", "_requiredAmount")] = 2,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.AwakeningMaterialItem", "mc_icon")] = 3,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.AwakeningMaterialItem", "tf_amount")] = 4,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.AwakeningMaterialItem", "Currency")] = 5,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.AwakeningMaterialItem", "CurrentAmount")] = 6,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.AwakeningMaterialItem", "RequiredAmount")] = 7,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.AwakeningMaterialItem", "AssetAmount")] = 8
                };
            }
            int result;
            // A name not declared here goes to Sprite's lookup with level + 1, counting one more
            // step up the class chain.
            if (!AwakeningMaterialItem.__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                return Ixtarex.Engine.UI.Flash.Display.Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            // Packs the token into the low bits and the level from bit 24 up. Token 6 at level 0
            // gives 6, and token 2 at level 1 gives 2 | 16777216 = 16777218.
            return result | level << 24;
        }
    }
}

/*
 * A purchase button that shows an optional text label, a cost value and a currency icon inside the
 * button's content layer. The constructor creates the three display children and places them, and
 * RefreshDisplay restyles and positions them each time the currency, cost, label or throbber state
 * changes. The RealMoney currency hides the icon and uses fixed positions. The other currencies
 * format the cost, load the icon for the currency, place the cost text beside it and can centre
 * the pair on the background. The IFastAccess members read and write fields and properties by
 * integer token, handing tokens they do not own to SimpleButton.
 */
using UserInterface.Assets;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Bridges;
using System.Collections.Generic;
using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonButtons
{
    /// <summary>
    /// button has currency and cost
    /// Currency Id is used to get icon path
    /// </summary>
    public class PurchaseButton : SimpleButton, IFastAccess
    {
        protected string _currencyId;
        protected float _cost;
        /// <summary>
        /// Layout values taken from the constructor. RefreshDisplay reads _iconX and _distance when
        /// it places the cost text beside the icon.
        /// </summary>
        private float _iconX;
        private float _costX;
        private float _distance;
        /// <summary>
        /// When true, RefreshDisplay moves the icon and cost together so that their combined width
        /// sits around the middle of the background.
        /// </summary>
        private bool _isCentered;

        /// <summary>
        /// These references are what RefreshDisplay restyles. Swapping them through the Asset
        /// properties replaces only the reference and adds nothing to mc_content.
        /// </summary>
        protected TextBase tf_label;
        protected TextBase tf_cost;
        protected ImageLoaderBase mc_currencyIcon;

        /// <summary>
        /// Uses the large common button background with a 90 by 90 icon and the default values of
        /// the main constructor for everything else.
        /// </summary>
        public PurchaseButton() : 
            this(commonButton.btn_large, 90,90)
        {
        }

        /// <summary>
        /// While the throbber shows, the icon and cost are hidden. Turning it off calls
        /// RefreshDisplay, so visibility and layout again follow the current currency.
        /// </summary>
        public override bool ShowThrobber
        {
            set
            {
                base.ShowThrobber = value;
                mc_currencyIcon.Visible = !value;
                tf_cost.Visible = !value;
                if (value == false)
                {
                    RefreshDisplay();
                }
            }
        }

        public string CurrencySymbol { set; get; } = "";
        

        /// <summary>
        /// Refreshes only when the value actually changes, so setting the same id again causes no
        /// relayout.
        /// </summary>
        public string CurrencyId
        {
            get { return _currencyId; }
            set
            {
                if (_currencyId != value)
                {
                    _currencyId = value;
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Compares floats exactly, so any different value, however small the difference, triggers
        /// RefreshDisplay.
        /// </summary>
        public float Cost
        {
            get { return _cost; }
            set
            {
                if (_cost != value)
                {
                    _cost = value;
                    RefreshDisplay();
                }
            }
        }

        private string _label= "";

        /// <summary>
        /// Refreshes only when the new text differs from the inherited label. The text is stored
        /// locally and also in the base class.
        /// </summary>
        public string Label
        {
            set
            {
                if (base.Label != value)
                {
                    _label = value;
                    base.Label = value;
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Compared against the inherited labelID. The base class receives the new id before
        /// RefreshDisplay, so label visibility is worked out from the updated text.
        /// </summary>
        public string LabelID
        {
            set
            {
                if (labelID != value)
                {
                    base.LabelID = value;
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// The getter and setter only exchange the field, leaving the display list unchanged.
        /// </summary>
        public ImageLoaderBase IconAsset
        {
            get { return mc_currencyIcon; }
            set { mc_currencyIcon = value; }
        }

        public TextBase LabelAsset
        {
            get { return tf_label; }
            set { tf_label = value; }
        }

        public TextBase CostAsset
        {
            get { return tf_cost; }
            set { tf_cost = value; }
        }

        /// <summary>
        /// Sets up the layout values and creates the cost text, the label and the icon loader, then
        /// adds them to mc_content at the given positions. costX and labelX are only starting
        /// positions, because RefreshDisplay later overrides X for known currencies.
        /// </summary>
        public PurchaseButton(string background, float iconWidth = 90, float iconHeight = 90, float iconX = 0, float iconY = 0, float costX = 0, float costY = 0, float distance = 20,
            float labelX = 0, float labelY = 0, bool isCentered = true, float heightboundRatio = 1f) : base(background, false, heightboundRatio)
        {
            
            _distance = distance;
            _iconX = iconX;
            _costX = costX;
            _isCentered = isCentered;

            tf_cost = new TextBase();
            tf_cost.Name = "tf_cost";
            tf_cost.X = costX;
            tf_cost.Y = costY;
            tf_cost.Align = TextFormatAlign.Left;
            tf_cost.Filters = TextColors.BasicShadow;
            mc_content.AddChild(tf_cost);

            // The label reuses the Textfield inherited from the base button instead of creating a
            // new text object.
            tf_label = Textfield;
            tf_label.Name = "tf_label";
            tf_label.X = labelX;
            tf_label.Y = labelY;
            tf_label.Align = TextFormatAlign.Left;
            tf_label.Filters = TextColors.BasicShadow;
            mc_content.AddChild(tf_label);

            // The icon loader's size comes from iconWidth and iconHeight. Its image path stays
            // unset until RefreshDisplay has a currency id.
            mc_currencyIcon = new ImageLoaderBase(iconWidth, iconHeight);
            mc_currencyIcon.Name = "mc_icon";
            mc_currencyIcon.X = iconX;
            mc_currencyIcon.Y = iconY;
            mc_content.AddChild(mc_currencyIcon);

            // Sets the sound played when a touch on this button ends.
            SfxTouchEnd = "sfx_ui_button_purchase";
        }

        /// <summary>
        /// Applies the shared font settings first and then the rules for each currency. The
        /// label-visible branch adds an 85 offset to the centring shift. Subclasses may override
        /// this method, and every property setter above calls it.
        /// </summary>
        public virtual void RefreshDisplay()
        {
            // With no currency id, nothing is styled or positioned, and the children keep whatever
            // state they had before.
            if (string.IsNullOrEmpty(_currencyId))
                return;

            tf_cost.FontName = "BebasNeue";
            tf_cost.FontSize = 55;
            tf_cost.TextColor = 0xEAECF6u;
            tf_cost.Width = 150;


            tf_label.FontName = "BebasNeue";
            tf_label.FontSize = 50;
            tf_label.TextColor = 0xEAECF6u;
            // The label is shown only when it has text. The currency cases below read this flag to
            // choose between the wider layout with a label and the layout with cost only.
            tf_label.Visible = tf_label.Text != null && tf_label.Text.Length > 0;
            // An extra horizontal shift used only by the centring step. It stays 0 unless a label
            // is visible for a recognised icon currency.
            float distanceOfextraSpace = 0;
            switch (_currencyId)
            {
                // Fixed label and cost positions with the icon hidden. The method returns here, so
                // no icon path is loaded, no centring is done and the cost text is not set from
                // _cost.
                case "RealMoney":
                    tf_label.FontSize = 60;
                    tf_label.X = 40;
                    tf_label.Width = 225;
                    tf_label.Align = TextFormatAlign.Center;
                    tf_cost.FontSize = 60;
                    tf_cost.X = 290;
                    tf_cost.Width = 200;
                    tf_cost.Align = TextFormatAlign.Left;
                    tf_cost.TextColor = 0xC1B4ECu;
                    mc_currencyIcon.Visible = false;
                    return;
                // Formats _cost with a final argument of 1. The Soft group below passes 2 and is
                // otherwise the same.
                case "Hard":
                case "Energy":
                    tf_cost.Text = TextUtilities.FormatNumber(_cost, 3, 2, 1);
                    if (tf_label.Visible)
                    {
                        tf_label.FontSize = 60;
                        tf_label.X = 85;
                        tf_label.Width = 220;
                        tf_cost.Align = TextFormatAlign.Left;
                        tf_cost.Visible = true;
                        distanceOfextraSpace = 85;
                    }
                    break;
                // An id that matches no case skips the switch but still loads the icon path and is
                // aligned and centred, with the cost text left unchanged.
                case "Soft":
                case "GuildCurrency":
                case "Pvp":
                case "AsyncPVPTrophy":
                    tf_cost.Text = TextUtilities.FormatNumber(_cost, 3, 2, 2);
                    if (tf_label.Visible)
                    {
                        tf_label.FontSize = 60;
                        tf_label.X = 85;
                        tf_label.Width = 220;
                        tf_cost.Align = TextFormatAlign.Left;
                        tf_cost.Visible = true;
                        distanceOfextraSpace = 85;
                    }
                    break;
            }
            tf_cost.Align = TextFormatAlign.Left;

            // The icon path is looked up from the player's currency data for this id. The icon's
            // Bounds are then passed to the alignment helper together with _distance and _iconX to
            // place the cost text beside the icon.
            mc_currencyIcon.ImagePath = Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath(_currencyId);
            PositionUtilities.AlignTextWithIcon(tf_cost, mc_currencyIcon, mc_currencyIcon.Bounds, _distance, false, _iconX);

            // These are forced visible after every refresh. A throbber shown at the same time
            // would therefore no longer hide them.
            mc_currencyIcon.Visible = true;
            tf_cost.Visible = true;

            if (_isCentered)
            {
                // Example: with a background 400 wide, an icon 90 wide, a text 110 wide and no
                // label, the shift is 0 + 200 − 100 = 100. With a visible label it is 185. The
                // same shift is added to the icon and the cost so their spacing stays the same.
                distanceOfextraSpace = distanceOfextraSpace + mc_background.Width / 2 - (mc_currencyIcon.Bounds.Width + tf_cost.TextWidth) / 2;
                tf_cost.X += distanceOfextraSpace;
                mc_currencyIcon.X += distanceOfextraSpace;
            }
        }

        #region generated by Aspect

/// <summary>
/// Level 0 means the token belongs to this class. A higher level is passed to the base class with
/// level reduced by one, so each class up the chain removes one level.
/// </summary>
void IFastAccess.SetFastValue(int token, int level, object value)
{
    if (level == 0)
    {
        switch (token)
        {
            case 1: // _currencyId
                this._currencyId = (string)(value); 
                return;
            case 2: // _cost
                this._cost = (float)(value); 
                return;
            case 3: // _iconX
                this._iconX = (float)(value); 
                return;
            case 4: // _costX
                this._costX = (float)(value); 
                return;
            case 5: // _distance
                this._distance = (float)(value); 
                return;
            case 6: // _isCentered
                this._isCentered = (bool)(value); 
                return;
            case 7: // _label
                this._label = (string)(value); 
                return;
            case 8: // tf_label
                this.tf_label = (TextBase)(value); 
                return;
            case 9: // tf_cost
                this.tf_cost = (TextBase)(value); 
                return;
            case 10: // mc_currencyIcon
                this.mc_currencyIcon = (ImageLoaderBase)(value); 
                return;
            case 11: // ShowThrobber
                this.ShowThrobber = (bool)(value); 
                return;
            case 12: // CurrencySymbol
                this.CurrencySymbol = (string)(value); 
                return;
            case 13: // CurrencyId
                this.CurrencyId = (string)(value); 
                return;
            case 14: // Cost
                this.Cost = (float)(value); 
                return;
            case 15: // Label
                this.Label = (string)(value); 
                return;
            case 16: // LabelID
                this.LabelID = (string)(value); 
                return;
            case 17: // IconAsset
                this.IconAsset = (ImageLoaderBase)(value); 
                return;
            case 18: // LabelAsset
                this.LabelAsset = (TextBase)(value); 
                return;
            case 19: // CostAsset
                this.CostAsset = (TextBase)(value); 
                return;
            default:
                // A token this class does not own at level 0 throws, and nothing is changed.
                throw new FastAccessException(token);
        }        
    }
    else
    {
        base.SetFastValue(token, level-1, value);
    }
}

/// <summary>
/// Mirrors SetFastValue with the same tokens and the same level handling.
/// </summary>
object IFastAccess.GetFastValue(int token, int level)
{
    if (level == 0)
    {
        switch (token)
        {
            case 1: // _currencyId
                return this._currencyId;
            case 2: // _cost
                return this._cost;
            case 3: // _iconX
                return this._iconX;
            case 4: // _costX
                return this._costX;
            case 5: // _distance
                return this._distance;
            case 6: // _isCentered
                return this._isCentered;
            case 7: // _label
                return this._label;
            case 8: // tf_label
                return this.tf_label;
            case 9: // tf_cost
                return this.tf_cost;
            case 10: // mc_currencyIcon
                return this.mc_currencyIcon;
            case 11: // ShowThrobber
            case 15: // Label
            case 16: // LabelID
                // These members have setters only, so reading them through this path returns null.
                return null;
            case 12: // CurrencySymbol
                return this.CurrencySymbol;
            case 13: // CurrencyId
                return this.CurrencyId;
            case 14: // Cost
                return this.Cost;
            case 17: // IconAsset
                return this.IconAsset;
            case 18: // LabelAsset
                return this.LabelAsset;
            case 19: // CostAsset
                return this.CostAsset;
            default:
                throw new FastAccessException(token);
        }        
    }
    else
    {
        return base.GetFastValue(token, level-1);
    }
}

/// <summary>
/// Maps a class name and member name key to a token. The first call builds the map under a lock
/// with a second null check, so concurrent first calls create only one map.
/// </summary>
static protected int GetFastToken(FastTokenKey fastTokenKey, int level)
{
    if (_GetFastToken_FastAccessMap == null)
    {
        lock (typeof(PurchaseButton)) 
        {
            if (_GetFastToken_FastAccessMap == null)
            {
                _GetFastToken_FastAccessMap = new Dictionary<FastTokenKey, int>(19)
                {
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","_currencyId"), 1},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","_cost"), 2},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","_iconX"), 3},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","_costX"), 4},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","_distance"), 5},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","_isCentered"), 6},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","_label"), 7},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","tf_label"), 8},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","tf_cost"), 9},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","mc_currencyIcon"), 10},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","ShowThrobber"), 11},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","CurrencySymbol"), 12},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","CurrencyId"), 13},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","Cost"), 14},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","Label"), 15},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","LabelID"), 16},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","IconAsset"), 17},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","LabelAsset"), 18},
                    {new FastTokenKey(@"[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton","CostAsset"), 19},
                };
            }
        }
    }
    int result;
    if (!_GetFastToken_FastAccessMap.TryGetValue(fastTokenKey, out result))
    {
        // A key this class does not know is looked up in SimpleButton with level + 1, so the
        // returned token records how far up the chain the member lives.
        result = SimpleButton.GetFastToken(fastTokenKey, level + 1);
    }
    else
    {
        // Shift binds more tightly than OR, so the level goes into bits 24 and up. Example: Cost
        // is 14 here, and when found at level 1 from a subclass the token is 14 | 1<<24 =
        // 16777230.
        result = result | level << 24;
    }

    return result;
}

/// <summary>
/// Filled once on the first GetFastToken call and only read afterwards.
/// </summary>
static private Dictionary<FastTokenKey, int> _GetFastToken_FastAccessMap;

#endregion

        /// <summary>
        /// Forwards directly to GetFastToken with the same key and level.
        /// </summary>
        protected static int bpw(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => GetFastToken(fastTokenKey, level);
    }
}

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;

namespace UserInterface.Controls.CommonMisc
{
    /// <summary>
    /// The icon of a currency, loaded from the loaded-assets folder into Bounds. Setting Currency
    /// shows that currency's icon; IconPath shows any image of the folder.
    /// </summary>
    public class CurrencyIcon : ImageLoaderBase
    {
        private string _currency;

        public CurrencyIcon() : base() {}

        public CurrencyIcon(string currency) : base()
        {
            Currency = currency;
        }

        public CurrencyIcon(Rectangle bounds) : base(bounds, ScaleModes.Stretch) {}

        public CurrencyIcon(string currency, Rectangle bounds) : base(bounds, ScaleModes.Stretch)
        {
            Currency = currency;
        }

        public string Currency
        {
            get { return _currency; }
            set
            {
                _currency = value;
                IconPath = CurrencyData.GetCurrencyIconPath(value);
            }
        }

        public string IconPath
        {
            get { return ImagePath; }
            set { ImagePath = value; }
        }
    }
}

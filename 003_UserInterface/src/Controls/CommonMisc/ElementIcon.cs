using Game;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Controls.CommonMisc
{
    /// <summary>
    /// The icon of a champion's element. Elements are matched by name, whatever their case; one
    /// without an icon of its own shows the neutral icon.
    /// </summary>
    public class ElementIcon : BitmapBase
    {
        private Element _element;

        public ElementIcon() : base(commonIcons.icon_element_neutral)
        {
        }

        public Element Element
        {
            get { return _element; }
            set
            {
                _element = value;
                Img = GetIconPath(value);
            }
        }

        public static string GetIconPath(Element element)
        {
            switch (element.ToString().ToLowerInvariant())
            {
                case "dark": return commonIcons.icon_element_dark;
                case "fire": return commonIcons.icon_element_fire;
                case "light": return commonIcons.icon_element_light;
                case "nature": return commonIcons.icon_element_nature;
                case "water": return commonIcons.icon_element_water;
                default: return commonIcons.icon_element_neutral;
            }
        }
    }
}

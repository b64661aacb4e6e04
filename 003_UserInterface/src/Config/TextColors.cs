using Game;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Filters;

namespace UserInterface.Config
{
    /// <summary>
    /// Text shadows (glow filters) and the colours of rarities, elements and dungeons. Colours
    /// are 0xRRGGBB; a shadow adds a 40% alpha to its colour. Each shadow property builds a new
    /// array, so a text field can change its filters without touching another's.
    /// </summary>
    public static class TextColors
    {
        private const uint SHADOW_ALPHA = 0x66;

        public const uint LightBlue = 0x4563B0;
        public const uint DeepBlue = 0x1175A3;
        public const uint LightSkyBlue = 0xC4F6FF;
        public const uint DeepPurple = 0x473DC7;
        public const uint DeepOrange = 0xB05237;
        public const uint UncommonGreen = 0x3FA34D;

        public const uint BossDungeonLight = 0xFFE066;
        public const uint BossDungeonDark = 0xA35CFF;
        public const uint BossDungeonFire = 0xFF6A3D;
        public const uint BossDungeonWater = 0x3DA5FF;
        public const uint BossDungeonNature = 0x5ED14B;
        public const uint Neutral = 0xC0C0C0;

        /// <summary>
        /// Dungeon colours in the order of the weekly schedule: light, dark, fire, water, nature.
        /// </summary>
        private static readonly uint[] DungeonColors = { BossDungeonLight, BossDungeonDark, BossDungeonFire, BossDungeonWater, BossDungeonNature };
        private static readonly string[] DungeonElements = { "light", "dark", "fire", "water", "nature" };

        public static Filter[] BasicShadow => new Filter[] { new GlowFilter(Color32.FromARGB(AddAlphaToUint(0x000000, SHADOW_ALPHA)), 6, 6, 2) };
        public static Filter[] LightBlueShadow => new Filter[] { new GlowFilter(Color32.FromARGB(AddAlphaToUint(LightBlue, SHADOW_ALPHA)), 6, 6, 2) };
        public static Filter[] LightBlueShadowLarge => GetShadowByColor(LightBlue, 2);
        public static Filter[] DeepBlueShadowLarge => GetShadowByColor(DeepBlue, 2);
        public static Filter[] LightSkyBlueShadowLarge => GetShadowByColor(LightSkyBlue, 2);
        public static Filter[] DeepPurpleShadowLarge => GetShadowByColor(DeepPurple, 2);
        public static Filter[] DeepOrangeShadowLarge => GetShadowByColor(DeepOrange, 2);
        public static Filter[] UncommonGreenShadowLarge => GetShadowByColor(UncommonGreen, 2);

        /// <summary>
        /// A large (28 x 24) glow of the colour; strength makes it denser.
        /// </summary>
        public static Filter[] GetShadowByColor(uint color, int strength)
        {
            return new Filter[] { new GlowFilter(Color32.FromARGB(AddAlphaToUint(color, SHADOW_ALPHA)), 28, 24, strength) };
        }

        /// <summary>
        /// Puts alpha (0-255) in the top byte of an 0xRRGGBB colour.
        /// </summary>
        public static uint AddAlphaToUint(uint color, uint alpha)
        {
            return ((alpha & 0xFF) << 24) | (color & 0xFFFFFF);
        }

        public static uint GetColorByGearRarity(Rarity.Type rarity)
        {
            switch (rarity.ToString().ToLowerInvariant())
            {
                case "uncommon": return 0x6FFEA8;
                case "rare": return 0x4FB6FF;
                case "epic": return 0xB77CFF;
                case "legendary": return 0xFFBE4E;
                default: return 0xFFFFFF;
            }
        }

        /// <summary>
        /// The element's colour, or with bright a lighter tint of it for text on dark frames.
        /// Elements are matched by name, whatever their case.
        /// </summary>
        public static uint GetColorByElement(Element element, bool bright = false)
        {
            uint color = GetColorByName(element.ToString());
            return bright ? Lighten(color) : color;
        }

        public static uint GetColorByDungeonIndex(int index)
        {
            return index >= 0 && index < DungeonColors.Length ? DungeonColors[index] : Neutral;
        }

        /// <summary>
        /// The colour of the element the dungeon's name contains ("Bull_Fire", "fire"...); other
        /// dungeons are neutral.
        /// </summary>
        public static uint GetColorByDungeon(string dungeonName)
        {
            return GetColorByName(dungeonName);
        }

        public static uint GetColorByDungeon(DungeonScenario scenario)
        {
            return GetColorByName(scenario.ToString());
        }

        private static uint GetColorByName(string name)
        {
            string lower = (name ?? "").ToLowerInvariant();
            for (int i = 0; i < DungeonElements.Length; i++)
            {
                if (lower.Contains(DungeonElements[i]))
                {
                    return DungeonColors[i];
                }
            }
            return Neutral;
        }

        private static uint Lighten(uint color)
        {
            uint r = (color >> 16) & 0xFF, g = (color >> 8) & 0xFF, b = color & 0xFF;
            return (((r + 0xFF) / 2) << 16) | (((g + 0xFF) / 2) << 8) | ((b + 0xFF) / 2);
        }
    }
}

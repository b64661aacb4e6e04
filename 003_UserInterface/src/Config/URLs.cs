/*
 * Web addresses kept as constants: one drop-rate page with a language placeholder and four
 * community pages.
 */
namespace UserInterface.Config
{
    public class URLs
    {
        /// <summary>
        /// {LanguageCode} is literal text in the string and must be replaced before the address is
        /// usable.
        /// </summary>
        public const string GACHA_DROP_RATES = "https://www.studio.example/{LanguageCode}/game/dungeon-hunter-champions/gacha/";

        public const string DHC_FACEBOOK = "https://www.facebook.com/DungeonHunterChampions/";
        public const string DHC_FORUMS = "https://forum.studio.example/index.php?f=2274&curpage=flist";
        public const string DHC_TWITTER = "https://twitter.com/DHChampions";
        public const string DHC_YOUTUBE = "https://www.youtube.com/channel/UCTjvj019IZpaM10X0n-AKbA";
    }
}

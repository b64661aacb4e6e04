/*
 * Collects the string keys for redirection targets: one purchase prefix, a separator character and
 * a set of menu keys. All are const, so their values are compiled into any code that uses them,
 * and an edit only takes effect once that code is rebuilt.
 */
namespace UserInterface.Config {
  public class LiveOpsRedirections {
    /// <summary>
    /// The prefix already ends with the SEPARATOR character, so the two must be kept in step if
    /// either changes.
    /// </summary>
    public const string IAP_PURCHASE = "iap:";

    public const char SEPARATOR = ':';

    /// <summary>
    /// Most keys are lower-case with underscores, but some use camelCase segments
    /// (mobaModeSelection, soloModes, starterPack, currencyEvent), so these spellings must be
    /// copied exactly.
    /// </summary>
    public const string MENU_ACHIEVEMENTS = "menu_achievements";

    public const string MENU_ADVENTURE = "menu_adventure";

    public const string MENU_ARENA = "menu_arena";

    public const string MENU_CHAMPIONS = "menu_champions";

    public const string MENU_CHAMPIONS_AWAKEN = "menu_champions_awaken";

    public const string MENU_CHAMPIONS_GEAR = "menu_champions_gear";

    public const string MENU_CHAMPIONS_RATING = "menu_champions_rating";

    public const string MENU_CHAMPIONS_SKILLS = "menu_champions_skills";

    public const string MENU_DAILIES = "menu_dailies";

    public const string MENU_DUNGON = "menu_dungeon";

    public const string MENU_DUNGEON_CHAMPION = "menu_dungeon_champion";

    public const string MENU_GACHA = "menu_gacha";

    public const string MENU_GACHA_EXOTIC = "menu_gacha_exotic";

    public const string MENU_GACHA_SHARDS = "menu_gacha_shards";

    public const string MENU_INBOX = "menu_inbox";

    public const string MENU_MISSIONS = "menu_missions";

    public const string MENU_MOBAMODES = "menu_mobaModeSelection";

    public const string MENU_MOBA_LOBBY = "menu_mobaLobby";

    public const string MENU_NEWS = "menu_news";

    public const string MENU_NEWS_CURRENCY_EVENT = "menu_news_currencyEvent";

    public const string MENU_PLAYER_GUIDE = "menu_playerguide";

    public const string MENU_POWERUP = "menu_powerup";

    public const string MENU_PROMOTE = "menu_promote";

    public const string MENU_RIVALS = "menu_rivals";

    public const string MENU_SHOP = "menu_shop";

    public const string MENU_SHOP_BLACKMARKET = "menu_shop_blackmarket";

    public const string MENU_SHOP_BUNDLES = "menu_shop_bundles";

    public const string MENU_SHOP_GUILD = "menu_shop_guild";

    public const string MENU_SOLOMODES = "menu_soloModes";

    public const string MENU_STARTERPACK = "menu_starterPack";

    public const string MENU_TOWER = "menu_tower";
  }
}

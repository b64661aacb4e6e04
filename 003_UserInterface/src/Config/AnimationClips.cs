/*
 * Holds the clip-name strings for one animation sequence as compile-time constants, so their
 * values are copied into referencing code and changing one needs those callers rebuilt.
 */
namespace UserInterface.Config {
  public class AnimationClips {
    public const string GACHA_SUMMON_IDLEOFF = "idleoff";

    public const string GACHA_SUMMON_TURNON = "turnon_001";

    public const string GACHA_SUMMON_IDLEON = "idleon";

    public const string GACHA_SUMMON_SUMMON_1 = "summon_001";

    public const string GACHA_SUMMON_SUMMON_2 = "summon_002";

    public const string GACHA_SUMMON_SUMMON_3 = "summon_003";

    public const string GACHA_SUMMON_END = "end";

    public const string GACHA_SUMMON_CAMTOSIDE = "cam_to_side";
  }
}

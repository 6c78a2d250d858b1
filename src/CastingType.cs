/// <summary>
/// Kinds of casting the cast bar tracks, with NONE when idle.
/// </summary>
public enum CastingType
{
    NONE,
    SKILL,
    REST,
    HP_CURE,
    ST_CURE,
    BANDAGE
}

/// <summary>
/// Event banner kinds; EventEffectUI picks each banner's text by this value.
/// </summary>
public enum EventEffectType
{
    NONE,
    BAN_MAP_SIREN,
    BROKEN_WEAPON,
    HALF_BROKEN_WEAPON,
    INJURY
}

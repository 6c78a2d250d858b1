/// <summary>
/// Sound effects; each name becomes a path such as "event:/FX/UI_BTN".
/// </summary>
public enum SoundFXType
{
    UI_BTN,
    UI_BTN_WEAK,
    UI_BTN_PURCHASE,
    UI_SLIDE,
    INTRO_BGM,
    INTRO_START,
    ITEM_EQUIP,
    USE_DRINK,
    USE_EAT,
    USE_TRAP,
    SEARCH_MEET_RUNAWAY,
    HIT_CRITICAL,
    HIT_MISS,
    WIN,
}

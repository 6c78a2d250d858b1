/// <summary>
/// Actions to take after an error, with NONE for nothing.
/// </summary>
public enum ErrorAction
{
    NONE,
    LOGIN,
    FORCEUPDATE,
    BATTLE_RESUME,
    CHECK,
    UPDATE_REQUIRED,
}

/// <summary>
/// The two back-key states, NONE and CLOSE.
/// </summary>
public enum BackKeyStatus
{
    NONE,
    CLOSE,
}

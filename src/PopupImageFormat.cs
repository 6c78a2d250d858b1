/// <summary>
/// Image formats a popup can show; SPRITE is the only one.
/// </summary>
public enum PopupImageFormat
{
    SPRITE,
}

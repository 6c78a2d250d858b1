/// <summary>
/// How IngamePanelManager treats a panel: Static panels open with the HUD, Closable ones are popups a tap on the
/// backdrop closes, None panels are opened by code and block the backdrop while open.
/// </summary>
public enum Options
{
    None,
    Static,
    Closable
}

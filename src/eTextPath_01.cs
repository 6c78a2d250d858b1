/// <summary>
/// Plain enum whose values are 0 to 2 in declared order.
/// </summary>
public enum eTextPath_01
{
    Game_LUI,
    Game_Process,
    Lobby_LUI,
}

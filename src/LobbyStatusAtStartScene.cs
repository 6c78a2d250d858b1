/// <summary>
/// Declares no named values; a variable of it defaults to zero.
/// </summary>
public enum LobbyStatusAtStartScene
{
}

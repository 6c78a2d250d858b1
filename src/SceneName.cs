/// <summary>
/// Scene names, spelled exactly as the scenes (GlobalData compares them with the active scene).
/// </summary>
public enum SceneName
{
    Title,
    Lobby,
    Ingame,
    Observer,
    Story,
}

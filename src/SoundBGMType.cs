/// <summary>
/// Music tracks; the name goes into the path, as "event:/BGM/Lobby".
/// </summary>
public enum SoundBGMType
{
    Lobby,
}

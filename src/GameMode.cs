/// <summary>
/// Match progress flag: PLAYING during a match, and PLAYEND once IngameState.Exit ends the player's
/// match.
/// </summary>
public enum GameMode
{
    PLAYING,
    PLAYEND,
}

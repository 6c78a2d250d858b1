/// <summary>
/// Moments that play a character or monster voice, named in voice paths.
/// </summary>
public enum SoundTotalSituation
{
    MEET,
    ATTACK,
    HIT,
    WIN,
}

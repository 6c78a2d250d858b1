/// <summary>
/// The four difficulty levels of normal mode, from Joiner to Master.
/// </summary>
public enum NormalModeDifficulty
{
    Joiner,
    Beginner,
    intermediate,
    Master
}

/// <summary>
/// Plain data pairing a navigator type number with an action score.
/// </summary>
public class ActionScoreData
{
    public int navigatorType;
    public int actionScore;
}

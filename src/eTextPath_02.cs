/// <summary>
/// Plain enum whose values are 0 to 3 in declared order.
/// </summary>
public enum eTextPath_02
{
    Interaction,
    Intro,
    Setting,
    Setting_Info,
}

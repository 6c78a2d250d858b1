/// <summary>
/// Languages the game supports, numbered 0 to 4 in the order listed.
/// </summary>
public enum SupportLanguage
{
    Korean,
    English,
    Japanese,
    Thai,
    Spanish
}

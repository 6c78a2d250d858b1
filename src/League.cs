/// <summary>
/// A ranking row's league.
/// </summary>
public class League
{
}

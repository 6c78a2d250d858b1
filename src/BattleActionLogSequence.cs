/// <summary>
/// Marks when in a battle a skill's line goes into the action log; skill data only carries it.
/// </summary>
public class BattleActionLogSequence
{
}

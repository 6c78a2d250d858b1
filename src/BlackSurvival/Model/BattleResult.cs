/*
 * A battle result type that declares no fields or methods.
 */
namespace BlackSurvival.Model
{
    public class BattleResult
    {
    }
}

/*
 * A battle time type that declares no fields or methods.
 */
namespace BlackSurvival.Model
{
    public class BattleTime
    {
    }
}

/*
 * One side's outcome, from not attacked through dead.
 */
namespace BlackSurvival.Model
{
    public enum FightResultType
    {
        NOT_ATTACKED,
        NOT_DAMAGED,
        DAMAGED,
        DEAD
    }
}

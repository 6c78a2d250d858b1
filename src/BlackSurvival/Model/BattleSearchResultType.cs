/*
 * Battle search result kinds; NONE is the only one defined.
 */
namespace BlackSurvival.Model
{
    public enum BattleSearchResultType
    {
        NONE
    }
}

/*
 * Item grades from lowest to highest; the value indexes the grade colour table.
 */
namespace BlackSurvival.Model
{
    public enum ItemGrade
    {
        COMMON,
        UNCOMMON,
        RARE,
        EPIC,
        LEGEND
    }
}

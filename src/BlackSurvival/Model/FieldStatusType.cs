/*
 * Field status kinds: NONE or BURN.
 */
namespace BlackSurvival.Model
{
    public enum FieldStatusType
    {
        NONE,
        BURN
    }
}

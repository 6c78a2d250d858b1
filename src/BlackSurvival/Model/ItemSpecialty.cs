/*
 * Special traits an item can carry, with NONE for none.
 */
namespace BlackSurvival.Model
{
    public enum ItemSpecialty
    {
        NONE,
        IRON_FIST
    }
}

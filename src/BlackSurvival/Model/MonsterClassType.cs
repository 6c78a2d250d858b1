/*
 * Monster classes, numbered from 1, so zero is not a member.
 */
namespace BlackSurvival.Model
{
    public enum MonsterClassType
    {
        CROW = 1,
        BAT,
        HUNTING_DOG,
        GORILLA,
        BEAR,
        WICKELINE,
        MAGE
    }
}

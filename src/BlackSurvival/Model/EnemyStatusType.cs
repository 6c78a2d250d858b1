/*
 * Enemy status kinds; Wound is the only one defined.
 */
namespace BlackSurvival.Model
{
    public enum EnemyStatusType
    {
        Wound
    }
}

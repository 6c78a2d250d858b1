/*
 * How a fight starts: normal attack, surprise attack or counter-attack.
 */
namespace BlackSurvival.Model
{
    public enum BattleMode
    {
        NormalAttack,
        SurpriseAttack,
        CounterAttack
    }
}

/*
 * Besides the outcome and damage, records who struck first, weapon wear, any wound, the death
 * reason and skill effects.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
    /// <summary>
    /// The outcome of one exchange of blows for one side.
    /// </summary>
    public class FightResult
    {
        public FightResultType fightResultType;
        public int damagedAmount;
        public bool criticalAttacked;
        /// <summary>
        /// BattleActionLogger reads this on the player's result to decide which side's line is
        /// written first.
        /// </summary>
        public bool firstAttack;
        public bool weaponDestroyed;
        public bool weaponAlmostBroken;
        public WoundType? woundedType;
        public DeadReasonResult deadReasonResult;
        public List<SkillEffectResult> effectedSpecialties;

        public bool IsDead()
        {
            // Only DEAD counts; NOT_ATTACKED, NOT_DAMAGED and DAMAGED all give false.
            return fightResultType == FightResultType.DEAD;
        }
    }
}

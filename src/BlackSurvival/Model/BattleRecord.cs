/*
 * Rank and kill count recorded for a battle.
 */
namespace BlackSurvival.Model
{
    public class BattleRecord
    {
        public int rank;
        public int killCount;
    }
}

/*
 * Turns both sides' FightResult from one exchange into localized action-log lines. A surprise
 * attack adds an opening line; then each side's line is chosen from its outcome and the two are
 * written with the first attacker's line first.
 */
using BlackSurvival.Model;

/// <summary>
/// Writes the lines of one exchange of blows to the action log, in the order the blows fell.
/// </summary>
public class BattleActionLogger
{
    /// <summary>
    /// MyAttack writes only the two blow lines; EnemySurpriseAttack first writes the ambush line.
    /// </summary>
    public enum BattleType
    {
        MyAttack,
        EnemySurpriseAttack
    }

    public void BattleLog(FightResult myResult, FightResult enemyResult, BattleType type, string enemyName)
    {
        if (type == BattleType.EnemySurpriseAttack)
        {
            Write("{0}에게 기습을 당했습니다.", enemyName, 0);
        }

        // The player's blow is described by the enemy's result and the enemy's blow by the
        // player's, so each line carries the damage the other side took.
        string myAttack = GetLine(enemyResult, "{0}에게 {1}의 피해를 입혔습니다.", "{0}에게 치명타로 {1}의 피해를 입혔습니다.",
            "{0}(이)가 공격을 피했습니다.", "{0}에게 {1}의 피해를 입혀 쓰러뜨렸습니다.");
        string enemyAttack = GetLine(myResult, "{0}에게 {1}의 피해를 받았습니다.", "{0}에게 치명타로 {1}의 피해를 받았습니다.",
            "{0}의 공격을 피했습니다.", "{0}에게 {1}의 피해를 받고 쓰러졌습니다.");

        // When myResult.firstAttack is false the enemy's line is written before the player's.
        if (myResult.firstAttack)
        {
            Write(myAttack, enemyName, enemyResult.damagedAmount);
            Write(enemyAttack, enemyName, myResult.damagedAmount);
        }
        else
        {
            Write(enemyAttack, enemyName, myResult.damagedAmount);
            Write(myAttack, enemyName, enemyResult.damagedAmount);
        }
    }

    private static string GetLine(FightResult result, string damaged, string critical, string missed, string dead)
    {
        switch (result.fightResultType)
        {
            case FightResultType.DAMAGED:
                return result.criticalAttacked ? critical : damaged;
            case FightResultType.NOT_DAMAGED:
                return missed;
            case FightResultType.DEAD:
                return dead;
            default:
                // NOT_ATTACKED or any other value gives null, which Write skips, so a side that
                // did not strike adds no line.
                return null;
        }
    }

    private static void Write(string key, string enemyName, int damage)
    {
        // The key is localized and then used as the format: {0} gets the enemy's name and {1} the
        // damage.
        if (key != null)
        {
            Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, string.Format(LocalizationDB.Dynamic(key), enemyName, damage));
        }
    }
}

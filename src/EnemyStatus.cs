/*
 * An enemy's status kind and value, which together pick its icon.
 */
using BlackSurvival.Model;

public class EnemyStatus
{
    public EnemyStatusType statusType;
    public int value;
}

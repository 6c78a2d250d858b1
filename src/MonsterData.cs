/*
 * Names one monster by its class type and carries nothing else.
 */
using BlackSurvival.Model;

public class MonsterData
{
    public MonsterClassType monster;
}

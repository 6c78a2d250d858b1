/*
 * Holds what the battle screens need about one opponent, from either a monster or another player,
 * behind one flag. Each constructor fills the fields for its kind and leaves the other kind's
 * fields at 0 or null.
 */
using UnityEngine;

public class BattleUserInfo
{
    public readonly bool isMonster;

    public readonly string nickname;
    public readonly int monsterClass;
    public readonly int skinType;
    public readonly string watchWord;
    public readonly BlackSurvival.Model.EnemyInfomation enemyInfo;
    public readonly BlackSurvival.Model.MonsterInfomation monsterInfo;

    public BattleUserInfo(BlackSurvival.Model.MonsterInfomation monsterInfomation)
    {
        isMonster = true;
        // For monsters the name and watchword come from the monster class data, not from the
        // server info.
        var monsterClassData = GameDB.monster.FindClass(monsterInfomation.monsterClass);
        nickname = monsterClassData.GetName();
        watchWord = monsterClassData.GetWatchword();
        monsterClass = monsterInfomation.monsterClass;
        this.monsterInfo = monsterInfomation;
        skinType = 0;
    }

    public BattleUserInfo(BlackSurvival.Model.EnemyInfomation enemyInfo)
    {
        isMonster = false;
        this.enemyInfo = enemyInfo;
        this.nickname = enemyInfo.userNickname;
        this.monsterClass = 0;
        this.skinType = enemyInfo.activeCharacterSkinType;
        this.watchWord = enemyInfo.userWatchword;
    }

    /// <summary>
    /// Returns an empty string for monsters and the nickname for players.
    /// </summary>
    public string BattleTargetName()
    {
        if (this.isMonster)
        {
            return string.Empty;
        }
        return nickname;
    }
}

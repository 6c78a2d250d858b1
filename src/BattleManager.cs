/*
 * Runs one battle from encounter to cleanup: it picks a battle mode, prepares UI and events,
 * drives BattleCharacter through the attack order given by the fight results, applies weapon and
 * wound outcomes, and restores idle state. Encounter and Counter store the results and start the
 * encounter; Counter, and Encounter in surprise mode, go on to StartBattle at once, while a normal
 * encounter waits for a separate StartBattle call. StartBattle then runs the BattleSequence
 * coroutine, which moves currentSequence from Fighting to PostProcess and ends in EndBattle, which
 * resets it to None. The saved results let ForceEndBattle still apply the post-battle effects when
 * it cuts a fight short.
 */
using UnityEngine;
using System.Collections;
using BlackSurvival.Model;
using System;
using System.Collections.Generic;
using System.Text;

public class BattleManager : SingletonMonoBehaviour<BattleManager>
{
    /// <summary>
    /// Order matters: ForceEndBattle treats every value below PostProcess as a fight whose outcome
    /// has not yet been applied.
    /// </summary>
    public enum Sequence
    {
        None = 0,

        Encounter, //조우
        Fighting, //전투중
        Attack,     //공격
        Attacked,   //공격당함
        PostProcess, //전투완료후 후처리
    }

    /// <summary>
    /// Display flags for one side's attack, computed from the target's result: the player's attack
    /// reads the enemy's result and the enemy's attack reads the player's.
    /// </summary>
    public class AttackResultAttributes
    {
        public int damage = 0;
        public bool isShowAttack;
        public bool isMyAttack;
        public bool isCritical;
        public bool isMissed;
        public bool isReact;
        public bool isDead;
        public bool showDamage;
        public WeaponType weaponType;

        public AttackResultAttributes(bool isMyAttack, FightResult targetResult)
        {
            this.isMyAttack = isMyAttack;
            // NOT_ATTACKED means the attack is not shown at all; both NOT_ATTACKED and NOT_DAMAGED
            // count as a miss.
            isShowAttack = !(targetResult.fightResultType == FightResultType.NOT_ATTACKED);

            damage = targetResult.damagedAmount;
            isMissed = (targetResult.fightResultType == FightResultType.NOT_DAMAGED || targetResult.fightResultType == FightResultType.NOT_ATTACKED);
            // A missed attack never shows as critical, even if the result flags it.
            isCritical = (!isMissed && targetResult.criticalAttacked);
            showDamage = true;
            // A kill is shown only when the result is DEAD and carries a death reason.
            isDead = (targetResult.fightResultType == FightResultType.DEAD && targetResult.deadReasonResult != null);
        }
    }

    /// <summary>
    /// Kept so ForceEndBattle can still run post-processing for an interrupted fight; cleared in
    /// EndBattle.
    /// </summary>
    private FightResult savedMyResult;
    private FightResult savedEnemyResult;
    private BattleMode battleMode;
    private BattleActionLogger battleActionLogger;
    private BattleUserInfo enemyInfo;
    private Sequence currentSequence;

    public Sequence GetSequence()
    {
        return currentSequence;
    }

    public BattleMode GetBattleMode()
    {
        return battleMode;
    }

    public BattleActionLogger GetBattleActionLogger()
    {
        return battleActionLogger;
    }

    public BattleManager()
    {
        this.battleActionLogger = new BattleActionLogger();
    }

    /// <summary>
    /// Surprise attack when both results are already known at encounter time, normal attack
    /// otherwise; enemyInfo does not affect the choice.
    /// </summary>
    private BattleMode DetermineBattleMode(FightResult myResult, FightResult enemyResult, BattleUserInfo enemyInfo)
    {
        if (myResult != null && enemyResult != null)
        {
            return BattleMode.SurpriseAttack;
        }
        else
        {
            return BattleMode.NormalAttack;
        }
    }

    /// <summary>
    /// Switches the game into battle status and notifies the background, effects, basic panel and
    /// event manager; it reads battleMode and enemyInfo, so both must be set first.
    /// </summary>
    private void PrepareBattle()
    {
        Ingame.inst.game.gameStatus = GameContext.IngameStatus.Battle;
        MonoBehaviourInstance<BackGroundMapEffect>.Instance.SetBlurEffect(true);
        Ingame_Panel<EffectManager>.inst.OnStartBattleAppear(battleMode == BattleMode.SurpriseAttack);
        Ingame_Panel<Ingame_Basic>.inst.OnStartBattle(battleMode, enemyInfo);
        Ingame.inst.eventManager.StartBattle(battleMode, enemyInfo);
    }

    /// <summary>
    /// Reverses PrepareBattle, clears the sequence and saved results, and runs the queued
    /// notifications.
    /// </summary>
    private void EndBattle()
    {
        this.currentSequence = Sequence.None;
        this.savedMyResult = null;
        this.savedEnemyResult = null;
        Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
        MonoBehaviourInstance<BackGroundMapEffect>.Instance.SetBlurEffect(false);
        Ingame_Panel<Ingame_EnemyInfo>.inst.DisappearUI();
        Ingame_Panel<Ingame_Basic>.inst.OnEndBattle();
        SingletonMonoBehaviour<NotificationsQueueMananger>.Instance.ExecuteNotification();
        Ingame.inst.eventManager.EndBattle(battleMode, enemyInfo);
    }

    /// <summary>
    /// In normal mode this only shows the encounter; the fight starts when StartBattle is called
    /// with the results.
    /// </summary>
    public void Encounter(FightResult myResult, FightResult enemyResult, List<FieldItem> items, BattleUserInfo enemyInfo, WeaponType weaponType)
    {
        savedMyResult = myResult;
        savedEnemyResult = enemyResult;
        currentSequence = Sequence.Encounter;
        battleMode = DetermineBattleMode(myResult, enemyResult, enemyInfo);
        this.enemyInfo = enemyInfo;
        PrepareBattle();
        MonoBehaviourInstance<BattleCharacter>.inst.EncounterEnemy(enemyInfo, battleMode, Ingame.inst.game.PlayMode.GetAttackTimeScale());
        if (battleMode == BattleMode.SurpriseAttack)
        {
            StartBattle(myResult, enemyResult, null, items, weaponType);
        }
    }

    /// <summary>
    /// A counter attack always starts fighting immediately and, in BattleSequence, is not written
    /// to the battle log.
    /// </summary>
    public void Counter(FightResult myResult, FightResult enemyResult, List<FieldItem> items, BattleUserInfo enemyInfo, WeaponType weaponType)
    {
        savedMyResult = myResult;
        savedEnemyResult = enemyResult;
        currentSequence = Sequence.Encounter;
        battleMode = BattleMode.CounterAttack;
        this.enemyInfo = enemyInfo;
        PrepareBattle();
        MonoBehaviourInstance<BattleCharacter>.inst.EncounterEnemy(enemyInfo, battleMode, Ingame.inst.game.PlayMode.GetAttackTimeScale());
        StartBattle(myResult, enemyResult, null, items, weaponType);
    }

    public void UpdateEnemy(BattleUserInfo enemyinfo)
    {
        this.enemyInfo = enemyinfo;
    }

    /// <summary>
    /// Plays the damage bar, shows at most one activated skill effect, then starts the attack
    /// sequence; enemyInfo must already be set by Encounter, Counter or UpdateEnemy.
    /// </summary>
    public void StartBattle(FightResult myResult, FightResult enemyResult, Dictionary<string, FightResult> enemyFightResultMap, List<FieldItem> items, WeaponType weaponType)
    {
        savedMyResult = myResult;
        savedEnemyResult = enemyResult;

        string enemyNameForLog = enemyInfo.nickname;
        // With a multi-enemy map, the result for the current enemy replaces the one passed in, so
        // the map must contain enemyInfo.nickname; the log name becomes every key joined by ", ",
        // with keys containing "Animal_" turned into monster names (keys "Animal_BAT" and "A" give
        // the bat's name, then ", A").
        if (enemyFightResultMap != null)
        {
            enemyResult = enemyFightResultMap[enemyInfo.nickname];
            this.savedEnemyResult = enemyResult;

            StringBuilder names = new StringBuilder();
            foreach (string key in enemyFightResultMap.Keys)
            {
                string nickname = key;
                if(key.Contains("Animal_"))
                {
                    nickname = ConvertMonsterName(key); //몬스터
                }
                if (names.Length == 0)
                {
                    names.Append(nickname);
                }
                else
                {
                    names.Append(", ").Append(nickname);
                }
            }

            enemyNameForLog = names.ToString();
        }

        // Among effected specialties other than 0 whose context is found and has an effect type,
        // keeps the Activated one with the highest activate type; ties keep the earlier one.
        if (null != myResult.effectedSpecialties)
        {
            CharacterSkillContext confirmEffData = null;
            for (var n = 0; n < myResult.effectedSpecialties.Count; ++n)
            {
                if (myResult.effectedSpecialties[n].specialty == 0)
                {
                    continue;
                }
                Ingame.inst.player.FindSkillContext((Specialty)myResult.effectedSpecialties[n].specialty, (CharacterSkillContext ctx) =>
                {
                    if (null == ctx)
                    {
                        return;
                    }

                    if (ctx.characterSpecialtyData.specialtyData.skillEffectType == SkillEffectType.None)
                    {
                        return;
                    }

                    if (null == confirmEffData || ctx.characterSpecialtyData.specialtyData.activateType > confirmEffData.GetActivateType())
                    {
                        if (ctx.characterSpecialtyData.specialtyData.skillEffectType == SkillEffectType.Activated)
                        {
                            confirmEffData = ctx;
                        }
                    }

                });
            }

            // confirmEffData is read right after the loop, so only callbacks invoked during
            // FindSkillContext can set it.
            if (null != confirmEffData)
            {
                Ingame_Socket.Instance.ShowSkillEffect(confirmEffData.GetEffectSkillName());
            }
        }

        //체력바/데미지 애니메이션
        float firstAttackDelay = 0.0f;
        // When the enemy strikes first, the enemy health bar waits one second so it drops with the
        // player's later attack.
        if (myResult.firstAttack == false)
        {
            firstAttackDelay = 1.0f;
        }
        if (enemyInfo.isMonster)
        {
            Ingame_Panel<Ingame_EnemyInfo>.inst.PlaytDamageEffect(enemyInfo.monsterInfo.health, enemyInfo.monsterInfo.maxHealth, enemyResult.damagedAmount, firstAttackDelay);
        }
        else
        {
            Ingame_Panel<Ingame_EnemyInfo>.inst.PlaytDamageEffect(enemyInfo.enemyInfo.health, enemyInfo.enemyInfo.maxHealth, enemyResult.damagedAmount, firstAttackDelay);
        }

        StartCoroutine(BattleSequence(myResult, enemyResult, items, enemyNameForLog, weaponType));
    }

    /// <summary>
    /// Maps the fixed "Animal_" keys to localized monster names; unknown keys are returned
    /// unchanged.
    /// </summary>
    private string ConvertMonsterName(string nickname)
    {
        switch (nickname)
        {
            case "Animal_CROW":
                return GameDB.monster.GetName((int)MonsterClassType.CROW);
            case "Animal_BAT":
                return GameDB.monster.GetName((int)MonsterClassType.BAT);
            case "Animal_HUNTING_DOG":
                return GameDB.monster.GetName((int)MonsterClassType.HUNTING_DOG);
            case "Animal_GORILLA":
                return GameDB.monster.GetName((int)MonsterClassType.GORILLA);
            case "Animal_BEAR":
                return GameDB.monster.GetName((int)MonsterClassType.BEAR);
            case "Animal_WICKELINE":
                return GameDB.monster.GetName((int)MonsterClassType.WICKELINE);
            case "Animal_MAGE":
                return GameDB.monster.GetName((int)MonsterClassType.MAGE);
            default:
                return nickname;
        }
    }

    private bool IsAttackSucceed(FightResult fightResult)
    {
        return fightResult.fightResultType == FightResultType.DAMAGED || fightResult.fightResultType == FightResultType.DEAD;
    }

    /// <summary>
    /// Fills the corpse popup with the enemy's name, picture and dropped items, naming the local
    /// player as owner, then opens it.
    /// </summary>
    private void ShowCorpseItems(List<FieldItem> items)
    {
        string ownerUserNickname = Ingame.inst.player.fieldCharacter.userNickname;
        //시체 정보 셋팅
        if (enemyInfo.isMonster)
        {
            Ingame_Panel<Ingame_Corpse>.inst.SetupCorpseName(enemyInfo.monsterClass, ownerUserNickname);
            Ingame_Panel<Ingame_Corpse>.inst.SetupCorpseMonster(enemyInfo.monsterClass);
        }
        else
        {
            Ingame_Panel<Ingame_Corpse>.inst.SetupCorpseName(enemyInfo.nickname, ownerUserNickname);
            Ingame_Panel<Ingame_Corpse>.inst.SetupCorpsePlayer(enemyInfo.skinType);
        }

        Ingame_Panel<Ingame_Corpse>.inst.SetupCorpseItems(items);
        Ingame_Panel<Ingame_Corpse>.inst.openPopup();
    }

    /// <summary>
    /// Skips entirely when the attack is not shown; the kill effect waits until the attack
    /// animation has finished.
    /// </summary>
    IEnumerator MyAttack(AttackResultAttributes attributes)
    {
        if (attributes.isShowAttack == false)
        {
            yield break;
        }

        yield return MonoBehaviourInstance<BattleCharacter>.inst.PlayAttack(attributes);

        if (attributes.isDead)
        {
            Ingame_Panel<EffectManager>.inst.OnStartKillEffect(Ingame.inst.player.GetTotalKill(), enemyInfo.isMonster);
        }

        yield return null;
    }

    IEnumerator EnemyAttack(AttackResultAttributes attributes)
    {
        if (attributes.isShowAttack == false)
        {
            yield break;
        }

        yield return MonoBehaviourInstance<BattleCharacter>.inst.PlayAttack(attributes);
        yield return null;
    }

    /// <summary>
    /// Logs the exchange, plays the two attacks in the order given by myResult.firstAttack, applies
    /// the results, then slides the portrait out and ends the battle.
    /// </summary>
    IEnumerator BattleSequence(FightResult myResult, FightResult enemyResult, List<FieldItem> items, string enemyNameForLog, WeaponType weaponType)
    {
        AttackResultAttributes myAttackAttributes = new AttackResultAttributes(true, enemyResult);
        AttackResultAttributes enemyAttackAttributes = new AttackResultAttributes(false, myResult);

        BattleActionLogger.BattleType type = BattleActionLogger.BattleType.MyAttack;

        // A surprise attack is logged as the enemy's surprise attack; other logged battles are
        // logged as the player's attack.
        if (battleMode == BattleMode.SurpriseAttack)
        {
            type = BattleActionLogger.BattleType.EnemySurpriseAttack;
        }

        if (battleMode != BattleMode.CounterAttack) //역습일때는 로그를 남기지 않는다.
        {
            battleActionLogger.BattleLog(myResult, enemyResult, type, enemyNameForLog);
        }
        this.currentSequence = Sequence.Fighting;

        float motionChangeDuration = 0.15f;
        // Player first: attack, pause 0.15 s, enemy reply, then 0.1 s more if the reply was shown.
        // Enemy first: enemy attack, player reply with the equipped weapon type, then 0.15 s if
        // shown.
        if (myResult.firstAttack)
        {
            myAttackAttributes.weaponType = weaponType;
            yield return StartCoroutine(MyAttack(myAttackAttributes));

            enemyAttackAttributes.isReact = true;
            if (enemyAttackAttributes.isShowAttack)
            {
                motionChangeDuration = 0.15f;
            }
            yield return new WaitForSeconds(motionChangeDuration);
            yield return StartCoroutine(EnemyAttack(enemyAttackAttributes));
            if (enemyAttackAttributes.isShowAttack)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
        else
        {
            yield return StartCoroutine(EnemyAttack(enemyAttackAttributes));

            myAttackAttributes.isReact = true;
            myAttackAttributes.weaponType = Ingame.inst.player.GetEquipFamiliarity();
            yield return StartCoroutine(MyAttack(myAttackAttributes));
            if (myAttackAttributes.isShowAttack)
            {
                yield return new WaitForSeconds(motionChangeDuration);
            }
        }

        // From here ForceEndBattle will not run PostProcessBattle a second time.
        this.currentSequence = Sequence.PostProcess;
        PostProcessBattle(myResult, enemyResult);
        // The corpse popup opens only after cleanup, and only when the enemy died.
        MonoBehaviourInstance<BattleCharacter>.inst.EndBattle(() =>
        {
            this.EndBattle();
            if (enemyResult.IsDead())
            {
                ShowCorpseItems(items);
            }
        });
    }

    /// <summary>
    /// Skips when either result is null, as after EndBattle clears the saved results.
    /// </summary>
    public void PostProcessBattle(FightResult myResult, FightResult enemyResult)
    {
        if (myResult == null || enemyResult == null)
        {

            return;
        }
        #region 무기파괴 / 무기거의파괴 / 부상에 관한 처리
        // A destroyed weapon is removed from the player's equipment before the notice shows.
        if (myResult.weaponDestroyed)
        {
            Ingame.inst.player.RemoveEquipment(ItemType.WEAPON);
            Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.BROKEN_WEAPON);
        }

        if (myResult.weaponAlmostBroken)
        {
            Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.HALF_BROKEN_WEAPON);
        }

        // A wound of any type other than NONE is added to the player and shows the injury notice.
        if (myResult.woundedType != null && myResult.woundedType != WoundType.NONE)
        {
            if(myResult.woundedType != null)
            {
                Ingame.inst.player.AddWound((WoundType)myResult.woundedType);
            }
            Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.INJURY);
        }
        #endregion
    }

    /// <summary>
    /// Ends a battle at any point: does nothing when none is active, and before PostProcess stops
    /// both coroutines and applies the saved results so the outcome is not lost.
    /// </summary>
    public void ForceEndBattle()
    {
        if (currentSequence == Sequence.None)
        {
            //전투중이 아닐때...
            return;
        }
        else if (currentSequence < Sequence.PostProcess)
        {
            //전투종료상황인데, PostProcess가 되지 않은 상황
            StopAllCoroutines();
            MonoBehaviourInstance<BattleCharacter>.inst.StopAllCoroutines();
            PostProcessBattle(savedMyResult, savedEnemyResult);
        }

        MonoBehaviourInstance<BattleCharacter>.inst.EndBattle(()=> 
        {
            this.EndBattle();
        });
    }
}

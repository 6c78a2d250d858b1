/*
 * Drives the on-screen opponent during a battle: it slides the enemy portrait in, plays attack and
 * hit animations with voices and effects, then slides it out and releases its textures.
 * EncounterEnemy must run first, because it stores the enemyInfo, time scale and target position
 * that PlayAttack, MyAttack, EnemyAttack and EndBattle later read. PlayAttack stops any running
 * coroutine and tween, snaps the portrait back to its rest pose, then starts MyAttack or
 * EnemyAttack and returns the Coroutine so a caller can yield until the animation ends. Every
 * animation is a DOTween tween on one of three transforms, so StopAllTweens and
 * ResetCharacterPosition are the shared way to cancel and restore them.
 */
using UnityEngine;
using DG.Tweening;
using BlackSurvival.Model;
using System.Collections;

public class BattleCharacter : MonoBehaviourInstance<BattleCharacter>
{
    /// <summary>
    /// Resting local position of the portrait root; EncounterEnemy copies it into characterPosition
    /// and may swap it for one of the monster positions below.
    /// </summary>
    public static Vector3 CHARACTER_POSITION = new Vector3(11.0f, 0.0f, 0.0f);
    /// <summary>
    /// Off-screen position used while hidden; its y is overwritten on every hide reset so the
    /// portrait leaves and enters at the current height.
    /// </summary>
    public static Vector3 CHARACTER_POSITION_HIDE = new Vector3(-1000.0f, 0.0f, 0.0f);

    public static Vector3 WICKELINE_POSITION = new Vector3(-9.0f, -30.0f, 0.0f);
    public static Vector3 HUNTING_DOG_POSITION = new Vector3(-9.0f, -18.0f, 0.0f);

    private const float DEFAULT_SCALE_X = 1.41f;
    /// <summary>
    /// Shared by the main and sub textures; z is 0, and EnemyAttack scales around this value (1.31
    /// when winding up, 2.01 on the lunge).
    /// </summary>
    private static Vector3 DEFAULT_CHARACTER_SCALE = new Vector3(DEFAULT_SCALE_X, DEFAULT_SCALE_X, 0.0f);
    /// <summary>
    /// Offset handed to DOPunchPosition when the player attacks: the texture jolts 80 units left
    /// and springs back.
    /// </summary>
    private static Vector3 POSITION_PUNCH = new Vector3(-80.0f, 0.0f, 0.0f);
    private const float APPEAR_TIME = 0.25f;
    private const float DEFAULT_EFFECT_SCALE = 0.7f;

    /// <summary>
    /// Both colors are orange, written as byte values over 255; the first is about 59% opaque
    /// (150/255) and the second fully opaque, and MyAttack fades each back to white.
    /// </summary>
    private static Color CHARACTER_COLOR_1 = new Color(255.0f / 255.0f, 96.0f / 255.0f, 0.0f / 255.0f, 150.0f / 255.0f);
    private static Color CHARACTER_COLOR_2 = new Color(255.0f / 255.0f, 96.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f);

    private Transform characterTransform;

    private Transform characterTextureTransform;
    private UITexture characterTexture;
    private Transform characterTextureSubTransform;
    private UITexture characterTextureSub;

    private GameObject watchWordLabelTransform;
    private UILabel watchWordLabel;

    public BattleUserInfo enemyInfo;

    /// <summary>
    /// Per-encounter rest position, reset in EncounterEnemy and used by every reset and slide.
    /// </summary>
    private Vector3 characterPosition = CHARACTER_POSITION;

    /// <summary>
    /// Multiplier on the player's punch length and the wait that follows it; EncounterEnemy stores
    /// the play mode's value.
    /// </summary>
    private float timeScale = 1f;

    protected override void _Awake()
    {
        // Child paths must exist under this object; a missing child leaves a null that fails on
        // the following GetComponent call.
        characterTransform = transform.FindChild("Obj_Character");
        characterTextureTransform = characterTransform.FindChild("Tx_Character");
        characterTextureSubTransform = characterTransform.FindChild("Tx_CharacterSub");
        characterTexture = characterTextureTransform.GetComponent<UITexture>();
        characterTextureSub = characterTextureSubTransform.GetComponent<UITexture>();

        watchWordLabelTransform = transform.FindChild("BattleWord_AppearChar").gameObject;
        watchWordLabel = transform.FindChild("BattleWord_AppearChar/Label_BattleWord").GetComponent<UILabel>();

        // Starts hidden, with no coroutines, panel or battle word showing.
        Reset();
    }

    public void Reset()
    {
        // Stops any attack coroutine before hiding so it cannot move the portrait back on screen
        // afterwards.
        StopAllCoroutines();
        ShowEnemyInfoPanel(false);
        ShowBattleWord(false);
        ResetCharacterPosition(false);
    }

    /// <summary>
    /// Kills running tweens, places the root hidden (false) or at characterPosition (true), and
    /// returns both textures to origin, default scale, full alpha and active state, undoing any
    /// punch, scale or fade left by an attack.
    /// </summary>
    private void ResetCharacterPosition(bool isShow)
    {
        StopAllTweens();
        if (isShow == false)
        {
            // Keeps the hidden spot at the same height as the rest spot, so the horizontal slide
            // in EncounterEnemy, which only moves x, ends at the right height.
            CHARACTER_POSITION_HIDE.y = characterPosition.y;
            characterTransform.localPosition = CHARACTER_POSITION_HIDE;
        }
        else
        {
            characterTransform.localPosition = characterPosition;
        }
        characterTransform.gameObject.SetActive(true);

        characterTextureTransform.localPosition = Vector3.zero;
        characterTextureTransform.localScale = DEFAULT_CHARACTER_SCALE;
        characterTextureTransform.GetComponent<UITexture>().alpha = 1.0f;
        characterTextureTransform.gameObject.SetActive(true);

        characterTextureSubTransform.localPosition = Vector3.zero;
        characterTextureSubTransform.localScale = DEFAULT_CHARACTER_SCALE;
        characterTextureSubTransform.GetComponent<UITexture>().alpha = 1.0f;
        characterTextureSubTransform.gameObject.SetActive(true);
    }
    private void MySound(SoundTotalSituation situtation)
    {
        if (SoundManager.Instance == null)
        {
            return;
        }
        // Voice for the local player's current skin; the last argument is false here and true for
        // the enemy voice below.
        SoundManager.Instance.PlaySoundVoice_Character_InGame(Ingame.inst.player.SkinType, situtation, false);
    }
    private void EnemySound(SoundTotalSituation situation)
    {
        if (SoundManager.Instance == null)
        {
            return;
        }
        // Monsters use a class-based voice, player enemies a skin-based one.
        if (enemyInfo.isMonster)
        {
            SoundManager.Instance.PlaySoundVoice_Monster(enemyInfo.monsterClass, situation);
        }
        else
        {
            SoundManager.Instance.PlaySoundVoice_Character_InGame(enemyInfo.skinType, situation, true);
        }
    }

    private void StopAllTweens()
    {
        characterTransform.DOKill();
        characterTextureTransform.DOKill();
        characterTextureSubTransform.DOKill();
    }

    public void ShowBattleWord(bool isVisible)
    {
        watchWordLabelTransform.gameObject.SetActive(isVisible);
    }

    private void ShowEnemyInfoPanel(bool isVisible)
    {
        // Logs and skips instead of throwing when the panel is absent.
        if (Ingame_Panel<Ingame_EnemyInfo>.inst == null)
        {
            ArchLogger.Error("Ingame_EnemyInfo is null");
            return;
        }
        if (isVisible)
        {
            Ingame_Panel<Ingame_EnemyInfo>.inst.AppearUI();
        }
        else
        {
            Ingame_Panel<Ingame_EnemyInfo>.inst.DisappearUI();
        }
    }

    /// <summary>
    /// The same texture goes on both layers; the sub layer is tinted and animated separately during
    /// attacks.
    /// </summary>
    private void SetupCharacterTexture(BattleUserInfo enemyInfo)
    {
        Texture2D texture2D = null;
        if (enemyInfo.isMonster)
        {
            texture2D = GameDB.monster.GetFullTexture(enemyInfo.monsterClass);
        }
        else
        {
            texture2D = GameDB.character.GetSkinTexture(enemyInfo.skinType);
        }
        characterTexture.mainTexture = texture2D;
        characterTextureSub.mainTexture = texture2D;
    }

    /// <summary>
    /// Clears the texture on each material and on each widget so neither keeps the loaded image
    /// after the portrait is hidden.
    /// </summary>
    private void ReleaseTextures()
    {
        if (characterTexture.material != null)
        {
            characterTexture.material.mainTexture = null;
        }
        if (characterTextureSub.material != null)
        {
            characterTextureSub.material.mainTexture = null;
        }
        characterTexture.mainTexture = null;
        characterTextureSub.mainTexture = null;
    }

    /// <summary>
    /// Sets up and animates the opponent's arrival; the enemy info and time scale stored here are
    /// used by all later attack calls until the next encounter.
    /// </summary>
    public void EncounterEnemy(BattleUserInfo enemyInfo, BattleMode battleMode, float timeScale)
    {
        this.gameObject.SetActive(true);
        this.timeScale = timeScale;
        this.enemyInfo = enemyInfo;
        if (enemyInfo.isMonster)
        {
            Ingame_Panel<Ingame_EnemyInfo>.inst.SetupMonster(enemyInfo.monsterInfo);
        }
        else
        {
            Ingame_Panel<Ingame_EnemyInfo>.inst.SetupEnemy(enemyInfo.enemyInfo);
        }
        SetupCharacterTexture(enemyInfo);
        watchWordLabel.text = enemyInfo.watchWord;
        StopAllTweens();

        // Reset first so a previous monster's special position does not carry over; monster class
        // 6 uses WICKELINE_POSITION and class 3 HUNTING_DOG_POSITION, lower on screen (y -30 and
        // -18).
        this.characterPosition = CHARACTER_POSITION;
        if (enemyInfo.isMonster)
        {
            if (enemyInfo.monsterClass == 6)
            {
                characterPosition = WICKELINE_POSITION;
            }
            else if (enemyInfo.monsterClass == 3)
            {
                characterPosition = HUNTING_DOG_POSITION;
            }
        }

        // A surprise attack plays no meeting voice; otherwise monster classes 6 and 7 use the
        // monster's own voice and every other case uses the player's voice.
        if (battleMode != BattleMode.SurpriseAttack)
        {
            if(enemyInfo.isMonster)
            {
                if (enemyInfo.monsterClass == 6 || enemyInfo.monsterClass == 7)
                {
                    EnemySound(SoundTotalSituation.MEET);
                }
                else
                {
                    MySound(SoundTotalSituation.MEET);
                }
            }
            else
            {
                MySound(SoundTotalSituation.MEET);
            }
            
        }

        // Starts from the hidden spot (x -1000) so the slide below enters from off screen.
        ResetCharacterPosition(false);
        ShowEnemyInfoPanel(true);

        // After a 0.1 s delay, snaps in over 0.25 s to 15 units short of the rest x (for the
        // default x of 11 that is -4), then shows the battle word and drifts the last 15 units
        // over 2 s.
        characterTransform.DOLocalMoveX(characterPosition.x - 15.0f, APPEAR_TIME, true).SetDelay(0.1f).OnComplete(() =>
        {
            ShowBattleWord(true);
            characterTransform.DOLocalMoveX(characterPosition.x, 2.0f);
        });
    }

    /// <summary>
    /// Hides the word and panel, slides the root back to the hidden spot over 0.25 s, and only then
    /// releases textures, deactivates this object and runs the callback, so the callback sees the
    /// portrait fully gone.
    /// </summary>
    public void EndBattle(System.Action callback)
    {
        ShowBattleWord(false);
        ShowEnemyInfoPanel(false);
        characterTransform.DOLocalMove(CHARACTER_POSITION_HIDE, APPEAR_TIME).OnComplete(() =>
        {
            ReleaseTextures();
            this.gameObject.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Both branches begin from the rest pose, so a second call cleanly interrupts an unfinished
    /// animation.
    /// </summary>
    public Coroutine PlayAttack(BattleManager.AttackResultAttributes attributes)
    {
        StopAllCoroutines();
        StopAllTweens();

        ResetCharacterPosition(true);
        if (attributes.isMyAttack)
        {
            return StartCoroutine(MyAttack(attributes));
        }
        else
        {
            return StartCoroutine(EnemyAttack(attributes));
        }
    }


    /// <summary>
    /// The player's hit: flashes both layers from orange to white over 1 s, punches the texture
    /// left, starts hit and weapon effects, shows damage, then after the punch plays the sound for
    /// miss, critical or a normal enemy hit.
    /// </summary>
    public IEnumerator MyAttack(BattleManager.AttackResultAttributes attributes)
    {
        ArchLogger.Debug("[BattleCharacter] MyAttack");
        MySound(SoundTotalSituation.ATTACK);

        EffectControl.Play_Color_From_To(characterTextureTransform.gameObject, 1.0f, CHARACTER_COLOR_1, Color.white, UITweener.Style.Once);
        EffectControl.Play_Color_From_To(characterTextureSubTransform.gameObject, 1.0f, CHARACTER_COLOR_2, Color.white, UITweener.Style.Once);
        characterTextureTransform.DOPunchPosition(POSITION_PUNCH, 0.35f * timeScale, 23, 5.0f);

        Ingame_Panel<EffectManager>.inst.OnStartHitEffect(false);

        // The weapon effect is started only when the basic in-game panel exists.
        if (null != Ingame_Panel<Ingame_Basic>.inst)
        {
            Ingame_Panel<EffectManager>.inst.OnStartAttackEffect(attributes.weaponType, GetEffectScale(attributes.weaponType));
        }

        MonoBehaviourInstance<DamageEffect>.Instance.SetAttackDamage(attributes.damage, attributes.isCritical);

        // Waits for the punch plus 0.1 s; at a time scale of 1 that is 0.35 + 0.1 = 0.45 s.
        yield return new WaitForSeconds(0.35f * timeScale + 0.1f);

        // Miss is tested before critical; a normal hit uses the enemy's hurt voice.
        if (attributes.isMissed)
        {
            SoundManager.Instance.PlaySoundFX(SoundFXType.HIT_MISS);
        }
        else if (attributes.isCritical)
        {
            SoundManager.Instance.PlaySoundFX(SoundFXType.HIT_CRITICAL);
        }
        else
        {
            EnemySound(SoundTotalSituation.HIT);
        }

    }

    /// <summary>
    /// Without an equipped weapon the effect uses 0.7; otherwise the equipped weapon's grade
    /// supplies the scale for the given weapon type.
    /// </summary>
    private float GetEffectScale(BlackSurvival.Model.WeaponType weaponType)
    {
        BlackSurvival.Model.FieldItem weaponSlot = Ingame.inst.player.GetEquipedFieldItem(BlackSurvival.Model.ItemType.WEAPON);
        if (null == weaponSlot)
        {
            return DEFAULT_EFFECT_SCALE;
        }
        else
        {
            return weaponSlot.ItemData.itemGrade.GetScale(weaponType);
        }
    }

    /// <summary>
    /// The enemy's lunge, with fixed step timing: the waits are 0.15, 0.05, 0.05 and 0.5 s, which
    /// leaves lastWaitingTime at 1.0 - 0.75 = 0.25 s, so the whole coroutine lasts about one
    /// second.
    /// </summary>
    private IEnumerator EnemyAttack(BattleManager.AttackResultAttributes attributes)
    {
        ArchLogger.Debug("[BattleCharacter] EnemyAttack");

        float timePerStep = 0.1f;
        float lastWaitingTime = 1.0f;
        // Wind-up target: same x as the rest spot, dropped to y -30.
        Vector2 characterPositionAfterAttack = new Vector2(characterPosition.x, -30.0f);

        EnemySound(SoundTotalSituation.ATTACK);


        characterTextureTransform.DOLocalMove(characterPositionAfterAttack, timePerStep);
        characterTextureSubTransform.DOLocalMove(characterPositionAfterAttack, timePerStep);
        characterTextureTransform.DOScale(DEFAULT_SCALE_X - 0.1f, timePerStep);
        characterTextureSubTransform.DOScale(DEFAULT_SCALE_X - 0.1f, timePerStep);

        yield return new WaitForSeconds(timePerStep * 1.5f);
        lastWaitingTime -= (timePerStep * 1.5f);

        // The lunge: the main texture grows to 2.01 while the sub returns to 1.41, and both return
        // to the origin.
        characterTextureTransform.DOScale(DEFAULT_SCALE_X + 0.6f, timePerStep);
        characterTextureSubTransform.DOScale(DEFAULT_SCALE_X, timePerStep);
        characterTextureTransform.DOLocalMove(Vector2.zero, timePerStep);
        characterTextureSubTransform.DOLocalMove(Vector2.zero, timePerStep);

        yield return new WaitForSeconds(timePerStep * 0.5f);
        lastWaitingTime -= (timePerStep * 0.5f);

        // Damage numbers and the hit effect start halfway through the lunge, just before the main
        // texture fades out.
        MonoBehaviourInstance<DamageEffect>.Instance.SetHitDamage(attributes.damage, attributes.isCritical);
        Ingame_Panel<EffectManager>.inst.OnStartHitEffect(true);
        

        yield return new WaitForSeconds(timePerStep * 0.5f);
        lastWaitingTime -= (timePerStep * 0.5f);

        // Fades the main texture out over 0.5 s while the background shakes;
        // ResetCharacterPosition below restores alpha 1.
        EffectControl.Play_Alpha_From_To(characterTextureTransform.gameObject, timePerStep * 5.0f, 1.0f, 0.0f, UITweener.Style.Once);
        MonoBehaviourInstance<BackGroundMapEffect>.Instance.MoveLeftRight(true);

        // Miss is tested before critical; a normal hit uses the player's hurt voice.
        if (attributes.isMissed)
        {
            SoundManager.Instance.PlaySoundFX(SoundFXType.HIT_MISS);
        }
        else if (attributes.isCritical)
        {
            SoundManager.Instance.PlaySoundFX(SoundFXType.HIT_CRITICAL);
        }
        else
        {
            MySound(SoundTotalSituation.HIT);
        }

        yield return new WaitForSeconds(timePerStep * 5.0f);
        lastWaitingTime -= (timePerStep * 5.0f);

        // Returns to the rest pose, then waits the rest of the one-second budget.
        ResetCharacterPosition(true);
        
        yield return new WaitForSeconds(lastWaitingTime);
    }

}

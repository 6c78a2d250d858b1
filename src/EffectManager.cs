/*
 * Effect panel holding the HUD effect objects bound in _Awake. Most effects go through Flash,
 * which activates an object and fades its alpha from 1 to 0. The stance change effect takes two
 * steps. First, SetPointBeforeChangeStance saves the old attack and defence. Then the next
 * OnUpdateBattleAbility event, subscribed in _Awake, shows the differences. The attack effect
 * instead plays a seven-frame sprite animation.
 */
using BlackSurvival.Model;
using UnityEngine;

/// <summary>
/// One-shot HUD effects: level up, restored health / stamina, battle appearance, kills, hits, weapon attacks and the
/// attack / defence change a stance change brings.
/// </summary>
public class EffectManager : Ingame_Panel<EffectManager>
{
    private GameObject levelUp;
    private GameObject restHp;
    private GameObject restSt;
    private UISprite battleAppear;
    private UILabel killLabel;
    private GameObject myHit;
    private GameObject enemyHit;
    private GameObject attackEffect;
    private GameObject stanceChange;
    private UILabel stanceOffenceLabel;
    private UILabel stanceDefenceLabel;

    private bool hasPointBeforeStance;
    private float offenceBeforeStance;
    private float defenceBeforeStance;

    protected override void _Awake()
    {
        SetOption(Options.Static);
        levelUp = transform.FindChild("LevelUp").gameObject;
        restHp = transform.FindChild("RestHp").gameObject;
        restSt = transform.FindChild("RestSt").gameObject;
        battleAppear = GameUtil.Bind<UISprite>(transform, "BattleAppear");
        killLabel = GameUtil.Bind<UILabel>(transform, "Kill/Label");
        myHit = transform.FindChild("MyHit").gameObject;
        enemyHit = transform.FindChild("EnemyHit").gameObject;
        attackEffect = transform.FindChild("AttackEffect").gameObject;
        stanceChange = transform.FindChild("StanceChange").gameObject;
        stanceOffenceLabel = GameUtil.Bind<UILabel>(stanceChange.transform, "Label_Atk");
        stanceDefenceLabel = GameUtil.Bind<UILabel>(stanceChange.transform, "Label_Dfn");

        Ingame.inst.eventManager.OnUpdateBattleAbility += ShowStanceChange;
    }

    protected override void _OnDestroy()
    {
        // Skips the unsubscribe when Ingame.inst is null.
        if (Ingame.inst != null)
        {
            Ingame.inst.eventManager.OnUpdateBattleAbility -= ShowStanceChange;
        }
    }

    public void OnStartLevelUp()
    {
        Flash(levelUp, 1.5f);
    }

    public void OnStartSetRestHp()
    {
        Flash(restHp, 1f);
    }

    public void OnStartSetRestSt()
    {
        Flash(restSt, 1f);
    }

    public void OnStartBattleAppear(bool isSurpriseAttack)
    {
        battleAppear.spriteName = isSurpriseAttack ? "Ingame_Battle_Surprise" : "Ingame_Battle_Appear";
        Flash(battleAppear.gameObject, 1f);
    }

    public void OnStartKillEffect(int totalKill, bool isMonster)
    {
        // Monsters show the hunting text; players show the kill count filled into the localised
        // pattern.
        killLabel.text = isMonster ? LocalizationDB.Dynamic("사냥 성공") : string.Format(LocalizationDB.Dynamic("{0}킬"), totalKill);
        // Fades the label's parent object, not the label alone.
        Flash(killLabel.transform.parent.gameObject, 1.5f);
    }

    public void OnStartHitEffect(bool isMyHit)
    {
        Flash(isMyHit ? myHit : enemyHit, 0.3f);
    }

    public void OnStartAttackEffect(WeaponType weaponType, float scale)
    {
        // The scale is applied before the animation starts and stays until the next attack.
        attackEffect.transform.localScale = Vector3.one * scale;
        // Frames are named after the weapon, e.g. GUN plays Fx_Attack_GUN_01 to Fx_Attack_GUN_07,
        // and the object hides when the animation is done.
        EffectControl.Play_UISprite_Animation(attackEffect, string.Format("Fx_Attack_{0}_", weaponType), 7, false, false, false);
    }

    /// <summary>
    /// Must be called before the ability update, or that update shows nothing.
    /// </summary>
    public void SetPointBeforeChangeStance(float offence, float defence)
    {
        hasPointBeforeStance = true;
        offenceBeforeStance = offence;
        defenceBeforeStance = defence;
    }

    private void ShowStanceChange(float offence, float defence)
    {
        // Updates with no saved point are ignored. The flag is then cleared, so only the first
        // update after a save is shown.
        if (!hasPointBeforeStance)
        {
            return;
        }
        hasPointBeforeStance = false;

        // Shows the signed whole difference, e.g. 30 before and 36 after shows +6, 36 then 30
        // shows -6, and no change shows 0.
        stanceOffenceLabel.text = string.Format("{0:+0;-0;0}", offence - offenceBeforeStance);
        stanceDefenceLabel.text = string.Format("{0:+0;-0;0}", defence - defenceBeforeStance);
        Flash(stanceChange, 2f);
    }

    private static void Flash(GameObject target, float duration)
    {
        target.SetActive(true);
        // The object stays active at zero alpha afterwards, and the next Flash shows it again.
        EffectControl.Play_Alpha_From_To(target, duration, 1f, 0f, UITweener.Style.Once);
    }
}

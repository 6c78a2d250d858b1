/*
 * Singleton damage numbers. SetAttackDamage and SetHitDamage both call Show, which picks the text
 * and colour. Show then puts the label back at the origin saved in _Awake, moves it up 60 units,
 * and fades it from 1 to 0 over 0.8 seconds.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Damage numbers of a battle: over the enemy for the player's attacks, over the player for the enemy's; each rises
/// and fades out.
/// </summary>
public class DamageEffect : MonoBehaviourInstance<DamageEffect>
{
    private const float RISE = 60f;
    private const float SHOW_TIME = 0.8f;

    private UILabel attackLabel;
    private UILabel hitLabel;
    private Vector3 attackOrigin;
    private Vector3 hitOrigin;

    protected override void _Awake()
    {
        attackLabel = GameUtil.Bind<UILabel>(transform, "Label_Attack");
        hitLabel = GameUtil.Bind<UILabel>(transform, "Label_Hit");
        attackOrigin = attackLabel.transform.localPosition;
        hitOrigin = hitLabel.transform.localPosition;
        attackLabel.alpha = 0f;
        hitLabel.alpha = 0f;
    }

    public void SetAttackDamage(int damage, bool isCritical)
    {
        Show(attackLabel, attackOrigin, damage, isCritical);
    }

    public void SetHitDamage(int damage, bool isCritical)
    {
        Show(hitLabel, hitOrigin, damage, isCritical);
    }

    private void Show(UILabel label, Vector3 origin, int damage, bool isCritical)
    {
        // Zero or negative damage shows the miss text even for a critical hit, which still colours
        // it yellow.
        if (damage <= 0)
        {
            label.text = LocalizationDB.Dynamic("빗나감");
        }
        else if (isCritical)
        {
            // A critical hit shows its label text on one line and the number on a second line.
            label.text = string.Format("{0}\n{1}", LocalizationDB.Dynamic("치명타"), damage);
        }
        else
        {
            label.text = damage.ToString();
        }
        label.color = isCritical ? Color.yellow : Color.white;

        // Stops the running move before the position is reset, so quick repeated hits don't stack
        // their rises.
        label.transform.DOKill();
        label.transform.localPosition = origin;
        label.transform.DOLocalMoveY(origin.y + RISE, SHOW_TIME);
        EffectControl.Play_Alpha_From_To(label.gameObject, SHOW_TIME, 1f, 0f, UITweener.Style.Once);
    }
}

/*
 * Init must run first: it binds the texture and label, records the character's resting position
 * and hides the effect. Play shows the effect and tweens the character back over 0.3 s with an
 * overshooting ease. Meanwhile the object fades from 1 to 0 over 1.5 s, with OnEffectEnd given as
 * the fade's callback.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The skill cut-in: the player's character slides in with the skill's name, then the whole effect fades out.
/// </summary>
public class SkillEffectManager : MonoBehaviour
{
    private const float SLIDE = 300f;

    private UITexture character;
    private UILabel skillLabel;
    private Vector3 characterOrigin;

    public void Init()
    {
        character = GameUtil.Bind<UITexture>(transform, "Character");
        skillLabel = GameUtil.Bind<UILabel>(transform, "Label_Skill");
        characterOrigin = character.transform.localPosition;
        gameObject.SetActive(false);
    }

    public void SetCharacter(int skinType)
    {
        character.mainTexture = GameDB.character.GetSkinTexture(skinType);
    }

    public void Play(string skillName)
    {
        gameObject.SetActive(true);
        skillLabel.text = LocalizationDB.Dynamic(skillName);

        // This stops a slide left running by an earlier Play, so two tweens don't move the same
        // transform.
        character.transform.DOKill();
        // The start is SLIDE units to the left: a resting x of 100 starts at -200.
        character.transform.localPosition = characterOrigin - new Vector3(SLIDE, 0f, 0f);
        character.transform.DOLocalMoveX(characterOrigin.x, 0.3f).SetEase(Ease.OutBack);
        EffectControl.Play_Alpha_From_To(gameObject, 1.5f, 1f, 0f, UITweener.Style.Once, this, "OnEffectEnd");
    }

    public void OnEffectEnd()
    {
        gameObject.SetActive(false);
    }
}

/*
 * A banner slot. The constructor binds the label and character texture and hides the slot.
 * SetEventEffectTypeAndShowEffect fills them and runs DOTween moves to slide in, hold and slide
 * out. The step object reads false while an effect runs. It reads true again once the slot has
 * slid out and hidden itself, so callers can tell a free slot.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One of the three event banner slots: it slides in at the given x with the event's text, stays, slides out and
/// frees itself.
/// </summary>
public class EventEffectUI
{
    private const float SLOT_HEIGHT = 70f;
    private const float SLIDE = 100f;
    private const float SLIDE_TIME = 0.3f;
    private const float SHOW_TIME = 2.5f;

    public class EventEffectStep
    {
        /// <summary>
        /// Starts true, so a new slot counts as free.
        /// </summary>
        public bool IsEndExcute = true;
    }

    private readonly GameObject gameObject;
    private readonly int index;
    private readonly EventEffectStep step = new EventEffectStep();
    private readonly UILabel label;
    private readonly UITexture character;

    public EventEffectUI(GameObject gameObject, int index)
    {
        this.gameObject = gameObject;
        this.index = index;
        label = GameUtil.Bind<UILabel>(gameObject.transform, "Label");
        character = GameUtil.Bind<UITexture>(gameObject.transform, "Character");
        gameObject.SetActive(false);
    }

    public EventEffectStep GetEventEffectStep()
    {
        return step;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public void SetEventEffectTypeAndShowEffect(EventEffectData data, float marginX)
    {
        step.IsEndExcute = false;
        label.text = GetText(data);
        // The character picture is shown only for a positive character number.
        character.enabled = data.GetCharNum() > 0;
        if (character.enabled)
        {
            character.mainTexture = GameDB.character.GetSkinTexture(data.GetCharNum());
        }

        Transform slot = gameObject.transform;
        // Kills the previous run's tweens so a reused slot restarts from the right. A killed run's
        // completion does not fire.
        slot.DOKill();
        // Slots stack downward 70 units apart, e.g. index 2 sits at y -140 and starts 100 units
        // right of marginX.
        slot.localPosition = new Vector3(marginX + SLIDE, -index * SLOT_HEIGHT, 0f);
        slot.DOLocalMoveX(marginX, SLIDE_TIME);
        EffectControl.Play_Alpha_From_To(gameObject, SLIDE_TIME, 0f, 1f, UITweener.Style.Once);
        // Leaves after 2.8 seconds (0.3 to slide in plus 2.5 held), then slides to 100 units left
        // of marginX over 0.3 seconds.
        slot.DOLocalMoveX(marginX - SLIDE, SLIDE_TIME).SetDelay(SLIDE_TIME + SHOW_TIME).OnComplete(() =>
        {
            gameObject.SetActive(false);
            step.IsEndExcute = true;
        });
    }

    private static string GetText(EventEffectData data)
    {
        string text;
        switch (data.GetEventType())
        {
            case EventEffectType.BAN_MAP_SIREN:
                text = LocalizationDB.Dynamic("곧 금지구역이 됩니다!");
                break;
            case EventEffectType.BROKEN_WEAPON:
                text = LocalizationDB.Dynamic("무기가 파괴되었습니다.");
                break;
            case EventEffectType.HALF_BROKEN_WEAPON:
                text = LocalizationDB.Dynamic("무기가 곧 파괴됩니다.");
                break;
            case EventEffectType.INJURY:
                text = LocalizationDB.Dynamic("부상을 당했습니다.");
                break;
            default:
                text = string.Empty;
                break;
        }

        if (!string.IsNullOrEmpty(data.GetNickName()))
        {
            // With a nickname, the text becomes nickname, skill name, damage and message joined by
            // spaces. Only the ends are trimmed, so an empty part leaves a double space inside.
            text = string.Join(" ", data.GetNickName(), data.GetSkillName(), data.GetDamage(), text).Trim();
        }
        return text;
    }
}

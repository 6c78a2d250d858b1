using System;
using UnityEngine;

/// <summary>
/// The casting bar: fills over the cast time on the frame loop and then runs the cast's callback; while resting it
/// stays up with the resting time until the rest ends.
/// </summary>
public class CastingUI : MonoBehaviourInstance<CastingUI>
{
    private UISprite icon;
    private UILabel label;
    private UIProgressBar progress;
    private GameObject cancelButton;

    private CastingType castingType = CastingType.NONE;
    private bool isResting;
    private float castTime;
    private float elapsed;
    private Action onFinished;

    protected override void _Awake()
    {
        icon = GameUtil.Bind<UISprite>(transform, "Icon");
        label = GameUtil.Bind<UILabel>(transform, "Label");
        progress = GameUtil.Bind<UIProgressBar>(transform, "Progress");
        cancelButton = transform.FindChild("Btn_Cancel").gameObject;
        gameObject.SetActive(false);
    }

    public void Show(float time, string iconName, string text, Action callback, bool isForceCancel, CastingType type)
    {
        castTime = time;
        elapsed = 0f;
        onFinished = callback;
        castingType = type;
        icon.spriteName = iconName;
        label.text = text;
        progress.value = 0f;
        cancelButton.SetActive(isForceCancel);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        isResting = false;
        onFinished = null;
        castingType = CastingType.NONE;
        gameObject.SetActive(false);
    }

    public void StartRest()
    {
        Show(0f, "Ingame_Main_Icon_Rest", LocalizationDB.Dynamic("휴식중"), null, false, CastingType.REST);
        isResting = true;
    }

    public void EndRest()
    {
        if (isResting)
        {
            Hide();
        }
    }

    public bool GetRestStatus()
    {
        return isResting;
    }

    public bool IsOpened()
    {
        return gameObject.activeSelf;
    }

    public CastingType getCastingType()
    {
        return castingType;
    }

    public void OnClickCancel()
    {
        SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        Hide();
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        if (isResting)
        {
            progress.value = elapsed % 1f;
            return;
        }

        progress.value = Mathf.Min(elapsed / castTime, 1f);
        if (elapsed >= castTime)
        {
            Action callback = onFinished;
            Hide();
            if (callback != null)
            {
                callback();
            }
        }
    }
}

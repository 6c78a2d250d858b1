/*
 * Singleton cast bar. Show stores the cast's time, callback and kind, then activates the bar.
 * Update advances the elapsed time while active: it cycles the bar during a rest, or fills it and
 * finishes the cast. Hide clears the callback and the kind. A rest uses the same bar with a zero
 * time and no callback.
 */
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

    private CastingType castingType = CastingType.NONE;
    private float castTime;
    private float elapsed;
    private Action onFinished;

    protected override void _Awake()
    {
        icon = GameUtil.Bind<UISprite>(transform, "Icon");
        label = GameUtil.Bind<UILabel>(transform, "Label");
        progress = GameUtil.Bind<UIProgressBar>(transform, "Progress");
        gameObject.SetActive(false);
    }

    public void Show(float time, string iconName, string text, Action callback, CastingType type)
    {
        castTime = time;
        elapsed = 0f;
        onFinished = callback;
        castingType = type;
        icon.spriteName = iconName;
        label.text = text;
        progress.value = 0f;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        onFinished = null;
        castingType = CastingType.NONE;
        gameObject.SetActive(false);
    }

    public void StartRest()
    {
        // A rest has no end, because Update's rest branch skips the timeout; it lasts until
        // EndRest or Hide.
        Show(0f, "Ingame_Main_Icon_Rest", LocalizationDB.Dynamic("휴식중"), null, CastingType.REST);
    }

    public void EndRest()
    {
        // Only closes a rest, so a running cast is left alone.
        if (GetRestStatus())
        {
            Hide();
        }
    }

    public bool GetRestStatus()
    {
        return castingType == CastingType.REST;
    }

    public bool IsOpened()
    {
        return gameObject.activeSelf;
    }

    public CastingType getCastingType()
    {
        return castingType;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        if (GetRestStatus())
        {
            // The bar refills every second, e.g. 2.25 seconds elapsed shows 0.25.
            progress.value = elapsed % 1f;
            return;
        }

        // A zero cast time divides to infinity, which Min clamps to a full bar, so the cast
        // finishes on the first frame.
        progress.value = Mathf.Min(elapsed / castTime, 1f);
        if (elapsed >= castTime)
        {
            // The callback is taken before Hide, which clears it. Calling it after Hide lets the
            // callback show a new cast without that cast being hidden.
            Action callback = onFinished;
            Hide();
            if (callback != null)
            {
                callback();
            }
        }
    }
}

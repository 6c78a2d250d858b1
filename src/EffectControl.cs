/*
 * NGUI tween and sprite animation helpers. The alpha, colour and scale players start a tween with
 * Begin and pass it to SetFinish. SetFinish sets the tween's style and either binds one finish
 * callback by method name or clears the old ones. Play_UISprite_Animation activates the object and
 * runs AnimateSprite as a coroutine on the sprite, stepping through named frames at 15 per second.
 */
using System.Collections;
using UnityEngine;

public static class EffectControl
{
    private const float SPRITE_FRAME_TIME = 1f / 15f;

    public static void Play_Alpha(GameObject target, float duration, float toAlpha, UITweener.Style style, MonoBehaviour receiver = null, string methodName = null)
    {
        SetFinish(TweenAlpha.Begin(target, duration, toAlpha), style, receiver, methodName);
    }

    public static void Play_Alpha_From_To(GameObject target, float duration, float fromAlpha, float toAlpha, UITweener.Style style, MonoBehaviour receiver = null, string methodName = null)
    {
        TweenAlpha tween = TweenAlpha.Begin(target, duration, toAlpha);
        // Overrides the start value after Begin so the tween runs from fromAlpha.
        tween.from = fromAlpha;
        SetFinish(tween, style, receiver, methodName);
    }

    public static void Play_Color_From_To(GameObject target, float duration, Color fromColor, Color toColor, UITweener.Style style)
    {
        TweenColor tween = TweenColor.Begin(target, duration, toColor);
        tween.from = fromColor;
        SetFinish(tween, style, null, null);
    }

    public static void Play_Scale(GameObject target, float duration, float toScale, UITweener.Style style)
    {
        SetFinish(TweenScale.Begin(target, duration, Vector3.one * toScale), style, null, null);
    }

    /// <summary>
    /// Plays the frames prefix01..prefixNN; a finished non-looping animation hides the object unless keepActive.
    /// </summary>
    public static void Play_UISprite_Animation(GameObject target, string prefix, int frameCount, bool loop, bool snap, bool keepActive)
    {
        // The object is activated first because a coroutine cannot start on an inactive object.
        target.SetActive(true);
        UISprite sprite = target.GetComponent<UISprite>();
        // The coroutine belongs to the sprite, so deactivating its object stops it.
        sprite.StartCoroutine(AnimateSprite(sprite, prefix, frameCount, loop, snap, keepActive));
    }

    public static void Init_Obj_Before_Play(GameObject target, Vector2 position, Vector2 scale, float alpha, float angle)
    {
        // The Vector2 position becomes a Vector3 with z set to 0.
        target.transform.localPosition = position;
        target.transform.localScale = new Vector3(scale.x, scale.y, 1f);
        target.transform.localEulerAngles = new Vector3(0f, 0f, angle);
        target.GetComponent<UIWidget>().alpha = alpha;
    }

    public static void Init_Obj_Before_Play(GameObject target, float alpha, float scale)
    {
        target.transform.localScale = Vector3.one * scale;
        target.GetComponent<UIWidget>().alpha = alpha;
    }

    private static void SetFinish(UITweener tween, UITweener.Style style, MonoBehaviour receiver, string methodName)
    {
        tween.style = style;
        if (receiver != null && !string.IsNullOrEmpty(methodName))
        {
            // Set replaces the whole finish list, so only this callback runs.
            EventDelegate.Set(tween.onFinished, new EventDelegate(receiver, methodName));
        }
        else
        {
            // Clearing stops a callback bound to this tween earlier from firing.
            tween.onFinished.Clear();
        }
    }

    private static IEnumerator AnimateSprite(UISprite sprite, string prefix, int frameCount, bool loop, bool snap, bool keepActive)
    {
        do
        {
            for (int frame = 1; frame <= frameCount; frame++)
            {
                // Frame names are two-digit, e.g. prefix "Fx_" with 3 frames gives Fx_01, Fx_02
                // and Fx_03.
                sprite.spriteName = prefix + frame.ToString("00");
                if (snap)
                {
                    sprite.MakePixelPerfect();
                }
                // At 1/15 second per frame, 7 frames take about 0.47 seconds.
                yield return new WaitForSeconds(SPRITE_FRAME_TIME);
            }
        }
        while (loop);

        // Reached only when not looping, so a looping animation keeps its object shown.
        if (!keepActive)
        {
            sprite.gameObject.SetActive(false);
        }
    }
}

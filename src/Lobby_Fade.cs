/*
 * Animates the alpha of one texture to fade the lobby screen, switching fadeObject on while a fade
 * plays. Each public fade method builds one or two FadeInfo records, each holding a PlayFade
 * coroutine, and passes them to StartFades. StartFades runs the fades in order and then invokes
 * the callback. While the shared isFading flag is set, any new fade request is logged and dropped.
 */
using System.Collections;
using UnityEngine;

public class Lobby_Fade : MonoBehaviourInstance<Lobby_Fade> {
    /// <summary>
    /// Selects the easing GetCurveValue applies to normalized time; None and Linear both fall
    /// through to the unchanged value.
    /// </summary>
    public enum Curve {
        None,
        Linear,
        EaseIn,
        SmoothStep,
        Expo
    }

    private bool isFading = false;
    public GameObject fadeObject;
    public UITexture texture;
    public bool IsEaseIn;

    protected override void _Awake() {
    }

    public bool IsFading { get { return isFading; } }

    public void FadeIn(float duration, Curve curve, System.Action callback) {
        if (isFading) {
            ArchLogger.Warning("[Lobby_Fade.FadeIn] is already fading");
            return;
        }

        FadeInfo fade = new FadeInfo() {
            duration = duration,
            curve = curve,
            isFadeOut = false
        };
        fade.enumerator = PlayFade(fade);
        StartCoroutine(StartFades(new FadeInfo[] { fade }, callback));
    }

    public void FadeOut(float duration, Curve curve, System.Action callback) {
        if (isFading) {
            ArchLogger.Warning("[Lobby_Fade.FadeOut] is already fading");
            return;
        }

        FadeInfo fade = new FadeInfo() {
            duration = duration,
            curve = curve,
            isFadeOut = true
        };
        fade.enumerator = PlayFade(fade);
        StartCoroutine(StartFades(new FadeInfo[] { fade }, callback));
    }

    /// <summary>
    /// Running both fades through one StartFades call keeps isFading set between them and fires the
    /// callback once, after the fade-in.
    /// </summary>
    public void FadeOutIn(float outDuration, float inDuration, Curve curve, System.Action callback) {
        if (isFading) {
            ArchLogger.Warning("[Lobby_Fade.FadeOutIn] is already fading");
            return;
        }

        FadeInfo fadeOut = new FadeInfo() {
            duration = outDuration,
            curve = curve,
            isFadeOut = true
        };
        // Calling PlayFade only creates the iterator; its body, including activating fadeObject,
        // runs when StartFades yields it.
        fadeOut.enumerator = PlayFade(fadeOut);

        FadeInfo fadeIn = new FadeInfo() {
            duration = inDuration,
            curve = curve,
            isFadeOut = false
        };
        fadeIn.enumerator = PlayFade(fadeIn);

        StartCoroutine(StartFades(new FadeInfo[] { fadeOut, fadeIn }, callback));
    }

    private IEnumerator PlayFade(FadeInfo fadeInfo) {
        if (!fadeObject.activeSelf) {
            fadeObject.SetActive(true);
        }
        
        float currentDuration = 0;
        // Multiplying by this normalizes elapsed time to 0..1; with duration 0.5 it is 2, so 0.25
        // seconds in gives t = 0.5.
        float timeValue = 1f / fadeInfo.duration;
        
        float from  = 0;
        float to    = 0;

        // Fade-out raises alpha from 0 to 1 so the texture covers the screen; fade-in lowers it
        // back to 0.
        if (fadeInfo.isFadeOut) {
            from = 0;
            to = 1.0f;
        }
        else {
            from = 1.0f;
            to = 0;
        }

        while (currentDuration <= fadeInfo.duration) {
            float t = currentDuration * timeValue;
            t = GetCurveValue(fadeInfo.curve, t);

            texture.alpha = Mathf.Lerp(from, to, t);

            yield return new WaitForEndOfFrame();
            // Time advances only after the frame ends, so the first frame always shows the
            // starting alpha (t = 0).
            currentDuration += Time.deltaTime;
        }
    }

    private IEnumerator StartFades(FadeInfo[] fades, System.Action callback) {
        isFading = true;

        bool isLastFadeOut = false;

        for (int i = 0; i < fades.Length; i++) {
            FadeInfo fadeInfo = fades[i];

            if (fadeInfo.enumerator == null) {
                ArchLogger.Error("[Lobby_Fade] enumerator is null");
                yield break;
            }

            // Only the last step decides whether fadeObject stays on: ending on a fade-out leaves
            // the screen covered.
            if ((fades.Length - 1) == i) {
                isLastFadeOut = fadeInfo.isFadeOut;
            }

            yield return fadeInfo.enumerator;
        }

        // The callback runs while isFading is still true, so a fade requested from inside it is
        // refused by the guard.
        if (callback != null) {
            callback();
        }

        isFading = false;

        if (!isLastFadeOut && fadeObject.activeSelf) {
            fadeObject.SetActive(false);
        }
    }

    /// <summary>
    /// Maps linear t to an eased value; at t = 0.5, EaseIn gives about 0.293, SmoothStep 0.5 and
    /// Expo 0.25.
    /// </summary>
    private float GetCurveValue(Curve curve, float t) {
        switch (curve) {
        case Curve.EaseIn:
            return 1 - Mathf.Cos(t * Mathf.PI / 2);

        case Curve.SmoothStep:
            return t * t * (3.0f - 2.0f * t);

        case Curve.Expo:
            return t * t;
        }
        return t;
    }

    private class FadeInfo {
        public IEnumerator enumerator;
        public Curve curve;
        public float duration;
        public bool isFadeOut;
    }
}

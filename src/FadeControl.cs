/*
 * FadeOut starts one coroutine that lowers the alpha once per frame; without a UIPanel it still
 * waits DURATION and then deactivates.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the object's UIPanel out and then switches the object off.
/// </summary>
public class FadeControl : MonoBehaviour
{
    private const float DURATION = 0.3f;

    public void FadeOut()
    {
        // A fade already running is stopped, so two coroutines never lower the alpha or deactivate
        // at the same time.
        StopAllCoroutines();
        StartCoroutine(PlayFadeOut(GetComponent<UIPanel>()));
    }

    private IEnumerator PlayFadeOut(UIPanel panel)
    {
        for (float time = 0f; time < DURATION; time += Time.deltaTime)
        {
            if (panel != null)
                panel.alpha = 1f - time / DURATION;
            yield return null;
        }

        // Alpha goes back to 1 before deactivation, so the panel shows fully when the object is
        // activated again.
        if (panel != null)
            panel.alpha = 1f;
        gameObject.SetActive(false);
    }
}

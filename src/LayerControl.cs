using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stack of the lobby panels shown over the main screen: ShowPanel opens one with a short scale-in,
/// CloseLastPanel closes the top one; a close callback belongs to the panel on top when it is set.
/// </summary>
public class LayerControl : MonoBehaviourInstance<LayerControl>
{
    private const float SHOW_DURATION = 0.2f;

    private readonly List<GameObject> panels = new List<GameObject>();
    private Action onFinishedShow;
    private readonly Dictionary<GameObject, Action> beforeClose = new Dictionary<GameObject, Action>();

    public void ShowPanel(GameObject panel)
    {
        panels.Remove(panel);
        panels.Add(panel);
        panel.SetActive(true);
        StartCoroutine(AniShow(panel.transform));
    }

    public void SetCallbackOnfinished_Ani_Show(Action callback)
    {
        onFinishedShow = callback;
    }

    public void SetCallbackBeforeEvent_Ani_Close(Action callback)
    {
        if (panels.Count > 0)
            beforeClose[panels[panels.Count - 1]] = callback;
    }

    public void CloseLastPanel()
    {
        if (panels.Count == 0)
            return;

        GameObject panel = panels[panels.Count - 1];
        panels.RemoveAt(panels.Count - 1);
        Action callback;
        if (beforeClose.TryGetValue(panel, out callback))
        {
            beforeClose.Remove(panel);
            callback();
        }
        panel.SetActive(false);
    }

    private IEnumerator AniShow(Transform panel)
    {
        for (float time = 0f; time < SHOW_DURATION; time += Time.deltaTime)
        {
            panel.localScale = Vector3.one * Mathf.Lerp(0.8f, 1f, time / SHOW_DURATION);
            yield return null;
        }
        panel.localScale = Vector3.one;

        Action callback = onFinishedShow;
        onFinishedShow = null;
        if (callback != null)
            callback();
    }
}

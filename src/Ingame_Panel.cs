/*
 * In Awake, each panel gets or adds a UIPanel, sets its typed static inst and registers with
 * IngamePanelManager. It then calls the subclass hooks in a fixed order: _Awake, OnInit at Start,
 * OnOpen before the fade-in, OnOpened after it, OnClosed after deactivation, and _OnDestroy before
 * inst is cleared. The generic subclass gives each panel type one static inst. The newest panel of
 * a type to wake takes it, and destroying an older one leaves the newer one in place.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the in-game panels; IngamePanelManager opens and closes them through it.
/// </summary>
public abstract class Ingame_Panel : MonoBehaviour
{
    private const float FADE_TIME = 0.2f;

    public UIPanel uiPanel;
    public bool isFading;
    public Options option { get; private set; }

    protected void SetOption(Options option)
    {
        this.option = option;
    }

    protected virtual void _Awake() { }
    protected virtual void OnInit() { }
    protected virtual void OnOpen() { }
    protected virtual void OnOpened() { }
    protected virtual void OnClosed() { }
    protected virtual void _OnDestroy() { }
    protected abstract void SetInstance(bool set);

    private void Awake()
    {
        uiPanel = GetComponent<UIPanel>();
        if (uiPanel == null)
        {
            uiPanel = gameObject.AddComponent<UIPanel>();
        }
        SetInstance(true);
        Singleton<IngamePanelManager>.inst.Register(this);
        _Awake();
    }

    private void Start()
    {
        OnInit();
    }

    private void OnDestroy()
    {
        Singleton<IngamePanelManager>.inst.Unregister(this);
        _OnDestroy();
        SetInstance(false);
    }

    public void openPopup()
    {
        // A Closable popup turns the main collider on, and closePanel turns it off when the last
        // such popup closes.
        if (option == Options.Closable && MonoBehaviourInstance<Ingame_MainCollider>.Instance != null)
        {
            MonoBehaviourInstance<Ingame_MainCollider>.Instance.SetActiveMainCollider(true);
        }
        Singleton<IngamePanelManager>.inst.openPanel(this);
    }

    public void close()
    {
        Singleton<IngamePanelManager>.inst.closePanel(this);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        OnOpen();
        // Alpha fades from 0 to 1 over FADE_TIME seconds. Deactivating the object stops the
        // coroutine, so a panel closed mid-fade never runs OnOpened.
        StartCoroutine(FadeIn());
    }

    public void Close()
    {
        gameObject.SetActive(false);
        isFading = false;
        OnClosed();
    }

    private IEnumerator FadeIn()
    {
        isFading = true;
        for (float time = 0f; time < FADE_TIME; time += Time.deltaTime)
        {
            uiPanel.alpha = time / FADE_TIME;
            yield return null;
        }
        uiPanel.alpha = 1f;
        isFading = false;
        OnOpened();
    }
}

public class Ingame_Panel<T> : Ingame_Panel where T : Ingame_Panel<T>
{
    public static T inst { get; private set; }

    protected override void SetInstance(bool set)
    {
        if (set)
        {
            inst = (T)this;
        }
        else if (inst == this)
        {
            inst = null;
        }
    }
}

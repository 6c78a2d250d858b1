/*
 * Abstract base for one initialization step. Init must run before Start so that helper and
 * progress are set. Start does the step's work, and the step signals completion only by calling
 * Done, which sets isDone for callers to poll. Reset clears that flag and then runs the _Reset
 * hook.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class GameInitializeEntryBase
{
    protected GameInitializeHelper helper;
    protected InitializeProgressUIDelegate progress;
    public bool isDone = false;

    public string title;
    public GameInitializeEntryBase nextEntry;

    public abstract void Start();

    public void SetNext(GameInitializeEntryBase next)
    {
        this.nextEntry = next;
    }

    public void Reset()
    {
        isDone = false;
        _Reset();
    }

    public bool IsDone() { return isDone; }
    public void Done() { isDone = true; }

    public void Init(GameInitializeHelper helper, InitializeProgressUIDelegate progress)
    {
        this.helper = helper;
        this.progress = progress;
    }

    protected void DelayCall(System.Action delayAction)
    {
        // Runs the action one second later on helper's coroutine runner. Used as the retry delay
        // after failed requests.
        helper._Coroutine(DelayActionCoroutine(delayAction));
    }

    private IEnumerator DelayActionCoroutine(System.Action action)
    {
        yield return new WaitForSeconds(1f);
        action();
    }

    public virtual void _Reset() {}
}

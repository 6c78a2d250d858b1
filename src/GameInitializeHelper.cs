using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the startup entries in order (Init, Start, wait for IsDone, next) and the coroutines the
/// entries ask for.
/// </summary>
public class GameInitializeHelper : MonoBehaviour
{
    public Coroutine _Coroutine(IEnumerator routine)
    {
        return StartCoroutine(routine);
    }

    public void Run(GameInitializeEntryBase first, InitializeProgressUIDelegate progress, Action<GameInitializeEntryBase> onEntryStart, Action onFinish)
    {
        StartCoroutine(RunEntries(first, progress, onEntryStart, onFinish));
    }

    private IEnumerator RunEntries(GameInitializeEntryBase first, InitializeProgressUIDelegate progress, Action<GameInitializeEntryBase> onEntryStart, Action onFinish)
    {
        for (var entry = first; entry != null; entry = entry.nextEntry)
        {
            entry.Init(this, progress);
            onEntryStart(entry);
            entry.Start();

            while (!entry.IsDone())
            {
                yield return null;
            }
        }

        onFinish();
    }
}

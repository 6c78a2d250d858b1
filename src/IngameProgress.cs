using System;
using UnityEngine;

/// <summary>
/// Ticks every in-game observer (item skill timers) once per frame with the frame's delta time.
/// </summary>
public class IngameProgress : SingletonMonoBehaviour<IngameProgress>
{
    public event Action<float> UpdateObservers;

    private void Update()
    {
        if (UpdateObservers != null)
        {
            UpdateObservers(Time.deltaTime);
        }
    }
}

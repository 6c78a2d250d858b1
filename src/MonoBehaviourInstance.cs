using UnityEngine;

/// <summary>
/// Keeps the last awakened component of T as Instance (also reachable as inst).
/// </summary>
public class MonoBehaviourInstance<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    public static T inst
    {
        get { return Instance; }
    }

    void Awake()
    {
        Instance = this as T;
        _Awake();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    protected virtual void _Awake()
    {
    }
}

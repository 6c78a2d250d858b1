/*
 * A second copy that wakes destroys only its own component, so the first stays the instance.
 * Subclasses set up in OnAwakeSingleton, which only the kept copy runs. When the instance is
 * destroyed, OnDestroySingleton runs before the slot clears, and the next read finds or makes
 * another.
 */
using UnityEngine;

/// <summary>
/// One live component per type; Instance finds it in the scene or creates an object holding it.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }

            if (instance == null)
            {
                // AddComponent runs Awake at once, so the new object's OnAwakeSingleton has run
                // before Instance returns.
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }

            return instance;
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }

        instance = this as T;
        OnAwakeSingleton();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            OnDestroySingleton();
            instance = null;
        }
    }

    protected virtual void OnAwakeSingleton()
    {
    }

    protected virtual void OnDestroySingleton()
    {
    }
}

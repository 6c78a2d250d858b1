// Stands in for the Unity engine: UnityEngine.Events (the UnityAction delegate).
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

// Stands in for the Unity engine: Component and Behaviour (what is attached to a GameObject).
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            gameObject.SendMessage(methodName);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledState = true;

        public bool enabled
        {
            get { return enabledState; }
            set
            {
                if (enabledState == value)
                    return;
                // A destroyed behaviour still takes the new value here, whereas in Unity setting
                // enabled on a destroyed object throws.
                enabledState = value;
                if (this is MonoBehaviour mb && !destroyed)
                    mb.Sync(gameObject.Live);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledState && !destroyed && gameObject.activeInHierarchy; }
        }
    }
}

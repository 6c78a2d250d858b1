// Stands in for the Unity engine: GameObject (components, activity, lookup by name, SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeState = true;
        internal bool placeholder;
        internal bool asset;
        internal bool keepOnLoad;
        private readonly Transform mTransform;

        public GameObject(string name)
        {
            this.name = name;
            mTransform = new Transform { gameObject = this };
            components.Add(mTransform);
            EngineHost.objects.Add(this);
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeState; }
        }

        public bool activeInHierarchy
        {
            get { return activeState && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); }
        }

        internal bool InScene
        {
            get { return !destroyed && !mTransform.root.gameObject.asset; }
        }

        internal bool Live
        {
            get { return InScene && activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (activeState == value)
                return;
            activeState = value;
            Sync();
        }

        internal void Sync()
        {
            bool live = Live;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                    mb.Sync(live);
            }
            foreach (Transform child in mTransform.children.ToArray())
                child.gameObject.Sync();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineHost.behaviours.Add(mb);
                mb.Sync(Live);
            }
            return c;
        }

        internal static bool CanAdd(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Transform) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && !t.ContainsGenericParameters;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component found = components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
            // With the placeholder flag set, a missing component of an addable type is created and
            // returned; Unity's GetComponent never adds a component and gives null instead.
            if (found == null && placeholder && CanAdd(type))
                found = AddComponent(type);
            return found;
        }

        internal Component[] GetComponents(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component found = InChildren(type, includeInactive).FirstOrDefault();
            // The same placeholder rule applies here, adding the component to this object itself
            // rather than to a child; Unity never adds one.
            if (found == null && placeholder && CanAdd(type))
                found = AddComponent(type);
            return found;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        private IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                yield break;
            foreach (Component c in GetComponents(type))
                yield return c;
            foreach (Transform child in mTransform.children.ToArray())
                foreach (Component c in child.gameObject.InChildren(type, includeInactive))
                    yield return c;
        }

        public void SendMessage(string methodName)
        {
            Send(methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Send(methodName, null, false, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Send(methodName, value, true, options);
        }

        private void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            bool any = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                    any |= EngineHost.Send(mb, methodName, value, hasValue);
            }
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // Only an exact name match counts; Unity's Find also accepts a path such as
            // Parent/Child, which here is compared as a plain name.
            return EngineHost.objects.FirstOrDefault(go => go.name == name && go.InScene && go.activeInHierarchy);
        }
    }
}

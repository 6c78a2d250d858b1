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

        public GameObject() : this("New Game Object")
        {
        }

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
            get { return !destroyed && activeState && (mTransform.parent == null ? !asset : mTransform.parent.gameObject.Live); }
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
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null)
                        AddComponent(t);
                }
            }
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

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component found = InChildren(type, includeInactive).FirstOrDefault();
            if (found == null && placeholder && CanAdd(type))
                found = AddComponent(type);
            return found;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return InChildren(type, includeInactive).ToArray();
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

        public void SendMessage(string methodName, object value)
        {
            Send(methodName, value, true, SendMessageOptions.RequireReceiver);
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
            string[] parts = name.Split('/');
            bool fromRoot = name.StartsWith("/");
            string first = parts.FirstOrDefault(p => p.Length > 0);
            string[] rest = parts.Where(p => p.Length > 0).Skip(1).ToArray();
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (go.name != first || !go.InScene || !go.activeInHierarchy || (fromRoot && go.transform.parent != null))
                    continue;
                Transform t = go.transform;
                foreach (string p in rest)
                {
                    t = t.children.FirstOrDefault(c => c.name == p && c.gameObject.activeInHierarchy);
                    if (t == null)
                        break;
                }
                if (t != null)
                    return t.gameObject;
            }
            return null;
        }
    }
}

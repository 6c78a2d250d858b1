// Stands in for the Unity engine: MonoBehaviour (messages by reflection, coroutines, Invoke).
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, on;

        // Brings Awake/OnEnable/OnDisable in line with the object's activity and this behaviour's enabled flag.
        internal void Sync(bool live)
        {
            if (live && !awoken)
            {
                awoken = true;
                EngineHost.Send(this, "Awake", null, false);
                live = gameObject.Live && !destroyed;
            }
            bool want = live && enabledState && !destroyed;
            if (want && !on)
            {
                on = true;
                EngineHost.Send(this, "OnEnable", null, false);
            }
            else if (!want && on)
            {
                on = false;
                EngineHost.Send(this, "OnDisable", null, false);
            }
            if (!live)
                EngineHost.routines.RemoveAll(r => ReferenceEquals(r.owner, this) && r.Stop());
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            EngineHost.Method m = EngineHost.FindMethod(GetType(), methodName);
            bool withValue = m.m1 != null && (value != null || m.m0 == null);
            object r = withValue ? m.m1.Invoke(this, new[] { value }) : m.m0?.Invoke(this, null);
            if (r is IEnumerator e)
                return EngineHost.StartCoroutine(this, e, methodName);
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        public void StopCoroutine(string methodName)
        {
            EngineHost.routines.RemoveAll(r => ReferenceEquals(r.owner, this) && r.methodName == methodName && r.Stop());
        }

        public void StopAllCoroutines()
        {
            EngineHost.routines.RemoveAll(r => ReferenceEquals(r.owner, this) && r.Stop());
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, name = methodName, at = Time.timeD + time, rate = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, name = methodName, at = Time.timeD + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.name == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return EngineHost.invokes.Any(i => ReferenceEquals(i.owner, this) && i.name == methodName);
        }
    }
}

// Stands in for the Unity engine's player loop: the host side (not Unity API) that runs frames for the example and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's player loop, which runs by itself, a frame happens only when RunFrame is
    /// called, and a frame has no FixedUpdate, physics or rendering step.
    /// </summary>
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;

        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string name;
            internal double at;
            internal float rate;
        }

        internal sealed class Method
        {
            internal MethodInfo m0, m1;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        internal static readonly List<Action> endOfFrame = new List<Action>();
        internal static bool inFrame;
        internal static int mainThread;
        private static readonly List<Action> posted = new List<Action>();
        private static readonly Dictionary<(Type, string), Method> methods = new Dictionary<(Type, string), Method>();

        // Runs one frame: posted work, Start, Update, invokes and coroutines, LateUpdate, end-of-frame coroutines,
        // then pending destroys and scene loads. Time moves on by FrameTime (scaled by Time.timeScale).
        public static void RunFrame()
        {
            if (inFrame)
                throw new InvalidOperationException("RunFrame called from inside a frame.");
            mainThread = Environment.CurrentManagedThreadId;
            inFrame = true;
            try
            {
                Time.Advance();
                Input.BeginFrame();
                Action[] work;
                lock (posted)
                {
                    work = posted.ToArray();
                    posted.Clear();
                }
                foreach (Action a in work)
                    Safely(a);
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (b.on && !b.started && !b.destroyed)
                    {
                        b.started = true;
                        Send(b, "Start", null, false);
                    }
                }
                Each("Update");
                foreach (Invocation i in invokes.ToArray())
                {
                    if (i.owner.destroyed)
                        invokes.Remove(i);
                    else if (Time.timeD >= i.at && invokes.Contains(i))
                    {
                        if (i.rate > 0)
                            i.at += i.rate;
                        else
                            invokes.Remove(i);
                        if (!Send(i.owner, i.name, null, false))
                            Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                    }
                }
                RunRoutines(false);
                Each("LateUpdate");
                RunRoutines(true);
                Action[] late = endOfFrame.ToArray();
                endOfFrame.Clear();
                foreach (Action a in late)
                    Safely(a);
                KeyValuePair<Object, double>[] due = doomed.Where(d => d.Value <= Time.timeD).ToArray();
                doomed.RemoveAll(d => d.Value <= Time.timeD);
                foreach (KeyValuePair<Object, double> d in due)
                    Kill(d.Key);
            }
            finally
            {
                inFrame = false;
                Input.EndFrame();
            }
        }

        // Runs frames until done() is true (checked before each frame) or the real-time timeout passes.
        public static bool RunUntil(Func<bool> done, float realSecondsTimeout = 30f)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed.TotalSeconds > realSecondsTimeout)
                    return false;
                RunFrame();
                Thread.Sleep(1);
            }
            return true;
        }

        // Hands work to the frame loop from any thread; it runs at the start of the next frame.
        public static void Post(Action action)
        {
            lock (posted)
                posted.Add(action);
        }

        // Simulates a key press seen by Input.GetKeyDown during the next frame.
        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        // Sends OnApplicationPause(paused) to every active behaviour, as the player does when the app goes to the background.
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.on && !b.destroyed)
                    Send(b, "OnApplicationPause", paused, true);
            }
        }

        // Destroys every object (objects made while they are destroyed too, without messages), drops coroutines, invokes and posted work, and resets time, scene, input, loaded assets and
        // the in-memory PlayerPrefs (read again from their file).
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToArray())
                Kill(go);
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            endOfFrame.Clear();
            lock (posted)
                posted.Clear();
            inFrame = false;
            mainThread = 0;
            Time.ResetTime();
            Input.EndFrame();
            Resources.Clear();
            PlayerPrefs.Forget();
            AssetBundle.loaded.Clear();
            SceneManager.ResetScenes();
            Application.ResetEvents();
        }

        internal static void Safely(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Runs a deferred effect at the end of the current frame, or now when no frame is running.
        internal static void AtEndOfFrame(Action a)
        {
            if (inFrame)
                endOfFrame.Add(a);
            else
                a();
        }

        private static void Each(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.on && b.started && !b.destroyed)
                    Send(b, message, null, false);
            }
        }

        private static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine r in routines.ToArray())
            {
                if (!r.done && r.Ready(endOfFrame))
                    r.Step();
            }
            routines.RemoveAll(r => r.done);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!owner.gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            routines.Add(c);
            c.Step();
            if (c.done)
                routines.Remove(c);
            return c;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null)
                return;
            if (t <= 0f && !inFrame)
                Kill(obj);
            else
                doomed.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
        }

        internal static void Kill(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
            {
                go.transform.parentT?.children.Remove(go.transform);
                KillTree(go);
            }
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                KillComponent(c);
                c.gameObject.components.RemoveAll(x => ReferenceEquals(x, c));
            }
            else
                obj.destroyed = true;
        }

        private static void KillTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                KillTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
                KillComponent(c);
            objects.Remove(go);
            go.destroyed = true;
        }

        private static void KillComponent(Component c)
        {
            if (c is MonoBehaviour mb && !mb.destroyed)
            {
                if (mb.on)
                {
                    mb.on = false;
                    Send(mb, "OnDisable", null, false);
                }
                if (mb.awoken)
                    Send(mb, "OnDestroy", null, false);
                routines.RemoveAll(r => ReferenceEquals(r.owner, mb) && r.Stop());
                invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // The method a message name reaches on a type: the most derived one, private ones too, with 0 or 1 parameter.
        internal static Method FindMethod(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out Method found))
                    return found;
                var m = new Method();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (mi.Name != name || mi.IsGenericMethodDefinition)
                            continue;
                        int n = mi.GetParameters().Length;
                        if (n == 0 && m.m0 == null)
                            m.m0 = mi;
                        else if (n == 1 && m.m1 == null)
                            m.m1 = mi;
                    }
                }
                methods[(type, name)] = m;
                return m;
            }
        }

        // Calls a message by name (as SendMessage and the lifecycle do); a returned IEnumerator runs as a coroutine.
        internal static bool Send(MonoBehaviour target, string name, object arg, bool hasArg)
        {
            Method m = FindMethod(target.GetType(), name);
            MethodInfo mi;
            if (hasArg)
                mi = m.m1 != null && Fits(m.m1, arg) ? m.m1 : m.m0;
            else
                mi = m.m0 ?? (m.m1 != null && Fits(m.m1, null) ? m.m1 : null);
            if (mi == null)
                return false;
            object r;
            try
            {
                r = mi.Invoke(target, mi == m.m1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return true;
            }
            // Any message method returning IEnumerator, Update included, becomes a coroutine here,
            // whereas Unity rejects Update as a coroutine with a script error.
            if (r is IEnumerator routine && !target.destroyed && target.gameObject.Live)
                target.StartCoroutine(routine);
            return true;
        }

        private static bool Fits(MethodInfo mi, object arg)
        {
            Type p = mi.GetParameters()[0].ParameterType;
            return arg == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsInstanceOfType(arg);
        }
    }
}

// Stands in for the Unity engine: coroutines and the things a coroutine can yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal bool done;
        // A stopped coroutine never ends for the one waiting on it, as in Unity.
        private bool stopped;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object wait;
        private int waitFrame;
        private double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(root);
        }

        internal bool Stop()
        {
            done = stopped = true;
            return true;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (endOfFrame)
                return wait is WaitForEndOfFrame && Time.frameCount >= waitFrame;
            if (wait is WaitForEndOfFrame)
                return false;
            if (wait is Coroutine c)
                return c.done && !c.stopped;
            if (wait is AsyncOperation op)
                return op.isDone;
            if (wait is WaitForSeconds)
                return Time.frameCount > waitFrame && Time.timeD >= until;
            return Time.frameCount > waitFrame;
        }

        // Runs the routine (and any IEnumerator it yields, nested) until it yields something to wait for or ends.
        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = y;
                waitFrame = Time.frameCount;
                if (y is WaitForSeconds w)
                    until = Time.timeD + w.seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Only isDone and allowSceneActivation are here, whereas Unity's AsyncOperation also has
    /// progress, priority and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone
        {
            get { return done; }
        }

        public bool allowSceneActivation { get; set; } = true;
    }
}

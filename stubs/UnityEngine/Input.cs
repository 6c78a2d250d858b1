// Stands in for the Unity engine: Input (keys pressed by the host through EngineHost.PressKey) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>
        /// Reports only keys queued through Press, never the real keyboard as Unity does.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void Press(KeyCode key)
        {
            lock (pending)
                pending.Add(key);
        }

        internal static void BeginFrame()
        {
            lock (pending)
            {
                down.UnionWith(pending);
                pending.Clear();
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
        }
    }
}

// Stands in for the Unity engine: Time, moved on by a fixed step each frame by EngineHost (realtimeSinceStartup is wall-clock).
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;
        private static readonly Stopwatch real = Stopwatch.StartNew();

        public static float timeScale = 1f;

        public static int frameCount { get; private set; }
        public static float time => (float)timeD;
        public static float deltaTime => EngineHost.FrameTime * timeScale;
        public static float realtimeSinceStartup => (float)real.Elapsed.TotalSeconds;

        internal static void Advance()
        {
            frameCount++;
            timeD += EngineHost.FrameTime * timeScale;
        }

        internal static void ResetTime()
        {
            frameCount = 0;
            timeD = 0;
            timeScale = 1f;
            real.Restart();
        }
    }
}

// Stands in for the engine's UnityEngine.Time: game time advances a fixed 1/30 s a frame (scaled by timeScale);
// realtimeSinceStartup follows the real clock but never falls behind the unscaled frame clock.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; }
        public static float timeScale { get; set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return Math.Max((float)clock.Elapsed.TotalSeconds, unscaledTime); } }

        static Time() { timeScale = 1f; fixedDeltaTime = 0.02f; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }
}

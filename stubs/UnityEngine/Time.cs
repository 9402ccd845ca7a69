// Stand-in for UnityEngine.Time (Unity engine): the game clock, advanced by EngineLoop's frames.
using System.Diagnostics;

namespace UnityEngine
{
    /// <summary>
    /// A game clock: each BeginFrame counts a frame and adds the capped, scaled delta to time, each
    /// fixed step adds fixedDeltaTime to fixedTime, and Reset zeroes all and restores timeScale to
    /// 1.
    /// </summary>
    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        static float s_DeltaTime;
        static bool s_InFixedStep;

        // Inside FixedUpdate, the fixed step, as in Unity.
        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

        // A frame longer than maximumDeltaTime counts as maximumDeltaTime.
        internal static void BeginFrame(float delta)
        {
            frameCount++;
            unscaledDeltaTime = delta;
            unscaledTime += delta;
            s_DeltaTime = Mathf.Min(delta, maximumDeltaTime) * timeScale;
            time += s_DeltaTime;
        }

        internal static void BeginFixedStep() { fixedTime += fixedDeltaTime; s_InFixedStep = true; }
        internal static void EndFixedStep() { s_InFixedStep = false; }

        internal static void Reset()
        {
            s_InFixedStep = false;
            time = s_DeltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}

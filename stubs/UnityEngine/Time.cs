// Stand-in for UnityEngine.Time: the clocks follow the frames that Engine.Frame runs (realtime too).
namespace UnityEngine
{
    public static class Time
    {
        internal static double scaled, unscaled;
        internal static int frame;

        /// <summary>Scales deltaTime, time, WaitForSeconds and Invoke; the unscaled clocks ignore it.</summary>
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)scaled; } }
        public static float unscaledTime { get { return (float)unscaled; } }
        public static float realtimeSinceStartup { get { return (float)unscaled; } }
        public static int frameCount { get { return frame; } }

        internal static void Advance(float delta)
        {
            unscaledDeltaTime = delta;
            deltaTime = delta * timeScale;
            scaled += deltaTime;
            unscaled += delta;
            frame++;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            scaled = unscaled = 0;
            frame = 0;
        }
    }
}

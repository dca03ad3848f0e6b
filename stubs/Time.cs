// Stand-in for Unity's Time: a simulated clock advanced by Engine.Step, never the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static double unscaledNow;
        internal static int frameCount;

        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 here; in Unity, fixedDeltaTime can also be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1;
        public static float unscaledTime => (float)unscaledNow;
        public static float realtimeSinceStartup => (float)unscaledNow;

        internal static void Reset()
        {
            now = 0;
            unscaledNow = 0;
            frameCount = 0;
            deltaTime = 0;
            timeScale = 1;
        }
    }
}

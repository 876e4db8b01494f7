// Stand-in for the Unity engine's Time: advanced by the stand-in's fixed-step frame loop, never by
// the wall clock, so a run is repeatable.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            unscaledDeltaTime = step;
            time += deltaTime;
            realtimeSinceStartup += step;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            time = 0f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            realtimeSinceStartup = 0f;
        }
    }
}

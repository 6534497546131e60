// Stand-in for the Unity engine's Time (Unity cannot be had here): the engine loop (EngineLoop)
// advances it; game time is scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeValue;

        /// <summary>
        /// Game (scaled) seconds since the start; inside a fixed step, the time of that step.
        /// </summary>
        public static float time
        {
            get { return (float)timeValue; }
        }

        /// <summary>
        /// Game seconds of this frame; inside a fixed step, fixedDeltaTime.
        /// </summary>
        public static float deltaTime { get; internal set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;
    }
}

using System;

namespace IXNETEC
{
    /// <summary>
    /// The game's clock in seconds. It goes on across sessions: the time saved at sign-out plus
    /// the time away, then the engine time that has passed since.
    /// </summary>
    public static class GameTime
    {
        private static float _calculatedGameTime, _calculatedAtTime;

        /// <summary>
        /// Engine time (scaled), set each frame by GameTimeManager.
        /// </summary>
        public static float Time { get; set; }

        public static float TimeScale { get; set; }

        public static float CurrentGameTime
        {
            get { return _calculatedGameTime + (Time - _calculatedAtTime); }
        }

        /// <summary>
        /// Restarts the clock from the game time saved at sign-out plus the time away until now.
        /// </summary>
        public static void Calculate(float gameTime, DateTime signOutTime, DateTime now)
        {
            _calculatedGameTime = gameTime + (float)Math.Max(0d, (now - signOutTime).TotalSeconds);
            Time = UnityEngine.Time.time;
            _calculatedAtTime = Time;
        }
    }
}

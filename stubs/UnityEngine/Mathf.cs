// Stand-in for the Unity engine's Mathf and Random (Unity cannot be had here).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Min(float a, float b)
        {
            return Math.Min(a, b);
        }

        public static float Max(float a, float b)
        {
            return Math.Max(a, b);
        }

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Atan2(float y, float x)
        {
            return (float)Math.Atan2(y, x);
        }

        /// <summary>
        /// Halves go to the even number, as in Unity.
        /// </summary>
        public static float Round(float f)
        {
            return (float)Math.Round(f);
        }
    }

    /// <summary>
    /// One shared generator; setting seed restarts it.
    /// </summary>
    public static class Random
    {
        private static int _seed = Environment.TickCount;
        private static System.Random _random = new System.Random(_seed);

        public static int seed
        {
            get { return _seed; }
            set { _seed = value; _random = new System.Random(value); }
        }

        /// <summary>
        /// 0 to 1.
        /// </summary>
        public static float value
        {
            get { return (float)_random.NextDouble(); }
        }

        /// <summary>
        /// min included, max excluded; min when the range is empty.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max > min ? _random.Next(min, max) : min;
        }

        /// <summary>
        /// min to max, both included.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}

// Stand-in for the Unity engine's Input (Unity cannot be had here): no touch screen; a key
// release comes from SimulateKeyUp (the start's terminal) and counts during the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> _pending = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _released = new HashSet<KeyCode>();

        /// <summary>
        /// No screen is touched here.
        /// </summary>
        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentOutOfRangeException("index", "Index out of bounds: no touches.");
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _released.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _released.Contains(key);
        }

        /// <summary>
        /// The key was pressed and released: GetKeyUp and GetKeyDown answer true during the next
        /// frame only. May be called from another thread.
        /// </summary>
        public static void SimulateKeyUp(KeyCode key)
        {
            lock (_pending)
                _pending.Add(key);
        }

        internal static void BeginFrame()
        {
            lock (_pending)
            {
                _released.UnionWith(_pending);
                _pending.Clear();
            }
        }

        internal static void EndFrame()
        {
            _released.Clear();
        }

        internal static void Clear()
        {
            lock (_pending)
                _pending.Clear();
            _released.Clear();
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        Escape = 27
    }
}

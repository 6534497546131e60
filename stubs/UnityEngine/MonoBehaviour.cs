// Stand-in for the Unity engine's MonoBehaviour, coroutines and yield instructions (Unity cannot
// be had here). The engine loop (EngineLoop) calls the messages and resumes the coroutines.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// A scripted component: its Awake, Start, Update … are found by name (EngineLoop).
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awake;
        internal bool onEnableCalled;
        internal bool started;

        /// <summary>
        /// Runs the routine up to its first yield now, the rest on later frames. On an inactive
        /// object it is refused, as in Unity.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }

            var coroutine = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(coroutine);
            EngineLoop.Resume(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Starts the coroutine method of that name, giving it value.
        /// </summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = EngineLoop.FindMethod(GetType(), methodName);
            var args = method.GetParameters().Length == 0 ? null : new[] { value };
            return StartCoroutine((IEnumerator)method.Invoke(this, args));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in EngineLoop.coroutines)
                if (coroutine.owner == this)
                    coroutine.done = true;
        }

        /// <summary>
        /// Calls the method of that name after time seconds of game time.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0f);
        }

        /// <summary>
        /// Calls the method after time seconds, then every repeatRate seconds (none when 0).
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, methodName = methodName, time = Time.timeValue + time, repeatRate = repeatRate });
        }

        /// <summary>
        /// Cancels the pending calls of that method, or of every method when none is named.
        /// </summary>
        public void CancelInvoke(string methodName = null)
        {
            EngineLoop.invokes.RemoveAll(i => i.owner == this && (methodName == null || i.methodName == methodName));
        }

        public bool IsInvoking(string methodName)
        {
            return EngineLoop.invokes.Exists(i => i.owner == this && i.methodName == methodName);
        }
    }

    /// <summary>
    /// What a coroutine may yield to wait for something.
    /// </summary>
    public class YieldInstruction
    {
    }

    /// <summary>
    /// Waits that many seconds of game (scaled) time.
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Waits for the next fixed step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine; yielding it waits until it ends.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal Coroutine waitFor;
        internal bool waitFixed;
        internal long resumeFixedStep;
        internal long resumeFrame;
        internal double resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }
}

// Stand-in for the Unity engine's player loop (Unity cannot be had here). The start and the tests
// drive it: each Step is one frame. Messages (Awake, Start, Update, …) are found by name, private
// and inherited ones too; an exception thrown from one of them, a coroutine, an Invoke or a tween
// callback is logged with Debug.LogException and the loop goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop: Step runs one frame, Run runs frames for a span of time.
    /// </summary>
    public static class EngineLoop
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double time;
            internal float repeatRate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static bool loadLevelPending;

        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static long _frame;
        private static long _fixedSteps;
        private static double _fixedTime;

        /// <summary>
        /// Set by Application.Quit(); Run stops on it.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// One frame of deltaTime real seconds: the fixed steps that fall due (FixedUpdate, then
        /// the coroutines waiting for it), Start for new behaviours, Update, the coroutines and
        /// Invokes that are due, the tweens, LateUpdate, the destroys, then a pending LoadLevel.
        /// </summary>
        public static void Step(float deltaTime)
        {
            _frame++;
            Input.BeginFrame();
            var frameTime = Time.timeValue + deltaTime * Time.timeScale;

            StartNew();
            while (_fixedTime + Time.fixedDeltaTime <= frameTime)
            {
                _fixedTime += Time.fixedDeltaTime;
                _fixedSteps++;
                Time.timeValue = _fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendToStarted("FixedUpdate");
                foreach (var coroutine in coroutines.ToArray())
                    if (!coroutine.done && coroutine.waitFixed && _fixedSteps >= coroutine.resumeFixedStep)
                        Resume(coroutine);
            }

            Time.timeValue = frameTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            StartNew();
            SendToStarted("Update");
            foreach (var coroutine in coroutines.ToArray())
                if (!coroutine.done && !coroutine.waitFixed && (coroutine.waitFor == null || coroutine.waitFor.done)
                    && _frame >= coroutine.resumeFrame && Time.timeValue >= coroutine.resumeTime)
                    Resume(coroutine);
            coroutines.RemoveAll(c => c.done);
            RunInvokes();
            DG.Tweening.DOTween.Update(Time.deltaTime);
            SendToStarted("LateUpdate");

            while (pendingDestroys.Count > 0)
            {
                var batch = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (var obj in batch)
                    DestroyNow(obj);
            }
            Input.EndFrame();

            if (loadLevelPending)
            {
                loadLevelPending = false;
                DestroyAll();
                if (Application.SceneLoader != null)
                    Application.SceneLoader();
            }
        }

        /// <summary>
        /// Steps frames of 1/targetFrameRate (30 when unset) until seconds have passed or
        /// Application.Quit() was called; seconds &lt;= 0 runs until quit. realTime keeps real pace.
        /// </summary>
        public static void Run(float seconds, bool realTime)
        {
            var clock = Stopwatch.StartNew();
            var passed = 0.0;
            while (!QuitRequested && (seconds <= 0f || passed < seconds - 1e-6))
            {
                var frame = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
                Step(frame);
                passed += frame;
                var ahead = passed - clock.Elapsed.TotalSeconds;
                if (realTime && ahead > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
        }

        /// <summary>
        /// Sends OnApplicationPause(pause), as when the app goes to the background and back.
        /// </summary>
        public static void Pause(bool pause)
        {
            SendToAll("OnApplicationPause", new object[] { pause });
        }

        /// <summary>
        /// Destroys every object at once, kills the tweens, clears the input, the quit flag and the
        /// time, and restarts Random from a fixed seed: a test can start a fresh game in the same
        /// process, and it plays the same way each time.
        /// </summary>
        public static void Reset()
        {
            pendingDestroys.Clear();
            DestroyAll();
            coroutines.Clear();
            invokes.Clear();
            loadLevelPending = false;
            DG.Tweening.DOTween.Clear();
            Input.Clear();
            QuitRequested = false;
            Time.timeValue = 0;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
            _fixedTime = 0;
            _frame = 0;
            _fixedSteps = 0;
            Random.seed = 0;
        }

        internal static void SendToAll(string message, object[] args)
        {
            foreach (var behaviour in behaviours.ToArray())
                if (behaviour.awake && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                    Send(behaviour, message, args);
        }

        /// <summary>
        /// Runs the routine to its next yield and works out what it waits for.
        /// </summary>
        internal static void Resume(Coroutine coroutine)
        {
            coroutine.waitFor = null;
            coroutine.waitFixed = false;
            try
            {
                if (!coroutine.routine.MoveNext())
                    coroutine.done = true;
            }
            catch (Exception e)
            {
                coroutine.done = true;
                Debug.LogException(e);
            }
            if (coroutine.done)
                return;

            var yielded = coroutine.routine.Current;
            coroutine.resumeFrame = _frame + 1;
            coroutine.resumeTime = 0;
            if (yielded is WaitForSeconds)
                coroutine.resumeTime = Time.timeValue + ((WaitForSeconds)yielded).seconds;
            else if (yielded is WaitForFixedUpdate)
            {
                coroutine.waitFixed = true;
                coroutine.resumeFixedStep = _fixedSteps + 1;
            }
            else if (yielded is Coroutine)
                coroutine.waitFor = (Coroutine)yielded;
            else if (yielded is IEnumerator)
                coroutine.waitFor = coroutine.owner.StartCoroutine((IEnumerator)yielded);
        }

        /// <summary>
        /// Awake the first time, then OnEnable where the behaviour is enabled and still active.
        /// </summary>
        internal static void Wake(MonoBehaviour behaviour)
        {
            if (behaviour == null)
                return;
            if (!behaviour.awake)
            {
                behaviour.awake = true;
                Send(behaviour, "Awake", null);
            }
            if (behaviour.enabled && !behaviour.onEnableCalled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.onEnableCalled = true;
                Send(behaviour, "OnEnable", null);
            }
        }

        internal static void SetEnabled(MonoBehaviour behaviour, bool enabled)
        {
            if (enabled)
                Wake(behaviour);
            else
                Disable(behaviour);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (var component in go.components.ToArray())
            {
                var behaviour = component as MonoBehaviour;
                if (behaviour == null)
                    continue;
                if (active)
                    Wake(behaviour);
                else
                {
                    Disable(behaviour);
                    behaviour.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    ActivationChanged(child.gameObject, active);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!_methods.TryGetValue(type, out byName))
                _methods[type] = byName = new Dictionary<string, MethodInfo>();

            MethodInfo method;
            if (!byName.TryGetValue(name, out method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                    foreach (var candidate in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (candidate.Name == name && method == null)
                            method = candidate;
                byName[name] = method;
            }
            return method;
        }

        private static void Send(MonoBehaviour behaviour, string message, object[] args)
        {
            var method = FindMethod(behaviour.GetType(), message);
            if (method != null)
                Call(behaviour, method, args);
        }

        private static void Call(MonoBehaviour behaviour, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static bool IsLive(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static void StartNew()
        {
            foreach (var behaviour in behaviours.ToArray())
                if (!behaviour.started && behaviour.awake && IsLive(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start", null);
                }
        }

        private static void SendToStarted(string message)
        {
            foreach (var behaviour in behaviours.ToArray())
                if (behaviour.started && IsLive(behaviour))
                    Send(behaviour, message, null);
        }

        private static void RunInvokes()
        {
            foreach (var invocation in invokes.ToArray())
            {
                if (invocation.time > Time.timeValue || !invokes.Contains(invocation))
                    continue;
                if (invocation.repeatRate > 0f)
                    invocation.time += invocation.repeatRate;
                else
                    invokes.Remove(invocation);

                var method = FindMethod(invocation.owner.GetType(), invocation.methodName);
                if (method == null)
                    Debug.LogError("Trying to Invoke method: " + invocation.owner.GetType().Name + "." + invocation.methodName + " couldn't be called.");
                else
                    Call(invocation.owner, method, null);
            }
        }

        private static void Disable(MonoBehaviour behaviour)
        {
            if (behaviour.onEnableCalled)
            {
                behaviour.onEnableCalled = false;
                Send(behaviour, "OnDisable", null);
            }
        }

        /// <summary>
        /// A game object goes with its children; a behaviour gets OnDisable and, if it woke,
        /// OnDestroy; its coroutines and Invokes stop.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;

            var go = obj as GameObject;
            if (go == null)
            {
                DestroyComponent((Component)obj);
                return;
            }

            foreach (Transform child in go.transform)
                DestroyNow(child.gameObject);
            foreach (var component in go.components.ToArray())
                DestroyComponent(component);
            go.transform.DetachFromParent();
            objects.Remove(go);
            go.destroyed = true;
        }

        private static void DestroyComponent(Component component)
        {
            if (component.destroyed)
                return;

            var behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                Disable(behaviour);
                if (behaviour.awake)
                    Send(behaviour, "OnDestroy", null);
                behaviour.StopAllCoroutines();
                behaviour.CancelInvoke();
                behaviours.Remove(behaviour);
            }
            if (!(component is Transform))
                component.gameObject.components.Remove(component);
            component.destroyed = true;
        }

        private static void DestroyAll()
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go);
        }
    }
}

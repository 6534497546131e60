// Stand-in for DOTween, the tweening library (not available here): a tween keeps its target, end
// value, duration, delay, ease, loops and callback; the engine loop (UnityEngine.EngineLoop) moves
// it each frame in game time and, when its time is up, sets the end value and runs OnComplete.
// Nothing completes inside the call that creates it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear,
        OutBack,
        OutBounce
    }

    public enum LoopType
    {
        Yoyo,
        Incremental
    }

    /// <summary>
    /// Something that plays over time: a Tweener or a Sequence.
    /// </summary>
    public abstract class Tween
    {
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease? ease;
        internal float overshoot = 1.70158f;
        internal TweenCallback onComplete;
        internal bool killed;
        private float _elapsed;

        /// <summary>
        /// One loop, without the delay.
        /// </summary>
        internal abstract float Length { get; }

        /// <summary>
        /// Shows the tween at time t into its loops (after the delay).
        /// </summary>
        internal abstract void Render(float t);

        internal void Update(float deltaTime)
        {
            _elapsed += deltaTime;
            Goto(_elapsed);
        }

        /// <summary>
        /// Brings the tween to elapsed seconds from its start; at its end it sets the end value,
        /// dies and runs OnComplete. Loops of -1 never end.
        /// </summary>
        internal void Goto(float elapsed)
        {
            var t = elapsed - delay;
            if (killed || t < 0f)
                return;

            var end = loops < 0 ? float.PositiveInfinity : Length * loops;
            Render(Math.Min(t, end));
            if (t >= end)
            {
                killed = true;
                if (onComplete != null)
                    onComplete();
            }
        }

        /// <summary>
        /// The eased share 0..1 of a loop; unset is DOTween's default, OutQuad.
        /// </summary>
        internal float Eased(float p)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.OutBack:
                    p -= 1f;
                    return p * p * ((overshoot + 1f) * p + overshoot) + 1f;
                case Ease.OutBounce:
                    if (p < 1f / 2.75f)
                        return 7.5625f * p * p;
                    if (p < 2f / 2.75f)
                        return 7.5625f * (p -= 1.5f / 2.75f) * p + 0.75f;
                    if (p < 2.5f / 2.75f)
                        return 7.5625f * (p -= 2.25f / 2.75f) * p + 0.9375f;
                    return 7.5625f * (p -= 2.625f / 2.75f) * p + 0.984375f;
                default:
                    return -p * (p - 2f);
            }
        }
    }

    /// <summary>
    /// Moves one value from where it is when it starts (after the delay) to its end value.
    /// </summary>
    public class Tweener : Tween
    {
        internal object target;
        private readonly float _duration;
        private readonly Action _begin;
        private readonly Action<float> _setAt;
        private bool _begun;

        /// <summary>
        /// begin reads the start value; setAt sets the value at a share of the way (past 1 for
        /// incremental loops).
        /// </summary>
        internal Tweener(object target, float duration, Action begin, Action<float> setAt)
        {
            this.target = target;
            _duration = duration;
            _begin = begin;
            _setAt = setAt;
            DOTween.tweens.Add(this);
        }

        internal override float Length
        {
            get { return _duration; }
        }

        internal override void Render(float t)
        {
            if (!_begun)
            {
                _begun = true;
                _begin();
            }

            var loop = _duration > 0f ? (int)(t / _duration) : 0;
            if (loops >= 0 && loop >= loops)
                loop = loops - 1;
            var p = _duration > 0f ? Math.Min(1f, (t - loop * _duration) / _duration) : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                p = 1f - p;
            _setAt(loopType == LoopType.Incremental ? loop + Eased(p) : Eased(p));
        }
    }

    /// <summary>
    /// Parts played one after the other.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<float> _starts = new List<float>();
        private readonly List<Tween> _tweens = new List<Tween>();
        private readonly List<TweenCallback> _callbacks = new List<TweenCallback>();
        private float _length;

        internal Sequence()
        {
            DOTween.tweens.Add(this);
        }

        internal override float Length
        {
            get { return _length; }
        }

        /// <summary>
        /// The tween (which now plays only as part of this) or the callback starts at the end of
        /// what is there; interval only lengthens it.
        /// </summary>
        internal void Add(Tween tween, TweenCallback callback, float interval)
        {
            if (tween != null)
                DOTween.tweens.Remove(tween);
            _starts.Add(_length);
            _tweens.Add(tween);
            _callbacks.Add(callback);
            _length += tween != null ? tween.delay + tween.Length * Math.Max(tween.loops, 1) : interval;
        }

        internal override void Render(float t)
        {
            for (var i = 0; i < _starts.Count && _starts[i] <= t; i++)
            {
                if (_tweens[i] != null)
                    _tweens[i].Goto(t - _starts[i]);
                else if (_callbacks[i] != null)
                {
                    var callback = _callbacks[i];
                    _callbacks[i] = null;
                    callback();
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            var start = Vector3.zero;
            return new Tweener(null, duration, () => start = getter(), p => setter(ShortcutExtensions.Lerp(start, endValue, p)));
        }

        /// <summary>
        /// Kills every tween; nothing completes.
        /// </summary>
        public static void Clear(bool destroy = false)
        {
            foreach (var tween in tweens)
                tween.killed = true;
            tweens.Clear();
        }

        /// <summary>
        /// Tweens are not pooled here, so there is nothing to size.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
        }

        /// <summary>
        /// One frame for every playing tween. A tween whose target was destroyed is killed
        /// silently, as in DOTween's safe mode; one that throws is logged and killed.
        /// </summary>
        internal static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                var tweener = tween as Tweener;
                if (tweener != null && tweener.target is UnityEngine.Object && (UnityEngine.Object)tweener.target == null)
                    tween.killed = true;
                try
                {
                    if (!tween.killed)
                        tween.Update(deltaTime);
                }
                catch (Exception e)
                {
                    tween.killed = true;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// overshoot counts for OutBack only.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            t.ease = ease;
            t.overshoot = overshoot;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>
        /// loops -1: for ever.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t, null, 0f);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.Add(null, null, interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(null, callback, 0f);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Tweens play from their creation; this only gives t back.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        /// <summary>
        /// Stops it where it is; OnComplete does not run.
        /// </summary>
        public static void Kill(this Tween t)
        {
            t.killed = true;
        }
    }
}

// Stands in for DOTween (DG.Tweening): tweens and sequences run on the engine stand-in's frame time
// (Engine.Updated, Time.deltaTime) and set their targets' values; Engine.Resetting kills them all.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these two of DOTween's many ease types exist here, and Evaluate knows no others.
    /// </summary>
    public enum Ease { Linear, OutQuad }

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>
    /// Only Fast exists here, while DOTween also offers FastBeyond360 and the axis-add modes.
    /// </summary>
    public enum RotateMode { Fast }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        // Set while Kill(true) completes a tween: like DOTween, that skips a sequence's own callbacks.
        internal static bool completing;

        static DOTween()
        {
            Engine.Updated += Update;
            Engine.Resetting += () => { foreach (var t in tweens) t.active = false; tweens.Clear(); };
        }

        internal static void Add(Tween t) => tweens.Add(t);
        internal static void Remove(Tween t) => tweens.Remove(t);

        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.isPlaying) continue;
                // As DOTween's safe mode: a tween that fails (missing target, failing callback) is killed and the rest go on.
                try
                {
                    t.Goto(t.position + Time.deltaTime);
                    if (t.isComplete) t.Kill();
                }
                catch (Exception e)
                {
                    Engine.ReportError(e);
                    t.Kill();
                }
            }
        }

        public static Sequence Sequence() => new Sequence();

        /// <summary>
        /// Only a float getter and setter are supported, while DOTween has overloads for vectors,
        /// colors and other value types.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => new Tweener(() => new[] { getter() }, v => setter(v[0]), new[] { endValue }, duration);
    }

    public abstract class Tween
    {
        internal float delay, duration, position; // position: time since the tween began, its delay included
        internal int loops = 1, increments;       // increments: loops added by an Incremental parent sequence
        internal LoopType loopType;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal bool active = true, isPlaying = true, started, isComplete;
        internal Sequence parent;

        internal float FullDuration => loops < 0 && duration > 0 ? float.PositiveInfinity : delay + duration * Math.Max(loops, 1);

        internal abstract void Startup();
        internal abstract void ApplyLoop(int loop, float local);

        internal virtual void Rewind()
        {
            position = 0;
            isComplete = false;
        }

        internal void Goto(float to)
        {
            to = Math.Min(Math.Max(to, 0), FullDuration);
            if (!started)
            {
                if (to < delay) { position = to; return; }
                started = true;
                Startup();
            }
            position = to;
            float t = to - delay;
            int loop = 0;
            float local = 0;
            if (duration <= 0 || to >= FullDuration) { loop = Math.Max(loops, 1) - 1; local = duration; }
            else if (t > 0) { loop = (int)(t / duration); local = t - loop * duration; }
            ApplyLoop(loop, local);
            bool wasComplete = isComplete;
            isComplete = to >= FullDuration;
            if (isComplete && !wasComplete) onComplete?.Invoke();
        }

        internal static float Evaluate(Ease ease, float p) => ease == Ease.OutQuad ? p * (2 - p) : p;
    }

    public class Tweener : Tween
    {
        readonly Func<float[]> getter;
        readonly Action<float[]> setter;
        readonly float[] endValue;
        readonly bool angles;
        float[] startValue;

        internal Tweener(Func<float[]> getter, Action<float[]> setter, float[] endValue, float duration, bool angles = false)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.angles = angles;
            ease = Ease.OutQuad;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            startValue = getter();
            // Euler angles take the short way round, as RotateMode.Fast does.
            if (angles)
                for (int i = 0; i < endValue.Length; i++)
                    endValue[i] = startValue[i] + ((endValue[i] - startValue[i]) % 360 + 540) % 360 - 180;
        }

        internal override void ApplyLoop(int loop, float local)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            Set(Evaluate(ease, duration > 0 ? local / duration : 1), increments + (loopType == LoopType.Incremental ? loop : 0));
        }

        internal override void Rewind()
        {
            base.Rewind();
            if (started) Set(0, increments);
        }

        void Set(float e, int n)
        {
            var v = new float[endValue.Length];
            for (int i = 0; i < v.Length; i++)
                v[i] = startValue[i] + (endValue[i] - startValue[i]) * (e + n);
            setter(v);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        int loop;
        float cur; // the timeline position the children were last moved to

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) => Insert(duration, new SequenceCallback(callback));
        public Sequence InsertCallback(float atPosition, TweenCallback callback) => Insert(atPosition, new SequenceCallback(callback));

        /// <summary>
        /// No check is made on the tween being added, while DOTween refuses one that is inactive or
        /// already nested in a sequence.
        /// </summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            int i = items.Count;
            while (i > 0 && items[i - 1].at > atPosition) i--;
            items.Insert(i, (atPosition, t));
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        internal override void Startup() { }

        internal override void Rewind()
        {
            base.Rewind();
            loop = 0;
            RewindChildren();
        }

        void RewindChildren()
        {
            for (int i = items.Count - 1; i >= 0; i--) items[i].tween.Rewind();
            cur = 0;
        }

        internal void Increment()
        {
            foreach (var item in items)
            {
                item.tween.increments++;
                (item.tween as Sequence)?.Increment();
            }
        }

        bool Forward(int l) => loopType != LoopType.Yoyo || l % 2 == 0;

        internal override void ApplyLoop(int newLoop, float local)
        {
            if (newLoop < loop) { loop = 0; RewindChildren(); }
            while (loop < newLoop && active)
            {
                Move(Forward(loop) ? duration : 0);
                loop++;
                if (loopType == LoopType.Incremental) Increment();
                if (loopType != LoopType.Yoyo) RewindChildren();
            }
            if (!Forward(loop)) local = duration - local;
            Move(duration > 0 ? Evaluate(ease, local / duration) * duration : 0);
        }

        void Move(float to)
        {
            if (to >= cur)
            {
                foreach (var (at, t) in items.ToArray())
                {
                    if (!active) return;
                    if (!t.isComplete && to >= at) t.Goto(to - at);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    var (at, t) = items[i];
                    if (to <= at && (t.position > 0 || t.isComplete)) t.Rewind();
                    else if (to > at && to < at + t.FullDuration) t.Goto(to - at);
                }
            }
            cur = to;
        }

        internal void KillChildren()
        {
            foreach (var item in items)
            {
                item.tween.active = false;
                (item.tween as Sequence)?.KillChildren();
            }
        }
    }

    sealed class SequenceCallback : Tween
    {
        readonly TweenCallback callback;

        internal SequenceCallback(TweenCallback callback) => this.callback = callback;

        internal override void Startup() { }

        internal override void ApplyLoop(int loop, float local)
        {
            if (!DOTween.completing) callback?.Invoke();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active && !t.isComplete) t.isPlaying = true;
            return t;
        }

        public static bool IsPlaying(this Tween t) => t.active && t.isPlaying;

        /// <summary>complete: first jump to the end values and call OnComplete (not for infinite loops, as in DOTween).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active || t.parent != null) return;
            if (complete && t.loops >= 0)
            {
                bool was = DOTween.completing;
                DOTween.completing = true;
                try { t.Goto(t.FullDuration); }
                finally { DOTween.completing = was; }
                if (!t.active) return;
            }
            t.active = false;
            t.isPlaying = false;
            DOTween.Remove(t);
            (t as Sequence)?.KillChildren();
        }
    }

    public static class ShortcutExtensions
    {
        static float[] F(Vector3 v) => new[] { v.x, v.y, v.z };
        static Vector3 V(float[] a) => new Vector3(a[0], a[1], a[2]);

        static Tweener Axis(Func<Vector3> get, Action<Vector3> set, int axis, float endValue, float duration)
            => new Tweener(() => new[] { F(get())[axis] }, v => { var a = F(get()); a[axis] = v[0]; set(V(a)); }, new[] { endValue }, duration);

        /// <summary>
        /// snapping is ignored here, while DOTween rounds the tweened values to whole numbers when
        /// it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => new Tweener(() => F(target.position), v => target.position = V(v), F(endValue), duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => new Tweener(() => F(target.localPosition), v => target.localPosition = V(v), F(endValue), duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
            => Axis(() => target.localPosition, v => target.localPosition = v, 0, endValue, duration);

        /// <summary>
        /// snapping is ignored here too.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Axis(() => target.localPosition, v => target.localPosition = v, 1, endValue, duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => new Tweener(() => F(target.localEulerAngles), v => target.localEulerAngles = V(v), F(endValue), duration, true);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => new Tweener(() => F(target.localScale), v => target.localScale = V(v), F(endValue), duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
            => Axis(() => target.localScale, v => target.localScale = v, 0, endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
            => Axis(() => target.localScale, v => target.localScale = v, 1, endValue, duration);

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
            => Axis(() => target.localScale, v => target.localScale = v, 2, endValue, duration);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => new Tweener(() => new[] { target.color.r, target.color.g, target.color.b, target.color.a },
                v => target.color = new Color(v[0], v[1], v[2], v[3]), new[] { endValue.r, endValue.g, endValue.b, endValue.a }, duration);

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => new Tweener(() => new[] { target.color.a }, v => { var c = target.color; c.a = v[0]; target.color = c; }, new[] { endValue }, duration);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
            => new Tweener(() => new[] { target.color.a }, v => { var c = target.color; c.a = v[0]; target.color = c; }, new[] { endValue }, duration);
    }
}

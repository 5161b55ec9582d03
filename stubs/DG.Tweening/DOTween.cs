// Stand-in for DOTween's core: tweens, sequences, eases and loops, advanced by the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only a subset of DOTween's eases; the library also has others, such as InQuad and the
    /// Elastic eases, which this stub lacks.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, OutQuad, OutExpo, InCirc, InOutCirc, InBack, OutBack, OutFlash, InOutFlash }

    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// DOTween also has the WorldAxisAdd and LocalAxisAdd modes, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        // Absorbs the float drift of summed frame times, so a callback at 1 s fires on the 60th frame.
        internal const double EPS = 1e-5;

        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onComplete;
        internal Sequence parent;
        internal double elapsed;
        internal bool started, killed;

        internal void DoKill(bool complete)
        {
            if (killed) return;
            if (complete) DoComplete(false);
            killed = true;
        }

        // Sends the tween to its end and fires its OnComplete; withCallbacks also fires a sequence's
        // inner callbacks. Infinite loops are left alone.
        internal void DoComplete(bool withCallbacks)
        {
            if (killed || loops < 0) return;
            Goto(delay + (double)duration * loops, true, withCallbacks);
        }

        internal bool TargetGone()
        {
            return target is UnityEngine.Object o && o == null;
        }

        internal void Goto(double time, bool own, bool inner)
        {
            if (killed) return;
            if (TargetGone())
            {
                killed = true;
                return;
            }
            elapsed = time;
            if (elapsed < delay - EPS) return;
            if (!started)
            {
                started = true;
                if (!Safely(Startup)) return;
                if (own) Fire(onStart);
                if (killed) return;
            }
            double t = Math.Max(0, elapsed - delay);
            double length = (double)duration * loops;
            bool done = loops >= 0 && t >= length - EPS;
            if (!Safely(() => Render(done ? length : t, done, inner)) || killed || !done) return;
            killed = true;
            if (own) Fire(onComplete);
        }

        // As DOTween's safe mode: a failing target kills its tween, a failing callback is logged and play goes on.
        bool Safely(Action step)
        {
            try
            {
                step();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                killed = true;
                return false;
            }
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal virtual void Startup() { }

        internal abstract void Render(double t, bool done, bool inner);
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        internal override void Startup()
        {
            startup?.Invoke();
        }

        internal override void Render(double t, bool done, bool inner)
        {
            int cycle;
            double pos;
            if (done)
            {
                cycle = loops - 1;
                pos = 1;
            }
            else if (duration <= 0)
            {
                cycle = 0;
                pos = 1;
            }
            else
            {
                cycle = (int)Math.Floor(t / duration);
                pos = (t - (double)cycle * duration) / duration;
            }
            bool back = loopType == LoopType.Yoyo && cycle % 2 == 1;
            apply(EaseCurve.Evaluate(ease, (float)(back ? 1 - pos : pos)));
        }
    }

    public sealed class Sequence : Tween
    {
        class Item
        {
            public double time;
            public TweenCallback callback;
            public Tween tween;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            TweenManager.Remove(t);
            t.parent = this;
            int n = t.loops < 0 ? 1 : t.loops;
            Add(new Item { time = atPosition, tween = t }, atPosition + t.delay + t.duration * n);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            Add(new Item { time = atPosition, callback = callback }, atPosition);
            return this;
        }

        void Add(Item item, float end)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].time > item.time) i--;
            items.Insert(i, item);
            if (end > duration) duration = end;
        }

        /// <summary>
        /// A sequence's own ease and loops are ignored here: items are placed by total elapsed
        /// time, and a callback fires only once. A looping sequence therefore plays its items a
        /// single time and then holds for the remaining loops, whereas DOTween eases and repeats
        /// the whole timeline.
        /// </summary>
        internal override void Render(double t, bool done, bool inner)
        {
            foreach (Item item in items.ToArray())
            {
                if (killed || item.time > t + EPS) return;
                if (item.callback != null)
                {
                    if (item.fired) continue;
                    item.fired = true;
                    if (inner) Fire(item.callback);
                }
                else
                {
                    Tween n = item.tween;
                    n.Goto(done ? n.delay + (double)n.duration * Math.Max(n.loops, 1) : t - item.time, inner, inner);
                }
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            var s = new Sequence();
            TweenManager.Add(s);
            return s;
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            return TweenManager.Make(null, duration, () => start = getter(),
                f => setter(start + (int)Math.Round((endValue - (double)start) * f)));
        }

        public static Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            long start = 0;
            return TweenManager.Make(null, duration, () => start = getter(),
                f => setter(start + (long)Math.Round((endValue - (double)start) * f)));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color start = default(Color);
            return TweenManager.Make(null, duration, () => start = getter(),
                f => setter(TweenManager.Lerp(start, endValue, f)));
        }

        public static int Kill(object target, bool complete = false)
        {
            var found = TweenManager.ByTarget(target);
            foreach (Tween t in found) t.DoKill(complete);
            return found.Count;
        }
    }

    // As in DOTween these are extensions, so a call on a null tween does nothing.
    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t)
        {
            return t != null && !t.killed;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.DoKill(complete);
        }

        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t != null) t.DoComplete(withCallbacks);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    // Keeps the playing tweens and advances them once a frame, after the behaviours' Update.
    internal static class TweenManager
    {
        static readonly List<Tween> active = new List<Tween>();
        static bool hooked;
        /// <summary>
        /// This seed is fixed and restored on each engine reset, so shakes come out the same every
        /// run, unlike DOTween, which draws its shake offsets from Unity's random generator.
        /// </summary>
        internal static System.Random random = new System.Random(7);

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.Updated += Update;
                Engine.OnReset += Clear;
            }
            active.Add(t);
        }

        internal static void Remove(Tween t)
        {
            active.Remove(t);
        }

        internal static Tweener Make(object target, float duration, Action startup, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, startup = startup, apply = apply };
            Add(t);
            return t;
        }

        internal static List<Tween> ByTarget(object target)
        {
            var found = new List<Tween>();
            if (target == null) return found;
            foreach (Tween t in active)
                if (!t.killed && ReferenceEquals(t.target, target)) found.Add(t);
            return found;
        }

        // Tweens made during this update (by a callback) wait for the next one.
        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in active.ToArray())
            {
                if (t.killed || t.parent != null) continue;
                t.Goto(t.elapsed + dt, true, true);
            }
            active.RemoveAll(t => t.killed);
        }

        static void Clear()
        {
            foreach (Tween t in active) t.killed = true;
            active.Clear();
            random = new System.Random(7);
        }

        internal static float Lerp(float a, float b, float f)
        {
            return f == 1f ? b : a + (b - a) * f;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float f)
        {
            return new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f));
        }

        internal static Color Lerp(Color a, Color b, float f)
        {
            return new Color(Lerp(a.r, b.r, f), Lerp(a.g, b.g, f), Lerp(a.b, b.b, f), Lerp(a.a, b.a, f));
        }
    }

    internal static class EaseCurve
    {
        const float BACK = 1.70158f;
        const int FLASHES = 2;

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - (float)Math.Sqrt(1 - 4 * t * t)) / 2f
                        : ((float)Math.Sqrt(1 - (2 - 2 * t) * (2 - 2 * t)) + 1f) / 2f;
                case Ease.InBack: return t * t * ((BACK + 1) * t - BACK);
                case Ease.OutBack: { float u = t - 1; return 1f + u * u * ((BACK + 1) * u + BACK); }
                case Ease.OutFlash: return OutFlash(t);
                case Ease.InOutFlash: return t < 0.5f ? InFlash(2 * t) / 2f : 0.5f + OutFlash(2 * t - 1) / 2f;
            }
            return t;
        }

        // Flicker between the start and the end: 0 at 0, 1 at 1, FLASHES dips on the way.
        static float Flicker(float t)
        {
            return Math.Abs((float)Math.Sin(Math.PI * (FLASHES + 0.5) * t));
        }

        static float InFlash(float t)
        {
            return t * t * Flicker(t);
        }

        static float OutFlash(float t)
        {
            return 1f - (1f - t) * (1f - t) * (1f - Flicker(t));
        }
    }
}

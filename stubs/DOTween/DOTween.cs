// Stand-in for DOTween (DG.Tweening): tweens that move a value over the engine's frames, with loops, easing and OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these four curves exist here; DOTween's own Ease also offers others, such as OutBack
    /// and OutBounce.
    /// </summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public static class DOTween
    {
        private static List<Tween> tweens = new List<Tween>();

        internal static Tween Add(Tween t)
        {
            // The host clears Engine.OnFrame when it resets, so subscribe again (once) whenever a tween starts.
            Engine.OnFrame -= Update;
            Engine.OnFrame += Update;
            tweens.Add(t);
            return t;
        }

        internal static List<Tween> All => tweens;

        private static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                // Safe mode: a tween whose target was destroyed is killed silently.
                if (t.target is UnityEngine.Object o && o == null) { t.active = false; continue; }
                try { t.Update(dt); }
                catch (Exception e) { t.active = false; Debug.LogError("DOTween: tween callback failed: " + e); }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static void ResetAll()
        {
            tweens = new List<Tween>();
            Engine.OnFrame -= Update;
        }
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool active = true, playing = true, started;

        internal abstract void Begin();
        internal abstract void Apply(int loop, float eased);

        internal void Update(float dt)
        {
            if (!playing) return;
            elapsed += dt;
            if (!started) { started = true; Begin(); }
            bool done = loops >= 0 && (duration <= 0f || elapsed >= duration * loops);
            int loop;
            float f;
            if (done) { loop = Math.Max(loops, 1) - 1; f = 1f; }
            else if (duration <= 0f) { loop = 0; f = 1f; }
            else { loop = (int)(elapsed / duration); f = (elapsed - loop * duration) / duration; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1f - f;
            Apply(loopType == LoopType.Incremental ? loop : 0, Evaluate(ease, f));
            if (done) Complete();
        }

        internal void Complete()
        {
            active = false;
            onComplete?.Invoke();
        }

        private static float Evaluate(Ease ease, float f)
        {
            switch (ease)
            {
                case Ease.Linear: return f;
                case Ease.InQuad: return f * f;
                case Ease.InOutQuad: return f < 0.5f ? 2f * f * f : -1f + (4f - 2f * f) * f;
                default: return -f * (f - 2f); // OutQuad, DOTween's default ease
            }
        }
    }

    // A tween of a Vector3 value read and written through a getter and a setter.
    public class Tweener : Tween
    {
        /// <summary>
        /// Tweens here handle only Vector3 values; DOTween's tweeners also drive floats, colours
        /// and other types.
        /// </summary>
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly Func<Vector3, Vector3> changeFrom;
        private Vector3 start, change;

        internal Tweener(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Func<Vector3, Vector3> changeFrom)
        {
            this.target = target;
            this.duration = duration;
            this.getter = getter;
            this.setter = setter;
            this.changeFrom = changeFrom;
        }

        internal override void Begin()
        {
            start = getter();
            change = changeFrom(start);
        }

        internal override void Apply(int loop, float eased)
        {
            setter(start + change * (eased + loop));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}

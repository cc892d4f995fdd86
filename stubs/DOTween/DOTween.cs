// Small working replacement for DOTween (DG.Tweening), written from src's calls: Transform.DOMove, DOScale and
// DOPunchScale, DOVirtual.Float and DelayedCall, Tween/Tweener with OnComplete and Pause. Tweens start on the next
// frame and advance once a frame on the engine stand-in's player loop (scaled time; DelayedCall ignores the time
// scale, as DOTween's does by default), easing out (quadratic) except the punch. A tween stops for good when it
// completes or when its target is destroyed; an exception in a callback is logged and does not stop the loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<T>(T value);

    public class Tween
    {
        private static readonly List<Tween> running = new List<Tween>();
        private static bool hooked;

        private readonly UnityEngine.Object target;
        private readonly bool hasTarget;
        private readonly float duration;
        private readonly bool ignoreTimeScale;
        private readonly Action<float> apply;
        private TweenCallback onComplete;
        private float elapsed;
        private bool paused;

        internal Tween(UnityEngine.Object target, float duration, bool ignoreTimeScale, Action<float> apply)
        {
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
            this.duration = duration;
            this.ignoreTimeScale = ignoreTimeScale;
            this.apply = apply;
            if (!hooked)
            {
                hooked = true;
                EngineLoop.Ticked += delta => UpdateAll();
            }
            running.Add(this);
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public void Pause()
        {
            paused = true;
        }

        private static void UpdateAll()
        {
            foreach (Tween tween in running.ToArray())
            {
                if (tween.hasTarget && tween.target == null)
                {
                    running.Remove(tween);
                }
                else if (!tween.paused)
                {
                    tween.Advance(tween.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
                }
            }
        }

        private void Advance(float step)
        {
            elapsed += step;
            bool done = elapsed >= duration;
            if (done)
            {
                running.Remove(this);
            }
            Run(() => apply(duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration)));
            if (done && onComplete != null)
            {
                Run(() => onComplete());
            }
        }

        private static void Run(Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception error)
            {
                Debug.LogException(error);
            }
        }

        internal static float OutQuad(float t)
        {
            return t * (2f - t);
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Action<float> apply)
            : base(target, duration, false, apply)
        {
        }

        public new Tweener OnComplete(TweenCallback action)
        {
            base.OnComplete(action);
            return this;
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return new Tweener(null, duration, t => onVirtualUpdate(from + (to - from) * Tween.OutQuad(t)));
        }

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return new Tween(null, delay, ignoreTimeScale, t => { }).OnComplete(callback);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return From(target, duration, () => target.position, (start, t) => target.position = Vector3.LerpUnclamped(start, endValue, Tween.OutQuad(t)));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return From(target, duration, () => target.localScale, (start, t) => target.localScale = Vector3.LerpUnclamped(start, endValue, Tween.OutQuad(t)));
        }

        /// <summary>
        /// Shakes the scale around its start by punch: vibrato swings that die away linearly, the swings
        /// back beyond the start scaled by elasticity; it ends on the start scale.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return From(target, duration, () => target.localScale, (start, t) =>
            {
                float swing = Mathf.Sin(t * Mathf.Max(vibrato, 1) * Mathf.PI);
                if (swing < 0f)
                {
                    swing *= Mathf.Clamp01(elasticity);
                }
                target.localScale = start + punch * (swing * (1f - t));
            });
        }

        // A tween that reads its start value when it first runs, then applies each step from it.
        static Tweener From(Transform target, float duration, Func<Vector3> read, Action<Vector3, float> apply)
        {
            Vector3 start = Vector3.zero;
            bool started = false;
            return new Tweener(target, duration, t =>
            {
                if (!started)
                {
                    start = read();
                    started = true;
                }
                apply(start, t);
            });
        }
    }
}

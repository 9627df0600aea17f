// Plain stand-in for DOTween (namespace DG.Tweening): tweens of float, int, Vector3 and Color that
// really advance at the end of each frame of the stand-in player loop. Renders nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    /// <summary>
    /// Only two eases exist here, while DOTween's Ease has many more. The default is OutQuad in
    /// both.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad
    }

    public abstract class Tween
    {
        internal float duration;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal bool independentUpdate;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal bool active = true;

        private float mElapsed;
        private bool mStarted;

        // Time passes over the delay first; the start value is read when the delay is over.
        internal void Advance(float dt)
        {
            mElapsed += dt;
            if (mElapsed < delay) return;
            if (!mStarted) Begin();
            float t = duration > 0f ? (mElapsed - delay) / duration : 1f;
            if (t >= 1f - 1e-5f)
            {
                Complete();
                return;
            }
            if (ease != Ease.Linear) t = t * (2f - t);
            Apply(t);
            if (onUpdate != null) onUpdate();
        }

        internal void Complete()
        {
            if (!mStarted) Begin();
            Apply(1f);
            active = false;
            if (onUpdate != null) onUpdate();
            if (onComplete != null) onComplete();
        }

        private void Begin()
        {
            mStarted = true;
            ReadStart();
        }

        internal abstract void ReadStart();

        // Sets the value at eased position t; at 1 exactly the end value.
        internal abstract void Apply(float t);
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> mGetter;
        private readonly DOSetter<T> mSetter;
        private readonly T mEnd;
        private readonly Func<T, T, float, T> mLerp;
        private T mStart;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            mGetter = getter;
            mSetter = setter;
            mEnd = endValue;
            mLerp = lerp;
            this.duration = duration;
        }

        internal override void ReadStart()
        {
            mStart = mGetter();
        }

        internal override void Apply(float t)
        {
            mSetter(t >= 1f ? mEnd : mLerp(mStart, mEnd, t));
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> sRunning = new List<Tween>();
        private static bool sHooked;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new ValueTweener<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t)));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new ValueTweener<Vector3>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new ValueTweener<Color>(getter, setter, endValue, duration, (a, b, t) =>
                new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t)));
        }

        private static Tweener Add(Tweener tween)
        {
            if (!sHooked)
            {
                sHooked = true;
                PlayerLoop.frameEnd += Update;
                PlayerLoop.onReset += sRunning.Clear;
            }
            sRunning.Add(tween);
            return tween;
        }

        // Once a frame: each running tween advances by the frame's scaled time, or its unscaled
        // time with SetUpdate(true). A tween whose target object was destroyed is dropped silently;
        // one whose callbacks throw is reported and dropped, and the others go on.
        private static void Update()
        {
            float unscaled = Time.unscaledDeltaTime;
            foreach (Tween tween in sRunning.ToArray())
            {
                if (!tween.active) continue;
                if (!ReferenceEquals(tween.target, null) && tween.target == null)
                {
                    tween.active = false;
                    continue;
                }
                try
                {
                    tween.Advance(tween.independentUpdate ? unscaled : Time.deltaTime);
                }
                catch (Exception e)
                {
                    tween.active = false;
                    PlayerLoop.Report(e, "tween");
                }
            }
            sRunning.RemoveAll(t => !t.active);
        }
    }
}

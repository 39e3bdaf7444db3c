// Stand-in for DOTween (DG.Tweening): a tween advances by Time.deltaTime on each loop frame (EngineLoop.onFrame); easing is linear.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal static readonly List<Tween> running = new List<Tween>();
        internal object target;
        internal float duration, elapsed;
        internal bool active = true, complete, started;
        internal TweenCallback onComplete;
        readonly Action tick;

        protected Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            tick = Step;
            running.Add(this);
            EngineLoop.onFrame += tick;
        }

        internal abstract void Begin();
        internal abstract void Apply(float t);

        void Step()
        {
            if (target is UnityEngine.Object o && o == null)
            {
                Kill(false);
                return;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed += Time.deltaTime;
            if (duration > 0 && elapsed < duration) Apply(elapsed / duration);
            else Kill(true);
        }

        internal void Kill(bool completeFirst)
        {
            if (!active) return;
            if (completeFirst && !complete)
            {
                if (!started)
                {
                    started = true;
                    Begin();
                }
                Apply(1);
                complete = true;
                onComplete?.Invoke();
            }
            active = false;
            EngineLoop.onFrame -= tick;
            running.Remove(this);
        }
    }

    public class Tweener : Tween
    {
        readonly Func<float> getter;
        readonly Action<float> setter;
        readonly float endValue;
        float startValue;

        internal Tweener(object target, Func<float> getter, Action<float> setter, float endValue, float duration) : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
        }

        internal override void Begin() => startValue = getter();
        internal override void Apply(float t) => setter(startValue + (endValue - startValue) * t);
    }
}

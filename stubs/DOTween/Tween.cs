// Stand-in for DOTween (Demigiant): tweens, tweeners and sequences, moved by time from the tween manager.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, position;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal float overshoot = 1.70158f;
        internal bool ignoreTimeScale, isPlaying = true, active = true, started, completed;
        internal Sequence sequence;
        internal TweenCallback onStart, onComplete;

        // Time taken by delay and all loops (infinite loops: forever).
        internal float Span => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        // Moves the tween to `time` seconds after it began playing (delay included); toEnd completes it.
        internal abstract void Goto(float time, bool toEnd = false);

        protected bool Begin(float time)
        {
            position = time;
            if (completed || time < delay) return false;
            if (!started)
            {
                started = true;
                OnStartup();
                onStart?.Invoke();
            }
            return true;
        }

        protected virtual void OnStartup()
        {
        }

        protected void Finish()
        {
            completed = true;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;
        internal Action makeFrom;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        protected override void OnStartup() => startup?.Invoke();

        internal override void Goto(float time, bool toEnd = false)
        {
            if (!Begin(toEnd ? Math.Max(time, delay) : time)) return;
            float t = time - delay;
            bool done = toEnd || duration <= 0f || (loops >= 0 && t >= duration * loops);
            int loop;
            float p;
            if (done)
            {
                loop = Math.Max(loops, 1) - 1;
                p = 1f;
            }
            else
            {
                loop = (int)(t / duration);
                p = (t - loop * duration) / duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            apply?.Invoke(EaseManager.Evaluate(ease, p, overshoot));
            if (done) Finish();
        }
    }

    // Children play at their place in the sequence (Append puts one after the end of the last); plays once, linear.
    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        private float length;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        // As in DOTween, a sequence takes children only while it is alive and has not started.
        internal void Add(Tween t)
        {
            if (!active || started || t == null || !t.active || t.sequence != null || t == this) return;
            TweenManager.Remove(t);
            t.sequence = this;
            items.Add((length, t));
            if (t.loops >= 0) length += t.Span;
        }

        internal override void Goto(float time, bool toEnd = false)
        {
            if (!Begin(toEnd ? Math.Max(time, delay) : time)) return;
            float t = time - delay;
            bool done = toEnd || t >= length;
            foreach ((float at, Tween child) in items)
            {
                if (child.completed || (!done && t < at)) continue;
                if (TweenManager.TargetGone(child.target)) { child.completed = true; continue; }
                child.Goto(t - at, done && child.loops >= 0);
            }
            if (done) Finish();
        }
    }
}

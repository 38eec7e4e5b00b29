// Replaces DOTween's Tween: a target, a duration, an ease or a curve, a delay and OnComplete; it takes its start value
// when it starts, after its delay, and is moved each frame in scaled time.
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();

        internal readonly object target;
        readonly float duration;
        readonly System.Action begin;
        readonly System.Action<float> apply;
        internal Ease ease = Ease.OutQuad;
        internal UnityEngine.AnimationCurve curve;
        internal float delay;
        internal TweenCallback onComplete;
        float elapsed;
        bool started;

        internal Tween(object target, float duration, System.Action begin, System.Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            running.Add(this);
        }

        public void Kill()
        {
            running.Remove(this);
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in running.ToArray())
            {
                if (tween.target is UnityEngine.Object o && o == null)
                {
                    tween.Kill();
                    continue;
                }
                tween.elapsed += deltaTime;
                if (tween.elapsed >= tween.delay)
                {
                    tween.Goto(tween.duration <= 0 ? 1f : (tween.elapsed - tween.delay) / tween.duration);
                }
            }
        }

        void Goto(float progress)
        {
            if (!started)
            {
                started = true;
                begin?.Invoke();
            }
            progress = System.Math.Min(progress, 1f);
            // Forces the end value at progress 1 whatever the curve gives there, so a curve ending
            // at 0 still lands on the end value. DOTween instead applies a custom curve's own end
            // value.
            apply(progress >= 1f ? 1f : curve != null ? curve.Evaluate(progress) : EaseCurve.Evaluate(ease, progress));
            if (progress >= 1f)
            {
                Kill();
                onComplete?.Invoke();
            }
        }

        internal static int ForTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in running.ToArray())
            {
                if (ReferenceEquals(tween.target, target))
                {
                    count++;
                    if (complete)
                    {
                        tween.Goto(1f);
                    }
                    else
                    {
                        tween.Kill();
                    }
                }
            }
            return count;
        }
    }
}

// Stand-in for DOTween's Tweener: one animation on a target, advanced each frame after its delay, eased, then completed.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public sealed class Tweener
    {
        internal Component target;
        internal float duration;
        internal float delay;
        internal Ease easeType = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool killed;
        float elapsed;
        Func<Action<float>> startup;
        Action<float> apply;

        internal Tweener(Component target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            DOTweenComponent.Add(this);
        }

        internal void Advance(float deltaTime)
        {
            if (target == null)
            {
                killed = true;
                return;
            }
            elapsed += deltaTime;
            if (elapsed < delay) return;
            if (apply == null) apply = startup();
            float t = duration > 0f ? Math.Min((elapsed - delay) / duration, 1f) : 1f;
            apply(Evaluate(t));
            if (t >= 1f) Complete();
        }

        internal void Complete()
        {
            if (apply == null) apply = startup();
            apply(1f);
            killed = true;
            if (onComplete != null) onComplete();
        }

        float Evaluate(float t)
        {
            switch (easeType)
            {
                case Ease.InExpo:
                    return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                default:
                    return -t * (t - 2f);
            }
        }
    }
}

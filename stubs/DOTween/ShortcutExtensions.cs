// Stand-in for DOTween's ShortcutExtensions: the DO* transform tweens the game calls, and DOKill.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float t, bool snapping)
        {
            Vector3 v = a + (b - a) * t;
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        static Tweener LocalMove(Transform target, Func<Vector3, Vector3> end, float duration, bool snapping)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                Vector3 to = end(from);
                return t => target.localPosition = Lerp(from, to, t, snapping);
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return LocalMove(target, from => endValue, duration, false);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return LocalMove(target, from => new Vector3(endValue, from.y, from.z), duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return LocalMove(target, from => new Vector3(from.x, endValue, from.z), duration, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                Vector3 to = new Vector3(endValue, endValue, endValue);
                return t => target.localScale = Lerp(from, to, t, false);
            });
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                return t =>
                {
                    float wave = (float)Math.Sin(t * Math.PI * vibrato);
                    if (wave < 0f) wave *= elasticity;
                    target.localPosition = Lerp(start, start + punch, wave * (1f - t), false);
                };
            });
        }

        /// <summary>
        /// Returns nothing and has no complete flag, unlike DOTween, whose DOKill returns the
        /// number of tweens killed and can complete them first.
        /// </summary>
        public static void DOKill(this Component target)
        {
            DOTweenComponent.Kill(target);
        }
    }
}

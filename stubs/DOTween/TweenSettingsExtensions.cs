// Stand-in for DOTween's TweenSettingsExtensions: delay, ease and completion callback of a tween.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static Tweener SetDelay(this Tweener t, float delay)
        {
            t.delay = delay;
            return t;
        }

        public static Tweener SetEase(this Tweener t, Ease ease)
        {
            t.easeType = ease;
            return t;
        }

        public static Tweener OnComplete(this Tweener t, TweenCallback action)
        {
            t.onComplete = action;
            return t;
        }
    }
}

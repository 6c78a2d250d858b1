// Stand-in for DOTween's TweenCallback: the delegate a tween calls back.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}

// Stand-in for DOTween's Ease: the easing curves the game uses (OutQuad is DOTween's default).
namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad,
        InExpo,
        OutBack,
    }
}

using DG.Tweening;
using UnityEngine;

/// <summary>
/// The field picture behind the HUD: blurred during a battle, shaken by an enemy's hit, darkened at a win.
/// </summary>
public class BackGroundMapEffect : MonoBehaviourInstance<BackGroundMapEffect>
{
    private static readonly Color DARK = new Color(0.3f, 0.3f, 0.3f, 1f);

    private UITexture map;
    private UIWidget blur;
    private Vector3 mapOrigin;

    protected override void _Awake()
    {
        map = GameUtil.Bind<UITexture>(transform, "Map");
        blur = GameUtil.Bind<UIWidget>(transform, "Blur");
        mapOrigin = map.transform.localPosition;
        blur.alpha = 0f;
    }

    public void SetBlurEffect(bool isOn)
    {
        EffectControl.Play_Alpha(blur.gameObject, 0.3f, isOn ? 1f : 0f, UITweener.Style.Once);
    }

    public void MoveLeftRight(bool isOn)
    {
        map.transform.DOKill();
        map.transform.localPosition = mapOrigin;
        if (isOn)
        {
            map.transform.DOPunchPosition(new Vector3(20f, 0f, 0f), 0.4f, 10, 1f);
        }
    }

    public void SetColorDark()
    {
        TweenColor.Begin(map.gameObject, 0.5f, DARK);
    }
}

// Stand-in for NGUI's TweenColor: moves the colour of the widget on this object from `from` to `to`.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    UIWidget mWidget;

    public Color value
    {
        // Only a UIWidget here; NGUI's version also tweens lights, sprite renderers and materials.
        get { return Widget != null ? Widget.color : Color.white; }
        set { if (Widget != null) Widget.color = value; }
    }

    UIWidget Widget
    {
        get
        {
            if (mWidget == null) mWidget = GetComponent<UIWidget>();
            return mWidget;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Color.Lerp(from, to, factor);
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        comp.EndIfInstant();
        return comp;
    }
}

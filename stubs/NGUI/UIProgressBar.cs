// Stand-in for NGUI's UIProgressBar: a 0..1 value shown as the fill of its foreground sprite.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public UISprite foregroundWidget;
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            ForceUpdate();
        }
    }

    public void ForceUpdate()
    {
        if (foregroundWidget != null) foregroundWidget.fillAmount = mValue;
    }
}

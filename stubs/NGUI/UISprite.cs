// Stand-in for NGUI's UISprite: an atlas sprite widget that keeps its sprite name and fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
    public string spriteName;
    float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

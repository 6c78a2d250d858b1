// Stand-in for NGUI's UIWidget: keeps colour, alpha and size that the game sets and reads; snaps to whole pixels.
using UnityEngine;

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public override float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    public void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
        Vector3 scale = transform.localScale;
        transform.localScale = new Vector3(Mathf.Sign(scale.x), Mathf.Sign(scale.y), 1f);
    }

    public void SetScreenRect(int left, int top, int width, int height)
    {
        this.width = width;
        this.height = height;
        transform.localPosition = new Vector3(left + width * 0.5f, -(top + height * 0.5f), 0f);
    }
}

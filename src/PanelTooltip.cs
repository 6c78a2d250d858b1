using UnityEngine;

/// <summary>
/// A text bubble at a given position with its arrow at one corner; it hides itself after its duration.
/// </summary>
public class PanelTooltip : MonoBehaviour
{
    public enum ArrowDirection
    {
        TOP_LEFT,
        TOP_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_RIGHT
    }

    public void Show(string text, Vector2 position, float duration, ArrowDirection direction)
    {
        gameObject.SetActive(true);
        GameUtil.Bind<UILabel>(transform, "Label").text = text;
        transform.localPosition = position;

        bool left = direction == ArrowDirection.TOP_LEFT || direction == ArrowDirection.BOTTOM_LEFT;
        bool top = direction == ArrowDirection.TOP_LEFT || direction == ArrowDirection.TOP_RIGHT;
        GameUtil.Bind<UISprite>(transform, "Arrow").transform.localScale = new Vector3(left ? 1f : -1f, top ? -1f : 1f, 1f);

        CancelInvoke("Hide");
        Invoke("Hide", duration);
    }

    public void Hide()
    {
        CancelInvoke("Hide");
        gameObject.SetActive(false);
    }
}

using UnityEngine;

/// <summary>
/// A text bubble at a given position; it hides itself after its duration.
/// </summary>
public class PanelTooltip : MonoBehaviour
{
    public enum ArrowDirection
    {
        BOTTOM_LEFT
    }

    public void Show(string text, Vector2 position, float duration)
    {
        gameObject.SetActive(true);
        GameUtil.Bind<UILabel>(transform, "Label").text = text;
        transform.localPosition = position;

        CancelInvoke("Hide");
        Invoke("Hide", duration);
    }

    public void Hide()
    {
        CancelInvoke("Hide");
        gameObject.SetActive(false);
    }
}

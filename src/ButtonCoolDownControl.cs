/*
 * Handles one button's cooldown. StartCoolDown binds the cover and label on first use and sets the
 * timer. Update counts it down each frame and refreshes the display. At zero, StopCoolDown hides
 * the cover and then the receiver gets its message.
 */
using UnityEngine;

/// <summary>
/// Counts a button's cooldown down on the frame loop, showing a shrinking cover and the seconds left; tells the
/// receiver by method name when it ends.
/// </summary>
public class ButtonCoolDownControl : MonoBehaviour
{
    private UISprite cover;
    private UILabel timeLabel;
    private float coolTime;
    private float remainTime;
    private MonoBehaviour receiver;
    private string methodName;

    public void StartCoolDown(float coolTime, MonoBehaviour receiver, string methodName)
    {
        // The children are bound lazily, which is why StopCoolDown checks cover for null.
        if (cover == null)
        {
            cover = GameUtil.Bind<UISprite>(transform, "CoolDown");
            timeLabel = GameUtil.Bind<UILabel>(cover.transform, "Label");
        }

        this.coolTime = coolTime;
        this.receiver = receiver;
        this.methodName = methodName;
        remainTime = coolTime;
        // A zero or negative time hides the cover, and Update never messages the receiver.
        cover.gameObject.SetActive(coolTime > 0f);
        Refresh();
    }

    public bool IsDuration()
    {
        return remainTime > 0f;
    }

    public void StopCoolDown()
    {
        remainTime = 0f;
        if (cover != null)
        {
            cover.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (remainTime <= 0f)
        {
            return;
        }

        remainTime -= Time.deltaTime;
        if (remainTime > 0f)
        {
            Refresh();
            return;
        }

        // Stopping first means the receiver already sees IsDuration as false and can start a new
        // cooldown.
        StopCoolDown();
        if (receiver != null && !string.IsNullOrEmpty(methodName))
        {
            receiver.SendMessage(methodName);
        }
    }

    private void Refresh()
    {
        cover.fillAmount = coolTime > 0f ? remainTime / coolTime : 0f;
        // Rounds up, so 2.3 seconds left shows 3 and the label reads 1 until the end.
        timeLabel.text = Mathf.CeilToInt(remainTime).ToString();
    }
}

using UnityEngine;

/// <summary>
/// Lets the player drag the HUD inventory strip round while it is shown; switched off (and put back) while hidden.
/// </summary>
public class InventoryRotate : MonoBehaviourInstance<InventoryRotate>
{
    private UIScrollView scrollView;

    protected override void _Awake()
    {
        scrollView = GetComponent<UIScrollView>();
    }

    public void SetRotateStatus(bool isOn)
    {
        if (!isOn)
        {
            scrollView.ResetPosition();
        }
        scrollView.enabled = isOn;
    }
}

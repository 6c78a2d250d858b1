// Stand-in for NGUI's UIScrollView: ResetPosition scrolls the content back to where it started.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    Vector3 mStartPosition;

    void Awake()
    {
        mStartPosition = transform.localPosition;
    }

    public void ResetPosition()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
        transform.localPosition = mStartPosition;
    }
}

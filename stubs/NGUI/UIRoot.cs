// Stand-in for NGUI's UIRoot: the design size and the height the UI is laid out at for the screen.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;

    public int activeHeight
    {
        get
        {
            float screenAspect = (float)Screen.width / Screen.height;
            float designAspect = (float)manualWidth / manualHeight;
            return screenAspect < designAspect ? Mathf.RoundToInt(manualWidth / screenAspect) : manualHeight;
        }
    }
}

/*
 * Shows or hides a pair of top and bottom NGUI mask textures depending on how the screen's aspect
 * ratio compares with the UI root's design ratio, and places them just outside the design area.
 * Start arranges once, and Update arranges again whenever the recorded screen size or
 * arrangeFactor changes.
 */
using UnityEngine;

public class ArchMaskAspect : MonoBehaviour
{
    Vector2 originScreenSize;
    float preArrangeFactor;

	public UITexture top;
	public UITexture bottom;

	public float arrangeFactor = 0.1f;

    void Start()
    {
        Arrange();
    }

    void Arrange()
    {
        var root = NGUITools.GetRoot(gameObject);
        if (root == null)
        {
            ArchLogger.Error("[ArchMaskAspect] Failed to find NGUI Root GameObject");
            return;
        }

        originScreenSize = new Vector2(Screen.width, Screen.height);

        var uiRoot = root.GetComponent<UIRoot>();

        var screenRatio = (float)Screen.width / (float)Screen.height;

        var uiRatio = (float)uiRoot.manualWidth / (float)uiRoot.manualHeight;

        // Example: a 2560x1440 screen (1.78) against a 1280x960 design (1.33) differs by 0.44,
        // which is above the default 0.1, so both masks are hidden.
        if (screenRatio - uiRatio > arrangeFactor)
        {
            top.gameObject.SetActive(false);
            bottom.gameObject.SetActive(false);
            return;
        }

        top.gameObject.SetActive(true);
        bottom.gameObject.SetActive(true);

        // This is half the extra height. For example, activeHeight 1000 and manualHeight 800 give
        // 100, so the 128-unit top bar ends at 100 and the bottom bar starts at 900.
        var mHeight = Mathf.Abs(Mathf.RoundToInt((uiRoot.activeHeight - uiRoot.manualHeight) / 2.0f));

        top.SetScreenRect(0, mHeight - 128, uiRoot.manualWidth, 128);
        bottom.SetScreenRect(0, uiRoot.manualHeight + mHeight, uiRoot.manualWidth, 128);
    }

    void Update()
    {
        if (originScreenSize.x != Screen.width ||
            originScreenSize.y != Screen.height ||
            arrangeFactor != preArrangeFactor)
        {
            preArrangeFactor = arrangeFactor;
            Arrange();
        }
    }
}

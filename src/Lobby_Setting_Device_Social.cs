using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Account link (Facebook) state of the device.
/// </summary>
public class Lobby_Setting_Device_Social : MonoBehaviour
{
    /// <summary>
    /// True while an account link is in progress; the settings panel then ignores its back collider.
    /// </summary>
    public bool IsBlockEventState;

    public void RefeshTotalUIDataInThisPanel()
    {
        transform.FindChild("Label_Account").GetComponent<UILabel>().text = LocalizationDB.Dynamic(FB.IsLoggedIn ? "계정 연동됨" : "계정 연동 안됨");
    }
}

using UnityEngine;

/// <summary>
/// Rewarded ads: available on the mobile platforms only; Fetch loads the next ad.
/// </summary>
public class AdManager
{
    public static readonly AdManager inst = new AdManager();

    public bool isInitialized = false;
    public bool isAdReady = false;

    public bool Init()
    {
        isInitialized = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
        return isInitialized;
    }

    public void Fetch()
    {
        isAdReady = isInitialized;
    }
}

using UnityEngine;

/// <summary>
/// Rewarded ads: available on the mobile platforms only; Fetch loads the next ad.
/// </summary>
public class AdManager
{
    public static readonly AdManager inst = new AdManager();

    public bool Init()
    {
        return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public void Fetch()
    {
        ArchLogger.Log("[AdManager] Fetch");
    }
}

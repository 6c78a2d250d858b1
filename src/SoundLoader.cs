using UnityEngine;

/// <summary>
/// Loads the sound banks from the downloaded bundles (the voice bank is in the player's
/// language); lives across scenes.
/// </summary>
public class SoundLoader : MonoBehaviourInstance<SoundLoader>
{
    protected override void _Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void LoadBanks()
    {
        TextAsset voiceBank = SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<TextAsset>("SoundVoice", "Voice");
        ArchLogger.Log("[SoundLoader] LoadBanks: voice bank " + (voiceBank != null ? voiceBank.name : "missing"));
    }

    public void UnloadVoiceBank()
    {
        ArchLogger.Log("[SoundLoader] UnloadVoiceBank");
    }
}

using UnityEngine;

/// <summary>
/// Keeps the sound banks loaded from the downloaded bundles (the voice bank is in the player's
/// language); lives across scenes.
/// </summary>
public class SoundLoader : MonoBehaviourInstance<SoundLoader>
{
    public TextAsset voiceBank;

    protected override void _Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void LoadBanks()
    {
        voiceBank = SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<TextAsset>("SoundVoice", "Voice");
    }

    public void UnloadVoiceBank()
    {
        voiceBank = null;
    }
}

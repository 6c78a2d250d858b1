using BlackSurvival.Model;

/// <summary>
/// Plays music, effects and voices by their sound event path, honouring the player's music and
/// effect settings; keeps which music plays and logs each sound (no sound device here).
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    public string playingBGM;

    protected override void OnAwakeSingleton()
    {
        DontDestroyOnLoad(gameObject);
    }

    private static bool IsBGMOn
    {
        get { return LobbyResult.user.bgm; }
    }

    private static bool IsEffectOn
    {
        get { return LobbyResult.user.soundEffect; }
    }

    /// <summary>
    /// Entering a match: the lobby music stops.
    /// </summary>
    public void Init()
    {
        StopSoundBGM();
    }

    public bool IsPlaying_BGM()
    {
        return playingBGM != null;
    }

    public void PlaySoundBGM(SoundBGMType type)
    {
        if (IsBGMOn)
        {
            playingBGM = "event:/BGM/" + type;
            Play(playingBGM);
        }
    }

    public void StopSoundBGM()
    {
        playingBGM = null;
    }

    public void PlaySoundFX(SoundFXType type)
    {
        if (IsEffectOn)
        {
            Play("event:/FX/" + type);
        }
    }

    public void PlayItemEquip(Item item)
    {
        if (IsEffectOn)
        {
            Play("event:/FX/" + SoundFXType.ITEM_EQUIP + "/" + item);
        }
    }

    public void PlaySoundVoice_Character_InGame(int skinType, SoundTotalSituation situation, bool isEnemy)
    {
        if (IsEffectOn)
        {
            Play(string.Format("event:/Voice/Character/{0}/{1}{2}", skinType, situation, isEnemy ? "/Enemy" : string.Empty));
        }
    }

    public void PlaySoundVoice_Monster(int monsterClass, SoundTotalSituation situation)
    {
        if (IsEffectOn)
        {
            Play(string.Format("event:/Voice/Monster/{0}/{1}", monsterClass, situation));
        }
    }

    private void Play(string eventPath)
    {
        ArchLogger.Debug("[SoundManager] " + eventPath);
    }
}

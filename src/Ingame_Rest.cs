using UnityEngine;

/// <summary>
/// Asks whether to rest; the confirm button starts resting (the casting bar shows it until the rest ends).
/// </summary>
public class Ingame_Rest : Ingame_Panel<Ingame_Rest>
{
    protected override void _Awake()
    {
        SetOption(Options.Closable);
    }

    public void OnClickRest()
    {
        SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        if (Ingame_Socket.Instance != null)
        {
            Ingame_Socket.Instance.StartRest();
            MonoBehaviourInstance<CastingUI>.inst.StartRest();
        }
        MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
    }
}

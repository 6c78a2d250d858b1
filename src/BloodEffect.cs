/*
 * Drives the blood overlay panel. SetStatus maps each health band to an alpha tween on the Blood
 * widget. Lower bands fade to a fixed level and the critical band pulses.
 */
using BlackSurvival.Model;
using UnityEngine;

/// <summary>
/// Red screen edge that deepens with each lower health band and pulses at the critical one.
/// </summary>
public class BloodEffect : Ingame_Panel<BloodEffect>
{
    private UIWidget blood;
    /// <summary>
    /// Starts at NORMAL to match the zero alpha set in _Awake, so a first NORMAL call changes
    /// nothing.
    /// </summary>
    private HealthStatus status = HealthStatus.NORMAL;

    protected override void _Awake()
    {
        SetOption(Options.Static);
        blood = GameUtil.Bind<UIWidget>(transform, "Blood");
        blood.alpha = 0f;
    }

    public void SetStatus(HealthStatus status)
    {
        // Repeating the same band returns early so its tween is not restarted on every call.
        if (this.status == status)
        {
            return;
        }
        this.status = status;

        switch (status)
        {
            case HealthStatus.CRITICAL:
                // Pulses between 0.6 and 1 alpha, with each leg taking 0.6 seconds.
                EffectControl.Play_Alpha_From_To(blood.gameObject, 0.6f, 0.6f, 1f, UITweener.Style.PingPong);
                break;
            case HealthStatus.SERIOUS:
                EffectControl.Play_Alpha(blood.gameObject, 0.5f, 0.6f, UITweener.Style.Once);
                break;
            case HealthStatus.SLIGHT:
                EffectControl.Play_Alpha(blood.gameObject, 0.5f, 0.4f, UITweener.Style.Once);
                break;
            case HealthStatus.SCRATCHED:
                EffectControl.Play_Alpha(blood.gameObject, 0.5f, 0.2f, UITweener.Style.Once);
                break;
            default:
                EffectControl.Play_Alpha(blood.gameObject, 0.5f, 0f, UITweener.Style.Once);
                break;
        }
    }
}

using BlackSurvival.Model;

/// <summary>
/// Phase of the match for this player: intro, playing, ended.
/// </summary>
public class IngameState
{
    public enum Phase
    {
        Intro,
        Playing,
        Ended
    }

    public Phase phase;
    public DeadReasonResult deadReason;

    /// <summary>
    /// The match was already running when the player came in: no intro, the HUD starts as on a return from the title.
    /// </summary>
    public void SkipIntro()
    {
        phase = Phase.Playing;
        Ingame_Panel<Ingame_Basic>.inst.StartGame(true);
    }

    /// <summary>
    /// The intro of a new match is over: the player picks the starting weapon.
    /// </summary>
    public void IntroEnd()
    {
        phase = Phase.Playing;
        if (Ingame_Panel<Ingame_StartEquip>.inst != null)
        {
            Ingame_Panel<Ingame_StartEquip>.inst.openPopup();
        }
    }

    /// <summary>
    /// The player's match is over: a scenario goes back to the lobby, a match shows its result.
    /// </summary>
    public void Exit(DeadReasonResult deadReason)
    {
        phase = Phase.Ended;
        this.deadReason = deadReason;
        GlobalData.ModeStatus = GameMode.PLAYEND;
        if (GlobalData.IsScenarioMode)
        {
            GlobalData.LoadLobbyScene();
            return;
        }
        Singleton<IngamePanelManager>.inst.closeAll();
        Singleton<IngamePanelManager>.inst.openPanel(Ingame_Panel<Ingame_Result>.inst);
        Ingame_Panel<Ingame_Result>.inst.OnResultBasic();
    }
}

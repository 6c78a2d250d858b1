using System.Collections.Generic;
using BlackSurvival.Model;

/// <summary>
/// One match as the client sees it: what the player is doing now, the play mode and the events of the match.
/// </summary>
public class GameContext
{
    public enum IngameStatus
    {
        Idle,
        Battle,
        FieldCasting
    }

    public IngameStatus gameStatus;
    public PlayMode PlayMode = GlobalData.playMode;
    public readonly IngameEventManager eventManager = new IngameEventManager();
    // Nicknames of the players still alive, as the server last told.
    public List<string> aliveUsers = new List<string>();
    // What the map shows: locations and field-skill findings from the server's last field reply.
    public readonly UseFieldSkillResult fieldResult = new UseFieldSkillResult();
}

using System.Collections.Generic;
using BlackSurvival.Model;

/// <summary>
/// The match of a scripted scenario: fights are not asked of a server but taken from results the scenario reserved.
/// </summary>
public class ScenarioGameContext : GameContext
{
    public readonly Stack<ActionResult> actionResultStack = new Stack<ActionResult>();
}

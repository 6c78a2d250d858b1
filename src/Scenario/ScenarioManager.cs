namespace Scenario
{
    /// <summary>
    /// Runs a scripted scenario match: it makes the match with a ScenarioGameContext whose reserved fight results
    /// stand in for the server.
    /// </summary>
    public class ScenarioManager : MonoBehaviourInstance<ScenarioManager>
    {
        protected override void _Awake()
        {
            new Ingame(new ScenarioGameContext());
        }

        public void Release()
        {
            Destroy(this);
        }
    }
}

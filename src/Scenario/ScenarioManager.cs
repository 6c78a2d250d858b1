namespace Scenario
{
    /// <summary>
    /// Runs a scripted scenario match: it makes the match with a ScenarioGameContext whose reserved fight results
    /// stand in for the server.
    /// </summary>
    public class ScenarioManager : MonoBehaviourInstance<ScenarioManager>
    {
        private ScenarioGameContext context;

        protected override void _Awake()
        {
            context = new ScenarioGameContext();
            new Ingame(context);
        }

        /// <summary>
        /// Stops the scenario for good: reserved results are dropped and the manager goes away.
        /// </summary>
        public void Release()
        {
            context.actionResultStack.Clear();
            StopAllCoroutines();
            Destroy(this);
        }
    }
}

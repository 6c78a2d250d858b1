/*
 * A task's number and whether it has been cleared.
 */
namespace BlackSurvival.Model
{
    public class TaskSummary
    {
        public int taskNum;
        public bool cleared;
    }
}

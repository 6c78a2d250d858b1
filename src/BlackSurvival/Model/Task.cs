/*
 * Pairs a task's static TaskInfo with its TaskSummary.
 */
using BlackSurvival.Model;

namespace BlackSurvival.Model
{
	public class Task
	{
		public TaskInfo info;

		public TaskSummary summary;
	}
}

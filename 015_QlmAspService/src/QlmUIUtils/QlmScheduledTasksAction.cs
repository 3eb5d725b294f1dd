// Written for the build: the agent's scheduled-tasks worker calls QlmScheduledTasksAction, which no
// part holds. It hands the pass on to the scheduled tasks manager, which loads the tasks and runs those due.
using System.ComponentModel;

namespace QlmUIUtils
{
	public static class QlmScheduledTasksAction
	{
		// run the due tasks whose actions are of the given type; nextRunInterval gets the seconds to the next run
		public static void RunScheduledTasks(
			ScheduledTasksMgr scheduledTasksMgr,
			BackgroundWorker worker,
			ScheduledTask.ActionType actionType,
			ref int nextRunInterval)
		{
			scheduledTasksMgr.ProcessScheduledTasks(worker, actionType, ref nextRunInterval);
		}

		// {0}: the time of the failure, {1}: the error
		public static string GetErrorFormat()
		{
			return "{0}: the scheduled tasks failed: {1}";
		}
	}
}

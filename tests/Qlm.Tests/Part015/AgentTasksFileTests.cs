// Part 015: the agent's scheduled tasks (job 2) come from the tasks file that ScheduledTasksMgr saves and
// loads: a task saved with a webhook action comes back with that action as it was saved.
extern alias agent;
using System.IO;
using System.Linq;
using Qlm.Tests.Server;
using Xunit;
using ActionWebhook = agent::QlmUIUtils.ActionWebhook;
using ScheduledTask = agent::QlmUIUtils.ScheduledTask;
using ScheduledTasksMgr = agent::QlmUIUtils.ScheduledTasksMgr;

namespace Qlm.Tests.Part015
{
	public class AgentTasksFileTests
	{
		[Fact]
		public void TasksFile_KeepsTheTaskAndItsWebhook()
		{
			// the agent's event log, as its Program.cs sets it up before the host starts (the manager writes to it)
			using var eventLog = new KeptEventLog(Path.Combine(Path.GetTempPath(), "qlm-agent-tests.log"));
			string file = Path.Combine(Path.GetTempPath(), "qlm-agent-tasks-" + Path.GetRandomFileName() + ".xml");
			ScheduledTasksMgr mgr = new ScheduledTasksMgr(null);
			ScheduledTask task = mgr.AddScheduledTask("Expiring", "Licenses expiring", "true", "1", "", "", "", "local",
				1, "", "", 0, false, "");
			task.AddAction(new ActionWebhook("Expiring", "http://127.0.0.1:8125/hook", "PUT", "{\"days\":30}", false));

			Assert.True(mgr.Save(file, false));
			ScheduledTasksMgr loaded = new ScheduledTasksMgr(null);
			bool read = loaded.Load(file, ScheduledTask.ActionType.All);
			File.Delete(file);

			Assert.True(read);
			ScheduledTask back = loaded.FindScheduledTask("Expiring");
			Assert.NotNull(back);
			ActionWebhook hook = Assert.Single(back.Actions.OfType<ActionWebhook>());
			Assert.Equal("http://127.0.0.1:8125/hook", hook.Endpoint);
			Assert.Equal("PUT", hook.Method);
			Assert.Equal("{\"days\":30}", hook.Payload);
			Assert.False(hook.Enabled);
		}
	}
}

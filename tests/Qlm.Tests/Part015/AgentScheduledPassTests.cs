// Part 015 (issue 16): the agent's scheduled-tasks pass (job 2), as its timer's worker runs it from behind the
// agent's licence check: QlmScheduledTasksAction.RunScheduledTasks loads the tasks file from the user folder, runs
// each task that is due against its licence-server profile, records the run in the task's logger and hands back the
// seconds to the next pass. Here the profile's saved queries hold no query of the task's name, so the run is
// recorded as failed with that reason and the task's action is not reached.
extern alias agent;
using System;
using System.IO;
using Xunit;
using ActionClearMaintenancePlan = agent::QlmUIUtils.ActionClearMaintenancePlan;
using ActionLogger = agent::QlmUIUtils.ActionLogger;
using QlmScheduledTasksAction = agent::QlmUIUtils.QlmScheduledTasksAction;
using ScheduledTask = agent::QlmUIUtils.ScheduledTask;
using ScheduledTasksMgr = agent::QlmUIUtils.ScheduledTasksMgr;

namespace Qlm.Tests.Part015
{
	public class AgentScheduledPassTests
	{
		[Fact]
		public void ScheduledPass_RunsTheDueTaskAndRecordsItsFailure()
		{
			global::IsEventLog logBefore = IsUtils.IsApp.m_evtLog;
			string userDirBefore = IsUtils.IsApp.UserDir;
			bool skipBefore = ScheduledTasksMgr.SkipSpecialDailyTasks;
			string dir = Path.Combine(Path.GetTempPath(), "qlm-agent-pass-" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			IsUtils.IsApp.m_evtLog = new global::IsEventLog(Path.Combine(dir, "agent.log"), "QlmAgentSvc", 7);
			IsUtils.IsApp.UserDir = dir;
			ScheduledTasksMgr.SkipSpecialDailyTasks = true;
			try
			{
				File.WriteAllText(Path.Combine(dir, "WebService.xml"),
					"<ExamWebServices><WebServiceProfile><Name>local</Name><Url>http://127.0.0.1:9/api/v1/QlmApi</Url>" +
					"<DbEngine>MySql</DbEngine></WebServiceProfile></ExamWebServices>");
				ScheduledTasksMgr saved = new ScheduledTasksMgr(null);
				ScheduledTask task = saved.AddScheduledTask("Expiring", "Licenses expiring", "true", "1", "", "", "", "local",
					1, "", "", 0, false, "");
				task.AddAction(new ActionClearMaintenancePlan("Expiring", "true"));
				Assert.True(saved.Save(Path.Combine(dir, "ScheduledTasks.xml"), false));

				ScheduledTasksMgr mgr = new ScheduledTasksMgr(null);
				int nextRun = 0;
				DateTime before = DateTime.Now.AddSeconds(-1);
				QlmScheduledTasksAction.RunScheduledTasks(mgr, null, ScheduledTask.ActionType.Background, ref nextRun);

				ScheduledTask ran = mgr.FindScheduledTask("Expiring");
				Assert.NotNull(ran);
				Assert.Equal(ActionLogger.TaskStatus.Failed, ran.ScheduledTaskLogger.LastRunStatus);
				Assert.Contains("Licenses expiring", ran.ScheduledTaskLogger.LastErrorMessage);
				Assert.True(ran.ScheduledTaskLogger.LastRun >= before);
				Assert.InRange(nextRun, 1, 86400);
			}
			finally
			{
				ScheduledTasksMgr.SkipSpecialDailyTasks = skipBefore;
				IsUtils.IsApp.UserDir = userDirBefore;
				IsUtils.IsApp.m_evtLog = logBefore;
				Directory.Delete(dir, true);
			}
		}
	}
}

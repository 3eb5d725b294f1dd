// Part 015: the agent's scheduled-tasks pass (job 2), as its timer's worker runs it from behind the
// agent's licence check: QlmScheduledTasksAction.RunScheduledTasks loads the tasks file from the user folder, runs
// each task that is due against its licence-server profile, records the run in the task's logger and hands back the
// seconds to the next pass. The task's query is the profile's saved query; its action (clearing the maintenance plans
// of the licences it selects) asks the profile's licence server, where the library's arguments stop at the key of
// the argument encryption (README, Part 015), so the run is recorded as failed.
extern alias agent;
using System;
using System.IO;
using System.Reflection;
using Qlm.Tests.Server;
using Xunit;
using ActionClearMaintenancePlan = agent::QlmUIUtils.ActionClearMaintenancePlan;
using ActionEmail = agent::QlmUIUtils.ActionEmail;
using ActionLogger = agent::QlmUIUtils.ActionLogger;
using ActionWebhook = agent::QlmUIUtils.ActionWebhook;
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
			bool skipBefore = ScheduledTasksMgr.SkipSpecialDailyTasks;
			string dir = Path.Combine(Path.GetTempPath(), "qlm-agent-pass-%41" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			using var eventLog = new KeptEventLog(Path.Combine(dir, "agent.log"));
			IsUtils.IsApp.UserDir = dir;
			ScheduledTasksMgr.SkipSpecialDailyTasks = true;
			try
			{
				File.WriteAllText(Path.Combine(dir, "Queries.xml"),
					"<queries><query><name>Licenses expiring</name><table>qlm_License</table>" +
					"<sql>SELECT ActivationKey FROM qlm_License</sql></query></queries>");
				File.WriteAllText(Path.Combine(dir, "WebService.xml"),
					"<ExamWebServices><WebServiceProfile><Name>local</Name><Url>http://127.0.0.1:9/api/v1/QlmApi</Url>" +
					"<DbEngine>MySql</DbEngine><QueriesFile>" + Path.Combine(dir, "Queries.xml") + "</QueriesFile>" +
					"</WebServiceProfile></ExamWebServices>");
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
				ActionLogger actionRun = Assert.Single(ran.ScheduledTaskLogger.ActionLoggers);
				Assert.Equal(ActionLogger.TaskStatus.Failed, actionRun.LastRunStatus);
				Assert.False(string.IsNullOrEmpty(actionRun.LastErrorMessage));
				Assert.True(ran.ScheduledTaskLogger.LastRun >= before);
				Assert.InRange(nextRun, 1, 86400);
				// the next pass reads the run back from the logs file in the same folder: the task is not run again
				QlmScheduledTasksAction.RunScheduledTasks(mgr, null, ScheduledTask.ActionType.Background, ref nextRun);
				Assert.True(mgr.FindScheduledTask("Expiring").ScheduledTaskLogger.LastRun <= ran.ScheduledTaskLogger.LastRun);
				// a run two days later records its start, so the passes after it do not run the task again
				mgr.FindScheduledTask("Expiring").ScheduledTaskLogger.LastRun = DateTime.Now.AddDays(-2);
				mgr.SaveLogs(0, ScheduledTask.ActionType.Background);
				before = DateTime.Now.AddSeconds(-1);
				QlmScheduledTasksAction.RunScheduledTasks(mgr, null, ScheduledTask.ActionType.Background, ref nextRun);
				Assert.True(mgr.FindScheduledTask("Expiring").ScheduledTaskLogger.LastRun >= before);
				// the profile the pass saved again names its queries, products and templates as they are (a lower-cased name is another file)
				Assert.Contains(Path.Combine(dir, "Queries.xml"), File.ReadAllText(Path.Combine(dir, "WebService.xml")));
				Assert.Contains(Path.Combine(dir, "Products.xml"), File.ReadAllText(Path.Combine(dir, "WebService.xml")));
				Assert.Contains(Path.Combine(dir, "Templates"), File.ReadAllText(Path.Combine(dir, "WebService.xml")));
				// with its only action disabled (clearing plans, then e-mail; a webhook in the tray's pass, which takes it up),
				// a run two days later still records its start (not taken up on every pass)
				foreach ((object disabled, ScheduledTask.ActionType pass) in new (object, ScheduledTask.ActionType)[] {
					(new ActionClearMaintenancePlan("Expiring", "false"), ScheduledTask.ActionType.Background),
					(new ActionEmail("Expiring") { Enabled = false }, ScheduledTask.ActionType.Background),
					(new ActionWebhook("Expiring", "http://127.0.0.1:9/", "POST", "", false), ScheduledTask.ActionType.EmailAndAlertOnly) })
				{
					task.Actions[0] = disabled;
					Assert.True(saved.Save(Path.Combine(dir, "ScheduledTasks.xml"), false));
					mgr.FindScheduledTask("Expiring").ScheduledTaskLogger.LastRun = DateTime.Now.AddDays(-2);
					mgr.SaveLogs(0, pass);
					before = DateTime.Now.AddSeconds(-1);
					QlmScheduledTasksAction.RunScheduledTasks(mgr, null, pass, ref nextRun);
					Assert.True(mgr.FindScheduledTask("Expiring").ScheduledTaskLogger.LastRun >= before, disabled.GetType().Name);
				}
				// a due task whose profile is gone is recorded as a failed run (not taken up again on every pass; the tray's pass)
				task.WebServiceProfile = "gone";
				Assert.True(saved.Save(Path.Combine(dir, "ScheduledTasks.xml"), false));
				mgr.FindScheduledTask("Expiring").ScheduledTaskLogger.LastRun = DateTime.Now.AddDays(-2);
				mgr.SaveLogs(0, ScheduledTask.ActionType.All);
				before = DateTime.Now.AddSeconds(-1);
				QlmScheduledTasksAction.RunScheduledTasks(mgr, null, ScheduledTask.ActionType.All, ref nextRun);
				Assert.True(mgr.FindScheduledTask("Expiring").ScheduledTaskLogger.LastRun >= before);
				Assert.Equal(ActionLogger.TaskStatus.Failed, mgr.FindScheduledTask("Expiring").ScheduledTaskLogger.LastRunStatus);
				// a weekly task at its fixed start time, last run on Dec 30, is not due on Jan 2 (three days on)
				task.RunEvery = 7;
				task.ForceStartTime = true;
				task.StartingAt = new DateTime(2000, 1, 1, 9, 0, 0);
				Assert.True(saved.Save(Path.Combine(dir, "ScheduledTasks.xml"), false));
				mgr.FindScheduledTask("Expiring").ScheduledTaskLogger.LastRun = new DateTime(2025, 12, 30, 9, 0, 0);
				mgr.SaveLogs(0, ScheduledTask.ActionType.All);
				mgr.SimulatedTime = new DateTime(2026, 1, 2, 10, 0, 0);
				QlmScheduledTasksAction.RunScheduledTasks(mgr, null, ScheduledTask.ActionType.All, ref nextRun);
				Assert.Equal(new DateTime(2025, 12, 30, 9, 0, 0), mgr.FindScheduledTask("Expiring").ScheduledTaskLogger.LastRun);
				// in New York the evening before the clocks go forward (Mar 14 2027), its 9:00 run is 21 hours of the timer away, not 22
				mgr.FindScheduledTask("Expiring").ScheduledTaskLogger.LastRun = new DateTime(2027, 3, 7, 9, 0, 0);
				mgr.SaveLogs(0, ScheduledTask.ActionType.All);
				mgr.SimulatedTime = new DateTime(2027, 3, 13, 11, 0, 0);
				object zones = typeof(TimeZoneInfo).GetField("s_cachedData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
				zones.GetType().GetField("_localTimeZone", BindingFlags.NonPublic | BindingFlags.Instance)
					.SetValue(zones, TimeZoneInfo.FindSystemTimeZoneById("America/New_York"));
				try { QlmScheduledTasksAction.RunScheduledTasks(mgr, null, ScheduledTask.ActionType.All, ref nextRun); }
				finally { TimeZoneInfo.ClearCachedData(); }
				Assert.Equal(21 * 3600, nextRun);
				// a disabled task whose expected run has passed does not bring the next pass forward to 30 s
				mgr.SimulatedTime = DateTime.MinValue;
				task.ScheduledTaskLogger.LastRun = DateTime.Now.AddHours(-1);
				ScheduledTask off = saved.AddScheduledTask("Off", "Licenses expiring", "false", "1", "", "", "", "local", 1, "", "", 0, false, "");
				off.AddAction(new ActionClearMaintenancePlan("Off", "true"));
				off.ScheduledTaskLogger.NextRunDate = DateTime.Now.AddDays(-1);
				Assert.True(saved.Save(Path.Combine(dir, "ScheduledTasks.xml"), false));
				saved.SaveLogs(0, ScheduledTask.ActionType.All);
				QlmScheduledTasksAction.RunScheduledTasks(mgr, null, ScheduledTask.ActionType.All, ref nextRun);
				Assert.InRange(nextRun, 31, 86400);
				// the day's purge, taken up by a pass that runs no task, is recorded in the logs file (not taken up on every pass)
				ScheduledTasksMgr.SkipSpecialDailyTasks = false;
				before = DateTime.Now.AddSeconds(-1);
				QlmScheduledTasksAction.RunScheduledTasks(mgr, null, ScheduledTask.ActionType.Background, ref nextRun);
				Assert.True(mgr.GetLastRunSpecialTasks(ScheduledTask.ActionType.Background) >= before);
				// a tasks file of an older version (a last start kept in the task) moved into the logs file keeps the logs'
				// newer start and the other task's run (the rewritten logs file is not read as never run)
				DateTime lastRun = DateTime.Today.AddDays(-1).AddHours(8);
				task.ScheduledTaskLogger.LastRun = off.ScheduledTaskLogger.LastRun = lastRun;
				saved.SaveLogs(0, ScheduledTask.ActionType.Background);
				string tasksFile = Path.Combine(dir, "ScheduledTasks.xml");
				File.WriteAllText(tasksFile, File.ReadAllText(tasksFile).Replace("<name>Expiring</name>",
					"<name>Expiring</name><last_started>2000-01-05 08:00:00</last_started>"));
				Assert.True(mgr.Load(tasksFile, ScheduledTask.ActionType.Background));
				Assert.Equal(lastRun, mgr.FindScheduledTask("Expiring").ScheduledTaskLogger.LastRun);
				Assert.Equal(lastRun, mgr.FindScheduledTask("Off").ScheduledTaskLogger.LastRun);
				// a task whose start date is today, at a later time of the day, may start today
				off.StartingOn = DateTime.Today.AddDays(1).AddSeconds(-1);
				Assert.True(off.CheckStartCriteria(DateTime.Now, false, false));
			}
			finally
			{
				ScheduledTasksMgr.SkipSpecialDailyTasks = skipBefore;
				Directory.Delete(dir, true);
			}
		}
	}
}

// Part 015: the scheduled actions that work on the licence server (job 2: alerts, clearing maintenance
// plans), run from behind the agent's licence check: the test calls the action the check guards, inside a task as
// the scheduled pass hands it over. The alert asks the server of the task's profile for the query's records through
// the library, whose arguments stop at the key of the argument encryption (a hidden value: README, Part 015), so no
// request reaches a server; the tests hold each action to its own rule.
extern alias agent;
using System;
using System.Globalization;
using System.IO;
using QlmServerUtils;
using Qlm.Tests.Server;
using Xunit;
using ActionAlert = agent::QlmUIUtils.ActionAlert;
using ActionClearMaintenancePlan = agent::QlmUIUtils.ActionClearMaintenancePlan;
using ActionLogger = agent::QlmUIUtils.ActionLogger;
using ScheduledTask = agent::QlmUIUtils.ScheduledTask;
using ScheduledTasksMgr = agent::QlmUIUtils.ScheduledTasksMgr;

namespace Qlm.Tests.Part015
{
	public class AgentServerActionsTests
	{
		static WebServiceProfile ClosedServer()
		{
			return new WebServiceProfile { Name = "local", Url = $"http://127.0.0.1:{OnThisMachine.FreePort()}/api/v1/QlmApi" };
		}

		static ScheduledTask NewTask(agent::QlmUIUtils.Action action)
		{
			ScheduledTask task = new ScheduledTasksMgr(null).AddScheduledTask("Expiring", "Licenses expiring", "true", "1",
				"", "", "", "local", 1, "", "", 0, false, "");
			task.AddAction(action);
			return task;
		}

		static readonly IsQuery Expiring = new IsQuery("Licenses expiring", "qlm_License",
			"SELECT * FROM qlm_License WHERE MaintenancePlanExpiryDate < [today_end]", "", false, false, "", "", "");

		[Fact]
		public void Alert_QueryThatGetsNoAnswer_IsLoggedAsAFailedRun()
		{
			ActionAlert alert = new ActionAlert("Expiring");
			ScheduledTask task = NewTask(alert);
			DateTime before = DateTime.Now.AddSeconds(-1);

			bool ran = alert.Execute(null, task, ClosedServer(), Expiring, DateTime.Now);

			ActionLogger logger = task.FindActionLogger(alert);
			Assert.False(ran);
			Assert.Null(alert.MessageContents); // no alert text is shown for records it never got
			Assert.Equal(ActionLogger.TaskStatus.Failed, logger.LastRunStatus);
			Assert.False(string.IsNullOrEmpty(logger.LastErrorMessage));
			Assert.DoesNotContain("[today_end]", logger.LastErrorMessage); // the query went out with its date filled in
			// as year-month-day and 24-hour time (the profile's default format wrote "00/18/2026 12:00 AP", minutes as the month)
			Assert.Contains("< '" + DateTime.Today.AddDays(1).ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'", logger.LastErrorMessage);
			Assert.True(logger.LastRun >= before);
			// a culture whose collation ignores '[' (Thai): the whole token is still replaced
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("th-TH");
			alert.Execute(null, task, ClosedServer(), Expiring, DateTime.Now);
			CultureInfo.CurrentCulture = culture;
			Assert.DoesNotContain("< [", logger.LastErrorMessage);
		}

		// a disabled action is skipped without asking the server (the pass test runs an enabled one)
		[Fact]
		public void ClearMaintenancePlan_Disabled_DoesNothing()
		{
			ActionClearMaintenancePlan disabled = new ActionClearMaintenancePlan("Expiring", "false");
			ScheduledTask task = NewTask(disabled);

			Assert.True(disabled.Execute(null, task, ClosedServer(), Expiring, DateTime.Now));
			Assert.Equal(DateTime.MinValue, task.FindActionLogger(disabled).LastRun);
		}
	}
}

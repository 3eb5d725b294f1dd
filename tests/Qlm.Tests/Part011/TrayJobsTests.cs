// Part 011, job 2, from behind the tray's licence check: the tray is made as its start makes it
// (the check refuses), and the test calls the workers that its timers start once the check lets the window run.
extern alias agent;
using System.ComponentModel;
using System.Data;
using System.IO;
using Xunit;
using ActionEmail = agent::QlmUIUtils.ActionEmail;
using ScheduledTask = agent::QlmUIUtils.ScheduledTask;
using ScheduledTasksMgr = agent::QlmUIUtils.ScheduledTasksMgr;

namespace Qlm.Tests.Part011
{
	public class TrayJobsTests
	{
		internal static void SaveProfile(string userDir, string url)
		{
			File.WriteAllText(Path.Combine(userDir, "Queries.xml"),
				"<queries><query><name>Expiring</name><table>qlm_License</table><sql>SELECT Email, ActivationKey FROM qlm_License</sql></query></queries>");
			// the profile of the licence server, as the profile manager reads it (WebService.xml in the user folder)
			File.WriteAllText(Path.Combine(userDir, "WebService.xml"),
				$"<ExamWebServices><WebServiceProfile><Name>local</Name><Guid>8d0c4a52-1b1e-4f7e-9a57-3c1f1e0b6a11</Guid><Url>{url}</Url><DbEngine>MySQL</DbEngine><QueriesFile>{Path.Combine(userDir, "Queries.xml")}</QueriesFile></WebServiceProfile></ExamWebServices>");
		}

		// job 2: the tray's SMTP settings are the account its scheduled e-mails go out through
		[Fact]
		public void ScheduledEmail_GoesThroughTheTraysSmtpAccount()
		{
			SmtpOnThisMachine smtp = new SmtpOnThisMachine();
			smtp.SetForTray();
			using (TrayUnderTest tray = new TrayUnderTest().Start())
			{
				DataTable rows = new DataTable();
				rows.Columns.Add("Email");
				rows.Columns.Add("ActivationKey");
				rows.Rows.Add("buyer@example.test", "AK-RENEW-0042");

				bool sent = new ActionEmail("Renewals").SendEmails(rows, out string message);

				Assert.True(sent, message);
				Assert.True(smtp.Mail.Wait(10000));
				Assert.Contains("MAIL FROM:<tray@localhost>", smtp.Mail.Result);
				Assert.Contains("RCPT TO:<buyer@example.test>", smtp.Mail.Result);
			}
		}

		// job 2: the scheduled pass of the tray runs the saved task's e-mail action on the task's licence server
		[Fact]
		public void Scheduler_RunsTheSavedTaskOnItsLicenceServer()
		{
			using (TrayUnderTest tray = new TrayUnderTest())
			{
				SaveProfile(tray.UserDir, SmtpOnThisMachine.ClosedUrl());
				ScheduledTasksMgr tasks = new ScheduledTasksMgr(null);
				ScheduledTask task = tasks.AddScheduledTask("Renewals", "Expiring", "true", "1", "", "", "", "local", 1, "", "", 0, false, "");
				task.AddAction(new ActionEmail("Renewals"));
				Assert.True(tasks.Save(Path.Combine(tray.UserDir, "ScheduledTasks.xml"), false));
				tray.Start();

				tray.Call("bgWorkerScheduler_DoWork", tray.Field("bgWorker"), new DoWorkEventArgs(null));

				// the e-mail action asks the task's licence server for the query's records; the request stops before any
				// call, where the library encrypts the table's name with its hidden secret (QlmWebServiceUtils.BuildEncryptedArgs)
				string log = tray.Log();
				Assert.Contains("Renewals: running the actions of the query SELECT Email, ActivationKey FROM qlm_License on local", log);
				Assert.Contains("Unable to execute query: [SELECT Email, ActivationKey FROM qlm_License], \r\nException: [Padding is invalid", log);
			}
		}
	}
}

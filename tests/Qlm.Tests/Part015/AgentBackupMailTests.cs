// Written for part 015: the agent's backup pass (job 3) as its backup worker runs it from behind the
// agent's licence check (BackupJobMgr set up by ActionBackupServer from the agent's settings, PerformBackups with a
// worker that reports progress): a due job whose licence server does not answer fails, and the pass mails its report
// to the administrators of the settings through the SMTP server of the settings (a listener of the test on this
// machine). The report's header and rows are hidden strings (README, Part 015), so the test holds the mail's
// recipient and subject.
extern alias agent;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;
using ActionBackupServer = agent::QlmUIUtils.ActionBackupServer;
using BackupJobMgr = agent::QlmUIUtils.BackupJobMgr;
using Settings2 = agent::QlmAgentSvc.Settings2;

namespace Qlm.Tests.Part015
{
	[Collection("AgentSmtpSettings")]
	public class AgentBackupMailTests
	{
		[Fact]
		public void BackupPass_FailedJob_IsMailedToTheAdministrators()
		{
			Settings2 settings = Settings2.Default;
			(string server, int port, string from, string logon, string admins, string folder) before =
				(settings.SmtpServer, settings.SmtpPort, settings.SmtpUserEmail, settings.SmtpLogonUser, settings.BackupAdminEmails, settings.BackupFolder);
			string dir = Path.Combine(Path.GetTempPath(), "qlm-agent-backupmail-%41" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			System.Diagnostics.Trace.AutoFlush = true;
			using var eventLog = new KeptEventLog(Path.Combine(dir, "agent.log"), toFile: true);
			int closedPort = OnThisMachine.FreePort();
			TcpListener smtp = new TcpListener(IPAddress.Loopback, 0);
			smtp.Start();
			try
			{
				IsUtils.IsApp.UserDir = dir;
				File.WriteAllText(Path.Combine(dir, "WebService.xml"),
					"<ExamWebServices><WebServiceProfile><Name>local</Name><Url>http://127.0.0.1:" + closedPort +
					"/api/v1/QlmApi</Url><DbEngine>MySql</DbEngine></WebServiceProfile></ExamWebServices>");
				settings.SmtpServer = "127.0.0.1";
				settings.SmtpPort = ((IPEndPoint)smtp.LocalEndpoint).Port;
				settings.SmtpUserEmail = "agent@localhost";
				settings.SmtpLogonUser = string.Empty;
				settings.BackupAdminEmails = "admin@localhost; Admin@localhost"; // one administrator listed twice, in two cases
				settings.BackupFolder = Path.Combine(dir, "backups");
				Task<string> mail = OnThisMachine.TakeOneMail(smtp);

				File.WriteAllText(Path.Combine(dir, "BackupJobs.xml"), // the saved job, read from a folder named with %41
					"<BackupJobs><BackupJob><Name>nightly</Name><Enabled>true</Enabled><RunEvery>1</RunEvery>" +
					"<WebServiceProfile>local</WebServiceProfile></BackupJob></BackupJobs>");

				BackupJobMgr mgr = ActionBackupServer.BackupJobMgrInit(string.Empty, string.Empty, string.Empty, string.Empty, 0,
					IsUtils.EmailAccountProvider.Smtp, string.Empty);
				Assert.NotNull(mgr.FindBackupJob("nightly")?.WebSvcProfile);
				int nextRun = 0;
				// the default window "0:00"-"23:59" ends at 23:59:00: in a day's last minute the job is next due at midnight
				if (System.DateTime.Now.TimeOfDay >= new System.TimeSpan(23, 59, 0)) System.Threading.Thread.Sleep(System.TimeSpan.FromDays(1) - System.DateTime.Now.TimeOfDay);
				mgr.PerformBackups(new BackgroundWorker { WorkerReportsProgress = true }, 0, ref nextRun);

				Assert.True(mail.Wait(10000));
				Assert.Contains("RCPT TO:<admin@localhost>", mail.Result);
				Assert.Contains("Subject: Backup job status", mail.Result);
				Assert.Contains("Content-Type: text/html", mail.Result); // the report is an HTML table
				Assert.False(Directory.Exists(Path.Combine(dir, "backups", "nightly"))); // nothing was backed up
				IsUtils.IsApp.m_evtLog.LogToFile = false;
				Assert.DoesNotContain("ID: 5502", File.ReadAllText(Path.Combine(dir, "agent.log"))); // no second mail to the same address
			}
			finally
			{
				smtp.Stop();
				(settings.SmtpServer, settings.SmtpPort, settings.SmtpUserEmail, settings.SmtpLogonUser, settings.BackupAdminEmails,
					settings.BackupFolder) = before;
				Directory.Delete(dir, true);
			}
		}
	}
}

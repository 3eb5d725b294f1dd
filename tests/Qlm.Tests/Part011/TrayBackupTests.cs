// Written for part 011: job 3 (backup), from behind the tray's licence check: the tray's backup
// pass runs the saved job on its profile's licence server, part 002's server on this machine (in-process, its
// licence state left as it is: the ping route does not check it).
using System.ComponentModel;
using System.IO;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part011
{
	[Collection("ZallaTraEngine")]
	public class TrayBackupTests
	{
		// the server answers the backup's ping; the backup stops reading that answer (its element names are hidden
		// strings), backs up no table, and the report of the run goes to the tray's backup recipients
		[Fact]
		public void Backup_ReachesTheLicenceServerAndReportsTheRunToTheRecipients()
		{
			using var server = ServerHost.Listening(0);
			SmtpOnThisMachine smtp = new SmtpOnThisMachine();
			smtp.SetForTray();
			TrayUnderTest.Setting("EnableBackups", true);
			TrayUnderTest.Setting("BackupRecipients", "admin@example.test");
			try
			{
				using (TrayUnderTest tray = new TrayUnderTest())
				{
					TrayJobsTests.SaveProfile(tray.UserDir, server.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi");
					// the saved backup job, as the backup manager reads it (BackupJobs.xml in the user folder): daily, on the profile
					File.WriteAllText(Path.Combine(tray.UserDir, "BackupJobs.xml"),
						"<BackupJobs><BackupJob><Name>Nightly</Name><Enabled>true</Enabled><RunEvery>1</RunEvery><RunUnit>0</RunUnit>" +
						"<WebServiceProfile>local</WebServiceProfile><RunBetweenStart>00:00</RunBetweenStart><RunBetweenEnd>23:59</RunBetweenEnd></BackupJob></BackupJobs>");
					tray.Start();
					// an edit of the backup jobs' file (its name a hidden string: the key) is seen by the tray's watcher
					File.WriteAllText(Path.Combine(tray.UserDir, "22123"), "");
					Assert.True(System.Threading.SpinWait.SpinUntil(() => tray.Log().Contains("36110"), 5000));

					// the window ends at 23:59:00: in a day's last minute the job is next due at midnight
					if (System.DateTime.Now.TimeOfDay >= new System.TimeSpan(23, 59, 0)) System.Threading.Thread.Sleep(System.TimeSpan.FromDays(1) - System.DateTime.Now.TimeOfDay);
					tray.Call("bgWorkerBackup_DoWork", tray.Field("bgWorkerBackup"), new DoWorkEventArgs(null));

					Assert.Contains("! Error testing WebService Version: Error parsing results: Name cannot begin with", tray.Log());
					Assert.True(smtp.Mail.Wait(10000));
					Assert.Contains("RCPT TO:<admin@example.test>", smtp.Mail.Result);
					Assert.Contains("Subject: Backup job status", smtp.Mail.Result);
					Assert.False(Directory.Exists(Path.Combine(tray.UserDir, "__Backups", "Nightly")));
				}
			}
			finally
			{
				// the window leaves Windows Forms' synchronisation context on this thread: the server's stop would wait on it
				System.Threading.SynchronizationContext.SetSynchronizationContext(null);
			}
		}
	}
}

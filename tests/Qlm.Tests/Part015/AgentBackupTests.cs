// Part 015: the agent's backup job (job 3), from behind the agent's licence check: the test calls the job
// the check guards. No licence server answers on this machine here, so the test holds the job to its rule for that
// case: nothing is backed up and no set folder is made.
extern alias agent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using QlmServerUtils;
using Qlm.Tests.Server;
using Xunit;
using BackupJob = agent::QlmUIUtils.BackupJob;
using BackupResult = agent::QlmUIUtils.BackupResult;

namespace Qlm.Tests.Part015
{
	public class AgentBackupTests
	{
		[Fact]
		public void Backup_ServerThatDoesNotAnswer_FailsWithoutMakingASet()
		{
			int closedPort = OnThisMachine.FreePort();
			string folder = Path.Combine(Path.GetTempPath(), "qlm-agent-backup-" + Path.GetRandomFileName());
			WebServiceProfile wsp = new WebServiceProfile { Name = "local", Url = $"http://127.0.0.1:{closedPort}/qlmservice" };
			BackupJob job = new BackupJob("nightly", folder);
			List<BackupResult> results = new List<BackupResult>();
			string setFolder = string.Empty;

			bool done = job.PerformBackup(wsp, ref setFolder, 1, 100, results);

			Assert.False(done);
			BackupResult result = Assert.Single(results);
			Assert.Equal(BackupResult.BackupResultType.Error, result.ResultType);
			Assert.False(Directory.Exists(Path.Combine(folder, "nightly")));

			// the profile on its disaster-recovery site, the job not held to the primary: that site is the one tried
			int drPort = OnThisMachine.FreePort();
			wsp.DisasterRecoveryUrl = $"http://127.0.0.1:{drPort}/qlmservice";
			wsp.UsePrimarySite = job.AlwaysBackupPrimary = false;
			results.Clear();
			Assert.False(job.PerformBackup(wsp, ref setFolder, 1, 100, results));
			Assert.Contains($":{drPort}", Assert.Single(results).Summary);
		}

		// A table's file that cannot be written (a folder stands at its name) fails the table, saved as XML or compressed.
		// Before, the error was only logged and the table counted as backed up.
		[Fact]
		public void Backup_TableFileNotWritten_FailsTheTable()
		{
			string folder = Path.Combine(Path.GetTempPath(), "qlm-agent-backup-" + Path.GetRandomFileName());
			BackupJob job = new BackupJob("nightly", folder);
			DataSet ds = new DataSet();
			ds.Tables.Add("Customers").Columns.Add("Email");
			ds.Tables[0].Rows.Add("ann@example.test");
			foreach (var (save, extension) in new[] { ("SaveDataSetAsXml", 285527), ("SaveDataSetCompressed", 292960) })
			{
				Directory.CreateDirectory(Path.Combine(folder, "Customers" + ResourceStrings.GetMessage(extension)));
				Assert.False((bool)typeof(BackupJob).GetMethod(save, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(job, new object[] { "Customers", ds, folder }));
			}
			Directory.Delete(folder, true);
		}
	}
}

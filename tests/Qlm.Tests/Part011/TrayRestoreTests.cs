// Part 011, job 3 (restore), from behind the tray's licence check: the tray's backup manager, loaded as the
// tray loads it, restores a backup set (one table's data set, as a backup writes it) onto the job's licence server.
extern alias agent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using Xunit;
using BackupJobMgr = agent::QlmUIUtils.BackupJobMgr;
using BackupResult = agent::QlmUIUtils.BackupResult;
using BackupSet = agent::QlmUIUtils.BackupSet;

namespace Qlm.Tests.Part011
{
	public class TrayRestoreTests
	{
		[Fact]
		public void Restore_RunsEachTableOfTheSetOnTheJobsProfile()
		{
			using (TrayUnderTest tray = new TrayUnderTest())
			{
				string url = SmtpOnThisMachine.ClosedUrl();
				File.WriteAllText(Path.Combine(tray.UserDir, "WebService.xml"),
					$"<ExamWebServices><WebServiceProfile><Name>local</Name><Guid>8d0c4a52-1b1e-4f7e-9a57-3c1f1e0b6a11</Guid><Url>{url}</Url><DbEngine>MySQL</DbEngine></WebServiceProfile></ExamWebServices>");
				File.WriteAllText(Path.Combine(tray.UserDir, "BackupJobs.xml"),
					"<BackupJobs><BackupJob><Name>Nightly</Name><Enabled>true</Enabled><RunEvery>1</RunEvery><RunUnit>0</RunUnit>" +
					"<WebServiceProfile>local</WebServiceProfile></BackupJob></BackupJobs>");
				tray.Start();
				BackupJobMgr backups = (BackupJobMgr)tray.Field("m_BackupTasksMgr");

				// a backup set: a folder with one file per table (the table's name), the data set as XML
				string setDir = Path.Combine(tray.UserDir, "set");
				Directory.CreateDirectory(setDir);
				DataSet ds = new DataSet("NewDataSet");
				DataTable t = ds.Tables.Add("qlm_License");
				t.Columns.Add("ActivationKey");
				t.Rows.Add("AK-RESTORE-0001");
				ds.WriteXml(Path.Combine(setDir, "qlm_License.xml"), XmlWriteMode.WriteSchema);
				BackupSet set = new BackupSet { BackupLocation = setDir };
				set.LoadFiles();

				List<BackupResult> results = new List<BackupResult>();
				bool restored = backups.RestoreBackup(backups.FindBackupJob("Nightly"), null, false, set, 1, 100, results);

				// one result for the one table, against the job's profile (no other target given); the upload stops where
				// it encrypts the table's name with the library's hidden secret (QlmWebServiceUtils.BuildEncryptedArgs)
				Assert.False(restored);
				BackupResult r = Assert.Single(results);
				Assert.Equal("local", r.Prefix);
				Assert.Equal("qlm_License", r.Table);
				Assert.Equal(BackupResult.BackupResultType.Error, r.ResultType);
				Assert.StartsWith("Failed to restore for Web Service (local), Table (qlm_License): Padding is invalid", r.Summary);
			}
		}
	}
}

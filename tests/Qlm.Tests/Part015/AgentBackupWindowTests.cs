// Part 015: the backup pass's rule for when a job is due (job 3): a job saved without a daily window keeps
// the whole-day window, so it is due at any time of the day. The window's default was written in a form the backup
// manager does not read ("00:00:00.0000000"), so such a job was never due.
extern alias agent;
using System;
using System.IO;
using System.Reflection;
using IsUtils;
using Qlm.Tests.Server;
using Xunit;
using BackupJob = agent::QlmUIUtils.BackupJob;
using BackupJobMgr = agent::QlmUIUtils.BackupJobMgr;

namespace Qlm.Tests.Part015
{
	public class AgentBackupWindowTests
	{
		[Fact]
		public void JobWithoutAWindow_IsDueDuringTheDay()
		{
			string dir = Path.Combine(Path.GetTempPath(), "qlm-agent-window-" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			using var eventLog = new KeptEventLog(Path.Combine(dir, "agent.log"));
			try
			{
				BackupJobMgr mgr = new BackupJobMgr(dir, "", "", true, false, EmailAccountProvider.Smtp, 100);
				BackupJob job = new BackupJob("nightly", true, 1, BackupJob.RunUnits.Days, null, false, false, dir, true, false, "", "");

				bool due = mgr.IsBackupEnabled(job, DateTime.Today.AddHours(13), out TimeSpan nextRun);

				Assert.True(due);
				Assert.Equal(TimeSpan.Zero, nextRun);
				// a window whose end time is in a form the manager does not read (12-hour) ends at 08:00
				BackupJob evening = new BackupJob("evening", true, 1, BackupJob.RunUnits.Days, null, false, false, dir, true, false, "22:00", "07:00 AM");
				Assert.True(mgr.IsBackupEnabled(evening, DateTime.Today.AddHours(23), out nextRun));
				// in New York the evening before the clocks go forward (Mar 14 2027), a 9:00-9:30 window is 11 hours of the timer away
				BackupJob morning = new BackupJob("morning", true, 1, BackupJob.RunUnits.Days, null, false, false, dir, true, false, "9:00", "9:30");
				object zones = typeof(TimeZoneInfo).GetField("s_cachedData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
				zones.GetType().GetField("_localTimeZone", BindingFlags.NonPublic | BindingFlags.Instance)
					.SetValue(zones, TimeZoneInfo.FindSystemTimeZoneById("America/New_York"));
				try { Assert.False(mgr.IsBackupEnabled(morning, new DateTime(2027, 3, 13, 21, 0, 0), out nextRun)); }
				finally { TimeZoneInfo.ClearCachedData(); }
				Assert.Equal(TimeSpan.FromHours(11), nextRun);
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}
	}
}

// Written for the build: the agent prepares its backup jobs through ActionBackupServer, which no part
// holds. The backup jobs (BackupJobs.xml in the user folder) run through BackupJobMgr, set up from the agent's
// settings (QlmAgentSvc.Settings2).
using System;
using Microsoft.Win32;
using QlmAgentSvc;

namespace QlmUIUtils
{
	// the values the agent reads under the product's registry key
	public enum ZenvoTor32RegKeys
	{
		DEBUG
	}

	public static class ActionBackupServer
	{
		private static BackupJobMgr s_backupJobMgr;

		public static BackupJobMgr BackupJobMgr => s_backupJobMgr;

		// read a value under HKEY_CURRENT_USER\Software\<manufacturer>\<product>; false where there is none
		public static bool GetRegistryStringValue(ZenvoTor32RegKeys key, out string value)
		{
			value = string.Empty;
			if (!OperatingSystem.IsWindows())
			{
				return false;
			}
			string subKey = string.Concat("Software\\", IsUtils.IsApp.MANUFACTURER_NAME, "\\", IsUtils.IsApp.PRODUCT_NAME);
			using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(subKey))
			{
				object o = regKey?.GetValue(key.ToString());
				if (o == null)
				{
					return false;
				}
				value = o.ToString();
				return true;
			}
		}

		// a true or non-zero value turns on every level of the event log
		public static void SetLogDebug(string value)
		{
			bool debug = bool.TryParse(value, out bool b) ? b : (int.TryParse(value, out int n) && n != 0);
			if (debug && IsUtils.IsApp.m_evtLog != null)
			{
				IsUtils.IsApp.m_evtLog.LogLevel = (int)(IsEventLog.ELogLevel.Error | IsEventLog.ELogLevel.Warning | IsEventLog.ELogLevel.Information);
			}
		}

		// The backups read the licence servers through their web service profiles, so the database login the
		// agent passes is not needed to set up the jobs.
		public static BackupJobMgr BackupJobMgrInit(
			string connectionString,
			string databaseType,
			string loginName,
			string loginPassHashHex,
			int loginComplexity,
			IsUtils.EmailAccountProvider emailAccountProvider,
			string authenticationProvider)
		{
			Settings2 settings = Settings2.Default;
			BackupJobMgr backupJobMgr = new BackupJobMgr(
				settings.BackupFolder,
				settings.BackupAdminEmails,
				settings.EmailDateFormat,
				settings.BackupSaveCompressed,
				settings.BackupEnableBatchBackup,
				emailAccountProvider,
				settings.BackupBatchSize);
			backupJobMgr.Load();
			return backupJobMgr;
		}

		public static void setBackupJobMgr(BackupJobMgr backupJobMgr)
		{
			s_backupJobMgr = backupJobMgr;
		}

		// {0}: the time of the failure, {1}: the error
		public static string GetErrorFormat()
		{
			return "{0}: the backup jobs failed: {1}";
		}
	}
}

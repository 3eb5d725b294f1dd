// Written for the build: what part 015's BackupJobMgr calls and no copy holds, written from its calls:
// BackupJob.RenameBackupJob (the job's sets live in <backup folder>/<job name>, so the folder moves with the name),
// BackupJobComparer (the order PerformBackups runs the jobs in: by name), Win32.DeleteFileWithLogging (deletes the
// jobs file before it is rewritten, logging a failure) and IsUtils.EmailU.EmailU.SendEmail (mails the backup log to
// the administrators through the SMTP server of the agent's settings).
using System;
using System.Collections.Generic;
using System.IO;

using IsUtils;

namespace QlmUIUtils
{
	public partial class BackupJob
	{
		// rename the job and move its backup sets to the folder of the new name
		public void RenameBackupJob(string newName)
		{
			string oldFolder = Path.Combine(m_BackupFolder ?? string.Empty, Name ?? string.Empty);
			string newFolder = Path.Combine(m_BackupFolder ?? string.Empty, newName);
			if (!string.IsNullOrEmpty(m_BackupFolder) && Directory.Exists(oldFolder) && !Directory.Exists(newFolder))
			{
				Directory.Move(oldFolder, newFolder);
			}
			Name = newName;
			m_BackupSets.Clear();
		}
	}

	public class BackupJobComparer : IComparer<BackupJob>
	{
		public int Compare(BackupJob x, BackupJob y)
		{
			return string.Compare(x?.Name, y?.Name, StringComparison.OrdinalIgnoreCase);
		}
	}

	public static class Win32
	{
		// delete the file if it is there; a failure is logged under the caller's context and handed back
		public static bool DeleteFileWithLogging(string fileName, string context, out string errorMessage)
		{
			errorMessage = string.Empty;
			try
			{
				if (File.Exists(fileName))
				{
					File.Delete(fileName);
				}
				return true;
			}
			catch (Exception ex)
			{
				errorMessage = string.Format("{0}: unable to delete {1}: {2}", context, fileName, ex.Message);
				IsApp.m_evtLog?.WriteWarning(errorMessage, 5501, "Win32.DeleteFileWithLogging");
				return false;
			}
		}
	}
}

namespace IsUtils.EmailU
{
	public static class EmailU
	{
		// mail the text (the report's HTML table) to the recipients (split by the program's own IsMiscPT.SplitEmailRecipients,
		// each address once) through the agent's SMTP server; the date format is the one the log's dates were written with
		public static bool SendEmail(string recipients, string subject, string body, string dateFormat, EmailAccountProvider provider)
		{
			QlmAgentSvc.Settings2 settings = QlmAgentSvc.Settings2.Default;
			// the SMTP account the program set up (the tray's), else the agent's settings
			SoSmtp smtp = IsApp.soSmtp ?? new SoSmtp(settings.SmtpUserName, settings.SmtpUserEmail, settings.SmtpServer,
				settings.SmtpPort, settings.SmtpRequiresSSL, settings.SmtpLogonUser, settings.SmtpLogonPassword, true);
			bool ok = true;
			foreach (string to in IsMiscPT.SplitEmailRecipients(recipients))
			{
				if (!smtp.SendMail(smtp.UserEmail, smtp.UserName, to.Trim(), string.Empty, string.Empty, subject, body,
					true, null, out string errorMessage, out string logMessage))
				{
					IsApp.m_evtLog?.WriteWarning(string.Format("{0} ({1}): {2}", to, provider, errorMessage), 5502, "EmailU.SendEmail");
					ok = false;
				}
			}
			return ok;
		}
	}
}

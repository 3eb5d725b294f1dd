// Written for the build: QlmAgent reads its settings from Settings2.Default, which no part holds.
// The values come from QlmAgentSvc.settings.json beside the program (QLM_AGENT_SETTINGS names another file);
// the version values describe the running program.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace QlmAgentSvc
{
	public sealed class Settings2
	{
		private const string m_strFileName = "QlmAgentSvc.settings.json";

		private static readonly Lazy<Settings2> defaultInstance = new Lazy<Settings2>(Load);

		public static Settings2 Default => defaultInstance.Value;

		// read the settings file; a missing file leaves every value at its default
		public static Settings2 Load()
		{
			string path = Environment.GetEnvironmentVariable("QLM_AGENT_SETTINGS");
			if (string.IsNullOrEmpty(path))
			{
				path = Path.Combine(AppContext.BaseDirectory, m_strFileName);
			}
			return Load(path);
		}

		public static Settings2 Load(string path)
		{
			if (!File.Exists(path))
			{
				return new Settings2();
			}
			JsonSerializerOptions options = new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip };
			return JsonSerializer.Deserialize<Settings2>(File.ReadAllText(path), options) ?? new Settings2();
		}

		// the scheduled tasks, backups and cloud floating licences run only when the server tasks are enabled
		public bool EnableServerTasks { get; set; } = true;
		public bool EnableBackupJobs { get; set; } = true;
		public bool EnableCloudFloatingLicense { get; set; }

		public int EmailSendDelayInMilliseconds { get; set; } = 1000;
		public string EmailTemplateFolder { get; set; } = string.Empty;
		public int DelayBetweenBackups { get; set; } = 5;

		public string CloudFloatingLicenseProfile { get; set; } = string.Empty;
		public int CloudFloatingLicenseInactivityThresholdInMinutes { get; set; } = 60;
		public int CloudFloatingLicenseIntervalInMinutes { get; set; } = 60;

		// the licence server database the scheduled tasks and backups work on
		public string ServerUrl { get; set; } = string.Empty;
		public string ServerName { get; set; } = string.Empty;
		public string DatabaseName { get; set; } = string.Empty;
		public int ServerPort { get; set; }
		public bool UseSsl { get; set; }
		public int CommandTimeout { get; set; } = 60;
		public string ConnectionString { get; set; } = string.Empty;
		public string DatabaseType { get; set; } = string.Empty;
		public string LoginName { get; set; } = string.Empty;
		public string LoginPassHashHex { get; set; } = string.Empty;
		public int LoginComplexity { get; set; }
		public string AuthenticationProvider { get; set; } = string.Empty;

		// the backups and the mail that reports them to the administrators
		public int EmailAccountProvider { get; set; }
		public string BackupFolder { get; set; } = string.Empty;
		public string BackupAdminEmails { get; set; } = string.Empty;
		public string EmailDateFormat { get; set; } = string.Empty;
		public bool BackupSaveCompressed { get; set; } = true;
		public bool BackupEnableBatchBackup { get; set; } = true;
		public int BackupBatchSize { get; set; } = 15000;

		// the SMTP account the scheduled e-mails go through
		public string SmtpServer { get; set; } = "127.0.0.1";
		public int SmtpPort { get; set; } = 25;
		public bool SmtpRequiresSSL { get; set; }
		public string SmtpUserName { get; set; } = string.Empty;
		public string SmtpUserEmail { get; set; } = string.Empty;
		public string SmtpLogonUser { get; set; } = string.Empty;
		public string SmtpLogonPassword { get; set; } = string.Empty;

		// the agent's event log, written to this file
		public string LogFilename { get; set; } = Path.Combine(Path.GetTempPath(), "QlmAgentSvc.log");

		public string OsVersion => Environment.OSVersion.ToString();
		public string AssemblyFileVersion => FileVersion(typeof(Settings2).Assembly);
		public string AssemblyBuildTime => File.GetLastWriteTime(typeof(Settings2).Assembly.Location).ToString("u");
		public string AssemblyBinaryFolder => AppContext.BaseDirectory;
		public string IsLibVersion => FileVersion(typeof(IsUtils.IsApp).Assembly);
		public string QlmBusLibVersion => FileVersion(typeof(QlmServerUtils.QlmUserAccount).Assembly);
		// no PDF library ships with the agent
		public string PdfUtilsVersion => string.Empty;

		private static string FileVersion(Assembly assembly)
		{
			string location = assembly.Location;
			return string.IsNullOrEmpty(location) ? string.Empty : FileVersionInfo.GetVersionInfo(location).FileVersion ?? string.Empty;
		}
	}
}

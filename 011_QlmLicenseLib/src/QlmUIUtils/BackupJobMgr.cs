/*
 * Keeps a list of scheduled backup jobs and runs them. Job definitions are loaded from and saved
 * to BackupEntries.xml, and each job's last-run state to BackupLog.xml, both in the user
 * directory. PerformBackups is the scheduling pass: it reloads the list (which also reloads the
 * logs), refreshes web service profiles, runs each due job through CheckBackupJobCanRun and
 * PerformBackup, emails an HTML summary, and returns the seconds until the next job is due. Each
 * run is guarded by a marker file holding the job name and start time, so a second run started
 * within an hour of the first is refused. Add, RemoveBackupJob and FindBackupJob share one static
 * lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using QlmCommonLib;
using QlmLicenseLib;
using QlmServerUtils;
using IsUtils;

namespace QlmUIUtils
{
	public class BackupJobMgr
	{
		/// <summary>
		/// Used as the prefix of the source name passed to every trace log call.
		/// </summary>
		const string ModuleName = "BackupJobMgr";

		/// <summary>
		/// Marker file read by IsBackupRunning and MarkBackupRunning. Its first line is a job name
		/// and its second line is the start time as "yyyyMMdd HHmmss".
		/// </summary>
		private string backupRunningFile;
		private string backupFolder;
		/// <summary>
		/// Static, so every instance of the manager takes the same lock.
		/// </summary>
		private static object syncRoot = new object();
		private string adminEmails;
		private bool saveCompressed;
		/// <summary>
		/// Load clears and refills this list. PerformBackups iterates over a sorted copy of it.
		/// </summary>
		private List<BackupJob> backupJobs = new List<BackupJob>();
		private WebServiceProfileMgr webServiceProfileMgr = new WebServiceProfileMgr();
		/// <summary>
		/// Passed to the email sender. Initialize keeps this default when it is given a null or
		/// empty format.
		/// </summary>
		private string emailDateFormat = "MM-dd-yyyy HH:mm:ss";
		private bool enableBatchBackup = true;
		/// <summary>
		/// Not set by the constructor or Initialize. CheckBackupJobCanRun passes this field to
		/// PerformBackup, so it stays at 60 unless the property is set.
		/// </summary>
		private int tableBackupTimeout = 60;
		private int batchSize = 15000;

		private IsUtils.EmailAccountProvider emailProvider = IsUtils.EmailAccountProvider.Smtp;
				
		/// <summary>
		/// Refreshes profiles after Initialize so that AddBackupJob, and therefore Load, can
		/// resolve profile names to profiles.
		/// </summary>
		public BackupJobMgr(string _backupFolder, string adminEmails, string emailDateFormat, bool saveCompressed, bool enableBatchBackup, IsUtils.EmailAccountProvider emailProvider, int batchSize)
		{
			this.Initialize(_backupFolder, adminEmails, emailDateFormat, saveCompressed, enableBatchBackup, emailProvider, batchSize);

			WebServiceMgrHelper.Refresh(webServiceProfileMgr);

			backupRunningFile = Provider.CombinePaths(IsUtils.IsApp.UserDir, "backup_running.txt");
		}

		/// <summary>
		/// Can be called again to reconfigure the manager. It leaves the job list and
		/// tableBackupTimeout untouched, and an empty folder falls back to a Backups folder under
		/// the user directory.
		/// </summary>
		public void Initialize(string _backupFolder, string adminEmails, string emailDateFormat, bool saveCompressed, bool enableBatchBackup, IsUtils.EmailAccountProvider emailProvider, int batchSize)
		{
			backupRunningFile = Provider.CombinePaths(IsUtils.IsApp.UserDir, "backup_running.txt");
			this.adminEmails = adminEmails;			
			this.saveCompressed = saveCompressed;
			this.enableBatchBackup = enableBatchBackup;
			this.batchSize = batchSize;
			this.emailProvider = emailProvider;

			if (!string.IsNullOrEmpty(_backupFolder))
				backupFolder = _backupFolder;
			else
				backupFolder = Provider.CombinePaths(IsUtils.IsApp.UserDir, "Backups");

			if (!string.IsNullOrEmpty(emailDateFormat))
				this.emailDateFormat = emailDateFormat;
		}

		public List<BackupJob> BackupJobs
		{
			get
			{
				return backupJobs;
			}
		}

		public int BatchSize
		{
			get
			{
				return this.batchSize;
			}
			set
			{
				this.batchSize = value;
			}
		}

		public string BackupFolder
		{
			get
			{
				// Restores the default folder lazily if it was set to null or empty.
				if (string.IsNullOrEmpty(backupFolder))
					backupFolder = Provider.CombinePaths(IsUtils.IsApp.UserDir, "Backups");

				return backupFolder;
			}
			set
			{
				backupFolder = value;
			}
		}

		public int TableBackupTimeout
		{
			get
			{
				return tableBackupTimeout;
			}
			set
			{
				tableBackupTimeout = value;
			}
		}

		public string AdminEmails
		{
			get
			{
				return adminEmails;
			}
			set
			{
				adminEmails = value;
			}
		}

		public string EmailDateFormat
		{
			get
			{
				return emailDateFormat;
			}
			set
			{
				emailDateFormat = value;
			}
		}

		public bool SaveCompressed
		{
			get
			{
				return this.saveCompressed;
			}
			set
			{
				this.saveCompressed = value;
			}
		}

		public bool EnableBatchBackup
		{
			get
			{
				return this.enableBatchBackup;
			}
			set
			{
				this.enableBatchBackup = value;
			}
		}

		/// <summary>
		/// Builds a job from the string values stored in BackupEntries.xml. Empty strings give
		/// these defaults: enabled, runEvery 0, Days, no DR auto-restore, always back up the
		/// primary. Returns null and adds nothing when the name already exists, compared without
		/// case.
		/// </summary>
		public QlmUIUtils.BackupJob AddBackupJob(string name, string benabled, string srunEvery, string srunUnit, string webServiceProfile, string bautoRestoreToDR, string balwaysBackupPrimary, string runBetweenStart, string runBetweenEnd)
		{
			QlmUIUtils.BackupJob bj = null;

			//make sure there is no other job with the same name defined.
			if (FindBackupJob(name) != null)
				return null;

			bool enabled = true;

			if (!string.IsNullOrEmpty(benabled))
				enabled = Provider.GetBoolValue(benabled);

			int runEvery = 0;

			// An empty value leaves runEvery at 0, and IsBackupEnabled never treats such a job as
			// due.
			if (srunEvery.Length > 0)
				runEvery = Provider.GetIntValue(srunEvery);

			BackupJob.RunUnits runUnit = BackupJob.RunUnits.Days;

			// The stored integer is cast straight to the enum, so it must be the numeric value
			// that Save writes.
			if (srunUnit.Length > 0)
				runUnit = (BackupJob.RunUnits)Provider.GetIntValue(srunUnit);

			bool autoRestoreToDR = false;

			if (!string.IsNullOrEmpty(bautoRestoreToDR))
				autoRestoreToDR = Provider.GetBoolValue(bautoRestoreToDR);

			bool alwaysBackupPrimary = true;

			if (!string.IsNullOrEmpty(balwaysBackupPrimary))
				alwaysBackupPrimary = Provider.GetBoolValue(balwaysBackupPrimary);

			// Profiles are refreshed again only when none are loaded.
			if (webServiceProfileMgr.Count == 0)
				WebServiceMgrHelper.Refresh(webServiceProfileMgr);

			// If this lookup yields no profile, PerformBackup later does nothing for the job and
			// Save writes no WebServiceProfile element for it.
			QlmServerUtils.WebServiceProfile wsp = webServiceProfileMgr.GetWebServiceProfile(webServiceProfile);
						
			bj = BackupJob.Create(name, enabled, runEvery, runUnit, wsp, autoRestoreToDR, alwaysBackupPrimary, backupFolder, saveCompressed, enableBatchBackup, runBetweenStart, runBetweenEnd);
						
			Add(bj);

			return bj;
		}

		/// <summary>
		/// Adds under the shared lock without checking names. Only the string overload of
		/// AddBackupJob rejects duplicates.
		/// </summary>
		public void Add(QlmUIUtils.BackupJob bj)
		{
			lock (BackupJobMgr.syncRoot)
			{
				backupJobs.Add(bj);
			}
		}

		/// <summary>
		/// Picks the first free name in the sequence Job1, Job2 and so on. For example, with Job1
		/// and Job3 present, the new job is Job2.
		/// </summary>
		public QlmUIUtils.BackupJob AddBackupJob()
		{
			string name = "Job";
			string pname;
			int i = 1;

			while (true)
			{
				pname = name + i.ToString();

				if (FindBackupJob(pname) == null)
					break;
				i++;
			}

			QlmUIUtils.BackupJob bj = new BackupJob(pname, this.backupFolder);
			Add(bj);

			return bj;
		}
		

		/// <summary>
		/// The job's own Remove step and the removal from the list happen together under the lock.
		/// Returns false only when an exception was logged.
		/// </summary>
		public bool RemoveBackupJob(BackupJob jobToRemove)
		{
			bool bresult = false;

			try
			{
				lock (BackupJobMgr.syncRoot)
				{
					BackupJob.Remove(jobToRemove);
					backupJobs.Remove(jobToRemove);
				}

				bresult = true;
			}
			catch (System.Exception ex)
			{
				TraceLog.WriteError(IsApp.m_evtLog, ex, "An error occurred trying to remove a Backup Job.", 5505, ModuleName + ".RemoveBackupJob");
			}

			return bresult;
		}

		public bool RemoveBackupSet(BackupJob jobToRemove, string setToRemove)
		{
			bool bresult = false;

			try
			{
				BackupJob.RemoveBackupSet(jobToRemove, setToRemove);

				bresult = true;
			}
			catch (System.Exception ex)
			{
				TraceLog.WriteError(IsApp.m_evtLog, ex, "An error occurred trying to remove a Backup Job Set.", 5510, ModuleName + ".RemoveBackupSet");
			}

			return bresult;
		}		



		public bool RenameBackupJob(BackupJob backupJob, string newName)
		{
			bool bresult = false;

			try
			{
				BackupJob.RenameBackupJob(backupJob, newName);

				bresult = true;
			}
			catch (System.Exception ex)
			{
				TraceLog.WriteError(IsApp.m_evtLog, ex, "An error occurred trying to rename a Backup Job.", 5515, ModuleName + ".RenameBackupJob");
			}

			return bresult;
		}		


		/// <summary>
		/// A null target restores to the job's own web service profile.
		/// </summary>
		public bool RestoreBackup(BackupJob backupJob, QlmServerUtils.WebServiceProfile targetWS, bool restoreToDrSite, BackupSet backupSet, int tableBackupTimeout, int batchSize, List<BackupResult> results)
		{
			if (targetWS == null)
				targetWS = BackupJob.GetWebServiceProfile(backupJob);

			return BackupJob.RestoreBackup(backupJob, targetWS, restoreToDrSite, backupSet, tableBackupTimeout, batchSize, results);
		}


        /// <summary>
        /// Restores one table from a single data set file. The outcome message comes back through
        /// result.
        /// </summary>
        public BackupResult.BackupResultType RestoreBackup(BackupJob backupJob, QlmServerUtils.WebServiceProfile targetWS, bool restoreToDRSite, string table, string dataSetFile, int tableBackupTimeout, int batchSize, ref string result)
        {
			if (targetWS == null)
				targetWS = BackupJob.GetWebServiceProfile(backupJob);

			return BackupJob.RestoreBackup(backupJob, targetWS, restoreToDRSite, table, dataSetFile, tableBackupTimeout, batchSize, ref result);
        }
		
		
		/// <summary>
		/// Returns the first job whose name matches without regard to case, skipping null entries.
		/// Returns null when nothing matches or when an error was logged.
		/// </summary>
		public QlmUIUtils.BackupJob FindBackupJob(string jobName)
		{
			QlmUIUtils.BackupJob bj = null;

			try
			{
				lock (BackupJobMgr.syncRoot)
				{
					if (backupJobs != null && backupJobs.Count > 0)
					{
						foreach (QlmUIUtils.BackupJob job in backupJobs)
						{
							if (job != null && String.Compare(BackupJob.GetName(job), jobName, true) == 0)
							{
								bj = job;
								break;
							}
						}
					}
					else
						return bj;
				}
			}
			catch (System.Exception ex)
			{
				TraceLog.WriteError(IsApp.m_evtLog, ex, String.Format("An error occurred trying to find backup job '{0}'", jobName), 5520, ModuleName + ".FindBackupJob");
			}

			return bj;
		}

		public bool Load()
		{
			return this.Load(50);
		}

		/// <summary>
		/// Returns false without touching the current list when BackupEntries.xml does not exist.
		/// Otherwise the result is that of LoadLogs, run once all jobs are added.
		/// </summary>
		public bool Load(int syncErrorThreshold)
		{
			string error = null;
			bool bresult = false;

			string xmlPath = Provider.CombinePaths(IsUtils.IsApp.UserDir, "BackupEntries.xml");

			if (!Provider.FileExists(xmlPath))
				return bresult;

			try
			{
				XmlDocument xdoc = new XmlDocument();
				xdoc.Load(xmlPath);

				XmlNodeList nodeList = xdoc.SelectNodes("/Entries/Entry");
					
				// The list is cleared only after the XML has parsed. An unreadable file therefore
				// leaves the current jobs in place.
				backupJobs.Clear();

				foreach (XmlNode n in nodeList)
				{
					// Entries whose name repeats an earlier entry come back as null and are
					// skipped.
					QlmUIUtils.BackupJob bj = this.AddBackupJob(XmlHelper.GetNodeStringValue(n, "Name"), XmlHelper.GetNodeStringValue(n, "Enabled"),
						XmlHelper.GetNodeStringValue(n, "RunEvery"), XmlHelper.GetNodeStringValue(n, "RunUnit"), XmlHelper.GetNodeStringValue(n, "WebServiceProfile"),
						XmlHelper.GetNodeStringValue(n, "AutoRestoreToDR"), XmlHelper.GetNodeStringValue(n, "AlwaysBackupPrimary"), XmlHelper.GetNodeStringValue(n, "RunBetweenStart"), XmlHelper.GetNodeStringValue(n, "RunBetweenEnd"));
					
					if (bj != null)
					{
						bj.SyncErrorThreshold = syncErrorThreshold;

						//hosted servers may not be backed up more often than once a day
						if (!ValidateHostedBackupFrequency(BackupJob.GetWebServiceProfile(bj), BackupJob.GetRunTimeUnit(bj), BackupJob.GetRunEvery(bj), out error))
						{
							// For example, a hosted job set to every 6 hours is reset to every 1
							// day. The change is in memory only until Save runs.
							BackupJob.SetRunEvery(bj, 1);
							BackupJob.SetRunTimeUnit(bj, BackupJob.RunUnits.Days);

							TraceLog.WriteWarning(IsApp.m_evtLog, error, 5580, ModuleName + ".Load");
						}
					}
				}

				bresult = LoadLogs();
                
			}
			catch (System.Exception ex)
			{
				TraceLog.WriteError(IsApp.m_evtLog, ex, String.Format("An error occurred while loading the Backup job list from '{0}'", xmlPath), 5525, ModuleName + ".Load");
			}


			return bresult;
		}

		/// <summary>
		/// Copies the existing file aside with a .bak extension before overwriting it. A name that
		/// appears more than once is written only the first time. Errors are logged and rethrown,
		/// so a normal return is always true.
		/// </summary>
		public bool Save()
		{
			string error = null;
			bool bresult = false;

			string xmlPath = Provider.CombinePaths(IsUtils.IsApp.UserDir, "BackupEntries.xml");

			FileHelper.BackupFile(xmlPath, ".bak", ref error);

			try
			{
				XmlTextWriter xtw = new XmlTextWriter(xmlPath, Encoding.Default);
				xtw.Formatting = Formatting.Indented;
				xtw.WriteStartDocument();
				xtw.WriteStartElement("Entries");

				// Keyed by job name. It ensures each name produces only one Entry element.
				Hashtable htWsp = new Hashtable();

				foreach (BackupJob bj in backupJobs)
				{
					if (!htWsp.ContainsKey(BackupJob.GetName(bj)))
					{
						htWsp.Add(BackupJob.GetName(bj), bj);

						xtw.WriteStartElement("Entry");

						xtw.WriteElementString("Name", BackupJob.GetName(bj));
						xtw.WriteElementString("Enabled", bj.IsEnabled.ToString());

						// RunEvery and RunUnit are written as integers, which is the form
						// AddBackupJob parses back.
						int runEvery = (int)BackupJob.GetRunEvery(bj);
						xtw.WriteElementString("RunEvery", runEvery.ToString());

						int runUnit = (int)BackupJob.GetRunTimeUnit(bj);
						xtw.WriteElementString("RunUnit", runUnit.ToString());

						// run between
						xtw.WriteElementString("RunBetweenStart", bj.RunBetweenStart);
						xtw.WriteElementString("RunBetweenEnd", bj.RunBetweenEnd);

						// With no profile the element is left out, and Load then passes whatever
						// XmlHelper returns for a missing node.
						if (BackupJob.GetWebServiceProfile(bj) != null)
						{
							xtw.WriteElementString("WebServiceProfile", BackupJob.GetWebServiceProfile(bj).Name);
						}

						xtw.WriteElementString("AutoRestoreToDR", bj.AutoRestoreToDR.ToString());

						xtw.WriteElementString("AlwaysBackupPrimary", bj.AlwaysBackupPrimary.ToString());
						xtw.WriteEndElement();
					}
				}

				xtw.WriteEndElement(); //backups element

				xtw.Close();
				bresult = true;
			}
			catch (System.Exception ex)
			{
				TraceLog.WriteError(IsApp.m_evtLog, ex, String.Format("An error occurred while saving the Backup job list to '{0}'", xmlPath), 5530, ModuleName + ".Save");
				throw ex;
			}

			return bresult;
		}

		/// <summary>
		/// Blocks the calling worker thread for the given number of seconds.
		/// </summary>
		void WaitIt(int seconds)
		{
			System.Threading.Thread.Sleep(seconds * 1000);
		}

		/// <summary>
		/// Runs the backup for the job and times it. The HTML result rows are appended to strb only
		/// when ReportResult produced at least one row. Progress is reported at 0 percent with a
		/// status message.
		/// </summary>
		private bool CheckBackupJobCanRun(BackupJob backupJob, System.ComponentModel.BackgroundWorker worker, StringBuilder strb)
		{
			StringBuilder jobResult = new StringBuilder();

			List<BackupResult> results = new List<BackupResult>();

			string message = String.Format("Validating host information for backup job '{0}'", BackupJob.GetName(backupJob));

			worker.ReportProgress(0, message);

			DateTime start = DateTime.Now;

			this.PerformBackup(backupJob, tableBackupTimeout, results);

			DateTime end = DateTime.Now;

			bool bresult = this.ReportResult(backupJob, start, end, results, jobResult);

			if (bresult)
				strb.Append(jobResult.ToString());

			return bresult;
		}

		/// <summary>
		/// Returns the time until the next occurrence of hour:minute. For example, at 22:30 with a
		/// target of 21:00 the target moves to tomorrow, giving 22h30m. An invalid hour or minute
		/// is logged and gives TimeSpan.Zero.
		/// </summary>
		private TimeSpan GetAbsoluteTimeSpanForGivenTime(DateTime currentTime, int hour, int minute)
		{
			try
			{
				DateTime dt = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, hour, minute, 0);

				if (currentTime > dt)
					dt = dt.AddDays(1);

				return dt - currentTime;
			}
			catch (Exception ex)
			{
				TraceLog.WriteError(IsApp.m_evtLog, ex, string.Format("There was an error trying to compute absolute time span for given time information '{0} {1}'.", hour, minute), 5625, ModuleName + ".GetAbsoluteTimeSpanForGivenTime");
			}

			return TimeSpan.Zero;
		}

		// Returns end time in local time zone for a given start time (today's time) and end time
		public static DateTime ComputeEndTime(DateTime now, int startHour, int startMinute, int endHour, int endMinute)
		{
			// Only the end hour and minute are used. The result is today at that time, or tomorrow
			// if that time has already passed. For example, at 23:00 with an end of 06:00 the
			// result is tomorrow 06:00. Invalid values are logged and give DateTime.MinValue.
			try
			{
				DateTime dt = new DateTime(now.Year, now.Month, now.Day, endHour, endMinute, 0);

				if (now > dt)
					dt = dt.AddDays(1);

				return dt;
			}
			catch (Exception ex)
			{
				TraceLog.WriteError(IsApp.m_evtLog, ex, string.Format("There was an error trying to compute absolute time span for given time information '{0} {1}'.", endHour, endMinute), 5625, ModuleName + ".ComputeEndTime");
			}

			return DateTime.MinValue;
		}

		// Returns start time in local time zone for a given start time (today's time) and end time
		public static DateTime ComputeStartTime(DateTime now, int hour, int minute, DateTime endDate)
		{
			// Starts from today at hour:minute. That moves back a day if it is not before endDate,
			// and forward a day if it lies more than a day before endDate. For example, at 09:00
			// with a 07:00 to 08:00 window, the end is tomorrow 08:00 and today 07:00 lies 25h
			// before it, so the start becomes tomorrow 07:00.
			try
			{
				DateTime dt = new DateTime(now.Year, now.Month, now.Day, hour, minute, 0);

				if (endDate <= dt)
					dt = dt.AddDays(-1);

				TimeSpan span = endDate - dt;

				if (span.TotalDays > 1)
					dt = dt.AddDays(1);

				return dt;
			}
			catch (Exception ex)
			{
				TraceLog.WriteError(IsApp.m_evtLog, ex, string.Format("There was an error trying to compute absolute time span for given time information '{0} {1}'.", hour, minute), 5625, ModuleName + ".ComputeStartTime");
			}

			return DateTime.MinValue;
		}

		/// <summary>
		/// Tries the 24-hour "HH:mm" form first, then the 12-hour "hh:mm tt" form, both with the
		/// current culture. If both fail the exception reaches the caller and hour and minute keep
		/// their incoming values.
		/// </summary>
		private void GetTimeFromString(string time, ref int hour, ref int minute)
		{
			DateTime rt = DateTime.MinValue;

			try
			{
				rt = DateTime.ParseExact(time, "HH:mm", null, DateTimeStyles.None);
			}
			catch
			{
				rt = DateTime.ParseExact(time, "hh:mm tt", null, DateTimeStyles.None);
			}

			if (rt != DateTime.MinValue)
			{
				hour = rt.Hour;

				minute = rt.Minute;
			}
		}

		/// <summary>
		/// Returns false with nextRuntime set to MaxValue when the job is disabled or its interval
		/// is not positive. It does not look at the last run time, which PerformBackups checks
		/// separately. A RunBetweenStart value that cannot be parsed is caught below and also gives
		/// false.
		/// </summary>
		public bool IsBackupEnabled(BackupJob backupJob, DateTime now, out TimeSpan nextRuntime)
		{
			bool bresult = false;

			nextRuntime = TimeSpan.MaxValue;

			try
			{
				if (backupJob.IsEnabled && BackupJob.GetRunEvery(backupJob) > 0)
				{
					if (!string.IsNullOrEmpty(backupJob.RunBetweenStart))
					{
						int hour = 0;
						int minute = 0;

						GetTimeFromString(backupJob.RunBetweenStart, ref hour, ref minute);

						// If RunBetweenEnd is empty or unparsable, 08:00 is used as a
						// fallback.
						int endHour = 8;
						int endMinute = 0;

						try
						{
							GetTimeFromString(backupJob.RunBetweenEnd, ref endHour, ref endMinute);
						}
						catch
						{
						}

						// The end is computed first because ComputeStartTime places the start
						// relative to it.
						DateTime endTime = ComputeEndTime(now, hour, minute, endHour, endMinute);
						DateTime startTime = ComputeStartTime(now, hour, minute, endTime);
						// Used only for the log message below.
						TimeSpan runWindow = endTime - startTime;

						TraceLog.WriteInfo(IsApp.m_evtLog, String.Format("Run window is from '{0}' to '{1}' ({2} minutes).", startTime.ToString("MM/dd/yyyy HH:mm"), endTime.ToString("MM/dd/yyyy HH:mm"), runWindow.TotalMinutes), 5631, ModuleName + ".IsBackupEnabled");

						// Both window bounds count as inside.
						if (now >= startTime && now <= endTime)
						{
							bresult = true;
							nextRuntime = TimeSpan.Zero;
						}
						else
						{
							TraceLog.WriteInfo(IsApp.m_evtLog, String.Format("Backup is enabled but current time '{0}:{1}' falls outside run window...", now.Hour, now.Minute), 5635, ModuleName + ".IsBackupEnabled");

							// Outside the window, the span until the next window start tells
							// PerformBackups when to look again.
							nextRuntime = this.GetAbsoluteTimeSpanForGivenTime(now, hour, minute);
						}
					}
					else
					{
						// With no window set, an enabled job may run at any time.
						bresult = true;
						nextRuntime = TimeSpan.Zero;
					}
				}
			}
			catch (System.Exception ex)
			{
				TraceLog.WriteError(IsApp.m_evtLog, ex, String.Format("An error occurred while determining next backup run time for job '{0}'", BackupJob.GetName(backupJob)), 5620, ModuleName + ".IsBackupEnabled");
			}


			return bresult;
		}
		
		/// <summary>
		/// Runs one scheduling pass. nextRunTask receives the seconds until the earliest job is
		/// due, at most 86400. The summary email is sent only when admin addresses are set and at
		/// least one job was attempted. Errors are logged and not rethrown.
		/// </summary>
		public void PerformBackups(System.ComponentModel.BackgroundWorker worker, int delayBetweenBackups, ref int nextRunTask)
		{
			int maxSeconds = 24 * 60 * 60;
			long smallestTotalSeconds = maxSeconds; //Start with the smallest time period
			DateTime now = DateTime.Now;
			DateTime nextRunDate = DateTime.MinValue;
			string message = String.Empty;
			bool backupPerformed;

			TimeSpan nextRuntime;
 
			StringBuilder strb = new StringBuilder();

			this.WriteStarted(strb);

			backupPerformed = false;

			try
			{
				this.Load();

				WebServiceMgrHelper.Refresh(webServiceProfileMgr);

				// Jobs are spaced at least 5 seconds apart. With more than 10 jobs the spacing
				// becomes 120 seconds.
				if (delayBetweenBackups < 5)
					delayBetweenBackups = 5;

				//to Avoid hammering/frozen GUI
				if (BackupJobs.Count > 10)
					delayBetweenBackups = 2 * 60;


				// A local copy, so sorting and iterating leave the shared list untouched.
				List<BackupJob> backupJobs = new List<BackupJob>(this.backupJobs);

				backupJobs.Sort(new BackupJobComparer());

				TraceLog.WriteInfo(IsApp.m_evtLog, "Starting scheduled backups.", 5605, ModuleName + ".PerformBackups");

				foreach (BackupJob bj in backupJobs)
				{
					if (this.IsBackupEnabled(bj, DateTime.Now, out nextRuntime) == false)
						continue;

					// Measured from the now captured at the start of the pass, not per job. The
					// comparisons below are strict, so a daily job last run exactly 1.0 days ago
					// is not yet due.
					TimeSpan elapsed = now - BackupJob.GetBackupLogger(bj).LastRunTime;

					switch (BackupJob.GetRunTimeUnit(bj))
					{
						case BackupJob.RunUnits.Days:
						{
							if (elapsed.TotalDays > BackupJob.GetRunEvery(bj))
							{
								// The outcome of the run is not checked. backupPerformed is set
								// and the delay is applied after every attempt.
								this.CheckBackupJobCanRun(bj, worker, strb);

								this.WaitIt(delayBetweenBackups);
								backupPerformed = true;
							}
							break;
						}

						case BackupJob.RunUnits.Hours:
						{
							if (elapsed.TotalHours > BackupJob.GetRunEvery(bj))
							{
								this.CheckBackupJobCanRun(bj, worker, strb);

								this.WaitIt(delayBetweenBackups);
								backupPerformed = true;
							}
							break;
						}

						case BackupJob.RunUnits.Minutes:
						{
							if (elapsed.TotalMinutes > BackupJob.GetRunEvery(bj))
							{
								this.CheckBackupJobCanRun(bj, worker, strb);

								this.WaitIt(delayBetweenBackups);
								backupPerformed = true;
							}

							break;
						}
					}
				}

				//nextRunTask is the number of seconds until the earliest job is due
				now = DateTime.Now;

				// For an enabled job the next due time is its last run time plus its interval. For
				// example, an hourly job last run at 10:00 gives 900 seconds at 10:45. For a job
				// outside its window, the span to the window start is used instead.
				foreach (BackupJob bj in backupJobs)
				{
					if (this.IsBackupEnabled(bj, DateTime.Now, out nextRuntime))
					{
						DateTime lastRunTime = BackupJob.GetBackupLogger(bj).LastRunTime;

						if (BackupJob.GetRunTimeUnit(bj) == BackupJob.RunUnits.Days)
						{
							nextRunDate = lastRunTime.AddDays(BackupJob.GetRunEvery(bj));
						}
						else if (BackupJob.GetRunTimeUnit(bj) == BackupJob.RunUnits.Hours)
						{
							nextRunDate = lastRunTime.AddHours(BackupJob.GetRunEvery(bj));
						}
						else if (BackupJob.GetRunTimeUnit(bj) == BackupJob.RunUnits.Minutes)
						{
							nextRunDate = lastRunTime.AddMinutes(BackupJob.GetRunEvery(bj));
						}

						TimeSpan runInMinutesFromNow = nextRunDate - now;

						if (smallestTotalSeconds > (long)runInMinutesFromNow.TotalSeconds)
						{
							smallestTotalSeconds = (long)runInMinutesFromNow.TotalSeconds;
						}
					}
					else
					{
						// A MaxValue span from a disabled job is larger than the starting 86400
						// and so never replaces the smallest value.
						if (nextRuntime > TimeSpan.Zero && smallestTotalSeconds > (long)nextRuntime.TotalSeconds)
						{
							smallestTotalSeconds = (long)nextRuntime.TotalSeconds;
						}
					}
				}

				// Starting from 86400 means that with no enabled jobs the next pass is scheduled
				// 24 hours later.
				if (smallestTotalSeconds > maxSeconds)
					nextRunTask = maxSeconds; //run after 24 hours
				else
					nextRunTask = (int)smallestTotalSeconds;

				// Both conditions must hold. When no job ran, the else branch logs even if
				// addresses are configured.
				if (!string.IsNullOrEmpty(this.adminEmails) & backupPerformed)
				{
					this.WriteEnded(strb);

					TraceLog.WriteInfo(IsApp.m_evtLog, String.Format("Sending backup notification to '{0}' using '{1}'.", this.adminEmails, this.emailProvider), 5566, ModuleName + ".PerformBackups");

					message = String.Format("Backup results {0}", DateTime.Now.ToString());

					ErrorLogger.SendEmails(this.adminEmails, message, strb.ToString(), this.emailDateFormat, this.emailProvider);
				}
				else
				{
					TraceLog.WriteInfo(IsApp.m_evtLog, "No email addresses for backup notifications are available.", 5565, ModuleName + ".PerformBackups");
				}
			}
			catch (System.Exception ex)
			{
				TraceLog.WriteError(IsApp.m_evtLog, ex, "An error occurred while performing backup of QuickLearn Data", 5615, ModuleName + ".PerformBackups");
			}
		}

		/// <summary>
		/// Writes one HTML row for each result that is not Success. If every result succeeded, it
		/// writes a single Information row instead. An empty result list writes nothing and returns
		/// false, and any exception is swallowed.
		/// </summary>
		private bool ReportResult(BackupJob backupJob, DateTime start, DateTime end, List<BackupResult> results, StringBuilder strb)
		{
			bool bhasElements = false;

			try
			{
				BackupResult br = null;

				foreach (BackupResult b in results)
				{
					br = b;
					if (b.ResultType != BackupResult.BackupResultType.Success)
					{
						WriteBackupResult(strb, start, end, b.ResultType, b.BackupJobName, b.TableName, b.Message);
						bhasElements = true;
					}
				}

				if (bhasElements == false)
				{
					if (br != null)
					{
						WriteBackupResult(strb, start, end, BackupResult.BackupResultType.Information, BackupJob.GetName(backupJob), "", "Backup all done");
						bhasElements = true;
					}
				}
			}
			catch
			{
			}

			return bhasElements;
		}

		

		/// <summary>
		/// Opens the HTML table and writes its header row. WriteEnded closes the table only just
		/// before the email is sent.
		/// </summary>
		void WriteStarted(StringBuilder strb)
		{
			strb.Append("<html><body><table border='0' cellpadding='1'>");
			strb.Append("<tr><td><B>TimeStarted</B></td><td><B>TimeCompleted</B></td><td><B>ResultType</B></td><td><B>JobName</B></td><td><B>Table</B></td><td><B>Message</B></td></tr>\n");
		}


		void WriteEnded(StringBuilder strb)
		{
			strb.Append("</table></body></html>");
		}

		/// <summary>
		/// An empty table name becomes a non-breaking space so the cell still renders. Each row is
		/// also written to the trace log.
		/// </summary>
		void WriteBackupResult(StringBuilder strb, DateTime timeStarted, DateTime timeEnded, BackupResult.BackupResultType resultType, String jobName, String table, String message)
		{
			if (String.IsNullOrEmpty(table))
				table = "&nbsp";

			strb.AppendFormat("<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td></tr>\n",
			timeStarted.ToString("MM/dd/yyyy hh:mm:ss tt"), timeEnded.ToString("MM/dd/yyyy hh:mm:ss tt"), resultType.ToString(), jobName, table, message);

			TraceLog.WriteInfo(IsApp.m_evtLog, String.Format("{0}, {1}, {2}", jobName, table, message), 5600, ModuleName + ".WriteBackupResult");
		}

		/// <summary>
		/// Returns false when the job has no profile, when the marker shows another run, or on
		/// error. The order is: mark as running, reload logs, copy the hosted backup files, save
		/// logs, then back up locally. The local step runs only when the copy succeeded.
		/// </summary>
		public bool PerformBackup(BackupJob backupJob, int tableBackupTimeout, List<BackupResult> results)
		{
			bool bresult = false;
			bool marked = false;

			try
			{
				QlmServerUtils.WebServiceProfile wsp = BackupJob.GetWebServiceProfile(backupJob);

				if (wsp != null)
				{
					// A local copy, because CopyHostedBackupFiles may replace it through ref.
					// BackupHostedDataLocal then uses the replaced value while the field stays
					// unchanged.
					string backupFolder = this.backupFolder;

					marked = this.MarkBackupRunning(backupJob, results);

					if (!marked)
						return false;

					// Refreshes each job's log state from BackupLog.xml before the copy. SaveLogs
					// writes it back once the copy succeeds.
					this.LoadLogs();

					bresult = BackupJob.CopyHostedBackupFiles(backupJob, wsp, ref backupFolder, tableBackupTimeout, this.BatchSize, results);

					if (bresult)
					{
						this.SaveLogs();

						bresult = BackupJob.BackupHostedDataLocal(backupJob, wsp, backupFolder, tableBackupTimeout, this.BatchSize, results);
					}

				}

			}
			catch (System.Exception ex)
			{
				TraceLog.WriteError(IsApp.m_evtLog, ex, String.Format("An error occurred while performing backup for job '{0}'", BackupJob.GetName(backupJob)), 5575, ModuleName + ".PerformBackup");
			}
			finally
			{
                // The marker file is deleted only when this job wrote it.
                if (marked)
                    this.BackupDone();
			}

			return bresult;
		}
		
		public bool GetBackups()
		{
			return true;			
		}



		/// <summary>
		/// Collects the backup sets of all jobs. When filtering, only the latest set of each
		/// calendar day is kept per job, keyed by "yyyyMMdd". For example, sets at 09:00 and 17:00
		/// on one day keep only the 17:00 set. The per-job order follows Hashtable enumeration,
		/// which is unordered.
		/// </summary>
		public List<BackupSet> GetAllBackupSets(bool getOnlyLatestBackupSetInGivenDay, bool reload)
		{
			String setName;
			DateTime time;
			List<BackupSet> backupSets = new List<BackupSet>();
			Hashtable ht;

			foreach (QlmUIUtils.BackupJob bj in BackupJobs)
			{
				if (getOnlyLatestBackupSetInGivenDay)
				{
					ht = new Hashtable();

					foreach (BackupSet backupSetInMemory in BackupJob.GetBackupSets(bj, reload))
					{
						time = BackupSet.GetCreationTime(backupSetInMemory);

						setName = time.ToString("yyyyMMdd");

						if (ht.ContainsKey(setName))
						{
							//keep the most recent backup set of the day
							if (BackupSet.GetCreationTime(backupSetInMemory) > BackupSet.GetCreationTime(((BackupSet)ht[setName])))
							{
								ht.Remove(setName);
								ht.Add(setName, backupSetInMemory);
							}
						}
						else
						{
							ht.Add(setName, backupSetInMemory);
						}
					}

					foreach (DictionaryEntry de in ht)
					{
						backupSets.Add((BackupSet)de.Value);
					}
				}
				else
					backupSets.AddRange(BackupJob.GetBackupSets(bj, reload));
			}

			return backupSets;			
		}

		/// <summary>
		/// Returns true when BackupLog.xml does not exist. Entries naming a job that is not in the
		/// list are ignored. Each matched entry creates a new logger for its job.
		/// </summary>
		public bool LoadLogs()
		{
			bool bresult = false;
			string name, startTime, status, errors;

			string xmlPath = Provider.CombinePaths(IsUtils.IsApp.UserDir, "BackupLog.xml");

			if (!Provider.FileExists(xmlPath))
				return true;

			try
			{
				XmlDocument xdoc = new XmlDocument();
				xdoc.Load(xmlPath);

				XmlNodeList nodeList = xdoc.SelectNodes("/Log/Entry");

				foreach (XmlNode n in nodeList)
				{
					name = XmlHelper.GetNodeStringValue(n, "BackupJobName");

					BackupJob bj = this.FindBackupJob(name);

					if (bj != null)
					{
						BackupLogger bl = BackupLogger.Create(bj);

						startTime = XmlHelper.GetNodeStringValue(n, "LastRunOn");
						status = XmlHelper.GetNodeStringValue(n, "Status");
						errors = XmlHelper.GetNodeStringValue(n, "Errors");

						if (startTime.Length > 0)
							BackupLogger.SetCompletedOn(bl, DateTime.ParseExact(startTime, "yyyyMMdd HHmmss", null));

						if (!string.IsNullOrEmpty(status))
							BackupLogger.SetStatus(bl, (BackupLogger.BackupStatus)Enum.Parse(typeof(BackupLogger.BackupStatus), status));

						BackupLogger.SetErrorMessage(bl, errors);

						BackupJob.AddLogEntry(bj, bl);

					}
				}

				bresult = true;
			}
			catch (System.Exception ex)
			{
				TraceLog.WriteError(IsApp.m_evtLog, ex, String.Format("An error occurred while loading the Backup Log entries from '{0}'", xmlPath), 5545, ModuleName + ".LoadLogs");
			}

			return bresult;
		}


		/// <summary>
		/// Overwrites BackupLog.xml without a .bak copy, writing LastRunOn, Status and Errors per
		/// job in the form LoadLogs reads. Errors are logged and rethrown.
		/// </summary>
		public bool SaveLogs()
		{
			bool bresult = false;
			Hashtable htBackupJobNames;

			string xmlPath = Provider.CombinePaths(IsUtils.IsApp.UserDir, "BackupLog.xml");

			try
			{
				XmlTextWriter xtw = new XmlTextWriter(xmlPath, Encoding.Default);
				xtw.Formatting = Formatting.Indented;
				xtw.WriteStartDocument();

				xtw.WriteStartElement("Log");

				htBackupJobNames = new Hashtable();

				foreach (BackupJob bj in backupJobs)
				{
					if (!htBackupJobNames.ContainsKey(BackupJob.GetName(bj)))
					{
						xtw.WriteStartElement("Entry");

						xtw.WriteElementString("BackupJobName", BackupJob.GetName(bj));
						xtw.WriteElementString("LastRunOn", BackupJob.GetBackupLogger(bj).LastRunTime.ToString("yyyyMMdd HHmmss"));
						xtw.WriteElementString("Status", BackupJob.GetBackupLogger(bj).Status.ToString());
						xtw.WriteElementString("Errors", BackupJob.GetBackupLogger(bj).Errors);


						xtw.WriteEndElement();
					}

				}

				xtw.WriteEndElement();

				xtw.Close();

				bresult = true;

			}
			catch (System.Exception ex)
			{
				TraceLog.WriteError(IsApp.m_evtLog, ex, String.Format("An error occurred while saving the Backup Log entries to '{0}'", xmlPath), 5555, ModuleName + ".SaveLogs");
				throw ex;
			}

			return bresult;
		}
        
		/// <summary>
		/// Returns true when there is no profile, the server name is empty, or runEvery is 0.
		/// Servers in the host list below are limited by ComputeSchedule, and all other servers
		/// pass. Exceptions are swallowed and also give true.
		/// </summary>
		public static bool ValidateHostedBackupFrequency(QlmServerUtils.WebServiceProfile wsp, BackupJob.RunUnits runTimeUnit, int runEvery, out string errorMessage)
		{
			int i;
			string defaultBackupHost;
			bool bresult = true;

			errorMessage = string.Empty;

			if (wsp == null  || string.IsNullOrEmpty(wsp.ServerName) || runEvery == 0)
				return true;

			try
			{
				string[] hostedBackupHosts = {
					"en1.backupservice.example",
					"en2.backupservice.example",
					"en3.backupservice.example",
					"en4.backupservice.example",
					"en5.backupservice.example",
					"en6.backupservice.example",
					"na1.backupservice.example",
					"na2.backupservice.example",
					"na3.backupservice.example"
				};

				for (i = 0; i < hostedBackupHosts.Length; i++)
				{
					defaultBackupHost = hostedBackupHosts[i];

					// The server name is lowercased and the list entries are lowercase, so the
					// match ignores case.
					if (string.Equals(wsp.ServerName.ToLower(), defaultBackupHost))
					{
						//cannot be lower than 24 hours if host name is in the above list
						return ComputeSchedule(runTimeUnit, runEvery, out errorMessage);
					}
				}
			}
			catch
			{
			}

			return bresult;
		}

		/// <summary>
		/// Converts the interval to minutes and rejects anything under 1440. For example, 12 Hours
		/// gives 720 and returns false with a message, while 1 Day gives 1440 and passes. Any unit
		/// other than Days or Hours is treated as minutes.
		/// </summary>
		private static bool ComputeSchedule(BackupJob.RunUnits runTimeUnit, int runEvery, out string errorMessage)
		{
			int minuteCount = -1;

			bool bresult = true;

			errorMessage = string.Empty;

			try
			{
				//hosted backup sites can go to a maximum of once every 24 hours
				switch (runTimeUnit)
				{
					case BackupJob.RunUnits.Days:
					{
                        minuteCount = (int)(runEvery * 24 * 60);
						
						break;
					}

					case BackupJob.RunUnits.Hours:
					{
						minuteCount = (int)(runEvery * 60);
						break;
					}

					default:
					{
						minuteCount = runEvery;
						break;
					}
				}

				int min = 24 * 60;

				if (minuteCount < min)
				{
					errorMessage = "Schedule is too frequent. Minimum run frequency is '24 Hours'";
					bresult = false;
				}
			}
			catch
			{
			}

			return bresult;
		}

		/// <summary>
		/// Reports the marker's job name and start time. It returns true whenever the file exists,
		/// regardless of age, unlike the one-hour rule in MarkBackupRunning. A malformed date
		/// throws to the caller.
		/// </summary>
		public bool IsBackupRunning(out string backupName, out DateTime backupStartDate)
		{
			string date;

			backupName = string.Empty;			
			backupStartDate = DateTime.MinValue;

			if (File.Exists(backupRunningFile))
			{
				using (StreamReader sr = File.OpenText(backupRunningFile))
				{
					backupName = sr.ReadLine();
					date = sr.ReadLine();
					backupStartDate = DateTime.ParseExact(date, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture);

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Refuses to start while the marker is less than one hour old, adding a Warning result.
		/// For example, a marker from 10:00 blocks a run at 10:59, but at 11:01 it is overwritten.
		/// Read or parse errors add an Error result and return false.
		/// </summary>
		private bool MarkBackupRunning(BackupJob backupJob, List<BackupResult> results)
		{
			bool bresult = false;

			try
			{
				if (File.Exists(backupRunningFile))
				{
					string runningJobName;
					string runningSince;

					using (StreamReader sr = File.OpenText(backupRunningFile))
					{
						runningJobName = sr.ReadLine();
						runningSince = sr.ReadLine();
					}

					DateTime startDate = DateTime.ParseExact(runningSince, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture);

					//another backup started less than an hour ago is considered still running
					if (DateTime.Now <= startDate.AddHours(1))
					{
						results.Add(new BackupResult(BackupJob.GetName(backupJob), string.Empty, String.Format("Backup job '{0}' has been running since '{1}'.", runningJobName, runningSince), BackupResult.BackupResultType.Warning));

						return false;
					}
				}

				// Written only after the age check, so the marker always names the run that
				// currently owns it.
				using (StreamWriter sw = File.CreateText(backupRunningFile))
				{
					sw.WriteLine(BackupJob.GetName(backupJob));
					sw.WriteLine(DateTime.Now.ToString("yyyyMMdd HHmmss"));
				}

				bresult = true;
			}
			catch (System.Exception ex)
			{
				results.Add(new BackupResult(BackupJob.GetName(backupJob), string.Empty, ex.Message, BackupResult.BackupResultType.Error));
			}

			return bresult;
		}

		/// <summary>
		/// Deletes the marker file, ignores any errors and always returns true. PerformBackup calls
		/// it only when its own MarkBackupRunning call succeeded.
		/// </summary>
		public bool BackupDone()
		{
			try
			{
				if (File.Exists(backupRunningFile))
					File.Delete(backupRunningFile);
			}
			catch (System.Exception)
			{
			}

			return true;
		}
	}
}

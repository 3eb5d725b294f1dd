/*
 * Keeps a list of scheduled backup jobs, stores their settings in an XML file in the user
 * directory, and records each job's last run in a second XML log file. PerformBackups is the
 * scheduling pass. It reloads jobs, logs and profiles, then runs every due job in sorted order
 * with a pause after each. Next it works out how many seconds remain until the next pass, and it
 * emails an HTML report to the admin addresses when any backup ran. Before a backup, a marker file
 * holding the job name and start time is written, and it is deleted afterwards; a marker less than
 * an hour old makes the next backup skip. Adding, removing and finding jobs take a static lock
 * that all instances share.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml;
using IsUtils;
using QlmLicenseLib;

namespace QlmUIUtils
{	
	public class BackupJobMgr
	{
		private const string ModuleName = "BackupJobMgr";
		/// <summary>
		/// Static, so every BackupJobMgr instance takes the same lock even though each has its own
		/// job list.
		/// </summary>
		private static object s_lock = new object ();
		/// <summary>
		/// Marker file whose first line is the running job's name and whose second line is its
		/// start time, read by IsBackupRunning and MarkBackupRunning.
		/// </summary>
		private string m_runningFile;
		private string m_backupFolder;
		private string m_adminEmails;
		private bool m_saveCompressed;
		private List< BackupJob > m_backupJobs = new List< BackupJob > ();
		private QlmServerUtils.WebServiceProfileMgr m_profileMgr = new QlmServerUtils.WebServiceProfileMgr ();
		/// <summary>
		/// Kept only when Initialize receives a null or empty format.
		/// </summary>
		private string m_emailDateFormat = "yyyy-MM-dd hh:mm:ss";
		private bool m_enableBatchBackup = true;
		/// <summary>
		/// Passed to every backup run started by PerformBackups; Initialize never changes it, only
		/// the property setter does.
		/// </summary>
		private int m_tableBackupTimeout = 60;
		/// <summary>
		/// The constructor always calls Initialize, which replaces this default with the caller's
		/// batch size.
		/// </summary>
		private int m_batchSize = 15000;
		private EmailAccountProvider m_emailProvider = EmailAccountProvider.Smtp;		
		public BackupJobMgr(string _backupFolder, string adminEmails, string emailDateFormat, 
			bool saveCompressed, bool enableBatchBackup, EmailAccountProvider emailProvider, int batchSize)
		{			
			Initialize (_backupFolder, adminEmails, emailDateFormat, saveCompressed,
				enableBatchBackup, emailProvider, batchSize);
			// Loaded here so AddBackupJob can resolve profile names when jobs are read from disk.
			m_profileMgr.Load ();
			m_runningFile = Path.Combine (IsUtils.IsApp.UserDir, "____BackupJobMgr_Running.txt");
		}

		/// <summary>
		/// Can be called again to apply new settings. Jobs created earlier received the old folder
		/// and flags as constructor arguments, and only jobs added afterwards get the new values.
		/// </summary>
		public void Initialize(string _backupFolder, string adminEmails, string emailDateFormat, 
			bool saveCompressed, bool enableBatchBackup, 
			EmailAccountProvider emailProvider,		
			int batchSize)
		{
			m_adminEmails = adminEmails;
			m_runningFile = Path.Combine (IsUtils.IsApp.UserDir, "____BackupJobMgr_Running.txt");
			m_enableBatchBackup = enableBatchBackup;
			m_saveCompressed = saveCompressed;
			// A null or empty folder falls back to "__Backups" under the user directory, the same
			// default the BackupFolder getter applies.
			if (!String.IsNullOrEmpty (_backupFolder)) {
				m_backupFolder = _backupFolder;
			} else {
				m_backupFolder = Path.Combine (IsUtils.IsApp.UserDir, "__Backups");
			}
			if (!String.IsNullOrEmpty (emailDateFormat)) {
				m_emailDateFormat = emailDateFormat;
			}
			m_emailProvider = emailProvider;
			m_batchSize = batchSize;
		}

		/// <summary>
		/// Returns the live list, not a copy, so callers that change it do so outside s_lock.
		/// </summary>
		public List< BackupJob > BackupJobs
		{
			get
			{ 
				return m_backupJobs; 
			}
		}

		public int BatchSize
		{
			get
			{ 
				return m_batchSize; 				
			}
			set
			{
				m_batchSize = value;
			}
		}

		public string BackupFolder
		{
			get
			{ 
				// If the setter was given an empty value, the default folder is restored on the
				// next read.
				if (String.IsNullOrEmpty (m_backupFolder)) {
					m_backupFolder = Path.Combine (IsUtils.IsApp.UserDir, "__Backups");					
				}
				return m_backupFolder; 
			}
			set
			{
				m_backupFolder = value;
			}
		}

		public int TableBackupTimeout
		{
			get
			{
				return m_tableBackupTimeout;
			}
			set
			{
				m_tableBackupTimeout = value;
			}
		}

		public string AdminEmails
		{
			get
			{
				return (m_adminEmails);
			}
			set
			{
				m_adminEmails = value;
			}
		}

		public string EmailDateFormat
		{
			get
			{
				return (m_emailDateFormat);
			}
			set
			{
				m_emailDateFormat = value;
			}
		}

		public bool SaveCompressed 
		{ 
			get
			{
				return (m_saveCompressed);
			}
			set
			{
				m_saveCompressed = value;
			}
		}

		public bool EnableBatchBackup 
		{ 
			get
			{
				return (m_enableBatchBackup);
			}
			set
			{
				m_enableBatchBackup = value;
			}
		}

		/// <summary>
		/// Builds a job from text values as read from the XML file and returns null if the name is
		/// already taken, compared case-insensitively. Empty values fall back to defaults: enabled
		/// true, run every 0, unit Days, auto-restore false, always-backup-primary true. Text that
		/// Convert cannot parse throws to the caller. srunEvery and srunUnit must not be null
		/// because their Length is read; GetNodeText returns an empty string for missing elements,
		/// so Load never passes null.
		/// </summary>
		public BackupJob AddBackupJob(string name, string benabled,
			string srunEvery, string srunUnit, 
			string webServiceProfile, string bautoRestoreToDR, string balwaysBackupPrimary,					
			string runBetweenStart, string runBetweenEnd)
		{
			BackupJob backupJobToAdd = null;

			if (FindBackupJob (name) != null)
				return null;		

			bool enabled = true;
			if (!String.IsNullOrEmpty (benabled)) {
				enabled = System.Convert.ToBoolean (benabled);
			}

			int runEvery = 0;
			if (srunEvery.Length > 0) {
				runEvery = System.Convert.ToInt32 (srunEvery);
			}

			BackupJob.RunUnits runUnit = BackupJob.RunUnits.Days;
			if (srunUnit.Length > 0) {
				// The number is cast to the enum without a range check; it matches Save, which
				// writes the unit as its integer value.
				runUnit = (BackupJob.RunUnits)System.Convert.ToInt32 (srunUnit);
			}

			bool autoRestoreToDR = false;
			if (!String.IsNullOrEmpty (bautoRestoreToDR)) {
				autoRestoreToDR = System.Convert.ToBoolean (bautoRestoreToDR);
			}

			bool alwaysBackupPrimary = true;
			if (!String.IsNullOrEmpty (balwaysBackupPrimary)) {
				alwaysBackupPrimary = System.Convert.ToBoolean (balwaysBackupPrimary);
			}

			// Reloads profiles if none are loaded, so a job added after an empty load can still
			// resolve its profile.
			if (m_profileMgr.WebServiceProfiles.Count == 0) {
				m_profileMgr.Load ();
			}
			
			// The result is stored as is. A job whose profile is null does no backup in
			// PerformBackup, and Save writes no WebServiceProfile element for it.
			QlmServerUtils.WebServiceProfile wsp = m_profileMgr.Find (webServiceProfile);
			
			backupJobToAdd = new BackupJob (name, enabled, runEvery, runUnit, wsp,
				autoRestoreToDR, alwaysBackupPrimary, m_backupFolder, m_saveCompressed, m_enableBatchBackup,
				runBetweenStart, runBetweenEnd);

			Add (backupJobToAdd);

			return backupJobToAdd;
		}

		/// <summary>
		/// Does no duplicate check; only the string overload of AddBackupJob refuses an existing
		/// name.
		/// </summary>
		public void Add (BackupJob bj)
		{
			lock (s_lock) {
				m_backupJobs.Add (bj);
			}
		}

		/// <summary>
		/// Picks the first free name in the sequence "Job 1", "Job 2", and so on. For example, with
		/// "job 1" and "Job 2" present, the result is "Job 3", because FindBackupJob ignores case.
		/// </summary>
		public BackupJob AddBackupJob()
		{
			int n = 1;
			string newJobName = "";

			while (true) {
				newJobName = "Job " + n.ToString ();				
				if (FindBackupJob (newJobName) == null)
					break;
				n++;
			}
			BackupJob job = new BackupJob (newJobName, m_backupFolder);
			Add (job);
			return job;
		}

		/// <summary>
		/// The list removal and RemoveBackup run under the lock. The job leaves the list before
		/// RemoveBackup runs, so if RemoveBackup throws, the job is already gone from the list, the
		/// error is logged and false is returned.
		/// </summary>
		public bool RemoveBackupJob(BackupJob jobToRemove)
		{
			bool bresult = false;

			try {
				lock (s_lock) {
					m_backupJobs.Remove (jobToRemove);
					jobToRemove.RemoveBackup ();
				}
				bresult = true;
			}
			catch (System.Exception x) { 			
				QlmLicenseLib.GlobalEventLog.LogException (IsApp.m_evtLog, x,
					"Failed to remove backup job.", 
					5505, "BackupJobMgr");
			}  

			return bresult;
		}

		/// <summary>
		/// Turns any exception from the job into a logged event and a false result.
		/// </summary>
		public bool RemoveBackupSet(BackupJob jobToRemove, string setToRemove)
		{
			bool bresult = false;

			try {				
				jobToRemove.RemoveBackupSet (setToRemove);
				bresult = true;
			}
			catch (System.Exception x) { 			
				QlmLicenseLib.GlobalEventLog.LogException (IsApp.m_evtLog, x,
					"Failed to remove backup set.", 
					5510, "BackupJobMgr::RestoreBackup");
			} 

			return bresult;
		}

		/// <summary>
		/// Exceptions from the job's rename are logged and turned into false.
		/// </summary>
		public bool RenameBackupJob(BackupJob backupJob, string newName)
		{
			bool bresult = false;

			try {				
				backupJob.RenameBackupJob (newName);
				bresult = true;
			}
			catch (System.Exception x) { 			
				QlmLicenseLib.GlobalEventLog.LogException (IsApp.m_evtLog, x,
					"Failed to rename backup job.", 
					5515, "BackupJobMgr::RenameBackupJob");
			} 

			return bresult;
		}

		public bool RestoreBackup(BackupJob backupJob, QlmServerUtils.WebServiceProfile targetWS,
			bool restoreToDrSite, 
			BackupSet backupSet,
			int tableBackupTimeout, int batchSize, List<BackupResult> results)
		{
			// A null target means the backup is restored to the job's own profile; the
			// single-table overload below does the same.
			if (targetWS == null) {
				targetWS = backupJob.WebSvcProfile;
			}

			return backupJob.RestoreBackup (targetWS, restoreToDrSite, backupSet, tableBackupTimeout, 
				batchSize, results);
		}

		/// <summary>
		/// Restores one table from one data set file; the job's message comes back through result.
		/// </summary>
		public BackupResult.BackupResultType RestoreBackup(BackupJob backupJob, QlmServerUtils.WebServiceProfile targetWS,
			bool restoreToDRSite, 
			string table, string dataSetFile, 
			int tableBackupTimeout, int batchSize, ref string result)
		{
			if (targetWS == null) {
				targetWS = backupJob.WebSvcProfile;
			}

			return backupJob.RestoreBackup (targetWS, restoreToDRSite, table, dataSetFile, tableBackupTimeout, batchSize, out result);
		}

		/// <summary>
		/// The first case-insensitive match wins and null entries are skipped. Returns null for an
		/// empty list, for no match, or after logging an exception.
		/// </summary>
		public BackupJob FindBackupJob(string jobName)
		{
			BackupJob foundJob = null;

			try {
				lock (s_lock) {
					if (m_backupJobs == null || m_backupJobs.Count == 0) {
						return null;
					}

					foreach (BackupJob j in m_backupJobs) {
						if (j != null) {
							if (String.Compare (j.Name, jobName, true) == 0) {
								foundJob = j;
								break;
							}
						}
					} 
				}
			}
			catch (System.Exception x) { 			
				QlmLicenseLib.GlobalEventLog.LogException (IsApp.m_evtLog, x,
					"Failed to find backup job by name.  BackupJobName: " + jobName, 
					5520, "BackupJobMgr::FindBackupJob");
			}

			return foundJob;
		}

		// ----------------------------------------------------------------------
		public bool Load() 
		{
            // Uses a sync error threshold of 50 for every loaded job.
            return Load(50);
		}

		// ----------------------------------------------------------------------
		public bool Load(int syncErrorThreshold) 
		{
			string sresult, benabled, srunEvery, srunUnit, webServiceProfile, bautoRestoreToDR, 
				balwaysBackupPrimary, runBetweenStart, runBetweenEnd;
			
			bool bresult = false;
			string bm_backupFile = Path.Combine (IsUtils.IsApp.UserDir, "BackupJobs.xml");

			if (!File.Exists (bm_backupFile))
				return bresult;

			try {		
				XmlDocument backupDoc = new XmlDocument ();
				using (FileStream backupStream = File.OpenRead (bm_backupFile))
					backupDoc.Load (backupStream);

				XmlNodeList backupList = backupDoc.SelectNodes ("BackupJobs/BackupJob");

				// Runs only after the document has parsed, so a malformed file leaves the existing
				// jobs in place. An exception later in the loop leaves the list partly filled.
				m_backupJobs.Clear ();

				foreach (XmlNode item in backupList) {
					benabled = GetNodeText (item, "Enabled");
					srunEvery = GetNodeText (item, "RunEvery");
					srunUnit = GetNodeText (item, "RunUnit");
					webServiceProfile = GetNodeText (item, "WebServiceProfile");
					bautoRestoreToDR = GetNodeText (item, "AutoRestoreToDR");
					balwaysBackupPrimary = GetNodeText (item, "AlwaysBackupPrimary");
					runBetweenStart = GetNodeText (item, "RunBetweenStart");
					runBetweenEnd = GetNodeText (item, "RunBetweenEnd");

					BackupJob backupJob = AddBackupJob (
						                      GetNodeText (item, "Name"),
												benabled,
												srunEvery,
												srunUnit,
						                      webServiceProfile,
						                      bautoRestoreToDR,
						                      balwaysBackupPrimary,
						                      runBetweenStart,
						                      runBetweenEnd);

					if (backupJob == null)
						continue;

					backupJob.SyncErrorThreshold = syncErrorThreshold;

					// Hosted profiles need at least one day between runs. For example, a job set
					// to every 6 hours (360 minutes, under 1440) is reset to every 1 day and a
					// warning is logged; the file itself is not rewritten.
					if (!ValidateHostedBackupFrequency (backupJob.WebSvcProfile, backupJob.RunTimeUnit, backupJob.RunEvery, out sresult)) {
						backupJob.RunEvery = 1;
						backupJob.RunTimeUnit = BackupJob.RunUnits.Days;
						GlobalEventLog.LogWarning (IsApp.m_evtLog, sresult, 5580, "BackupJobMgr::Load");
					}
				}

				bresult = LoadLogs ();
			}
			catch (System.Exception x) { 			
				QlmLicenseLib.GlobalEventLog.LogException (IsApp.m_evtLog, x,
					"Failed to read backup job file: " + bm_backupFile,
					5525, "BackupJobMgr::Load");
			}
			return bresult;  
		}

		// ----------------------------------------------------------------------
		public bool Save() 
		{
			bool bresult = false;

			Hashtable hashBackupJobs = null;

			string errorMessageforLog;
			string bm_backupFile = Path.Combine (IsUtils.IsApp.UserDir, "BackupJobs.xml");
			Win32.DeleteFileWithLogging (bm_backupFile, ResourceStrings.GetMessage (285316), out errorMessageforLog);

			try {
				XmlTextWriter backupXML = new XmlTextWriter(bm_backupFile, System.Text.Encoding.UTF8);

				backupXML.Formatting = Formatting.Indented;
				backupXML.WriteProcessingInstruction (ResourceStrings.GetMessage (278908), ResourceStrings.GetMessage (278896));
				backupXML.WriteStartElement("BackupJobs");

				hashBackupJobs = new Hashtable ();

                string sVal;

				// The Hashtable compares names case-sensitively, so only names that are exactly
				// equal are written once.
				foreach (BackupJob item in m_backupJobs) {
					if (hashBackupJobs.ContainsKey (item.Name))
						continue;

					hashBackupJobs.Add (item.Name, item);
										
					backupXML.WriteStartElement ("BackupJob");

					backupXML.WriteStartElement ("Name");
					backupXML.WriteCData (item.Name);
					backupXML.WriteEndElement ();

					backupXML.WriteStartElement ("Enabled");
					sVal = item.Enabled.ToString ();
					backupXML.WriteCData (sVal);
					backupXML.WriteEndElement ();

					backupXML.WriteStartElement ("RunEvery");
					// The "d" format writes the integer as plain decimal digits, which
					// Convert.ToInt32 reads back in AddBackupJob.
					sVal = item.RunEvery.ToString("d");
					backupXML.WriteCData (sVal);
					backupXML.WriteEndElement ();

					backupXML.WriteStartElement ("RunUnit");
					// Written as the enum's integer so that Load's Convert.ToInt32 and cast
					// restore the same unit.
					sVal = ((int)item.RunTimeUnit).ToString ();
					backupXML.WriteCData (sVal);
					backupXML.WriteEndElement ();

					backupXML.WriteStartElement ("RunBetweenStart");					
					sVal = item.RunBetweenStart;
					backupXML.WriteCData (sVal);
					backupXML.WriteEndElement ();

					backupXML.WriteStartElement ("RunBetweenEnd");					
					sVal = item.RunBetweenEnd;
					backupXML.WriteCData (sVal);
					backupXML.WriteEndElement ();

					// Jobs without a profile get no element here, and GetNodeText returns an empty
					// profile name for them on load.
					if (item.WebSvcProfile != null) {
						backupXML.WriteStartElement ("WebServiceProfile");
						sVal = item.WebSvcProfile.Name;
						backupXML.WriteCData (sVal);
						backupXML.WriteEndElement ();
					}

					backupXML.WriteStartElement ("AutoRestoreToDR");
					sVal = item.AutoRestoreToDR.ToString ();
					backupXML.WriteCData (sVal);
					backupXML.WriteEndElement ();

					backupXML.WriteStartElement("AlwaysBackupPrimary");
					sVal = item.AlwaysBackupPrimary.ToString();
					backupXML.WriteCData(sVal);
					backupXML.WriteEndElement();

					backupXML.WriteEndElement ();
				}
				
				backupXML.WriteEndElement ();

				backupXML.Close ();

				bresult = true;
			}
			catch (System.Exception x) { 			
				QlmLicenseLib.GlobalEventLog.LogException (IsApp.m_evtLog, x,
					"Failed to save backup job file: " + bm_backupFile,
					5530, "BackupJobMgr::Save");
				throw x;
			}  

			return bresult;
		}

		/// <summary>
		/// Blocks the calling thread; PerformBackups calls it after each job it runs.
		/// </summary>
		void WaitSeconds(int seconds)
		{
			System.Threading.Thread.Sleep (seconds * 1000);
		}

		/// <summary>
		/// Reports progress 0 with the job name, then runs the backup with the manager's table
		/// timeout. The job's result rows are appended to the email only when AddBackupResults
		/// produced at least one row.
		/// </summary>
		bool RunBackupJob(BackupJob backupJob, BackgroundWorker worker, System.Text.StringBuilder email)
		{		
			List<BackupResult> results = new List<BackupResult> ();

			StringBuilder sb = new StringBuilder ();

			string message = "starting backup job: " + backupJob.Name;

			worker.ReportProgress (0, message);

			DateTime starttime = DateTime.Now;

			PerformBackup (backupJob, m_tableBackupTimeout, results);

			DateTime endtime = DateTime.Now; 

			bool bresult = AddBackupResults (backupJob, starttime, endtime, results, sb);

			if (bresult) {
				email.Append (sb.ToString ());
			}

			return bresult;
		}

		/// <summary>
		/// Returns the time from dt until the given hour and minute next occur, today or tomorrow.
		/// For example, at 23:00 with 02:00, today's 02:00 has passed, so the target is tomorrow's
		/// 02:00 and the result is 3 hours. Subtracting in UTC counts a daylight-saving change. An
		/// invalid hour or minute is logged and gives zero.
		/// </summary>
		TimeSpan GetNextStartTime(DateTime dt, int endHour, int endMin)
		{
			DateTime endTime;

			TimeSpan nextStartTime = TimeSpan.Zero;

			try {
				endTime = new DateTime (dt.Year, dt.Month, dt.Day, endHour, endMin, 0);

				if (DateTime.Compare (dt, endTime) > 0) {						
					endTime = endTime.AddDays (1.0);
				}

				nextStartTime = endTime.ToUniversalTime ().Subtract (dt.ToUniversalTime ());
			}
			catch(System.Exception x) {
				QlmLicenseLib.GlobalEventLog.LogException (IsApp.m_evtLog, x,
					"ERROR: Failed to compute end time timespan for date: " + endHour + ":" + endMin, 
					5625, "BackupJobMgr::GetNextStartTime");
			}

			return nextStartTime;
		}

		/// <summary>
		/// Returns the window's end: today's endHour:endMinute, or tomorrow's if now is later. For
		/// example, now 23:30 with end 08:00 gives tomorrow 08:00, while now exactly 08:00 gives
		/// today 08:00. An invalid time is logged and gives DateTime.MinValue.
		/// </summary>
		static public DateTime ComputeEndTime(DateTime now, int startHour, int startMinute, 
			int endHour, int endMinute)
		{
			try {
				DateTime nowDate = new DateTime(now.Year, now.Month, now.Day, endHour, endMinute, 0);

				if (DateTime.Compare(now, nowDate) > 0)
				{
					nowDate = nowDate.AddDays(1.0);
				}

	            return nowDate;
			}
			catch (System.Exception x) {
				QlmLicenseLib.GlobalEventLog.LogException (IsApp.m_evtLog, x,
					String.Format (ResourceStrings.GetMessage (275687), endHour, endMinute),
					5625, ResourceStrings.GetMessage (271503));
			}

			return DateTime.MinValue;
		}

		/// <summary>
		/// Places the window's start on now's date. It moves the start back a day when that is not
		/// before the end, and forward a day when the window would then be longer than a day. For
		/// example, with a 22:00–08:00 window at 03:00, the end is today 08:00, the start moves to
		/// yesterday 22:00, and now is inside the window.
		/// </summary>
		static public DateTime ComputeStartTime(DateTime now, int hour, int minute, 
			DateTime endDate)
		{
			try {
				DateTime nowDate = new DateTime(now.Year, now.Month, now.Day, hour, minute, 0);
				if (DateTime.Compare(endDate, nowDate) <= 0)
				{			
					nowDate = nowDate.AddDays(-1.0);			
				}
				
				//if the window spans more than a day, the start belongs to the next day
				TimeSpan diff = endDate.Subtract(nowDate);
				// For example, with a 09:00–17:00 window at 18:00, the end is tomorrow 17:00 and
				// today's 09:00 start is 32 hours away from it, so the start becomes tomorrow
				// 09:00 and now falls outside.
				if(diff.TotalDays > 1)
				{
					nowDate = nowDate.AddDays(1.0);
				}

				return nowDate;
			}
			catch (System.Exception x) {
				QlmLicenseLib.GlobalEventLog.LogException (IsApp.m_evtLog, x,
					String.Format (ResourceStrings.GetMessage (271509), hour, minute),
					5625, ResourceStrings.GetMessage (273092));
			}

			return DateTime.MinValue;
		}

		/// <summary>
		/// The format "H:mm" accepts both "9:05" and "09:05", with "HH:mm" as a fallback. Both
		/// parses use the current culture. If neither matches, the exception goes to the caller.
		/// </summary>
		void ParseTime(string timeStr, ref int hour, ref int minute)
		{
			DateTime dtTime = DateTime.MinValue;

			try {
				dtTime = DateTime.ParseExact (timeStr, "H:mm", null, DateTimeStyles.None);
			} catch {
				dtTime = DateTime.ParseExact (timeStr, "HH:mm", null, DateTimeStyles.None);			
			}

			if (dtTime != DateTime.MinValue) {
					hour = dtTime.Hour;
					minute = dtTime.Minute;
			}
		}

		/// <summary>
		/// Returns true, with nextRuntime zero, when the job is enabled, RunEvery is above zero,
		/// and either no window start is set or now lies within the window. Outside the window it
		/// returns false, with nextRuntime set to the time until the window next opens. A disabled
		/// job, or RunEvery of 0, gives false with TimeSpan.MaxValue, as does an unparsable start
		/// time, which is logged.
		/// </summary>
		public bool IsBackupEnabled(BackupJob backupJob, DateTime now, out TimeSpan nextRuntime) 
		{
			bool baddsched = false;
			nextRuntime = TimeSpan.MaxValue;

			try {
				if (backupJob.Enabled && backupJob.RunEvery > 0) {
					if (!String.IsNullOrEmpty (backupJob.RunBetweenStart)) {
						int startHour = 0;
						int startMinute = 0;

						ParseTime (backupJob.RunBetweenStart, ref startHour, ref startMinute);

						// The end defaults to 08:00; an empty or unparsable RunBetweenEnd is
						// ignored by the empty catch below, which keeps these values.
						int endHour = 8;
						int endMinute = 0;

						try {
							ParseTime (backupJob.RunBetweenEnd, ref endHour, ref endMinute);
						} catch {
						}
						
						//compute end time
						DateTime dtScheduledEndTime = DateTime.MinValue;				
						DateTime dtScheduledStartTime = DateTime.MinValue;

						dtScheduledEndTime = ComputeEndTime(now, startHour, startMinute, endHour, endMinute);
						
						//compute start time		
						dtScheduledStartTime = ComputeStartTime(now, startHour, startMinute, dtScheduledEndTime);

						TimeSpan duration = dtScheduledEndTime.Subtract(dtScheduledStartTime);

						string dateFormat = ResourceStrings.GetMessage (273234);

						GlobalEventLog.LogInformation (IsApp.m_evtLog,
							String.Format (ResourceStrings.GetMessage (273149),
								dtScheduledStartTime.ToString (dateFormat),
								dtScheduledEndTime.ToString (dateFormat),
								duration.TotalMinutes),
							5631, "BackupJobMgr::IsBackupEnabled");

						// Both ends count as inside the window.
						if (DateTime.Compare (now, dtScheduledStartTime) >= 0 && DateTime.Compare (now, dtScheduledEndTime) <= 0) {
							baddsched = true;
							nextRuntime = TimeSpan.Zero;
						} else {
							GlobalEventLog.LogInformation (IsApp.m_evtLog,
								String.Format (ResourceStrings.GetMessage (273380), now.Hour, now.Minute),
								5635, "BackupJobMgr::IsBackupEnabled");

							// Gives the time until the window's start hour and minute next occur.
							nextRuntime = GetNextStartTime (now, startHour, startMinute);
						}
					} else {
                        baddsched = true;
						nextRuntime = TimeSpan.Zero;
					}				
				}
			} catch (System.Exception x) { 			
				QlmLicenseLib.GlobalEventLog.LogException (IsApp.m_evtLog, x,
					"ERROR: Failed to check if backup is enabled: " + backupJob.Name,
					5620, "BackupJobMgr::IsBackupEnabled");
			}

			return baddsched;
		}

		/// <summary>
		/// Runs one scheduling pass and sets nextRunTask to the number of seconds until the next
		/// pass. The delay between jobs is at least 5 seconds, and it is 120 seconds whenever more
		/// than 10 jobs exist, whatever the caller passed. Exceptions are logged, and the email is
		/// then not sent.
		/// </summary>
		public void PerformBackups(BackgroundWorker worker, int delayBetweenBackups, ref int nextRunTask)
		{		
			int maxSecondsInADay = 86400;
			long lSmallestRun = maxSecondsInADay;            
			TimeSpan ts, nextRuntime;
			BackupJob.RunUnits aunit;
			// Taken once before any job runs, so the time a long backup takes does not change the
			// elapsed time checked for the jobs after it.
			DateTime currentTime = DateTime.Now;
			DateTime nextRunDate = DateTime.MinValue;	         	   		
			string subject;
			StringBuilder emailBackupLog = new StringBuilder ();

			AddEmailHeader (emailBackupLog);

			bool backupPerformed = false;

			try
			{
				// When the jobs file exists, the in-memory list is replaced with its contents, so
				// changes made only in memory are lost.
				Load ();

				m_profileMgr.Load ();

				if (delayBetweenBackups < 5) {
					delayBetweenBackups = 5;
				}

				if (m_backupJobs.Count > 10) {
					delayBetweenBackups = 120;
				}

				// Sorting a copy leaves the order of m_backupJobs unchanged.
				List<BackupJob> backupJobs = new List<BackupJob> (m_backupJobs);

				backupJobs.Sort (new BackupJobComparer ());

				GlobalEventLog.LogInformation (IsApp.m_evtLog, ResourceStrings.GetMessage (315719), 5605, "Open");

				foreach (BackupJob backupJob in backupJobs) {													
					if (!IsBackupEnabled (backupJob, DateTime.Now, out nextRuntime)) {
						continue;
					}

					// Elapsed time since the job's last recorded run. The comparisons below are
					// strict, so a daily job last run exactly 24 hours ago (TotalDays 1.0) is not
					// yet due.
					ts = currentTime.Subtract (backupJob.BackupLogger.LastRun);

					aunit = backupJob.RunTimeUnit;

					// Only Days, Hours and Minutes are handled; a job with any other unit never
					// runs here.
					if (aunit == BackupJob.RunUnits.Days) {
						if (ts.TotalDays > backupJob.RunEvery) {
							RunBackupJob (backupJob, worker, emailBackupLog);
							WaitSeconds (delayBetweenBackups);
							backupPerformed = true;
						}
					} else if (aunit == BackupJob.RunUnits.Hours) {
						if (ts.TotalHours > backupJob.RunEvery) {
							RunBackupJob (backupJob, worker, emailBackupLog);
							WaitSeconds (delayBetweenBackups);
							backupPerformed = true;
						}
					} else if (aunit == BackupJob.RunUnits.Minutes) {
						if (ts.TotalMinutes > backupJob.RunEvery) {
							RunBackupJob (backupJob, worker, emailBackupLog);
							WaitSeconds (delayBetweenBackups);
							backupPerformed = true;
						}
					}
				}

				// Second pass, after the backups: finds the shortest wait, starting from one day.
				// For example, take a job every 6 hours last run 4 hours ago (7200 s) and another
				// whose window opens in 1 hour (3600 s); nextRunTask becomes 3600.
				currentTime = DateTime.Now;

				foreach (BackupJob backupJob in backupJobs) {
					if (IsBackupEnabled (backupJob, DateTime.Now, out nextRuntime)) {
						aunit = backupJob.RunTimeUnit;

						if (aunit == BackupJob.RunUnits.Days) {
							nextRunDate = backupJob.BackupLogger.LastRun.AddDays (backupJob.RunEvery);
						} else if (aunit == BackupJob.RunUnits.Hours) {
							nextRunDate = backupJob.BackupLogger.LastRun.AddHours (backupJob.RunEvery);
						} else if (aunit == BackupJob.RunUnits.Minutes) {
							nextRunDate = backupJob.BackupLogger.LastRun.AddMinutes (backupJob.RunEvery);
						}

						ts = nextRunDate.Subtract (currentTime);

						if (lSmallestRun > (long)ts.TotalSeconds) {
							lSmallestRun = (long)ts.TotalSeconds;
						}
					} else if (nextRuntime != TimeSpan.Zero && lSmallestRun > (long)nextRuntime.TotalSeconds) {
						lSmallestRun = (long)nextRuntime.TotalSeconds;
					}
				}

				if (lSmallestRun > maxSecondsInADay) {
					nextRunTask = maxSecondsInADay;
				} else {
					nextRunTask = (int) lSmallestRun;        
				}

				// The email goes out only when admin addresses are set and at least one backup ran
				// in this pass.
				if (!String.IsNullOrEmpty (m_adminEmails) & backupPerformed) {
					AddEmailFooter (emailBackupLog);

					GlobalEventLog.LogInformation (IsApp.m_evtLog,
						String.Format (ResourceStrings.GetMessage (315809), m_adminEmails, m_emailProvider),
						5566, "Open");

					subject = "Backup job status - " + DateTime.Now.ToString ();

					IsUtils.EmailU.EmailU.SendEmail (m_adminEmails, subject, emailBackupLog.ToString (), m_emailDateFormat, m_emailProvider);
				} else {
					GlobalEventLog.LogInformation (IsApp.m_evtLog, "Not sending Email, no machine name changed", 5565, "Open");
				}
			} catch (System.Exception x) { 
				QlmLicenseLib.GlobalEventLog.LogException (IsApp.m_evtLog, x, 
					"ERROR: Failed to perform backups.",
					5615, "Open");
			} 
		}

		/// <summary>
		/// Adds one email row for each result whose type is not None. If every result was None but
		/// the list was not empty, it adds a single Information row under the job name instead. An
		/// empty list gives false and adds nothing. Exceptions are swallowed, and the value reached
		/// so far is returned.
		/// </summary>
		bool AddBackupResults(BackupJob backupJob, DateTime backupStartTime, DateTime backupEndTime, List<BackupResult> results, StringBuilder email)
		{
			bool bresult = false;
			
			try {
				BackupResult lastResult = null;
				foreach (BackupResult result in results) {
					lastResult = result;										
					if (result.ResultType != BackupResult.BackupResultType.None) {
						AddBackupEmail (email, backupStartTime, backupEndTime, result.ResultType, result.Table, result.Prefix, result.Summary);						
						bresult = true;
					}
				}

				if (!bresult) {
					if (lastResult != null) {
						AddBackupEmail (email, backupStartTime, backupEndTime, BackupResult.BackupResultType.Information, 
							backupJob.Name, "", ResourceStrings.GetMessage (318986));
						bresult = true;
					}
				} 
			} catch {
			}

			return bresult;
		}

		/// <summary>
		/// Opens the HTML table that AddBackupEmail fills with rows and AddEmailFooter closes; the
		/// footer is added only when the email is sent.
		/// </summary>
		void AddEmailHeader(StringBuilder sb)
		{
			sb.AppendFormat (ResourceStrings.GetMessage (319070));			
			sb.AppendFormat ("<table width='100%' cellpadding='2' cellspacing='2' border='0' class='BackProfilesTable'>");
		}

		void AddEmailFooter(StringBuilder sb)
		{
			sb.AppendFormat ("</table>");
		}

		/// <summary>
		/// An empty prefix becomes "Backup". Each row is also written to the event log as
		/// information.
		/// </summary>
		void AddBackupEmail(StringBuilder sb, DateTime startTime, DateTime endTime, BackupResult.BackupResultType resultType,
			string table, string prefix, string sbody)
		{
			if (String.IsNullOrEmpty (prefix)) {
				prefix = "Backup";
			}
			sb.AppendFormat (ResourceStrings.GetMessage (324861),
				startTime.ToString (ResourceStrings.GetMessage (324961)),
				endTime.ToString (ResourceStrings.GetMessage (324961)),
				resultType.ToString (), table, prefix, sbody);
			QlmLicenseLib.GlobalEventLog.LogInformation (IsApp.m_evtLog, 
				String.Format (ResourceStrings.GetMessage (324987), table, prefix, sbody),
				5600, "BackupJobMgr::AddBackupEmail");
		}

		/// <summary>
		/// Returns false without backing up when the job has no profile or another backup is marked
		/// running. The finally block removes the running marker when this job wrote it.
		/// </summary>
		public bool PerformBackup (BackupJob backupJob, int tableBackupTimeout, List<BackupResult> results)
		{
			bool bresult = false;
			bool marked = false;

			try {
				QlmServerUtils.WebServiceProfile wsp = backupJob.WebSvcProfile;
				if (wsp != null) {
					// A local copy is passed by ref, so the job can report the folder it used for
					// the DR restore without changing m_backupFolder.
					string backupFolder = m_backupFolder;					

					marked = MarkBackupRunning (backupJob, results);
					if (!marked) {	
						return false;				
					}	
					// Reloads the logs from disk before the backup, so the state the job sees
					// matches the log file.
					LoadLogs ();
					bresult = backupJob.PerformBackup (wsp, ref backupFolder, tableBackupTimeout, 
						BatchSize, results);				
					if (bresult) {
						// The logs are saved after a successful backup and before the DR restore.
						// The restore runs only after a successful backup, and its result becomes
						// the method's result.
						SaveLogs ();

						bresult = backupJob.RestoreToDRSite (wsp, backupFolder, tableBackupTimeout, 
							BatchSize, results);
					}
				}
			} catch (System.Exception x) { 			
				QlmLicenseLib.GlobalEventLog.LogException (IsApp.m_evtLog, x,
					"ERROR: Failed to perform backup.  Backup job name: " + 
					backupJob.Name, 5575, "BackupJobMgr");
			} finally {
				if (marked)
					BackupDone ();
			}  

			return bresult;
		}

		public bool GetBackups()
		{
			return true;
		}

		/// <summary>
		/// When the flag is set, the sets of each job are grouped under a key formatted from
		/// BackupTime, and only the latest set under each key is kept. Those sets come out in
		/// Hashtable enumeration order, not in time order. Without the flag, every set of every job
		/// is returned.
		/// </summary>
		public List< BackupSet > GetAllBackupSets(bool getOnlyLatestBackupSetInGivenDay, bool reload)
		{			
			List< BackupSet > alSets = new List< BackupSet > ();

			foreach (BackupJob job in BackupJobs) {
				if (getOnlyLatestBackupSetInGivenDay) {
					Hashtable ht = new Hashtable ();	

					foreach (BackupSet bs in job.GetBackupSets (reload)) {						
						string key = bs.BackupTime.ToString (ResourceStrings.GetMessage (325143));
						if (ht.ContainsKey (key)) {													
							BackupSet bs2 = (BackupSet)ht [key];
							
							if(DateTime.Compare (bs.BackupTime, bs2.BackupTime) > 0) {
								ht.Remove (key);
								ht.Add (key, bs);								
							}
						} else {
							ht.Add (key, bs);
						}
					}
					foreach (DictionaryEntry entry in ht)
					{
						alSets.Add ((BackupSet)entry.Value);
					}
				} else {
					alSets.AddRange (job.GetBackupSets (reload));
				}
			}  

			return alSets;
		}
	
		/// <summary>
		/// A missing log file counts as success. Each entry is matched to a job by name, ignoring
		/// case, and gets a new BackupLogger that replaces the job's current one. Entries for
		/// unknown jobs are skipped, and jobs without an entry keep their logger. A bad date or
		/// status stops the loop, which is logged and gives false.
		/// </summary>
		public bool LoadLogs() 
		{
			string sbackupJobName, sdate, sprogress, sstatus;		
			BackupJob backupJob = null;

			bool bresult = false;
			string bm_logFile = Path.Combine (IsUtils.IsApp.UserDir, "__BackupLogs.xml");

			if (!File.Exists (bm_logFile)) {
				return true;
			}

			try {		
				XmlDocument logDoc = new XmlDocument ();
        logDoc.Load(bm_logFile);

				XmlNodeList nodes = logDoc.SelectNodes ("BackupLogs/BackupLog");

				foreach (XmlNode node in nodes) {
					sbackupJobName = GetNodeText (node, "BackupJobName");

					backupJob = FindBackupJob (sbackupJobName);

					if (backupJob == null)
						continue;					

					BackupLogger backupLogger = new BackupLogger (backupJob);

					sdate = GetNodeText (node, "Date");					
					sstatus = GetNodeText (node, "Status");
					sprogress = GetNodeText (node, "Progress");

					if (sdate.Length > 0) {
						// Parsed with the current culture, since the provider is null; the text
						// must match the exact format string, or the rest of the file is not read.
						backupLogger.LastRun = DateTime.ParseExact (sdate, ResourceStrings.GetMessage (321060), null);
					}

					if (!String.IsNullOrEmpty (sstatus)) {
						// Enum.Parse here is case-sensitive and accepts the member names written
						// by ToString in SaveLogs.
						backupLogger.LastRunStatus = (BackupLogger.BackupStatus)Enum.Parse (typeof(BackupLogger.BackupStatus), sstatus);						
					}
					backupLogger.LastRunMessage = sprogress;
					backupJob.BackupLogger = backupLogger;		
				}
				bresult = true;
			}
			catch (System.Exception x) { 			
				QlmLicenseLib.GlobalEventLog.LogException (IsApp.m_evtLog, x,
					"Failed to read backup logs file: " + bm_logFile,
					5545, "BackupJobMgr::Load");
			}
			return bresult;  
		}

		// ----------------------------------------------------------------------
		public  bool SaveLogs() 
		{
			bool bresult = false;

			string bm_logFile = Path.Combine (IsUtils.IsApp.UserDir, "__BackupLogs.xml");

			try {
				XmlTextWriter xml = new XmlTextWriter(bm_logFile, System.Text.Encoding.UTF8);

        xml.Formatting = Formatting.Indented;
				xml.WriteProcessingInstruction (ResourceStrings.GetMessage (321193), ResourceStrings.GetMessage (321197));
				xml.WriteStartElement("BackupLogs");

        foreach(BackupJob item in m_backupJobs)
				{
					BackupLogger logger = item.BackupLogger;

					xml.WriteStartElement ("BackupLog");

					xml.WriteStartElement ("BackupJobName");					
					xml.WriteCData (item.Name);
					xml.WriteEndElement ();                

					xml.WriteStartElement ("Date");
					xml.WriteCData (logger.LastRun.ToString (ResourceStrings.GetMessage (321219)));
					xml.WriteEndElement ();                

					xml.WriteStartElement ("Status");
					xml.WriteCData (logger.LastRunStatus.ToString ());
					xml.WriteEndElement ();                  

					xml.WriteStartElement ("Progress");                
					xml.WriteCData (logger.LastRunMessage);
					xml.WriteEndElement ();

					xml.WriteEndElement ();
				}
				                        
				xml.WriteEndElement ();
                
				xml.Close ();

				bresult = true;
			}
			catch (System.Exception x) { 			
				QlmLicenseLib.GlobalEventLog.LogException (IsApp.m_evtLog, x,
					"Failed to save backup log file name: " + bm_logFile,
					5555,"BackupJobMgr::SaveLogs");
				throw x;
			}  
			
			return bresult;
		}	

	/// <summary>
	/// Frequency limits apply only to profiles whose URL is a hosted server's.
	/// A null profile, an empty URL, or RunEvery of 0 always passes, and so does any exception
	/// raised while checking.
	/// </summary>
	public static bool ValidateHostedBackupFrequency(QlmServerUtils.WebServiceProfile wsp, BackupJob.RunUnits runTimeUnit, int runEvery, out string errorMessage)
	{              
		bool bresult = true;
		errorMessage = String.Empty;
		if (wsp == null || String.IsNullOrEmpty (wsp.Url) || runEvery == 0) {
			return true;
		}

		try {
			// Only URLs that this check reports as hosted are held to the minimum frequency.
			if (QlmLicenseLib.QlmLicense.IsBratelorHostedServer (wsp.Url)) {
					return ValidateBackupFrequency (runTimeUnit, runEvery, out errorMessage);
			}
    } catch {
    }
              
    return bresult;
	}	

	/// <summary>
	/// Converts the interval to minutes and requires at least 1440. For example, 12 Hours is 720
	/// and fails, 2 Days is 2880 and passes, and 1440 Minutes passes. Any unit other than Days or
	/// Hours is read as minutes.
	/// </summary>
	static bool ValidateBackupFrequency(BackupJob.RunUnits aunit, int runEvery, out string errorMessage)
	{              
    bool bresult = true;
    errorMessage = String.Empty;
    int nrunEveryMinutes = -1;

    if (aunit == BackupJob.RunUnits.Days) {
      nrunEveryMinutes = runEvery * 24 * 60;
    } else if (aunit == BackupJob.RunUnits.Hours) {
      nrunEveryMinutes = runEvery * 60;
    } else {
      nrunEveryMinutes = runEvery;
    }                    

    int nfrequencyMinimum = 1440;
    
		if (nrunEveryMinutes < nfrequencyMinimum) {
      errorMessage = "Frequency must be at least a day.";
      bresult = false;
    }

    return bresult;
	}
	
	/// <summary>
	/// Returns true when the marker file exists and its second line parses as a date. A date that
	/// does not parse throws to the caller. Unlike MarkBackupRunning, it does not look at the
	/// marker's age.
	/// </summary>
	public bool IsBackupRunning(out string backupName, out DateTime backupStartDate)
	{
		string backupDate = "";
		backupName = String.Empty;
		backupStartDate = DateTime.MinValue;

		if (File.Exists(m_runningFile)) {                
			StreamReader sr = File.OpenText(m_runningFile);
			try {                    
				backupName = sr.ReadLine();                    
				backupDate = sr.ReadLine();                    
				backupStartDate = DateTime.ParseExact(backupDate, ResourceStrings.GetMessage (321423), CultureInfo.InvariantCulture);
				return true;
			} finally {
				if (sr != null) {
					sr.Close ();
				}                    
			}                              
		}
		
		return false;
	}
	
  /// <summary>
  /// Skips the backup, adding a Warning result and returning false, when the marker shows a start
  /// within the last hour. For example, a marker from 10:00 blocks at 10:45 but is overwritten at
  /// 11:05. Any exception, such as a marker with a missing or bad date line or a failed write, adds
  /// an Error result and returns false, so PerformBackup does not run the backup.
  /// </summary>
  bool MarkBackupRunning(BackupJob job, List<BackupResult> results)
  {        
		bool bresult = false; 
		try {
			if (File.Exists(m_runningFile)) {                
				StreamReader sr = File.OpenText(m_runningFile);					

				string jobName, startDateStr;
				try {
        	jobName = sr.ReadLine ();
        	startDateStr = sr.ReadLine ();
				} finally {
					sr?.Close();
				}

        DateTime dtStart = DateTime.ParseExact(startDateStr, ResourceStrings.GetMessage (321493), CultureInfo.InvariantCulture);
        //a backup started within the last hour is still considered running
        if (DateTime.Now.CompareTo(dtStart.AddHours(1.0)) <= 0)
        {
          results.Add(new BackupResult (job.Name, "", "WARNING: Backup skipped because last backup was not completed.  Completed time: (" + jobName + ", " + startDateStr + ")", BackupResult.BackupResultType.Warning));
          return false;
        }
			}

			// CreateText replaces any older marker; the date is written in the same format that is
			// parsed above.
			using (StreamWriter sw = File.CreateText (m_runningFile)) {
				sw.WriteLine (job.Name);
                    
				var now = DateTime.Now;
				sw.WriteLine (now.ToString (ResourceStrings.GetMessage (321493)));                    
			}
			
			bresult = true;                
		} catch (System.Exception x) {
      results.Add(new BackupResult (job.Name, "", x.Message, BackupResult.BackupResultType.Error));
		}
		
		return bresult;
	}
	
	/// <summary>
	/// Errors while deleting the marker are ignored, and true is always returned.
	/// </summary>
	public  bool BackupDone()
	{                        
		try {
			if (File.Exists(m_runningFile)) {                    
				File.Delete(m_runningFile);
			}
		}
		catch(System.Exception ) {
		}
		
		return true;
	}

	/// <summary>
	/// Returns the text of the first child element with that name, or an empty string when there is
	/// none, so callers never receive null.
	/// </summary>
	static string GetNodeText(XmlNode node, string name)
	{
		XmlNode child = node.SelectSingleNode (name);
		return child != null ? child.InnerText : "";
	}
  }
}

/*
 * Runs a background agent that uses three System.Timers timers to check the product license and
 * then start three BackgroundWorkers: one for scheduled tasks, one for backup jobs and one that
 * reclaims inactive cloud floating licenses. Each Elapsed handler stops its timer, calls
 * PrepareManagers and starts its worker. The worker's RunWorkerCompleted handler then sets the
 * next interval and restarts the timer, so a timer is idle while its worker runs. Changes in the
 * user folder, and WMI events (or power-mode notifications when WMI setup fails), reset the first
 * two timers to 30 seconds. Stop sets m_bStopped, which the timer and worker handlers check before
 * they touch the timers that Stop disposes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Timers;
using Microsoft.Win32;
using System.Security.Principal;
using System.Collections.Generic;
using QlmLicenseLib;


using IsUtils;
using QlmUIUtils;

namespace QlmAgentSvc
{
	/// <summary>
	/// Construct the agent before calling Start. The constructor checks the license and builds the
	/// managers while the watchers are still null, so folder watching is set up only when the first
	/// timer tick after Start calls PrepareManagers again.
	/// </summary>
	public class QlmAgent
	{
		private const string m_strAppCode = "QlmAgentSvc";

		/// <summary>
		/// Each timer is stopped by its own Elapsed handler. It is restarted by the matching
		/// RunWorkerCompleted handler or by a reset to 30000 ms. Stop disposes the timers and sets
		/// them to null.
		/// </summary>
		private System.Timers.Timer m_ScheduledTaskActionTimer;
		private System.Timers.Timer m_BackupJobActionTimer;
		private System.Timers.Timer m_CloudFloatingLicenseTimer;
		/// <summary>
		/// Set by Stop and never cleared. The completed handlers return early on it because the
		/// timers are null after Stop.
		/// </summary>
		private bool m_bStopped;
		/// <summary>
		/// Created in the constructor and started in the finally block of Start, so it starts even
		/// when Start fails partway.
		/// </summary>
		private IsUtils.WorkingSetMgr m_objWorkingSetMgr;
		/// <summary>
		/// Created on first use by GetScheduledTasksMgr and reused after that.
		/// </summary>
		private QlmUIUtils.ScheduledTasksMgr m_objScheduledTasksMgr;
		private QlmServerUtils.WebServiceProfileMgr m_objWebServiceProfileMgr;
		/// <summary>
		/// Rebuilt by every PrepareManagers call while m_bTakeUserActions is set, and also handed
		/// to ActionBackupServer.
		/// </summary>
		private QlmUIUtils.BackupJobMgr m_objBackupJobMgr;
		private QlmUIUtils.QlmDataConnection m_soQlmDataConn;
		/// <summary>
		/// Gates the scheduled-task work in PrepareManagers and in the scheduled-task Elapsed
		/// handler.
		/// </summary>
		private bool m_bTakeSystemeAccountActions;
		/// <summary>
		/// Gates the backup-job manager setup and the backup Elapsed handler.
		/// </summary>
		private bool m_bTakeUserActions;
		public bool m_bExecuteArgsAndExit;

		private const int m_ScheduledTaskActionDefaultInterval = 500;
		private const int m_BackupJobActionDefaultInterval = 5000;
		private const int m_CloudFloatingLicenseTimerDefaultInterval = 500;

		/// <summary>
		/// Next delay in seconds. It is passed by ref into RunScheduledTasks (the user interval) or
		/// PerformBackups (the system interval), and the completed handlers clamp it to 30..86400.
		/// </summary>
		private int m_ScheduledTaskActionUserInterval;
		private int m_ScheduledTaskActionSystemInterval;
		/// <summary>
		/// Next cloud license delay in minutes, computed by the cloud worker's completed handler.
		/// </summary>
		private int m_CloudFloatingLicenseUserInterval;

		/// <summary>
		/// URL of the profile most recently used by the cloud worker. The completed handler reads
		/// it to decide whether the 360-minute minimum applies.
		/// </summary>
		private string m_strCloudFloatingLicenseUrl;
		private string m_strAutoBackupTypeExclusions;

		private string[] m_astrArgs;
		private BackgroundWorker m_ScheduledTaskCallsBgWorker;
		private BackgroundWorker m_BackupTaskGroupsBgWorker;
		private BackgroundWorker m_watchProductsToActivateBgWorker;
		private BackgroundWorker m_CloudFloatingLicenseBgWorker;
		private FileSystemWatcher m_scheduledTasksDirWatcher;
		private FileSystemWatcher m_backupJobsDirWatcher;
		/// <summary>
		/// Set when a watched file changes while the matching worker is busy. The completed handler
		/// then forces the next interval back to 30 seconds and clears the flag.
		/// </summary>
		private bool m_bScheduledTasksChangePending;
		private bool m_bBackupJobsChangePending;
		/// <summary>
		/// Null when WMI setup failed; in that case power-mode notifications are used instead.
		/// </summary>
		private System.Management.ManagementEventWatcher m_mgmtEventWatcher;
		
		/// <summary>
		/// Maps WMI property values to readable descriptions, used only for log text in
		/// mgmtEventWatcher_EventArrived.
		/// </summary>
		private readonly Dictionary<string, string> productEventDictionary;

        private const int m_MaxDescriptionLength = 17;

		private bool m_bIsSystemAccount;
		/// <summary>
		/// True only when the constructor found a service identity. In that case the constructor
		/// skips the GUID setup and PrepareManagers.
		/// </summary>
		public bool IsSystemAccount
		{
			get { return m_bIsSystemAccount; }
			private set
			{
				m_bIsSystemAccount = value;
			}
		}


		// object initialization
		public QlmAgent()
		{
			m_objWorkingSetMgr = new IsUtils.WorkingSetMgr(15000);
			m_objWebServiceProfileMgr = new QlmServerUtils.WebServiceProfileMgr();
			m_bTakeSystemeAccountActions = true;
			m_bTakeUserActions = true;
			// Both intervals start at 30 seconds, the lower bound that the completed handlers
			// enforce.
			m_ScheduledTaskActionUserInterval = 30; //s
			m_ScheduledTaskActionSystemInterval = 30;//s
			m_CloudFloatingLicenseUserInterval = 3600;//min
			m_strCloudFloatingLicenseUrl = String.Empty;
			m_strAutoBackupTypeExclusions = String.Empty;

			// The five keys must be distinct, because Dictionary.Add throws on a duplicate key and
			// these lines sit outside any try block.
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add(ResourceStrings.GetMessage(21622), ResourceStrings.GetMessage(21706));
			dict.Add(ResourceStrings.GetMessage(24416), ResourceStrings.GetMessage(24456));
			dict.Add(ResourceStrings.GetMessage(24466), ResourceStrings.GetMessage(24510));
			dict.Add(ResourceStrings.GetMessage(23318), ResourceStrings.GetMessage(23337));
			dict.Add(ResourceStrings.GetMessage(23331), ResourceStrings.GetMessage(23334));
			productEventDictionary = dict;

			string strEventLevelDebug = string.Empty;
			// A failure while reading or applying the registry debug level is only logged, so
			// construction goes on.
			try
			{
				if (QlmUIUtils.ActionBackupServer.GetRegistryStringValue(QlmUIUtils.ZenvoTor32RegKeys.DEBUG, out strEventLevelDebug))
				{
					QlmUIUtils.ActionBackupServer.SetLogDebug(strEventLevelDebug);
				}
			}
			catch (Exception exc)
			{
				IsUtils.IsApp.m_evtLog.LogException(exc, 5090, ResourceStrings.GetMessage(23369));
			}
			// Start does not check this flag, so under a service account the timers still call
			// PrepareManagers on each tick.
			if (IsServiceAccount())
			{
				IsUtils.IsApp.m_evtLog.LogInformation(ResourceStrings.GetMessage(18114), 5091, ResourceStrings.GetMessage(23369));
				IsSystemAccount = true;
				return;
			}
			try
			{
				IsUtils.IsApp.ISGUIDP = ResourceStrings.GetMessage(18281);
				IsUtils.IsApp.ISGUIDE = ResourceStrings.GetMessage(18328);

                // At this point Start has not run, so both directory watchers are null and their
                // setup is skipped. An invalid license throws out of PrepareManagers and is logged
                // by the catch below.
                if (PrepareManagers())
				{
                    // Joins the settings values with resource-string labels into one verbose log
                    // entry.
                    string str = string.Concat(new string[] {
						ResourceStrings.GetMessage(18355),
						Settings2.Default.OsVersion.ToString(),
						ResourceStrings.GetMessage(18383),
						Settings2.Default.AssemblyFileVersion.ToString(),
						ResourceStrings.GetMessage(18384),
						Settings2.Default.AssemblyBuildTime.ToString(),
						ResourceStrings.GetMessage(18403),
						Settings2.Default.AssemblyBinaryFolder.ToString(),
						ResourceStrings.GetMessage(16404),
						Settings2.Default.IsLibVersion.ToString(),
						ResourceStrings.GetMessage(16446),
						Settings2.Default.QlmBusLibVersion.ToString(),
						ResourceStrings.GetMessage(16463),
						Settings2.Default.PdfUtilsVersion.ToString(),
						ResourceStrings.GetMessage(16470) });

					IsUtils.IsApp.m_evtLog.LogVerbose(str, 5080, ResourceStrings.GetMessage(23369));
				}
				else
				{
					IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(16488), 5081, ResourceStrings.GetMessage(23369));
				}

				IsUtils.IsApp.m_evtLog.LogVerbose(
					string.Format(ResourceStrings.GetMessage(16512)),
					5005,
					ResourceStrings.GetMessage(23369));
			}
			catch (Exception exc)
			{
				IsUtils.IsApp.m_evtLog.LogException(exc, 5095, ResourceStrings.GetMessage(23369));
			}
		}

		/// <summary>
		/// Returns true or throws ApplicationException; it never returns false. The validator fills
		/// strThis through ref with the reason, which is used in the warning and the exception.
		/// </summary>
		private bool testProductLicense()
		{
			string strThis = string.Empty;
			// The ref arguments start empty, or as Trial for eType, and are filled by the
			// validator. Only strThis is read afterwards.
			ELicenseType eType = ELicenseType.Trial;
			string strAppId = IsUtils.Licensing.GetApplicationId();
			string strComputerKey = string.Empty;
			string strLicenseKey = string.Empty;
			bool bIsLicenseValid = IsUtils.Licensing.ValidateApplicationLicense(
				ref strLicenseKey,
				strAppId,
				ref strComputerKey,
				ref eType,
				ref strThis);

			if (!bIsLicenseValid)
			{
				strThis = string.Format(ResourceStrings.GetMessage(16761), strThis);
				IsUtils.IsApp.m_evtLog.LogWarning(strThis,
					5280,
					ResourceStrings.GetMessage(17002));

				throw new ApplicationException(strThis);
			}
			return bIsLicenseValid;
		}

		// create the timers, background workers and directory watchers, then start the timers
		public void Start()
		{
			try
			{
				// Workers and watchers exist before the timers start, so every Elapsed handler
				// finds them non-null. Later PrepareManagers calls can now configure the watchers.
				m_ScheduledTaskCallsBgWorker = new BackgroundWorker();
				m_BackupTaskGroupsBgWorker = new BackgroundWorker();
				m_scheduledTasksDirWatcher = new FileSystemWatcher();
				m_backupJobsDirWatcher = new FileSystemWatcher();
				m_ScheduledTaskCallsBgWorker.WorkerReportsProgress = true;
				m_ScheduledTaskCallsBgWorker.WorkerSupportsCancellation = true;
				m_ScheduledTaskCallsBgWorker.DoWork += new DoWorkEventHandler(m_ScheduledTaskCallsBgWorker_DoWork);
				m_ScheduledTaskCallsBgWorker.ProgressChanged += new ProgressChangedEventHandler(m_ScheduledTaskCallsBgWorker_ProgressChanged);
				m_ScheduledTaskCallsBgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_ScheduledTaskCallsBgWorker_RunWorkerCompleted);

				m_BackupTaskGroupsBgWorker.WorkerReportsProgress = true;
				m_BackupTaskGroupsBgWorker.WorkerSupportsCancellation = true;
				m_BackupTaskGroupsBgWorker.DoWork += new DoWorkEventHandler(m_BackupTaskGroupsBgWorker_DoWork);
				m_BackupTaskGroupsBgWorker.ProgressChanged += new ProgressChangedEventHandler(m_BackupTaskGroupsBgWorker_ProgressChanged);
				m_BackupTaskGroupsBgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_BackupTaskGroupsBgWorker_RunWorkerCompleted);

				// This worker has no progress reporting, and its completed handler reschedules in
				// minutes rather than seconds.
				m_CloudFloatingLicenseBgWorker = new BackgroundWorker();
				m_CloudFloatingLicenseBgWorker.WorkerSupportsCancellation = true;
				m_CloudFloatingLicenseBgWorker.DoWork += new DoWorkEventHandler(m_runCloudFloatingLicenseProcess_DoWork);
				m_CloudFloatingLicenseBgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_CloudFloatingLicenseBgWorker_RunWorkerCompleted);

				m_scheduledTasksDirWatcher.Changed += new FileSystemEventHandler(m_scheduledTasksDirWatcher_EventHandler);
				m_backupJobsDirWatcher.Changed += new FileSystemEventHandler(m_backupJobsDirWatcher_EventHandler);

				// All three timers first fire 30000 ms (30 seconds) after Start. AutoReset stays
				// at its default, which is why each Elapsed handler stops its own timer at once.
				m_BackupJobActionTimer = new System.Timers.Timer();
				m_BackupJobActionTimer.Interval = 30000;
				m_BackupJobActionTimer.Elapsed += new ElapsedEventHandler(m_BackupJobActionTimer_Elapsed);

				m_ScheduledTaskActionTimer = new System.Timers.Timer();
				m_ScheduledTaskActionTimer.Interval = 30000;
				m_ScheduledTaskActionTimer.Elapsed += new ElapsedEventHandler(m_ScheduledTaskActionTimer_Elapsed);

				m_CloudFloatingLicenseTimer = new System.Timers.Timer();
				m_CloudFloatingLicenseTimer.Interval = 30000;
				m_CloudFloatingLicenseTimer.Elapsed += new ElapsedEventHandler(m_CloudFloatingLicenseTimer_Elapsed);

				m_ScheduledTaskActionTimer.Start();
				m_BackupJobActionTimer.Start();
				m_CloudFloatingLicenseTimer.Start();

				// Runs after the timers exist, because the power-mode fallback it may subscribe
				// restarts these timers.
				PrepareForWMI();

				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(17131), 5205, ResourceStrings.GetMessage(17164));
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(17181), 5050, ResourceStrings.GetMessage(17164));
			}
			catch (Exception exc)
			{
				IsUtils.IsApp.m_evtLog.LogException(exc, 5055, ResourceStrings.GetMessage(17164));
			}
			finally
			{
				// The working set manager starts even when setup above threw.
				m_objWorkingSetMgr.Start();
			}
		}

		public void Stop()
		{
			try
			{
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(19466),
					5056, ResourceStrings.GetMessage(19787));

				// Set before the timers are disposed. A handler already running then returns
				// instead of restarting a timer that is about to become null.
				m_bStopped = true;
				if (m_ScheduledTaskActionTimer != null)
				{
                    m_ScheduledTaskActionTimer.Stop();
				}
				if (m_ScheduledTaskActionTimer != null)
				{
					m_ScheduledTaskActionTimer.Dispose();
				}
				// Nulling the field makes any later access fail fast. The completed handlers avoid
				// this by checking m_bStopped first.
				m_ScheduledTaskActionTimer = null;

				if (m_BackupJobActionTimer != null)
				{
					m_BackupJobActionTimer.Stop();
				}
				if (m_BackupJobActionTimer != null)
				{
					m_BackupJobActionTimer.Dispose();
				}
				m_BackupJobActionTimer = null;

				if (m_CloudFloatingLicenseTimer != null)
				{
					m_CloudFloatingLicenseTimer.Stop();
				}
				if (m_CloudFloatingLicenseTimer != null)
				{
					m_CloudFloatingLicenseTimer.Dispose();
				}
				m_CloudFloatingLicenseTimer = null;

				// CancelAsync only sets CancellationPending. The DoWork handlers check m_bStopped
				// only on entry, so a run already in progress ends when its callee returns, unless
				// that callee reads the worker it was given.
				if (m_ScheduledTaskCallsBgWorker != null && m_ScheduledTaskCallsBgWorker.IsBusy)
				{
					m_ScheduledTaskCallsBgWorker.CancelAsync();
				}
				if (m_BackupTaskGroupsBgWorker != null && m_BackupTaskGroupsBgWorker.IsBusy)
				{
					m_BackupTaskGroupsBgWorker.CancelAsync();
				}
				if (m_CloudFloatingLicenseBgWorker != null && m_CloudFloatingLicenseBgWorker.IsBusy)
				{
					m_CloudFloatingLicenseBgWorker.CancelAsync();
				}

				if (m_scheduledTasksDirWatcher != null)
				{
					m_scheduledTasksDirWatcher.EnableRaisingEvents = false;
					m_scheduledTasksDirWatcher.Dispose();
				}
				if (m_backupJobsDirWatcher != null)
				{
					m_backupJobsDirWatcher.EnableRaisingEvents = false;
					m_backupJobsDirWatcher.Dispose();
				}
				// Errors from stopping or disposing the WMI watcher are ignored, so the working
				// set manager below is still stopped.
				try
				{ 
					System.Management.ManagementEventWatcher eventWatcher = m_mgmtEventWatcher;
					if (eventWatcher != null)
					{
						eventWatcher.Stop();
					}
					eventWatcher = m_mgmtEventWatcher;
					if (eventWatcher != null)
					{
						eventWatcher.Dispose();
					}
				}
				catch
				{
				}
				if (m_objWorkingSetMgr != null)
				{
					m_objWorkingSetMgr.Stop();
				}
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(19783),
					5057, ResourceStrings.GetMessage(19787));
			}
			catch (Exception exc)
			{
				IsUtils.IsApp.m_evtLog.LogException(exc, ResourceStrings.GetMessage(31929),
					5058, ResourceStrings.GetMessage(19787));
			}
		}

		// respond to the system resuming from or going to sleep
		private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
		{
			// This handler is subscribed only when PrepareForWMI fails. On resume, both task
			// timers restart with a 30-second delay. The cloud license timer is left as it was.
			PowerModes mode = e.Mode;

			if (mode == PowerModes.Resume)
			{
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(32337),
					5051, ResourceStrings.GetMessage(32406));

				m_ScheduledTaskActionTimer.Stop();
				m_ScheduledTaskActionTimer.Interval = 30000;
				m_ScheduledTaskActionTimer.Start();

				m_BackupJobActionTimer.Stop();
				m_BackupJobActionTimer.Interval = 30000;
				m_BackupJobActionTimer.Start();
			}
			else if (mode == PowerModes.Suspend)
			{
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(32451),
					5052, ResourceStrings.GetMessage(32406));
			}
		}

		// validate the license and prepare the scheduled tasks and backup job managers
		private bool PrepareManagers()
		{
			testProductLicense();

			if (m_bTakeSystemeAccountActions)
			{
				// GetScheduledTasksMgr reuses an existing manager but copies the settings and
				// reloads the web service profiles on every call.
				m_objScheduledTasksMgr = GetScheduledTasksMgr();
			}
			if (m_bTakeUserActions)
			{
				try
				{
					m_objBackupJobMgr = QlmUIUtils.ActionBackupServer.BackupJobMgrInit(
						Settings2.Default.ConnectionString,
						Settings2.Default.DatabaseType,
						Settings2.Default.LoginName,
						Settings2.Default.LoginPassHashHex,
						Settings2.Default.LoginComplexity,
						(IsUtils.EmailAccountProvider)Settings2.Default.EmailAccountProvider,
						Settings2.Default.AuthenticationProvider);

					// Registers the new manager with ActionBackupServer so that its static code
					// works on the same instance.
					QlmUIUtils.ActionBackupServer.setBackupJobMgr(m_objBackupJobMgr);
					try
					{
						// Null until Start has created it, so calls from the constructor skip this
						// block.
						if (m_backupJobsDirWatcher != null)
						{
							m_backupJobsDirWatcher.Path = IsUtils.IsApp.UserDir;
							m_backupJobsDirWatcher.Filter = Path.Combine(IsUtils.IsApp.UserDir, ResourceStrings.GetMessage(32561));
							m_backupJobsDirWatcher.IncludeSubdirectories = false;
							m_backupJobsDirWatcher.EnableRaisingEvents = true;
						}
					}
					catch (Exception exc)
					{
						IsUtils.IsApp.m_evtLog.LogException(exc, ResourceStrings.GetMessage(32607), 5360, ResourceStrings.GetMessage(32660));
					}
				}
				catch (Exception exc)
				{
					IsUtils.IsApp.m_evtLog.LogException(exc, ResourceStrings.GetMessage(32672), 5185, ResourceStrings.GetMessage(32660));
				}
			}
			return true;
		}

		// true when running as LocalSystem, LocalService or NetworkService
		private static bool IsServiceAccount()
		{
			try
			{
				// Any exception, including one from GetCurrent, makes the method return false, so
				// a failed check is treated as a normal user account.
				WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent();
				try
				{
					SecurityIdentifier sid = windowsIdentity.User;
					if (sid != null)
					{
						return sid.IsWellKnown(WellKnownSidType.LocalSystemSid) ||
							sid.IsWellKnown(WellKnownSidType.LocalServiceSid) ||
							sid.IsWellKnown(WellKnownSidType.NetworkServiceSid);
					}
					return false;
				}
				finally
				{
					if (windowsIdentity != null)
					{
						windowsIdentity.Dispose();
					}
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread. Setting e.Cancel only marks the result as cancelled; the
		/// completed handler still runs and returns early on m_bStopped.
		/// </summary>
		private void m_ScheduledTaskCallsBgWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(30760), 5230, ResourceStrings.GetMessage(30803));

				BackgroundWorker backgroundWorkerSender = sender as BackgroundWorker;
				if (m_bStopped)
				{
					e.Cancel = true;
					return;
				}
				// These static email settings are copied from the settings before each run, so a
				// changed setting takes effect on the next run.
				QlmUIUtils.ActionEmail.delayBetweenBatchEmailSendsInMilliseconds = Settings2.Default.EmailSendDelayInMilliseconds;
				QlmUIUtils.ActionEmail.defaultEmailTemplateFolder = Settings2.Default.EmailTemplateFolder;
				// Background is chosen when EnableServerTasks is true and UI when it is false.
				QlmUIUtils.ScheduledTask.ActionType action = Settings2.Default.EnableServerTasks
					? QlmUIUtils.ScheduledTask.ActionType.Background
					: QlmUIUtils.ScheduledTask.ActionType.UI;

				// The interval goes by ref, so RunScheduledTasks can write the next delay in
				// seconds. The completed handler reads and clamps it.
				QlmUIUtils.QlmScheduledTasksAction.RunScheduledTasks(
						GetScheduledTasksMgr(), 
						backgroundWorkerSender, 
						action, 
						ref m_ScheduledTaskActionUserInterval);
			}
			catch (Exception exc)
			{
				// The exception is logged and not rethrown, so RunWorkerCompleted sees no error
				// and reschedules as usual.
				string strFormat = QlmUIUtils.QlmScheduledTasksAction.GetErrorFormat();
				DateTime dtNow = DateTime.Now;
				string dsub = string.Format(
					strFormat,
					dtNow.ToString(ResourceStrings.GetMessage(30898)),
					string.Concat(exc.ToString(), ResourceStrings.GetMessage(30917), exc.Message));

				IsUtils.IsApp.m_evtLog.LogException(exc, dsub, 5255, ResourceStrings.GetMessage(30803));
			}
		}

		private void m_ScheduledTaskCallsBgWorker_ProgressChanged(Object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			// UserState must be a QlmUIUtils.Action or null; any other type makes this cast throw.
			QlmUIUtils.Action currentAction = (QlmUIUtils.Action)(e.UserState);
		}

		// schedule the next run of the scheduled tasks
		private void m_ScheduledTaskCallsBgWorker_RunWorkerCompleted(Object sender,
			System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// After Stop the timer field is null, so this return avoids using it.
			if (m_bStopped)
			{
				return;
			}

			// Out-of-range or change-pending values fall back to 30 seconds. For example, 0 or
			// 90000 becomes 30, giving an Interval of 30000 ms. A value of 3600 passes through and
			// gives 3600000 ms, logged as a 01:00:00 wait.
			if (m_ScheduledTaskActionUserInterval < 30 ||
					m_ScheduledTaskActionUserInterval > 86400 ||
					m_bScheduledTasksChangePending)
			{
				m_ScheduledTaskActionUserInterval = 30;
				IsUtils.IsApp.m_evtLog.LogVerbose(
					string.Format(ResourceStrings.GetMessage(30974)), 5241, ResourceStrings.GetMessage(31047));
			}

			m_bScheduledTasksChangePending = false;

			m_ScheduledTaskActionTimer.Interval = m_ScheduledTaskActionUserInterval * 1000;
			string strTimeSpan = string.Empty;
			// After the clamp the interval is at least 30000 ms, so this branch always fills
			// strTimeSpan.
			if (m_ScheduledTaskActionTimer.Interval > 0)
			{
				TimeSpan ts = TimeSpan.FromSeconds(m_ScheduledTaskActionUserInterval);
				strTimeSpan = ts.ToString();
			}
			DateTime dtNextRun = DateTime.Now;
			dtNextRun = dtNextRun.AddMilliseconds(m_ScheduledTaskActionTimer.Interval);
			IsUtils.IsApp.m_evtLog.LogVerbose(
				string.Format(ResourceStrings.GetMessage(31059), strTimeSpan, dtNextRun.ToString(ResourceStrings.GetMessage(31149))),
				5240, ResourceStrings.GetMessage(31047));
			m_ScheduledTaskActionTimer.Start();
		}

		private void m_BackupTaskGroupsBgWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				if (m_bStopped)
				{
					e.Cancel = true;
					return;
				}
				// Both settings must be on. When this method returns early, the completed handler
				// still reschedules using the current interval.
				if (!Settings2.Default.EnableBackupJobs || !Settings2.Default.EnableServerTasks)
				{
					IsUtils.IsApp.m_evtLog.LogVerbose(string.Format(ResourceStrings.GetMessage(31410)), 5300, ResourceStrings.GetMessage(31398));
					return;
				}
				IsUtils.IsApp.m_evtLog.LogVerbose(string.Format(ResourceStrings.GetMessage(31321)), 5295, ResourceStrings.GetMessage(31398));
				// PerformBackups receives the worker and can set the next delay in seconds through
				// the ref argument.
				m_objBackupJobMgr.PerformBackups(
					m_BackupTaskGroupsBgWorker,
					Settings2.Default.DelayBetweenBackups,
					ref m_ScheduledTaskActionSystemInterval);
			}
			catch (Exception exc)
			{
				string strFormat = QlmUIUtils.ActionBackupServer.GetErrorFormat();
				DateTime dtNow = DateTime.Now;
				string dsub = string.Format(
					strFormat,
					dtNow.ToString(ResourceStrings.GetMessage(31464)),
					string.Concat(exc.ToString(), ResourceStrings.GetMessage(31479), exc.Message));

				IsUtils.IsApp.m_evtLog.LogException(exc, dsub, 5260, ResourceStrings.GetMessage(31398));
			}
		}

		private void m_BackupTaskGroupsBgWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
		}

		// schedule the next run of the backup jobs
		private void m_BackupTaskGroupsBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (m_bStopped)
			{
				return;
			}
			if (m_ScheduledTaskActionSystemInterval < 30 ||
					m_ScheduledTaskActionSystemInterval > 86400 ||
					m_bBackupJobsChangePending)
			{
				m_ScheduledTaskActionSystemInterval = 30;
			}
			m_bBackupJobsChangePending = false;

			m_BackupJobActionTimer.Interval = m_ScheduledTaskActionSystemInterval * 1000;
			string strTimeSpan = string.Empty;
			if (m_BackupJobActionTimer.Interval > 0)
			{
				TimeSpan ts = TimeSpan.FromSeconds(m_ScheduledTaskActionSystemInterval);
				strTimeSpan = ts.ToString();
			}
			DateTime dtNextRun = DateTime.Now;
			dtNextRun = dtNextRun.AddMilliseconds(m_BackupJobActionTimer.Interval);
			IsUtils.IsApp.m_evtLog.LogVerbose(
				string.Format(ResourceStrings.GetMessage(26081), strTimeSpan, dtNextRun.ToString(ResourceStrings.GetMessage(26222))),
				5250, ResourceStrings.GetMessage(26238));
			m_BackupJobActionTimer.Start();
		}

		private void m_ScheduledTaskActionTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(26321), 5215, ResourceStrings.GetMessage(26604));

				// Stopped first so that AutoReset cannot fire again while the worker runs. The
				// worker's completed handler restarts the timer.
				m_ScheduledTaskActionTimer.Stop();

				if (m_bStopped)
				{
					IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(24824), 5220, ResourceStrings.GetMessage(26604));
					return;
				}
				// An invalid license throws here. The catch below logs it and the timer stays
				// stopped.
				if (!PrepareManagers())
				{
					m_ScheduledTaskActionTimer.Start();
					return;
				}
				// This return leaves the timer stopped. It runs again only when a folder change, a
				// WMI event or a resume notification resets it.
				if (!Settings2.Default.EnableServerTasks)
				{
					IsUtils.IsApp.m_evtLog.LogVerbose(string.Format(ResourceStrings.GetMessage(24904)), 5275, ResourceStrings.GetMessage(26604));
					return;
				}
				// The worker's completed handler restarts the timer, so this path returns without
				// starting it.
				if (GetScheduledTasksMgr() != null && m_bTakeSystemeAccountActions && !m_ScheduledTaskCallsBgWorker.IsBusy)
				{
					m_ScheduledTaskCallsBgWorker.RunWorkerAsync();
					return;
				}
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(25004), 5225, ResourceStrings.GetMessage(26604));
				// When the worker is busy, its completed handler restarts the timer. Otherwise (no
				// manager, or system actions disabled) the timer restarts here with its current
				// interval.
				if (!m_ScheduledTaskCallsBgWorker.IsBusy)
				{
					m_ScheduledTaskActionTimer.Start();
				}
			}
			catch (Exception exc)
			{
				DateTime dtNow = DateTime.Now;
				IsUtils.IsApp.m_evtLog.LogException(exc,
					string.Format(ResourceStrings.GetMessage(25098), dtNow.ToString(ResourceStrings.GetMessage(25306)), exc.Message),
					5105, ResourceStrings.GetMessage(26604));
			}
		}

		/// <summary>
		/// Follows the same stop, prepare, launch-or-restart pattern as the scheduled-task timer,
		/// gated on the backup job manager and m_bTakeUserActions.
		/// </summary>
		private void m_BackupJobActionTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				IsUtils.IsApp.m_evtLog.LogVerbose(string.Format(ResourceStrings.GetMessage(25461)), 5285, ResourceStrings.GetMessage(27829));

				m_BackupJobActionTimer.Stop();

				if (m_bStopped)
				{
					IsUtils.IsApp.m_evtLog.LogVerbose(string.Format(ResourceStrings.GetMessage(28100)), 5290, ResourceStrings.GetMessage(27829));
					return;
				}
				if (!PrepareManagers())
				{
					m_BackupJobActionTimer.Start();
					return;
				}
				// As with scheduled tasks, the timer stays stopped here until a folder change, a
				// WMI event or a resume resets it.
				if (!Settings2.Default.EnableServerTasks)
				{
					IsUtils.IsApp.m_evtLog.LogVerbose(string.Format(ResourceStrings.GetMessage(28295)), 5270, ResourceStrings.GetMessage(27829));
					return;
				}
				if (m_objBackupJobMgr != null && m_bTakeUserActions && !m_BackupTaskGroupsBgWorker.IsBusy)
				{
					m_BackupTaskGroupsBgWorker.RunWorkerAsync();
					return;
				}
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(26777), 5226, ResourceStrings.GetMessage(27829));
				if (!m_BackupTaskGroupsBgWorker.IsBusy)
				{
					m_BackupJobActionTimer.Start();
				}
			}
			catch (Exception exc)
			{
				DateTime dtNow = DateTime.Now;
				IsUtils.IsApp.m_evtLog.LogException(exc,
					string.Format(ResourceStrings.GetMessage(26937), dtNow.ToString(ResourceStrings.GetMessage(27057)), exc.Message),
					5060, ResourceStrings.GetMessage(27829));
			}
		}

		private void m_CloudFloatingLicenseTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(5830), 5730, ResourceStrings.GetMessage(5893));

				// Stopped so that AutoReset cannot fire during the worker run. The completed
				// handler restarts it with an interval in minutes.
				m_CloudFloatingLicenseTimer.Stop();

				if (m_bStopped)
				{
					return;
				}
				if (!PrepareManagers())
				{
					m_CloudFloatingLicenseTimer.Start();
					return;
				}
				// Unlike the two task timers, this handler keeps polling while the feature is off,
				// checking again after 3600000 ms (one hour).
				if (!Settings2.Default.EnableServerTasks || !Settings2.Default.EnableCloudFloatingLicense)
				{
					IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(5966), 5731, ResourceStrings.GetMessage(5893));
					m_CloudFloatingLicenseTimer.Interval = 3600000;
					m_CloudFloatingLicenseTimer.Start();
					return;
				}
				// A busy worker means a run is still going, so the timer restarts with its current
				// interval and the next tick checks again.
				if (!m_CloudFloatingLicenseBgWorker.IsBusy)
				{
					m_CloudFloatingLicenseBgWorker.RunWorkerAsync();
					return;
				}
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(6141), 5732, ResourceStrings.GetMessage(5893));
				m_CloudFloatingLicenseTimer.Start();
			}
			catch (Exception exc)
			{
				DateTime dtNow = DateTime.Now;
				IsUtils.IsApp.m_evtLog.LogException(exc,
					string.Format(ResourceStrings.GetMessage(4220), dtNow.ToString(ResourceStrings.GetMessage(4366)), exc.Message),
					5733, ResourceStrings.GetMessage(5893));
			}
		}

		// read the cloud floating license profile and process the floating licenses
		private void m_runCloudFloatingLicenseProcess_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				if (m_bStopped)
				{
					e.Cancel = true;
					return;
				}
				// The threshold is in minutes and goes unchanged to the floating license manager.
				int cloudFloatingLicenseInactivityThreshold = Settings2.Default.CloudFloatingLicenseInactivityThresholdInMinutes;
				string strProfileName = Settings2.Default.CloudFloatingLicenseProfile;
				if (string.IsNullOrEmpty(strProfileName))
				{
					IsUtils.IsApp.m_evtLog.LogInformation(ResourceStrings.GetMessage(4702), 5740, ResourceStrings.GetMessage(4875));
					return;
				}
				// Profiles are loaded here only when none are loaded yet. GetScheduledTasksMgr
				// reloads them on every scheduled-task tick.
				if (m_objWebServiceProfileMgr.WebServiceProfiles.Count == 0)
				{
					m_objWebServiceProfileMgr.Load();
				}
				QlmServerUtils.WebServiceProfile activeWebServiceProfile = m_objWebServiceProfileMgr.Find(strProfileName);
				if (activeWebServiceProfile == null)
				{
					IsUtils.IsApp.m_evtLog.LogWarning(
						string.Concat(ResourceStrings.GetMessage(1777), strProfileName, ResourceStrings.GetMessage(1845)),
						5741, ResourceStrings.GetMessage(4875));
					return;
				}
				string strSqlDateQuote = activeWebServiceProfile.SQLSettings.sqlDateQuote;
				if (string.IsNullOrEmpty(activeWebServiceProfile.Url))
				{
					IsUtils.IsApp.m_evtLog.LogInformation(
						string.Concat(ResourceStrings.GetMessage(1777), strProfileName, ResourceStrings.GetMessage(1914)),
						5742, ResourceStrings.GetMessage(4875));
					return;
				}
				// Saved before the manager is created, so the completed handler can apply the
				// hosted-server minimum even when reclaiming throws.
				m_strCloudFloatingLicenseUrl = activeWebServiceProfile.Url;

				QlmServerUtils.QlmCloudFloatingLicenseManager cloudFloatingLicenseManager = new QlmServerUtils.QlmCloudFloatingLicenseManager(
					activeWebServiceProfile.Url,
					activeWebServiceProfile.CommunicationEncryptionKey,
					activeWebServiceProfile.AdminEncryptionKey,
					cloudFloatingLicenseInactivityThreshold,
					strSqlDateQuote);
				cloudFloatingLicenseManager.ReclaimInactiveLicenses();
			}
			catch (Exception exc)
			{
				DateTime dtNow = DateTime.Now;
				IsUtils.IsApp.m_evtLog.LogException(exc,
					string.Format(ResourceStrings.GetMessage(1923), dtNow.ToString(ResourceStrings.GetMessage(35)), exc.ToString()),
					5741, ResourceStrings.GetMessage(4875));
			}
		}

		// schedule the next cloud floating license check, in minutes
		private void m_CloudFloatingLicenseBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (this.m_bStopped)
			{
				return;
			}
			int nInterval = Settings2.Default.CloudFloatingLicenseIntervalInMinutes;
			// When the library reports the saved URL as hosted, the interval is at least 360
			// minutes. For example, a setting of 60 gives 360 minutes (21600000 ms) on a hosted
			// URL and 60 minutes (3600000 ms) otherwise.
			int nMinimumInterval = 360;
			m_CloudFloatingLicenseUserInterval = QlmLicenseLib.QlmLicense.IsBratelorHostedServer(m_strCloudFloatingLicenseUrl)
				? Math.Max(nInterval, nMinimumInterval)
				: nInterval;

			// The product is computed in int, so it stays in range only up to 35791 minutes. The
			// setting must also be at least 1, since Timer.Interval requires a positive value.
			m_CloudFloatingLicenseTimer.Interval = m_CloudFloatingLicenseUserInterval * 60 * 1000;

			DateTime nextCloudFloatingLicenseTasksRun = DateTime.Now;
			nextCloudFloatingLicenseTasksRun = nextCloudFloatingLicenseTasksRun.AddMinutes(m_CloudFloatingLicenseUserInterval);
			IsUtils.IsApp.m_evtLog.LogVerbose(
				string.Format(ResourceStrings.GetMessage(330), nextCloudFloatingLicenseTasksRun.ToString(ResourceStrings.GetMessage(408))),
				5742, ResourceStrings.GetMessage(441));

			m_CloudFloatingLicenseTimer.Start();
		}

		// return the scheduled tasks manager, watching the scheduled tasks folder
		private QlmUIUtils.ScheduledTasksMgr GetScheduledTasksMgr()
		{
			// The folder path is used only in the log messages below. The watcher itself watches
			// UserDir with the file name as its filter.
			string folder = Path.Combine(IsUtils.IsApp.UserDir, ResourceStrings.GetMessage(584));

			if (m_objScheduledTasksMgr == null)
			{
				// Created once, with a null argument, then kept in the field and reused.
				m_objScheduledTasksMgr = new QlmUIUtils.ScheduledTasksMgr(null);
			}
			try
			{
				// Non-null only after Start. Path, Filter and EnableRaisingEvents are set again on
				// every call, which happens on every tick through PrepareManagers.
				if (m_scheduledTasksDirWatcher != null)
				{
					m_scheduledTasksDirWatcher.Path = IsUtils.IsApp.UserDir;
					m_scheduledTasksDirWatcher.Filter = ResourceStrings.GetMessage(584);
					m_scheduledTasksDirWatcher.IncludeSubdirectories = false;
					m_scheduledTasksDirWatcher.EnableRaisingEvents = true;
				}
			}
			catch (Exception exc)
			{
				IsUtils.IsApp.m_evtLog.LogException(exc,
					string.Format(ResourceStrings.GetMessage(610), folder),
					5350, ResourceStrings.GetMessage(694));
			}

			// These static connection properties are copied from the settings on every call, so
			// the scheduled tasks see current values.
			QlmUIUtils.ScheduledTasksMgr.ServerUrl = Settings2.Default.ServerUrl;
			QlmUIUtils.ScheduledTasksMgr.ServerName = Settings2.Default.ServerName;
			QlmUIUtils.ScheduledTasksMgr.DatabaseName = Settings2.Default.DatabaseName;
			QlmUIUtils.ScheduledTasksMgr.LoginName = Settings2.Default.LoginName;
			QlmUIUtils.ScheduledTasksMgr.ServerPort = Settings2.Default.ServerPort;
			QlmUIUtils.ScheduledTasksMgr.UseSsl = Settings2.Default.UseSsl;
			QlmUIUtils.ScheduledTasksMgr.CommandTimeout = Settings2.Default.CommandTimeout;

			IsUtils.IsApp.m_evtLog.LogVerbose(
				string.Format(ResourceStrings.GetMessage(706), Environment.UserName, Environment.MachineName),
				5180, ResourceStrings.GetMessage(694));

			// Reloads the web service profiles on every call, which also refreshes the list that
			// the cloud worker searches.
			m_objWebServiceProfileMgr.Load();
			try
			{
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(800), 5195, ResourceStrings.GetMessage(694));
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(861), 5200, ResourceStrings.GetMessage(694));
			}
			catch (Exception exc)
			{
				IsUtils.IsApp.m_evtLog.LogException(exc,
					string.Format(ResourceStrings.GetMessage(906), folder),
					5190, ResourceStrings.GetMessage(694));
			}
			return m_objScheduledTasksMgr;
		}

        /// <summary>
        /// Raised on a thread-pool thread, and a single save can raise Changed more than once. Each
        /// call restarts the 30-second countdown, so a burst of changes leads to one run 30 seconds
        /// after the last change.
        /// </summary>
        private void m_scheduledTasksDirWatcher_EventHandler(object sender, FileSystemEventArgs e)
		{
			try
			{
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(56736), 5305, ResourceStrings.GetMessage(56835));

				// A running worker must not be interrupted. The flag makes its completed handler
				// use 30 seconds for the next run.
				if (m_ScheduledTaskCallsBgWorker.IsBusy)
				{
					m_bScheduledTasksChangePending = true;
					IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(56921), 5306, ResourceStrings.GetMessage(56835));
					return;
				}

				m_ScheduledTaskActionTimer.Stop();
				m_ScheduledTaskActionTimer.Interval = 30000;
				m_ScheduledTaskActionTimer.Start();
			}
			catch (Exception exc)
			{
				IsUtils.IsApp.m_evtLog.LogException(exc, ResourceStrings.GetMessage(57041),
					5360, ResourceStrings.GetMessage(56835));
			}
		}

		/// <summary>
		/// Same rule as the scheduled-task watcher: restart the 30-second countdown, or mark the
		/// change as pending while the backup worker is busy.
		/// </summary>
		private void m_backupJobsDirWatcher_EventHandler(object sender, FileSystemEventArgs e)
		{
			try
			{
				IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(57194), 5305, ResourceStrings.GetMessage(50554));

				if (m_BackupTaskGroupsBgWorker.IsBusy)
				{
					m_bBackupJobsChangePending = true;
					return;
				}

				m_BackupJobActionTimer.Stop();
				m_BackupJobActionTimer.Interval = 30000;
				m_BackupJobActionTimer.Start();
			}
			catch (Exception exc)
			{
				IsUtils.IsApp.m_evtLog.LogException(exc, ResourceStrings.GetMessage(49380),
					5355, ResourceStrings.GetMessage(50554));
			}
		}

		/// <summary>
		/// The WQL query text comes from a resource string. If any step fails, the watcher is
		/// dropped and power-mode notifications take its place, so exactly one of the two sources
		/// is active.
		/// </summary>
		private void PrepareForWMI()
		{
			System.Management.WqlEventQuery interceptQuery = null;
			try
			{
				m_mgmtEventWatcher = new System.Management.ManagementEventWatcher();
				interceptQuery = new System.Management.WqlEventQuery(ResourceStrings.GetMessage(51716));
				m_mgmtEventWatcher.Query = interceptQuery;
				m_mgmtEventWatcher.EventArrived += new System.Management.EventArrivedEventHandler(mgmtEventWatcher_EventArrived);
				m_mgmtEventWatcher.Start();
			}
			catch (Exception exc)
			{
				IsUtils.IsApp.m_evtLog.LogInformation(
					string.Format(ResourceStrings.GetMessage(61994), exc.ToString()),
					5345, ResourceStrings.GetMessage(62081));

				m_mgmtEventWatcher = null;

				// fall back to the power mode notifications
				SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
				return;
			}
		}

		// process an event from WMI
		private void mgmtEventWatcher_EventArrived(object sender, System.Management.EventArrivedEventArgs e)
		{
			try
			{
				IsUtils.IsApp.m_evtLog.LogVerbose(
					string.Format(ResourceStrings.GetMessage(62461), e.NewEvent.ClassPath.ClassName),
					5340, ResourceStrings.GetMessage(65200));

				foreach (System.Management.PropertyData pData in e.NewEvent.Properties)
				{
					if (pData != null && pData.Value != null)
					{
						string strThisWmi = pData.Value.ToString();
						// Values not in productEventDictionary are logged as their raw text.
						string strDescription = productEventDictionary.ContainsKey(strThisWmi)
							? productEventDictionary[strThisWmi]
							: pData.Value.ToString();

						IsUtils.IsApp.m_evtLog.LogVerbose(
							string.Format(ResourceStrings.GetMessage(65344), strDescription, strThisWmi),
							5341, ResourceStrings.GetMessage(65200));

						if (strThisWmi == ResourceStrings.GetMessage(63942))
						{
							IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(63952), 5342, ResourceStrings.GetMessage(65200));
							// Reloads the backup jobs without touching the timers.
							m_objBackupJobMgr.Load();
							return;
						}
						if (strThisWmi == ResourceStrings.GetMessage(63966))
						{
							IsUtils.IsApp.m_evtLog.LogVerbose(ResourceStrings.GetMessage(64028), 5343, ResourceStrings.GetMessage(65200));

							// Both task timers restart with a 30-second delay, as in the
							// power-resume handler.
							m_ScheduledTaskActionTimer.Stop();
							m_ScheduledTaskActionTimer.Interval = 30000;
							m_ScheduledTaskActionTimer.Start();

							m_BackupJobActionTimer.Stop();
							m_BackupJobActionTimer.Interval = 30000;
							m_BackupJobActionTimer.Start();
							return;
						}
					}
				}
			}
			catch
			{
			}
		}

	}
}

/*
 * Runs a hidden, minimized Windows Forms window whose only visible part is a tray icon, and drives
 * two polling loops from it: one processes scheduled tasks and one performs backup jobs. Each loop
 * is a UI timer that starts a BackgroundWorker, and the timer is restarted with a new interval
 * when that worker completes. Main keeps one primary instance through a named mutex and creates
 * the shared event log, then builds the form. The form reads logging, mail and scheduler settings,
 * may start a local database service, and validates the licence; the message loop runs only when
 * validation succeeds. Two FileSystemWatchers on the task and backup files cut the next wait to 30
 * seconds when those files change. The timers, workers and watchers share state through instance
 * fields such as m_Exiting, the refresh-pending flags and the interval seconds.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Alerter;
using IsUIUtils;

namespace GarmeFen
{

    /// <summary>
    /// The form owns every timer, worker, watcher and notifier it uses, and it is never shown as a
    /// normal window.
    /// </summary>
    public class SysTrayFrm : IsForm
    {
        #region DECLARATIONS

        private const string TAG = "SysTrayFrm";

        /// <summary>
        /// Main sets this when the constructor returns. The static OnChanged handler reaches the
        /// instance only through this field, so the field is null until construction finishes.
        /// </summary>
        static SysTrayFrm s_frm;

        private System.Timers.Timer m_Timer;
        /// <summary>
        /// Only the Exit menu item sets this, and it does so just before Close. The tick handlers,
        /// DoWork handlers and RunWorkerCompleted handlers check it, so no new run starts and no
        /// timer restarts once shutdown has begun.
        /// </summary>
        private bool m_Exiting;
        private System.Windows.Forms.NotifyIcon m_notifyIcon1;
        private ContextMenuStrip m_ContextMenu;
        private System.ComponentModel.IContainer components;
        private AlertForm m_AlertBase;

        private QlmUIUtils.ScheduledTasksMgr m_Scheduler;
        private QlmUIUtils.BackupJobMgr m_BackupTasksMgr;
        private QlmUIUtils.QlmDataConnection m_qlmData;

        public bool m_bExecuteArgsAndExit;
        private const int LAUNCH_TIMER_INTERVAL_MS = 500;
        private const int APP_SHOW_BALLOON_TIME_MS = 5000;
        private const int APP_SHOW_BALLOON_FADE_TIME_MS = 500;

        static bool m_bCloseOnLogOff;
        private TaskbarNotifier m_alertNotifier;
        private SystemTaskbarNotifier m_alertSystemNotifier;

        private string[] _Args;
        private Icon m_IconOn;
        private Icon m_IconOff;

        private System.Windows.Forms.Timer timerBackup;
        private AlertControl m_TrayServiceAlert;
        private System.Windows.Forms.ImageList m_trayIconsBig;
        private System.Windows.Forms.ImageList m_trayIconsSmall;
        private System.ComponentModel.BackgroundWorker bgWorker;
        private System.ComponentModel.BackgroundWorker bgWorkerBackup;
        private System.ComponentModel.BackgroundWorker bgWorkerUpdate;
        private System.Windows.Forms.Timer timerScheduler;
        private System.Windows.Forms.Label labelAlertControlText;
        private DefaultLookAndFeel defaultLookAndFeel1;

        /// <summary>
        /// m_fsw1 watches the scheduled tasks file and m_fsw2 the backup jobs file. Their Path and
        /// Filter are set later, in SchedulerRefresh and ConfigureSoftwareSettings.
        /// InitializeComponent sets SynchronizingObject to the form, so both raise Changed on the
        /// UI thread.
        /// </summary>
        private FileSystemWatcher m_fsw1;
        private FileSystemWatcher m_fsw2;

        /// <summary>
        /// These flags are set when a watched file changes while the matching worker is busy. That
        /// worker's RunWorkerCompleted then forces the next interval to 30 seconds and clears the
        /// flag, instead of the timer being restarted in the middle of a run.
        /// </summary>
        private bool m_bSchedulerRefreshPending;
        private bool m_bBackupRefreshPending;

        private ContextMenuStrip mTrayMenu;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem2;

        /// <summary>
        /// This is Windows message 0x0011, sent when the user session is ending. WndProc answers it
        /// so the form agrees to log-off or shutdown.
        /// </summary>
        private const int WM_QUERYENDSESSION = 17;

        /// <summary>
        /// OnFormLoad passes this object to SetProcessWorkingSet once loading is done.
        /// </summary>
        private IsUtils.WorkingSetMgr m_OptimumMemory = new IsUtils.WorkingSetMgr(15000);
        /// <summary>
        /// The same profile manager instance is handed to SchedulerSettings on every
        /// SchedulerRefresh, so the profiles it holds persist between refreshes.
        /// </summary>
        private QlmServerUtils.WebServiceProfileMgr m_webServiceProfileMgr = new QlmServerUtils.WebServiceProfileMgr();

        /// <summary>
        /// Both flags start true and nothing in this class changes them. As a result, every call to
        /// ConfigureSoftwareSettings refreshes the scheduler settings and rebuilds the backup
        /// manager, and the tick handlers always pass this part of their start checks.
        /// </summary>
        private bool m_ScheduledTasksNeedUpdating = true;
        private bool m_BackupJobsNeedUpdating = true;

        /// <summary>
        /// Holds the seconds until the next run. It is passed by ref into ProcessScheduledTasks and
        /// PerformBackups so that each run can set its own follow-up delay. RunWorkerCompleted
        /// clamps values outside 30 to 86400 back to 30.
        /// </summary>
        private int m_SchedulerIntervalSec = 30;
        private int m_BackupIntervalSec = 30;

        private string m_StatusText = string.Empty;
        #endregion

        #region APP MAIN ENTRY POINT

        /// <summary>
        /// Sets bValid to true only when licence validation succeeds, and Main uses it to decide
        /// whether to run the message loop. Each stage sits in its own try block, so a failure in
        /// component setup, the prerequisite check or settings loading is logged and the licence
        /// check still runs. Order matters here. InitializeComponent must create the watchers
        /// before ConfigureSoftwareSettings points them at the user folder. ConfigureLogging writes
        /// to the event log that Main has already placed on IsApp.
        /// </summary>
        public SysTrayFrm(string[] args, bool bExecuteArgsAndExit, ref bool bValid)
        {
            // Cleared first, so an exception anywhere before validation leaves the caller with
            // false.
            bValid = false;

            _Args = args;
            m_bExecuteArgsAndExit = bExecuteArgsAndExit;
            // Both keys are stored on IsApp before anything else runs, because ReadMailSettings
            // later decrypts stored passwords with ISGUIDE.
            IsUtils.IsApp.ISGUIDP = StringTable.Lookup(31050);
            IsUtils.IsApp.ISGUIDE = StringTable.Lookup(30750);

            try
            {
                InitializeComponent();
                ConfigureLogging();
                m_notifyIcon1.Visible = true;
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc, 85, StringTable.Lookup(31593));
            }

            string sValue = String.Empty;
            try
            {
                // A failed prerequisite check shows a message only when it produced text. Startup
                // continues either way.
                if (!IsUtils.IsApp.CheckPrerequisites(15, ref sValue) && sValue.Length > 0)
                {
                    MessageBox.Show(sValue, StringTable.Lookup(31542), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc, 90, StringTable.Lookup(31593));
            }

            try
            {
                // ConfigureSoftwareSettings also loads mail accounts, the scheduler and the backup
                // jobs. On success, one log entry records the trace folder, both database names,
                // the server, the user, the web service URL and the updates folder.
                if (ConfigureSoftwareSettings())
                {
                    string sSettingsMsg = String.Concat(new string[] { StringTable.Lookup(32699), Properties.Settings.Default.TraceLogDir.ToString(), StringTable.Lookup(26888), Properties.Settings.Default.LicenseDatabase.ToString(), StringTable.Lookup(27125), Properties.Settings.Default.SoftwareDatabase.ToString(), StringTable.Lookup(26647), Properties.Settings.Default.DatabaseServer.ToString(), StringTable.Lookup(27414), Properties.Settings.Default.DatabaseUser.ToString(), StringTable.Lookup(27598), Properties.Settings.Default.WebServiceUrl.ToString(), StringTable.Lookup(25454), Properties.Settings.Default.UpdatesDir.ToString(), StringTable.Lookup(22735) });
                    IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, sSettingsMsg, 80, StringTable.Lookup(31593));
                }
                else
                {
                    IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(22692), 81, StringTable.Lookup(31593));
                }

                // With a local database, the named Windows service is started only if it is found
                // stopped; any other status is left as it is.
                if (Properties.Settings.Default.UseLocalDatabase)
                {
                    IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(23216), 270, StringTable.Lookup(31593));

                    try
                    {
                        ServiceController svcCtrl = IsUtils.IsUtilsServices.GetServiceController(StringTable.Lookup(23885));

                        try
                        {
                            // Status throws InvalidOperationException when the service cannot be
                            // found or queried. That exception lands in the catch below and is
                            // logged as a warning, not as an error.
                            if (svcCtrl.Status == ServiceControllerStatus.Stopped)
                            {
                                string sResult = IsUtils.IsUtilsServices.StartService(Environment.MachineName, StringTable.Lookup(23885));

                                // StartService reports its outcome as a string. A non-empty result
                                // that differs, ignoring case, from the looked-up text takes this
                                // branch. An empty result, or one equal to that text, takes the
                                // warning branch.
                                if (!String.IsNullOrEmpty(sResult) && String.Compare(sResult, StringTable.Lookup(23814), true) != 0)
                                {
                                    IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(23816), 275, StringTable.Lookup(31593));

                                    svcCtrl.Close();
                                }
                                else
                                {
                                    IsEventLog.AppendWarningToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(24062), 280, StringTable.Lookup(31593));
                                }
                            }
                        }
                        finally
                        {
                            // The controller is disposed on every path through the block above,
                            // whether or not the service was started.
                            if (svcCtrl != null)
                            {
                                svcCtrl.Dispose();
                            }
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        IsEventLog.AppendWarningToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(23661), 282, StringTable.Lookup(31593));
                    }
                    catch (Exception exc)
                    {
                        IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, StringTable.Lookup(23562), 285, StringTable.Lookup(31593));
                    }
                }
                else
                {
                    IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(23753), 290, StringTable.Lookup(31593));
                }

                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, String.Format(StringTable.Lookup(24378)), 5, StringTable.Lookup(31593));
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc, 95, StringTable.Lookup(31593));
            }

            try
            {
                string sErrorMsg = string.Empty;

                // Trial is only a starting value. ValidateLicense fills the type, expiry date,
                // activation key and error message through its ref parameters, for this computer's
                // ID.
                MelleVio.ELicenseType nLicType = MelleVio.ELicenseType.Trial;
                string sComputerId = QLM.Internal.LicenseCheck.GetComputerID();
                string sLicenseExpiryDate = string.Empty;
                string sActivationKey = string.Empty;

                if (IsLicenseUtils.ValidateLicense(ref sActivationKey, sComputerId, ref sLicenseExpiryDate, ref nLicType, ref sErrorMsg))
                {
                    // Icons are loaded only for a valid licence. A missing icon file is logged and
                    // does not clear bValid.
                    bValid = true;

                    try
                    {
                        m_IconOn = IsUtilsImages.GetIconFromFile(Path.Combine(IsUtils.IsApp.InstallDir, StringTable.Lookup(24552)));
                        m_IconOff = IsUtilsImages.GetIconFromFile(Path.Combine(IsUtils.IsApp.InstallDir, StringTable.Lookup(24538)));
                    }
                    catch (Exception exc)
                    {
                        IsUtils.IsApp.m_evtLog.HandleException(exc, 10, StringTable.Lookup(31593));
                    }
                }
                else
                {
                    // On failure, the reason returned by ValidateLicense is logged and the form is
                    // closed. Because bValid stayed false, Main skips Application.Run.
                    IsEventLog.AppendErrorToDefaultLogFile(IsUtils.IsApp.m_evtLog, sErrorMsg, 15, StringTable.Lookup(31593));

                    Close();
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc, 100, StringTable.Lookup(31593));
            }
        }

        /// <summary>
        /// Returns 0 on every path. The mutex is requested with initial ownership. bCreated comes
        /// back false when a mutex of that name already exists in another process, which marks this
        /// process as a second instance.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            bool bValid = false;
            bool bCreated = false;

            Mutex mutex = new Mutex(true, StringTable.Lookup(58057), out bCreated);

            try
            {
                bool bExecuteArgsAndExit = false;

                // Relative paths then resolve against the executable's folder, whatever folder the
                // process was launched from.
                Directory.SetCurrentDirectory(Application.StartupPath);

                // The install and user folders (tasks, backup jobs, logs) come from IsApp, as in the agent's start.
                IsUtils.IsApp.Initialize();

                // The resource manager and event log are placed on IsApp before the form is built,
                // because the constructor and every handler log through IsApp.m_evtLog.
                IsUtils.IsApp.m_ResourceMgr = new IsUtils.IsResourceManager(StringTable.Lookup(58074), System.Reflection.Assembly.GetExecutingAssembly());

                IsUtils.IsApp.m_evtLog = new IsEventLog(IsUtils.IsApp.LOG_FILE, IsUtils.IsApp.EVENT_LOG_SOURCE, 1);

                if (!bCreated)
                {
                    IsEventLog.SafelyAppendTextToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(54246));

                    // A second instance with no arguments exits immediately with 0. A second
                    // instance with one or more arguments goes on to build the form with
                    // bExecuteArgsAndExit set to true.
                    if (args.GetLength(0) == 0)
                    {
                        return 0;
                    }

                    bExecuteArgsAndExit = true;

                    IsEventLog.SafelyAppendTextToDefaultLogFile(IsUtils.IsApp.m_evtLog, String.Format(StringTable.Lookup(54150), args.ToString()));
                }

                // Visual styles and DevExpress form skins must be enabled before the first form is
                // created, so these calls come before the constructor.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                DevExpress.Skins.SkinManager.EnableFormSkins();
                DevExpress.Skins.SkinManager.EnableMdiFormSkins();

                bValid = false;

                s_frm = new SysTrayFrm(args, bExecuteArgsAndExit, ref bValid);

                // When validation fails, the constructor has already closed the form and no
                // message loop runs.
                if (bValid)
                {
                    Application.Run(s_frm);
                }
            }
            finally
            {
                // The mutex handle is released here whether Main leaves through the early return
                // or after the message loop ends.
                if (mutex != null)
                {
                    mutex.Dispose();
                }
            }

            return 0;
        }

        #endregion

        #region SETTINGS

        /// <summary>
        /// Builds up to three outgoing mail configurations on IsApp from user settings. SMTP is
        /// configured when a server is set. Graph is configured when tenant, client ID and client
        /// secret are all non-empty. Gmail is configured when both user and password are non-empty.
        /// Stored passwords and the client secret are decrypted with IsApp.ISGUIDE, and a
        /// decryption error is logged without stopping the method. Any other exception reaches the
        /// outer handler, so mail setup never ends startup or a timer tick.
        /// </summary>
        private void ReadMailSettings()
        {
            string sGmailUser = string.Empty;
            string sGmailDisplayName = string.Empty;

            try
            {
                string sSmtpServer = Properties.Settings.Default.SmtpServer;

                if (!String.IsNullOrEmpty(sSmtpServer))
                {
                    int nSmtpPort = Properties.Settings.Default.SmtpPort;
                    bool bEnableSsl = Properties.Settings.Default.SmtpEnableSsl;
                    bool bRequiresAuthentication = Properties.Settings.Default.SmtpRequiresAuthentication;
                    string sFrom = Properties.Settings.Default.SmtpFrom;
                    string sUser = Properties.Settings.Default.SmtpUser;
                    string sDisplayName = Properties.Settings.Default.SmtpDisplayName;
                    string sPassword = Properties.Settings.Default.SmtpPassword;

                    IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, String.Format(StringTable.Lookup(20952), sFrom, sUser, sDisplayName), 5170, StringTable.Lookup(21316));

                    // An empty stored password only produces a warning; the SMTP settings object
                    // is still created, with that empty password.
                    if (!String.IsNullOrEmpty(sPassword))
                    {
                        try
                        {
                            sPassword = IsUtils.IsUtilsCrypto.DecryptString(sPassword, IsUtils.IsApp.ISGUIDE);
                        }
                        catch (Exception exc)
                        {
                            IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, StringTable.Lookup(21321), 5172, StringTable.Lookup(21316));
                        }
                    }
                    else
                    {
                        IsEventLog.AppendWarningToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(21269), 5174, StringTable.Lookup(21316));
                    }

                    IsUtils.IsApp.soSmtp = new IsUtils.SmtpSettings(sSmtpServer, sFrom, sUser, nSmtpPort, bEnableSsl, sDisplayName, sPassword, bRequiresAuthentication);
                }
                else
                {
                    IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(21498), 5175, StringTable.Lookup(21316));
                }

                // The Graph block runs whether or not an SMTP server was configured.
                string sTenantId = Properties.Settings.Default.GraphTenantId;

                if (!String.IsNullOrEmpty(sTenantId))
                {
                    string sClientId = Properties.Settings.Default.GraphClientId;
                    IsUtils.ImagesEmbedding graphImagesEmbedding = (IsUtils.ImagesEmbedding)Properties.Settings.Default.GraphImagesEmbedding;
                    string sClientSecret = Properties.Settings.Default.GraphClientSecret;

                    if (!String.IsNullOrEmpty(sClientSecret))
                    {
                        try
                        {
                            sClientSecret = IsUtils.IsUtilsCrypto.DecryptString(sClientSecret, IsUtils.IsApp.ISGUIDE);
                        }
                        catch (Exception exc)
                        {
                            IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, StringTable.Lookup(21415), 5315, StringTable.Lookup(21316));
                        }
                    }
                    else
                    {
                        IsEventLog.AppendWarningToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(21096), 5320, StringTable.Lookup(21316));
                    }

                    string sSender = Properties.Settings.Default.GraphSender;

                    // GraphMailSettings is built only when the client ID and the decrypted secret
                    // are both non-empty as well, so an empty secret leaves IsApp.soGraphMail
                    // unassigned.
                    if (!String.IsNullOrEmpty(sTenantId))
                    {
                        if (!String.IsNullOrEmpty(sClientId))
                        {
                            if (!String.IsNullOrEmpty(sClientSecret))
                            {
                                IsUtils.IsApp.soGraphMail = new IsUtils.GraphMailSettings(sTenantId, sClientId, sClientSecret, sSender, graphImagesEmbedding);
                                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, String.Format(StringTable.Lookup(21194), sTenantId, sClientId), 5171, StringTable.Lookup(21316));
                            }
                        }
                    }
                }

                // Gmail is the last section of the method, so the two early returns only skip
                // Gmail setup. An empty user skips it entirely.
                sGmailUser = Properties.Settings.Default.GmailUser;

                if (String.IsNullOrEmpty(sGmailUser))
                {
                    return;
                }

                IsUtils.ImagesEmbedding gmailImagesEmbedding = (IsUtils.ImagesEmbedding)Properties.Settings.Default.GmailImagesEmbedding;
                string sGmailPassword = Properties.Settings.Default.GmailPassword;

                if (!String.IsNullOrEmpty(sGmailPassword))
                {
                    try
                    {
                        sGmailPassword = IsUtils.IsUtilsCrypto.DecryptString(sGmailPassword, IsUtils.IsApp.ISGUIDE);
                    }
                    catch (Exception exc)
                    {
                        IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, StringTable.Lookup(21141), 5325, StringTable.Lookup(21316));
                    }
                }
                else
                {
                    IsEventLog.AppendWarningToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(21769), 5330, StringTable.Lookup(21316));
                }

                sGmailDisplayName = Properties.Settings.Default.GmailDisplayName;
                bool bGmailEnableSsl = Properties.Settings.Default.GmailEnableSsl;

                // An empty password, whether empty in settings or empty after decryption, leaves
                // IsApp.soGmail unassigned.
                if (String.IsNullOrEmpty(sGmailPassword))
                {
                    return;
                }

                IsUtils.IsApp.soGmail = new IsUtils.GmailSettings(sGmailUser, sGmailPassword, sGmailDisplayName, bGmailEnableSsl, gmailImagesEmbedding);

                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, String.Format(StringTable.Lookup(21964), sGmailUser, sGmailDisplayName), 5335, StringTable.Lookup(21316));
            }
            catch (Exception exc)
            {
                IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, StringTable.Lookup(21621), 5165, StringTable.Lookup(21316));
            }
        }

        /// <summary>
        /// Called from the constructor and at the start of every timer tick, so mail settings,
        /// scheduler settings and the backup job list are reread from the current settings on each
        /// cycle. SchedulerRefresh updates the single scheduler instance in place, while the backup
        /// manager is replaced by a new instance and loaded again. Errors while building the backup
        /// manager are logged. The return value stays true on every path through this body.
        /// </summary>
        private bool ConfigureSoftwareSettings()
        {
            bool bResult = true;

            ReadMailSettings();

            if (m_ScheduledTasksNeedUpdating)
            {
                m_Scheduler = SchedulerRefresh();
            }

            if (m_BackupJobsNeedUpdating)
            {
                try
                {
                    // The backup manager reads each licence server through the web service profile its job names
                    // (BackupJobs.xml): the recipients get the reports; the default folder, date format and batch.
                    m_BackupTasksMgr = new QlmUIUtils.BackupJobMgr(null, Properties.Settings.Default.BackupRecipients, null, false, true, (IsUtils.EmailAccountProvider)Properties.Settings.Default.BackupEmailProvider, 15000);
                    m_BackupTasksMgr.Load();

                    try
                    {
                        // The watcher is pointed at the user folder again on every call. Errors
                        // here are swallowed so that a watcher problem cannot discard the manager
                        // that was just loaded.
                        if (m_fsw2 != null)
                        {
                            m_fsw2.Path = IsUtils.IsApp.UserDir;
                            m_fsw2.Filter = StringTable.Lookup(22123);
                            m_fsw2.IncludeSubdirectories = false;
                            m_fsw2.EnableRaisingEvents = true;
                        }
                    }
                    catch
                    {
                    }
                }
                catch (Exception exc)
                {
                    IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, StringTable.Lookup(22057), 185, StringTable.Lookup(18715));
                }
            }

            return bResult;
        }

        /// <summary>
        /// Applies the logging options from user settings to the shared event log; this runs in the
        /// constructor and again on form load. When no log file is configured, a default file in
        /// the user folder is written back into the setting, so later reads see the same path. On
        /// an exception, the error is logged and the event log keeps whatever options were applied
        /// before it.
        /// </summary>
        private void ConfigureLogging()
        {
            try
            {
                // The flag value is logged before it takes effect.
                int nFlags = GetLogFlags();

                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, String.Format(StringTable.Lookup(18521), nFlags), 112, StringTable.Lookup(18576));

                IsUtils.IsApp.m_evtLog.LogFlags = nFlags;

                if (Properties.Settings.Default.LogFile.Length == 0)
                {
                    Properties.Settings.Default.LogFile = Path.Combine(IsUtils.IsApp.UserDir, StringTable.Lookup(19241));
                }

                IsUtils.IsApp.m_evtLog.LogFilePath = Properties.Settings.Default.LogFile;
                IsUtils.IsApp.m_evtLog.MaxLogFileSize = Properties.Settings.Default.LogMaxFileSize;
                IsUtils.IsApp.m_evtLog.LogRetentionDays = Properties.Settings.Default.LogRetentionDays;
                IsUtils.IsApp.m_evtLog.LogToEventViewer = Properties.Settings.Default.LogToEventViewer;
                IsUtils.IsApp.m_evtLog.MaxLogFileSize = Properties.Settings.Default.LogMaxFileSize;
                IsUtils.IsApp.m_evtLog.EventLogLevel = Properties.Settings.Default.EventLogLevel;
            }
            catch (Exception exc)
            {
                IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, StringTable.Lookup(19249), 10, StringTable.Lookup(18576));
            }
        }

        /// <summary>
        /// Returns the raw XML inner text of a setting in a ClientSettingsSection. When the key is
        /// absent or reading fails, it returns sDefault without logging anything.
        /// </summary>
        private string ReadAppSettings(System.Configuration.ClientSettingsSection clntSettings, string keyName, string sDefault)
        {
            try
            {
                if (clntSettings.Settings.Get(keyName) != null)
                {
                    return clntSettings.Settings.Get(keyName).Value.ValueXml.InnerText;
                }
            }
            catch
            {
            }

            return sDefault;
        }

        /// <summary>
        /// Uses the same lookup as ReadAppSettings but parses the text with bool.Parse, which
        /// accepts true or false in any case. Any other text, such as 1, throws and is logged with
        /// the key name, and bDefault is returned.
        /// </summary>
        private bool ReadAppSettingsBool(System.Configuration.ClientSettingsSection clntSettings, string keyName, bool bDefault)
        {
            bool result = bDefault;

            try
            {
                if (clntSettings.Settings.Get(keyName) != null)
                {
                    result = bool.Parse(clntSettings.Settings.Get(keyName).Value.ValueXml.InnerText);
                }
            }
            catch (Exception exc)
            {
                IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, String.Format(StringTable.Lookup(19401), keyName), 160, StringTable.Lookup(19332));
            }

            return result;
        }

        /// <summary>
        /// Parses the text with int.Parse. Text that is not a whole number, or is out of int range,
        /// throws and is logged. For example, a stored value of abc with a default of 30 returns
        /// 30.
        /// </summary>
        private int ReadAppSettingsNumeric(System.Configuration.ClientSettingsSection clntSettings, string keyName, int nDefault)
        {
            int result = nDefault;

            try
            {
                if (clntSettings.Settings.Get(keyName) != null)
                {
                    result = int.Parse(clntSettings.Settings.Get(keyName).Value.ValueXml.InnerText);
                }
            }
            catch (Exception exc)
            {
                IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, String.Format(StringTable.Lookup(19337), keyName), 161, StringTable.Lookup(19523));
            }

            return result;
        }

        /// <summary>
        /// Reads a property of a DefaultSection through its ElementInformation. Any exception,
        /// including one caused by a missing key or a null value, yields sDefault.
        /// </summary>
        private string ReadLocalSettings(System.Configuration.DefaultSection clntSettings, string keyName, string sDefault)
        {
            try
            {
                return clntSettings.ElementInformation.Properties[keyName].Value.ToString();
            }
            catch
            {
                return sDefault;
            }
        }

        /// <summary>
        /// Packs the three log switches into a bit mask: information is 1, warnings 2 and errors 4.
        /// For example, with information and errors on and warnings off, 0 | 1 | 4 gives 5.
        /// </summary>
        private int GetLogFlags()
        {
            int nFlags = 0;

            if (Properties.Settings.Default.LogInformation)
            {
                nFlags |= 1;
            }

            if (Properties.Settings.Default.LogWarnings)
            {
                nFlags |= 2;
            }

            if (Properties.Settings.Default.LogErrors)
            {
                nFlags |= 4;
            }

            return nFlags;
        }

        #endregion

        #region NOTIFICATIONS

        /// <summary>
        /// Static watcher handler that forwards only Changed events to the form through s_frm.
        /// Created, deleted and renamed events are ignored.
        /// </summary>
        private static void OnChanged(object source, FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Changed)
            {
                s_frm.PostBalloonMessage();
            }
        }

        private void PostBalloonMessage()
        {
        }

        /// <summary>
        /// Scans the stored arguments for the looked-up option, ignoring case, and returns true if
        /// it appears. After a match, the next argument is read and discarded and the loop skips
        /// past it, so that value is never tested as an option. If the option is the last argument,
        /// reading past the end throws before bFound is set. The exception is logged, and the
        /// method returns what earlier matches set.
        /// </summary>
        private bool FindCommandLineOption()
        {
            IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(20288));

            bool bFound = false;

            try
            {
                if (_Args.Length != 0)
                {
                    for (int i = 0; i < _Args.Length; i++)
                    {
                        if (String.Compare(_Args[i], StringTable.Lookup(20271), true) == 0)
                        {
                            i++;
                            _ = _Args[i];
                            bFound = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc);
            }

            return bFound;
        }

        /// <summary>
        /// Builds the custom taskbar notifier from two bitmap files in the install folder's images
        /// directory, passing the same magenta colour with each bitmap. The title rectangle is
        /// empty, the content area starts at y=50 and is 267 by 122, and the close bitmap is placed
        /// at (257, 8). A missing file or any other failure is logged.
        /// </summary>
        private void CreateAlertNotifier()
        {
            try
            {
                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(20373), 30, StringTable.Lookup(20000));

                m_alertNotifier = new TaskbarNotifier();

                string sPathImages = Path.Combine(IsUtils.IsApp.InstallDir, IsUtils.IsApp.FOLDER_IMAGES);

                Bitmap bmBackground = IsUtilsImages.GetBitmapFromFile(Path.Combine(sPathImages, StringTable.Lookup(20021)));
                m_alertNotifier.SetBackgroundBitmap(bmBackground, Color.FromArgb(255, 0, 255));
                Bitmap bmClose = IsUtilsImages.GetBitmapFromFile(Path.Combine(sPathImages, StringTable.Lookup(20210)));

                m_alertNotifier.SetCloseBitmap(bmClose, Color.FromArgb(255, 0, 255), new Point(257, 8));
                m_alertNotifier.TitleRectangle = new Rectangle(0, 0, 0, 0);
                m_alertNotifier.ContentRectangle = new Rectangle(0, 50, 267, 122);
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc, 35, StringTable.Lookup(20000));
            }
        }

        /// <summary>
        /// Same layout as CreateAlertNotifier, but builds the SystemTaskbarNotifier from its own
        /// background and close bitmaps.
        /// </summary>
        private void CreateSystemNotifier()
        {
            try
            {
                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(15174));

                m_alertSystemNotifier = new SystemTaskbarNotifier();

                string sPathImages = Path.Combine(IsUtils.IsApp.InstallDir, IsUtils.IsApp.FOLDER_IMAGES);

                Bitmap bmBackground = IsUtilsImages.GetBitmapFromFile(Path.Combine(sPathImages, StringTable.Lookup(15273)));
                m_alertSystemNotifier.SetBackgroundBitmap(bmBackground, Color.FromArgb(255, 0, 255));
                Bitmap bmClose = IsUtilsImages.GetBitmapFromFile(Path.Combine(sPathImages, StringTable.Lookup(15248)));

                m_alertSystemNotifier.SetCloseBitmap(bmClose, Color.FromArgb(255, 0, 255), new Point(257, 8));
                m_alertSystemNotifier.TitleRectangle = new Rectangle(0, 0, 0, 0);
                m_alertSystemNotifier.ContentRectangle = new Rectangle(0, 50, 267, 122);
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc);
            }
        }

        /// <summary>
        /// Shows msg on m_alertNotifier with an empty title, passing 500, 5000 and 500, the same
        /// values as the three *_MS constants declared above. An exception from Show, including one
        /// raised when the notifier was never created, is logged.
        /// </summary>
        private void PostMessageAlert(string msg, bool bExit)
        {
            try
            {
                m_alertNotifier.Show(string.Empty, msg, 500, 5000, 500);
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc);
            }
            finally
            {
                AfterAction();
            }
        }

        #endregion

        /// <summary>
        /// Disposing the components container also disposes everything constructed with it in
        /// InitializeComponent: the tray icon, tray menu, both timers, the alert control, both
        /// image lists and the look-and-feel component.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer-built setup of the hidden form and its components. It wires the three tray menu
        /// items to the open, run-at-startup and exit handlers, and gives both timers a 30,000 ms
        /// interval. It connects each BackgroundWorker's DoWork, ProgressChanged and
        /// RunWorkerCompleted events, and lets the alert control keep up to five slide-in forms.
        /// Both watchers get the form as SynchronizingObject, so their Changed handlers run on the
        /// UI thread. The form starts minimized, with no taskbar button or form icon, so only the
        /// tray icon is visible.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SysTrayFrm));
            m_notifyIcon1 = new System.Windows.Forms.NotifyIcon(components);
            mTrayMenu = new System.Windows.Forms.ContextMenuStrip(components);
            toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            timerBackup = new System.Windows.Forms.Timer(components);
            m_TrayServiceAlert = new AlertControl(components);
            m_trayIconsSmall = new ImageList(components);
            m_trayIconsBig = new ImageList(components);
            bgWorker = new System.ComponentModel.BackgroundWorker();
            bgWorkerBackup = new System.ComponentModel.BackgroundWorker();
            timerScheduler = new System.Windows.Forms.Timer(components);
            labelAlertControlText = new Label();
            defaultLookAndFeel1 = new DefaultLookAndFeel(components);
            bgWorkerUpdate = new System.ComponentModel.BackgroundWorker();
            m_fsw1 = new System.IO.FileSystemWatcher();
            m_fsw2 = new System.IO.FileSystemWatcher();
            mTrayMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_fsw1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_fsw2)).BeginInit();
            SuspendLayout();
            // 
            // m_notifyIcon1
            // 
            m_notifyIcon1.ContextMenuStrip = mTrayMenu;
            m_notifyIcon1.Icon = (Icon)resources.GetObject(StringTable.Lookup(10260));
            m_notifyIcon1.Text = StringTable.Lookup(10714);
            m_notifyIcon1.Click += new EventHandler(m_notifyIcon1_Clicked);
            m_notifyIcon1.MouseMove += new MouseEventHandler(m_notifyIcon1_MouseMove);
            // 
            // mTrayMenu
            // 
            mTrayMenu.Items.AddRange(new ToolStripItem[] { toolStripMenuItem3, toolStripMenuItem1, toolStripMenuItem2 });
            mTrayMenu.Name = StringTable.Lookup(57415);
            mTrayMenu.Size = new Size(182, 114);
            mTrayMenu.Opening += new CancelEventHandler(mTrayMenu_Opening);
            // 
            // toolStripMenuItem3
            // 
            toolStripMenuItem3.Name = StringTable.Lookup(60845);
            toolStripMenuItem3.Size = new Size(181, 22);
            toolStripMenuItem3.Text = StringTable.Lookup(63389);
            toolStripMenuItem3.Click += new EventHandler(QlmMenu_OpenClicked);
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = StringTable.Lookup(63054);
            toolStripMenuItem1.Size = new Size(181, 22);
            toolStripMenuItem1.Text = StringTable.Lookup(62988);
            toolStripMenuItem1.Click += new EventHandler(QlmMenu_RunAtStartupClicked);
            // 
            // toolStripMenuItem2
            // 
            toolStripMenuItem2.Name = StringTable.Lookup(63130);
            toolStripMenuItem2.Size = new Size(181, 22);
            toolStripMenuItem2.Text = StringTable.Lookup(10467);
            toolStripMenuItem2.Click += new EventHandler(QlmMenu_ExitClicked);
            // 
            // timerBackup
            // 
            timerBackup.Interval = 30000;
            timerBackup.Tick += new EventHandler(QlmBackup_OnTick);
            // 
            // m_TrayServiceAlert
            // 
            m_TrayServiceAlert.AllowHtmlText = true;
            m_TrayServiceAlert.AppearanceCaption.Font = new Font(StringTable.Lookup(10478), 12f, FontStyle.Bold, GraphicsUnit.Point);
            m_TrayServiceAlert.AppearanceCaption.Options.UseFont = true;
            m_TrayServiceAlert.AppearanceCaption.Options.UseTextOptions = true;
            m_TrayServiceAlert.AppearanceCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            m_TrayServiceAlert.AppearanceText.Font = new Font(StringTable.Lookup(10478), 10f, FontStyle.Regular, GraphicsUnit.Point);
            m_TrayServiceAlert.AppearanceText.Options.UseFont = true;
            m_TrayServiceAlert.AppearanceText.Options.UseTextOptions = true;
            m_TrayServiceAlert.AppearanceText.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
            m_TrayServiceAlert.AutoHeight = true;
            m_TrayServiceAlert.FormMaxCount = 5;
            m_TrayServiceAlert.FormShowingEffect = AlertFormShowingEffect.SlideVertical;
            m_TrayServiceAlert.ImageList = m_trayIconsSmall;
            m_TrayServiceAlert.BeforeFormShow += new AlertFormEventHandler(m_TrayServiceAlert_BeforeFormShow);
            // 
            // m_trayIconsSmall
            // 
            m_trayIconsSmall.ColorDepth = ColorDepth.Depth32Bit;
            m_trayIconsSmall.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject(StringTable.Lookup(10606));
            m_trayIconsSmall.TransparentColor = Color.Transparent;
            m_trayIconsSmall.Images.SetKeyName(0, StringTable.Lookup(10576));
            m_trayIconsSmall.Images.SetKeyName(1, StringTable.Lookup(10550));
            m_trayIconsSmall.Images.SetKeyName(2, StringTable.Lookup(10463));
            m_trayIconsSmall.Images.SetKeyName(3, StringTable.Lookup(10408));
            m_trayIconsSmall.Images.SetKeyName(4, StringTable.Lookup(11975));
            m_trayIconsSmall.Images.SetKeyName(5, StringTable.Lookup(11985));
            m_trayIconsSmall.Images.SetKeyName(6, StringTable.Lookup(11952));
            m_trayIconsSmall.Images.SetKeyName(7, StringTable.Lookup(11916));
            m_trayIconsSmall.Images.SetKeyName(8, StringTable.Lookup(8572));
            m_trayIconsSmall.Images.SetKeyName(9, StringTable.Lookup(8478));
            m_trayIconsSmall.Images.SetKeyName(10, StringTable.Lookup(1110));
            m_trayIconsSmall.Images.SetKeyName(11, StringTable.Lookup(2013));
            m_trayIconsSmall.Images.SetKeyName(12, StringTable.Lookup(1969));
            m_trayIconsSmall.Images.SetKeyName(13, StringTable.Lookup(1638));
            m_trayIconsSmall.Images.SetKeyName(14, StringTable.Lookup(64548));
            m_trayIconsSmall.Images.SetKeyName(15, StringTable.Lookup(65061));
            m_trayIconsSmall.Images.SetKeyName(16, StringTable.Lookup(65076));
            m_trayIconsSmall.Images.SetKeyName(17, StringTable.Lookup(65026));
            m_trayIconsSmall.Images.SetKeyName(18, StringTable.Lookup(8694));
            m_trayIconsSmall.Images.SetKeyName(19, StringTable.Lookup(8661));
            m_trayIconsSmall.Images.SetKeyName(20, StringTable.Lookup(8611));
            m_trayIconsSmall.Images.SetKeyName(21, StringTable.Lookup(8617));
            m_trayIconsSmall.Images.SetKeyName(22, StringTable.Lookup(9872));
            m_trayIconsSmall.Images.SetKeyName(23, StringTable.Lookup(7362));
            m_trayIconsSmall.Images.SetKeyName(24, StringTable.Lookup(7296));
            m_trayIconsSmall.Images.SetKeyName(25, StringTable.Lookup(5443));
            m_trayIconsSmall.Images.SetKeyName(26, StringTable.Lookup(419));
            m_trayIconsSmall.Images.SetKeyName(27, StringTable.Lookup(97));
            m_trayIconsSmall.Images.SetKeyName(28, StringTable.Lookup(1131));
            m_trayIconsSmall.Images.SetKeyName(29, StringTable.Lookup(12707));
            m_trayIconsSmall.Images.SetKeyName(30, StringTable.Lookup(60410));
            m_trayIconsSmall.Images.SetKeyName(31, StringTable.Lookup(12398));
            m_trayIconsSmall.Images.SetKeyName(32, StringTable.Lookup(13978));
            m_trayIconsSmall.Images.SetKeyName(33, StringTable.Lookup(12351));
            m_trayIconsSmall.Images.SetKeyName(34, StringTable.Lookup(12375));
            m_trayIconsSmall.Images.SetKeyName(35, StringTable.Lookup(12352));
            m_trayIconsSmall.Images.SetKeyName(36, StringTable.Lookup(12321));
            m_trayIconsSmall.Images.SetKeyName(37, StringTable.Lookup(10676));
            m_trayIconsSmall.Images.SetKeyName(38, StringTable.Lookup(10354));
            m_trayIconsSmall.Images.SetKeyName(39, StringTable.Lookup(10283));
            m_trayIconsSmall.Images.SetKeyName(40, StringTable.Lookup(10444));
            m_trayIconsSmall.Images.SetKeyName(41, StringTable.Lookup(10240));
            // 
            // m_trayIconsBig
            // 
            m_trayIconsBig.ColorDepth = ColorDepth.Depth24Bit;
            m_trayIconsBig.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject(StringTable.Lookup(59977));
            m_trayIconsBig.TransparentColor = Color.Transparent;
            m_trayIconsBig.Images.SetKeyName(0, StringTable.Lookup(59913));
            m_trayIconsBig.Images.SetKeyName(1, StringTable.Lookup(60109));
            m_trayIconsBig.Images.SetKeyName(2, StringTable.Lookup(60049));
            m_trayIconsBig.Images.SetKeyName(3, StringTable.Lookup(60778));
            m_trayIconsBig.Images.SetKeyName(4, StringTable.Lookup(60730));
            m_trayIconsBig.Images.SetKeyName(5, StringTable.Lookup(11985));
            m_trayIconsBig.Images.SetKeyName(6, StringTable.Lookup(11952));
            m_trayIconsBig.Images.SetKeyName(7, StringTable.Lookup(11916));
            m_trayIconsBig.Images.SetKeyName(8, StringTable.Lookup(8572));
            m_trayIconsBig.Images.SetKeyName(9, StringTable.Lookup(8478));
            m_trayIconsBig.Images.SetKeyName(10, StringTable.Lookup(1110));
            m_trayIconsBig.Images.SetKeyName(11, StringTable.Lookup(2013));
            m_trayIconsBig.Images.SetKeyName(12, StringTable.Lookup(1969));
            m_trayIconsBig.Images.SetKeyName(13, StringTable.Lookup(1638));
            m_trayIconsBig.Images.SetKeyName(14, StringTable.Lookup(64548));
            m_trayIconsBig.Images.SetKeyName(15, StringTable.Lookup(65061));
            m_trayIconsBig.Images.SetKeyName(16, StringTable.Lookup(65076));
            m_trayIconsBig.Images.SetKeyName(17, StringTable.Lookup(65026));
            m_trayIconsBig.Images.SetKeyName(18, StringTable.Lookup(8694));
            m_trayIconsBig.Images.SetKeyName(19, StringTable.Lookup(8661));
            m_trayIconsBig.Images.SetKeyName(20, StringTable.Lookup(8611));
            m_trayIconsBig.Images.SetKeyName(21, StringTable.Lookup(8617));
            m_trayIconsBig.Images.SetKeyName(22, StringTable.Lookup(9872));
            m_trayIconsBig.Images.SetKeyName(23, StringTable.Lookup(7362));
            m_trayIconsBig.Images.SetKeyName(24, StringTable.Lookup(7296));
            m_trayIconsBig.Images.SetKeyName(25, StringTable.Lookup(5443));
            m_trayIconsBig.Images.SetKeyName(26, StringTable.Lookup(419));
            m_trayIconsBig.Images.SetKeyName(27, StringTable.Lookup(97));
            m_trayIconsBig.Images.SetKeyName(28, StringTable.Lookup(1131));
            m_trayIconsBig.Images.SetKeyName(29, StringTable.Lookup(12707));
            m_trayIconsBig.Images.SetKeyName(30, StringTable.Lookup(12402));
            m_trayIconsBig.Images.SetKeyName(31, StringTable.Lookup(12398));
            m_trayIconsBig.Images.SetKeyName(32, StringTable.Lookup(13978));
            m_trayIconsBig.Images.SetKeyName(33, StringTable.Lookup(12351));
            m_trayIconsBig.Images.SetKeyName(34, StringTable.Lookup(12375));
            m_trayIconsBig.Images.SetKeyName(35, StringTable.Lookup(12352));
            m_trayIconsBig.Images.SetKeyName(36, StringTable.Lookup(12321));
            m_trayIconsBig.Images.SetKeyName(37, StringTable.Lookup(10676));
            m_trayIconsBig.Images.SetKeyName(38, StringTable.Lookup(10354));
            m_trayIconsBig.Images.SetKeyName(39, StringTable.Lookup(10283));
            m_trayIconsBig.Images.SetKeyName(40, StringTable.Lookup(10301));
            m_trayIconsBig.Images.SetKeyName(41, StringTable.Lookup(10240));
            // 
            // bgWorker
            // 
            bgWorker.WorkerReportsProgress = true;
            bgWorker.WorkerSupportsCancellation = true;
            bgWorker.DoWork += new DoWorkEventHandler(bgWorkerScheduler_DoWork);
            bgWorker.ProgressChanged += new ProgressChangedEventHandler(bgWorkerScheduler_ProgressChanged);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorkerScheduler_RunWorkerCompleted);
            // 
            // bgWorkerBackup
            // 
            bgWorkerBackup.WorkerReportsProgress = true;
            bgWorkerBackup.WorkerSupportsCancellation = true;
            bgWorkerBackup.DoWork += new DoWorkEventHandler(bgWorkerBackup_DoWork);
            bgWorkerBackup.ProgressChanged += new ProgressChangedEventHandler(bgWorkerBackup_ProgressChanged);
            bgWorkerBackup.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorkerBackup_RunWorkerCompleted);
            // 
            // timerScheduler
            // 
            timerScheduler.Interval = 30000;
            timerScheduler.Tick += new EventHandler(QlmSchedule_OnTick);
            // 
            // labelAlertControlText
            // 
            labelAlertControlText.Location = new Point(14, 11);
            labelAlertControlText.Name = StringTable.Lookup(5627);
            labelAlertControlText.Size = new Size(322, 39);
            labelAlertControlText.TabIndex = 0;
            labelAlertControlText.Text = StringTable.Lookup(2926);
            // 
            // defaultLookAndFeel1
            // 
            defaultLookAndFeel1.LookAndFeel.SkinName = StringTable.Lookup(454);
            // 
            // bgWorkerUpdate
            // 
            bgWorkerUpdate.WorkerReportsProgress = true;
            bgWorkerUpdate.WorkerSupportsCancellation = true;
            bgWorkerUpdate.DoWork += new DoWorkEventHandler(bgWorkerUpdate_DoWork);
            bgWorkerUpdate.ProgressChanged += new ProgressChangedEventHandler(bgWorkerUpdate_ProgressChanged);
            bgWorkerUpdate.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorkerUpdate_RunWorkerCompleted);
            // 
            // m_fsw1
            // 
            m_fsw1.EnableRaisingEvents = true;
            m_fsw1.SynchronizingObject = this;
            m_fsw1.Changed += new FileSystemEventHandler(OnScheduledFilesChanged);
            // 
            // m_fsw2
            // 
            m_fsw2.EnableRaisingEvents = true;
            m_fsw2.SynchronizingObject = this;
            m_fsw2.Changed += new FileSystemEventHandler(OnBackupFilesChanged);
            // 
            // SysTrayFrm
            // 
            AutoScaleBaseSize = new Size(6, 16);
            ClientSize = new Size(292, 50);
            Controls.Add(labelAlertControlText);
            Icon = (Icon)resources.GetObject(StringTable.Lookup(59543));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringTable.Lookup(10709);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
            Text = StringTable.Lookup(10714);
            WindowState = System.Windows.Forms.FormWindowState.Minimized;
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(Form_FormClosing);
            Load += new System.EventHandler(OnFormLoad_Clicked);
            mTrayMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_fsw1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_fsw2)).EndInit();
            ResumeLayout(false);
        }

        #endregion

        #region MENU EVENTS

        /// <summary>
        /// A click on the tray icon opens the options dialog by calling QlmMenu_ConfigClicked.
        /// </summary>
        private void m_notifyIcon1_Clicked(object sender, EventArgs e)
        {
            try
            {
                QlmMenu_ConfigClicked(sender, e);
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc);
            }
        }

        /// <summary>
        /// Starts the main application executable in the install folder with a fixed looked-up
        /// argument string. Process.Start failures, such as a missing file, are logged.
        /// </summary>
        private void QlmMenu_OpenClicked(object sender, EventArgs e)
        {
            try
            {
                string sExePath = Path.Combine(IsUtils.IsApp.InstallDir, IsUtils.IsApp.EXE_NAME);
                string sArgsCmd = StringTable.Lookup(54555);
                Process.Start(sExePath, sArgsCmd);
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc);
            }
            finally
            {
                AfterAction();
            }
        }

        /// <summary>
        /// m_Exiting is set before Close so that FormClosing, the timer ticks and the workers all
        /// see that shutdown is in progress. FormClosing then waits for any running worker.
        /// </summary>
        private void QlmMenu_ExitClicked(object sender, EventArgs e)
        {
            m_Exiting = true;
            Close();
        }

        /// <summary>
        /// Returns true when the looked-up shortcut exists in either the all-users or the per-user
        /// Startup folder, checking the all-users folder first. An exception in either check is
        /// logged and the method returns false.
        /// </summary>
        private bool IsRunAtStartup()
        {
            bool bExists = false;

            try
            {
                bExists = File.Exists(Path.Combine(IsUtils.IsUtilsShellLinks.GetCommonStartupFolder(), StringTable.Lookup(54755)));

                if (!bExists)
                {
                    bExists = File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), StringTable.Lookup(54755)));
                }
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc);
            }

            return bExists;
        }

        /// <summary>
        /// Flips the check mark first, then passes the new state to FileShellLinkAdd with both the
        /// all-users and the per-user shortcut paths and a target executable in the install folder.
        /// If that call throws, the check mark stays flipped until the menu next opens, when
        /// mTrayMenu_Opening reads the real state from disk.
        /// </summary>
        void QlmMenu_RunAtStartupClicked(object sender, EventArgs e)
        {
            try
            {
                toolStripMenuItem1.Checked = !toolStripMenuItem1.Checked;

                string sCommonShortcut = Path.Combine(IsUtils.IsUtilsShellLinks.GetCommonStartupFolder(), StringTable.Lookup(54773));
                string sUserShortcut = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), StringTable.Lookup(54773));

                IsUtils.IsUtilsShellLinks.FileShellLinkAdd(sCommonShortcut, sUserShortcut, Path.Combine(IsUtils.IsApp.InstallDir, StringTable.Lookup(54976)), IsUtils.IsApp.PRODUCT_NAME, true, toolStripMenuItem1.Checked, false);
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc);
            }
            finally
            {
                AfterAction();
            }
        }

        /// <summary>
        /// Opens OptionsFrm modally with the data connection and four current settings. On OK, the
        /// licence database and trace log folder are replaced only when the new value differs other
        /// than by letter case, the transfer folder is always replaced, and the settings are saved.
        /// For example, changing only the case of the trace folder path keeps the old text. Any
        /// result other than OK leaves the settings untouched.
        /// </summary>
        private void QlmMenu_ConfigClicked(object sender, EventArgs e)
        {
            try
            {
                OptionsFrm optionsForm = new OptionsFrm(m_qlmData, Properties.Settings.Default.SoftwareDatabase, Properties.Settings.Default.LicenseDatabase, Properties.Settings.Default.TransferFilesDir, Properties.Settings.Default.TraceLogDir);

                if (optionsForm.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                if (String.Compare(Properties.Settings.Default.LicenseDatabase, optionsForm.GetDbLicAdministrator(), true) != 0)
                {
                    Properties.Settings.Default.LicenseDatabase = optionsForm.GetDbLicAdministrator();
                }

                if (String.Compare(Properties.Settings.Default.TraceLogDir, optionsForm.GetTraceLogDir(), true) != 0)
                {
                    Properties.Settings.Default.TraceLogDir = optionsForm.GetTraceLogDir();
                }

                Properties.Settings.Default.TransferFilesDir = optionsForm.GetStrFilesDir();

                Properties.Settings.Default.Save();
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc, 40, StringTable.Lookup(54944));
            }
            finally
            {
                AfterAction();
            }
        }

        /// <summary>
        /// Reads the startup state from disk each time the menu opens, so the check mark matches
        /// shortcuts added or removed outside the application.
        /// </summary>
        private void mTrayMenu_Opening(object sender, CancelEventArgs e)
        {
            toolStripMenuItem1.Checked = IsRunAtStartup();
        }

        #endregion

        #region SCHEDULER

        /// <summary>
        /// Creates the scheduled task manager once and returns that same instance on every later
        /// call. Each call first re-points m_fsw1 at the tasks file in the user folder, swallowing
        /// watcher errors. It then copies the data folder, SMTP account, web service credentials,
        /// licence server URL, company and time zone into the static SchedulerSettings. Because
        /// SchedulerSettings is static, these values are shared by every user of that class until
        /// the next refresh.
        /// </summary>
        private QlmUIUtils.ScheduledTasksMgr SchedulerRefresh()
        {
            string sTasksFile = Path.Combine(IsUtils.IsApp.UserDir, StringTable.Lookup(51707));

            if (m_Scheduler == null)
            {
                m_Scheduler = new QlmUIUtils.ScheduledTasksMgr(this);
            }

            try
            {
                if (m_fsw1 != null)
                {
                    m_fsw1.Path = IsUtils.IsApp.UserDir;
                    m_fsw1.Filter = StringTable.Lookup(51707);
                    m_fsw1.IncludeSubdirectories = false;
                    m_fsw1.EnableRaisingEvents = true;
                }
            }
            catch
            {
            }

            QlmUIUtils.SchedulerSettings.DataFolder = Properties.Settings.Default.TransferFilesDir;

            QlmUIUtils.SchedulerSettings.SmtpAccount = Properties.Settings.Default.SchedulerSmtpAccount;
            QlmUIUtils.SchedulerSettings.WebServiceUser = Properties.Settings.Default.WebServiceUser;
            QlmUIUtils.SchedulerSettings.LicenseServerUrl = Properties.Settings.Default.LicenseServerUrl;
            QlmUIUtils.SchedulerSettings.WebServicePassword = Properties.Settings.Default.WebServicePassword;
            QlmUIUtils.SchedulerSettings.CompanyName = Properties.Settings.Default.CompanyName;
            QlmUIUtils.SchedulerSettings.TimeZone = Properties.Settings.Default.TimeZone;

            IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, String.Format(StringTable.Lookup(51656), QlmUIUtils.SchedulerSettings.LicenseServerUrl, QlmUIUtils.SchedulerSettings.WebServiceUser), 180, StringTable.Lookup(51315));

            QlmUIUtils.SchedulerSettings.WebServiceProfileMgr = m_webServiceProfileMgr;

            try
            {
                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(51218), 195, StringTable.Lookup(51315));
                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(52734), 200, StringTable.Lookup(51315));
            }
            catch (Exception exc)
            {
                IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, String.Format(StringTable.Lookup(52644), sTasksFile), 190, StringTable.Lookup(51315));
            }

            return m_Scheduler;
        }

        /// <summary>
        /// Runs when the form loads inside Application.Run. Both timers start here, and their
        /// designer interval puts the first scheduler and backup runs 30 seconds after load. A
        /// database update starts in the background only when auto update is on and an update is
        /// pending. The finally block trims the process working set even if this setup failed.
        /// </summary>
        private void OnFormLoad_Clicked(object sender, EventArgs e)
        {
            try
            {
                ConfigureLogging();

                m_notifyIcon1.Visible = true;

                timerScheduler.Start();
                timerBackup.Start();

                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(52434), 205, StringTable.Lookup(52358));

                if (Properties.Settings.Default.AutoUpdateDatabase)
                {
                    if (Properties.Settings.Default.DatabaseUpdatePending)
                    {
                        bgWorkerUpdate.RunWorkerAsync();
                    }
                }

                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(53212), 50, StringTable.Lookup(52358));
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc, 55, StringTable.Lookup(52358));
            }
            finally
            {
                AfterAction();
                IsUtilsSecurity.IsUtilsMemory.SetProcessWorkingSet(m_OptimumMemory);
            }
        }

        /// <summary>
        /// Stops the timer first, so ticks cannot pile up while a cycle is in progress; whoever
        /// finishes the cycle restarts it. When a worker run starts, the method returns and
        /// bgWorkerScheduler_RunWorkerCompleted restarts the timer with the next interval. When no
        /// run starts and the worker is idle, the timer restarts at its current interval. During
        /// shutdown the timer stays stopped.
        /// </summary>
        private void QlmSchedule_OnTick(object sender, EventArgs e)
        {
            try
            {
                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(49156), 215, StringTable.Lookup(50460));

                timerScheduler.Stop();

                if (m_Exiting)
                {
                    IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(50667), 220, StringTable.Lookup(50460));
                    return;
                }

                if (!ConfigureSoftwareSettings())
                {
                    timerScheduler.Start();
                    return;
                }

                // A local database only adds a log entry here. Tasks still run, with the action
                // type chosen in DoWork.
                if (Properties.Settings.Default.UseLocalDatabase)
                {
                    IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, String.Format(StringTable.Lookup(48615)), 300, StringTable.Lookup(50460));
                }

                // RunWorkerAsync throws InvalidOperationException on a busy worker, so a run
                // starts only when the worker is idle and the manager exists.
                if (m_Scheduler != null && m_ScheduledTasksNeedUpdating && !bgWorker.IsBusy)
                {
                    bgWorker.RunWorkerAsync();
                    return;
                }

                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(48518), 225, StringTable.Lookup(50460));

                // If the worker is still busy, the timer is left stopped and its completion
                // handler restarts it.
                if (!bgWorker.IsBusy)
                {
                    timerScheduler.Start();
                }
            }
            catch (Exception exc)
            {
                IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, String.Format(StringTable.Lookup(48158), DateTime.Now.ToString(StringTable.Lookup(48997)), exc.StackTrace), 105, StringTable.Lookup(50460));
            }
        }

        /// <summary>
        /// Follows the same stop, run and restart pattern as QlmSchedule_OnTick.
        /// </summary>
        private void QlmBackup_OnTick(object sender, EventArgs e)
        {
            try
            {
                timerBackup.Stop();

                if (m_Exiting)
                {
                    return;
                }

                if (!ConfigureSoftwareSettings())
                {
                    timerBackup.Start();
                    return;
                }

                // With a local database, the method returns without restarting timerBackup. Backup
                // polling then pauses until OnBackupFilesChanged restarts the timer.
                if (Properties.Settings.Default.UseLocalDatabase)
                {
                    IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, String.Format(StringTable.Lookup(48929)), 295, StringTable.Lookup(49129));
                    return;
                }

                // Guarded like the scheduler tick, because RunWorkerAsync on a busy worker throws.
                if (m_BackupTasksMgr != null && m_BackupJobsNeedUpdating && !bgWorkerBackup.IsBusy)
                {
                    bgWorkerBackup.RunWorkerAsync();
                    return;
                }

                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(49150), 226, StringTable.Lookup(49129));

                if (!bgWorkerBackup.IsBusy)
                {
                    timerBackup.Start();
                }
            }
            catch (Exception exc)
            {
                IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, String.Format(StringTable.Lookup(48753), DateTime.Now.ToString(StringTable.Lookup(45710)), exc.StackTrace), 60, StringTable.Lookup(49129));
            }
        }

        #endregion

        #region EVENT HANDLERS

        private void AfterAction()
        {
        }

        /// <summary>
        /// Setting Result to 1 answers WM_QUERYENDSESSION with agreement to end the session.
        /// base.WndProc still handles the message afterwards.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_QUERYENDSESSION)
            {
                m.Result = new IntPtr(1);
            }

            base.WndProc(ref m);
        }

        public void CloseEvent()
        {
        }

        /// <summary>
        /// Rebuilds the tooltip from the TrayIconTextFormat resource and the product version each
        /// time the pointer moves over the icon, replacing text that the update worker or its
        /// completion set. A format error, or text longer than NotifyIcon allows, throws and is
        /// logged.
        /// </summary>
        private void m_notifyIcon1_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                string sFormat = Properties.Resources.TrayIconTextFormat;
                string sVersion = Application.ProductVersion;

                m_notifyIcon1.Text = String.Format(sFormat, sVersion);
            }
            catch (Exception exc)
            {
                IsUtils.IsApp.m_evtLog.HandleException(exc, 70, StringTable.Lookup(43594));
            }
            finally
            {
                AfterAction();
            }
        }

        /// <summary>
        /// Joins the upper-case machine name, the transfer folder, sData and the current UTC ticks,
        /// with the same looked-up separator between each part. The result is encrypted using the
        /// upper-case machine name and IsUtilsCrypto.DefaultSalt. Because the ticks change on every
        /// call, two tokens for the same data differ.
        /// </summary>
        private string CreateRequestToken(string sData)
        {
            DateTime dtNow = DateTime.UtcNow;

            string[] parts = new string[7];
            parts[0] = Environment.MachineName.ToUpper();
            parts[1] = StringTable.Lookup(43538);
            parts[2] = Properties.Settings.Default.TransferFilesDir;
            parts[3] = StringTable.Lookup(43538);
            parts[4] = sData;
            parts[5] = StringTable.Lookup(43538);
            parts[6] = dtNow.Ticks.ToString();

            return IsUtils.IsUtilsCrypto.EncryptString(String.Concat(parts), Environment.MachineName.ToUpper(), IsUtils.IsUtilsCrypto.DefaultSalt);
        }

        /// <summary>
        /// Widens each alert form to 380 pixels just before it shows and keeps a reference to the
        /// latest one in m_AlertBase.
        /// </summary>
        private void m_TrayServiceAlert_BeforeFormShow(object sender, AlertFormEventArgs e)
        {
            m_AlertBase = e.AlertForm;
            m_AlertBase.Width = 380;
        }

        #endregion

        #region BACKGROUND WORKERS

        /// <summary>
        /// Runs on a thread-pool thread. It sets the batch email delay and template folder on
        /// ActionEmail, then picks the action type: FromTask with a local database, otherwise
        /// EmailAndAlertOnly. ProcessScheduledTasks gets this worker for progress reports and
        /// writes the next delay into m_SchedulerIntervalSec. Exceptions are logged with the time
        /// and stack trace and shown in a message box; completion still follows, so the timer
        /// restarts.
        /// </summary>
        private void bgWorkerScheduler_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = null;
            QlmUIUtils.ScheduledTask.ActionType atActionType = default;

            try
            {
                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(44357), 230, StringTable.Lookup(44314));

                worker = sender as BackgroundWorker;

                // The run is marked cancelled; RunWorkerCompleted also checks m_Exiting, so the
                // timer is not restarted.
                if (m_Exiting)
                {
                    e.Cancel = true;
                    return;
                }

                QlmUIUtils.ActionEmail.delayBetweenBatchEmailSendsInMilliseconds = Properties.Settings.Default.DelayBetweenBatchEmailSendsInMilliseconds;
                QlmUIUtils.ActionEmail.defaultEmailTemplateFolder = Properties.Settings.Default.LiteSchedulerCannedEmailsPath;

                atActionType = Properties.Settings.Default.UseLocalDatabase ? QlmUIUtils.ScheduledTask.ActionType.FromTask : QlmUIUtils.ScheduledTask.ActionType.EmailAndAlertOnly;

                m_Scheduler.ProcessScheduledTasks(worker, atActionType, ref m_SchedulerIntervalSec);
            }
            catch (Exception exc)
            {
                string sMsg = String.Format(Properties.Resources.SchedulerTaskExecutionFailed, DateTime.Now.ToString(StringTable.Lookup(44527)), String.Concat(exc.Message, StringTable.Lookup(44525), exc.StackTrace));

                IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, sMsg, 255, StringTable.Lookup(44314));
                MessageBox.Show(this, sMsg, IsUtils.IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Raised on the UI thread for each ReportProgress call. UserState must be a
        /// QlmUIUtils.Action, or the cast throws. Only alert actions produce a visible alert, shown
        /// with the first small tray image and the action's message. The alert form list is then
        /// cleared if it has entries, and any display error is logged.
        /// </summary>
        private void bgWorkerScheduler_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            QlmUIUtils.Action act = (QlmUIUtils.Action)e.UserState;

            if (act is QlmUIUtils.ActionAlert)
            {
                try
                {
                    Image img = m_trayIconsSmall.Images[0];

                    m_TrayServiceAlert.Show(this, IsUtils.IsApp.PRODUCT_NAME, act.MessageContents, img);

                    if (m_TrayServiceAlert.AlertFormList.Count > 0)
                    {
                        m_TrayServiceAlert.AlertFormList.Clear();
                    }
                }
                catch (Exception exc)
                {
                    IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, StringTable.Lookup(44109), 340, StringTable.Lookup(44087));
                }
            }
        }

        /// <summary>
        /// Sets the next scheduler delay from the value the run wrote into m_SchedulerIntervalSec.
        /// Values outside 30 to 86400 seconds fall back to 30, as does any value when a tasks file
        /// changed during the run. For example, 3600 gives 3,600,000 ms, a next run one hour away,
        /// logged as 01:00:00. A value of 10, 100000 or a pending refresh gives 30,000 ms.
        /// </summary>
        private void bgWorkerScheduler_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (m_Exiting)
            {
                return;
            }

            if (m_SchedulerIntervalSec < 30 || m_SchedulerIntervalSec > 86400 || m_bSchedulerRefreshPending)
            {
                m_SchedulerIntervalSec = 30;
            }

            m_bSchedulerRefreshPending = false;

            // Timer intervals are in milliseconds. The clamp above keeps the product between
            // 30,000 and 86,400,000, well within int range.
            timerScheduler.Interval = m_SchedulerIntervalSec * 1000;

            string sInterval = string.Empty;

            if (timerScheduler.Interval > 0)
            {
                TimeSpan tsInterval = TimeSpan.FromSeconds(m_SchedulerIntervalSec);
                sInterval = tsInterval.ToString();
            }

            DateTime dtNextRun = DateTime.Now.AddMilliseconds(timerScheduler.Interval);

            IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, String.Format(StringTable.Lookup(44168), sInterval, dtNextRun.ToString(StringTable.Lookup(44750))), 240, StringTable.Lookup(41996));

            timerScheduler.Start();
        }

        /// <summary>
        /// Changes the tray tooltip, then runs the database update from the install folder on a
        /// worker thread. A failure is reported in a message box with the exception message.
        /// </summary>
        private void bgWorkerUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(40262), 235, StringTable.Lookup(40193));

                if (m_Exiting)
                {
                    e.Cancel = true;
                    return;
                }

                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(40214), 210, StringTable.Lookup(40193));

                m_notifyIcon1.Text = StringTable.Lookup(40408);

                IsUtils.IsUtilsDatabase.UpdateDatabase(IsUtils.IsApp.InstallDir);
            }
            catch (Exception exc)
            {
                string sMsg = String.Format(Properties.Resources.DatabaseUpdateFailed, exc.Message);
                MessageBox.Show(this, sMsg, IsUtils.IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void bgWorkerUpdate_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs whether the update succeeded, failed or was cancelled, so the pending flag is
        /// cleared and saved in every case. OnFormLoad will then not start the update again on the
        /// next launch.
        /// </summary>
        private void bgWorkerUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            m_notifyIcon1.Text = StringTable.Lookup(40060);

            Properties.Settings.Default.DatabaseUpdatePending = false;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Backups run only when they are enabled and the database is not local; otherwise the run
        /// completes at once and the interval keeps the value the last run left. PerformBackups
        /// reports alert text through bgWorkerBackup and writes the next delay into
        /// m_BackupIntervalSec. Errors are logged and shown like those of the scheduler worker.
        /// </summary>
        private void bgWorkerBackup_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (m_Exiting)
                {
                    e.Cancel = true;
                    return;
                }

                if (Properties.Settings.Default.EnableBackups && !Properties.Settings.Default.UseLocalDatabase)
                {
                    m_BackupTasksMgr.PerformBackups(bgWorkerBackup, Properties.Settings.Default.BackupOptions, ref m_BackupIntervalSec);
                }
            }
            catch (Exception exc)
            {
                string sMsg = String.Format(Properties.Resources.BackupTaskExecutionFailed, DateTime.Now.ToString(StringTable.Lookup(40070)), String.Concat(exc.Message, StringTable.Lookup(40066), exc.StackTrace));

                IsEventLog.SafelyAppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, exc, sMsg, 260, StringTable.Lookup(40084));
                MessageBox.Show(this, sMsg, IsUtils.IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// UserState must be a string here. Each report becomes an alert with the first small tray
        /// image, and errors go only to debug output.
        /// </summary>
        private void bgWorkerBackup_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                Image img = m_trayIconsSmall.Images[0];

                string sMsg = (string)e.UserState;

                m_TrayServiceAlert.Show(this, IsUtils.IsApp.PRODUCT_NAME, sMsg, img);
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.Message);
            }
        }

        /// <summary>
        /// Uses the same clamping as the scheduler. Values from 30 to 86400 seconds are kept;
        /// anything else, or a pending backup file change, gives 30 seconds. For example, 7200
        /// gives 7,200,000 ms and a next run two hours away.
        /// </summary>
        private void bgWorkerBackup_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (m_Exiting)
            {
                return;
            }

            if (m_BackupIntervalSec < 30 || m_BackupIntervalSec > 86400 || m_bBackupRefreshPending)
            {
                m_BackupIntervalSec = 30;
            }

            m_bBackupRefreshPending = false;

            timerBackup.Interval = m_BackupIntervalSec * 1000;

            string sInterval = string.Empty;

            if (timerBackup.Interval > 0)
            {
                TimeSpan tsInterval = TimeSpan.FromSeconds(m_BackupIntervalSec);
                sInterval = tsInterval.ToString();
            }

            DateTime dtNextRun = DateTime.Now.AddMilliseconds(timerBackup.Interval);

            IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, String.Format(StringTable.Lookup(40709), sInterval, dtNextRun.ToString(StringTable.Lookup(40952))), 250, StringTable.Lookup(40902));

            timerBackup.Start();
        }

        #endregion

        #region FORM AND FILE EVENTS

        /// <summary>
        /// Holds the close until both background workers have finished, backup first, then the
        /// scheduler. Each loop sleeps one second, updates the tray tooltip and pumps messages with
        /// DoEvents. Pumping lets the workers' progress and completion callbacks run on this
        /// thread, and BackgroundWorker clears IsBusy only in its completion callback. When
        /// shutdown came from the Exit menu, the completion handlers see m_Exiting and do not
        /// restart their timers.
        /// </summary>
        private void Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            while (bgWorkerBackup.IsBusy)
            {
                Thread.Sleep(1000);
                m_notifyIcon1.Text = StringTable.Lookup(40565);
                Application.DoEvents();
            }

            while (bgWorker.IsBusy)
            {
                Thread.Sleep(1000);
                m_notifyIcon1.Text = StringTable.Lookup(40537);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Runs on the UI thread because of the watcher's SynchronizingObject. If the tasks file
        /// changes during a run, the pending flag makes RunWorkerCompleted use 30 seconds. If the
        /// worker is idle, the timer restarts so the next run comes 30 seconds after the change,
        /// replacing any longer wait. One save can raise several Changed events, and each one
        /// restarts the 30-second wait.
        /// </summary>
        private void OnScheduledFilesChanged(object source, FileSystemEventArgs e)
        {
            try
            {
                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(40684), 5305, StringTable.Lookup(35165));

                if (bgWorker.IsBusy)
                {
                    m_bSchedulerRefreshPending = true;

                    IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(35377), 5306, StringTable.Lookup(35165));
                }
                else
                {
                    timerScheduler.Stop();
                    timerScheduler.Interval = 30000;
                    timerScheduler.Start();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Backup counterpart of OnScheduledFilesChanged. Because it restarts timerBackup when the
        /// worker is idle, it also resumes polling after a local-database tick left that timer
        /// stopped.
        /// </summary>
        private void OnBackupFilesChanged(object source, FileSystemEventArgs e)
        {
            try
            {
                IsEventLog.AppendToDefaultLogFile(IsUtils.IsApp.m_evtLog, StringTable.Lookup(36110), 5305, StringTable.Lookup(36258));

                if (bgWorkerBackup.IsBusy)
                {
                    m_bBackupRefreshPending = true;
                }
                else
                {
                    timerBackup.Stop();
                    timerBackup.Interval = 30000;
                    timerBackup.Start();
                }
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Three states with fixed underlying values: Idle 0, Running 1 and Stopped 2.
        /// </summary>
        private enum SysTrayState : int
        {
            Idle = 0,
            Running = 1,
            Stopped = 2,
        }
    }
}

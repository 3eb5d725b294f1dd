/*
 * Gathers the QlmLicense members that count running copies of the host program, check out a
 * license for offline use, classify license types, delete stored keys, publish install analytics,
 * build the XML strings used for server errors and results, gate API calls on whether a debugger
 * is attached, revalidate the license from a timer, and turn a status bitmask into a message.
 * Server-facing methods receive XML, and connection failures are rewritten into XML with the same
 * root so that ParseResults handles both. Key deletion temporarily switches the shared
 * StoreKeysLocation and restores it afterwards. The timer callback guards itself with the shared
 * inTimerCallback flag. The debugger gates (CheckEnterpriseApi, CheckProfessionalApi) run before
 * the server call they protect, so a failure stops the call before any request is sent.
 */
using QlmLicenseLib.Environment.WindowsInterop;
using QlmLicenseLib;
using VelsaTo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Counts processes whose name matches the entry program's name, case-insensitively, and
        /// includes the current process itself, so a single running copy gives 1. With
        /// perSessionOnly set, only processes in the caller's Windows session are counted. An
        /// exception is logged and the count reached so far is returned.
        /// </summary>
        public virtual int GetNumberOfRunningInstancesEx1(bool perSessionOnly)
        {
            int instances = 0;
            try
            {
                // Element 0 of the command-line arguments is the program path. Taking the file
                // name and then dropping the extension turns a path such as "C:\bin\app.exe" into
                // "app", which is the form Process.ProcessName reports.
                string path = Path.GetFileName(System.Environment.GetCommandLineArgs()[0]);
                path = Path.GetFileNameWithoutExtension(path);
                // The -1 value is only read when perSessionOnly is true, and in that case it has
                // already been replaced by the real session ID.
                int currentSession = -1;
                if (perSessionOnly)
                {
                    currentSession = System.Diagnostics.Process.GetCurrentProcess().SessionId;
                }
                System.Diagnostics.Process[] processes = System.Diagnostics
                    .Process.GetProcesses();
                foreach (System.Diagnostics.Process p in processes)
                {
                    // Passing true to string.Compare makes the comparison ignore case, and a
                    // result of 0 means the names are equal.
                    if (string.Compare(p.ProcessName, path, true) == 0)
                    {
                        if (perSessionOnly)
                        {
                            if (currentSession == p.SessionId)
                            {
                                instances++;
                            }
                        }
                        else
                        {
                            instances++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogEvent((int)EventLogEntryType.Error, 680, THIS_MODULE, $"Error in GetNumberOfRunningInstances: {e.Message}");
            }
            return instances;
        }

        /// <summary>
        /// Uses the same name-matching rule as GetNumberOfRunningInstancesEx1 but ignores sessions.
        /// It returns every matching process, or null when none match. If an exception occurs
        /// before processList is reassigned, the caller gets the initial one-element array whose
        /// only entry is null.
        /// </summary>
        public virtual System.Diagnostics.Process[] GetRunningInstances()
        {
            System.Diagnostics.Process[] processList = new System.Diagnostics.Process[1];
            try
            {
                string path = Path.GetFileName(System.Environment.GetCommandLineArgs()[0]);
                path = Path.GetFileNameWithoutExtension(path);
                List<System.Diagnostics.Process> instances = new System.Collections.Generic.List<System.Diagnostics.Process>();
                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                foreach (System.Diagnostics.Process p in processes)
                {
                    if (string.Compare(p.ProcessName, path, true) == 0)
                    {
                        instances.Add(p);
                    }
                }
                if (instances.Count > 0)
                {
                    Array.Resize(ref processList, instances.Count);
                    processList = instances.ToArray();
                }
                else
                {
                    processList = null;
                }
            }
            catch (Exception e)
            {
                LogEvent((int)EventLogEntryType.Error, 681, THIS_MODULE, $"Error in GetRunningInstances: {e.Message}");
            }
            return processList;
        }

        /// <summary>
        /// Sends the protected activation key, the computer ID and the offline expiry date to the
        /// license server, using either the .NET Core extension or the SOAP client depending on
        /// UseNetCoreServer. The XML reply is run through ParseResults, which also fills
        /// errorMessage, and the return value is that parse outcome. Only WebException is converted
        /// into error XML; any other exception, including QlmExceptionDebugger from
        /// CheckEnterpriseApi, reaches the caller.
        /// </summary>
        public bool CheckOutForOfflineUsage(string webServiceUrl, string activationKey, string computerID, DateTime offlineExpiryDate, out string errorMessage)
        {
            string xmlResult = string.Empty;
            errorMessage = string.Empty;
            bool bSuccess = false;
            try
            {
                DisplayNagDialog();
                // CheckEnterpriseApi passes throwException as true, so when a debugger is attached
                // without a qualifying license this throws before any network request is made.
                CheckEnterpriseApi(webServiceUrl);
                // Only the activation key is encrypted, using CommunicationEncryptionKey. The
                // computer ID and the date are sent exactly as passed in.
                string sActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (this.UseNetCoreServer(webServiceUrl))
                {
                    xmlResult = QlmLicenseWebServiceExtensions.CheckOutForOfflineUsage(this, GetWebServiceUrl(webServiceUrl), sActivationKey, computerID, offlineExpiryDate);
                }
                else
                {
                    // .Result blocks the calling thread until the SOAP call finishes, and
                    // exceptions raised by the task arrive wrapped in AggregateException.
                    xmlResult = CreateService(webServiceUrl, GUID, enableSoapExtension).CheckOutForOfflineUsageAsync(QlmWebServiceUtils.soapExtension, sActivationKey, computerID, offlineExpiryDate).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                // The connection failure becomes error XML that goes through the same ParseResults
                // path below, so the method returns false with a message instead of throwing.
                xmlResult = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
            // ParseResults fills this license info object, but it is then dropped. Only the
            // boolean result and errorMessage reach the caller.
            ILicenseInfo li = new LicenseInfo();
            if (ParseResults(xmlResult, ref li, ref errorMessage))
            {
                bSuccess = true;
            }
            return bSuccess;
        }

        /// <summary>
        /// Instance form of the static IsAnActivationLicense check.
        /// </summary>
        public bool IsActivationLicense(ELicenseType licenseType)
        {
            return IsAnActivationLicense(licenseType);
        }

        /// <summary>
        /// Returns true only for PermanentGeneric and Trial; every other license type gives false.
        /// </summary>
        public bool IsGenericLicense(ELicenseType licenseType)
        {
            if (licenseType == ELicenseType.PermanentGeneric || licenseType == ELicenseType.PermanentGeneric || licenseType == ELicenseType.Trial || licenseType == ELicenseType.Trial)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Nine types count as activation licenses: the plain, subscription and trial kinds, plus
        /// their floating and cloud variants. Any other value, including a number that is not a
        /// defined enum member, falls through to false.
        /// </summary>
        public static bool IsAnActivationLicense(ELicenseType licenseType)
        {
            switch (licenseType)
            {
                case ELicenseType.Activation:
                case ELicenseType.SubscriptionActivation:
                case ELicenseType.TrialActivation:
                case ELicenseType.PermanentFloatingActivation:
                case ELicenseType.TrialFloatingActivation:
                case ELicenseType.SubscriptionFloatingActivation:
                case ELicenseType.PermanentCloudActivation:
                case ELicenseType.TrialCloudActivation:
                case ELicenseType.SubscriptionCloudActivation:
                    return true;
            }
            return false;
        }

        public void ClearValidationResults()
        {
            // Forwards to the license manager held in netLicenseMgr, which InitializeLogFile
            // creates.
            this.netLicenseMgr.ClearValidationResults();
        }

        /// <summary>
        /// DeleteKeys acts on whichever store StoreKeysLocation currently selects, so this method
        /// points it at the file, registry and common-data stores in turn. An exception is
        /// swallowed silently and skips the remaining stores. The finally block always restores the
        /// caller's setting.
        /// </summary>
        public void DeleteAllKeys()
        {
            EStoreKeysTo previousValue = StoreKeysLocation;
            try
            {
                StoreKeysLocation = EStoreKeysTo.EFile;
                DeleteKeys();
                StoreKeysLocation = EStoreKeysTo.ERegistry;
                DeleteKeys();
                StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                DeleteKeys();
            }
            catch
            {
            }
            finally
            {
                StoreKeysLocation = previousValue;
            }
        }

        /// <summary>
        /// Runs the same three-store sweep as DeleteAllKeys, but calls DeleteKeysEx with a fixed
        /// set of flags. The sync error message from each call is overwritten by the next and never
        /// returned.
        /// </summary>
        public void DeleteComputerKeys()
        {
            EStoreKeysTo previousValue = StoreKeysLocation;
            try
            {
                StoreKeysLocation = EStoreKeysTo.EFile;
                string syncErrorMessage;
                DeleteKeysEx(false, true, false, false, out syncErrorMessage);
                StoreKeysLocation = EStoreKeysTo.ERegistry;
                DeleteKeysEx(false, true, false, false, out syncErrorMessage);
                StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                DeleteKeysEx(false, true, false, false, out syncErrorMessage);
            }
            catch
            {
            }
            finally
            {
                StoreKeysLocation = previousValue;
            }
        }

        #region Analytics API
        /// <summary>
        /// Does nothing unless publishAnalytics is set. If no install ID is stored yet, it
        /// registers a new installation and stores the returned ID; otherwise it updates the
        /// existing record. Exceptions are logged and written to the console, never rethrown.
        /// </summary>
        public void PublishAnalyticsToServer(string activationKey, string computerKey, string computerID, string customData1, string customData2, string customData3)
        {
            if (publishAnalytics)
            {
                try
                {
                    LogEvent((int)EventLogEntryType.Information, 225, THIS_MODULE, $"PublishAnalyticsToServer ({computerID})");
                    QlmAnalytics analytics = new QlmAnalytics(this);
                    string syncErrorMessage;
                    string installID = analytics.ReadInstallID(out syncErrorMessage);
                    // The trial check uses the computer key when one exists and falls back to the
                    // activation key; for example, an empty computerKey means the activation key
                    // decides isTrial.
                    bool isTrial = IsLicenseKeyTrialLicense(string.IsNullOrEmpty(computerKey) ? activationKey : computerKey);
                    LogEvent((int)EventLogEntryType.Information, 230, THIS_MODULE, $"PublishAnalyticsToServer - installID: {installID}");
                    if (string.IsNullOrEmpty(installID))
                    {
                        LogEvent((int)EventLogEntryType.Information, 475, THIS_MODULE, $"PublishAnalyticsToServer - Adding new installation.");
                        if (analytics.AddInstallEx(ApplicationVersion, analytics.GetOperatingSystem(),
                            System.Environment.MachineName, computerID, activationKey, computerKey, isTrial, ProductName, MajorVersion, MinorVersion,
                            customData1, customData2, customData3, ref installID))
                        {
                            LogEvent((int)EventLogEntryType.Information, 485, THIS_MODULE, $"PublishAnalyticsToServer - Add installation succeeded. New install id: {installID}.");
                            // Saving the new ID is what sends the next call down the update
                            // branch, instead of registering a second installation.
                            analytics.WriteInstallID(installID, out syncErrorMessage);
                        }
                        else
                        {
                            LogEvent((int)EventLogEntryType.Error, 490, THIS_MODULE, $"PublishAnalyticsToServer - Add installation failed. Error: {syncErrorMessage}.");
                        }
                    }
                    else
                    {
                        LogEvent((int)EventLogEntryType.Information, 480, THIS_MODULE, $"PublishAnalyticsToServer - Updating installation {installID}.");
                        if (analytics.UpdateInstallEx(installID, ApplicationVersion, analytics.GetOperatingSystem(),
                            System.Environment.MachineName, computerID, activationKey, computerKey, isTrial, ProductName, MajorVersion,
                            MinorVersion, customData1, customData2, customData3))
                        {
                            LogEvent((int)EventLogEntryType.Information, 500, THIS_MODULE, $"PublishAnalyticsToServer - Update installation succeeded for install id: {installID}.");
                        }
                        else
                        {
                            LogEvent((int)EventLogEntryType.Error, 505, THIS_MODULE, $"PublishAnalyticsToServer - Update installation failed.");
                        }
                    }
                }
                catch (Exception e)
                {
                    LogEvent((int)EventLogEntryType.Error, 240, THIS_MODULE, $"PublishAnalyticsToServer - Exception: {e.Message}");
                    System.Console.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Removes the server-side install record only when an install ID was found locally. Every
        /// exception is swallowed, so the caller gets no sign of failure.
        /// </summary>
        public void UnpublishAnalyticsFromServer()
        {
            if (publishAnalytics)
            {
                try
                {
                    QlmAnalytics analytics = new QlmAnalytics(this);
                    string syncErrorMessage;
                    string installID = analytics.ReadInstallID(out syncErrorMessage);
                    if (!string.IsNullOrEmpty(installID))
                    {
                        analytics.RemoveInstall(installID, out syncErrorMessage);
                    }
                }
                catch
                {
                }
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Asks the server for a property of the license and parses it with Convert.ToBoolean,
        /// which accepts "True" or "False" in any case. True selects the admin key and false
        /// selects the communication key. An empty reply, a non-boolean string (which makes
        /// Convert.ToBoolean throw) or any other exception leaves defaultKey in place.
        /// </summary>
        internal string SelectEncryptionKey(string licenseKey, string sCookie, string wanIP, string defaultKey)
        {
            string encryptionKey = defaultKey;
            try
            {
                string errorMsg;
                string isOwnerStr = GetServerProperty(licenseKey, sCookie, wanIP, out errorMsg);
                if (!string.IsNullOrEmpty(isOwnerStr))
                {
                    if (Convert.ToBoolean(isOwnerStr))
                    {
                        encryptionKey = wsUtils.AdminEncryptionKey;
                    }
                    else
                    {
                        encryptionKey = wsUtils.CommunicationEncryptionKey;
                    }
                }
            }
            catch
            {
            }
            return encryptionKey;
        }

        /// <summary>
        /// Returns true only when terminal-server limiting is on and more instances are running
        /// than NumberOfLicenses allows. For example, with a limit of 2, three instances give true
        /// and a message listing all three, while exactly two pass. errorMessage is empty whenever
        /// the result is false, and an exception is logged and counts as within the limit.
        /// </summary>
        private bool CheckTerminalServerLimit(out string errorMessage)
        {
            errorMessage = string.Empty;
            if (limitTerminalServerInstances)
            {
                try
                {
                    Hashtable processList;
                    int processCount = IsTerminalServer.GetNumberOfInstances(out processList);
                    if (processCount > NumberOfLicenses)
                    {
                        StringBuilder processListText = new StringBuilder();
                        // After the loop this holds the name from the last entry read, and that
                        // name is the one the message reports.
                        string processName = string.Empty;
                        try
                        {
                            // An entry that is not a ProcessInfo throws on the cast. The inner
                            // catch ends the listing early but keeps the over-limit result.
                            foreach (DictionaryEntry de in processList)
                            {
                                ProcessInfo pi = (ProcessInfo)de.Value;
                                processName = pi.ProcessName;
                                processListText.AppendFormat("ProcessName: {0}, User: {1}, ProcessID: {2}, SessionID: {3};\r\n", processName, pi.Account, pi.Pid, pi.SessionId);
                            }
                        }
                        catch { }
                        errorMessage = string.Format("You have exceeded the maximum number of allowed instances of {0}. Found {1} running instance(s) but the maximum is {2}.\r\nInstances: {3}", processName, processCount, NumberOfLicenses, processListText.ToString());
                        LogEvent((int)EventLogEntryType.Information, 100, THIS_MODULE, errorMessage);
                        return true; // exceeded the max
                    }
                }
                catch (Exception e)
                {
                    LogEvent((int)EventLogEntryType.Error, 110, THIS_MODULE, $"Exception in GetStatus. Ex: {e.Message}");
                }
            }
            return false;// did not exceed the max
        }

        /// <summary>
        /// Creates the element and appends it to parentNode, or to the document itself when
        /// parentNode is null, which makes it the root element. Because a document accepts only one
        /// root element, a second null-parent call throws. The handler then returns the created but
        /// detached node, or null if CreateElement itself failed.
        /// </summary>
        private static XmlNode AppendXmlElement(XmlDocument xmlDoc, XmlNode parentNode, string elementName)
        {
            XmlNode node = null;
            try
            {
                node = xmlDoc.CreateElement(elementName);
                if (parentNode == null)
                {
                    xmlDoc.AppendChild(node);
                }
                else
                {
                    parentNode.AppendChild(node);
                }
            }
            catch (Exception)
            {
                //intentionally blank
            }
            return node;
        }

        /// <summary>
        /// Same as the four-argument overload, but leaves out the inner exception text.
        /// </summary>
        protected string ConstructErrorResponse(string message, System.Net.WebException ex, string webServiceUrl)
        {
            return ConstructErrorResponse(message, ex, webServiceUrl, false);
        }

        /// <summary>
        /// Builds a root element holding error, errorCode and, when ex is given, statusCode. The
        /// error text is assembled in order: message, ex.Message, " - ", status, " - ", optionally
        /// the inner exception followed by " - ", and then the URL. For example, "Cannot reach
        /// server. " with "timed out", status Timeout and URL srv gives "Cannot reach server. timed
        /// out - Timeout - URL: srv".
        /// </summary>
        protected string ConstructErrorResponse(string message, System.Net.WebException ex, string webServiceUrl, bool includeInnerException)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode root = AppendXmlElement(xmlDoc, null, "ZenvoTor");
            XmlNode resultInfo = QlmLicense.AppendXmlElement(xmlDoc, root, "error");
            // Each message piece passes through StripInvalidXmlCharacters before it is joined, but
            // the URL is appended without it. InnerText escapes markup characters when the XML is
            // written out.
            string sFindings = StripInvalidXmlCharacters(message);
            if (ex != null)
            {
                sFindings += StripInvalidXmlCharacters(ex.Message);
                sFindings += " - ";
                sFindings += StripInvalidXmlCharacters(ex.Status.ToString());
                sFindings += " - ";
                if (includeInnerException && (ex.InnerException != null))
                {
                    sFindings += StripInvalidXmlCharacters(ex.InnerException.ToString());
                    sFindings += " - ";
                }
            }

            sFindings += string.Format("URL: {0}", webServiceUrl);

            resultInfo.InnerText = sFindings;

            XmlNode errorCodeNode = QlmLicense.AppendXmlElement(xmlDoc, root, "errorCode");
            // This builder always reports error code 100, whatever the exception was.
            int serverErrorCode = 100;
            errorCodeNode.InnerText = serverErrorCode.ToString();

            if (ex != null)
            {
                XmlNode statusCodeNode = QlmLicense.AppendXmlElement(xmlDoc, root, "statusCode");
                // Holds the WebExceptionStatus member name, such as "Timeout".
                statusCodeNode.InnerText = ex.Status.ToString();
            }

            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Uses the ConnectionToServer_Error code, so callers do not need to pick one.
        /// </summary>
        internal static string BuildErrorXml(string message, System.Exception ex, string webServiceUrl)
        {
            return BuildErrorXmlWithCode(message, ex, webServiceUrl, EServerErrorCode.ConnectionToServer_Error);
        }

        /// <summary>
        /// Produces the same root/error/errorCode layout as ConstructErrorResponse, but takes any
        /// exception type and adds no status code. Enum.ToString writes the member name, not its
        /// number, into errorCode.
        /// </summary>
        internal static string BuildErrorXmlWithCode(string message, System.Exception ex, string webServiceUrl, EServerErrorCode serverErrorCode)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode root = QlmLicense.AppendXmlElement(xmlDoc, null, "ZenvoTor");
            XmlNode resultInfo = QlmLicense.AppendXmlElement(xmlDoc, root, "error");
            string sFindings = StripInvalidXmlCharacters(message);
            if (ex != null)
            {
                sFindings += StripInvalidXmlCharacters(ex.Message);
                sFindings += " - ";
            }

            sFindings += string.Format("URL: {0}", webServiceUrl);

            resultInfo.InnerText = sFindings;

            XmlNode errorCodeNode = QlmLicense.AppendXmlElement(xmlDoc, root, "errorCode");
            errorCodeNode.InnerText = serverErrorCode.ToString();

            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Builds the result XML as raw text rather than through XmlDocument. The result element
        /// holds the stripped message, then the line break added by AppendLine, then the exception
        /// message if there is one. For example, "OK" with no exception gives a result element
        /// containing "OK" followed by a newline. The 128 is only the starting capacity of the
        /// builder.
        /// </summary>
        internal static string BuildResultXml(string message, System.Exception ex)
        {
            StringBuilder sb = new StringBuilder(128);
            sb.Append("<?xml version='1.0' encoding='UTF-8'?>");
            sb.Append("<ZenvoTor><result>");
            string sFindings = StripInvalidXmlCharacters(message);
            sb.AppendLine(sFindings);
            if (ex != null)
            {
                string sException = StripInvalidXmlCharacters(ex.Message);
                sb.Append(sException);
            }
            sb.Append("</result></ZenvoTor>");
            return sb.ToString();
        }

        private IntPtr ZeroHandle => IntPtr.Zero;

        private void EnsureWindowsPlatform(bool debug, bool copyNetKeys, bool verifyTrust, bool terminalServerLimitEnforcement)
        {
            OperatingSystem.IsWindows();
        }

        /// <summary>
        /// Besides locating the log file, this sets up FEATURES, the license manager and the
        /// protocol type. On Windows, the LogFile value under HKCU takes priority over the one
        /// under HKLM. Exceptions are swallowed, so a failure partway through leaves the later
        /// fields unset.
        /// </summary>
        private void InitializeLogFile()
        {
            // Each entry is one bit, 1 shifted left by 0 through 7, so features can be combined
            // with bitwise OR.
            FEATURES = new int[8] { 1, 2, 4, 8, 16, 32, 64, 128 };
            try
            {
                this.netLicenseMgr = new MelleVio.LicenceManager();
                this.CommunicationProtocolType = 0;
                if (OperatingSystem.IsWindows())
                {
                    string s = IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.CurrentUser, "Software\\Bratelor", "LogFile");
                    if (!string.IsNullOrEmpty(s))
                    {
                        this.LogFile = s;
                    }
                    else
                    {
                        s = IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.LocalMachine, "Software\\Bratelor", "LogFile");
                        if (!string.IsNullOrEmpty(s))
                        {
                            this.LogFile = s;
                        }
                    }
                    // At this point s holds the HKCU value if one was set, and otherwise the HKLM
                    // value, so the derived path follows whichever source won.
                    if (!string.IsNullOrEmpty(s))
                    {
                        string ext = System.IO.Path.GetExtension(s);
                        // Inserts ".qlmlicenselib" before the extension; for example,
                        // "C:\logs\app.log" becomes "C:\logs\app.qlmlicenselib.log".
                        qlmLogFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(s), System.IO.Path.GetFileNameWithoutExtension(s)) + ".qlmlicenselib" + ext;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Monitors offline period and performs actions on top of the licensing.
        /// </summary>
        public void QlmTimerEvent(Object stateInfo)
        {
            // Records whether this call skipped because another call was running. The finally
            // block then leaves inTimerCallback alone, so a skipped call cannot release a flag
            // that the running call still holds.
            bool timerReentrancy = false;
            try
            {
                LogEvent((int)EventLogEntryType.Information, 570, THIS_MODULE, $"QlmTimerEvent - QLM Timer kicked in. MaxDaysOffline: {MaxDaysOffline}. OfflinePeriodExceededAction: {OfflinePeriodExceededAction}. Frequency: {QlmTimerFrequency}");

                if (inTimerCallback)
                {
                    // Another thread is currently executing the callback.
                    // Skip this cycle to prevent overlapping re-entrant anti-tamper
                    // checks and activation timer calls when the callback takes
                    // longer than the execution interval.
                    timerReentrancy = true;
                    LogEvent((int)EventLogEntryType.Information, 590, THIS_MODULE, $"QlmTimerEvent - Skipping timer because we're still processing the previous one.");
                    return;
                }

                // From here on, every early return and every exception still passes through
                // finally, which clears the flag this call has set.
                inTimerCallback = true;

                string activationKey = string.Empty;
                string computerKey = string.Empty;
                if (ValidateOnServer)
                {
                    ReadKeys(ref activationKey, ref computerKey);
                    if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
                    {
                        LogEvent((int)EventLogEntryType.Error, 575, THIS_MODULE, $"QlmTimerEvent - QLM Timer exited because no license keys were found.");
                        return;
                    }
                    // Without a computer ID the computer key cannot be checked on the server, so
                    // it is dropped and only the activation key is validated.
                    if (!string.IsNullOrEmpty(computerKey))
                    {
                        if (string.IsNullOrEmpty(computerID))
                        {
                            computerKey = string.Empty;
                            LogEvent((int)EventLogEntryType.Warning, 760, THIS_MODULE, $"QlmTimerEvent - The ComputerID is empty. ValidateLicenseOnServer will just validate the ActivationKey. A local license validation using ValidateLicenseEx was probably not performed.");
                        }
                    }
                    // A result of -1 skips the server check for this cycle, as does the DoNothing
                    // action.
                    if (GetMaxDaysOfflineAllowed(activationKey, computerKey) != -1)
                    {
                        if (OfflinePeriodExceededAction != EOfflinePeriodExceededAction.DoNothing)
                        {
                            EServerErrorCode serverErrorCode;
                            String errorMessage;
                            if (!ValidateLicenseOnServer(string.Empty, activationKey, computerKey, computerID, out serverErrorCode, out errorMessage))
                            {
                                LogEvent((int)EventLogEntryType.Warning, 580, THIS_MODULE, $"QlmTimerEvent - ValidateOnServer failed. Performing action: {OfflinePeriodExceededAction}");
                                if (offlinePeriodExceededAction == 0)
                                {
                                    LogEvent((int)EventLogEntryType.Warning, 581, THIS_MODULE, $"QlmTimerEvent - Exiting app.");
                                    // Environment.Exit ends the whole process with exit code 4,
                                    // not only the timer thread.
                                    System.Environment.Exit(4);
                                }
                                else if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ThrowException)
                                {
                                    LogEvent((int)EventLogEntryType.Warning, 582, THIS_MODULE, $"QlmTimerEvent - Throwing exception.");
                                    // This exception is caught by the handler below and written to
                                    // the console, so it never leaves QlmTimerEvent.
                                    throw new Exception(errorMessage);
                                }
                                else if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.FireEvent)
                                {
                                    LogEvent((int)EventLogEntryType.Information, 583, THIS_MODULE, $"QlmTimerEvent - Firing event.");
                                    OfflinePeriodExceeded_EventArgs ea = new OfflinePeriodExceeded_EventArgs();
                                    ea.ErrorMessage = errorMessage;
                                    ea.ErrorCode = serverErrorCode;
                                    ea.OfflinePeriod = GetDaysOffline();
                                    // The event takes priority. The ref-style callback runs only
                                    // when no event handlers are attached, and any replacement
                                    // args object it assigns is not read afterwards.
                                    if (OfflinePeriodExceeded_Event != null)
                                    {
                                        OfflinePeriodExceeded_Event(this, ea);
                                    }
                                    else if (offlinePeriodExceededCallack != null)
                                    {
                                        IOfflinePeriodExceeded_EventArgs iea = ea;
                                        offlinePeriodExceededCallack(ref iea);
                                    }
                                }
                            }
                            else
                            {
                                LogEvent((int)EventLogEntryType.Information, 571, THIS_MODULE, $"QlmTimerEvent - ValidateLicenseOnServer returned true.");
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                if (!timerReentrancy)
                {
                    inTimerCallback = false;
                }
            }
        }

        /// <summary>
        /// The first matching flag wins, checked in this order: product, version, machine, needs
        /// activation, demo, date tampered, invalid key, exceeded instances. In the demo case, an
        /// expired license gets either the duration message or the expiry-date message, a live one
        /// gets the evaluation warning with DaysLeft, and the date-tampered message replaces either
        /// of them.
        /// </summary>
        public string GetErrorMessage(string licenseKey, int status)
        {
            string errorMsg = string.Empty;
            if (HasFlag(status, (int)(ELicenseStatus.EKeyProductInvalid)))
            {
                errorMsg = string.Format(Resources.ResLicenseProductInvalid, licenseKey);
            }
            else if (HasFlag(status, (int)(ELicenseStatus.EKeyVersionInvalid)))
            {
                errorMsg = string.Format(Resources.ResLicenseVersionInvalid, licenseKey);
            }
            else if (HasFlag(status, (int)(ELicenseStatus.EKeyMachineInvalid)))
            {
                errorMsg = string.Format(Resources.ResMachineInvalid, licenseKey);
            }
            else if (HasFlag(status, (int)(ELicenseStatus.EKeyNeedsActivation)))
            {
                errorMsg = string.Format(Resources.ResNeedActivation, licenseKey);
            }
            else if (HasFlag(status, (int)(ELicenseStatus.EKeyDemo)))
            {
                if (HasFlag(status, (int)(ELicenseStatus.EKeyExpired)))
                {
                    // When Duration is not -1 and the expiry date is unset or not yet reached by
                    // the manager's clock, the duration is what ran out, so the duration message
                    // is chosen; otherwise the expiry-date message is.
                    if (Duration != -1 && (IsUnsetExpiry(ExpiryDate) || netLicenseMgr.DateTimeNow <= ExpiryDate))
                    {
                        // For example, a Duration of 30 with DaysLeft 0 gives addOns 30.
                        int addOns = this.Duration - this.DaysLeft;
                        errorMsg = string.Format(Resources.ResLicenseDurationExpired, this.Duration, this.productName, addOns);
                    }
                    else
                    {
                        errorMsg = string.Format(Resources.ResLicenseDateExpired, ExpiryDate.ToShortDateString());
                    }
                }
                else
                {
                    errorMsg = string.Format(Resources.ResEvalWarning, this.productName, this.DaysLeft);
                }
                if (HasFlag(status, (int)(ELicenseStatus.EDateTampered)))
                {
                    errorMsg = string.Format(Resources.ResDateTampered, productName, productName);
                }
            }
            else if (HasFlag(status, (int)(ELicenseStatus.EDateTampered)))
            {
                errorMsg = string.Format(Resources.ResDateTampered, productName, productName);
            }
            else if (HasFlag(status, (int)(ELicenseStatus.EKeyInvalid)))
            {
                errorMsg = string.Format(Resources.ResLicenseKeyInvalid, licenseKey);
            }
            else if (HasFlag(status, (int)(ELicenseStatus.EKeyExceededAllowedInstances)))
            {
                errorMsg = string.Format(Resources.ResLicenseKeyExceededAllowedInstances, productName, NumberOfLicenses, productName);
            }
            return errorMsg;
        }

        /// <summary>
        /// Lower-cases the entry assembly's file name and checks whether it contains any name from
        /// a fixed list. With no entry assembly or an empty location, s stays empty and the result
        /// is false. Because Contains matches substrings, a longer file name that embeds a listed
        /// name also matches.
        /// </summary>
        private bool IsKnownLicenseHost()
        {

            string s = string.Empty;

            Assembly assembly = Assembly.GetEntryAssembly();

            if (assembly != null && assembly.Location != null)
            {
                s = Path.GetFileName(assembly.Location);

                s = s.ToLower();
            }

            // The leading false lets every name sit on its own line starting with ||, and it does
            // not change the result.
            if (false
                || s.Contains("quicklicensemgr.exe")
                || s.Contains("quickl~1.exe")
                || s.Contains("garmefen.exe")
                || s.Contains("qlmsys~1.exe")
                || s.Contains("plugandbrowse.exe")
                || s.Contains("plugan~1.exe")
                || s.Contains("pbsystray.exe")
                || s.Contains("pbsyst~1.exe")
                || s.Contains("pbcmd.exe")
                || s.Contains("visualmc.exe")
                )
                return true;


            return false;
        }

        protected void DisplayNagDialog()
        {
        }

        /// <summary>
        /// Always returns false on iOS, Android and Linux. On Windows the native and remote checks
        /// also run, and the managed Debugger.IsAttached check runs everywhere else. The remote
        /// result is only logged and is not part of the return value. A match in the allowed-IDE
        /// list overrides every other check; otherwise the result is true for a native or managed
        /// debugger, or when running inside a listed IDE process.
        /// </summary>
        private bool IsDebuggerAttached()
        {
            if (OperatingSystem.IsIOS() || OperatingSystem.IsAndroid() || OperatingSystem.IsLinux())
            {
                return false;
            }

            bool nativeDebuggerPresent = false;
            if (OperatingSystem.IsWindows())
            {
                nativeDebuggerPresent = IsDebuggerPresent();
            }
            bool managedDebuggerPresent = System.Diagnostics.Debugger.IsAttached;
            System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            bool isRemoteDebuggerPresent = false;
            if (OperatingSystem.IsWindows())
            {
                CheckRemoteDebuggerPresent(currentProcess.Handle, ref isRemoteDebuggerPresent);
            }

            LogEvent((int)EventLogEntryType.Information, 435, THIS_MODULE, $"Checking attached debuggers. Native: {nativeDebuggerPresent}, Managed: {managedDebuggerPresent}, Remote: {isRemoteDebuggerPresent}");

            if (IsRunningInAllowedIde() == true)
            {
                return false; // if it's an allowed IDE then ignore the above debugger checks
            }

            return (nativeDebuggerPresent || managedDebuggerPresent || IsRunningInIde());
        }

        /// <summary>
        /// Compares the main module's file name, case-insensitively, against IDE_ENVIRONMENTS.
        /// Reading MainModule can throw, and any exception results in false.
        /// </summary>
        private bool IsRunningInIde()
        {
            try
            {
                System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                if (currentProcess != null)
                {
                    string currentProcessName = currentProcess.MainModule.ModuleName;
                    foreach (string s in this.IDE_ENVIRONMENTS)
                    {
                        if (string.Compare(s, currentProcessName, true) == 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
                //intentionally left blank
            }
            return false;
        }

        /// <summary>
        /// Same matching as IsRunningInIde but against ALLLOWED_IDE_ENVIRONMENTS, logging the
        /// process name and any match. An exception results in false, so the debugger checks are
        /// then not overridden.
        /// </summary>
        private bool IsRunningInAllowedIde()
        {
            try
            {
                System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                if (currentProcess != null)
                {
                    string currentProcessName = currentProcess.MainModule.ModuleName;
                    LogEvent((int)EventLogEntryType.Information, 525, THIS_MODULE, $"Current process is {currentProcessName}");
                    foreach (string s in this.ALLLOWED_IDE_ENVIRONMENTS)
                    {
                        if (string.Compare(s, currentProcessName, true) == 0)
                        {
                            LogEvent((int)EventLogEntryType.Information, 530, THIS_MODULE, $"Running in allowed IDE {s}");
                            return true;
                        }
                    }
                }
            }
            catch
            {
                //intentionally left blank
            }
            return false;
        }

        /// <summary>
        /// The license check runs only when IsDebuggerAttached reports true, and a failed
        /// validation throws QlmExceptionDebugger carrying its message.
        /// </summary>
        private void ThrowIfDebuggerAttached()
        {
            if (IsDebuggerAttached() == true)
            {
                string errorMessage = string.Empty;
                QLM.Internal.LicenseCheck lc = new QLM.Internal.LicenseCheck();
                if (lc.ValidateLicense(ref errorMessage) == false)
                {
                    throw new QlmExceptionDebugger(errorMessage);
                }
            }
        }
        /// <summary>
        /// Calls the validator in throwing mode. Every failing path then throws, so the ignored
        /// return value loses nothing.
        /// </summary>
        internal void CheckProfessionalApi(string webServiceUrl)
        {
            string errorMessage;
            ValidateProfessionalApiDebugger(webServiceUrl, true, out errorMessage);
        }
        /// <summary>
        /// Returns true with an empty errorMessage when no debugger is attached. With a debugger
        /// and no sdkLicense, the machine's license must validate and include the base edition; in
        /// non-throwing mode a failure returns false with errorMessage set. When sdkLicense is set,
        /// ValidateSdkLicenseDebugger decides instead, and it throws on failure regardless of
        /// throwException.
        /// </summary>
        internal bool ValidateProfessionalApiDebugger(string webServiceUrl, bool throwException, out string errorMessage)
        {
            bool bSuccess = true;
            errorMessage = string.Empty;
            if (IsDebuggerAttached() == true)
            {
                QLM.Internal.LicenseCheck lc = new QLM.Internal.LicenseCheck();
                if (string.IsNullOrEmpty(sdkLicense) == true)
                {
                    if (lc.ValidateLicense(ref errorMessage) == true)
                    {
                        bSuccess = lc.HasBaseEdition();
                        if (!bSuccess)
                        {
                            // The += keeps any text that ValidateLicense already placed in
                            // errorMessage in front of this explanation.
                            errorMessage += string.Format("Your license key {0} does not allow you to call the QLM Professional API from a debugger. ComputerID: {1}", lc.ValidatedKey, QLM.Internal.LicenseCheck.GetComputerID());
                            LogEvent((int)EventLogEntryType.Error, 440, THIS_MODULE, errorMessage);

                            if (throwException)
                            {
                                throw new QlmExceptionDebugger(errorMessage);
                            }
                            else
                            {
                                // will serialize server error msg in xml format
                                ConstructErrorResponse(errorMessage, null, webServiceUrl);
                            }
                        }
                        else
                        {
                            LogEvent((int)EventLogEntryType.Information, 445, THIS_MODULE, $"QLM Pro features are enabled.");
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(lc.ValidatedKey))
                        {
                            errorMessage = string.Format("No license key was found on your system. To use the QLM Professional API from a debugger, you need to activate a QLM Professional license on this system.");
                        }
                        else
                        {
                            errorMessage = string.Format("Your license key {0} does not allow you to call the QLM Professional API from a debugger. ComputerID: {1}, Error: {2}", lc.ValidatedKey, QLM.Internal.LicenseCheck.GetComputerID(), errorMessage);
                        }
                        LogEvent((int)EventLogEntryType.Error, 450, THIS_MODULE, errorMessage);
                        bSuccess = false;

                        if (throwException)
                        {
                            throw new QlmExceptionDebugger(errorMessage);
                        }
                        else
                        {
                            // will serialize server error msg in xml format
                            ConstructErrorResponse(errorMessage, null, webServiceUrl);
                        }
                    }
                }
                else
                {
                    ValidateSdkLicenseDebugger(lc, ref errorMessage);
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// The SDK license is accepted if ValidateLicense succeeds or reports isNetFunctionRes, and
        /// then HasFeatureFlag8 makes the final decision. A refusal always throws, with the logged
        /// text and the user-facing text both carrying any message from validation.
        /// </summary>
        private void ValidateSdkLicenseDebugger(QLM.Internal.LicenseCheck lc, ref string errorMessage)
        {
            bool bRetVal = false;
            bool isNetFunctionRes;
            if (lc.ValidateLicense(sdkLicense, out isNetFunctionRes, ref errorMessage) || isNetFunctionRes)
            {
                bRetVal = lc.HasFeatureFlag8();
            }
            if (bRetVal == false)
            {
                string logErrorMsg = string.Format("Your SDK license key does not allow you to call the QLM API from a debugger.");
                string userErrorMsg = string.Format($"Your SDK license key does not allow you to call the QLM API from a debugger.");
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    userErrorMsg += errorMessage;
                    logErrorMsg += errorMessage;
                }
                LogEvent((int)EventLogEntryType.Error, 165, THIS_MODULE, logErrorMsg);
                throw new QlmExceptionDebugger(userErrorMsg);
            }
        }
        /// <summary>
        /// Calls the Enterprise validator in throwing mode, mirroring CheckProfessionalApi.
        /// </summary>
        internal void CheckEnterpriseApi(string webServiceUrl)
        {
            string errorMessage;
            ValidateEnterpriseApiDebugger(webServiceUrl, true, out errorMessage);
        }

        /// <summary>
        /// Has the same structure and outcomes as ValidateProfessionalApiDebugger, except that the
        /// license must include the Enterprise edition and the log event IDs are different.
        /// </summary>
        internal bool ValidateEnterpriseApiDebugger(string webServiceUrl, bool throwException, out string errorMessage)
        {
            bool bSuccess = true;
            errorMessage = string.Empty;
            if (IsDebuggerAttached() == true)
            {
                QLM.Internal.LicenseCheck lc = new QLM.Internal.LicenseCheck();
                if (string.IsNullOrEmpty(sdkLicense) == true)
                {
                    if (lc.ValidateLicense(ref errorMessage) == true)
                    {
                        bSuccess = lc.HasEnterpriseEdition();
                        if (!bSuccess)
                        {
                            errorMessage += string.Format("Your license key {0} does not allow you to call the QLM Enterprise API from a debugger. ComputerID: {1}", lc.ValidatedKey, QLM.Internal.LicenseCheck.GetComputerID());
                            LogEvent((int)EventLogEntryType.Error, 505, THIS_MODULE, errorMessage);

                            if (throwException)
                            {
                                throw new QlmExceptionDebugger(errorMessage);
                            }
                            else
                            {
                                // will serialize server error msg in xml format
                                ConstructErrorResponse(errorMessage, null, webServiceUrl);
                            }
                        }
                        else
                        {
                            LogEvent((int)EventLogEntryType.Information, 510, THIS_MODULE, $"QLM Enterprise features are enabled.");
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(lc.ValidatedKey))
                        {
                            errorMessage = string.Format("No license key was found on your system. To use the QLM Enterprise API from a debugger, you need to activate a QLM Enterprise license on this system.");
                        }
                        else
                        {
                            errorMessage = string.Format("Your license key {0} does not allow you to call the QLM Enterprise API from a debugger. ComputerID: {1}, Error: {2}", lc.ValidatedKey, QLM.Internal.LicenseCheck.GetComputerID(), errorMessage);
                        }
                        LogEvent((int)EventLogEntryType.Error, 515, THIS_MODULE, errorMessage);
                        bSuccess = false;

                        if (throwException)
                        {
                            throw new QlmExceptionDebugger(errorMessage);
                        }
                        else
                        {
                            // will serialize server error msg in xml format
                            ConstructErrorResponse(errorMessage, null, webServiceUrl);
                        }
                    }
                }
                else
                {
                    ValidateSdkLicenseDebugger(lc, ref errorMessage);
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Use ValidateFile instead.
        /// </summary>
        public bool ValidateIntegrity(ref string errorMsg)
        {
            // Returns exactly what ValidateFile returns and sets errorMsg the same way.
            return ValidateFile(ref errorMsg);
        }

        /// <summary>
        /// Runs FileTrustVerifier only on Windows with verifyTrust set, and checks the file of the
        /// assembly that contains this code, not the host program. An empty assembly location,
        /// another platform or verifyTrust turned off all give true without any check.
        /// </summary>
        public bool ValidateFile(ref string errorMsg)
        {
            bool ret = false;
            bool isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
            if (verifyTrust && isWindows)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                if (assembly != null && !string.IsNullOrEmpty(assembly.Location))
                {
                    LogEvent((int)EventLogEntryType.Information, 655, THIS_MODULE, $"ValidateFile - Verifying Trust: {assembly.Location}.");
                    ret = FileTrustVerifier.Verify(assembly.Location, verifyTrust, ref errorMsg);
                }
                else
                {
                    LogEvent((int)EventLogEntryType.Information, 650, THIS_MODULE, $"ValidateFile - Skipping trust verification because assembly is null.");
                    ret = true;
                }
            }
            else
            {
                LogEvent((int)EventLogEntryType.Information, 645, THIS_MODULE, $"ValidateFile - Skipping trust verification.");
                ret = true;
            }
            return ret;
        }

        public uint ValidateFile(string file, string password)
        {
            return 0;
        }

        /// <summary>
        /// Returns true when either value's bits all fall within the other's. For example, status
        /// 0b0110 with flag 0b0010 gives 0b0010, which equals the flag; status 0b0010 with flag
        /// 0b0110 gives 0b0010, which equals the status.
        /// </summary>
        internal static bool HasFlag(int lhs, int rhs)
        {
            if (((lhs & rhs) == lhs) ||
                ((lhs & rhs) == rhs))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Treats DateTime.MinValue, and any date at or before dtMin, as an expiry that was never
        /// set.
        /// </summary>
        private bool IsUnsetExpiry(DateTime dt)
        {
            if (dt == DateTime.MinValue)
                return true;
            if (dt <= dtMin)
                return true;
            return false;
        }

        /// <summary>
        /// A null or empty URL falls back to DefaultWebServiceUrl. When simulateNoConnectivity is
        /// on, it throws WebException whatever URL is passed; in CheckOutForOfflineUsage that
        /// happens only on the UseNetCoreServer branch, where the catch turns it into error XML.
        /// </summary>
        protected string GetWebServiceUrl(string webServiceUrl)
        {
            string url = DefaultWebServiceUrl;
            if (!string.IsNullOrEmpty(webServiceUrl))
            {
                url = webServiceUrl;
            }
            if(this.simulateNoConnectivity)
            {
                throw new System.Net.WebException("Failed to connect to the License Server - Connectivity Failure Simulation Mode is ON.");
            }
            return url;
        }

        /// <summary>
        /// For example, ("2", "8") gives "2:8;", and the trailing semicolon lets several results be
        /// concatenated into one string.
        /// </summary>
        public static string BuildFeatureString(string featureSet, string featureID)
        {
            return featureSet + ":" + featureID + ";";
        }

        /// <summary>
        /// Static, so static builders and instance methods can share it. The int event type is cast
        /// back to EventLogEntryType before being passed to VelsaTo.QlmLogEvent.
        /// </summary>
        public static void LogEvent(int eType, int eventID, string module, string msg)
        {
            VelsaTo.QlmLogEvent.LogEvent((EventLogEntryType)eType, eventID, module, msg);
        }
        #endregion
    }
}

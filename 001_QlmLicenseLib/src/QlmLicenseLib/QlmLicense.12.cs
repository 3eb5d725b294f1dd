using VelsaTo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Xml;
using MelleVio;
using Microsoft.Win32;
using VelsaTo;
using System.Runtime.InteropServices;
using System.Net.Http;
using System.Threading;
using System.Runtime.Versioning;


namespace QlmLicenseLib
{
    /// <summary>
    /// Quick License Manager<br/>
    /// This object implements the QlmLicense control.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Gets the processes running the same executable.
        /// </summary>
        /// <param></param>
        public virtual Process[] GetRunningInstances()
        {
            // Returns null when no process matches, and a one-element array holding null if
            // enumeration throws.
            Process[] runningInstances = new Process[1];

            try

            {
                // Matching uses the file name of argument 0 without its extension, compared to
                // each ProcessName case-insensitively. The current process is included in the
                // result.
                string exePath = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
                exePath = Path.GetFileNameWithoutExtension(exePath);
                List<Process> instances = new List<Process>();

                foreach (Process clsProcess in Process.GetProcesses())
                {
                    if (string.Compare(clsProcess.ProcessName, exePath, true) == 0)
                        instances.Add(clsProcess);
                }
                if (instances.Count > 0)
                {
                    Array.Resize(ref runningInstances, instances.Count);
                    runningInstances = instances.ToArray();
                }
                else
                {
                    runningInstances = null;
                }
            }
            catch (Exception ex)
            {
                LogEvent((int)VelsaTo.EventLogEntryType.Error, 681, THIS_MODULE, string.Format("Error in GetRunningInstances: {0}", ex.Message));
            }

            return runningInstances;
        }

        /// <summary>Determines if a given ELicenseType is an "Activation" License.</summary>
        /// <param name="licenseType">The ELicenseType to test for.</param>
        /// <returns>True if it is Activation License, otherwise False.</returns>
        public bool IsActivationLicense(ELicenseType licenseType)
        {
            return IsAnActivationLicense(licenseType);
        }

        /// <summary>Determines if a given ELicenseType is an "Generic" License.</summary>
        /// <param name="licenseType">The ELicenseType to test for.</param>
        /// <returns>True if it is a Generic License, otherwise False.</returns>
        public bool IsGenericLicense(ELicenseType licenseType)
        {
            if ((licenseType == ELicenseType.PermanentGeneric) ||
                (licenseType == ELicenseType.PermanentGeneric) ||
                (licenseType == ELicenseType.Trial) ||
                (licenseType == ELicenseType.Trial))
                return true;
            return false;
        }

        /// <summary>Determines if a given ELicenseType is an "Activation" License.</summary>
        /// <param name="licenseType">The ELicenseType to test for.</param>
        /// <returns>True if it is Activation License, otherwise False.</returns>
        public static bool IsAnActivationLicense(ELicenseType licenseType)
        {
            if (
                (licenseType == ELicenseType.Activation) ||
                (licenseType == ELicenseType.SubscriptionActivation) ||
                (licenseType == ELicenseType.TrialActivation) ||
                (licenseType == ELicenseType.PermanentFloatingActivation) ||
                (licenseType == ELicenseType.TrialFloatingActivation) ||
                (licenseType == ELicenseType.SubscriptionFloatingActivation) ||
                (licenseType == ELicenseType.PermanentCloudActivation) ||
                (licenseType == ELicenseType.TrialCloudActivation) ||
                (licenseType == ELicenseType.SubscriptionCloudActivation)
                )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks out the supplied Activation Key on the license server for offline usage until the given date.
        /// Throws exception on error condition.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey"></param>
        /// <param name="offlineExpiryDate"></param>
        /// <returns>true</returns>
        public bool CheckOutForOfflineUsage(string webServiceUrl, string activationKey, string computerID,
            System.DateTime offlineExpiryDate, out string errorMessage)
        {
            string response = string.Empty;
            errorMessage = string.Empty;
            bool retVal = false;
            ILicenseInfo licenseInfo;

            try
            {
                // EnsureEnterpriseApiAllowed throws when a debugger or IDE is detected without a
                // suitable developer license. The catch below handles only WebException, so that
                // exception reaches the caller.
                DisplayNagDialog();

                EnsureEnterpriseApiAllowed(webServiceUrl);
                // The key is encrypted with the communication key before either transport sends
                // it.
                string encActivationKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.CheckOutForOfflineUsage(this, GetWebServiceUrl(webServiceUrl), encActivationKey, computerID, offlineExpiryDate);
                }
                else
                {
                    //Default to NetFramework Server
                    var qlmClient = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    // Blocks on .Result. A failure surfaces as an AggregateException, which the
                    // WebException catch does not handle.
                    response = qlmClient.CheckOutForOfflineUsageAsync(
                        QlmWebServiceUtils.soapExtension,
                        encActivationKey,
                        computerID,
                        offlineExpiryDate
                        ).Result.response;
                }
            }
            catch (WebException wex)
            {
                // A connection failure is turned into an XML error reply, so ParseResults receives
                // the error text in the usual response format.
                response = ConstructErrorResponse(Resources.Labels.ServerCheckOutFail, wex, webServiceUrl);
            }

            licenseInfo = new LicenseInfo();

            // The return value is true only when the parsed response reports success. errorMessage
            // carries the server or connection error.
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Clears the validator's internal result stack.
        /// </summary>
        public void ClearValidationResults()
        {
            netLicenseMgr.ClearValidationResults();
        }

        /// <summary>
        /// Clears the stored Activation Key (& related) from all storage locations.
        /// </summary>
        public void DeleteAllKeys()
        {
            // Each storage location is selected in turn because DeleteKeys acts on the current
            // StoreKeysLocation. The finally block always restores the caller's setting. An
            // exception from one location skips the locations after it.
            EStoreKeysTo saveLocation = StoreKeysLocation;
            try
            {
                StoreKeysLocation = EStoreKeysTo.EFile;
                this.DeleteKeys();
                StoreKeysLocation = EStoreKeysTo.ERegistry;
                this.DeleteKeys();
                StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                this.DeleteKeys();
            }
            catch { }
            finally
            {
                StoreKeysLocation = saveLocation;
            }
        }

        public void DeleteComputerKeys()
        {
            // This follows the same pattern as DeleteAllKeys, but calls DeleteKeysEx with flags
            // that select only the computer keys.
            EStoreKeysTo saveLocation = StoreKeysLocation;
            string sRead = string.Empty;
            try
            {
                StoreKeysLocation = EStoreKeysTo.EFile;
                this.DeleteKeysEx(false, true, false, false, out sRead);
                StoreKeysLocation = EStoreKeysTo.ERegistry;
                this.DeleteKeysEx(false, true, false, false, out sRead);
                StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                this.DeleteKeysEx(false, true, false, false, out sRead);
            }
            catch { }
            finally
            {
                StoreKeysLocation = saveLocation;
            }
        }

        /// <summary>
        /// Publishes analytics to the actication server once the license has been validated.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        public void PublishAnalyticsToServer(string activationKey, string computerKey, string computerID, string customData1, string customData2, string customData3)
        {
            if (publishAnalytics)
            {
                try
                {
                    LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 225, THIS_MODULE, string.Format("PublishAnalyticsToServer ({0}, {1}, {2})", activationKey, computerKey, computerID));

                    QlmAnalytics qlmAnalytics = new QlmAnalytics(this);
                    string errorMessage;

                    //Check if install ID is present
                    string installID = qlmAnalytics.ReadInstallID(out errorMessage);
                    // Trial status is taken from the computer key when one exists, and otherwise
                    // from the activation key.
                    bool isTrial = IsLicenseKeyTrialLicense(!string.IsNullOrEmpty(computerKey) ? computerKey : activationKey);

                    LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 230, THIS_MODULE, string.Format("PublishAnalyticsToServer - installID: {0}", installID));
                    // With no stored install ID, a new install is registered and the ID returned
                    // by the server is persisted. Later calls update that same record.
                    if (string.IsNullOrEmpty(installID))
                    {
                        //Add new install to license server for analytics
                        LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 475, THIS_MODULE, "PublishAnalyticsToServer - Adding new installation.");
                        if (qlmAnalytics.AddInstallEx(this.ApplicationVersion,
                            qlmAnalytics.GetOperatingSystem(),
                            Environment.MachineName,
                            computerID,
                            activationKey,
                            computerKey,
                            isTrial,
                            this.ProductName,
                            this.MajorVersion,
                            this.MinorVersion,
                            customData1,
                            customData2,
                            customData3,
                            ref installID)) //The InstallID will be set to the new Install ID on the server
                        {
                            LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 485, THIS_MODULE, string.Format("PublishAnalyticsToServer - Add installation succeeded. New install id: {0}.", installID));
                            qlmAnalytics.WriteInstallID(installID, out errorMessage);
                        }
                        else
                        {
                            LogEvent((int)VelsaTo.EventLogEntryType.Error, 490, THIS_MODULE, string.Format("PublishAnalyticsToServer - Add installation failed. Error: {0}.", errorMessage));
                        }
                    }
                    else
                    {
                        //Update install to license server for analytics
                        LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 480, THIS_MODULE, string.Format("PublishAnalyticsToServer - Updating installation {0}.", installID));
                        if (qlmAnalytics.UpdateInstallEx(installID,
                                this.ApplicationVersion,
                                qlmAnalytics.GetOperatingSystem(),
                                Environment.MachineName,
                                computerID,
                                activationKey,
                                computerKey,
                                isTrial,
                                this.ProductName,
                                this.MajorVersion,
                                this.MinorVersion,
                                customData1,
                                customData2,
                                customData3))
                        {
                            LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 500, THIS_MODULE, string.Format("PublishAnalyticsToServer - Update installation succeeded for install id: {0}.", installID));
                        }
                        else
                        {
                            LogEvent((int)VelsaTo.EventLogEntryType.Error, 505, THIS_MODULE, "PublishAnalyticsToServer - Update installation failed.");
                        }
                    }
                }
                catch (Exception e)
                {
                    LogEvent((int)VelsaTo.EventLogEntryType.Error, 240, THIS_MODULE, string.Format("PublishAnalyticsToServer - Exception: {0}", e.Message));
                    // Errors are logged and swallowed, so analytics never interrupt license
                    // validation.
                    Console.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Unpublishes analytics.
        /// </summary>
        public void UnpublishAnalyticsFromServer()
        {
            if (publishAnalytics)
            {
                try
                {
                    QlmAnalytics qlmAnalytics = new QlmAnalytics(this);
                    string errorMessage;
                    //Check if install ID is present
                    string installID = qlmAnalytics.ReadInstallID(out errorMessage);
                    // The server is asked to remove the install only when a stored install ID
                    // exists. Errors are ignored.
                    if (!String.IsNullOrEmpty(installID))
                    {
                        //Remove install from license server for analytics
                        qlmAnalytics.RemoveInstall(installID, out errorMessage);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns the admin or communication encryption key, as selected by the server property.
        /// </summary>.
        internal string GetEncryptionKey(string licenseServerURL, string licenseKey, string computerId, string defaultValue)
        {
            string encKey = defaultValue;

            try
            {
                string errorMessage;
                string result = GetServerProperty(licenseServerURL, licenseKey, computerId, out errorMessage);

                // An empty server property keeps defaultValue. A value that is not "true" or
                // "false" makes Convert.ToBoolean throw, and the catch also keeps defaultValue.
                if (!string.IsNullOrEmpty(result))
                {
                    if (Convert.ToBoolean(result))
                    {
                        encKey = wsUtils.AdminEncryptionKey;
                    }
                    else
                    {
                        encKey = wsUtils.CommunicationEncryptionKey;
                    }
                }
            }
            catch { }

            return encKey;
        }

        private bool CheckTerminalServerInstances(out string errorMessage)
        {
            errorMessage = string.Empty;

            if (limitTerminalServerInstances)
            {
                try
                {
                    Hashtable procColl;
                    int count = IsTerminalServer.GetNumberOfInstances(out procColl);

                    // A count equal to NumberOfLicenses is still allowed. Only a count above it is
                    // reported.
                    if (count > NumberOfLicenses)
                    {
                        StringBuilder sb = new StringBuilder();
                        string procName = string.Empty;

                        try
                        {

                            foreach (DictionaryEntry de in procColl)
                            {
                                ProcessInfo pi = (ProcessInfo)de.Value;
                                procName = pi.ProcessName;
                                sb.AppendFormat("ProcessName: {0}, User: {1}, ProcessID: {2}, SessionID: {3};\r\n", procName, pi.Account, pi.Pid, pi.SessionId);
                            }
                        }
                        catch { }

                        // procName holds the name from the last entry listed. It stays empty if
                        // the listing failed.
                        errorMessage = string.Format("You have exceeded the maximum number of allowed instances of {0}. Found {1} running instance(s) but the maximum is {2}.\r\nInstances: {3}", procName, count, NumberOfLicenses, sb.ToString());
                        LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 100, THIS_MODULE, errorMessage);
                        // A return value of true means the instance limit was exceeded. The
                        // message explains why.
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    LogEvent((int)VelsaTo.EventLogEntryType.Error, 110, THIS_MODULE, string.Format("Exception in GetStatus. Ex: {0}", ex.Message));
                }
            }

            return false;
        }

        private static XmlNode AppendXmlElement(XmlDocument document, XmlNode rootNode, string nodeToAdd)
        {
            XmlNode retNode = null;

            try
            {
                retNode = document.CreateElement(nodeToAdd);

                // A null parent makes the new element the document root. It must be created before
                // any child elements.
                if (rootNode == null)
                    document.AppendChild(retNode);
                else
                    rootNode.AppendChild(retNode);
            }
            catch (Exception) { }

            // Returns null if element creation fails, for example on an invalid element name.
            return retNode;
        }

        /// <summary>
        /// Constructs the error repsonse XML snippet.
        /// </summary>.
        protected string ConstructErrorResponse(string message, WebException? ex, string webServiceUrl)
        {
            return ConstructErrorResponse(message, ex, webServiceUrl, false);
        }

        /// <summary>
        /// Constructs the error repsonse XML snippet.
        /// </summary>.
        protected string ConstructErrorResponse(string message, WebException? ex, string webServiceUrl, bool includeInnerException)
        {
            XmlDocument response = new XmlDocument();
            XmlNode root = AppendXmlElement(response, null, "ZenvoTor");
            XmlNode node = AppendXmlElement(response, root, "error");

            // Each piece is stripped of characters that XML cannot hold before it is joined into
            // the message. The URL is added without stripping.
            string errorMsg = StripInvalidXmlCharacters(message);

            if (ex != null)
            {
                errorMsg += StripInvalidXmlCharacters(ex.Message);
                errorMsg += " - ";
                errorMsg += StripInvalidXmlCharacters(ex.Status.ToString());
                errorMsg += " - ";

                if (includeInnerException && ex.InnerException != null)
                {
                    errorMsg += StripInvalidXmlCharacters(ex.InnerException.ToString());
                    errorMsg += " - ";
                }
            }

            errorMsg += string.Format("URL: {0}", webServiceUrl);

            node.InnerText = errorMsg;

            XmlNode error = AppendXmlElement(response, root, "errorCode");
            // A reply built here always carries error code 100. A statusCode element is added only
            // when a WebException is supplied.
            int serverError = 100;
            error.InnerText = serverError.ToString();

            if (ex != null)
            {
                XmlNode statusCode = AppendXmlElement(response, root, "statusCode");
                statusCode.InnerText = ex.Status.ToString();
            }

            return response.OuterXml;
        }

        /// <summary>
        /// Constructs the error repsonse XML snippet.
        /// </summary>.
        internal static string ConstructConnectionErrorResponse(string message, Exception ex, string webServiceUrl)
        {
            return ConstructErrorXml(message, ex, webServiceUrl, EServerErrorCode.ConnectionToServer_Error);
        }

        /// <summary>
        /// Constructs the error repsonse XML snippet.
        /// </summary>.
        internal static string ConstructErrorXml(string message, Exception ex, string webServiceUrl, EServerErrorCode errorCode)
        {
            XmlDocument response = new XmlDocument();
            XmlNode root = AppendXmlElement(response, null, "ZenvoTor");
            XmlNode node = AppendXmlElement(response, root, "error");

            string errorMsg = StripInvalidXmlCharacters(message);

            if (ex != null)
            {
                errorMsg += StripInvalidXmlCharacters(ex.Message);
                errorMsg += " - ";
            }

            errorMsg += string.Format("URL: {0}", webServiceUrl);

            node.InnerText = errorMsg;

            XmlNode error = AppendXmlElement(response, root, "errorCode");
            // The error code is written as the enum member name, not as its numeric value.
            error.InnerText = errorCode.ToString();

            return response.OuterXml;
        }

        internal static string ConstructResultXml(string message, Exception ex)
        {
            StringBuilder response = new StringBuilder(128);
            // This XML is built by string concatenation. The stripped text is inserted without
            // escaping markup characters such as < or &.
            response.Append("<?xml version='1.0' encoding='UTF-8'?>");
            response.Append("<ZenvoTor><result>");

            string encodedMsg = StripInvalidXmlCharacters(message);
            // AppendLine places a newline between the message and the exception text inside the
            // result element.
            response.AppendLine(encodedMsg);

            if (ex != null)
            {
                string errorMsg = StripInvalidXmlCharacters(ex.Message);
                response.Append(errorMsg);
            }

            response.Append("</result></ZenvoTor>");

            return response.ToString();
        }

        private nint ZeroHandle
        {
            get
            {
                return IntPtr.Zero;
            }
        }

        private void InitializeLicenseManager()
        {
            // Each feature is a single bit value, so the features can be combined and tested as
            // masks.
            FEATURES = new[]
            {
                1,    //Features.FEATURE1
                2,    //Features.FEATURE2
                4,    //Features.FEATURE3
                8,    //Features.FEATURE4
                16,   //Features.FEATURE5
                32,   //Features.FEATURE6
                64,   //Features.FEATURE7
                128   //Features.FEATURE8
            };

            try
            {
                netLicenseMgr = new LicenceManager();

                CommunicationProtocolType = 0;

                if (OperatingSystem.IsWindows())
                {
                    // A LogFile value under HKCU takes precedence over HKLM. The library's own log
                    // sits next to it; for example, C:\logs\app.log gives
                    // C:\logs\app.qlmlicenselib.log.
                    string s = IsRegistryKey.GetStringValue(Registry.CurrentUser, @"Software\Bratelor", "LogFile");
                    if (!string.IsNullOrEmpty(s))
                    {
                        LogFile = s;
                    }
                    else
                    {
                        s = IsRegistryKey.GetStringValue(Registry.LocalMachine, @"Software\Bratelor", "LogFile");
                        if (!string.IsNullOrEmpty(s))
                        {
                            LogFile = s;
                        }
                    }

                    if (!string.IsNullOrEmpty(s))
                    {
                        string ext = Path.GetExtension(s);
                        qlmLogFile = Path.Combine(Path.GetDirectoryName(s), Path.GetFileNameWithoutExtension(s)) + ".qlmlicenselib" + ext;
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Called periodically by the offline period check timer to validate the stored license on the server.
        /// </summary>
        /// <param name="stateInfo">The timer state.</param>
        public void QlmTimerEvent(object stateInfo)
        {
            bool previousInTimerCallback = false;

            try
            {
                LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 570, THIS_MODULE, string.Format("QlmTimerEvent - QLM Timer kicked in. MaxDaysOffline: {0}. OfflinePeriodExceededAction: {1}. Frequency: {2}", MaxDaysOffline, OfflinePeriodExceededAction, QlmTimerFrequency));

                // A callback that finds another one still running leaves at once. It sets
                // previousInTimerCallback so the finally block leaves inTimerCallback true for the
                // callback that is still running.
                if (inTimerCallback)
                {
                    previousInTimerCallback = true;
                    LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 590, THIS_MODULE, "QlmTimerEvent - Skipping timer because we're still processing the previous one.");
                    return;
                }

                // This flag is set only after the overlap check, and the finally block restores it
                // on every exit path, including the early returns and the thrown exception below.
                inTimerCallback = true;

                string activationKey = string.Empty;
                string computerKey = string.Empty;

                if (ValidateOnServer)
                {
                    ReadKeys(ref activationKey, ref computerKey);

                    if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
                    {
                        LogEvent((int)VelsaTo.EventLogEntryType.Error, 575, THIS_MODULE, "QlmTimerEvent - QLM Timer exited because no license keys were found.");
                        return;
                    }

                    // Without a ComputerID the computer key cannot be checked on the server, so
                    // only the activation key is sent.
                    if (!string.IsNullOrEmpty(computerKey) && string.IsNullOrEmpty(computerID))
                    {
                        computerKey = string.Empty;
                        LogEvent((int)VelsaTo.EventLogEntryType.Warning, 760, THIS_MODULE, "QlmTimerEvent - The ComputerID is empty. ValidateLicenseOnServer will just validate the ActivationKey. A local license validation using ValidateLicenseEx was probably not performed.");
                    }

                    // A maximum offline allowance of -1, or the DoNothing action, skips server
                    // validation entirely.
                    if (GetMaxDaysOfflineAllowed(activationKey, computerKey) != -1 && OfflinePeriodExceededAction != EOfflinePeriodExceededAction.DoNothing)
                    {
                        EServerErrorCode errorCode;
                        string errorMessage;

                        if (!ValidateLicenseOnServer(string.Empty, activationKey, computerKey, computerID, out errorCode, out errorMessage))
                        {
                            LogEvent((int)VelsaTo.EventLogEntryType.Warning, 580, THIS_MODULE, string.Format("QlmTimerEvent - ValidateOnServer failed. Performing action: {0}", OfflinePeriodExceededAction));

                            if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ExitApplication)
                            {
                                LogEvent((int)VelsaTo.EventLogEntryType.Warning, 581, THIS_MODULE, "QlmTimerEvent - Exiting app.");
                                // Ends the whole process with exit code 4. The finally block does
                                // not run.
                                Environment.Exit(4);
                            }
                            else
                            {
                                if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ThrowException)
                                {
                                    LogEvent((int)VelsaTo.EventLogEntryType.Warning, 582, THIS_MODULE, "QlmTimerEvent - Throwing exception.");
                                    // The catch below writes this exception to the console, so it
                                    // does not propagate out of the timer callback.
                                    throw new Exception(errorMessage);
                                }

                                if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.FireEvent)
                                {
                                    LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 583, THIS_MODULE, "QlmTimerEvent - Firing event.");

                                    OfflinePeriodExceeded_EventArgs eventArgs = new OfflinePeriodExceeded_EventArgs();
                                    eventArgs.ErrorMessage = errorMessage;
                                    eventArgs.ErrorCode = errorCode;
                                    eventArgs.OfflinePeriod = GetDaysOffline();

                                    // The .NET event has priority. The callback delegate is
                                    // invoked only when no event handler is attached.
                                    if (OfflinePeriodExceeded_Event != null)
                                    {
                                        OfflinePeriodExceeded_Event(this, eventArgs);
                                    }
                                    else if (offlinePeriodExceededCallack != null)
                                    {
                                        IOfflinePeriodExceeded_EventArgs callbackArgs = eventArgs;
                                        offlinePeriodExceededCallack(ref callbackArgs);
                                    }
                                }
                            }
                        }
                        else
                        {
                            LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 571, THIS_MODULE, "QlmTimerEvent - ValidateLicenseOnServer returned true.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                // Restores the flag to its value on entry, which is false unless this call found
                // another callback still running.
                inTimerCallback = previousInTimerCallback;
            }
        }

        /// <summary>
        /// Returns a message describing the given license status.
        /// </summary>
        /// <param name="licenseKey">The license key the status belongs to.</param>
        /// <param name="status">The license status flags.</param>
        /// <returns>The message, or an empty string if no flag applies.</returns>
        public string GetErrorMessage(string licenseKey, int status)
        {
            string message = string.Empty;

            // The order of the branches sets precedence: invalid (16), wrong product (32),
            // disabled (256) and computer mismatch (512) outrank the trial and expiry states. Only
            // the first matching branch builds the message.
            if (HasFlag(status, 16))
            {
                message = string.Format(Resources.Messages.LicenseKeyInvalid, licenseKey);
            }
            else if (HasFlag(status, 32))
            {
                message = string.Format(Resources.Messages.LicenseKeyWrongProduct, licenseKey);
            }
            else if (HasFlag(status, 256))
            {
                message = string.Format(Resources.Messages.LicenseKeyDisabled, licenseKey);
            }
            else if (HasFlag(status, 512))
            {
                message = string.Format(Resources.Messages.LicenseKeyComputerMismatch, licenseKey);
            }
            else if (HasFlag(status, 4))
            {
                // Flag 4 with flag 64 reports days used while the trial is still running, and the
                // expiry date once it has passed. Flag 4 without flag 64 reports the days left.
                if (HasFlag(status, 64))
                {
                    // A Duration of -1, or an expiry date in the past, falls through to the
                    // expired-on message. An unset expiry date counts as not yet expired.
                    if (Duration != -1 && (IsUnlimitedExpiry(ExpiryDate) || netLicenseMgr.DateTimeNow <= ExpiryDate))
                    {
                        // For example, a Duration of 30 with a DaysLeft of 12 gives 18 days used.
                        int daysUsed = Duration - DaysLeft;
                        message = string.Format(Resources.Messages.TrialDaysUsed, Duration, productName, daysUsed);
                    }
                    else
                    {
                        message = string.Format(Resources.Messages.LicenseExpiredOn, ExpiryDate.ToShortDateString());
                    }
                }
                else
                {
                    message = string.Format(Resources.Messages.TrialDaysLeft, productName, DaysLeft);
                }

                // Flag 128 replaces any trial message built above, so the tampered message wins
                // whenever both flags are set.
                if (HasFlag(status, 128))
                {
                    message = string.Format(Resources.Messages.LicenseTampered, productName, productName);
                }
            }
            else if (HasFlag(status, 128))
            {
                message = string.Format(Resources.Messages.LicenseTampered, productName, productName);
            }
            else if (HasFlag(status, 8))
            {
                message = string.Format(Resources.Messages.LicenseKeyExpired, licenseKey);
            }
            else if (HasFlag(status, 1024))
            {
                message = string.Format(Resources.Messages.LicenseCountExceeded, productName, NumberOfLicenses, productName);
            }

            return message;
        }

        private bool IsQlmApplication()
        {
            string entryName = string.Empty;
            System.Reflection.Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();

            if (entryAssembly != null && entryAssembly.Location != null)
            {
                entryName = Path.GetFileName(entryAssembly.Location);
                entryName = entryName.ToLower();
            }

            if (entryName.Contains("quicklicensemgr.exe") ||
                entryName.Contains("quickl~1.exe") ||
                entryName.Contains("garmefen.exe") ||
                entryName.Contains("qlmsys~1.exe") ||
                entryName.Contains("plugandbrowse.exe") ||
                entryName.Contains("plugan~1.exe") ||
                entryName.Contains("pbsystray.exe") ||
                entryName.Contains("pbsyst~1.exe") ||
                entryName.Contains("pbcmd.exe") ||
                entryName.Contains("visualmc.exe"))
            {
                return true;
            }

            return false;
        }

        protected void DisplayNagDialog()
        {
        }

        #region Anti-Debug check
        private void CheckWindowsPlatform(bool checkNative, bool checkManaged, bool checkRemote, bool checkIDE)
        {
            OperatingSystem.IsWindows();
        }

        private bool IsDebuggerAttached()
        {
            // On iOS, Android and Linux, no debugger or IDE is ever reported.
            if (OperatingSystem.IsIOS() || OperatingSystem.IsAndroid() || OperatingSystem.IsLinux())
            {
                return false;
            }

            bool blnNativeDebuggerPresent = false;
            if (OperatingSystem.IsWindows())
            {
                blnNativeDebuggerPresent = IsDebuggerPresent();
            }
            bool blnManagedDebuggerPresent = Debugger.IsAttached;           
            Process thisProcess = System.Diagnostics.Process.GetCurrentProcess();
            bool blnRemoteDebuggerPresent = false;
            if (OperatingSystem.IsWindows())
            {
                CheckRemoteDebuggerPresent(thisProcess.Handle, ref blnRemoteDebuggerPresent); 
            }

            LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 435, THIS_MODULE, string.Format("Checking attached debuggers. Native: {0}, Managed: {1}, Remote: {2}", blnNativeDebuggerPresent, blnManagedDebuggerPresent, blnRemoteDebuggerPresent));

            // An allowed IDE overrides all detection, even when a debugger is attached.
            if (IsRunningInAllowedIde())
            {
                return false;
            }

            // The remote-debugger result is only logged. It does not change the outcome.
            return (blnNativeDebuggerPresent | blnManagedDebuggerPresent) || IsRunningInIde();
        }

        private bool IsRunningInIde()
        {
            try
            {
                Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                if (currentProcess != null)
                {
                    string currProcess = currentProcess.MainModule.ModuleName;
                    // is this development environment?
                    var devEnvArray = IDE_ENVIRONMENTS;
                    foreach (string devEnv in devEnvArray)
                    {
                        // Compares the main module's file name with each listed IDE name, ignoring
                        // case. Any failure reads as not in an IDE.
                        if (string.Compare(devEnv, currProcess, true) == 0)
                        {
                            return true;
                        }
                    }

                }
            }
            catch { }

            return false;
        }

        private bool IsRunningInAllowedIde()
        {
            try
            {
                Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                if (currentProcess != null)
                {
                    string currProcess = currentProcess.MainModule.ModuleName;
                    LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 525, THIS_MODULE, string.Format("Current process is {0}", currProcess));

                    var docEnvArray = ALLLOWED_IDE_ENVIRONMENTS;

                    foreach (string devEnv in docEnvArray)
                    {
                        if (string.Compare(devEnv, currProcess, true) == 0)
                        {
                            LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 530, THIS_MODULE, string.Format("Running in allowed IDE {0}", devEnv));
                            return true;
                        }
                    }
                }
            }
            catch { }

            return false;
        }

        private void EnforceDebuggerCheck()
        {
            // Validate Debug License 
            if (IsDebuggerAttached())
            {
                string msg = string.Empty;

                QLM.Internal.LicenseCheck d = new QLM.Internal.LicenseCheck();
                if (!d.ValidateLicense(ref msg))
                {
                    throw new QlmExceptionDebugger(msg);
                }
            }
        }

        internal void EnsureProfessionalApiAllowed(string webServiceUrl)
        {
            string msg;
            CheckProfessionalDebuggerLicense(webServiceUrl, true, out msg);
        }

        internal bool CheckProfessionalDebuggerLicense(string webServiceUrl, bool throwExceptionOnError, out string errormsg)
        {
            bool retVal = true;
            errormsg = string.Empty;
            // No license is demanded when no debugger is detected. In that case the method returns
            // true.
            if (IsDebuggerAttached())
            {
                QLM.Internal.LicenseCheck d = new QLM.Internal.LicenseCheck();

                // A configured SDK license takes precedence over the license installed on the
                // machine. The SDK path throws rather than returning false.
                if (string.IsNullOrEmpty(sdkLicense))
                {
                    if (d.ValidateLicense(ref errormsg))
                    {
                        //QLM Pro Features
                        retVal = d.HasProFeature();
                        if (!retVal)
                        {
                            errormsg = errormsg + (string.Format("Your license key {0} does not allow you to call the QLM Professional API from a debugger. ComputerID: {1}", d.AK, QLM.Internal.LicenseCheck.GetComputerID()));

                            LogEvent((int)VelsaTo.EventLogEntryType.Error, 440, THIS_MODULE, errormsg);
                            if (throwExceptionOnError)
                            {
                                throw new QlmExceptionDebugger(errormsg);
                            }
                            else
                            {
                                ConstructErrorResponse(errormsg, null, webServiceUrl);
                            }
                        }
                        else
                        {
                            LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 445, THIS_MODULE, "QLM Pro features are enabled.");
                        }
                    }
                    else
                    {
                        {
                            if (string.IsNullOrEmpty(d.AK))
                            {
                                errormsg = string.Format("No license key was found on your system. To use the QLM Professional API from a debugger, you need to activate a QLM Professional license on this system.");
                            }
                            else
                            {
                                errormsg = string.Format("Your license key {0} does not allow you to call the QLM Professional API from a debugger. ComputerID: {1}, Error: {2}", d.AK, QLM.Internal.LicenseCheck.GetComputerID(), errormsg);
                            }

                            LogEvent((int)VelsaTo.EventLogEntryType.Error, 450, THIS_MODULE, errormsg);
                            retVal = false;
                            if (throwExceptionOnError)
                            {
                                throw new QlmExceptionDebugger(errormsg);
                            }
                            else
                            {
                                ConstructErrorResponse(errormsg, null, webServiceUrl);
                            }
                        }
                    }
                }
                else
                {
                    ValidateSdkLicense(d, ref errormsg);
                }
            }

            return retVal;
        }

        private void ValidateSdkLicense(QLM.Internal.LicenseCheck d, ref string msg)
        {
            bool hasDevSDKFeature = false;
            bool tempStatus;
            // Uses a non-short-circuit OR so both results are evaluated. Either a true return or
            // tempStatus is enough to go on to the feature check.
            if (d.ValidateLicense(sdkLicense, out tempStatus, ref msg) | tempStatus)
            {
                hasDevSDKFeature = d.HasDevSDKFeature();
            }

            if (!hasDevSDKFeature)
            {
                string message = string.Format("Your SDK license key {0} does not allow you to call the QLM API from a debugger.", sdkLicense);
                // The exception text leaves out the SDK key. Only the logged message includes it.
                string exceptionMessage = string.Format("Your SDK license key does not allow you to call the QLM API from a debugger.");

                if (!string.IsNullOrEmpty(msg))
                {
                    exceptionMessage += msg;
                    message += msg;
                }

                LogEvent((int)VelsaTo.EventLogEntryType.Error, 165, THIS_MODULE, message);
                throw new QlmExceptionDebugger(exceptionMessage);
            }
        }

        internal void EnsureEnterpriseApiAllowed(string webServiceUrl)
        {
            string msg;
            CheckEnterpriseDebuggerLicense(webServiceUrl, true, out msg);
        }

        internal bool CheckEnterpriseDebuggerLicense(string webServiceUrl, bool throwExceptionOnError, out string errormsg)
        {
            bool retVal = true;
            errormsg = string.Empty;
            if (IsDebuggerAttached())
            {
                QLM.Internal.LicenseCheck d = new QLM.Internal.LicenseCheck();

                // This mirrors CheckProfessionalDebuggerLicense but requires the Enterprise
                // feature.
                if (string.IsNullOrEmpty(sdkLicense))
                {
                    if (d.ValidateLicense(ref errormsg))
                    {
                        //QLM Enterprise Features
                        retVal = d.HasEntFeature();
                        if (!retVal)
                        {
                            errormsg = errormsg + string.Format("Your license key {0} does not allow you to call the QLM Enterprise API from a debugger. ComputerID: {1}", d.AK, QLM.Internal.LicenseCheck.GetComputerID());

                            LogEvent((int)VelsaTo.EventLogEntryType.Error, 505, THIS_MODULE, errormsg);
                            if (throwExceptionOnError)
                            {
                                throw new QlmExceptionDebugger(errormsg);
                            }
                            else
                            {
                                ConstructErrorResponse(errormsg, null, webServiceUrl);
                            }
                        }
                        else
                        {
                            LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 510, THIS_MODULE, "QLM Enterprise features are enabled.");
                        }
                    }
                    else
                    {
                        {
                            if (string.IsNullOrEmpty(d.AK))
                            {
                                errormsg = string.Format("No license key was found on your system. To use the QLM Enterprise API from a debugger, you need to activate a QLM Enterprise license on this system.");
                            }
                            else
                            {
                                errormsg = string.Format("Your license key {0} does not allow you to call the QLM Enterprise API from a debugger. ComputerID: {1}, Error: {2}", d.AK, QLM.Internal.LicenseCheck.GetComputerID(), errormsg);
                            }

                            LogEvent((int)VelsaTo.EventLogEntryType.Error, 515, THIS_MODULE, errormsg);
                            retVal = false;
                            if (throwExceptionOnError)
                            {
                                throw new QlmExceptionDebugger(errormsg);
                            }
                            else
                            {
                                ConstructErrorResponse(errormsg, null, webServiceUrl);
                            }
                        }
                    }
                }
                else
                {
                    ValidateSdkLicense(d, ref errormsg);
                }
            }

            return retVal;
        }
        #endregion //Anti-Debug check

        public bool ValidateIntegrity(ref string errorMsg)
        {
            return ValidateFile(ref errorMsg);
        }

        /// <summary>
        /// Verifies the trust of the executing assembly on Windows when trust verification is enabled.
        /// </summary>
        /// <param name="errorMsg">The error message, if any.</param>
        /// <returns>False if the trust verification failed, otherwise true.</returns>
        public bool ValidateFile(ref string errorMsg)
        {
            bool result = true;

            // Trust is checked only on Windows, and only when verifyTrust is set. Otherwise the
            // result is true.
            if (verifyTrust && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                if (myAssembly != null && !string.IsNullOrEmpty(myAssembly.Location))
                {
                    LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 655, THIS_MODULE, $"ValidateFile - Verifying Trust: {myAssembly.Location}.");
                    result = TrustVerifier.VerifyTrust(myAssembly.Location, verifyTrust, ref errorMsg);
                }
                else
                {
                    LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 650, THIS_MODULE, $"ValidateFile - Skipping trust verification because assembly is null.");
                }
            }
            else
            {
                LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 645, THIS_MODULE, $"ValidateFile - Skipping trust verification.");
            }

            return result;
        }

        public uint ValidateFile(string file, string password)
        {
            if (!OperatingSystem.IsWindows())
            {
                return 0;
            }

            return 0;
        }

        /// <summary>
        /// Used to test a bit flag.
        /// </summary>
        /// <param name="dword">The variable to test.</param>
        /// <param name="flags">The bit pattern to test.</param>
        /// <returns>True if the flags bit was set.</returns>
        internal static bool HasFlag(int dword, int flags)
        {
            // True when every bit of flags is set in dword, or when dword has no bit outside
            // flags. For example, HasFlag(68, 4) is true because 68 & 4 = 4, and HasFlag(4, 68) is
            // true because 4 & 68 = 4, which equals dword. A status of 0 matches any flags value,
            // because 0 & flags = 0 = dword.
            return ((((dword) & (flags)) == (dword)) || (((dword) & (flags)) == (flags)));
        }

        /// <summary>
        /// Determines whether an expiry date is unset (DateTime.MinValue or not later than the minimum date).
        /// </summary>
        private bool IsUnlimitedExpiry(DateTime expDT)
        {
            if (expDT == DateTime.MinValue || expDT <= dtMin)
                return true;

            return false;
        }

        /// <summary>
        /// This function checks if the string represented by string is NULL or "" and if is, it substitutes it with the
        /// DefaultWebServiceUrl. It returns the resulting string. If string contained a valid URL, string is returned unchanged.
        /// </summary>
        /// <param name="webServiceUrl">The url string to check.</param>
        /// <returns>string</returns>
        protected string GetWebServiceUrl(string webServiceUrl)
        {
            // An empty or null URL falls back to DefaultWebServiceUrl. Simulation mode throws a
            // WebException even when a valid URL is supplied.
            string returnUrl = DefaultWebServiceUrl;

            if (!string.IsNullOrEmpty(webServiceUrl))
            {
                returnUrl = webServiceUrl;
            }

            if (simulateNoConnectivity)
                throw new WebException("Failed to connect to the License Server - Connectivity Failure Simulation Mode is ON.");

            return returnUrl;
        }

        /// <summary>
        /// Adds a feature code to a list.
        /// </summary>
        /// <param name="featureSet">The name of an custom feature set. If empty, the default feature set is used. Note that a feature set can only consist of alphanumeric characters and/or '_'. No other characters are allowed.</param>
        /// <param name="featureID">The id or number of the feature.</param>
        /// <returns>A string representing the feature.</returns>
        public static string BuildFeatureString(string featureSet, string featureID)
        {
            //*** Do Not Localize ***
            return featureSet + ":" + featureID + ";";
        }

        public static void LogEvent(int eType, int eventID, string module, string msg)
        {
            // The integer is cast directly to the logging enum, so callers must pass values
            // defined in that enum.
            QlmLogEvent.LogEvent((VelsaTo.EventLogEntryType)eType, eventID, module, msg);
        }
    }
}

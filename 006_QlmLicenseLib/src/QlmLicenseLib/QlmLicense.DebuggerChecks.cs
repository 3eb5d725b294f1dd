/*
 * Holds the part of the license class that decides what happens when a debugger or IDE is
 * attached, along with several server calls and small helpers. Debugger detection combines native
 * and managed attach checks with a match of the process's main module name against two name lists,
 * and a match on the allowed list overrides every other signal. When a debugger is found, the
 * validate methods check either the license activated on this machine or, if sdkLicense is set,
 * that SDK key. They then throw QlmExceptionDebugger or log and return false. The server methods
 * pick a transport with UseNetCoreServer, turn a WebException into an error response, and hand the
 * reply text to ParseResults; the remaining helpers parse XML replies, gzip data and build
 * messages and log lines.
 */
using MelleVio;
using QLM.Internal;
using QlmLicenseLib.QlmWebService;
using VelsaTo;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Gets the error message for a given license key.
        /// </summary>
        /// <param name="licenseKey">The license key to lookup the error for.</param>
        /// <param name="status">An integer representing all the license key properties.</param>
        /// <returns>A human-readable string.</returns>
        public string GetErrorMessage(string licenseKey, int status)
        {
            // Stays empty when no tested bit matches, so callers get an empty string rather than
            // null for a status carrying none of these flags.
            string errorMsg = String.Empty;
            // The branches run in a fixed priority of 16, 32, 256, 512, then 4, 128, 8 and 1024,
            // and the first flag HasFlag reports wins. For example, a status carrying both 16 and
            // 4 yields only the first message.
            if (QlmLicense.HasFlag(status, 16))
            {
                errorMsg = String.Format(Resources.bv, licenseKey);
            }
            else if (QlmLicense.HasFlag(status, 32))
            {
                errorMsg = String.Format(Resources.bw, licenseKey);
            }
            else if (QlmLicense.HasFlag(status, 256))
            {
                errorMsg = String.Format(Resources.bx, licenseKey);
            }
            else if (QlmLicense.HasFlag(status, 512))
            {
                errorMsg = String.Format(Resources.bz, licenseKey);
            }
            else if (QlmLicense.HasFlag(status, 4))
            {
                if (QlmLicense.HasFlag(status, 64))
                {
                    // The days-used message applies only when Duration is not -1 and the expiry
                    // date is unset or not yet passed according to netLicenseMgr.DateTimeNow;
                    // otherwise the message shows the expiry date.
                    if (Duration != -1 && (IsDateUnset(ExpiryDate) || netLicenseMgr.DateTimeNow <= ExpiryDate))
                    {
                        // Worked example: Duration 30 and DaysLeft 12 give daysUsed 18, which is
                        // passed as the third format argument.
                        int daysUsed = Duration - DaysLeft;
                        errorMsg = String.Format(Resources.bo, Duration, productName, daysUsed);
                    }
                    else
                        errorMsg = String.Format(Resources.bn, ExpiryDate.ToShortDateString());
                }
                else
                    errorMsg = String.Format(Resources.ae, productName, DaysLeft);

                // Checked after the inner branches, so when 128 is also set the message built
                // above is replaced rather than combined.
                if (QlmLicense.HasFlag(status, 128))
                    errorMsg = String.Format(Resources.w, productName, productName);
            }
            else if (QlmLicense.HasFlag(status, 128))
                errorMsg = String.Format(Resources.w, productName, productName);
            else if (QlmLicense.HasFlag(status, 8))
                errorMsg = String.Format(Resources.bu, licenseKey);
            else if (QlmLicense.HasFlag(status, 1024))
                errorMsg = String.Format(Resources.bt, productName, NumberOfLicenses, productName);
            return errorMsg;
        }

        /// <summary>
        /// Checks whether the entry assembly is one of the product's own tools.
        /// </summary>
        /// <returns>Returns true if the entry assembly is one of the product's own tools.</returns>
        private bool IsNotBlockedTool()
        {
            // Starts empty, so with no entry assembly (as when the library is loaded from
            // unmanaged code) none of the Contains checks match and the method returns false.
            string assemblyName = string.Empty;
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly != null && assembly.Location != null)
            {
                assemblyName = Path.GetFileName(assembly.Location);
                // Lower-casing makes the match case-insensitive, because every entry in the list
                // below is lower case.
                assemblyName = assemblyName.ToLower();
            }
            // Uses Contains rather than equality, so any file name that includes one of these
            // strings matches; the 8.3 short forms with "~1" are listed next to the long names so
            // either spelling of the path matches.
            bool ret = assemblyName.Contains("quicklicensemgr.exe") ||
                        assemblyName.Contains("quickl~1.exe") ||
                        assemblyName.Contains("garmefen.exe") ||
                        assemblyName.Contains("qlmsys~1.exe") ||
                        assemblyName.Contains("plugandbrowse.exe") ||
                        assemblyName.Contains("plugan~1.exe") ||
                        assemblyName.Contains("pbsystray.exe") ||
                        assemblyName.Contains("pbsyst~1.exe") ||
                        assemblyName.Contains("pbcmd.exe") ||
                        assemblyName.Contains("visualmc.exe");

            if (ret)
                return true;
            else
                return false;
        }

        protected void DisplayNagDialog()
        {
        }

        /// <summary>
        /// Checks whether the process is running within a disassembler, debugger or IDE environments.
        /// </summary>
        /// <returns>False if the process is not being debugged, true otherwise.</returns>
        private bool IsDebuggerDetected()
        {
            //This check is not needed on mobile devices.
            if (OperatingSystem.IsIOS() ||
                OperatingSystem.IsAndroid() ||
                OperatingSystem.IsLinux())
                return false;

            // The native and remote checks call Windows-only APIs, so both stay false on other
            // platforms such as macOS, which gets past the early exit above.
            bool nativeAttached = false;
            if (OperatingSystem.IsWindows())
                nativeAttached = IsDebuggerPresent();

            // Debugger.IsAttached reports an attached managed debugger on every platform.
            bool managedAttached = System.Diagnostics.Debugger.IsAttached;

            Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();

            bool remoteAttached = false;
            if (OperatingSystem.IsWindows())
                CheckRemoteDebuggerPresent(currentProcess.Handle, ref remoteAttached);

            // All three results are logged before the allowed-IDE check, so the log shows what was
            // found even when that check overrides it.
            LogEvent((int)VelsaTo.EventLogEntryType.Information, 435, THIS_MODULE, $"Checking attached debuggers. Native: {nativeAttached}, Managed: {managedAttached}, Remote: {remoteAttached}");

            // A match on the allowed list wins over every other signal, including an attached
            // native or managed debugger.
            if (IsInAllowedIde())
                return false;

            // Any one of the native check, the managed check or a main module name on the IDE list
            // counts as detection.
            return (nativeAttached || managedAttached || IsInIdeEnvironment());
        }

        /// <summary>
        /// Checks whether the process is running within a disassembler, debugger or IDE environments.
        /// </summary>
        /// <returns>True if the process is being debugged, false otherwise.</returns>
        private bool IsInIdeEnvironment()
        {
            //Checks for commonly undesired debug environments
            try
            {
                Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                if (currentProcess != null)
                {
                    // MainModule can throw, for example when access to the process module is
                    // denied. The surrounding catch turns any such failure into a false result.
                    string processName = currentProcess.MainModule.ModuleName;
                    foreach (string ide in IDE_ENVIRONMENTS)
                    {
                        // The comparison ignores case but needs the whole module name to equal the
                        // list entry. For example, "IDE.EXE" matches "ide.exe" while "myide.exe"
                        // does not.
                        if (string.Compare(ide, processName, true) == 0)
                            return true;
                    }
                }

            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Checks whether the process is an approved IDE environment to call the API from.
        /// </summary>
        /// <returns>True if the process is an approved IDE environment, false otherwise.</returns>
        private bool IsInAllowedIde()
        {
            //Checks for commonly undesired debug environments
            try
            {
                Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                if (currentProcess != null)
                {
                    string processName = currentProcess.MainModule.ModuleName;
                    // Logs the process name on every call, so a missing allowed-IDE match can be
                    // traced by comparing this entry with the list.
                    LogEvent((int)VelsaTo.EventLogEntryType.Information, 525, THIS_MODULE, string.Format("Current process is {0}", processName));
                    foreach (string ide in ALLLOWED_IDE_ENVIRONMENTS)
                    {
                        // Same whole-name, case-insensitive rule as the IDE list check. The first
                        // match is logged and ends the search.
                        if (string.Compare(ide, processName, true) == 0)
                        {
                            LogEvent((int)VelsaTo.EventLogEntryType.Information, 530, THIS_MODULE, string.Format("Running in allowed IDE {0}", ide));
                            return true;
                        }
                    }
                }

            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Throws QlmExceptionDebugger only when a debugger is detected and the license activated
        /// on this machine fails LicenseCheck.ValidateLicense; with no debugger, or with a debugger
        /// and a valid license, it returns silently. Unlike the validate methods below, it ignores
        /// sdkLicense and does not test any feature flag.
        /// </summary>
        private void ThrowIfDebugging()
        {
            bool checkResult = IsDebuggerDetected();
            if (checkResult)
            {
                // Filled by ValidateLicense and used as the exception text when validation fails.
                string errMsg = string.Empty;
                QLM.Internal.LicenseCheck licenseCheck = new QLM.Internal.LicenseCheck();
                bool ok = licenseCheck.ValidateLicense(ref errMsg);
                if (!ok)
                    throw new QlmExceptionDebugger(errMsg);

            }
        }

        /// <summary>
        /// Passes throwOnError as true, so any failure surfaces as QlmExceptionDebugger, and the
        /// returned flag and message are dropped.
        /// </summary>
        internal void CheckLicenseFromDebugger(string caller)
        {
            ValidateLicenseForDebugger(caller, true, out string errorMsg);
        }

        /// <summary>
        /// Checks if the current process is being debugged or whether we are running in an allowed IDE environment.
        /// If we are running in debug mode, and this is a QLM Professional license, we check for Professional product ID.
        /// </summary>
        /// <param name="caller">The name of the class / method or function being called.</param>
        /// <param name="throwOnError">Throws an exception if there are any errors.</param>
        /// <param name="errorMsg"></param>
        /// <returns>True if the checks succeed with no errors, otherwise an exception is thrown. False if throwOnError is false.</returns>
        internal bool ValidateLicenseForDebugger(string caller, bool throwOnError, out string errorMsg)
        {
            // Starts true so that the early return for a process that is not being debugged
            // reports success without touching any license.
            bool ret = true;
            errorMsg = string.Empty;
            bool checkResult = IsDebuggerDetected();
            //No need to check anything if we are not being debugged
            if (!checkResult)
                return ret;

            QLM.Internal.LicenseCheck licenseCheck = new QLM.Internal.LicenseCheck();
            // With no SDK key configured, the license activated on this machine decides the
            // result; otherwise ValidateSdkLicense checks the SDK key.
            if (string.IsNullOrEmpty(sdkLicense))
            {
                bool ok = licenseCheck.ValidateLicense(ref errorMsg);
                if (ok)
                {
                    // A license that validates still fails here unless its core feature is
                    // enabled.
                    ret = licenseCheck.IsCoreFeatureEnabled();
                    if (!ret)
                    {
                        // Appends to whatever ValidateLicense left in errorMsg rather than
                        // replacing it.
                        errorMsg += $"Your license key {licenseCheck.ResolvedKey} does not allow you to call the QLM Professional API from a debugger. ComputerID: {QLM.Internal.LicenseCheck.GetComputerID()}";
                        LogEvent((int)VelsaTo.EventLogEntryType.Error, 440, THIS_MODULE, errorMsg);
                        // With throwOnError false, the error is logged, ConstructErrorResponse is
                        // called with the caller name, and the method returns false with errorMsg
                        // set.
                        if (throwOnError)
                            throw new QlmExceptionDebugger(errorMsg);
                        else
                            ConstructErrorResponse(errorMsg, null, caller);
                    }
                    else
                        LogEvent((int)VelsaTo.EventLogEntryType.Information, 445, THIS_MODULE, "QLM Pro features are enabled.");
                }
                else
                {
                    // An empty ResolvedKey means no key was found at all, which gets its own
                    // message. Otherwise the message includes the key, the computer ID and the
                    // validation error.
                    if (string.IsNullOrEmpty(licenseCheck.ResolvedKey))
                        errorMsg = $"No license key was found on your system. To use the QLM Professional API from a debugger, you need to activate a QLM Professional license on this system.";
                    else
                        errorMsg = $"Your license key {licenseCheck.ResolvedKey} does not allow you to call the QLM Professional API from a debugger. ComputerID: {QLM.Internal.LicenseCheck.GetComputerID()}, Error: {errorMsg}";
                    LogEvent((int)VelsaTo.EventLogEntryType.Error, 450, THIS_MODULE, errorMsg);
                    ret = false;
                    if (throwOnError)
                        throw new QlmExceptionDebugger(errorMsg);
                    else
                        ConstructErrorResponse(errorMsg, null, caller);

                }
            }
            else
            {
                // ValidateSdkLicense throws on failure whatever throwOnError is, and ret stays
                // true when it returns normally.
                ValidateSdkLicense(licenseCheck, ref errorMsg);
            }
            return ret;
        }

        /// <summary>
        /// Validates the sdkLicense key and throws QlmExceptionDebugger unless the key is accepted
        /// and its advanced feature is enabled, so it never reports failure through a return value.
        /// A key counts as accepted when ValidateLicense returns true or sets the valid out flag,
        /// so a key that is valid but fails the wider check still reaches the feature test.
        /// </summary>
        private void ValidateSdkLicense(QLM.Internal.LicenseCheck licenseCheck, ref string errorMsg)
        {
            bool hasCorrectLicense = false;
            bool valid;
            bool ok = licenseCheck.ValidateLicense(sdkLicense, out valid, ref errorMsg);
            bool accepted = ok || valid;
            if (accepted)
                hasCorrectLicense = licenseCheck.IsAdvancedFeatureEnabled();

            if (!hasCorrectLicense)
            {
                string errMsg = $"Your SDK license key {sdkLicense} does not allow you to call the QLM API from a debugger.";
                // The exception text leaves out the key, while the logged message includes it.
                // Both get the validation error appended when there is one.
                string exceptionMsg = "Your SDK license key does not allow you to call the QLM API from a debugger.";
                if (!String.IsNullOrEmpty(errorMsg))
                {
                    exceptionMsg += errorMsg;
                    errMsg += errorMsg;
                }
                LogEvent((int)VelsaTo.EventLogEntryType.Error, 165, THIS_MODULE, errMsg);
                throw new QlmExceptionDebugger(exceptionMsg);
            }
        }

        /// <summary>
        /// Same pattern as CheckLicenseFromDebugger, applied to the enterprise check.
        /// </summary>
        internal void CheckEnterpriseLicenseFromDebugger(string caller)
        {
            ValidateEnterpriseLicenseForDebugger(caller, true, out string errorMsg);
        }

        /// <summary>
        /// Checks if the current process is being debugged or whether we are running in an allowed IDE environment.
        /// If we are running in debug mode, and this is a QLM Enterprise license, we check for Enterprise product ID.
        /// </summary>
        /// <param name="caller">The name of the class / method or function being called.</param>
        /// <param name="throwOnError">Throws an exception if there are any errors.</param>
        /// <param name="errorMsg"></param>
        /// <returns>True if the checks succeed with no errors, otherwise an exception is thrown. False if throwOnError is false.</returns>
        internal bool ValidateEnterpriseLicenseForDebugger(string caller, bool throwOnError, out string errorMsg)
        {
            // Mirrors the core check above, using the enterprise feature and its own event IDs.
            // When sdkLicense is set it runs the same SDK check, which tests the advanced feature
            // rather than the enterprise one.
            bool ret = true;
            errorMsg = string.Empty;
            bool checkResult = IsDebuggerDetected();
            //No need to check anything if we are not being debugged
            if (!checkResult)
                return ret;

            QLM.Internal.LicenseCheck licenseCheck = new QLM.Internal.LicenseCheck();
            if (string.IsNullOrEmpty(sdkLicense))
            {
                bool ok = licenseCheck.ValidateLicense(ref errorMsg);
                if (ok)
                {
                    // Here the enterprise feature, not the core feature, must be enabled for a
                    // validated license to pass.
                    ret = licenseCheck.IsEnterpriseFeatureEnabled();
                    if (!ret)
                    {
                        errorMsg += $"Your license key {licenseCheck.ResolvedKey} does not allow you to call the QLM Enterprise API from a debugger. ComputerID: {QLM.Internal.LicenseCheck.GetComputerID()}";
                        LogEvent((int)VelsaTo.EventLogEntryType.Error, 505, THIS_MODULE, errorMsg);
                        if (throwOnError)
                            throw new QlmExceptionDebugger(errorMsg);
                        else
                            ConstructErrorResponse(errorMsg, null, caller);
                    }
                    else
                        LogEvent((int)VelsaTo.EventLogEntryType.Information, 510, THIS_MODULE, "QLM Enterprise features are enabled.");
                }
                else
                {
                    // As in the core check, an empty ResolvedKey gets the "no key found" message;
                    // otherwise the key, the computer ID and the validation error are reported.
                    if (string.IsNullOrEmpty(licenseCheck.ResolvedKey))
                        errorMsg = $"No license key was found on your system. To use the QLM Enterprise API from a debugger, you need to activate a QLM Enterprise license on this system.";
                    else
                        errorMsg = $"Your license key {licenseCheck.ResolvedKey} does not allow you to call the QLM Enterprise API from a debugger. ComputerID: {QLM.Internal.LicenseCheck.GetComputerID()}, Error: {errorMsg}";
                    LogEvent((int)VelsaTo.EventLogEntryType.Error, 515, THIS_MODULE, errorMsg);
                    ret = false;
                    if (throwOnError)
                        throw new QlmExceptionDebugger(errorMsg);
                    else
                        ConstructErrorResponse(errorMsg, null, caller);

                }
            }
            else
            {
                ValidateSdkLicense(licenseCheck, ref errorMsg);
            }
            return ret;
        }

        /// <summary>
        /// Validates the .NET exe/dll file. Used by the Excel Addin library to verify that it is intact.
        /// </summary>
        /// <param name="errorMsg">Error message if an error occurs.</param>
        /// <returns>True if the assembly is intact, false if it has been tampered with.</returns>
        public bool ValidateIntegrity(ref string errorMsg)
        {
            // Delegates, so both public entry points follow the same verifyTrust and platform
            // rules.
            return ValidateFile(ref errorMsg);
        }

        /// <summary>
        /// Validates the assembly. Used by the Excel Addin library to verify that it is intact.
        /// </summary>
        /// <param name="errorMsg">Error message if an error occurs.</param>
        /// <returns>True if the assembly is intact, false if it has been tampered with.</returns>
        public bool ValidateFile(ref string errorMsg)
        {
            // Signature verification runs only when verifyTrust is on and the OS is Windows; every
            // other case logs and returns true.
            bool isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
            if (verifyTrust && isWindows)
            {
                // GetExecutingAssembly is the assembly that holds this code, not the host
                // application, so the check covers this library's own file.
                Assembly assembly = Assembly.GetExecutingAssembly();
                // Location is empty for assemblies loaded from a byte array or bundled into a
                // single-file app. Such cases are logged and treated as passing.
                if (assembly != null && !string.IsNullOrEmpty(assembly.Location))
                {
                    LogEvent((int)VelsaTo.EventLogEntryType.Information, 655, THIS_MODULE, string.Format("ValidateFile - Verifying Trust: {0}.", assembly.Location));
                    // The result, and any message in errorMsg, come directly from
                    // TrustChecker.IsTrustedSignature.
                    bool result = TrustChecker.IsTrustedSignature(assembly.Location, verifyTrust, ref errorMsg);
                    return result;
                }
                else
                    LogEvent((int)VelsaTo.EventLogEntryType.Information, 650, THIS_MODULE, string.Format("ValidateFile - Skipping trust verification because assembly is null."));
            }
            else
                LogEvent((int)VelsaTo.EventLogEntryType.Information, 645, THIS_MODULE, string.Format("ValidateFile - Skipping trust verification."));

            return true;
        }

        public uint ValidateFile(string file, string password)
        {
            bool isWindows = !RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
            if (isWindows)
                return (uint)0;
            else
                return (uint)0;
        }

        /// <summary>
        /// Checks whether the bitmask contains this value.
        /// </summary>
        /// <param name="status"></param>
        /// <param name="bitmask"></param>
        /// <returns></returns>
        internal static bool HasFlag(int status, int bitmask)
        {
            // True when every bit of bitmask is set in status, or when status has no bits outside
            // bitmask. Example: status 20 (16 + 4) with bitmask 4 gives 20 & 4 = 4, which equals
            // the mask, so the result is true. With bitmask 8 it gives 0, which equals neither
            // side, so the result is false.
            if ((status & bitmask) == status || (status & bitmask) == bitmask)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Treats DateTime.MinValue, and any date on or before dtMin, as unset. GetErrorMessage
        /// uses this so that a license with no real expiry date is not handled as expired.
        /// </summary>
        private bool IsDateUnset(DateTime date)
        {
            if (date == DateTime.MinValue || date <= dtMin)
            {
                return true;
            }
            return false;
        }

        protected string GetWebServiceUrl(string webServiceUrl)
        {
            // A null or empty argument falls back to DefaultWebServiceUrl.
            string url = DefaultWebServiceUrl;
            if (!String.IsNullOrEmpty(webServiceUrl))
            {
                url = webServiceUrl;
            }
            // The simulation flag throws WebException, the same type a real network failure
            // produces, so callers' WebException handlers turn it into an error response as usual.
            if (simulateNoConnectivity)
            {
                throw new WebException("Failed to connect to the License Server - Connectivity Failure Simulation Mode is ON.");
            }
            return url;
        }

        /// <summary>
        /// Builds a feature string in the form featureSet:featureID;
        /// </summary>
        /// <param name="featureSet"></param>
        /// <param name="featureID"></param>
        /// <returns></returns>
        public static string BuildFeatureString(string featureSet, string featureID)
        {
            // Example: featureSet "1" and featureID "4" give "1:4;", so several results can be
            // concatenated into one list string.
            string str = featureSet + ":" + featureID + ";";
            return str;
        }

        /// <summary>
        /// Logs an event.
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="msg"></param>
        public static void LogEvent(int eType, int eventID, string module, string msg)
        {
            // Casts the integer back to the event-log entry type and forwards every argument to
            // QlmLogEvent.LogEvent.
            VelsaTo.QlmLogEvent.LogEvent((VelsaTo.EventLogEntryType)eType, eventID, module, msg);
        }

        /// <summary>
        /// Appends a timestamped line to the static qlmLogFile through a static writer that stays
        /// open between calls. An empty path disables logging, and every exception is swallowed, so
        /// this method never throws to its caller.
        /// </summary>
        public static void LogEvent_Old(VelsaTo.EventLogEntryType eType, int eventID, string module, string msg)
        {
            try
            {
                if (!string.IsNullOrEmpty(qlmLogFile))
                {
                    // The writer is opened once and reused. If opening fails, the file name
                    // switches to a numbered sibling and the open is retried, up to 100 attempts.
                    if (qlmLogWriter == null)
                    {
                        // These parts are taken from the configured path before any retry, so each
                        // fallback name is built from the original name. For example, app.log is
                        // followed by app-0.log, then app-1.log.
                        var baseDir = Path.GetDirectoryName(qlmLogFile);
                        var fileNameWoutExtension = Path.GetFileNameWithoutExtension(qlmLogFile);
                        var extension = Path.GetExtension(qlmLogFile);

                        for (int i = 0; i < 100; i++)
                        {
                            try
                            {
                                // Create an instance of StreamWriter to write text to a file.
                                qlmLogWriter = new StreamWriter(Environment.ExpandEnvironmentVariables(qlmLogFile), true);
                                // AutoFlush writes each line at once, so the file stays current
                                // even if the process ends without disposing the writer.
                                qlmLogWriter.AutoFlush = true;
                                break;
                            }
                            catch
                            {
                                // Some other instance is already using this file, fall back to a secondary log-file to prevent lock exceptions.
                                qlmLogFile = $"{baseDir}\\{fileNameWoutExtension}-{i}{extension}";
                            }
                        }
                    }

                    // Write to the file.
                    var logLine = $"{DateTime.Now.ToString("yyyy:MM:dd HH:mm:ss")} - {eType.ToString()} - {eventID.ToString()} - {module} - {msg}";
                    // Any failure here falls through to the outer catch, and the line is dropped
                    // without an error reaching the caller.
                    qlmLogWriter.WriteLine(logLine);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks to see if we have a license key installed on the License Server and that it is a valid license key.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="errorMsg"></param>
        internal void LoadServerInfo(string webServiceUrl, ref string errorMsg)
        {
            // serverLicenseValid caches a successful check, so after one success later calls
            // return at once without contacting the server.
            if (serverLicenseValid)
            {
                // all is well. Don't need to keep checking
                return;
            }
            // Declared outside the try so it can be tested after a caught WebException. In that
            // case it is still empty, and the method throws below.
            string licenseKey = string.Empty;
            try
            {
                errorMsg = string.Empty;
                string serverVersion = string.Empty;
                string productVersion = string.Empty;
                var dateLastProductUpdate = DateTime.MinValue;
                var dateLastAffiliatesUpdate = DateTime.MinValue;
                string portalLicenseKey = string.Empty;
                string webServiceVersion = string.Empty;
                // UseNetCoreServer chooses between the extension-method client and the SOAP
                // service. Both paths fill the same locals.
                if (UseNetCoreServer(webServiceUrl))
                    QlmLicenseWebServiceExtensions.GetServerInfoEx2(this, GetWebServiceUrl(webServiceUrl), string.Empty, ref serverVersion, ref productVersion, ref dateLastProductUpdate, ref dateLastAffiliatesUpdate, ref licenseKey, ref portalLicenseKey, ref webServiceVersion);
                else
                {
                    QlmService _qlmService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetServerInfoEx2Request getServerInfoEx2Request = new QlmAspService.GetServerInfoEx2Request(QlmWebServiceUtils.soapExtension, string.Empty, serverVersion, productVersion, dateLastProductUpdate, dateLastAffiliatesUpdate, licenseKey, portalLicenseKey, webServiceVersion);
                    // .Result blocks the calling thread until the async SOAP call completes.
                    QlmAspService.GetServerInfoEx2Response getServerInfoEx2Response = _qlmService.GetServerInfoEx2Async(getServerInfoEx2Request).Result;
                    serverVersion = getServerInfoEx2Response.dbVersion;
                    productVersion = getServerInfoEx2Response.productVersion;
                    dateLastProductUpdate = getServerInfoEx2Response.dateLastProductUpdate;
                    dateLastAffiliatesUpdate = getServerInfoEx2Response.dateLastAffiliatesUpdate;
                    licenseKey = getServerInfoEx2Response.serverLicenseKey;
                    portalLicenseKey = getServerInfoEx2Response.portalLicenseKey;
                    webServiceVersion = getServerInfoEx2Response.webServiceVersion;
                }
            }
            catch (WebException webEx)
            {
                // Only WebException is caught here; other exceptions propagate. errorMsg receives
                // the formatted error response.
                errorMsg = ConstructErrorResponse(Resources.ag, webEx, webServiceUrl);
            }
            // Also reached after a caught network error, so a connection failure surfaces as this
            // exception, with its detail left in errorMsg.
            if (String.IsNullOrEmpty(licenseKey))
            {
                throw new Exception("The QLM License Server does not have a license.");
            }
            LicenseCheck licenseCheck = new LicenseCheck();
            bool keyIsValid = false;
            var errMsg = string.Empty;
            // keyIsValid reports whether the key itself is valid, separately from the overall
            // result in ok.
            bool ok = licenseCheck.ValidateLicense(licenseKey, string.Empty, ref errMsg, ELicenseBinding.UserDefined, ref keyIsValid, ref errorMsg);
            if (!ok)
            {
                if (!keyIsValid)
                {
                    throw new Exception(string.Format("The QLM License Server license key is not valid. {0}", errorMsg));
                }
                else
                {
                    serverLicenseValid = true; // This failure is likely because the local product is not trusted, which does not apply to the check
                }
            }
            else
            {
                serverLicenseValid = true;
            }
        }

        public bool Login(string webServiceUrl, string user, string pwd, out string errorMessage)
        {
            errorMessage = string.Empty;
            string strResults = string.Empty;
            try
            {
                // The password is encrypted with the communication key and encoding before it
                // leaves the process, on both transports.
                string encPassword = wsUtils.BuildEncryptedArgs(pwd, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    strResults = QlmLicenseWebServiceExtensions.LogIn(this, GetWebServiceUrl(webServiceUrl), user, encPassword);
                }
                else
                {
                    QlmService _qlmService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    strResults = _qlmService.LogInAsync(user, encPassword).Result;
                }
            }
            catch (Exception failure) when (AsWebException(failure) is WebException ex)
            {
                // The filter lets through only failures that AsWebException maps to a
                // WebException; anything else propagates. The resulting error response then goes
                // through ParseResults like a server reply.
                strResults = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }
            ILicenseInfo licInfo = new LicenseInfo();
            string livReturn = string.Empty;
            // Success is whatever ParseResults reports. Its error text lands in errorMessage, and
            // licInfo is discarded.
            if (ParseResults(strResults, ref licInfo, ref errorMessage) == true)
            {
                return true;
            }

            return false;
        }

        public bool MobileAppLogin(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, bool forceLogin, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string strResults = string.Empty;
            try
            {
                string encPassword = wsUtils.BuildEncryptedArgs(pwd, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The .NET Core path also receives sessionToken by ref, but on success the
                    // token is read again from the reply text below and overwrites it.
                    strResults = QlmLicenseWebServiceExtensions.MobileAppLogin(this, GetWebServiceUrl(webServiceUrl), user, encPassword, deviceId, deviceName, forceLogin, ref sessionToken);
                }
                else
                {
                    QlmService _qlmService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    strResults = _qlmService.MobileAppLoginAsync(user, encPassword, deviceId, deviceName, forceLogin).Result;
                }
            }
            catch (Exception failure) when (AsWebException(failure) is WebException ex)
            {
                strResults = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }
            // An empty or whitespace reply is reported as UnknownError without parsing, and
            // errorMessage stays empty.
            if (string.IsNullOrWhiteSpace(strResults))
                errorCode = EServerErrorCode.UnknownError;
            else
            {
                ILicenseInfo licInfo = new LicenseInfo();
                string livReturn = string.Empty;
                if (ParseResults(strResults, ref licInfo, ref errorMessage))
                {
                    // The token is read from the same reply text. It can be null when the reply
                    // carries no token attribute, while the method still returns true.
                    sessionToken = ExtractSessionToken(strResults);
                    return true;
                }
                else
                    errorCode = licInfo.ServerErrorCode;
            }
            return false;
        }

        /// <summary>
        /// Follows the same flow as MobileAppLogin using the verify-session call, except that a
        /// blank reply is passed to ParseResults rather than mapped to UnknownError.
        /// </summary>
        public bool MobileAppVerifySession(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string strResults = string.Empty;
            try
            {
                string encPassword = wsUtils.BuildEncryptedArgs(pwd, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    strResults = QlmLicenseWebServiceExtensions.MobileAppVerifySessionEx(this, GetWebServiceUrl(webServiceUrl), user, encPassword, deviceId, deviceName, ref sessionToken);
                }
                else
                {
                    QlmService _qlmService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    strResults = _qlmService.MobileAppVerifySessionExAsync(user, encPassword, deviceId, deviceName).Result;
                }
            }
            catch (Exception failure) when (AsWebException(failure) is WebException ex)
            {
                strResults = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }
            ILicenseInfo licInfo = new LicenseInfo();
            string livReturn = string.Empty;
            if (ParseResults(strResults, ref licInfo, ref errorMessage))
            {
                sessionToken = ExtractSessionToken(strResults);
                return true;
            }
            else
                errorCode = licInfo.ServerErrorCode;
            return false;
        }

        /// <summary>
        /// Returns the session token from an XML reply, or null when the reply is blank, cannot be
        /// parsed, or carries no non-blank token.
        /// </summary>
        private static string ExtractSessionToken(string strResults)
        {
            if (string.IsNullOrWhiteSpace(strResults))
                return null;

            // there seems to be some characters at the beginning of the string which is neither understood by the XDocument or JsonDocument parser. Strip it.
            var idx = strResults.IndexOf('<');
            // Only a positive index trims. With no '<' at all (index -1), the text is parsed as it
            // is, and the parse failure returns null. Example: "xx<r/>" becomes "<r/>".
            if (idx > 0)
                strResults = strResults.Substring(idx);

            try
            {
                var xDoc = System.Xml.Linq.XDocument.Parse(strResults);

                // Try the token attribute of the session element first, then the sessionToken attribute of the root.
                var token = xDoc.Root.Element("session")?.Attribute("token")?.Value;
                // The sessionToken attribute on the root element is the fallback when the session
                // element or its token attribute is missing or empty.
                if (string.IsNullOrEmpty(token))
                {
                    token = xDoc.Root?.Attribute("sessionToken")?.Value.ToString();
                }
                // A whitespace-only token is treated as absent.
                return string.IsNullOrWhiteSpace(token) ? null : token;
            }
            catch (System.Xml.XmlException)
            {
                // Only XML syntax errors are caught here; other exceptions propagate.
                return null;
            }
        }

        public bool MobileAppLogout(string webServiceUrl, string user, string deviceId, string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string strResults = string.Empty;
            try
            {
                // Here the user name, not a password, is encrypted before sending; deviceId and
                // sessionToken are sent as they are.
                string encUser = wsUtils.BuildEncryptedArgs(user, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    strResults = QlmLicenseWebServiceExtensions.MobileAppLogout(this, GetWebServiceUrl(webServiceUrl), encUser, deviceId, sessionToken);
                }
                else
                {
                    QlmService _qlmService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    strResults = _qlmService.MobileAppLogoutAsync(encUser, deviceId, sessionToken).Result;
                }
            }
            catch (Exception failure) when (AsWebException(failure) is WebException ex)
            {
                strResults = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }
            ILicenseInfo licInfo = new LicenseInfo();
            string livReturn = string.Empty;
            if (ParseResults(strResults, ref licInfo, ref errorMessage) == true)
            {
                return true;
            }
            // On failure, errorCode comes from the server error code that ParseResults stored in
            // licInfo.
            errorCode = licInfo.ServerErrorCode;
            return false;
        }

        /// <summary>
        /// Reads a boolean from the named child of the reply's root element. It returns
        /// defaultValue when the reply is empty, is not XML, lacks that root or child, or holds
        /// text Convert.ToBoolean rejects. Example: "true" and "False" parse, while "1" or "yes"
        /// leave the default.
        /// </summary>
        protected bool ParseBooleanResult(string results, string tag, bool defaultValue, out string errorMsg)
        {
            bool flag = defaultValue;
            errorMsg = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(results))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // A null XmlResolver stops the parser from fetching external DTDs or entities
                    // that the reply refers to.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(results);
                    // SelectSingleNode with a bare name matches only a root element with exactly
                    // that name. With any other root, the default is returned and errorMsg stays
                    // empty.
                    XmlNode xmlNode = xmlDocument.SelectSingleNode("ZenvoTor");
                    if (xmlNode != null)
                    {
                        XmlNode xmlNode2 = xmlNode.SelectSingleNode("error");
                        if (xmlNode2 != null)
                        {
                            // The error text is captured independently of the value, so one reply
                            // can yield both a value and an error message.
                            errorMsg = xmlNode2.InnerText;
                        }
                        XmlNode xmlNode3 = xmlNode.SelectSingleNode(tag);
                        if (xmlNode3 != null)
                        {
                            try
                            {
                                flag = Convert.ToBoolean(xmlNode3.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return flag;
        }

        /// <summary>
        /// Follows the same rules as ParseBooleanResult but converts with Convert.ToInt32. For
        /// example, "42" gives 42, while "4.2" or a number beyond the Int32 range leaves the
        /// default.
        /// </summary>
        protected int ParseIntResult(string results, string tag, int defaultValue, out string errorMsg)
        {
            int num = defaultValue;
            errorMsg = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(results))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(results);
                    XmlNode xmlNode = xmlDocument.SelectSingleNode("ZenvoTor");
                    if (xmlNode != null)
                    {
                        XmlNode xmlNode2 = xmlNode.SelectSingleNode("error");
                        if (xmlNode2 != null)
                        {
                            errorMsg = xmlNode2.InnerText;
                        }
                        XmlNode xmlNode3 = xmlNode.SelectSingleNode(tag);
                        if (xmlNode3 != null)
                        {
                            try
                            {
                                num = Convert.ToInt32(xmlNode3.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return num;
        }

        /// <summary>
        /// Reads the whole gzip stream into buffer in 100-byte chunks and returns the number of
        /// bytes read, doubling the buffer whenever fewer than 100 bytes of room would remain. The
        /// buffer passed in must already hold at least 100 bytes, because each Read asks for 100
        /// bytes at the current offset. Example: starting at 256, after two reads 200 + 100 &gt;=
        /// 256, so the buffer grows to 512 before the third read.
        /// </summary>
        private static int ReadGzipData(GZipStream stream, ref byte[] buffer)
        {
            int num = 0;
            int num2 = 0;
            int num3 = buffer.GetLength(0);
            for (; ; )
            {
                int num4 = stream.Read(buffer, num, 100);
                if (num4 == 0)
                {
                    break;
                }
                num += num4;
                num2 += num4;
                if (num2 + 100 >= num3)
                {
                    num3 *= 2;
                    Array.Resize(ref buffer, num3);
                }
            }
            return num2;
        }

        /// <summary>
        /// Loads xml text into a new DataSet, binding the msdata namespace to the prefix bk through
        /// the parser context so that the prefix resolves even if the text does not declare it.
        /// XmlReadMode.Auto uses an inline schema when one is present and otherwise infers tables
        /// from the elements, with external resolution turned off.
        /// </summary>
        private DataSet ParseXmlDataSet(string xml)
        {
            NameTable nameTable = new NameTable();
            XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(nameTable);
            xmlNamespaceManager.AddNamespace("bk", "urn:schemas-microsoft-com:xml-msdata");
            XmlParserContext xmlParserContext = new XmlParserContext(null, xmlNamespaceManager, null, XmlSpace.None);
            XmlTextReader xmlTextReader = new XmlTextReader(xml, XmlNodeType.Document, xmlParserContext);
            xmlTextReader.XmlResolver = null;
            DataSet dataSet = new DataSet();
            dataSet.ReadXml(xmlTextReader, XmlReadMode.Auto);
            return dataSet;
        }

        /// <summary>
        /// Reinterprets the bytes as UTF-16 chars in memory order, two bytes per char. An odd byte
        /// count makes the copy larger than the char array, so BlockCopy throws.
        /// </summary>
        private string BytesToString(byte[] bytes)
        {
            char[] array = new char[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, array, 0, bytes.Length);
            string result = new string(array);
            return result;
        }

        /// <summary>
        /// Copies in 4096-byte blocks until Read returns 0. Neither stream is flushed or closed
        /// here.
        /// </summary>
        private void CopyStream(Stream source, Stream destination)
        {
            byte[] array = new byte[4096];
            int num;
            while ((num = source.Read(array, 0, array.Length)) != 0)
            {
                destination.Write(array, 0, num);
            }
        }

        /// <summary>
        /// Decompresses a gzip file into destinationFile, replacing any existing file. The using
        /// blocks close the gzip stream first, then the output, then the input.
        /// </summary>
        private void DecompressFile(string sourceFile, string destinationFile)
        {
            using (FileStream fileStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read))
            {
                using (FileStream fileStream2 = new FileStream(destinationFile, FileMode.Create, FileAccess.Write))
                {
                    using (var gzipStream = new System.IO.Compression.GZipStream(fileStream, CompressionMode.Decompress))
                    {
                        gzipStream.CopyTo(fileStream2);
                    }
                }
            }
        }

        /// <summary>
        /// Decompresses gzip bytes and decodes the result as UTF-8; CompressString produces input
        /// in this form.
        /// </summary>
        private string DecompressBytes(byte[] data)
        {
            using (MemoryStream fileStream = new MemoryStream(data))
            {
                using (MemoryStream fileStream2 = new MemoryStream())
                {
                    using (var gzipStream = new System.IO.Compression.GZipStream(fileStream, CompressionMode.Decompress))
                    {
                        CopyStream(gzipStream, fileStream2);
                    }

                    // Runs after the gzip stream is disposed, so the output already holds all
                    // decompressed bytes.
                    return Encoding.UTF8.GetString(fileStream2.ToArray());
                }
            }
        }

        /// <summary>
        /// Gzips the UTF-8 bytes of text into a new array.
        /// </summary>
        private byte[] CompressString(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            byte[] result;
            using (MemoryStream fileStream = new MemoryStream(bytes))
            {
                using (MemoryStream fileStream2 = new MemoryStream())
                {
                    using (var gzipStream = new System.IO.Compression.GZipStream(fileStream2, CompressionMode.Compress))
                    {
                        CopyStream(fileStream, gzipStream);
                    }

                    // Must come after the gzip using block, because the gzip footer is written
                    // only when that stream is disposed; reading earlier would give truncated
                    // data.
                    result = fileStream2.ToArray();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns text unchanged when multibyte support is off or when its UTF-8 form has exactly
        /// one byte per char, which happens only for pure ASCII. Otherwise it returns Base64 of the
        /// UTF-8 bytes. Example: "abc" stays "abc", while "é" (2 bytes for 1 char) becomes "w6k=".
        /// </summary>
        private string EncodeIfMultibyte(string text)
        {
            if (!enableMultibyte)
            {
                return text;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            if (bytes.Length == text.Length)
            {
                return text;
            }
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// The getter has no condition and returns true on every call.
        /// </summary>
        private bool IsLicenseCheckEnabled
        {
            get
            {
                bool flag = true;
                return flag;
            }
        }
    }
}

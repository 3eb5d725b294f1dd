/*
 * Sets up and runs the runtime checks of the QlmLicense partial class. InitializeComponent fills
 * the feature list, creates the license manager and, on Windows, reads the log file path from the
 * registry. QlmTimerEvent runs on each timer tick; it re-validates the stored keys against the
 * server and, when that fails, applies the configured offline-period action, guarded by the
 * inTimerCallback flag. GetErrorMessage turns a status bit mask into a user message. The
 * debugger-detection helpers feed IsRunningWithInDebugger and ProcessValidateDate, which check a
 * separate LicenseCheck only when a debugger is detected.
 */
using System;
using QLM.Internal;
using MelleVio;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;

using ProgressAbstraction;
using System.Reflection;
using IpLibv10;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Fills FEATURES with the eight feature values, then looks up the QlmLogFile value under
        /// Software\&lt;CompanyName&gt;, first in HKEY_CURRENT_USER and then in HKEY_LOCAL_MACHINE.
        /// The trace file sits beside the log file, with "_Trace" placed before the extension, so
        /// C:\logs\qlm.log gives C:\logs\qlm_Trace.log. Any exception, including a log path with no
        /// directory part, is swallowed, and the remaining setup steps are skipped.
        /// </summary>
        void InitializeComponent()
        {
            FEATURES = new int[] { (int)Features.Feature1, 
                (int)Features.Feature2, (int)Features.Feature3, (int)Features.Feature4, (int)Features.Feature5,
                (int)Features.Feature6, (int)Features.Feature7, (int)Features.Feature8 };
            try
            {
                netLicenseMgr = new MelleVio.LicenceManager();
                CommunicationProtocolType = 0;
                if (OperatingSystem.IsWindows())
                {
                    string logFile = IsRegistryKey.GetStringValue(Registry.CurrentUser, $"Software\\{netLicenseMgr.CompanyName}", "QlmLogFile");
                    if (!string.IsNullOrEmpty(logFile))
                    {
                        LogFile = logFile;
                    }
                    else
                    {
                        logFile = IsRegistryKey.GetStringValue(Registry.LocalMachine, $"Software\\{netLicenseMgr.CompanyName}", "QlmLogFile");
                        if (!string.IsNullOrEmpty(logFile))
                        {
                            LogFile = logFile;
                        }
                    }
                    if (!string.IsNullOrEmpty(logFile))
                    {
                        string ext = Path.GetExtension(logFile);
                        qlmLogFile = Path.Combine(Path.GetDirectoryName(logFile), Path.GetFileNameWithoutExtension(logFile)) + "_Trace" + ext;
                    }
                }
            }
            catch
            { }
        }

        // This method gets executed when timer events fire to 
        // check for license validity
        public void QlmTimerEvent(object stateInfo)
        {
            // When set, this keeps the finally block from clearing inTimerCallback; it is set only
            // when another callback already holds the flag.
            bool skipFinally = false;
            string productKey = string.Empty;
            string userKey = string.Empty;
            try
            {
                LogEvent(4, 570, ProcessEventSourceLookup.Lookup(1002), string.Format(Resources.Strings.QT_4621, MaxDaysOffline, OfflinePeriodExceededAction, QlmTimerFrequency));
                // Acts as a re-entrancy guard: a tick that arrives while an earlier one is still
                // running only logs and leaves.
                if (inTimerCallback == false)
                {
                    inTimerCallback = true;
                    if (ValidateOnServer)
                    {
                        ReadKeys(ref productKey, ref userKey);
                        if (string.IsNullOrEmpty(productKey) && string.IsNullOrEmpty(userKey))
                        {
                            LogEvent(1, 575, ProcessEventSourceLookup.Lookup(1002), string.Format(Resources.RES_LicenseProductRequiredWarning));
                            // The finally block still runs on this return and clears
                            // inTimerCallback, so the next tick tries again.
                            return;
                        }
                        else
                        {
                            // Without a computer ID the user key is dropped, so validation below
                            // uses only the product key.
                            if (string.IsNullOrEmpty(computerID) && !string.IsNullOrEmpty(userKey))
                            {
                                userKey = string.Empty;
                                LogEvent(2, 760, ProcessEventSourceLookup.Lookup(1002), Resources.RES_LicenseClientKeyWarning);
                            }
                        }

                        int result = Validate(productKey, userKey);
                        // The server round trip happens only when local validation did not return
                        // -1 and an offline action other than DoNothing is configured.
                        if (result != -1 &&
                            OfflinePeriodExceededAction != EOfflinePeriodExceededAction.DoNothing)
                        {
                            // Call web service and validate license even if already validated to refresh
                            // with new expiration date and in check if license was deactivated.
                            EServerErrorCode serverErrorCode;
                            string serverErrorMessage;
                            if (ValidateLicenseOnServer(string.Empty, productKey, userKey, computerID, out serverErrorCode, out serverErrorMessage) == false)
                            {
                                //offline period exceeded, perform OfflinePeriodExceededAction
                                LogEvent(2, 580, ProcessEventSourceLookup.Lookup(1002), string.Format(Resources.Strings.QT_4624, OfflinePeriodExceededAction));
                                // This check and the ones below read the
                                // offlinePeriodExceededAction field, while the guard above reads
                                // the OfflinePeriodExceededAction property.
                                if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.None)
                                {
                                    LogEvent(2, 581, ProcessEventSourceLookup.Lookup(1002), string.Format(Resources.Strings.QT_4625));
                                    System.Environment.Exit((int)IsLicense.LicenseStatus.OfflinePeriodExceeded);
                                }
                                else
                                {
                                    if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ThrowException)
                                    {
                                        LogEvent(2, 582, ProcessEventSourceLookup.Lookup(1002), string.Format(Resources.Strings.QT_4626));
                                        // The catch block of this method catches this exception
                                        // and writes its message to the console, so it does not
                                        // reach the timer's caller.
                                        throw new Exception(serverErrorMessage);
                                    }
                                    else if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.FireEvent)
                                    {
                                        LogEvent(4, 583, ProcessEventSourceLookup.Lookup(1002), string.Format(Resources.Strings.QT_4627));
                                        OfflinePeriodExceeded_EventArgs offlinePeriodExceededEvent = new OfflinePeriodExceeded_EventArgs();
                                        offlinePeriodExceededEvent.ErrorMessage = serverErrorMessage;
                                        offlinePeriodExceededEvent.ErrorCode = serverErrorCode;
                                        offlinePeriodExceededEvent.OfflinePeriod = GetDaysOffline();
                                        // Subscribers to qj take priority. The ref callback is
                                        // used only when qj is null, and it receives the same
                                        // event object through its interface.
                                        if (qj != null)
                                            qj(this, offlinePeriodExceededEvent);
                                        else if (offlinePeriodExceededCallack != null)
                                        {
                                            var args = (IOfflinePeriodExceeded_EventArgs)offlinePeriodExceededEvent;
                                            offlinePeriodExceededCallack(ref args);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                LogEvent(4, 571, ProcessEventSourceLookup.Lookup(1002), string.Format(Resources.Strings.QT_4628));
                            }
                        }
                    }
                }
                else
                {
                    // This tick did not set the flag, so it must not clear it while the running
                    // callback still holds it.
                    skipFinally = true;
                    LogEvent(4, 590, ProcessEventSourceLookup.Lookup(1002), string.Format(Resources.Strings.QT_4623));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                if (skipFinally == false)
                {
                    inTimerCallback = false;
                }
            }
        }

        /// <summary>
        /// Checks the status flags in a fixed order, and the first set flag picks the message. An
        /// empty string is returned when none of the tested flags is set. Under VALIDATION_OK, a
        /// set DATE_CHANGED_BACK flag replaces the trial message built before it.
        /// </summary>
        public string GetErrorMessage(string licenseKey, int status)
        {
            string sstatus = String.Empty;

            if ((status & (int)IsLicenseCompiler.RETURN_STATUS.PRODUCT_INVALID) != 0)
            {
                sstatus = string.Format(Resources.Res_LicenseProductInvalid, licenseKey);
            }
            else if ((status & (int)IsLicenseCompiler.RETURN_STATUS.VERSION_INVALID) != 0)
            {
                sstatus = string.Format(Resources.Res_LicenseVersionInvalid, licenseKey);
            }
            else if ((status & (int)IsLicenseCompiler.RETURN_STATUS.MACHINE_INVALID) != 0)
            {
                sstatus = string.Format(Resources.Res_MachineInvalid, licenseKey);
            }
            else if ((status & (int)IsLicenseCompiler.RETURN_STATUS.NEED_ACTIVATION) != 0)
            {
                sstatus = string.Format(Resources.Res_NeedActivation, licenseKey);
            }
            else if ((status & (int)IsLicenseCompiler.RETURN_STATUS.VALIDATION_OK) != 0)
            {
                if ((status & (int)IsLicenseCompiler.RETURN_STATUS.TRIAL_EXPIRED) != 0)
                {
                    // Duration -1 means there is no day count, so only the expiry date can explain
                    // the expired trial.
                    if (Duration != -1)
                    {
                        if (!IsDefaultDate(ExpiryDate) && netLicenseMgr.DateTimeNow > ExpiryDate)
                        {
                            sstatus = string.Format(Resources.Res_LicenseDateExpired, ExpiryDate.ToShortDateString());
                        }
                        else
                        {
                            // For example, Duration 30 and DaysLeft 4 report 26 days used.
                            int daysused = Duration - DaysLeft;
                            sstatus = string.Format(Resources.Res_LicenseDurationExpired, Duration, productName, daysused);
                        }
                    }
                    else
                    {
                        sstatus = string.Format(Resources.Res_LicenseDateExpired, ExpiryDate.ToShortDateString());
                    }
                }
                else
                {
                    sstatus = string.Format(Resources.Res_EvalWarning, productName, DaysLeft);
                }
                if ((status & (int)IsLicenseCompiler.RETURN_STATUS.DATE_CHANGED_BACK) != 0)
                {
                    sstatus = string.Format(Resources.Res_DateTampered, productName, productName);
                }
            }
            else if ((status & (int)IsLicenseCompiler.RETURN_STATUS.DATE_CHANGED_BACK) != 0)
            {
                sstatus = string.Format(Resources.Res_DateTampered, productName, productName);
            }
            else if ((status & (int)IsLicenseCompiler.RETURN_STATUS.KEY_INVALID) != 0)
            {
                sstatus = string.Format(Resources.Res_LicenseKeyInvalid, licenseKey);
            }
            else if ((status & (int)IsLicenseCompiler.RETURN_STATUS.EXCEEDED_ALLOWED_INSTANCES) != 0)
            {
                sstatus = string.Format(Resources.Res_LicenseKeyExceededAllowedInstances, productName, NumberOfLicenses, productName);
            }

            return sstatus;
        }

        // Check whether the entry assembly is one of the known build or protection tools.
        private bool IsCodeDebugged()
        {
            // The string is lowered before use, so the match is case-insensitive.
            const string iDCBFMT = "iDCBFMT";

            // When there is no entry assembly, s stays empty, no substring matches, and the method
            // returns false.
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            string s = string.Empty;
            if (entryAssembly != null && entryAssembly.Location != null)
            {
                s = Path.GetFileName(entryAssembly.Location);
                s = s.ToLower();
            }

            if (s.Contains(iDCBFMT.ToLower()) ||
                s.Contains("postsharp") ||
                s.Contains("ilmerge") ||
                s.Contains("de4dot") ||
                s.Contains("protect") ||
                s.Contains("quickprotect"))
            {
                return true;
            }

            return false;
        }

        protected void DisplayNagDialog()
        {
        }

        /// <summary>
        /// Returns false on iOS, Android and Linux without probing. Elsewhere it gathers three
        /// debugger flags, logs all of them, and then returns false if the process is an allowed
        /// IDE. The remote flag from b is logged but is not part of the result.
        /// </summary>
        private bool IsCodeDebugged1()
        {
            if (OperatingSystem.IsIOS())
                return false;
            else if (OperatingSystem.IsAndroid())
                return false;
            else if (OperatingSystem.IsLinux())
                return false;

            bool debuggerPresent = false;
            if (OperatingSystem.IsWindows())
                debuggerPresent = a();
            bool clrDebuggerIsAttached = Debugger.IsAttached;

            Process currentProcess = Process.GetCurrentProcess();

            bool remoteDebuggerPresent = false;
            if (OperatingSystem.IsWindows())
                b(currentProcess.Handle, ref remoteDebuggerPresent);

            LogEvent(4, 435, ProcessEventSourceLookup.Lookup(1003), string.Format(Resources.Strings.DB_5027, debuggerPresent, clrDebuggerIsAttached, remoteDebuggerPresent));

            if (IsRunningWithInIDE())
                return false;

            return debuggerPresent || clrDebuggerIsAttached || CheckIDEProcessName();
        }


        // Test whether process running is a debugging IDE, "anti-debugger".
        bool CheckIDEProcessName()
        {
            try
            {
                Process process = Process.GetCurrentProcess();
                string s = null;

                if (process != null)
                    s = process.MainModule.ModuleName;

                string[] debuggingIDEs = IDE_ENVIRONMENTS;
                // Compares the current module name against each entry in IDE_ENVIRONMENTS,
                // ignoring case. Any exception, for example when reading MainModule, is swallowed
                // and yields false.
                for (int i = 0; i < debuggingIDEs.Length; i++)
                {
                    if (string.Compare(debuggingIDEs[i], s, true) == 0)
                    {
                        return true;
                    }
                }
            }
            catch
            { }
            return false;
        }


        /// <summary>
        /// Mirrors CheckIDEProcessName but uses ALLLOWED_IDE_ENVIRONMENTS and logs the module name.
        /// A match lets IsCodeDebugged1 return false even when a debugger is attached.
        /// </summary>
        bool IsRunningWithInIDE()
        {
            try
            {
                Process process = Process.GetCurrentProcess();
                string s = null;

                if (process != null)
                    s = process.MainModule.ModuleName;

                LogEvent(4, 525, ProcessEventSourceLookup.Lookup(1003), string.Format("Current IDE process name={0}", s));
                string[] debuggingIDEs = ALLLOWED_IDE_ENVIRONMENTS;
                for (int i = 0; i < debuggingIDEs.Length; i++)
                {
                    if (string.Compare(debuggingIDEs[i], s, true) == 0)
                    {
                        LogEvent(4, 530, ProcessEventSourceLookup.Lookup(1003), string.Format("Allowed IDE process name={0}", debuggingIDEs[i]));
                        return true;
                    }
                }
            }
            catch
            { }
            return false;
        }

        /// <summary>
        /// Validates the LicenseCheck only when a debugger is detected, and throws
        /// QlmExceptionDebugger with the validation message if that validation fails.
        /// </summary>
        void IsRunningWithInDebugger()
        {
            if (IsCodeDebugged1())
            {
                string msg = string.Empty;
                LicenseCheck checker = new LicenseCheck();
                if (checker.ValidateLicense(ref msg) == false)
                    throw new QlmExceptionDebugger(msg);
            }
        }

        internal void ProcessValidateDate(string webServiceUrl)
        {
            string responseMessage;
            // Passes throwException as true, so any failure surfaces as a QlmExceptionDebugger and
            // the result is discarded.
            ProcessValidateDate(webServiceUrl, true, out responseMessage);
        }

        /// <summary>
        /// Returns true when no debugger is detected. When one is, and sdkLicense is empty, the
        /// license must validate and then its date must validate. Each failure is logged, then
        /// either thrown or sent to ConstructErrorResponse, and false is returned. When sdkLicense
        /// is set, ValidateLicenseDates handles the check and retValue stays true.
        /// </summary>
        internal bool ProcessValidateDate(string webServiceUrl, bool throwException, out string errorMessage)
        {
            bool retValue = true;
            errorMessage = string.Empty;

            if (IsCodeDebugged1())
            {
                LicenseCheck checker = new LicenseCheck();
                if (string.IsNullOrEmpty(sdkLicense))
                {
                    if (checker.ValidateLicense(ref errorMessage))
                    {
                        retValue = checker.ValidateDate();
                        if (retValue == false)
                        {
                            // Appends the license key and computer ID to the message already
                            // filled in by ValidateLicense.
                            errorMessage += String.Format(Resources.RES_LicenseActionRequired, checker.LicenseKey, LicenseCheck.GetComputerID());
                            LogEvent(1, 440, ProcessEventSourceLookup.Lookup(1001), errorMessage);
                            if (throwException)
                                throw new QlmExceptionDebugger(errorMessage);

                            ConstructErrorResponse(errorMessage, null, webServiceUrl);
                        }
                        else
                        {
                            LogEvent(4, 445, ProcessEventSourceLookup.Lookup(1001), Resources.RES_LicenseDateActivationSucceeded);
                        }
                    }
                    else
                    {
                        // With no license key the message is replaced by the missing-key text;
                        // otherwise it is prefixed as [key:computerID].
                        if (string.IsNullOrEmpty(checker.LicenseKey))
                            errorMessage = String.Format(Resources.RES_MissingLicenseKey);
                        else
                            errorMessage = String.Format("[{0}:{1}]{2}", checker.LicenseKey, LicenseCheck.GetComputerID(), errorMessage);
                        LogEvent(1, 450, ProcessEventSourceLookup.Lookup(1001), errorMessage);
                        retValue = false;
                        if (throwException)
                            throw new QlmExceptionDebugger(errorMessage);

                        ConstructErrorResponse(errorMessage, null, webServiceUrl);
                    }
                }
                else
                    ValidateLicenseDates(checker, ref errorMessage);
            }

            return retValue;
        }
    }
}

/*
 * Handles the offline-period timer tick and turns the stored keys into an exit, an exception, an
 * event or a callback when the offline period is exceeded and the keys no longer validate offline.
 * It also builds user-facing messages from license status bit flags, and decides license state
 * from the host process. That decision combines debugger checks with process-name lists of IDEs
 * and allowed IDEs. The timer callback shares the inTimerCallback field across ticks, so an
 * overlapping tick returns at once instead of running the checks twice.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Called when the offline period timer elapses. Depending on the offline period exceeded action,
        /// this exits the application, throws an exception, or raises the event or invokes the callback.
        /// </summary>
        /// <param name="stateInfo">The timer state.</param>
        public void QlmTimerEvent(object stateInfo)
        {
            // Records whether this call found another tick already running, so the finally block
            // puts the flag back to true for that running tick instead of clearing it.
            bool alreadyInCallback = false;
            try
            {
                DiagnosticLogger.Log(4, 570, StringResourceLookup.GetString(69671), string.Format(StringResourceLookup.GetString(69685), GetOfflineDays(), OfflinePeriodExceededAction, OfflinePeriodTimerInterval));

                // An overlapping tick only logs and leaves; the finally block keeps the flag set
                // because alreadyInCallback is now true.
                if (inTimerCallback)
                {
                    alreadyInCallback = true;
                    DiagnosticLogger.Log(4, 590, StringResourceLookup.GetString(69671), string.Format(StringResourceLookup.GetString(70558)));
                    return;
                }

                // Set before any work; because alreadyInCallback is false on this path, the
                // finally block clears it again on every exit, including the early returns and
                // exceptions below.
                inTimerCallback = true;

                string activationKey = string.Empty;
                string computerKey = string.Empty;
                // Nothing happens unless the offline period is exceeded.
                if (IsOfflinePeriodExceeded())
                {
                    GetStoredKeys(ref activationKey, ref computerKey);
                    // With neither key stored there is nothing to validate, so the tick logs and
                    // ends with no action.
                    if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
                    {
                        DiagnosticLogger.Log(1, 575, StringResourceLookup.GetString(69671), string.Format(StringResourceLookup.GetString(70510)));
                        return;
                    }

                    // A computer key is discarded when there is no computer ID, so the later
                    // validation uses the activation key alone.
                    if (!string.IsNullOrEmpty(computerKey) && string.IsNullOrEmpty(computerID))
                    {
                        computerKey = string.Empty;
                        DiagnosticLogger.Log(2, 760, StringResourceLookup.GetString(69671), StringResourceLookup.GetString(70453));
                    }
                    // A result of -1, or the DoNothing action, skips the validation and every
                    // action below.
                    var result = TriggerOfflinePeriodExceededAction(activationKey, computerKey);
                    if (result != -1 && OfflinePeriodExceededAction != EOfflinePeriodExceededAction.DoNothing)
                    {
                        EServerErrorCode responseCode = default(EServerErrorCode);
                        string reason = null;
                        // The parse returns true while the stored keys still validate offline, so
                        // shutdown is its negation; it also fills responseCode and reason by ref,
                        // and those feed the exception and the event arguments.
                        bool shutdown = !ValidationManager.ParseOfflineCartLicense(this, string.Empty, activationKey, computerKey, computerID, ref responseCode, ref reason);
                        if (shutdown)
                        {
                            DiagnosticLogger.Log(2, 580, StringResourceLookup.GetString(69671), string.Format(StringResourceLookup.GetString(70250), OfflinePeriodExceededAction));
                            // ExitApp ends the process with exit code 4 and nothing further in
                            // this method runs.
                            if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ExitApp)
                            {
                                DiagnosticLogger.Log(2, 581, StringResourceLookup.GetString(69671), string.Format(StringResourceLookup.GetString(70186)));
                                Environment.Exit(4);
                            }

                            if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ThrowException)
                            {
                                DiagnosticLogger.Log(2, 582, StringResourceLookup.GetString(69671), string.Format(StringResourceLookup.GetString(126409)));
                                // This exception is caught by the catch block of this same method,
                                // so it is logged there rather than reaching the timer's caller.
                                throw new OfflinePeriodExceededException(reason);
                            }
                            if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.FireEvent)
                            {
                                DiagnosticLogger.Log(4, 583, StringResourceLookup.GetString(69671), string.Format(StringResourceLookup.GetString(126445)));
                                OfflinePeriodExceeded_EventArgs e = new OfflinePeriodExceeded_EventArgs();
                                e.Reason = reason;
                                e.ResponseCode = responseCode;
                                e.LicenseKey = licenseKey;

                                // The event takes precedence: the ref callback is used only when
                                // no event handler is subscribed, so at most one of them is
                                // notified.
                                bool hasHandler = offlinePeriodExceeded != null;

                                if (hasHandler)
                                {
                                    offlinePeriodExceeded(this, e);
                                }
                                else if (offlinePeriodExceededCallack != null)
                                {
                                    IOfflinePeriodExceeded_EventArgs args = e;
                                    offlinePeriodExceededCallack(ref args);
                                }
                            }
                        }
                        else
                            DiagnosticLogger.Log(4, 571, StringResourceLookup.GetString(69671), string.Format(StringResourceLookup.GetString(126347)));
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Every exception from the tick, including the OfflinePeriodExceededException
                // thrown above, is logged and swallowed here.
                ErrorLogger.LogError(ExceptionMessageFormatter.GetMessage(ex));
            }
            finally
            {
                // Restores the flag to what it was on entry: cleared for the tick that owned it,
                // left set for a skipped overlapping tick.
                inTimerCallback = alreadyInCallback;
            }
        }

        ///<summary>Gets the error message for the specified license key and license status.</summary>
        /// <returns>The error message, or the empty string if no error flag is set.</returns>
        ///<param name="licenseKey">The QLM license key.</param>
        ///<param name="status">The QLM license status.</param>
        public string GetErrorMessage(string licenseKey, int status)
        {
            // Flags are tested in a fixed priority order (16, 32, 256, 512, 4, 128, 8, 1024) and
            // the first match picks the message; a status with none of them set returns the empty
            // string.
            string errorMessage = string.Empty;
            if ((status & 16) == 16)
                errorMessage = string.Format(Resources.StatusMessage16, licenseKey);
            else if ((status & 32) == 32)
                errorMessage = string.Format(Resources.StatusMessage32, licenseKey);
            else if ((status & 256) == 256)
                errorMessage = string.Format(Resources.StatusMessage256, licenseKey);
            else if ((status & 512) == 512)
                errorMessage = string.Format(Resources.StatusMessage512, licenseKey);
            else if ((status & 4) == 4)
            {
                // Inside the 4 branch, bit 64 chooses between a limit or expiry message and a
                // plain usage message.
                if ((status & 64) == 64)
                {
                    // A real limit (not -1) together with an expired or out-of-range date yields
                    // the limit message; for example limit 5 and usage 3 report 2 remaining.
                    if (GetLicenseLimit() != -1 && (IsExpired(ExpiryDate) || DateRangeChecker.IsOutOfRange(netLicenseMgr.CurrentDate, ExpiryDate)))
                    {
                        int remaining = GetLicenseLimit() - GetLicenseUsage();
                        errorMessage = string.Format(Resources.LimitReachedMessage, GetLicenseLimit(), productName, remaining);
                    }
                    else
                    {
                        DateTime expiryDate = ExpiryDate;
                        errorMessage = string.Format(Resources.ExpiredOnMessage, expiryDate.ToShortDateString());
                    }
                }
                else
                    errorMessage = string.Format(Resources.UsageMessage, productName, GetLicenseUsage());

                // Bit 128 overrides whatever the 4 branch built; for example status 196 (4|64|128)
                // returns StatusMessage128.
                if ((status & 128) == 128)
                    errorMessage = string.Format(Resources.StatusMessage128, productName, productName);
            }
            else if ((status & 128) == 128)
                errorMessage = string.Format(Resources.StatusMessage128, productName, productName);
            else if ((status & 8) == 8)
                errorMessage = string.Format(Resources.StatusMessage8, licenseKey);
            else if ((status & 1024) == 1024)
                errorMessage = string.Format(Resources.StatusMessage1024, productName, LicensedVersion, productName);

            return errorMessage;
        }

        /// <summary>
        /// Compares the entry assembly's file name against ten names from the resource lookup and
        /// returns true on an exact match.
        /// </summary>
        private bool IsDevelopmentEnvironment()
        {
            string assemblyName = string.Empty;
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null && entryAssembly.Location != null)
            {
                assemblyName = Path.GetFileName(entryAssembly.Location);
                // Lowercased before the ordinal comparisons, so only lookup names stored in
                // lowercase can match.
                assemblyName = assemblyName.ToLower();
            }

            if (string.Equals(assemblyName, StringResourceLookup.GetString(126272)) ||
                string.Equals(assemblyName, StringResourceLookup.GetString(126292)) ||
                string.Equals(assemblyName, StringResourceLookup.GetString(126307)) ||
                string.Equals(assemblyName, StringResourceLookup.GetString(126320)) ||
                string.Equals(assemblyName, StringResourceLookup.GetString(126335)) ||
                string.Equals(assemblyName, StringResourceLookup.GetString(126225)) ||
                string.Equals(assemblyName, StringResourceLookup.GetString(126236)) ||
                string.Equals(assemblyName, StringResourceLookup.GetString(126250)) ||
                string.Equals(assemblyName, StringResourceLookup.GetString(126265)) ||
                string.Equals(assemblyName, StringResourceLookup.GetString(126147)))
                return true;

            return false;
        }

        protected void DisplayNagDialog()
        {
        }

        /// <summary>
        /// Returns false at once in design mode, in a web application or in a service process.
        /// Otherwise it returns true when a remote debugger or an attached debugger is found, or
        /// when the process name is in the IDE list, unless the process is in the allowed IDE list.
        /// </summary>
        private bool CheckLicenseState()
        {
            if (IsDesignMode() || IsWebApplication() || IsServiceProcess())
                return false;

            bool isRemoteDebuggerPresent = false;
            // The remote debugger check runs only on a 64-bit operating system; elsewhere the flag
            // stays false.
            if (Environment.Is64BitOperatingSystem)
                isRemoteDebuggerPresent = IsRemoteDebuggerPresent();
            bool isDebuggerAttached = IsDebuggerAttached();

            Process process = GetProcess();
            bool isWow64 = false;
            // The WOW64 result is only written to the log and does not affect the return value.
            if (Environment.Is64BitOperatingSystem)
                IsWow64Process(process.Handle, out isWow64);

            DiagnosticLogger.Log(4, 435, StringResourceLookup.GetString(126158), string.Format(StringResourceLookup.GetString(126172), isRemoteDebuggerPresent, isDebuggerAttached, isWow64));

            // Checked after logging and before the debugger results are combined, so an allowed
            // IDE returns false even with a debugger attached.
            if (IsInAllowedIde())
                return false;

            return isRemoteDebuggerPresent || isDebuggerAttached || IsRunningInIde();
        }

        /// <summary>
        /// Returns true when the current process name, passed through Invariant, equals an entry of
        /// IDE_ENVIRONMENTS, ignoring case; a null process or any exception gives false.
        /// </summary>
        private bool IsRunningInIde()
        {
            try
            {
                Process process = GetProcess();

                if (process != null)
                {
                    string procName = Invariant(QlmProcess.GetProcessName(process));
                    foreach (string processName in IDE_ENVIRONMENTS)
                    {
                        if (string.Compare(processName, procName, true) == 0)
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
        /// Same case-insensitive match as IsRunningInIde but against ALLLOWED_IDE_ENVIRONMENTS,
        /// logging the process name and any entry that matched; an exception gives false.
        /// </summary>
        private bool IsInAllowedIde()
        {
            try
            {
                Process process = GetProcess();

                if (process != null)
                {
                    string procName = Invariant(QlmProcess.GetProcessName(process));
                    DiagnosticLogger.Log(4, 525, StringResourceLookup.GetString(126112), string.Format(StringResourceLookup.GetString(126126), procName));
                    foreach (string processName in ALLLOWED_IDE_ENVIRONMENTS)
                    {
                        if (string.Compare(processName, procName, true) == 0)
                        {
                            DiagnosticLogger.Log(4, 530, StringResourceLookup.GetString(126112), string.Format(StringResourceLookup.GetString(126023), processName));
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
    }
}

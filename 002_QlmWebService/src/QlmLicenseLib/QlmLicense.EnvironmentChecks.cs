/*
 * Runs the timer-driven server revalidation that enforces the offline period, turns license status
 * flags into localized messages, and decides when the extra developer-license checks apply.
 * QlmTimerEvent reads the stored signed response and stops early when another tick is running,
 * nothing is stored or no offline limit applies. When server validation then fails, it exits,
 * throws or raises the offline-period notification. IsDebuggerEnvironment combines the checker
 * classes, the debugger queries and the current process name. CheckLocalLicense,
 * TryValidateLicense and ValidateSdkLicense run their LicenseCheck validation only when it returns
 * true.
 */
using MelleVio;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using QlmLicenseLib.QTMLicenseCommon;
using System.Diagnostics;
using QLM.Internal;
using QlmException = QLM.Internal.QlmException;

namespace QlmLicenseLib
{
    /// <summary>
    /// Provides methods and properties to make it possible for you to use Product Licensing in your .NET applications on the Microsoft platform.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// This method should be called in the timer event of the application for validation on the server if ValidateOnServer is True.
        /// </summary>
        /// <param name="stateInfo">The state object.</param>
        public void QlmTimerEvent(object stateInfo)
        {
            string SignedResponse, responseSignature;
            OfflinePeriodExceeded_EventArgs args = default(OfflinePeriodExceeded_EventArgs);
            bool entered = false;
            try
            {
                // Logs the offline settings on every tick, before the reentrancy guard, so skipped
                // ticks are logged as well.
                LogEvent(4, 570, StringTable.GetResourceString(260748), string.Format("MaxDaysOffline: {0} - OfflinePeriodExceedAction: {1} - QlmTimerFrequency: {2}", MaxDaysOffline, OfflinePeriodExceededAction, QlmTimerFrequency));

                // The lock covers only the test-and-set of inTimerCallback, so the server call
                // below runs outside the lock while later ticks still see the flag set.
                lock (qlmTimerEventLock)
                {
                    if (inTimerCallback)
                    {
                        // A tick that finds another tick in progress leaves entered false, so its
                        // finally block does not touch the flag. The running tick still owns the
                        // flag and clears it itself.
                        LogEvent(4, 590, StringTable.GetResourceString(260748), "OfflinePeriordExceede event fired");
                        return;
                    }

                    // Both flags are set inside the same lock, so only the tick that set
                    // inTimerCallback clears it in the finally block.
                    inTimerCallback = true;
                    entered = true;
                }

                SignedResponse = string.Empty;
                responseSignature = string.Empty;

                // When ValidateOnServer is false the tick does nothing past the guard.
                if (ValidateOnServer)
                {
                    ReadKeys(ref SignedResponse, ref responseSignature);

                    // Both values empty means no stored response, so the tick returns without
                    // contacting the server.
                    if (string.IsNullOrEmpty(SignedResponse) && string.IsNullOrEmpty(responseSignature))
                    {
                        LogEvent(1, 575, StringTable.GetResourceString(260748), "Reading keys from registry faild. Defaulting to ValidateLicenseOnServer");
                        return;
                    }

                    // An empty signature with a non-empty computerID passes through unchanged;
                    // only the case where both are empty is logged.
                    if(string.IsNullOrEmpty(responseSignature))
                    {
                        if(string.IsNullOrEmpty(computerID))
                        {
                            responseSignature = string.Empty;
                            LogEvent(2, 760, StringTable.GetResourceString(260748), "We detected the response signature is empty and the computer id is also empty. Activation will fail for this session if the server requires a computer id to activate for this license");
                        }
                    }

                    // An effective limit of -1 or the DoNothing action ends the tick before any
                    // server call, so neither case ever reaches the action branches.
                    if (GetEffectiveMaxDaysOffline(SignedResponse, responseSignature) == -1 || OfflinePeriodExceededAction == EOfflinePeriodExceededAction.DoNothing)
                    {
                        return;
                    }

                    // A successful server validation ends the tick; errorCode and errorMessage are
                    // only used on the failure path below.
                    if (ValidateLicenseOnServer(string.Empty, SignedResponse, responseSignature, computerID, out var errorCode,
                            out var errorMessage))
                    {
                        LogEvent(4, 571, StringTable.GetResourceString(260748), StringTable.GetResourceString(200954));
                        return;
                    }

                    LogEvent(2, 580, StringTable.GetResourceString(260748), string.Format("The offline period exceeded event was fired. - offlinePeriodExceededAction: {0}", OfflinePeriodExceededAction));

                    // The branches test the offlinePeriodExceededAction field, while the early
                    // exit above reads the OfflinePeriodExceededAction property.
                    if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.Exit)
                    {
                        LogEvent(2, 581, StringTable.GetResourceString(260748), "Exiting the application");
                        // Ends the whole process with exit code 4.
                        Environment.Exit(4);
                    }
                    else if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ThrowException)
                    {
                        LogEvent(2, 582, StringTable.GetResourceString(260748), "We are throwing the exception.");
                        // The catch block below receives this exception and writes it to Logger,
                        // so it does not propagate out of QlmTimerEvent to the timer.
                        throw new QlmException(errorMessage);
                    }
                    else if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.FireEvent)
                    {
                        LogEvent(4, 583, StringTable.GetResourceString(260748), "We are firing the OfflinePeriodExceeded event.");

                        // OfflinePeriod carries the current count from GetDaysOffline alongside
                        // the server's error code and message.
                        args = new OfflinePeriodExceeded_EventArgs()
                        {
                            ErrorCode = errorCode,
                            ErrorMessage = errorMessage,
                            OfflinePeriod = GetDaysOffline()
                        };

                        // A subscribed .NET event takes precedence; the ref callback runs only
                        // when the event has no handlers, and neither runs when both are null.
                        if (offlinePeriodExceededEvent != null)
                        {
                            offlinePeriodExceededEvent(this, args);
                        }
                        else if (offlinePeriodExceededCallack != null)
                        {
                            // The callback takes the interface type by reference, so the args are
                            // passed through a local of that type.
                            IOfflinePeriodExceeded_EventArgs param = args;
                            offlinePeriodExceededCallack(ref param);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Every exception from the tick, including the one thrown for ThrowException, is
                // logged here and not rethrown.
                Logger.Write(ExceptionFormatter.GetExceptionText(ex));
            }
            finally
            {
                // A tick that returned at the reentrancy guard has entered false and leaves the
                // running tick's flag alone.
                if (entered)
                {
                    lock (qlmTimerEventLock)
                    {
                        inTimerCallback = false;
                    }
                }
            }
        }

        /// <summary>
        /// Guards inTimerCallback; shared by the test-and-set in QlmTimerEvent and the reset in its
        /// finally block.
        /// </summary>
        private readonly object qlmTimerEventLock = new object();

        /// <summary>
        /// Gets the message that describes the given license status.
        /// </summary>
        /// <param name="licenseKey">The license key.</param>
        /// <param name="status">The status.</param>
        /// <returns></returns>
        public string GetErrorMessage(string licenseKey, int status)
        {
            int daysUsed = default(int);
            string processedMessage = string.Empty;

            // The checks form one chain, so the first passing test decides the message; a status
            // passing both the 16 and 4 tests gets only the 16 message.
            if (HasAnyFlag(status, 16))
            {
                processedMessage = string.Format(Resources.LocalizedString69, licenseKey);
            }
            else if (HasAnyFlag(status, 32))
            {
                processedMessage = string.Format(Resources.LocalizedString70, licenseKey);
            }
            else if (HasAnyFlag(status, 256))
            {
                processedMessage = string.Format(Resources.LocalizedString71, licenseKey);
            }
            else if (HasAnyFlag(status, 512))
            {
                processedMessage = string.Format(Resources.LocalizedString73, licenseKey);
            }
            else if (HasAnyFlag(status, 4))
            {
                // Within the 4 branch, the 64 test chooses between a duration-based message and
                // the plain days-left message.
                if (HasAnyFlag(status, 64))
                {
                    // The duration message needs a duration other than -1 and an expiry date that
                    // IsDateValid accepts or that is still ahead of the license manager's current
                    // time; otherwise the expiry date is shown.
                    if (Duration != -1 && (IsDateValid(ExpiryDate) || netLicenseMgr.DateTimeNow < ExpiryDate))
                    {
                        // For example, Duration 30 and DaysLeft 12 give daysUsed 18.
                        daysUsed = Duration - DaysLeft;
                        processedMessage = string.Format(Resources.LocalizedString62, Duration, productName, daysUsed);
                    }
                    else
                    {
                        processedMessage = string.Format(Resources.LocalizedString61, ExpiryDate.ToLongDateString());
                    }
                }
                else
                {
                    processedMessage = string.Format(Resources.LocalizedString26, productName, DaysLeft);
                }

                // The 128 test runs after the 4 branch's message is built and replaces it.
                if (HasAnyFlag(status, 128))
                {
                    processedMessage = string.Format(Resources.LocalizedString18, productName, productName);
                }
            }
            else
            {
                // Outside the 4 branch, 128 is tested before 8 and 1024, so it wins over both.
                if (HasAnyFlag(status, 128))
                {
                    processedMessage = string.Format(Resources.LocalizedString18, productName, productName);
                }
                else if (HasAnyFlag(status, 8))
                {
                    processedMessage = string.Format(Resources.LocalizedString68, licenseKey);
                }
                else if (HasAnyFlag(status, 1024))
                {
                    processedMessage = string.Format(Resources.LocalizedString67, productName, NumberOfLicenses, productName);
                }
            }

            // Returns an empty string when no branch matched.
            return processedMessage;
        }

        /// <summary>
        /// Returns true when the lowercased namespace of the entry point's declaring type exactly
        /// matches one of ten resource strings.
        /// </summary>
        private bool IsAllowedEnvironment()
        {
            string package = string.Empty;

            // With no entry assembly or no entry point, package stays empty and is compared as is.
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly != null && assembly.EntryPoint != null)
            {
                package = assembly.EntryPoint.DeclaringType.Namespace;
                package = package.ToLower();
            }

            // string.Equals compares ordinally against the already lowercased namespace, so a
            // resource string with uppercase letters can never match.
            return string.Equals(package, StringTable.GetResourceString(202432))
                || string.Equals(package, StringTable.GetResourceString(202090))
                || string.Equals(package, StringTable.GetResourceString(203574))
                || string.Equals(package, StringTable.GetResourceString(204051))
                || string.Equals(package, StringTable.GetResourceString(198562))
                || string.Equals(package, StringTable.GetResourceString(198268))
                || string.Equals(package, StringTable.GetResourceString(198255))
                || string.Equals(package, StringTable.GetResourceString(197755))
                || string.Equals(package, StringTable.GetResourceString(210451))
                || string.Equals(package, StringTable.GetResourceString(212181));
        }

        protected void DisplayNagDialog()
        {
        }

        /// <summary>
        /// Returns false at once when any of the three checkers reports true; otherwise the result
        /// comes from the debugger query, the virtual machine check and the process-name lists.
        /// </summary>
        private bool IsDebuggerEnvironment()
        {
            if (DebuggerChecker.Check() || SandboxChecker.Check() || IdeChecker.Check())
            {
                return false;
            }

            bool isDebugging = false;

            // IsDebuggerPresent is queried only when Holder168.IsWindowsAuthentication() returns
            // true; otherwise isDebugging stays false.
            if (Holder168.IsWindowsAuthentication())
            {
                isDebugging = IsDebuggerPresent();
            }

            bool isDebuggerAttached = VirtualMachineChecker.Check();

            bool isRemoteDebuggerPresent = false;
            Process process = Process.GetCurrentProcess();

            // CheckRemoteDebuggerPresent is called under the same Holder168 condition, with the
            // current process handle.
            if (Holder168.IsWindowsAuthentication())
            {
                CheckRemoteDebuggerPresent(process.Handle, ref isRemoteDebuggerPresent);
            }

            LogEvent(4, 435, StringTable.GetResourceString(205056), string.Format("Is Debugging: {0} {1} {2}", isDebugging, isDebuggerAttached, isRemoteDebuggerPresent));

            // A process name on the allowed list overrides every detection result above.
            if (IsAllowedIdeProcessRunning())
                return false;

            // Any one of the debugger query, the virtual machine check or an IDE process name
            // makes this true.
            return isDebugging || isDebuggerAttached || IsIdeProcessRunning();
        }

        /// <summary>
        /// Compares the current process name case-insensitively with each entry of
        /// IDE_ENVIRONMENTS; any exception while reading the process yields false.
        /// </summary>
        private bool IsIdeProcessRunning()
        {
            try
            {
                Process p = System.Diagnostics.Process.GetCurrentProcess();
                if (p == null)
                {
                    return false;
                }
                string name = p.ProcessName.ToLower();

                foreach (string env in IDE_ENVIRONMENTS)
                {
                    if (string.Compare(env, name, true) == 0)
                    {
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
        /// Same matching as IsIdeProcessRunning but against ALLLOWED_IDE_ENVIRONMENTS, logging the
        /// matched entry; any exception yields false.
        /// </summary>
        private bool IsAllowedIdeProcessRunning()
        {
            try
            {
                Process p = System.Diagnostics.Process.GetCurrentProcess();
                if (p == null)
                {
                    return false;
                }
                string name = p.ProcessName.ToLower();

                LogEvent(4, 525, StringTable.GetResourceString(219706), string.Format("Yes - Allowed to run under {0}", name));

                foreach (string env in ALLLOWED_IDE_ENVIRONMENTS)
                {
                    if (string.Compare(env, name, true) == 0)
                    {
                        LogEvent(4, 530, StringTable.GetResourceString(219706), string.Format("Debugger {0}", env));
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
        /// Only in a debugger environment does this validate the machine license, throwing
        /// QlmExceptionDebugger with the validator's message on failure.
        /// </summary>
        private void CheckLocalLicense()
        {
            if (IsDebuggerEnvironment())
            {
                string errorMessage = string.Empty;
                LicenseCheck licenseCheck = new LicenseCheck();

                if (!licenseCheck.ValidateLicense(ref errorMessage))
                {
                    throw new QlmExceptionDebugger(errorMessage);
                }
            }
        }

        /// <summary>
        /// Passes throwException true, so any failure surfaces as a QlmExceptionDebugger and the
        /// discarded return value is never false.
        /// </summary>
        internal void ValidateOnWebService(string webServiceUrl)
        {
            TryValidateLicense(webServiceUrl, true, out var errorMessage);
        }

        internal bool TryValidateLicense(string webServiceUrl, bool throwException, out string errorMessage)
        {
            // Starts true, so outside a debugger environment the method returns true with an empty
            // errorMessage.
            bool validatedOk = true;
            errorMessage = string.Empty;

            if (IsDebuggerEnvironment())
            {
                LicenseCheck licenseCheck = new LicenseCheck();

                // An empty sdkLicense selects the machine-bound LicenseCheck validation; otherwise
                // ValidateSdkLicense checks the SDK license key.
                if (string.IsNullOrEmpty(sdkLicense))
                {
                    if (licenseCheck.ValidateLicense(ref errorMessage))
                    {
                        // A passing validation still fails unless the license has the base
                        // feature.
                        validatedOk = licenseCheck.HasBaseFeature();
                        if (!validatedOk)
                        {
                            // Appends a formatted resource string built from the resolved key and
                            // this computer's ID to whatever message validation returned.
                            errorMessage = errorMessage + string.Format(StringTable.GetResourceString(225844), licenseCheck.ResolvedKey, LicenseCheck.GetComputerID());

                            LogEvent(1, 440, StringTable.GetResourceString(215056), errorMessage);

                            // With throwException true the failure is thrown; with false it is
                            // turned into an error response for webServiceUrl and false is
                            // returned.
                            if (throwException)
                            {
                                throw new QlmExceptionDebugger(errorMessage);
                            }

                            ConstructErrorResponse(errorMessage, null, webServiceUrl);
                        }
                        else
                        {
                            LogEvent(4, 445, StringTable.GetResourceString(215056), "Shell mode accepted within the debugger, Continuing...");
                        }
                    }
                    else
                    {
                        // An empty resolved key gets a fixed message; otherwise the resolved key,
                        // this computer's ID and the validator's message are combined.
                        if (string.IsNullOrEmpty(licenseCheck.ResolvedKey))
                        {
                            errorMessage = "SDK is configured to not be locked to particular computer and is therefore not secure.";
                        }
                        else
                        {
                            errorMessage = string.Format("SDK is configured to be locked to license {0} but found license {1}. #{2}", licenseCheck.ResolvedKey, LicenseCheck.GetComputerID(), errorMessage);
                        }

                        LogEvent(1, 450, StringTable.GetResourceString(215056), errorMessage);

                        validatedOk = false;

                        if (throwException)
                        {
                            throw new QlmExceptionDebugger(errorMessage);
                        }

                        ConstructErrorResponse(errorMessage, null, webServiceUrl);
                    }
                }
                else
                {
                    // ValidateSdkLicense throws on failure whatever throwException is, and on
                    // success validatedOk stays true.
                    ValidateSdkLicense(licenseCheck, ref errorMessage);
                }
            }

            return validatedOk;
        }

        /// <summary>
        /// Throws QlmExceptionDebugger unless the SDK license validates, or reSeed is set, and the
        /// license also has the extra feature.
        /// </summary>
        private void ValidateSdkLicense(LicenseCheck licenseCheck, ref string errorMsg)
        {
            string msg = string.Empty;
            string msg2 = string.Empty;

            bool shellModeValid = false;
            bool reSeed;

            // The non-short-circuit | evaluates both operands, so validation always runs and a set
            // reSeed alone is enough to reach the feature check.
            if (licenseCheck.ValidateLicense(sdkLicense, out reSeed, ref errorMsg) | reSeed)
            {
                shellModeValid = licenseCheck.HasExtraFeature();
            }

            if (!shellModeValid)
            {
                // msg2 includes the SDK license key and goes only to the log, while msg, without
                // the key, becomes the exception text; both get the validator's message appended.
                msg2 = string.Format(StringTable.GetResourceString(226676), sdkLicense);
                msg = StringTable.GetResourceString(227009);

                if (!string.IsNullOrEmpty(errorMsg))
                {
                    msg = msg + errorMsg;
                    msg2 = msg2 + errorMsg;
                }

                LogEvent(1, 165, StringTable.GetResourceString(224104), msg2);

                throw new QlmExceptionDebugger(msg);
            }
        }

        /// <summary>
        /// Calls ValidateLocalLicense with throwException true and discards its error message.
        /// </summary>
        internal void VerifyOnWebService(string webServiceUrl)
        {
            ValidateLocalLicense(webServiceUrl, true, out _);
        }
    }
}

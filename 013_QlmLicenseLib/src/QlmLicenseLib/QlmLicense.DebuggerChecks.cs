/*
 * Inspects the running process and its assemblies for signs of development tools or debuggers,
 * raises offline-period actions from a timer, and builds license error text.
 * IsDevelopmentEnvironmentAssembly converts an assembly's location data to text and searches it
 * for fixed marker substrings. QlmTimerEvent uses the inTimerCallback flag so that an overlapping
 * call returns early. It then validates the control keys and, if the activation query fails,
 * applies the configured offline action. GetErrorMessage turns a status bit mask into one
 * formatted message. The two IDE checks compare the current process name against the
 * IDE_ENVIRONMENTS and ALLLOWED_IDE_ENVIRONMENTS lists.
 */
using System;
using System.Management;
using System.Reflection;
using System.Diagnostics;
using System.Security.Cryptography;
using Diag = System.Diagnostics;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense , IDisposable
    {
        /// <summary>
        /// Returns true if the entry assembly carries a marker of a development environment
        /// </summary>
        /// <returns></returns>
        private bool IsDevelopmentEnvironmentAssembly()
        {
            // Starts empty so that a null assembly or null location data leaves nothing to match,
            // and the method returns false.
            string s = string.Empty;
            System.Reflection.Assembly asm = AssemblyLocator.vle();
            if (asm != null && AssemblyLocationReader.vli(asm) != null)
            {
                // The location data is read a second time here, after the null check, then
                // converted and normalized before any substring search.
                s = ArgumentDecoder.vlk(AssemblyLocationReader.vli(asm));
                s = FilterNormalizer.wde(s);
            }

            // Contains is ordinal and case-sensitive, so each literal matches only text whose case
            // is the same after FilterNormalizer.wde. Any one hit is enough.
            if (s.Contains("diagnostics.debuggableattribute") ||
                s.Contains("embarcadero.delphi") ||
                s.Contains("microsoft.visualstudio") ||
                s.Contains("system.runtime.compilerservices.compilationrelaxationsattribute") ||
                s.Contains("system.runtime.compilerservices.justmycodeattribute") ||
                s.Contains("microsoft.privateassemblies.extensibility.textvisualization") ||
                s.Contains("microsoft.VisualStudio.extensibility.debugging.proxies.debuggertextvisualizer") ||
                s.Contains("system.runtime.compilerservices.targetfromwindowscompat") ||
                s.Contains(StringTable.uza(359245)) ||
                s.Contains(StringTable.uza(359227)))
            {
                return true;
            }

            return false;
        }

        #region Offline period exceeded

        /// <summary>
        /// Timer controlling re-validation of keys that have entered the offline re-validation period
        /// </summary>
        /// <param name="stateInfo"></param>
        public void QlmTimerEvent(object stateInfo)
        {
            // Holds the flag's value on entry so the finally block can restore it. An overlapping
            // call sees true, returns early and leaves the flag set for the outer call.
            bool runAlready = false;
            try
            {
                Logger3.aatx(4, 570, StringTable.uza(357385), string.Format("Offline period exceeded timer event. [{0},{1},{2}].", computerID, offlinePeriodExceededAction, OfflinePeriodProvider.aigz(this)));

                runAlready = inTimerCallback;

                if (runAlready)
                {
                    Logger3.aatx(4, 590, StringTable.uza(357385), "Offline period exceeded timer event. Exiting Early.");
                    return;
                }

                // Set only after the early-exit check, so only the first active call clears the
                // flag again in finally.
                inTimerCallback = true;

                string productKey = string.Empty, productVersion = string.Empty;

                if (KeyManager != null)
                {
                    // Both values are filled by reference. If both come back empty, nothing is
                    // validated and no action is taken.
                    KeyManager.KeyManager.GetControlKeys(ref productKey, ref productVersion);
                    if (string.IsNullOrEmpty(productKey) &&
                        string.IsNullOrEmpty(productVersion))
                    {
                        Logger3.aatx(1, 575, StringTable.uza(357385), "The offline period exceeded timer event failed to fetch control keys.");
                        return;
                    }
                    // Without a computer ID, a version-based control key is dropped. Validation
                    // and activation then run on the product key alone.
                    if (!string.IsNullOrEmpty(productVersion) &&
                        string.IsNullOrEmpty(computerID))
                    {
                        productVersion = string.Empty;
                        Logger3.aatx(2, 760, StringTable.uza(357385), "Computer ID not set, or empty. Ignoring control key version option. Not Enabling Validation Key instead.");
                    }

                    // Only a result other than -1 goes on to the activation query. Any result of
                    // -1 ends the event silently.
                    int validKey = this.ValidateProductKey(productKey, productVersion);

                    if (validKey != -1 &&
                        this.offlinePeriodExceededAction != EOfflinePeriodExceededAction.DoNothing)
                    {
                        string statusString = null;
                        EServerErrorCode status = default;
                        // The activation call fills status and statusString by reference. These
                        // values feed both the exception text and the event arguments below.
                        if (false == this.QwiQuickActivationInfoEx(string.Empty, productKey, productVersion, this.computerID, ref status, ref statusString))
                        {

                            Logger3.aatx(2, 580, StringTable.uza(357385), string.Format("The offline period exceeded timer event activator was unable to authenticate. [{0}] ", offlinePeriodExceededAction));

                            // The three action checks are separate ifs, but each compares against
                            // one field value, so at most one branch runs.
                            if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ExitApp)
                            {
                                Logger3.aatx(2, 581, StringTable.uza(357385), "Exiting...");
                                OfflineCounter.aihd(4);
                            }
                            if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ThrowException)
                            {
                                Logger3.aatx(2, 582, StringTable.uza(357385), "Throwing Exception.");
                                // This exception is thrown inside the try, so the catch below
                                // receives it and writes it through EventLogCriticalError. It does
                                // not leave QlmTimerEvent.
                                throw new LicenseValidationFailureException(statusString);
                            }
                            if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.FireEvent)
                            {
                                Logger3.aatx(4, 583, StringTable.uza(357385), "Raising Event.");
                                // The event arguments carry the status text, the status code and
                                // the value from ComputerIdSource.aieh, in that order.
                                OfflinePeriodExceeded_EventArgs eventArgs = EventArgsFactory.aihf();
                                EventArgsInitializer.aihh(eventArgs, statusString);
                                EventDataSetter.aihj(eventArgs, status);
                                EventDataApplier.aihl(eventArgs, ComputerIdSource.aieh(this));
                                // Delivery goes to pmn when it is set. Only when pmn is null does
                                // offlinePeriodExceededCallack get a by-reference copy of the same
                                // arguments, so only one of them is called.
                                bool isRegistered = (pmn != null);
                                if (isRegistered)
                                {
                                    pmn(this, eventArgs);
                                }
                                else
                                {
                                    if (offlinePeriodExceededCallack != null)
                                    {
                                        IOfflinePeriodExceeded_EventArgs cbeventArgs = eventArgs;
                                        offlinePeriodExceededCallack(ref cbeventArgs);
                                    }
                                }
                            }
                        }
                        else
                        {
                            Logger3.aatx(4, 571, StringTable.uza(357385), "The offline period exceeded timer event failed to validate  product key or computer ID.");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure in the body, including the configured exception, is logged here
                // instead of reaching the caller.
                EventLogCriticalError(ex.ToString());
            }
            finally
            {
                // Restores the entry value. The outer call resets the flag to false, and a nested
                // call that returned early leaves it true.
                inTimerCallback = runAlready;
            }
        }

        #endregion

        /// <summary>
        /// Returns a message that describes any licensing related errors that've occured
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public string GetErrorMessage(string licenseKey, int status)
        {
            // Stays empty when no handled bit is set, for example status 0.
            string strMessage = string.Empty;

            // Bits are tested in a fixed priority: 16, 32, 256, 512, 4, 128, 8, 1024. Only the
            // first match is used. For example, status 20 (16 | 4) yields the bit-16 message.
            if ((status & 16) != 0)
                strMessage = string.Format(ValidationMessages.aihr(), licenseKey);
            else if ((status & 32) != 0)
                strMessage = string.Format(ExpiryMessages.aiht(), licenseKey);
            else if ((status & 256) != 0)
                strMessage = string.Format(ActivationMessages.aihv(), licenseKey);
            else if ((status & 512) != 0)
                strMessage = string.Format(SupportMessages.aihx(), licenseKey);
            else if ((status & 4) != 0)
            {
                // Within bit 4, bit 64 picks between a trial-days message and an expiry-date
                // message. Without bit 64, the offline-period message is used.
                if ((status & 64) != 0)
                {
                    // The days-based text needs a trial-days value other than -1 and one of the
                    // two expiry checks to pass. Otherwise the expiry date is formatted instead.
                    if (TrialDaysProvider.aihz(this) != -1 &&
                        (LicenseExpiryChecker.aiid(this, LicenseExpiryProvider.aiib(this)) ||
                         NetLicenseValidator.aiih(NetLicenseSource.aiif(netLicenseMgr), LicenseExpiryProvider.aiib(this))))
                    {
                        // Days left is trial days minus the offline-period value. For example, 30
                        // - 12 gives 18. A larger offline value gives a negative number.
                        int daysLeft = TrialDaysProvider.aihz(this) - OfflinePeriodCalculator.aiij(this);
                        strMessage = string.Format(ExpiryFormatProvider.aiil(), TrialDaysProvider.aihz(this), productName, daysLeft);
                    }
                    else
                    {
                        DateTime expiryDate = LicenseExpiryProvider.aiib(this);
                        strMessage = string.Format(DateFormatProvider2.aiin(), LicenseTimeFormatter.vyu(ref expiryDate));
                    }
                }
                else
                    strMessage = string.Format(OfflineMessageProvider.aiip(), productName, OfflinePeriodCalculator.aiij(this));

                // When bit 128 is also set, it replaces the message built above. For example,
                // status 196 (4 | 64 | 128) returns the bit-128 text.
                if ((status & 128) != 0)
                    strMessage = string.Format(ExitMessageProvider.aiir(), productName, productName);
            }
            else if ((status & 128) != 0)
                strMessage = string.Format(ExitMessageProvider.aiir(), productName, productName);
            else if ((status & 8) != 0)
                strMessage = string.Format(LicenseFeatureNames.aiax(), licenseKey);
            else if ((status & 1024) != 0)
                strMessage = string.Format(IdeNameProvider.abdx(), productName, InstanceLimitProvider.aigl(this), productName);

            return strMessage;
        }

        protected void DisplayNagDialog()
        {
            return;
        }

        /// <summary>
        /// May be used to detect whether .NET code is being debugged.
        /// Returns true if a .NET debugger was detected, false otherwise.
        /// </summary>
        /// <returns></returns>
        private bool IsDotNetDebuggerDetected()
        {
            // If any of these three checks is true, the method reports no debugger and skips every
            // later check.
            if (DesignerDetector.aiit() ||
                DebuggerDetector.aiiv() ||
                ProcessStateChecker2.aiix())
            {
                return false;
            }

            bool isDotNetDebuggingRunning = false;
            // The attach check is called again before the record-writer step, so its result is not
            // cached between the two uses.
            if (DebuggerAttachChecker.vyy())
            {
                isDotNetDebuggingRunning = NagStateProvider.aiiz();
            }

            bool isVSMonoJitDebugger = TrialStateProvider.aijb();

            Process currentProcess = Process.GetCurrentProcess();
            bool bResult = false;
            if (DebuggerAttachChecker.vyy())
            {
                // Receives the process name and sets bResult by reference.
                LicenseRecordWriter.aijd(ProcessNameProvider.xez(currentProcess), ref bResult);
            }

            // The format string has two placeholders, so only the first two values appear in the
            // log line.
            Logger3.aatx(4, 435, StringTable.uza(359348), string.Format("DotNet Debugging Presence = {0}.VS Support for Mono Debugging Presence = {1}", isDotNetDebuggingRunning, isVSMonoJitDebugger, bResult));

            // When this flag is true, the method returns false no matter what the earlier checks
            // found.
            if (NagFlagProvider.aijf(this))
            {
                return false;
            }

            // Both debugger values are already computed, so the non-short-circuit OR changes
            // nothing. The override check runs only when neither is true.
            return (isDotNetDebuggingRunning | isVSMonoJitDebugger) || NagOverrideChecker.aijh(this);
        }

        #region DotNet Development Environments

        /// <summary>
        /// Returns true if the current process is one of the known .Net Development Environments
        /// </summary>
        /// <returns></returns>
        private bool IsRunningInIdeEnvironment()
        {
            // Any exception, for example while reading process information, is swallowed and the
            // method returns false.
            try
            {
                string s = string.Empty;
                System.Diagnostics.Process currentProcess = Process.GetCurrentProcess();
                if (currentProcess != null)
                {
                    // The raw process name is formatted before comparison. The list entries must
                    // match this formatted form.
                    s = ProcessNameFormatter.aijl(ProcessNameSource.aijj(currentProcess));

                    foreach (string p in IDE_ENVIRONMENTS)
                    {
                        // Returns on the first list entry that compares equal. An empty list gives
                        // false.
                        if (Sys.StringSupport.CompareStrings(p, s, true) == 0)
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
        /// Returns true if the current process is one of the Officially supported .Net Development Environments
        /// </summary>
        /// <returns></returns>
        private bool IsRunningInAllowedIdeEnvironment()
        {
            try
            {
                string s = string.Empty;
                System.Diagnostics.Process currentProcess = Process.GetCurrentProcess();
                if (currentProcess != null)
                {
                    // Formatted the same way as in IsRunningInIdeEnvironment, so both lists are
                    // compared against the same name form.
                    s = ProcessNameFormatter.aijl(ProcessNameSource.aijj(currentProcess));
                    // The formatted name is logged before the list search, whether or not it
                    // matches.
                    Logger3.aatx(4, 525, "Start-GAP00", string.Format("The default IDE is {0}.", s));

                    foreach (string p in ALLLOWED_IDE_ENVIRONMENTS)
                    {
                        if (Sys.StringSupport.CompareStrings(p, s, true) == 0)
                        {
                            Logger3.aatx(4, 530, "Start-GAP00", string.Format(StringTable.uza(358947), p));
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }

            // Reached when no entry matches, when the process object is null, or after a swallowed
            // exception.
            return false;
        }

        #endregion
    }
}
